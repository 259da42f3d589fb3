using System;
using System.Globalization;
using System.Text;
using Garmetra;
using Array = System.Array;
using Exception = System.Exception;
using System.Diagnostics;

namespace WelreVio
{
    //////////////////////////////////////////////////////////////////////////
    
    public enum Nillability
    {
	    /// <summary>
	    /// Not-nillable type.
	    /// </summary>
	    None,

	    /// <summary>
	    /// Optional type.
	    /// </summary>
	    Optional,

	    /// <summary>
	    /// Conditional type.
	    /// </summary>
	    Conditional
    }

    //////////////////////////////////////////////////////////////////////////

    /// <summary>
    /// Class representing AVSL data type.
    /// </summary>
    [DebuggerDisplay("{ToString()} ({GetType().Name, nq})")]
    public sealed class PinDataType : IEquatable<PinDataType>
    {
        /// <summary>
        /// Flags of data type.
        /// Marks additional features and status of data types.
        /// </summary>
        [Flags]
        private enum DataTypeFlags
        {
            Normal = 0
            , Generic = 0x01 // is generic type
            , Invalid = 0x02 // is invalid type
        }

        private const string genericTypeCoreName = "<T>";

        /// <summary>
        /// Data type flags.
        /// Mark additional features of data types.
        /// </summary>
        private readonly DataTypeFlags flags = DataTypeFlags.Invalid;

        /// <summary>
        /// Modifiers applied to the core type.
        /// </summary>
        public DataTypePattern CoreModifierPattern
        {
	        get;
        }

        /// <summary>
        /// Name of the core type.
        /// </summary>
        private readonly string coreTypeName = null;

        /// <summary>
        /// Range parameters of the core type.
        /// </summary>
        private readonly string[] rangeParameters = null;

        /// <summary>
        /// Cache for garmetra Garmetra.Type instance which describes this data type.
        /// </summary>
        private Garmetra.Type garmetraTypeCache = null;

        /// <summary>
        /// Construct invalid pin data type.
        /// Called from factory methods.
        /// </summary>
        private PinDataType()
        {
            flags = DataTypeFlags.Invalid;
            CoreModifierPattern = DataTypePattern.Empty;
        }

        /// <summary>
        /// Construct data type from type components.
        /// </summary>
        /// <param name="coreTypeName">Name of core type.</param>
        /// <param name="flags">Additional type flags.</param>
        /// <param name="pattern">Modifiers of the core type.</param>
        /// <param name="rangeParameters">Array of range parameters.</param>
        private PinDataType(string coreTypeName, DataTypeFlags flags, DataTypePattern pattern,
                            string[] rangeParameters)
        {
            // The generic marker is exempt from the identifier rule, because it contains '<' and
            // '>'.
            if (coreTypeName != genericTypeCoreName && !isValidCoreTypeName(coreTypeName))
                throw new ArgumentException("Invalid core type name.");

            if (rangeParameters != null)
            {
                // The same limits apply as in the parser: two or three arguments, each one numeric
                // or an infinity.
                if (rangeParameters.Length < 2 || rangeParameters.Length > 3 || Array.Exists(rangeParameters, arg => !isValidRangeArgument(arg)))
                    throw new ArgumentException("Invalid range arguments parameter.");
            }

            this.flags = flags;
            this.coreTypeName = coreTypeName;
            CoreModifierPattern = pattern;
            this.rangeParameters = rangeParameters;

            // Validity is checked only for concrete types, and the result is only added to the
            // caller's flags. A caller-supplied Invalid flag is never cleared.
            if (!IsGeneric && !isValidGarmetraType())
            {
                this.flags |= DataTypeFlags.Invalid;
            }
        }

        /// <summary>
        /// Construct data type from it's string representation.
        /// Throws an exception in case of invalid expression.
        /// </summary>
        /// <param name="typeExpression">Type name in string form.</param>
        public PinDataType(string typeExpression)
        {
            if (typeExpression != null)
                typeExpression = typeExpression.Trim(' ', '\t', '\n', '\r', '\v');

            if (string.IsNullOrEmpty(typeExpression))
                throw new BadPinDataTypeExpression(string.Empty, ZENLEVIO.Common.Translator.Tr("Type cannot be an empty expression."));

            flags = DataTypeFlags.Normal;

            // Find the rightmost position after any occurrence of '>' character
            int pos = typeExpression.LastIndexOf('>') + 1;
            // String for core type (for simple types is equal to the 
            // whole type expression, for class, it's just type prefix.

            if (pos == 0)
            {
                // With no '>' in the text, the modifier suffix is found by scanning backwards over
                // '*', '?' and "Array" runs; whatever remains on the left is the core type name.
                pos = typeExpression.Length - 1;

                while (pos > 0)
                {
                    if (typeExpression[pos] == '*') pos--;
                    else if (typeExpression[pos] == '?') pos--;
                    else if (typeExpression[pos] == 'y' && pos > 5 && "Array".Equals(typeExpression.Substring(pos - 4, 5), StringComparison.InvariantCultureIgnoreCase)) pos -= 5;
                    else break;
                }

                // After the loop pos points at the last core-name character, so step one forward
                // to the first modifier character; with no modifiers this equals the length and
                // Parse gets an empty string.
                pos++;
            }

            CoreModifierPattern = DataTypePattern.Parse(typeExpression.Substring(pos));

            // Modifier characters are stripped here so the range check below sees the text ending
            // in '>'. The generic "<T>" form is excluded because its brackets are not a range.
            string e = typeExpression.Trim().TrimEnd('*', '?');

            if (!e.EndsWith(genericTypeCoreName) && e.EndsWith(">"))
            {
                int index = e.LastIndexOf('<');
                if (index > 0)
                {
                    // Takes the text between the last '<' and the trailing '>'. Example:
                    // "Integer<0, 10>" has index 7 and yields the args "0" and " 10".
                    string[] args = e.Substring(index + 1, e.Length - index - 2).Split(new[] { ',' });
                    // An empty trim-character array makes TrimEnd remove white space, so "Integer
                    // <0,1>" still gives "Integer".
                    e = e.Substring(0, index).TrimEnd(new char[] { });
                    // A range is start and end, with an optional increment, so only two or three
                    // arguments are accepted.
                    if (args.Length < 2 || args.Length > 3)
                        throw new BadPinDataTypeExpression(typeExpression, ZENLEVIO.Common.Translator.Tr("Invalid range parameters count."));

                    for (int i = 0; i < args.Length; ++i)
                    {
                        // Arguments are upper-cased and have a leading '+' removed, so "+inf"
                        // becomes "INF" and matches the infinity forms used by the parse helpers
                        // below.
                        args[i] = args[i].Trim(' ', '\t', '+').ToUpperInvariant();
                        // Numeric suffixes are removed, for example "1.5f" becomes "1.5". INF
                        // values are skipped because trimming would strip the 'F' and 'I' of
                        // "INF".
                        if (!args[i].EndsWith("INF")) // '-INF' or '+INF' are correct
                            args[i] = args[i].TrimEnd('F', 'I', 'L', 'D', ' ', '\t');

                        if (!isValidRangeArgument(args[i]))
                            throw new BadPinDataTypeExpression(typeExpression, ZENLEVIO.Common.Translator.Tr("Invalid range parameters argument."));
                    }

                    rangeParameters = args;
                }
                else
                    throw new BadPinDataTypeExpression(typeExpression, ZENLEVIO.Common.Translator.Tr("Invalid type range definition."));

                // The core name is the text before the range's '<' in the trimmed copy, with
                // trailing white space removed.
                coreTypeName = e;
            }
            else
            {
                coreTypeName = typeExpression.Substring(0, pos);
            }

            // A bare generic marker produces a generic type with no range validation or Garmetra
            // lookup. The method returns early, and the Invalid flag is never set for such a type.
            if (coreTypeName.Equals(genericTypeCoreName))
            {
                // Generic pin core type
                coreTypeName = genericTypeCoreName;
                flags |= DataTypeFlags.Generic;
                return;
            }

            // "<T>" is allowed only as the whole core name; embedded inside another name it is
            // rejected.
            if (coreTypeName.Contains(genericTypeCoreName))
                throw new BadPinDataTypeExpression(typeExpression, ZENLEVIO.Common.Translator.Tr("Invalid generic type declaration."));

            if (!isValidCoreTypeName(coreTypeName))
                throw new BadPinDataTypeExpression(typeExpression, string.Format(ZENLEVIO.Common.Translator.Tr("\"{0}\" is not a valid core type name."), e));

            // Ranges are accepted only on Integer, Real, Long and Double. Any other core type
            // throws here instead of being marked invalid.
            validateTypeRangeAssignment();

            // An unknown core type does not throw. The type is kept but flagged Invalid, so
            // expressions naming types missing from the environment can still be represented.
            if (!isValidGarmetraType())
                flags |= DataTypeFlags.Invalid;
        }

        /// <summary>
        /// Check if given string can be used as a core type name.
        /// </summary>
        /// <param name="name">Name to check.</param>
        /// <returns>True if name is valid.</returns>
        private static bool isValidCoreTypeName(string name)
        {
            if (string.IsNullOrEmpty(name)) return false;
            if (!char.IsLetter(name, 0) && name[0] != '_')
                return false;
            for (int i = 1; i < name.Length; ++i)
            {
                if (!char.IsLetterOrDigit(name, i) && name[i] != '_')
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Check if given string can be used as a range parameter.
        /// </summary>
        /// <param name="arg">Range parameter to check.</param>
        /// <returns>True if name is valid.</returns>
        private static bool isValidRangeArgument(string arg)
        {
            if (string.IsNullOrEmpty(arg))
                return false;
            // Only the upper-case forms pass here, so arguments must already be normalized. "+INF"
            // is rejected even though the parse helpers accept it.
            if (arg == "INF" || arg == "-INF")
                return true;
            // Try to parse arg to verify its correctness
            decimal v;
            // The value is parsed as decimal only to check its syntax. Values beyond the decimal
            // range, or out of range for the target type, are caught later in generateGarmetraType.
            if (!decimal.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
                return false;
            return true;
        }

        /// <summary>
        /// True if data type is a generic type.
        /// </summary>
        public bool IsGeneric
        {
	        get { return (flags & DataTypeFlags.Generic) != 0; }
        }

        /// <summary>
        /// True if data type is a valid type.
        /// </summary>
        public bool IsValid
        {
	        get { return (flags & DataTypeFlags.Invalid) == 0; }
        }

        /// <summary>
        /// A data source can be labelled only with a valid, concrete (non-generic) type.
        /// </summary>
        public bool IsLabelable()
        {
            return IsValid && !IsGeneric;
        }

        /// <summary>
        /// True if data type contains range.
        /// </summary>
        public bool IsRanged
        {
	        get { return rangeParameters != null; }
        }

        /// <summary>
        /// True if data type is an array.
        /// </summary>
        public bool IsArray
        {
	        get
			{
				if (CoreModifierPattern.IsEmpty)
					return false;

				// Any pattern with two or more segments counts as an array. A single segment
				// counts only when it is an array marker, so "Integer?" alone is not an array.
				return CoreModifierPattern.Size > 1 || CoreModifierPattern[0] == DataTypePatternSegment.Array;
			}
        }

        public bool IsArrayWithNils
        {
	        get
			{
				// Each level is checked by trimming one segment from the end at a time, so a
				// nillable element at any nesting depth is found, not only at the outermost level.
				for (var coreModifierPattern = CoreModifierPattern; !coreModifierPattern.IsEmpty; coreModifierPattern = coreModifierPattern.TrimEnd())
				{
					if (coreModifierPattern.EndsWith(DataTypePatternSegment.Conditional, DataTypePatternSegment.Array) ||
					    coreModifierPattern.EndsWith(DataTypePatternSegment.Optional, DataTypePatternSegment.Array))
					{
						return true;
					}
				}

				return false;
			}
        }

        /// <summary>
        /// Returns the rank of array.
        /// </summary>
        public int ArrayRank
        {
	        get { return CoreModifierPattern.ArrayRank; }
        }

        /// <summary>
        /// True if data type is conditional.
        /// </summary>
        public bool IsConditional
        {
	        get { return CoreModifierPattern.EndsWith(DataTypePatternSegment.Conditional); }
        }

        /// <summary>
        /// True if data type contains conditional data. For example Integer? or Integer?[].
        /// </summary>
		public bool ContainsConditionalData
        {
	        get
	        {
		        if (IsConditional)
			        return true;

		        if (IsArray)
		        {
			        var t = this;
                
			        do
			        {
				        // Array levels are peeled one by one. The loop stops at the first
				        // conditional element, or returns false once the element is no longer an
				        // array.
				        t = t.StripArrayLevels(1);
                        
				        if (t.IsConditional)
					        return true;
			        }
			        while (t.IsArray);

			        return false;
		        }

		        return false;
	        }
        }

        /// <summary>
        /// True if data type is optional.
        /// </summary>
        public bool IsOptional
        {
	        get { return CoreModifierPattern.EndsWith(DataTypePatternSegment.Optional); }
        }

        /// <summary>
        /// Returns nillability modifier of the data type.
        /// </summary>
        public Nillability NillabilityModifier
        {
	        get
	        {
		        if (IsConditional)
			        return Nillability.Conditional;
		        if (IsOptional)
			        return Nillability.Optional;

		        return Nillability.None;
	        }
        }

        /// <summary>
        /// True if data type is optional or conditional.
        /// </summary>
        public bool IsNillable
        {
	        get { return IsConditional || IsOptional; }
        }

        /// <summary>
        /// True if data type is a plane core type (eg. Integer).
        /// </summary>
        public bool IsPlaneCoreType
        {
	        get { return !IsGeneric && !IsRanged && CoreModifierPattern.IsEmpty; }
        }

        /// <summary>
        /// True if data type is neither generic, ranged, optional nor conditional.
        /// </summary>
        public bool IsBasicType
        {
	        get { return !IsGeneric && !IsRanged && !IsNillable; }
        }

        public bool IsFundamentalType
        {
	        get
			{
				if (!IsValid || IsGeneric || IsArray)
					return false;

				// The kind is read from the basic type, so ranges and nillability do not affect
				// it. A ranged Integer still counts as fundamental.
				switch (GetBasicType().ToGarmetraType().GetRootType().Kind)
				{
					case TypeKind.BOOL:
					case TypeKind.INT:
					case TypeKind.LONG:
					case TypeKind.FLOAT:
					case TypeKind.DOUBLE:
					case TypeKind.STRING:
						return true;

					default:
						return false;
				}
			}
        }

        /// <summary>
        /// Return the core type.
        /// </summary>
        /// <returns>Core type part of current data type.</returns>
        public PinDataType GetCoreType()
        {
            if (IsPlaneCoreType)
                return this;

            // Only the Generic flag is kept. Invalid is recomputed by the constructor from the
            // bare core name.
            return new PinDataType(coreTypeName, flags & DataTypeFlags.Generic, DataTypePattern.Empty, null);
        }

        /// <summary>
        /// Get the basic type.
        /// </summary>
        /// <returns>The type with all modifiers and ranges, but without nillability modifiers.</returns>
        public PinDataType GetBasicType()
        {
            if (IsBasicType)
                return this;

            // Ranges are dropped as well as nillability, even though the doc comment mentions
            // keeping them; GetBasicTypeWithRanges keeps them.
            return new PinDataType(coreTypeName, (flags & DataTypeFlags.Generic), CoreModifierPattern.TrimNullability(), null);
        }

        /// <summary>
        /// Get the basic type with ranges. 
        /// </summary>
        /// <returns>The type is similar to GetBasicType, but keeps ranges</returns>
        public PinDataType GetBasicTypeWithRanges()
        {
            if (IsBasicType)
                return this;

            return new PinDataType(coreTypeName, (flags & DataTypeFlags.Generic), CoreModifierPattern.TrimNullability(),
                                   rangeParameters);
        }

        /// <summary>
        /// Return type without numerical range modifier.
        /// </summary>
        public PinDataType GetNonRangedType()
        {
            if (!IsRanged)
                return this;

            return new PinDataType(coreTypeName, flags, CoreModifierPattern, null);
        }

        /// <summary>
        /// Create new instance of generic data type, fixing its type parameter.
        /// </summary>
        /// <param name="typeParameter">Instantiated type parameter.</param>
        /// <returns>Generic type with instantiated type parameter.</returns>
        /// <exception cref="InvalidOperationException">
        ///     This instance of PinDataType is not generic.
        ///     Thrown if typeParameter is not null but current data type is not generic.
        /// </exception>
        /// <exception cref="ArgumentNullException">Specified type parameter equals null.</exception>
        /// <exception cref="ArgumentException">
        ///     Type parameter is generic.
        /// </exception>
        /// <exception cref="System.InvalidOperationException">
        ///     Specified parameter would cause a range collision thrown if current type and type parameter are ranged types.
        /// </exception>
        public PinDataType Concretize(PinDataType typeParameter)
        {
	        // A non-generic type accepts only a null parameter, which counts as "no
	        // instantiation".
	        if (!IsGeneric)
	        {
		        if (typeParameter == null)
			        return this;

		        throw new InvalidOperationException(ZENLEVIO.Common.Translator.Tr("Cannot instantiate non-generic type."));
	        }

	        if (typeParameter == null)
		        throw new ArgumentNullException(nameof(typeParameter), ZENLEVIO.Common.Translator.Tr("Null type parameter in generic type concretization."));
	        if (typeParameter.IsGeneric)
		        throw new ArgumentException(ZENLEVIO.Common.Translator.Tr("Unable to concretize generic type with another generic type."));

	        // Only one side may carry a range. The result takes this type's range, or otherwise
	        // the parameter's.
	        if (IsRanged && typeParameter.IsRanged)
		        throw new InvalidOperationException($"{string.Format(ZENLEVIO.Common.Translator.Tr("Cannot instantiate generic type \"{0}\" with \"{1}\". Numeric ranges collision."), this, typeParameter)}");

	        if (IsArray)
	        {
		        // When the array elements are already nillable, a nillable parameter would stack a
		        // second nillability marker onto the elements.
		        if (CoreModifierPattern.StartsWith(DataTypePatternSegment.Conditional) ||
		            CoreModifierPattern.StartsWith(DataTypePatternSegment.Optional))
		        {
			        if (typeParameter.IsConditional)
				        throw new InvalidOperationException(
					        ZENLEVIO.Common.Translator.Tr("Cannot instantiate generic type \"{0}\" with \"{1}\". Unable to concretize type of array with nillable elements with conditional type.", this, typeParameter));
			        if (typeParameter.IsOptional)
				        throw new InvalidOperationException(
					        ZENLEVIO.Common.Translator.Tr("Cannot instantiate generic type \"{0}\" with \"{1}\". Unable to concretize type of array with nillable elements with optional type.", this, typeParameter));
		        }
	        }
	        else if (
		        (IsOptional && typeParameter.IsConditional) ||
		        (IsConditional && typeParameter.IsOptional))
	        {
		        throw new InvalidOperationException($"{string.Format(ZENLEVIO.Common.Translator.Tr("Cannot instantiate generic type \"{0}\" with \"{1}\". Conditional and optional types collision."), this, typeParameter)}");
	        }

	        var newModifierPattern = typeParameter.CoreModifierPattern;

	        // If both sides carry the same kind of nillability, the parameter's is trimmed so it
	        // is not duplicated. Example: "<T>?" with "Integer?" gives a single '?'.
	        if ((typeParameter.IsConditional && CoreModifierPattern.StartsWith(DataTypePatternSegment.Conditional)) || (typeParameter.IsOptional && CoreModifierPattern.StartsWith(DataTypePatternSegment.Optional)))
		        newModifierPattern = newModifierPattern.TrimNullability();

	        // The parameter's own modifiers come first and the generic type's follow. For example,
	        // an array-of-T instantiated with an array gives an array of arrays.
	        newModifierPattern = newModifierPattern.Append(CoreModifierPattern);

	        var newFlags = DataTypeFlags.Normal;
	        // An invalid parameter makes the result invalid without throwing. Only a valid
	        // parameter that yields an invalid result counts as an error.
	        if (!typeParameter.IsValid)
		        newFlags |= DataTypeFlags.Invalid;

	        var concretizedType = new PinDataType(typeParameter.coreTypeName,
		        newFlags, newModifierPattern, rangeParameters ?? typeParameter.rangeParameters);

	        // This runs again after construction because a range taken from the generic side may
	        // land on a non-numeric core type.
	        concretizedType.validateTypeRangeAssignment();

	        if (typeParameter.IsValid && !concretizedType.IsValid)
	        {
		        throw new InvalidOperationException($"{string.Format(ZENLEVIO.Common.Translator.Tr("Cannot instantiate generic type \"{0}\" with \"{1}\". Resulting type is invalid."), this, typeParameter)}");
	        }

	        return concretizedType;
        }

        /// <summary>
        /// Create new instance of generic data type, fixing its type parameter.
        /// </summary>
        /// <param name="typeParameter">Instantiated type parameter.</param>
        /// <returns>Generic type with instantiated type parameter or null when is impossible.</returns>
        public PinDataType TryConcretize(PinDataType typeParameter)
        {
	        // A null parameter means no constraint. Only a non-generic type can be returned
	        // unchanged.
	        if (typeParameter == null) // Void parameter - no constraints
		        return IsGeneric ? null : this;

	        if (!IsGeneric)
		        return null;

	        // These checks mirror the collision rules in Concretize, so the common failures return
	        // null without throwing an exception.
	        if (typeParameter.IsNillable)
	        {
		        if (IsArray)
		        {
			        if (typeParameter.IsNillable)
			        {
				        if (CoreModifierPattern.StartsWith(DataTypePatternSegment.Optional) ||
				            CoreModifierPattern.StartsWith(DataTypePatternSegment.Conditional))
				        {
					        return null;
				        }
			        }
		        }
		        else if ((IsOptional && typeParameter.IsConditional) ||
		                 (IsConditional && typeParameter.IsOptional))
		        {
			        return null;
		        }
	        }

	        // Any exception, including range collision and invalid result, is turned into a null
	        // return.
	        try
	        {
		        return Concretize(typeParameter);
	        }
	        catch
	        {
		        return null;
	        }
        }

        /// <summary>
        /// Create new instance of generic data type, fixing its type parameter.
        /// Throws an exception when this type is not generic or when specified type parameter expression is invalid.
        /// </summary>
        /// <param name="typeParameterExpression">Expression of instantiated type parameter.</param>
        /// <returns>Generic type with instantiated type parameter.</returns>
        /// <exception cref="InvalidOperationException">
        ///     This instance of PinDataType is not generic.
        /// </exception>
        /// <exception cref="ArgumentNullException">Specified type parameter equals null.</exception>
        /// <exception cref="ArgumentException">
        ///     Type parameter is generic.
        ///     Type parameter expression is invalid.
        /// </exception>
        /// <exception cref="System.InvalidOperationException">
        ///     Specified parameter would cause a range collision thrown if current type and type parameter are ranged types.
        /// </exception>
        public PinDataType Concretize(string typeParameterExpression)
        {
            PinDataType typeParameter = null;

            if (typeParameterExpression != null)
                typeParameterExpression = typeParameterExpression.Trim(' ', '\t', '\n', '\r', '\v');

            // A blank or white-space expression is passed as null, so non-generic types are
            // returned unchanged.
            if (!string.IsNullOrEmpty(typeParameterExpression))
                typeParameter = new PinDataType(typeParameterExpression);

            return Concretize(typeParameter);
        }

        /// <summary>
        /// Retrun an array variant of this data type.
        /// </summary>
        /// <param name="arrayRank">Array rank of the new type.</param>
        /// <returns>Array type of specified array rank.</returns>
        public PinDataType MakeArrayType(int arrayRank)
        {
            if (arrayRank < 0)
                throw new ArgumentOutOfRangeException(nameof(arrayRank));
            if (arrayRank == 0)
                return this;

            var t = new DataTypePatternSegment[arrayRank];
            
            for (var i = 0; i < arrayRank; i++)
                t[i] = DataTypePatternSegment.Array;

            // Array variants always lose the range; it is not carried into the array type.
            return new PinDataType(coreTypeName, flags, CoreModifierPattern.Append(t), null);
        }

        public PinDataType AppendModifiers(DataTypePattern pattern)
        {
	        var p = CoreModifierPattern;

	        // When this type ends in nillability and the appended pattern starts with one, the
	        // trailing marker is replaced so two nillability markers never sit next to each other.
	        if ((CoreModifierPattern.EndsWith(DataTypePatternSegment.Conditional) || CoreModifierPattern.EndsWith(DataTypePatternSegment.Optional)) && (pattern.StartsWith(DataTypePatternSegment.Conditional) || pattern.StartsWith(DataTypePatternSegment.Optional)))
		        p = p.TrimEnd();

	        var r = p.Append(pattern);

	        // The range survives only when the result is not an array, keeping the rule that
	        // arrays carry no range.
	        return new PinDataType(coreTypeName, flags, r, r.ArrayRank > 0 ? null : rangeParameters);
        }

        /// <summary>
        /// Removes appended modifiers from the end of current type.
        /// </summary>
        /// <param name="pattern">Prefix part of type's core modifiers to be removed.</param>
        /// <returns>Type with specified modifiers removed from the end.</returns>
        public PinDataType TrimModifiers(DataTypePattern pattern)
        {
            if (pattern.IsEmpty)
                return this;

            if (!CoreModifierPattern.EndsWith(pattern))
                return this;

            // The type is rebuilt from the bare core so AppendModifiers applies the merging rules.
            // The range is lost here, because GetCoreType drops it.
            var core = GetCoreType();
            var modifier = CoreModifierPattern.TrimEnd(pattern);

            return core.AppendModifiers(modifier);
        }

        /// <summary>
        /// Return an array variant of this data type.
        /// Array rank is one.
        /// </summary>
        public PinDataType MakeArrayType() { return MakeArrayType(1); }

        /// <summary>
        /// Return a type created from multiple arrays by removing levels number of arrays.
        /// If array doesn't have enough levels, it returns null.
        /// </summary>
        /// <param name="levels">Number of array levels to be removed.</param>
        /// <returns>Array type with reduced rank or null.</returns>
        public PinDataType StripArrayLevels(int levels)
        {
            if (levels < 0)
                throw new ArgumentOutOfRangeException(nameof(levels));
            if (levels == 0)
                return this;
            // Returns null, not throws, when there are fewer levels than requested; callers such
            // as ContainsConditionalData depend on this.
            if (!IsArray || levels > ArrayRank)
                return null;

            // The Invalid flag is dropped and recomputed, and the range is kept on the element
            // type.
            return new PinDataType(coreTypeName, (flags & DataTypeFlags.Generic), CoreModifierPattern.TrimArray(levels), rangeParameters);
        }

        public PinDataType StripAllArrayLevels()
        {
	        return StripArrayLevels(ArrayRank);
        }

        /// <summary>
        /// Return element type of array.
        /// </summary>
        /// <returns>Type of array element.</returns>
        public PinDataType GetArrayItemType()
        {
            return StripArrayLevels(1);
        }

        /// <summary>
        /// Returns true if type is ranged type with defined range increment.
        /// </summary>
        public bool HasRangeIncrement()
        {
            return (rangeParameters != null) && (rangeParameters.Length == 3);
        }

        private void AssureRanged()
        {
            if (!IsRanged)
                throw new ArgumentException("This type is not ranged");
        }

        /// <summary>
        /// Returns numeric value of start of the range as float.
        /// </summary>
        public float GetRangeStartAsFloat()
        {
            AssureRanged();
            return parseFloatRangeParameter(rangeParameters[0]);
        }

        /// <summary>
        /// Returns numeric value of start of the range as double.
        /// </summary>
        public double GetRangeStartAsDouble()
        {
            AssureRanged();
            return parseDoubleRangeParameter(rangeParameters[0]);
        }

        /// <summary>
        /// Returns numeric value of start of the range as integer.
        /// </summary>
        public int GetRangeStartAsInteger()
        {
            AssureRanged();
            return parseIntegerRangeParameter(rangeParameters[0]);
        }

        /// <summary>
        /// Returns numeric value of start of the range as long integer.
        /// </summary>
        public long GetRangeStartAsLong()
        {
            AssureRanged();
            return parseLongRangeParameter(rangeParameters[0]);
        }

        /// <summary>
        /// Returns numeric value of start of the range as decimal.
        /// </summary>
        public decimal GetRangeStartAsDecimal()
        {
	        return GetRangeParam(0);
        }

        private decimal GetRangeParam(int no)
        {
	        AssureRanged();

	        // The conversion follows the numeric kind of the type, so Integer<0,10> returns whole
	        // numbers. Casting a float infinity to decimal throws OverflowException.
	        switch (GetBasicType().ToGarmetraType().GetRootType().Kind)
	        {
		        case Garmetra.TypeKind.INT:
			        return parseIntegerRangeParameter(rangeParameters[no]);
		        case Garmetra.TypeKind.FLOAT:
			        return (decimal) parseFloatRangeParameter(rangeParameters[no]);
		        case Garmetra.TypeKind.DOUBLE:
			        return (decimal) parseDoubleRangeParameter(rangeParameters[no]);
		        case Garmetra.TypeKind.LONG:
			        return parseLongRangeParameter(rangeParameters[no]);
		        default:
			        throw new InvalidCastException("Invalid type of range start.");
	        }
        }

        /// <summary>
        /// Returns numeric value of end of the range as float.
        /// </summary>
        public float GetRangeEndAsFloat()
        {
	        AssureRanged();
            return parseFloatRangeParameter(rangeParameters[1]);
        }

        /// <summary>
        /// Returns numeric value of end of the range as double.
        /// </summary>
        public double GetRangeEndAsDouble()
        {
            AssureRanged();
            return parseDoubleRangeParameter(rangeParameters[1]);
        }

        /// <summary>
        /// Returns numeric value of end of the range as integer.
        /// </summary>
        public int GetRangeEndAsInteger()
        {
            AssureRanged();
            return parseIntegerRangeParameter(rangeParameters[1]);
        }

        /// <summary>
        /// Returns numeric value of end of the range as long integer.
        /// </summary>
        public long GetRangeEndAsLong()
        {
            AssureRanged();
            return parseLongRangeParameter(rangeParameters[1]);
        }

        /// <summary>
        /// Returns numeric value of end of the range as decimal.
        /// </summary>
        public decimal GetRangeEndAsDecimal()
        {
	        return GetRangeParam(1);
        }

        /// <summary>
        /// Returns true if end of the range is infinity.
        /// </summary>
        public bool IsRangeEndInfinity()
        {
            // The parser stores "+INF" as "INF", but both spellings are accepted here. Both
            // infinity checks assume a ranged type and index the array directly.
            return (rangeParameters[1] == "INF" || rangeParameters[1] == "+INF");
        }

        /// <summary>
        /// Returns true if starty of the range is infinity.
        /// </summary>
        public bool IsRangeStartInfinity()
        {
            return (rangeParameters[0] == "-INF");
        }

        /// <summary>
        /// Returns numeric value of range increment as float.
        /// </summary>
        public float GetRangeIncrementAsFloat()
        {
            if (!HasRangeIncrement())
                throw new ArgumentException("This type doesn't have range increment.");
            return parseFloatRangeParameter(rangeParameters[2]);
        }

        /// <summary>
        /// Returns numeric value of range increment as integer.
        /// </summary>
        public int GetRangeIncrementAsInteger()
        {
            if (!HasRangeIncrement())
                throw new ArgumentException("This type doesn't have range increment.");
            return parseIntegerRangeParameter(rangeParameters[2]);
        }

        /// <summary>
        /// Returns numeric value of range increment as long integer.
        /// </summary>
        public long GetRangeIncrementAsLong()
        {
            if (!HasRangeIncrement())
                throw new ArgumentException("This type doesn't have range increment.");
            return parseLongRangeParameter(rangeParameters[2]);
        }

        /// <summary>
        /// Returns numeric value of range increment as double.
        /// </summary>
        public double GetRangeIncrementAsDouble()
        {
            if (!HasRangeIncrement())
                throw new ArgumentException("This type doesn't have range increment.");
            return parseDoubleRangeParameter(rangeParameters[2]);
        }

        public decimal GetRangeIncrementAsDecimal()
        {
	        return GetRangeParam(2);
        }

        /// <summary>
        /// Gets the default step value.
        /// </summary>
        /// <returns>Default step value.</returns>
        public decimal GetDefaultStepValue()
        {
			AssureRanged();

			// The step is 1 for integer kinds and 0.01 for floating kinds. Any other kind throws.
			switch (GetBasicType().ToGarmetraType().GetRootType().Kind)
			{
				case TypeKind.INT:
				case TypeKind.LONG:
					return 1;

				case TypeKind.FLOAT:
				case TypeKind.DOUBLE:
					return 0.01m;

				default:
					throw new InvalidCastException("Invalid type for step value.");
			}
        }

        /// <summary>
        /// Creates a conditional variant of this data type.
        /// </summary>
        public PinDataType MakeConditionalType()
        {
	        if (IsConditional)
		        return this;

	        // Any existing optional or conditional marker is replaced, not stacked. Example:
	        // "Integer?" with a different marker keeps exactly one marker.
	        return new PinDataType(coreTypeName, flags, CoreModifierPattern.TrimNullability().Append(DataTypePatternSegment.Conditional), rangeParameters);
        }

        /// <summary>
        /// Creates an optional variant of this data type.
        /// </summary>
        public PinDataType MakeOptionalType()
        {
	        if (IsOptional)
		        return this;

			return new PinDataType(coreTypeName, flags, CoreModifierPattern.TrimNullability().Append(DataTypePatternSegment.Optional), rangeParameters);
        }
        
        /// <summary>
        /// Returns an invalid variant of this data type.
        /// </summary>
        /// <returns>New invalid type instance.</returns>
        public PinDataType MakeInvalidType()
        {
	        if (!IsValid)
		        return this;

	        var newFlags = flags | DataTypeFlags.Invalid;
	        return new PinDataType(coreTypeName, newFlags, CoreModifierPattern, rangeParameters);
        }

        /// <summary>
        /// Creates a copy of this type replacing its core type with new one.
        /// </summary>
        /// <param name="newCoreType">Core type to put instead of old one.</param>
        /// <returns>A copy of this type with new core.</returns>
        public PinDataType ReplaceCoreType(PinDataType newCoreType)
        {
            if (!newCoreType.IsPlaneCoreType)
                throw new ArgumentException("Replacing data type core part with complex data type.");

            // The replacement's flags are used, so a generic or invalid core carries that status
            // into the copy.
            return new PinDataType(newCoreType.GetCoreTypeName(), newCoreType.flags, CoreModifierPattern, rangeParameters);
        }

        /// <summary>
        /// Generates range modifier for the type. Returns an empty string when type is unranged.
        /// </summary>
        /// <returns></returns>
        private string getRangeModifier()
        {
			if (!IsRanged || rangeParameters == null)
				return string.Empty;
			
			var builder = new StringBuilder();
			builder.Append('<');
			builder.Append(rangeParameters[0]);
			for (int i = 1; i < rangeParameters.Length; ++i)
			{
				builder.Append(", ");
				builder.Append(rangeParameters[i]);
			}
			builder.Append('>');
			
			return builder.ToString();
        }

        public string GetCoreTypeName()
        {
            return coreTypeName;
        }

        public string GetBasicTypeName()
        {
	        return coreTypeName + CoreModifierPattern.TrimNullability();
        }

        public string GetTypeName()
        {
			return coreTypeName + CoreModifierPattern;
        }

        public string GetFullTypeExpression()
        {
	        return coreTypeName + getRangeModifier() + CoreModifierPattern;
        }

        /// <summary>
        /// Return Garmetra compatible type name.
        /// </summary>
        public override string ToString()
        {
	        return GetFullTypeExpression();
        }

        public override int GetHashCode()
        {
            // Every field compared by full-expression equality is mixed in, so equal types always
            // hash equal.
            int hash = (int) flags * 773;
            hash ^= coreTypeName.GetHashCode();
            hash ^= CoreModifierPattern.GetHashCode();

            if (rangeParameters != null)
            {
                // This constant separates a ranged type from the unranged type with otherwise
                // equal fields.
                hash ^= unchecked(0x7a000000);
                hash ^= rangeParameters.Length * 237;
                for (int i = 0; i < rangeParameters.Length; ++i)
                    hash ^= rangeParameters[i].GetHashCode();
            }

            return hash;
        }
        
        /// <summary>
        /// Comparision level for specification of data type equality.
        /// </summary>
        public enum TypeEquality
        {
            FullExpresionEquality,
            FullTypeEquality,
            BasicTypeEquality,
            CoreTypeAndArrayRankEquality,
            CoreTypeEquality
        }

        public bool Equals(PinDataType other, TypeEquality comparision)
        {
	        if (ReferenceEquals(this, other))
		        return true;

            if ((object)other == null) return false;

            // Generic and Invalid status always take part in the comparison, even at the loosest
            // level.
            if (!string.Equals(coreTypeName, other.coreTypeName, StringComparison.Ordinal) ||
                (flags & (DataTypeFlags.Generic | DataTypeFlags.Invalid)) != (other.flags & (DataTypeFlags.Generic | DataTypeFlags.Invalid)))
                return false;
            
            if (comparision == TypeEquality.CoreTypeEquality)
                return true;
            
            if (ArrayRank != other.ArrayRank)
                return false;

            if (comparision == TypeEquality.CoreTypeAndArrayRankEquality)
                return true;

            // At the basic level, nillability is ignored. Example: "Integer?" and "Integer" are
            // equal.
            if (CoreModifierPattern.TrimNullability() != other.CoreModifierPattern.TrimNullability())
                return false;

            if (comparision == TypeEquality.BasicTypeEquality)
                return true;

            if (CoreModifierPattern != other.CoreModifierPattern)
                return false;

            // At the full-type level, ranges are still ignored, but all flag bits must match.
            if (flags != other.flags)
                return false;

            if (comparision == TypeEquality.FullTypeEquality)
                return true;
            
            // FullExpresionEquality
            if (rangeParameters == null != (other.rangeParameters == null))
                return false;
            if (rangeParameters != null) {
                if (rangeParameters.Length != other.rangeParameters.Length)
                    return false;
                for (int i = 0; i < rangeParameters.Length; ++i) {
                    if (rangeParameters[i] != other.rangeParameters[i])
                        return false;
                }
            }

            return true;
        }

        public bool Equals(PinDataType other)
        {
            return Equals(other, TypeEquality.FullExpresionEquality);
        }

        public override bool Equals(object obj)
        {
	        return Equals(obj as PinDataType);
        }

        public static bool operator ==(PinDataType a, PinDataType b)
        {
	        if ((object)a == null)
                return (object)b == null;

	        return a.Equals(b);
        }

        public static bool operator !=(PinDataType a, PinDataType b)
        {
	        if ((object)a == null)
                return (object)b != null;

	        return !(a.Equals(b));
        }

        #region Implementation

        //////////////////////////////////////////////////////////////////////////
        // parse infinite values
        private static int parseIntegerRangeParameter(string text)
        {
	        // Infinity maps to the type's limit for integer kinds, so "INF" on Integer becomes
	        // 2147483647.
	        if (text == "INF" || text == "+INF")
                return int.MaxValue;
            if (text == "-INF")
                return int.MinValue;
            return int.Parse(text, CultureInfo.InvariantCulture);
        }
        private static long parseLongRangeParameter(string text)
        {
	        if (text == "INF" || text == "+INF")
                return long.MaxValue;
            if (text == "-INF")
                return long.MinValue;
            return long.Parse(text, CultureInfo.InvariantCulture);
        }
        private static float parseFloatRangeParameter(string text)
        {
	        if (text == "INF" || text == "+INF")
                return float.PositiveInfinity;
            if (text == "-INF")
                return float.NegativeInfinity;
            return float.Parse(text, CultureInfo.InvariantCulture);
        }
        private static double parseDoubleRangeParameter(string text)
        {
	        if (text == "INF" || text == "+INF")
                return double.PositiveInfinity;
            if (text == "-INF")
                return double.NegativeInfinity;
            return double.Parse(text, CultureInfo.InvariantCulture);
        }

        private Garmetra.Type computeNillability(Garmetra.Type basicType)
        {
	        var garmetraType = basicType;

	        // The segments are applied in order from the innermost outward, so each segment wraps
	        // the type built so far.
	        foreach (var i in CoreModifierPattern)
	        {
		        switch (i)
		        {
			        case DataTypePatternSegment.Array:
				        garmetraType = new ListType(garmetraType);
				        break;
			        case DataTypePatternSegment.Optional:
				        garmetraType = new OptionalType(garmetraType);
				        break;
			        case DataTypePatternSegment.Conditional:
				        garmetraType = new ConditionalType(garmetraType);
				        break;
		        }
	        }

	        return garmetraType;
        }

        private Garmetra.Type generateGarmetraType()
        {
            if (IsGeneric)
                throw new ApplicationException("Cannot generate garmetra type out of generic type description.");

            if (!IsValid)
                throw new ApplicationException("Cannot generate garmetra type for invalid data types.");

            string typeName;

            if (IsRanged)
            {
                try
                {
                    // A ranged type is built directly from its numeric kind, not looked up by
                    // name. This is needed because the environment resolves names without a range.
                    if (coreTypeName == "Integer")
                    {
                        int rangeStart = parseIntegerRangeParameter(rangeParameters[0]);
                        int rangeEnd = parseIntegerRangeParameter(rangeParameters[1]);
                        int? increment = rangeParameters.Length >= 3 ? parseIntegerRangeParameter(rangeParameters[2]) : null;

                        IntType garmetraType = new IntType(rangeStart, rangeEnd, increment);
                        return computeNillability(garmetraType);
                    }
                    else if (coreTypeName == "Long")
                    {
                        long rangeStart = parseLongRangeParameter(rangeParameters[0]);
                        long rangeEnd = parseLongRangeParameter(rangeParameters[1]);
                        long? increment = rangeParameters.Length >= 3 ? parseLongRangeParameter(rangeParameters[2]) : null;

                        LongType garmetraType = new LongType(rangeStart, rangeEnd, increment);
                        return computeNillability(garmetraType);
                    }
                    else if (coreTypeName == "Real")
                    {
                        float rangeStart = parseFloatRangeParameter(rangeParameters[0]);
                        float rangeEnd = parseFloatRangeParameter(rangeParameters[1]);
                        float? increment = rangeParameters.Length >= 3 ? parseFloatRangeParameter(rangeParameters[2]) : null;

                        Garmetra.FloatType garmetraType = new Garmetra.FloatType(rangeStart, rangeEnd, increment);
                        return computeNillability(garmetraType);
                    }
                    else if (coreTypeName == "Double")
                    {
                        double rangeStart = parseDoubleRangeParameter(rangeParameters[0]);
                        double rangeEnd = parseDoubleRangeParameter(rangeParameters[1]);
                        double? increment = rangeParameters.Length >= 3 ? parseDoubleRangeParameter(rangeParameters[2]) : null;

                        Garmetra.DoubleType garmetraType = new Garmetra.DoubleType(rangeStart, rangeEnd, increment);
                        return computeNillability(garmetraType);
                    }
                }
                catch (Exception e)
                {
	                string errorMsg;

	                if (e is FormatException)
		                errorMsg = "Format error in range parameters.";
                    else if (e is OverflowException)
		                errorMsg = "Range parameter overflow.";
	                else
		                errorMsg = e.Message;

	                // Parse failures are wrapped with the full expression, so the message names
	                // the type that could not be built.
	                throw new ApplicationException($"Unable to generate ranged type \"{GetFullTypeExpression()}\". {errorMsg}", e);
                }
            }

            // An unranged type is resolved by its full name, including its modifiers.
            typeName = GetFullTypeExpression();

            try
            {
                return Garmetra.Type.Env.GetType(typeName);
            }
            catch (Garmetra.Error e)
            {
                throw new ApplicationException($"Unable to instantiate type \"{typeName}\" from types environment. {e.Message}", e);
            }
        }

        private bool isValidGarmetraType()
        {
            if (IsGeneric || !IsValid)
                return false;

            if (IsRanged)
            {
                // Ranged types are valid only for the four numeric cores; the environment is not
                // consulted for them.
                return (coreTypeName == "Integer" || coreTypeName == "Real" || coreTypeName == "Double" || coreTypeName == "Long");
            }

            return Garmetra.Type.Env.HasType(coreTypeName);
        }

        public Garmetra.Type ToGarmetraType()
        {
	        var t = garmetraTypeCache;
	        
	        if (t == null)
	        {
		        t = generateGarmetraType();

		        // User types are not cached, so they are regenerated on every call.
		        if (!t.IsUserType)
			        garmetraTypeCache = t;
	        }
	        
	        return t;
        }

        private static PinDataType FromNumericGarmetraType(Garmetra.Type garmetraType)
        {
	        string rangeStart, rangeEnd, incStr;

	        if (garmetraType.Kind == Garmetra.TypeKind.INT)
	        {
		        var t = garmetraType.asIntType();
		        // Limits equal to the kind's extremes are read as "no bound". If any bound or an
		        // increment exists, a missing bound is filled with -INF or INF. Example: Min 0,
		        // Max int.MaxValue gives ["0", "INF"].
		        rangeStart = t.Min == int.MinValue ? null : t.Min.ToString(CultureInfo.InvariantCulture);
		        rangeEnd = t.Max == int.MaxValue ? null : t.Max.ToString(CultureInfo.InvariantCulture);
		        incStr = t.Inc != null ? t.Inc.Value.ToString(CultureInfo.InvariantCulture) : null;
	        }
	        else if (garmetraType.Kind == Garmetra.TypeKind.FLOAT)
	        {
		        var t = garmetraType.asFloatType();
		        rangeStart = t.Min == float.NegativeInfinity ? null : t.Min.ToString(CultureInfo.InvariantCulture);
		        rangeEnd = t.Max == float.PositiveInfinity ? null : t.Max.ToString(CultureInfo.InvariantCulture);
		        incStr = t.Inc != null ? t.Inc.Value.ToString(CultureInfo.InvariantCulture) : null;
	        }
	        else if (garmetraType.Kind == Garmetra.TypeKind.LONG)
	        {
		        var t = garmetraType.asLongType();
		        rangeStart = t.Min == long.MinValue ? null : t.Min.ToString(CultureInfo.InvariantCulture);
		        rangeEnd = t.Max == long.MaxValue ? null : t.Max.ToString(CultureInfo.InvariantCulture);
		        incStr = t.Inc != null ? t.Inc.Value.ToString(CultureInfo.InvariantCulture) : null;
	        }
	        else if (garmetraType.Kind == Garmetra.TypeKind.DOUBLE)
	        {
		        var t = garmetraType.asDoubleType();
		        rangeStart = t.Min == double.NegativeInfinity ? null : t.Min.ToString(CultureInfo.InvariantCulture);
		        rangeEnd = t.Max == double.PositiveInfinity ? null : t.Max.ToString(CultureInfo.InvariantCulture);
		        incStr = t.Inc != null ? t.Inc.Value.ToString(CultureInfo.InvariantCulture) : null;
	        }
	        else
	        {
		        throw new ArgumentException("Type is not a numeric type.");
	        }

			string[] rangeParameters = null;

			if (rangeStart != null || rangeEnd != null || incStr != null)
			{
				if (rangeStart == null)
					rangeStart = "-INF";
				if (rangeEnd == null)
					rangeEnd = "INF";
			    
			    if (incStr != null)
			        rangeParameters = new[] { rangeStart, rangeEnd, incStr };
			    else
			        rangeParameters = new[] { rangeStart, rangeEnd };
			}

			return new PinDataType(garmetraType.Name, DataTypeFlags.Normal, DataTypePattern.Empty, rangeParameters);
		}

        public static PinDataType FromGarmetra(Garmetra.Type garmetraType)
        {
            if (garmetraType == null)
                throw new ArgumentNullException("type", "Null garmetra type passed as argument of PinDataType factory.");

			// A type reference is rebuilt from its name text, not resolved to its target.
			if (garmetraType.Kind == TypeKind.TYPEREF)
                return new PinDataType(garmetraType.asTypeRef().RefName);

	        var rootType = garmetraType.GetRootType();
	        
	        switch (rootType.Kind)
	        {
		        case TypeKind.CONDITIONAL:
			        // Wrapper kinds recurse into their item type and then re-add the wrapper, so
			        // nesting order is kept.
			        return FromGarmetra(rootType.asConditionalType().ItemType).MakeConditionalType();
		        case TypeKind.OPTIONAL:
			        return FromGarmetra(rootType.asOptionalType().ItemType).MakeOptionalType();
		        case TypeKind.LIST:
			        return FromGarmetra(rootType.asListType().ItemsType).MakeArrayType();
		        case TypeKind.INT:
		        case TypeKind.LONG:
		        case TypeKind.FLOAT:
		        case TypeKind.DOUBLE:
			        return FromNumericGarmetraType(rootType);
	        }
	        
	        // Any other kind is parsed from its environment name, which throws
	        // BadPinDataTypeExpression if the name is not a valid expression.
	        return new PinDataType(garmetraType.Name);
        }

        private void validateTypeRangeAssignment()
        {
            if (IsRanged && !IsGeneric)
            {
                if (coreTypeName != "Integer" && coreTypeName != "Real" && coreTypeName != "Long" && coreTypeName != "Double")
                    throw new InvalidOperationException(
                        string.Format(ZENLEVIO.Common.Translator.Tr("Unable to apply numeric range on type \"{0}\"."), coreTypeName));
            }
        }
        #endregion

        // Helper data types
        public static PinDataType UnknownType { get; } = new PinDataType("UNKNOWN", DataTypeFlags.Invalid, DataTypePattern.Empty, null);
        public static PinDataType IntegerType { get; } = new PinDataType("Integer", DataTypeFlags.Normal, DataTypePattern.Empty, null);
        public static PinDataType BoolType { get; } = new PinDataType("Bool", DataTypeFlags.Normal, DataTypePattern.Empty, null);
        public static PinDataType Uninstantiated { get; } = new PinDataType(genericTypeCoreName, DataTypeFlags.Generic, DataTypePattern.Empty, null);
    }

    /// <summary>
    /// Tests that can be asked of a data type that may be null.
    /// </summary>
    public static class PinDataTypeNullableExtensions
    {
        /// <summary>
        /// False for null and for the unknown type.
        /// </summary>
        public static bool IsDefined(this PinDataType type)
        {
            return type != null && type != PinDataType.UnknownType;
        }
    }
}
