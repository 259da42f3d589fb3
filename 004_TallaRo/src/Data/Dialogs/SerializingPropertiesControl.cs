/*
 * Builds editor rows from an object's public read-write properties through reflection, converting
 * each CLR value and default into Garmetra data and back again when a row is edited. Assigning
 * DataSource or FieldsDescriptor runs SerializeToProperties, which filters properties, resolves
 * each one's Garmetra type, name, default, description and category, creates a row and records it
 * in the controls list. Edits arrive in DataChanged, which finds the CLR property by the recorded
 * name, converts with GetValue, calls the setter and raises PropertyValueChanged. The source may
 * expose optional public hook methods, found by name and called with the property name, that hide,
 * freeze, lock or override a row. CLR enums are registered in the global Garmetra Env by simple
 * type name the first time they are seen.
 */
using System;
using BravaRex;
using ZENLEVIO.Controls;
using ZENLEVIO.Controls.PropertyType;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Reflection;
using Enum = Garmetra.Enum;

namespace TallaRo.Data.Dialogs
{
    /// <summary>
    /// Property grid bound to one source object; controls and dataSource describe the rows of the
    /// most recent rebuild.
    /// </summary>
    class SerializingPropertiesControl : ZENLEVIO.Controls.PropertiesControl
    {
        /// <summary>
        /// Set only inside SerializeToProperties, after the old rows are cleared.
        /// </summary>
        private object dataSource;

        /// <summary>
        /// Per-property overrides keyed by CLR property name; where present, they win over
        /// attribute-supplied name, default, type and description (but an GarmetraType attribute wins
        /// over the descriptor's type).
        /// </summary>
        private Dictionary<string, SerializingPropertyDescriptor> fieldsDescriptor;

        [System.ComponentModel.DefaultValue(null)]
        [System.ComponentModel.Browsable(false)]
        public object DataSource
        {
            get { return dataSource; }
            // Every assignment rebuilds all rows, even for the same object; a null value reaches
            // newSource.GetType() after the rows are cleared and throws NullReferenceException.
            set { SerializeToProperties(value); }
        }

        [System.ComponentModel.DefaultValue(null)]
        [System.ComponentModel.Browsable(false)]
        public Dictionary<string, SerializingPropertyDescriptor> FieldsDescriptor
        {
            // Write-only; if a source is already bound, the rows are rebuilt so the new
            // descriptors take effect at once.
            set
            {
                fieldsDescriptor = value;
                if (dataSource != null)
                    SerializeToProperties(dataSource);
            }
        }

        /// <summary>
        /// Ties a created row to the CLR property name that DataChanged later looks up.
        /// </summary>
        public class PropertyNamePair
        {
            public PropertyNamePair(RValue property, string name)
            {
                Property = property;
                Name = name;
            }

            public RValue Property { get; set; }

            public string Name { get; set; }
        }

        /// <summary>
        /// One entry per row created by the last rebuild; emptied at the start of each rebuild.
        /// </summary>
        List<PropertyNamePair> controls = new List<PropertyNamePair>();
        /// <summary>
        /// Starts with an empty delegate so it can be raised without a null check; receives the
        /// property name and the converted CLR value after the setter has run.
        /// </summary>
        public event Action<string, object> PropertyValueChanged = delegate { };



        public SerializingPropertiesControl()
        {
            // Every row edit raised by the base control is routed to DataChanged.
            PropertyChanged += DataChanged;
        }

        /// <summary>
        /// Decides whether a property gets a row. For a CLR enum not yet registered in Env this has
        /// a side effect: its member names are registered as an Garmetra enum type under the CLR type
        /// name, which later lets MapType and GetValue treat it as an enum.
        /// </summary>
        private bool IsTypeAllowed(Type type)
        {
            // Color is accepted here but has no mapping in MapType, so a Color row appears only
            // when an attribute, descriptor or OverridenPropertyType hook supplies its type.
            List<Type> allowed = new List<Type>()
            {
                typeof (int),
                typeof (float),
                typeof (bool),
                typeof (string),
                typeof (Color),
                typeof (Pixel),
            };

            // Only nullables of the listed types pass; a nullable enum is rejected by this check.
            if (type.Name == "Nullable`1")
            {
                Type underlying = type.GetGenericArguments()[0];
                return allowed.Contains(underlying);
            }

            // Matches by simple name, so any CLR type whose Name equals an Env enum type passes,
            // whether or not it is itself a CLR enum.
            if (Garmetra.Type.Env.HasType(type.Name) &&  Garmetra.Type.Env.GetType(type.Name).GetRootType() is Garmetra.EnumType)
            {
                return true;
            }

            // Items are added in System.Enum.GetValues order using each member's ToString name,
            // which GetValue later parses back.
            if (type.BaseType!= null && type.BaseType.Name == "Enum" && !Garmetra.Type.Env.HasType(type.Name))
            {
                Garmetra.EnumType definition = new Garmetra.EnumType();
                foreach (object element in System.Enum.GetValues(type))
                {
                    definition.AddItem(element.ToString());
                }
                // The registration is global and lasts; later calls for the same name are answered
                // by the Env check above.
                Garmetra.Type.Env.AddTypeDef(type.Name, definition);
                return true;
            }

            // Everything else must be one of the exact listed types.
            return allowed.Contains(type);
        }

        /// <summary>
        /// Translates a CLR type to the Garmetra type name used for the row, e.g. int? becomes
        /// "Integer?"; throws for anything IsTypeAllowed would not pass.
        /// </summary>
        private static string MapType(Type type)
        {
            // Color has no case here, so a plain Color reaching this method ends in the throw
            // below.
            string baseType = null;
            if (type == typeof(int))
                baseType = "Integer";
            else if (type == typeof(float))
                baseType = "Real";
            else if (type == typeof(bool))
                baseType = "Bool";
            else if (type == typeof(string))
                baseType = "String";
            else if (type == typeof(Pixel))
                baseType =  "Pixel" ;

            if (type.Name == "Nullable`1")
            {
                Type underlying = type.GetGenericArguments()[0];
                // Recursion appends "?" to the underlying name; e.g. float? becomes "Real?".
                return MapType(underlying) + "?";
            }

            if (IsGarmetraEnumType(type))
            {
                // The CLR type name is the same key IsTypeAllowed registered in Env, so
                // PropertyValue finds the enum under it.
                return type.Name;
            }

            if (baseType == null)
            {
                throw new Exception("Invalid type");
            }

            return baseType;
        }

        private static bool IsGarmetraEnumType(Type type)
        {
            // Lookup by simple Name, so two CLR types sharing a simple name share one Env entry.
            return Garmetra.Type.Env.HasType(type.Name) && Garmetra.Type.Env.GetType(type.Name).GetRootType() is Garmetra.EnumType;
        }

        /// <summary>
        /// Inverse of PropertyValue: turns the edited Garmetra data back into the CLR property type.
        /// Nullable types map a nil value to null and otherwise recurse on the underlying type.
        /// </summary>
        private static object GetValue(System.Type type, Garmetra.Data value)
        {
            // Each case reads the typed value out of the Garmetra data; the checks run in order,
            // so exact types are tried before nullables and enums.
            if (type == typeof(int))
                return value.asInt().Value;
            if (type == typeof(float))
                return value.asFloat().Value;
            if (type == typeof(bool))
                return value.asBool().Value;
            if (type == typeof(string))
                return value.asString().Value;
            if (type == typeof(Pixel))
                return BravaRex.Garmetra.Convert.ToPixel(value, true);
            if (type.Name == "Nullable`1")
            {
                Type underlying = type.GetGenericArguments()[0];
                // A nil value returns null before the underlying conversion is attempted.
                if (value.IsNil)
                {
                    return null;
                }
                return GetValue(underlying, value);
            }
            if (Garmetra.Type.Env.HasType(type.Name) && Garmetra.Type.Env.GetType(type.Name).GetRootType() is Garmetra.EnumType)
            {
                // Enum values go back by member name, so Garmetra item names must match CLR member
                // names as registered in IsTypeAllowed.
                return System.Enum.Parse(type, value.ToString());
            }
            // Reached for Color and any type with no conversion above.
            throw new Exception("Invalid type");
        }

        /// <summary>
        /// Builds a single row; the Garmetra type is looked up with the name exactly as given,
        /// while PropertyValue strips any angle-bracketed part before its own lookup.
        /// </summary>
        private RValue CreateProperty(string name, string type, object value, object _default = null)
        {

            Garmetra.Type propertyType = Garmetra.Type.Env.GetType(type);
            Garmetra.Data defaultValue = null;
            // PropertyValue fills defaultValue through the ref parameter, so the default is ready
            // before the row is constructed.
            Garmetra.Struct val = PropertyValue(type, value, _default, ref defaultValue);
            // Pixel gets a Structure row, which also receives the default in its constructor;
            // every other type gets a plain RValue row.
            if (type == "Pixel")
            {
                var structure = new ZENLEVIO.Controls.PropertyType.Structure(this, name, propertyType, val, null, defaultValue);
                structure.SetDefaultData(defaultValue);
                return structure;
            }
            else
            {
                var property = new RValue(this, name, propertyType, val, null);
                property.SetDefaultData(defaultValue);
                return property;
            }
        }

        /// <summary>
        /// Converts a CLR value and optional default into Garmetra row data for the given Garmetra type name.
        /// A generic argument in angle brackets is stripped before the Env lookup, e.g.
        /// "Foo&lt;Bar&gt;" is looked up as "Foo".
        /// </summary>
        private static Garmetra.Struct PropertyValue(string type, object value, object _default, ref Garmetra.Data defaultValue)
        {
            // Removes end-start+1 characters so both brackets go along with the text between them;
            // only the first pair is removed.
            if (type.Contains("<"))
            {
                int end = type.IndexOf('>');
                int start = type.IndexOf('<');
                type = type.Remove(start, end - start + 1);
            }
            // The switch below uses this stripped name.
            string t = type;
            if (Garmetra.Type.Env.HasType(type))
            {
                Garmetra.Type propertyType = Garmetra.Type.Env.GetType(type);
                // Enum values are stored by member name; the default is fresh enum data, and an
                // explicit default is applied as the selected index through its integer value.
                if (propertyType.GetRootType() is Garmetra.EnumType)
                {
                    Garmetra.Struct val = Garmetra.Type.WriteDataToRValue(new Enum(propertyType, value.ToString()));
                    if (_default == null)
                    {
                        defaultValue = propertyType.NewData();
                    }
                    else
                    {
                        defaultValue = propertyType.NewData();
                        defaultValue.asEnum().Selected = (int)_default;
                    }
                    return val;
                }
            }

            Garmetra.Struct retVal;

            switch (t)
            {
                // Missing defaults become 0 before PrepareIntType, which then builds the default
                // data.
                case "Integer":
                    if (_default == null)
                        _default = 0;
                    retVal = PrepareIntType(value, _default, out defaultValue);
                    break;
                // Nullable cases use Garmetra.Null both for a missing default and for a null
                // current value.
                case "Integer?":
                    if (_default == null)
                        defaultValue = new Garmetra.Null();
                    else
                        defaultValue = new Garmetra.Int((int)_default);
                    retVal = PrepareConditionalType(value == null ? null : new Garmetra.Int((int)value)); 
                    break;
                case "Real?":
                    if (_default == null)
                        defaultValue = new Garmetra.Null();
                    else

                        defaultValue = new Garmetra.Float((float)_default);
                    retVal = PrepareConditionalType(value == null ? null : new Garmetra.Float((float)value)); 
                    break;
                case "Real":
                    if (_default == null)
                        _default = 0f;
                    retVal = PrepareFloatType(value, _default, out defaultValue);
                    break;
                case "Bool?":
                    if (_default == null)

                        defaultValue = new Garmetra.Null();
                    else
                        defaultValue = new Garmetra.Bool((bool)_default);
                    retVal = PrepareConditionalType(value == null ? null : new Garmetra.Bool((bool) value));
                    break;
                // Bool needs no pre-step; PrepareBoolType falls back to false itself.
                case "Bool":
                    retVal = PrepareBoolType(value, _default, out defaultValue);
                    break;
                case "String":
                    retVal = PrepareStringType(value, _default, out defaultValue);
                    break;
                case "String?":
                    if (_default == null)
                        defaultValue = new Garmetra.Null();
                    else
                        defaultValue = new Garmetra.String((string) _default);
                    retVal = PrepareConditionalType(value == null ? null : new Garmetra.String((string)value));
                    break;
                case "Pixel":
                    // A missing Pixel default becomes default(Pixel).
                    if (_default == null)
                        retVal = PreparePixelType((Pixel)value, default(Pixel), out defaultValue);
                    else
                        retVal = PreparePixelType((Pixel)value, (Pixel)_default, out defaultValue);
                    break;
                default:
                    // Any other name throws, including nullable forms with no case, such as
                    // "Pixel?".
                    throw new Exception("Invalid property type. " + type);
            }

            return retVal;
        }

        /// <summary>
        /// Wraps optional data, turning a null into Garmetra.Null so nil rows still carry data.
        /// </summary>
        private static Garmetra.Struct PrepareConditionalType(Garmetra.Data value)
        {
            Garmetra.Data data1 = value;
            if (value == null)
            {
                data1 = new Garmetra.Null();
            }
            return Garmetra.Type.WriteDataToRValue(data1);
        }

        private static Garmetra.Struct PrepareIntType(object value, object _default, out Garmetra.Data defaultValue)
        {
            // The cast unboxes, so the boxed value must be exactly an int.
            Garmetra.Struct val = Garmetra.Type.WriteDataToRValue(new Garmetra.Int((int)value));
            if (_default != null)
            {
                defaultValue = new Garmetra.Int((int)_default);
            }
            else
            {
                defaultValue = new Garmetra.Int(0);
            }
            return val;
        }

        private static Garmetra.Struct PrepareFloatType(object value, object _default, out Garmetra.Data defaultValue)
        {
            Garmetra.Struct val = Garmetra.Type.WriteDataToRValue(new Garmetra.Float((float)value));
            if (_default != null)
            {
                defaultValue = new Garmetra.Float((float)_default);
            }
            else
            {
                defaultValue = new Garmetra.Float(0f);
            }

            return val;
        }

        private static Garmetra.Struct PrepareBoolType(object value, object _default, out Garmetra.Data defaultValue)
        {
            Garmetra.Struct val = Garmetra.Type.WriteDataToRValue(new Garmetra.Bool((bool)value));
            if (_default != null)
            {
                defaultValue = new Garmetra.Bool((bool)_default);
            }
            else
            {
                defaultValue = new Garmetra.Bool(false);
            }
            return val;
        }

        private static Garmetra.Struct PrepareStringType(object value, object _default, out Garmetra.Data defaultValue)
        {
            // A null string is shown as an empty string, so a plain String row never starts out
            // nil.
            if (value == null) value = "";
            Garmetra.Struct val = Garmetra.Type.WriteDataToRValue(new Garmetra.String((string)value));
            if (_default != null)
            {
                defaultValue = new Garmetra.String((string)_default);
            }
            else
            {
                defaultValue = new Garmetra.String("");
            }
            return val;
        }

        private static Garmetra.Struct PreparePixelType(Pixel value, Pixel _default, out Garmetra.Data defaultValue)
        {
            var val = Garmetra.Type.WriteDataToRValue(BravaRex.Garmetra.Convert.ToGarmetra(value, false));
            defaultValue = BravaRex.Garmetra.Convert.ToGarmetra(_default, false);
            return val;
        }

        /// <summary>
        /// The title comes from TranslatedDisplayName or from DisplayName, never both; a descriptor
        /// entry replaces either, though the duplicate check throws before the descriptor is
        /// consulted.
        /// </summary>
        private string GetNameFromAttributes(PropertyInfo member)
        {
            string title = null;
            var displayAttribs = member.GetCustomAttributes(typeof (TranslatedDisplayName), false);
            if (displayAttribs.Any())
            {
                title = ((TranslatedDisplayName)displayAttribs.First()).TranslatedName;
            }

            // TranslatedDisplayName instances are filtered out of this query so they are not
            // counted twice.
            var caseDisplayAttribs = member.GetCustomAttributes(typeof (System.ComponentModel.DisplayNameAttribute), false).Where(m => !(m is TranslatedDisplayName));

            if (caseDisplayAttribs.Any())
            {
                if (title != null)
                {
                    throw new Exception("Duplicated DisplayName and TranslatedDisplayName");
                }
                title = ((System.ComponentModel.DisplayNameAttribute)caseDisplayAttribs.First()).DisplayName;
            }

            if (fieldsDescriptor != null)
            {
                if (fieldsDescriptor.ContainsKey(member.Name))
                {
                    return fieldsDescriptor[member.Name].Name;
                }
            }
            return title;

        }

        /// <summary>
        /// A descriptor entry wins over the DefaultValue attribute even when its Default is null.
        /// </summary>
        private object GetDefaultValueFromAttributes(PropertyInfo member)
        {
            object defaultValue = null;
            var displayAttribs = member.GetCustomAttributes(typeof(System.ComponentModel.DefaultValueAttribute), false);
            if (displayAttribs.Length != 0)
            {
                defaultValue = ((System.ComponentModel.DefaultValueAttribute)displayAttribs.First()).Value;
            }

            if (fieldsDescriptor != null)
            {
                if (fieldsDescriptor.ContainsKey(member.Name))
                {
                    return fieldsDescriptor[member.Name].Default;
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// Unlike the other lookups, the GarmetraType attribute wins here and the descriptor is
        /// only the fallback.
        /// </summary>
        private string GetGarmetraTypeFromAttributes(PropertyInfo member)
        {
            var attribs = member.GetCustomAttributes(typeof(GarmetraType), false);
            if (attribs.Length != 0)
            {
                return ((GarmetraType)attribs.First()).Definition;
            }

            if (fieldsDescriptor != null)
            {
                if (fieldsDescriptor.ContainsKey(member.Name))
                {
                    return fieldsDescriptor[member.Name].Type;
                }
            }

            return null;
        }

        /// <summary>
        /// The category title comes from TranslatedPropertyCategory, which also supplies the
        /// translated alternative, else from PropertyCategory; descriptors play no part.
        /// </summary>
        private string GetTitleFromAttributes(PropertyInfo member, out string alternative)
        {
            alternative = null;
            var attribs = member.GetCustomAttributes(typeof(TranslatedPropertyCategory), false).OfType<TranslatedPropertyCategory>().ToList();

            if (attribs.Any())
            {
                var attrib = attribs.First();
                alternative = attrib.TranslatedTitle;
                return attrib.Title;
            }

            var rawAttrib = member.GetCustomAttributes(typeof (PropertyCategory), false);
            if (rawAttrib.Length != 0)
            {
                return ((PropertyCategory) rawAttrib.First()).Title;
            }
            
            return null;
        }

        /// <summary>
        /// Attribute descriptions pass through Translator.Tr, while descriptor descriptions are
        /// returned untranslated.
        /// </summary>
        private string GetDescriptionFromAttributes(PropertyInfo member)
        {
            var attribs = member.GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
            if (attribs.OfType<System.ComponentModel.DescriptionAttribute>().Count() != 0)
            {
                return Translator.Tr(attribs.OfType<System.ComponentModel.DescriptionAttribute>().First().Description);
            }

            if (fieldsDescriptor != null)
            {
                if (fieldsDescriptor.ContainsKey(member.Name))
                {
                    return fieldsDescriptor[member.Name].Description;
                }
            }
            return null;
        }


        /// <summary>
        /// Rebuilds the rows from the bound source, e.g. after the object changed in code; it needs
        /// a source to be bound first.
        /// </summary>
        public void UpdateSource()
        {
            SerializeToProperties(dataSource);
        }

        private void SerializeToProperties(object newSource)
        {

            controls.Clear();

            // Redrawing is paused while rows are rebuilt, and the finally block resumes it even if
            // a row throws.
            SuspendRedrawing();
            try
            {

                ClearProperties(true);
                var type = newSource.GetType();
                dataSource = newSource;
                // Each hook is found by name alone, so an overloaded method makes GetMethod throw
                // AmbiguousMatchException; a missing hook is simply skipped.
                var visPropertyMethod = type.GetMethod("IsPropertyVisible");
                var disPropertyMethod = type.GetMethod("IsPropertyDisabled");
                var readonlyPropertyMethod = type.GetMethod("IsPropertyReadonly");
                var changeTypeMethod = type.GetMethod("OverridenPropertyType");
                var changeNameMethod = type.GetMethod("OverridenPropertyName");
                var changeDescriptionMethod = type.GetMethod("OverridenPropertyDescription");
                var changeDefaultMethod = type.GetMethod("OverridenPropertyDefault");
                foreach (var member in type.GetProperties())
                {
                    // IsTypeAllowed runs first, so enum registration happens even for properties
                    // then dropped as read-only, write-only or ignored.
                    if (!IsTypeAllowed(member.PropertyType.UnderlyingSystemType) || !member.CanRead || !member.CanWrite || member.GetCustomAttributes(typeof(IgnoreInProperty), false).Length != 0)
                        continue;
                    if (visPropertyMethod != null)
                    {
                        // The visibility hook must return a bool; false skips the property.
                        if (((bool)visPropertyMethod.Invoke(newSource, new[] { member.Name })) == false)
                            continue;
                    }
                    object defaultValue = GetDefaultValueFromAttributes(member);
                    if (changeDefaultMethod != null)
                    {
                        // A non-null hook result overrides the attribute or descriptor default.
                        var def = GetOverridenObject(newSource, changeDefaultMethod, member);
                        if (def != null)
                            defaultValue = def;
                    }
                    // Type resolution order: GarmetraType attribute, then descriptor, then the CLR type
                    // mapping, and finally the OverridenPropertyType hook.
                    var clrType = member.PropertyType.UnderlyingSystemType;
                    var plainClrType = System.Nullable.GetUnderlyingType(clrType) ?? clrType;
                    // Order: GarmetraType attribute, descriptor type, then MapType; a Color with
                    // neither gives null, and the OverridenPropertyType hook below can still
                    // supply one.
                    string garmetraType = GetGarmetraTypeFromAttributes(member) ?? (plainClrType == typeof(Color) ? null : MapType(clrType));
                    if (changeTypeMethod != null)
                    {
                        var str = GetOverridenString(newSource, changeTypeMethod, member);
                        if (str != null)
                            garmetraType = str;
                    }
                    // Properties left without a type get no row.
                    if (garmetraType == null)
                        continue;

                    // The current value is read through the getter and becomes the row's starting
                    // data.
                    var property = CreateProperty(member.Name, garmetraType, member.GetValue(newSource, null), defaultValue);
                    if (property == null)
                        continue;
                    string description = GetDescriptionFromAttributes(member);
                    if (changeDescriptionMethod != null)
                    {
                        var des = GetOverridenString(newSource, changeDescriptionMethod, member);
                        if (des != null)
                            description = des;
                    }
                    property.Tooltip = description;

                    if (disPropertyMethod != null)
                    {
                        // A true result freezes the row, a separate state from read-only below.
                        bool disabled = ((bool)disPropertyMethod.Invoke(newSource, new[] { member.Name }));
                        if (disabled)
                        {
                            property.IsFrozen = true;
                        }
                    }

                    if (readonlyPropertyMethod != null)
                    {
                        bool disabled = ((bool)readonlyPropertyMethod.Invoke(newSource, new[] { member.Name }));
                        if (disabled)
                        {
                            property.IsReadonly = true;
                        }
                    }

                    // The pair is recorded before AddProperty, keyed by the CLR name the row was
                    // created with.
                    controls.Add(new PropertyNamePair(property, member.Name));

                    string title = GetNameFromAttributes(member);
                    if (changeNameMethod != null)
                    {
                        var name = GetOverridenString(newSource, changeNameMethod, member);
                        if (name != null)
                            title = name;
                    }

                    // AlternativeName is set only when a title was found.
                    if (title != null)
                    {


                        property.AlternativeName = title;
                    }

                    string alternative;

                    string categoryName = GetTitleFromAttributes(member, out alternative);

                    AddProperty(property, categoryName);

                    if (!string.IsNullOrEmpty(alternative))
                    {
                        // Only the first category with this title that still has no alternative
                        // receives it, so later properties of the same category leave it
                        // unchanged.
                        var cat1 =
                            categories.FirstOrDefault(
                                            c => c.title == categoryName && string.IsNullOrEmpty(c.AlternativeTitle));
                        if (cat1 != null)
                            cat1.AlternativeTitle = alternative;
                    }
                }

            }
            finally
            {
                ResumeRedrawing();
            }
        }

        private static string GetOverridenString(object obj, MethodInfo method, PropertyInfo member)
        {
            return (string)method.Invoke(obj, new[] { member.Name });
        }

        private static object GetOverridenObject(object obj, MethodInfo method, PropertyInfo member)
        {
            return method.Invoke(obj, new[] { member.Name });
        }

        void DataChanged(object sender, PropertyChangedArgs e)
        {
            // Edits arriving with no source bound are ignored.
            if (dataSource == null)
                return;

            // The edited row is matched by its name against the recorded pairs; a row not in the
            // list throws.
            var txt = controls.FirstOrDefault(c => ((RowPresenter)(RValue)e.PropertySender).Name == c.Name);
            if(txt == null)
                throw new Exception("Invalid property");

            var prop = dataSource.GetType().GetProperty(txt.Name);

            Garmetra.Data value = ((RValue)e.PropertySender).GetValueAsUnwrappedData();
            // A nil row becomes Garmetra.Null so GetValue returns null for nullable properties.
            if (((RValue)e.PropertySender).IsValueNil())
            {
                value = new Garmetra.Null();
            }
            // Conversion, then the setter, then the event; other rows are not refreshed here, and
            // UpdateSource rebuilds them from the source.
            var val = GetValue(prop.PropertyType.UnderlyingSystemType, value);
            prop.SetValue(dataSource, val, null);

            PropertyValueChanged(txt.Name, val);
        }
    }
}
