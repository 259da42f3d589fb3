/*
 * Describes a derived output property that can hang off a pin data type, such as a status flag, a
 * nil or emptiness test, a size or statistics: Usage is the parent type pattern it attaches to and
 * Type is the type of its value. Instances are built through one private constructor that
 * validates name, usage and type, and the static catalogue derives variants from prototypes
 * through copy constructors. GetProperty and ApplyPattern adapt a property to a concrete parent
 * type by appending modifiers to both usage and type, while IsApplicable and IsForbidden decide
 * whether a property fits a type. Equality compares name, family, flags and type only.
 */
using WelreVio.Program;
using System;
using System.Linq;


namespace WelreVio.ProgramAnalysis
{
    public struct OutputProperty : IEquatable<OutputProperty>
    {
        /// <summary>
        /// The default struct value has a null Name and Type, so IsEmpty is true; it never goes
        /// through the validating constructor.
        /// </summary>
        private static readonly OutputProperty emptyProperty = new OutputProperty();

        public static OutputProperty Empty { get { return emptyProperty; } }


        /// <summary>
        /// The four-argument constructor gives an Uninstantiated usage, the Any constraint and no
        /// child families; Final and Immutable make IsFinal true and IsMutable false, so
        /// GetProperty returns it unchanged.
        /// </summary>
        public static OutputProperty Status { get; } = new OutputProperty(
            name: "Status",
            typeName: "Bool",
            propertyFamily: OutputPropertyFamily.Status,
            flags: PropertyFlags.Final | PropertyFlags.Immutable);

        public static OutputProperty StatusStats { get; } = new OutputProperty(
            name: "StatusStats",
            typeName: "StatusStats",
            propertyFamily: OutputPropertyFamily.Status,
            flags: PropertyFlags.Final | PropertyFlags.Immutable | PropertyFlags.Hidden);

        public static OutputProperty ElementStatus { get; } = new OutputProperty(
            name: "ElementStatus",
            usageName: "<T>Array",
            typeName: "BoolArray",
            propertyFamily: OutputPropertyFamily.Status,
            flags: PropertyFlags.Final | PropertyFlags.Immutable);

        /// <summary>
        /// The constraint lists every kind IsForbidden checks except Array, so a checked type whose
        /// root kind is LIST is rejected; nil extensions are barred as children of this property.
        /// </summary>
        public static OutputProperty IsConditionalNil { get; } = new OutputProperty(
            name: "IsNil",
            usageName: "<T>?",
            typeName: "Bool",
            constraint: PropertyParameterConstraint.Optional |
                        PropertyParameterConstraint.Conditional |
                        PropertyParameterConstraint.ValueType |
                        PropertyParameterConstraint.BoolType |
                        PropertyParameterConstraint.String |
                        PropertyParameterConstraint.Structure |
                        PropertyParameterConstraint.Enum,
            propertyFamily: OutputPropertyFamily.NilExtensions,
            flags: PropertyFlags.Default,
            forbiddenChildrenFamily: OutputPropertyFamily.NilExtensions);

        /// <summary>
        /// Copy of IsConditionalNil with only the usage replaced; name, type, constraint, family
        /// and flags are shared, so Equals treats the two as equal.
        /// </summary>
        public static OutputProperty IsOptionalNil { get; } = new OutputProperty(IsConditionalNil, "<T>*");

        public static OutputProperty IsArrayEmpty { get; } = new OutputProperty(
            name: "IsArrayEmpty",
            usageName: "<T>Array",
            typeName: "Bool",
            propertyFamily: OutputPropertyFamily.ArrayExtensions,
            flags: PropertyFlags.Default,
            forbiddenChildrenFamily: OutputPropertyFamily.ArrayExtensions);

        public static OutputProperty IsNestedArrayEmpty { get; } = new OutputProperty(
            name: "IsNestedArrayEmpty",
            usageName: "<T>ArrayArray",
            typeName: "BoolArray",
            propertyFamily: OutputPropertyFamily.ArrayExtensions,
            flags: PropertyFlags.Default,
            forbiddenChildrenFamily: OutputPropertyFamily.ArrayExtensions);
        /// <summary>
        /// Both copies change usage and result type but keep the name, family and flags of
        /// IsNestedArrayEmpty.
        /// </summary>
        public static OutputProperty IsNestedConditionalArrayEmpty { get; } = new OutputProperty(IsNestedArrayEmpty, "<T>Array?Array", "Bool?Array");
        public static OutputProperty IsNestedOptionalArrayEmpty { get; } = new OutputProperty(IsNestedArrayEmpty, "<T>Array*Array", "Bool*Array");

        /// <summary>
        /// Belongs to the nil family, yet it is array extensions that are barred as its children.
        /// </summary>
        public static OutputProperty IsArrayConditionalNil { get; } = new OutputProperty(
            name: "IsArrayNil",
            usageName: "<T>Array?",
            typeName: "Bool",
            propertyFamily: OutputPropertyFamily.NilExtensions,
            flags: PropertyFlags.Default,
            forbiddenChildrenFamily: OutputPropertyFamily.ArrayExtensions);
        public static OutputProperty IsArrayOptionalNil { get; } = new OutputProperty(IsArrayConditionalNil, "<T>Array*");

        public static OutputProperty IsArrayElementConditionalNil { get; } = new OutputProperty(
            name: "IsElementNil",
            usageName: "<T>?Array",
            typeName: "BoolArray",
            propertyFamily: OutputPropertyFamily.ArrayExtensions,
            flags: PropertyFlags.Default,
            forbiddenChildrenFamily: OutputPropertyFamily.ArrayExtensions);
        public static OutputProperty IsArrayElementOptionalNil { get; } = new OutputProperty(IsArrayElementConditionalNil, "<T>*Array");

        /// <summary>
        /// AllowTypeDefs lets IsApplicable look through a typedef whose root is a plain core type,
        /// so this test also reaches typedefs of String.
        /// </summary>
        public static OutputProperty IsStringEmpty { get; } = new OutputProperty(
           name: "IsStringEmpty",
           usageName: "String",
           typeName: "Bool",
           propertyFamily: OutputPropertyFamily.Extension,
           flags: PropertyFlags.AllowTypeDefs);

        public static OutputProperty StringLength { get; } = new OutputProperty(
           name: "Length",
           usageName: "String",
           typeName: "Integer",
           propertyFamily: OutputPropertyFamily.Extension,
           flags: PropertyFlags.AllowTypeDefs);

        /// <summary>
        /// The Size properties share name, family, flags and the Integer type and differ only in
        /// usage, so Equals and GetHashCode do not tell them apart.
        /// </summary>
        public static OutputProperty PathSize { get; } = new OutputProperty(
           name: "Size",
           usageName: "Path",
           typeName: "Integer",
           propertyFamily: OutputPropertyFamily.Extension,
           flags: PropertyFlags.Default);

        public static OutputProperty HistogramSize { get; } = new OutputProperty(
           name: "Size",
           usageName: "Histogram",
           typeName: "Integer",
           propertyFamily: OutputPropertyFamily.Extension,
           flags: PropertyFlags.Default);

        public static OutputProperty ProfileSize { get; } = new OutputProperty(
           name: "Size",
           usageName: "Profile",
           typeName: "Integer",
           propertyFamily: OutputPropertyFamily.Extension,
           flags: PropertyFlags.Default);

        public static OutputProperty ByteBufferSize { get; } = new OutputProperty(
           name: "Size",
           usageName: "ByteBuffer",
           typeName: "Integer",
           propertyFamily: OutputPropertyFamily.Extension,
           flags: PropertyFlags.Default);

        /// <summary>
        /// Only value types pass IsForbidden for this property; bools, strings, enums, structures,
        /// arrays, conditionals and optionals are rejected, while kinds outside the switch are
        /// allowed.
        /// </summary>
        public static OutputProperty Statistics { get; } = new OutputProperty(
           name: "Statistics",
           usageName: "<T>",
           typeName: "OutputStatistics",
           constraint: PropertyParameterConstraint.ValueType,
           propertyFamily: OutputPropertyFamily.Statistics,
           flags: PropertyFlags.Final | PropertyFlags.Immutable,
           forbiddenChildrenFamily: OutputPropertyFamily.ArrayExtensions);

        /// <summary>
        /// The array variants keep the name, type, constraint and flags of Statistics and change
        /// only the usage.
        /// </summary>
        public static OutputProperty StatisticsArray { get; } = new OutputProperty(Statistics, "<T>Array");

        public static OutputProperty StatisticsOptionalArray { get; } = new OutputProperty(Statistics, "<T>*Array");

        public static OutputProperty StatisticsConditionalArray { get; } = new OutputProperty(Statistics, "<T>?Array");

        /// <summary>
        /// Same text as the Name of Statistics, for lookups by name.
        /// </summary>
        public static string StatisticsPropertyName { get; } = "Statistics";

        public PropertyParameterConstraint Constraint { get; }
        public string Name { get; }
        public bool IsFinal { get { return Flags.HasFlag(PropertyFlags.Final); } }
        public bool IsHidden { get { return (Flags & PropertyFlags.Hidden) == PropertyFlags.Hidden; } }
        /// <summary>
        /// A property without the Immutable flag counts as mutable, and only mutable properties can
        /// be rewritten by GetProperty.
        /// </summary>
        public bool IsMutable { get { return (Flags & PropertyFlags.Immutable) != PropertyFlags.Immutable; } }

        public PinDataType Type { get; }
        public PinDataType Usage { get; }
        /// <summary>
        /// True for the default struct value; the validating constructor never produces such a
        /// value.
        /// </summary>
        public bool IsEmpty { get { return String.IsNullOrEmpty(Name) || Type == null; } }
        /// <summary>
        /// A null usage is printed by ToString as &lt;universal usage&gt;.
        /// </summary>
        public bool IsUniversal { get { return !IsEmpty && Usage == null; } }

        public OutputPropertyFamily Family { get; }

        public OutputPropertyFamily ForbiddenChildrenFamily { get; }
        public OutputPropertyFamily ExtendedChildrenFamily { get; }

        public PropertyFlags Flags { get; }

        /// <summary>
        /// Modifiers accumulated by ApplyPattern; catalogue properties carry an empty pattern and
        /// each ApplyPattern appends its modifier.
        /// </summary>
        public DataTypePattern TypeModifier { get; }

        #region Constructors

        /// <summary>
        /// Usage is PinDataType.Uninstantiated here, with the Any constraint, no forbidden or
        /// extended child family and an empty modifier.
        /// </summary>
        internal OutputProperty(
            string name,
            string typeName,
            OutputPropertyFamily propertyFamily,
            PropertyFlags flags)
            : this(name, PinDataType.Uninstantiated, new PinDataType(typeName), PropertyParameterConstraint.Any, propertyFamily, flags, OutputPropertyFamily.None, OutputPropertyFamily.None, DataTypePattern.Empty)
        {
        }

        internal OutputProperty(
            string name,
            string usageName,
            string typeName,
            OutputPropertyFamily propertyFamily,
            PropertyFlags flags,
            OutputPropertyFamily forbiddenChildrenFamily)
            : this(name, new PinDataType(usageName), new PinDataType(typeName), PropertyParameterConstraint.Any, propertyFamily, flags, forbiddenChildrenFamily, OutputPropertyFamily.None, DataTypePattern.Empty)
        {
        }

        internal OutputProperty(
            string name,
            PinDataType usage,
            PinDataType type,
            OutputPropertyFamily propertyFamily,
            PropertyFlags flags,
            OutputPropertyFamily forbiddenChildrenFamily)
            : this(name, usage, type, PropertyParameterConstraint.Any, propertyFamily, flags, forbiddenChildrenFamily, OutputPropertyFamily.None, DataTypePattern.Empty)
        {
        }

        internal OutputProperty(
            string name,
            string usageName,
            string typeName,
            PropertyParameterConstraint constraint,
            OutputPropertyFamily propertyFamily,
            PropertyFlags flags,
            OutputPropertyFamily forbiddenChildrenFamily)
            : this(name, new PinDataType(usageName), new PinDataType(typeName), constraint, propertyFamily, flags, forbiddenChildrenFamily, OutputPropertyFamily.None, DataTypePattern.Empty)
        {
        }

        internal OutputProperty(
            string name,
            string usageName,
            string typeName,
            OutputPropertyFamily propertyFamily,
            PropertyFlags flags = PropertyFlags.Default)
            : this(name, new PinDataType(usageName), new PinDataType(typeName), PropertyParameterConstraint.Any, propertyFamily, flags, OutputPropertyFamily.None, OutputPropertyFamily.None, DataTypePattern.Empty)
        {
        }

        internal OutputProperty(
            string name,
            PinDataType usage,
            PinDataType type,
            OutputPropertyFamily propertyFamily,
            OutputPropertyFamily forbiddenChildrenFamily,
            OutputPropertyFamily extendedChildrenFamily)
            : this(name, usage, type, PropertyParameterConstraint.Any, propertyFamily, PropertyFlags.Default, forbiddenChildrenFamily, extendedChildrenFamily, DataTypePattern.Empty)
        {
        }

        internal OutputProperty(
            string name,
            PinDataType usage,
            PinDataType type,
            OutputPropertyFamily propertyFamily,
            PropertyFlags flags)
            : this(name, usage, type, PropertyParameterConstraint.Any, propertyFamily, flags, OutputPropertyFamily.None, OutputPropertyFamily.None, DataTypePattern.Empty)
        {
        }

        /// <summary>
        /// Creates a copy of the output property with changed parent type.
        /// </summary>
        internal OutputProperty(OutputProperty prototype, PinDataType newType, OutputPropertyFamily propertyFamily, PropertyFlags flags)
            : this(prototype.Name, prototype.Usage, newType, prototype.Constraint, propertyFamily, flags, prototype.ForbiddenChildrenFamily, prototype.ExtendedChildrenFamily, DataTypePattern.Empty)
        {
        }

        /// <summary>
        /// Creates a copy of an output properties with changed canonical usage and canonical type.
        /// Patterns of usage and type are extended by a type modifier.
        /// </summary>
        internal OutputProperty(OutputProperty prototype, DataTypePattern typeModifier)
            : this(
                  prototype.Name,
                  prototype.Usage.AppendModifiers(typeModifier),
                  prototype.Type.AppendModifiers(typeModifier),
                  prototype.Constraint,
                  prototype.Family,
                  prototype.Flags,
                  prototype.ForbiddenChildrenFamily,
                  prototype.ExtendedChildrenFamily,
                  prototype.TypeModifier.Append(typeModifier))
        {
        }

        /// <summary>
        /// Creates a copy of an output property with changed usage.
        /// </summary>
        internal OutputProperty(OutputProperty prototype, string usageName)
            : this(
                  prototype.Name,
                  new PinDataType(usageName),
                  prototype.Type,
                  prototype.Constraint,
                  prototype.Family,
                  prototype.Flags,
                  prototype.ForbiddenChildrenFamily,
                  prototype.ExtendedChildrenFamily,
                  prototype.TypeModifier)
        {
        }

        /// <summary>
        /// Creates a copy of an output property with changed usage and result type.
        /// </summary>
        internal OutputProperty(OutputProperty prototype, string usageName, string typeName)
            : this(
                  prototype.Name,
                  new PinDataType(usageName),
                  new PinDataType(typeName),
                  prototype.Constraint,
                  prototype.Family,
                  prototype.Flags,
                  prototype.ForbiddenChildrenFamily,
                  prototype.ExtendedChildrenFamily,
                  prototype.TypeModifier)
        {
        }

        /// <summary>
        /// Every other constructor ends here. A null name throws ArgumentNullException, then an
        /// empty or whitespace name throws ArgumentException, then a null type and a null usage
        /// each throw ArgumentNullException, in that order.
        /// </summary>
        private OutputProperty(
            string name,
            PinDataType usage,
            PinDataType type,
            PropertyParameterConstraint constraint,
            OutputPropertyFamily propertyFamily,
            PropertyFlags flags,
            OutputPropertyFamily forbiddenChildrenFamily,
            OutputPropertyFamily extendedChildrenFamily,
            DataTypePattern typeModifier)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            if (String.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentException("The name argument cannot be neither empty nor whitespace.");
            }

            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            if (usage == null)
            {
                throw new ArgumentNullException("usage");
            }

            Name = name;
            Type = type;
            Usage = usage;
            Constraint = constraint;
            Flags = flags;

            Family = propertyFamily;
            ForbiddenChildrenFamily = forbiddenChildrenFamily;
            ExtendedChildrenFamily = extendedChildrenFamily;

            TypeModifier = typeModifier;
        }

        #endregion

        /// <summary>
        /// Arguments are passed on as usage then type, the reverse of this method's parameter
        /// order; the property gets default flags, the Any constraint and no child families.
        /// </summary>
        public static OutputProperty CreateCustomProperty(string name, PinDataType type, PinDataType usage, OutputPropertyFamily propertyFamily)
        {
            return new OutputProperty(name, usage, type, propertyFamily, PropertyFlags.Default);
        }

        /// <summary>
        /// Returns the property unchanged when it is immutable, when the parent type has exactly
        /// the usage's core modifier pattern, or when a generic usage's pattern is a suffix of the
        /// parent's. Otherwise the pattern left after trimming the usage pattern from the start of
        /// the parent's pattern is applied as a modifier.
        /// </summary>
        public OutputProperty GetProperty(PinDataType propertyParentType)
        {
            if (!IsMutable || (propertyParentType.CoreModifierPattern == Usage.CoreModifierPattern) ||
                (Usage.IsGeneric && propertyParentType.CoreModifierPattern.EndsWith(Usage.CoreModifierPattern)))
            {
                return this;
            }

            DataTypePattern typeModifier = propertyParentType.CoreModifierPattern.TrimStart(Usage.CoreModifierPattern);

            return ApplyPattern(typeModifier);
        }

        /// <summary>
        /// An empty modifier yields this same value; otherwise the copy appends the modifier to
        /// usage, to type and to the stored TypeModifier, keeping name, constraint, flags and
        /// families.
        /// </summary>
        public OutputProperty ApplyPattern(DataTypePattern modifier)
        {
            if (modifier.IsEmpty)
            {
                return this;
            }

            return new OutputProperty(this, modifier);
        }

        /// <summary>
        /// The Any constraint accepts every type. Otherwise an optional result type checked against
        /// a conditional type, or the reverse, is rejected first. After that the root kind of the
        /// type's Garmetra form picks the constraint bit that must be set, and kinds outside the
        /// switch are never forbidden.
        /// </summary>
        public bool IsForbidden(PinDataType type)
        {
            if (Constraint == PropertyParameterConstraint.Any)
            {
                return false;
            }

            if ((Type.IsOptional && type.IsConditional) || (Type.IsConditional && type.IsOptional))
            {
                return true;
            }

            switch (type.ToGarmetraType().GetRootType().Kind)
            {
                case Garmetra.TypeKind.BOOL:
                    return (Constraint & PropertyParameterConstraint.BoolType) == 0;

                case Garmetra.TypeKind.CONDITIONAL:
                    return (Constraint & PropertyParameterConstraint.Conditional) == 0;

                case Garmetra.TypeKind.OPTIONAL:
                    return (Constraint & PropertyParameterConstraint.Optional) == 0;

                case Garmetra.TypeKind.INT:
                case Garmetra.TypeKind.FLOAT:
                    return (Constraint & PropertyParameterConstraint.ValueType) == 0;

                case Garmetra.TypeKind.UNION:
                case Garmetra.TypeKind.STRUCT:
                    return (Constraint & PropertyParameterConstraint.Structure) == 0;

                case Garmetra.TypeKind.ENUM:
                    return (Constraint & PropertyParameterConstraint.Enum) == 0;

                case Garmetra.TypeKind.LIST:
                    return (Constraint & PropertyParameterConstraint.Array) == 0;

                case Garmetra.TypeKind.STRING:
                    return (Constraint & PropertyParameterConstraint.String) == 0;

                default:
                    return false;
            }
        }

        public bool IsApplicable(PinDataType type)
        {
            // A null or invalid type, or an empty property, is never applicable.
            if (type == null || !type.IsValid || IsEmpty)
            {
                return false;
            }

            // With AllowTypeDefs, a typedef core type whose root is a valid plain core type is
            // swapped for that root before matching.
            if ((Flags & PropertyFlags.AllowTypeDefs) == PropertyFlags.AllowTypeDefs)
            {
                Garmetra.Type garmetraType = type.GetCoreType().ToGarmetraType();
                if (garmetraType.Kind == Garmetra.TypeKind.TYPEDEF)
                {
                    PinDataType rootType = new PinDataType(garmetraType.GetRootType().Name);
                    if (rootType.IsPlaneCoreType && rootType.IsValid)
                    {
                        type = type.ReplaceCoreType(rootType);
                    }
                }
            }

            // A generic usage matches a type whose core modifier pattern ends with the usage
            // pattern. The rest of the type, rebuilt from its core type name plus the modifiers
            // left after trimming the usage pattern from the end, must then pass IsForbidden.
            if (Usage.IsGeneric)
            {
                if (type.CoreModifierPattern.EndsWith(Usage.CoreModifierPattern))
                {
                    // A zero constraint makes a generic property inapplicable to every type.
                    if (Constraint == 0)
                    {
                        return false;
                    }

                    PinDataType forbiddenCheckType = new PinDataType(String.Format("{0}{1}", type.GetCoreTypeName(), type.CoreModifierPattern.TrimEnd(Usage.CoreModifierPattern)));
                    if (IsForbidden(forbiddenCheckType))
                    {
                        return false;
                    }

                    return true;
                }

                return false;
            }
            else
            {
                // A non-generic usage rejects types more than one array rank above it before the
                // exact comparison below; for example, usage rank 0 against a type of rank 2 gives
                // 2 - 0 = 2 > 1.
                if (type.ArrayRank - Usage.ArrayRank > 1)
                {
                    return false;
                }
            }

            // Otherwise applicability needs full type equality between the usage and the type.
            return Usage.Equals(type, PinDataType.TypeEquality.FullTypeEquality);
        }

        #region Standard overrides

        /// <summary>
        /// The layout is result type, then usage type dot name, then family in parentheses.
        /// </summary>
        public override string ToString()
        {
            if (IsEmpty)
            {
                return "Empty OutputProperty";
            }

            return string.Format("{0} {1}.{2} ({3})",
                Type.GetTypeName(),
                Usage?.GetTypeName() ?? "<universal usage>",
                Name,
                Family);
        }

        public override bool Equals(object obj)
        {
            if (obj is OutputProperty)
            {
                OutputProperty other = (OutputProperty)obj;
                return Equals(other);
            }

            return false;
        }

        /// <summary>
        /// Hashes only name and family, both of which Equals compares, so equal values hash alike;
        /// every empty property hashes to 0.
        /// </summary>
        public override int GetHashCode()
        {
            if (IsEmpty)
            {
                return 0;
            }

            return Name.GetHashCode() ^ Family.GetHashCode();
        }

        #endregion

        #region IEquatable implementation

        /// <summary>
        /// Two empty values are equal, and an empty value never equals a non-empty one. Otherwise
        /// flags, name, family and full type equality decide, while usage, constraint and
        /// TypeModifier are not compared.
        /// </summary>
        public bool Equals(OutputProperty other)
        {
            if (IsEmpty && other.IsEmpty) return true;
            if (IsEmpty != other.IsEmpty) return false;

            if (Flags != other.Flags) return false;

            if (!Name.Equals(other.Name) || !Family.Equals(other.Family))
            {
                return false;
            }

            return Type.Equals(other.Type, PinDataType.TypeEquality.FullTypeEquality);
        }

        #endregion

        #region Comparison operators

        /// <summary>
        /// As struct operands these are never null, so both operators simply forward to Equals.
        /// </summary>
        public static bool operator ==(OutputProperty lhs, OutputProperty rhs)
        {
            return lhs.Equals(rhs);
        }

        public static bool operator !=(OutputProperty lhs, OutputProperty rhs)
        {
            return !lhs.Equals(rhs);
        }

        #endregion
    }
}
