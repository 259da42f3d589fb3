using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace HMI.Data
{
    using Garmetra;
    using String = System.String;
    using ZENLEVIO.Common;

    #region BOUND PROPERTY HELPERS

    /// <summary>
    /// Represents a setter of value of type T of the object.
    /// </summary>
    internal abstract class SetterHelper
    {
        public abstract void SetValue(Object value);
    }
    /// <summary>
    /// Represents a getter of value of type T of the object.
    /// </summary>
    internal abstract class GetterHelper
    {
        public abstract Object GetValue();
    }
    /// <summary>
    /// Represents typed runtime setter of value of type T of component object.
    /// </summary>
    /// <typeparam name="T">.NET type of value to set.</typeparam>
    internal class TypedSetterHelper<T> : SetterHelper
    {
        /// <summary>
        /// Setter delegate type.
        /// </summary>
        /// <param name="value">Value to set.</param>
        private delegate void DelegateType(T value);

        private DelegateType setter;

        /// <summary>
        /// Initializes new instance of the TypedSetterHelper class.
        /// </summary>
        /// <param name="instance">Instance of the object the methodInfo bellongs to.</param>
        /// <param name="methodInfo">Method descriptor of the setter method implementation.</param>
        public TypedSetterHelper(Object instance, MethodInfo methodInfo)
        {
            // CreateDelegate throws if methodInfo does not match void(T) on the instance's type,
            // so T must be the exact property type.
            setter = (DelegateType)System.Delegate.CreateDelegate(typeof(DelegateType),instance,methodInfo);
        }

        /// <summary>
        /// Sets the property hold by this setter to given value.
        /// </summary>
        /// <param name="value">Value to set.</param>
        public override void SetValue(object value)
        {
            // A null value passed for a non-nullable value type T throws NullReferenceException on
            // unboxing.
            setter((T)value);
        }
    }
    /// <summary>
    /// Represents typed runtime setter of value of type T of component object.
    /// </summary>
    /// <typeparam name="T">.NET type of value to set.</typeparam>
    internal class ExtendedTypedSetterHelper<T,C> : SetterHelper
    {
        /// <summary>
        /// Setter delegate type.
        /// </summary>
        /// <param name="componenet">Target component to set field at.</param>
        /// <param name="value">Value to set.</param>
        private delegate void DelegateType(C componenet, T value);

        private C component;
        private DelegateType setter;

        /// <summary>
        /// Initializes new instance of the ExtendedTypedSetterHelper class.
        /// </summary>
        /// <param name="provider">Provider of the extended property the methodInfo bellongs to.</param>
        /// <param name="component">Target component of the extended property.</param>
        /// <param name="methodInfo">Method descriptor of the setter method implementation.</param>
        public ExtendedTypedSetterHelper(Object provider, Object component, MethodInfo methodInfo)
        {
            // The cast throws InvalidCastException if the component is not of the provider's
            // receiver type C.
            this.component = (C)component;
            // Extender setters have the form SetX(component, value); an instance or static method
            // whose parameters are (C, T) both fit this delegate when bound to provider.
            setter = (DelegateType)System.Delegate.CreateDelegate(typeof(DelegateType), provider, methodInfo);
        }

        /// <summary>
        /// Sets the property hold by this setter to given value.
        /// </summary>
        /// <param name="value">Value to set.</param>
        public override void SetValue(object value)
        {
            setter(component, (T)value);
        }
    }
    /// <summary>
    /// Represents typed runtime getter of value of type T of component object.
    /// </summary>
    /// <typeparam name="T">.NET type of component value.</typeparam>
    internal class TypedGetterHelper<T> : GetterHelper
    {
        /// <summary>
        /// Getter delegate type.
        /// </summary>
        /// <returns>Value of the property.</returns>
        private delegate T DelegateType();

        private DelegateType getter;

        /// <summary>
        /// Initializes new instance of the TypedGetterHelper class.
        /// </summary>
        /// <param name="instance">Instance of the object the methodInfo bellongs to.</param>
        /// <param name="methodInfo">Method descriptor of the getter method implementation.</param>
        public TypedGetterHelper(Object instance, MethodInfo methodInfo)
        {
            getter = (DelegateType)System.Delegate.CreateDelegate(typeof(DelegateType), instance, methodInfo);
        }

        /// <summary>
        /// Gets value of the property hold by this getter.
        /// </summary>
        /// <returns>Value of the component.</returns>
        public override object GetValue()
        {
            return getter();
        }
    }
    /// <summary>
    /// Represents typed runtime getter of value of type T of component object.
    /// </summary>
    /// <typeparam name="T">.NET type of component value.</typeparam>
    internal class ExtendedTypedGetterHelper<T,C> : GetterHelper
    {
        /// <summary>
        /// Getter delegate type.
        /// </summary>
        /// <param name="component">Target component to get field from.</param>
        /// <returns>Value of the property.</returns>
        private delegate T DelegateType(C component);

        private C component;
        private DelegateType getter;

        /// <summary>
        /// Initializes new instance of the ExtendedTypedGetterHelper class.
        /// </summary>
        /// <param name="provider">Provider of the extended property the methodInfo bellongs to.</param>
        /// <param name="component">Target component of the extended property.</param>
        /// <param name="methodInfo">Method descriptor of the getter method implementation.</param>
        public ExtendedTypedGetterHelper(Object provider, Object component, MethodInfo methodInfo)
        {
            this.component = (C)component;
            // Extender getters have the form GetX(component); the component is fixed at
            // construction and supplied on every call.
            getter = (DelegateType)System.Delegate.CreateDelegate(typeof(DelegateType), provider, methodInfo);
        }

        /// <summary>
        /// Gets value of the property hold by this getter.
        /// </summary>
        /// <returns>Value of the component.</returns>
        public override object GetValue()
        {
            return getter(component);
        }
    }

    #endregion

    /// <summary>
    /// Provides functionality for easy binding a property of a (HMI) component to input parameter of
    /// macrofilter instance.
    /// </summary>
    public sealed class InputPropertyBinder: IDisposable
    {
        #region GENERATED BINDER HELPERS

        /// <summary>
        /// ComponentBinder is a basic type which allows to bind an output parameter of a macro-filter to
        /// particular property of a GUI component. Binder keeps track of macro instance output
        /// changes and in case of modification the component property is updated.
        /// </summary>
        private sealed class ComponentBinder : IDisposable
        {
            /// <summary>
            /// Initializes new instance of the ComponentBinder class.
            /// </summary>
            /// <param name="component">The component bounded for updates.</param>
            /// <param name="propertyName">Name of the component property to access.</param>
            /// <param name="provider">A provider of the property. Can be null if the property is direct (non-extended).</param>
            public ComponentBinder(Object component, string propertyName, IComponent provider)
            {
                // The component is kept so that Dispose can unhook the value-changed handler from
                // the same object.
                this.component = component;
                this.property  = PropertyHelper.GetProperty(component,propertyName,provider);
                if (this.property == null)
                    throw new InvalidOperationException(String.Format("Component \"{0}\" has no property \"{1}\".", component, propertyName));

                // Read-only properties stay bound with a null setter; SetData then only keeps its
                // caches aligned and never writes to the component.
                if (property.IsReadOnly)
                    setter = null;
                else
                {
                    if (provider == null)
                        setter = CreateInstanceSetter(component, this.property);
                    else
                        setter = CreateExtendedSetter(component, this.property, provider);
                    if (setter == null)
                        throw new InvalidOperationException(String.Format("Unable to access runtime setter of property \"{0}\" of component \"{1}\".",property.Name, component));
                }

                this.isNullable = false;
                this.isVolatile = false;
                GarmetraTypeAttribute atr = property.Attributes[typeof(GarmetraTypeAttribute)] as GarmetraTypeAttribute;
                if (atr != null)
                {
                    // Null is accepted only when the attribute allows it and the .NET type can
                    // hold null: a reference type or Nullable<T>.
                    this.isNullable = atr.IsNillable && (!property.PropertyType.IsValueType || Nullable.GetUnderlyingType(property.PropertyType) != null);
                }
                else
                {
                    // Without the attribute, only Nullable<T> properties are treated as nullable;
                    // reference types are not.
                    if (Nullable.GetUnderlyingType(property.PropertyType) != null)
                        isNullable = true;
                }

                HMIPortPropertyAttribute hmi = property.Attributes[typeof(HMIPortPropertyAttribute)] as HMIPortPropertyAttribute;
                if (hmi != null)
                {
                    isVolatile = hmi.IsVolatile;
                }

                // Retrieve current value of the property. For non-volatile properties
                // it serves as an initial data in propertyData cache.
                propertyData = property.GetValue(component);
                // Both caches start from the current property value; the converter compares
                // incoming data against previousData.
                previousData = propertyData;
                // Dirty forces the first SetData to write even if the converter reports no change.
                dirty = true; // Force initialization.

                // External changes to the property only mark the binding dirty, so the next Update
                // writes the macro value back over them.
                if (property.SupportsChangeEvents)
                    property.AddValueChanged(component, this.ComponentPropertyChanged);
            }

            private static SetterHelper CreateInstanceSetter(Object component, PropertyDescriptor property)
            {
                // The lookup requires a public instance property with this exact name and return
                // type and no index parameters; a mismatch yields null.
                PropertyInfo setterProperty = component.GetType().GetProperty(property.Name, BindingFlags.SetProperty | BindingFlags.Public | BindingFlags.Instance, null, property.PropertyType, System.Type.EmptyTypes, null);
                if (setterProperty == null)
                    return null; // Property is not accessible.
                MethodInfo setterMethod = setterProperty.GetSetMethod();
                if (setterMethod == null)
                    return null; // Property is not accessible for writing.
                // Create runtime helper setter.
                return (SetterHelper)typeof(TypedSetterHelper<>).MakeGenericType(new System.Type[] { property.PropertyType }).
                    GetConstructor(new System.Type[] { typeof(Object), typeof(MethodInfo) }).Invoke(new Object[] { component, setterMethod });
            }

            private static SetterHelper CreateExtendedSetter(Object component, PropertyDescriptor property, IComponent provider)
            {
                ProvidePropertyAttribute provAttr = PropertyHelper.GetProvideProperty(provider, property.Name);
                if (provAttr == null)
                    return null; // provider has no mapping for specified property.
                // ReceiverTypeName must resolve through Type.GetType; a name that is not
                // assembly-qualified resolves only within the calling assembly or mscorlib.
                System.Type componentType = System.Type.GetType(provAttr.ReceiverTypeName);
                if (componentType == null)
                    return null;
                // The extender method must be named "Set" plus the property name and take exactly
                // (receiver type, property type).
                MethodInfo setterMethod = provider.GetType().GetMethod("Set" + property.Name, BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance,
                    null, CallingConventions.Any, new System.Type[] { componentType, property.PropertyType }, null);
                if (setterMethod == null)
                    return null; // Invalid or unsupported property.
                if (setterMethod.ReturnType != typeof(void))
                    return null;
                // Create runtime setter for extended property.
                return (SetterHelper)typeof(ExtendedTypedSetterHelper<,>).MakeGenericType(new System.Type[] { property.PropertyType, componentType }).
                       GetConstructor(new System.Type[] { typeof(Object), typeof(Object), typeof(MethodInfo) }).Invoke(new Object[] { provider, component, setterMethod });
            }

            /// <summary>
            /// Should be called just after the component (GUI) is created and before the first Update call.
            /// </summary>
            /// <param name="dataType">Data type of the output item to use as component property setter.</param>
            internal void InitConverter(Garmetra.Type dataType)
            {
                // Must run before SetData, which dereferences converter;
                // InputPropertyBinder.Update calls it the first time it resolves the pin type.
                converter = GarmetraConverterFactory.GetConverter(property.PropertyType);
                if (converter == null)
                    throw new InvalidOperationException(String.Format("Unable to convert component property of type {0}, no appropriate converter found.", property.PropertyType.Name));
                if (!isNullable)
                {
                    // A non-nullable property is checked against the inner item type, because
                    // Update unwraps conditional and optional data before SetData.
                    if (dataType.GetRootType().Kind == TypeKind.CONDITIONAL)
                        dataType = dataType.GetRootType().asConditionalType().ItemType;
                    else if (dataType.GetRootType().Kind == TypeKind.OPTIONAL)
                        dataType = dataType.GetRootType().asOptionalType().ItemType;
                }
                if (!ConversionModeHelper.CanConvertFrom(converter, dataType))
                    throw new InvalidOperationException(String.Format("Unable to convert component data of type {0} to property of type {1}.", dataType.Name,  property.PropertyType.Name));
            }

            /// <summary>
            /// Updates the GUI control property with current output value of the macro-filter it is bound to.
            /// </summary>
            /// <param name="data">New value to set on component.</param>
            public void SetData(Data data)
            {
                // For non-nullable properties, null (empty or nil) data is ignored and the
                // property keeps its last value.
                if (data == null && !isNullable)
                    return;

                // Update serializedData if nessesary
                if (converter.ConvertFromGarmetra(data, ref previousData) || dirty)
                {
                    // A null result is skipped for value-type properties that don't allow null,
                    // because unboxing it in the setter would throw.
                    if ((previousData == null && !isNullable && !property.PropertyType.IsClass))
                        return; // can not set null, if property says it is not nullable

                    if (setter != null)
                    {
                        // Update the property
                        setter.SetValue(previousData);

                        // if required dispose old property data
                        if (propertyData != null && converter.ShouldDispose(propertyData))
                            if (propertyData != previousData)
                            {
                                IDisposable d = propertyData as IDisposable;
                                if (d != null) d.Dispose();
                            }
                        // update cache
                        propertyData = previousData;
                    }
                    else
                    {
                        // Without a setter, previousData is rolled back to the component's value
                        // so the converter keeps comparing against what is really shown.
                        previousData = propertyData;
                    }
                    // allow update
                    if (!isVolatile)
                        dirty = false;
                }
            }

            /// <summary>
            /// Called when the component property is changed by external source.
            /// Reinitializes binding
            /// </summary>
            /// <param name="sender">Source of the event.</param>
            /// <param name="e">Event args.</param>
            private void ComponentPropertyChanged(object sender, EventArgs e)
            {
                dirty = true;  // just mark as dirty
            }

            public void Dispose()
            {
                propertyData = null;
                previousData = null;
                // Unhooking needs the original component and descriptor, so it has to happen
                // before property is cleared.
                if (property != null && property.SupportsChangeEvents)
                     property.RemoveValueChanged(component, ComponentPropertyChanged);
                property = null;
                setter = null;
            }

            // An component bounded for update
            private Object component;
            // Descriptor of the component property
            private PropertyDescriptor property;
            // Helper object for runtime invoking setter method of the component property.
            private SetterHelper setter;
            // Converter of the property data.
            private IGarmetraConverter converter = null;
            // Indicates if binder should accept GARMETRA nulls to be assigned to the property vaule.
            private bool isNullable = false;
            // Indicates, if the binder values may change externally in time, or does not change
            // at all. For volatile binder values, the updates are always allowed (new value
            // is always assigned to the component), otherwise the component is only updated
            // if new value is differs from the cached one.
            private bool isVolatile = false;
            // Marks if the binder is considered dirty. If so, an update is necessary
            // regardless changes on macro (for volatile properties it is always true).
            private bool dirty = false;
            // Cached value of the property, initially assigned at binding creation. Used for comparing
            // to macro data, and for disposing objects. If the macro data are equal to this cache,
            // no component update is needed.
            private Object propertyData = null;
            // Cache of the previously accessed value of the property. In the case of non-volatile properties,
            // the value is updated only when changed. In that case, the support cache in converter is updated.
            // Used in case support cache of the converter is not valid and we want to get value from macro instance.
            private Object previousData = null;
        }

        #endregion

        /// <summary>
        /// Initializes new instance of the InputPropertyBinder class.
        /// </summary>
        /// <param name="macroName">Name of the macrofilter to bind data to.</param>
        /// <param name="variantIndex">Index of the macrofilter variant.</param>
        /// <param name="filterInstanceIndex">Index of the filter instance.</param>
        /// <param name="filterPortName">Name of the filter input port to update control from.</param>
        public InputPropertyBinder(string macroName, int variantIndex, int filterInstanceIndex, string filterPortName)
        {
            // Starts with nothing resolved; the pointer, pin index and type are looked up lazily
            // on the first Update.
            Reset();
            this.macroName = macroName;
            this.filterInstanceIndex = filterInstanceIndex;
            this.filterPortName = filterPortName;
            this.variantIndex = variantIndex;
        }

        /// <summary>
        /// Adds new component property to be updated when the macro value changes.
        /// </summary>
        /// <param name="component">The component instance to update.</param>
        /// <param name="propertyName">The name of the component property to update.</param>
        /// <param name="provider">A provider of the property, or null for a direct property.</param>
        public void AddComponent(object component, string propertyName, IComponent provider)
        {
            // Components added after the pin type has been resolved get their converter
            // initialized here, since Update will not call InitConverter again.
            ComponentBinder binder = new ComponentBinder(component, propertyName, provider);
            if (pinType != null)
                binder.InitConverter(pinType);
            components.Add(binder);
        }

        /// <summary>
        /// Gets the name of the macro this binder is bounded to.
        /// </summary>
        public string MacroName { get { return macroName; } }

        /// <summary>
        /// Gets the index of the filter instance this binder is bounded to.
        /// </summary>
        public int FilterInstanceIndex { get { return filterInstanceIndex; } }

        /// <summary>
        /// Gets the name of the filter port this binder is bounded to.
        /// </summary>
        public string FilterPortName { get { return filterPortName; } }

        /// <summary>
        /// Gets the variant index of the macro this binder is bounded to.
        /// </summary>
        public int VariantIndex { get { return variantIndex; } }

        /// <summary>
        /// Updates all the component properties bounded to this binder.
        /// </summary>
        /// <param name="macroInstanceId">Identifier of the macro instance to read result from.</param>
        public void Update(int macroInstanceId)
        {
            // Access filter instance if not bounded yet...
            if (instancePointer == IntPtr.Zero)
            {
                // The instance, pin index and pin type are resolved once and cached until Reset;
                // each failure throws, and the next Update tries again.
                instancePointer = Executor.GetItemPointer(macroName, variantIndex, filterInstanceIndex);
                if (instancePointer == IntPtr.Zero)
                    throw new InvalidOperationException(String.Format("Unable to access executor instance of filter instance #{0} in macro \"{1}\".", filterInstanceIndex, macroName));
            }
            // Retrieve filter pin index if not retrieved yet...
            if (pinIndex < 0)
            {
                pinIndex = Executor.GetInstanceOutputIndex(instancePointer, filterPortName);
                if (pinIndex < 0)
                    throw new InvalidOperationException(String.Format("Unable to find port \"{0}\" of filter instance #{1}.", filterPortName, filterInstanceIndex));
            }
            // Get pin type if not retrieved yet...
            if (pinType == null)
            {
                // An empty type name leaves pinType null, which throws the exception below.
                string pinTypeName = Executor.GetOutputType(instancePointer, pinIndex);
                if (!string.IsNullOrEmpty(pinTypeName))
                    pinType = Garmetra.Type.Env.GetType(pinTypeName);
                if (pinType == null)
                    throw new Exception("Unable to read filter output type.");
                // update converter data type
                try
                {
                    foreach (ComponentBinder component in components)
                        component.InitConverter(pinType);
                }
                catch
                {
                    pinType = null;
                    throw;
                }
            }
            // Get macro instance output
            using (PortStreamRef item = Executor.LockOutputStream(instancePointer, pinIndex, macroInstanceId, pinType, -1))
            {
                // Convert item data to data object
                Data data = item.IsEmpty ? null : item.GarmetraData;
                // Nil becomes null and conditional or optional wrappers are stripped, matching the
                // item type each component's InitConverter checked.
                if (data != null)
                {
                    // special handling of NIL values
                    if (data.IsNil)
                        data = null;
                    else if (data.TypeKind == TypeKind.CONDITIONAL)
                        data = data.asConditional().Value;
                    else if (data.TypeKind == TypeKind.OPTIONAL)
                        data = data.asOptional().Value;
                }
                // Finally set data to all components
                foreach (ComponentBinder component in components)
                    component.SetData(data);
            }
        }

        /// <summary>
        /// Resets this binders' bindings to macro instance pins.
        /// </summary>
        public void Reset()
        {
            // After Reset the next Update looks everything up again, including re-running
            // InitConverter on every component.
            pinType = null;
            instancePointer = IntPtr.Zero;
            pinIndex = -1;
        }

        /// <summary>
        /// Dispose all resources allocated by this binder (but those allocated by controls to bind).
        /// </summary>
        public void Dispose()
        {
            // After Dispose, components is null, so a later AddComponent or Update throws
            // NullReferenceException.
            Reset();
            if (components != null)
            {
                foreach (ComponentBinder component in components)
                {
                    component.Dispose();
                }
                components.Clear();
                this.components = null;
            }
        }

        /// <summary>
        /// Serialized form of the macro name.
        /// </summary>
        private readonly string macroName;
        /// <summary>
        /// Serialized index of the filter instance in the macro instance.
        /// </summary>
        private readonly int filterInstanceIndex;
        /// <summary>
        /// Serialized name of the filter output port.
        /// </summary>
        private readonly string filterPortName;
        /// <summary>
        /// Serialized index of the macro variant.
        /// </summary>
        private readonly int variantIndex;

        /// <summary>
        /// List of components with properties to update.
        /// </summary>
        private List<ComponentBinder> components = new List<ComponentBinder>();
        /// <summary>
        /// Pointer to the filter instance providing source port.
        /// </summary>
        private IntPtr instancePointer = IntPtr.Zero;
        /// <summary>
        /// Index of the source port in the filter instance.
        /// </summary>
        private int pinIndex = -1;
        /// <summary>
        /// Garmetra data type of the source port in the filter instance.
        /// </summary>
        private Garmetra.Type pinType = null;

    } // class InputPropertyBinder
} // namespace HMI.Data
