/*
 * Represents the label of one variant branch: the "default" label, the "Nil" label, or a value
 * kept as plain text. Labels are built from text, from Garmetra data or from a Garmetra literal
 * struct; every value-building constructor checks the fork type with
 * DataHelper.IsForkDataTypeValid. The text only becomes typed Garmetra data when
 * TryGetGarmetraValue parses it against a fork type, and ToGarmetra, GetGarmetraValue and
 * IsValidForType all go through that method. Equality compares the kind and the text.
 */
using System;
using Garmetra;
using ZENLEVIO.Common;
using String = System.String;

namespace WelreVio.Program
{
    [System.Diagnostics.DebuggerDisplay("{ToString()} ({GetType().Name, nq})")]
    public struct VariantLabel
    {
        /// <summary>
        /// Kind of label; Value is the only kind whose text in the value field carries meaning.
        /// </summary>
        private enum LabelType
        {
            Default,
            Nil,
            Value
        }

        public enum ErrorType
        {
            ANY_ERROR,
            IO_ERROR,
            SYSTEM_ERROR,
            DOMAIN_ERROR,
            LICENSE_ERROR
        }

        private readonly LabelType type;
        /// <summary>
        /// Text of a Value label; Default and Nil get String.Empty from the private constructor.
        /// </summary>
        private readonly string value;

        public static readonly VariantLabel Default = new VariantLabel(LabelType.Default);
        public static readonly VariantLabel Nil = new VariantLabel(LabelType.Nil);

        public bool IsNil => type == LabelType.Nil;
        public bool IsDefault => type == LabelType.Default;

        public string Value => value;

        private VariantLabel(LabelType type)
        {
            this.type = type;
            this.value = String.Empty;
        }

        /// <summary>
        /// The data's kind is checked as well as the forced fork type, so both must pass
        /// IsForkDataTypeValid or an ArgumentException is thrown.
        /// </summary>
        public VariantLabel(Garmetra.Data data, PinDataType forcedDataType)
        {
            type = LabelType.Value;

            if (!DataHelper.IsForkDataTypeValid(forcedDataType))
            {
                throw new ArgumentException(String.Format("{0} is not a valid type for variant label.", forcedDataType));
            }

            if (!DataHelper.IsForkDataTypeValid(data.TypeKind))
            {
                throw new ArgumentException(String.Format("Cannot use {0} data as a variant label.", data.TypeKind));
            }

            // The label keeps only the text of the data; its type is rebuilt later from the fork
            // type passed to TryGetGarmetraValue.
            this.value = data.ToString();
        }

        /// <summary>
        /// Copies the given label as is, then throws ArgumentException if the new fork type is null
        /// or not valid for a label.
        /// </summary>
        public VariantLabel(ref VariantLabel label, PinDataType newForkDataType)
        {
            this = label;

            if (newForkDataType == null)
            {
                throw new ArgumentException("Missing fork type.");
            }

            if (!DataHelper.IsForkDataTypeValid(newForkDataType))
            {
                throw new ArgumentException(String.Format("\"{0}\" is not a valid GARMETRA type for variant label.", newForkDataType));
            }
        }

        /// <summary>
        /// The reserved texts "default" and "Nil" are rejected so that a Value label can never be
        /// mistaken for the two constants by ToString or the string comparison operator.
        /// </summary>
        public VariantLabel(string value, PinDataType forkType)
        {
            if (value == "default")
                throw new ArgumentException("'default' label is restricted. Use VariantLabel.Default constant instead.");

            if (value == "Nil")
                throw new ArgumentException("'Nil' label is restricted. Use VariantLabel.Nil constant instead.");

            if (forkType == null)
                throw new ArgumentException("Missing fork type.");

            if (!DataHelper.IsForkDataTypeValid(forkType))
                throw new ArgumentException(String.Format("\"{0}\" is not a valid GARMETRA type for variant label.", forkType));

            this.value = value;
            type = LabelType.Value;
        }

        /// <summary>
        /// Reads the "Literal" union of the struct: an Identifier union whose text is "default"
        /// gives Default, nil data gives Nil, and Optional or Conditional data is unwrapped to its
        /// inner value before the data constructor is used.
        /// </summary>
        public static VariantLabel FromGarmetra(Garmetra.Struct label, PinDataType forcedDataType)
        {
            // get value
            var data = label["Literal"].asUnion().Value;

            // and create appropriate variant label
            if (label["Literal"].asUnion().TypeName == "Identifier" && data.asString().Value == "default")
                return VariantLabel.Default;

            if (data.IsNil)
                return VariantLabel.Nil;

            if (data.TypeKind == TypeKind.OPTIONAL)
                return new VariantLabel(data.asOptional().Value, forcedDataType);
            else if (data.TypeKind == TypeKind.CONDITIONAL)
                return new VariantLabel(data.asConditional().Value, forcedDataType);
            else
                return new VariantLabel(data, forcedDataType);
        }

        /// <summary>
        /// The fork type "ErrorType" is named here and not checked; for example, IO_ERROR gives a
        /// Value label with the text "IO_ERROR".
        /// </summary>
        public static VariantLabel CreateErrorHandler(ErrorType errorType)
        {
            var fork = new PinDataType("ErrorType");			// assume it is declared in user script
            return new VariantLabel(errorType.ToString(), fork);
        }

        #region Utilities

        /// <summary>
        /// Gives the reserved texts for Default and Nil and the stored text otherwise, which is
        /// also what operator == against a string compares.
        /// </summary>
        public override string ToString()
        {
            switch (type)
            {
                case LabelType.Default:
                    return "default";
                case LabelType.Nil:
                    return "Nil";
                default:
                    return value;
            }
        }

        public Garmetra.Struct ToGarmetra(PinDataType forkDataType)
        {
            if (IsDefault)
            {
                // Default has no data value, so it is written as an identifier; GetGarmetraValue would
                // throw for it.
                return DataHelper.WriteIdentifierToRValue("default");
            }

            return Garmetra.Type.WriteDataToRValue(this.GetGarmetraValue(forkDataType));
        }

        /// <summary>
        /// Discards the data and message and reports only whether the text parses for the given
        /// type.
        /// </summary>
        public bool IsValidForType(PinDataType type)
        {
            Garmetra.Data tmp;
            string tmpString;
            return TryGetGarmetraValue(type, out tmp, out tmpString);
        }

        /// <summary>
        /// Returns true only when data was built. The fork type's full expression is resolved in
        /// Type.Env, and its root kind chooses the parse. For example, "42" with an INT fork parses
        /// to 42 and is kept only if TryAssignValue on new data of that type accepts it; "abc"
        /// leaves data null and sets an error message. Nil needs no type and yields Garmetra.Null.
        /// </summary>
        internal bool TryGetGarmetraValue(PinDataType forkDataType, out Garmetra.Data data, out string message)
        {
            data = null;
            message = null;
            if (IsDefault)
                message = Translator.Tr("Cannot create data for default variant.");
            else if (IsNil)
                data = new Garmetra.Null();
            else
            {
                var typeName = forkDataType.GetFullTypeExpression();
                var type = Garmetra.Type.Env.GetType(typeName);
                // Root kinds not listed here leave data null, so the call fails with the generic
                // message set below.
                switch (type.GetRootType().Kind)
                {
                    case TypeKind.BOOL:
                        bool b;
                        // bool.TryParse accepts "true" or "false" in any letter case.
                        if (bool.TryParse(value, out b))
                            data = new Garmetra.Bool(b);
                        else
                            message = Translator.Tr("{0} is not a valid Bool value.", value);
                        break;
                    case TypeKind.ENUM:
                        // A text that is not one of the enum's labels gives an index of -1 and
                        // fails.
                        if (Garmetra.Type.Env.NewData(typeName).asEnum().GetRootType().asEnumType().IndexOf(value) == -1)
                            message = Translator.Tr("{0} is not a valid {1} enum value.", value, typeName);
                        else
                        {
                            data = Garmetra.Type.Env.NewData(typeName);								// name of enum fork data type is expected to be the same as enum type.
                            data.asEnum().AssignFrom(new Garmetra.String(value));		// we recheck whether value is a valid enum label, but it is not a problem
                        }
                        break;
                    case TypeKind.INT:
                        {
                            int i;
                            if (int.TryParse(value, out i))
                            {
                                var tmp = type.NewData();
                                if (tmp.asInt().TryAssignValue(i))
                                    data = tmp;
                            }

                            if (data == null)
                                message = Translator.Tr("{0} is not a valid {1} value.", value, typeName);
                            break;
                        }
                    case TypeKind.LONG:
                        {
                            long i;
                            if (long.TryParse(value, out i))
                            {
                                var tmp = type.NewData();
                                if (tmp.asLong().TryAssignValue(i))
                                    data = tmp;
                            }

                            if (data == null)
                                message = Translator.Tr("{0} is not a valid {1} value.", value, typeName);
                            break;
                        }
                    case TypeKind.STRING:
                        data = new Garmetra.String(value);
                        break;
                    // Optional and conditional forks are retried with their basic type, so a label
                    // is checked against the type they wrap.
                    case TypeKind.OPTIONAL:
                    case TypeKind.CONDITIONAL:
                        return TryGetGarmetraValue(forkDataType.GetBasicTypeWithRanges(), out data, out message);
                }
            }

            // Runs on success too, so message is never null when the method returns, even when
            // data was built.
            if (String.IsNullOrEmpty(message))
            {
                message = "Variant label does not have a valid Garmetra equivalent";
            }

            return data != null;
        }

        /// <summary>
        /// Throws a plain Exception carrying the message from TryGetGarmetraValue, so callers
        /// wanting a non-throwing check use IsValidForType.
        /// </summary>
        public Garmetra.Data GetGarmetraValue(PinDataType forkDataType)
        {
            Garmetra.Data data;
            string message;
            if (TryGetGarmetraValue(forkDataType, out data, out message))
            {
                return data;
            }

            throw new Exception(message);
        }

		public override int GetHashCode()
		{
            // Mixes in the value text too; a null value, as in an uninitialised label, adds nothing.
            return base.GetHashCode() ^ type.GetHashCode() ^ (value == null ? 0 : value.GetHashCode());
		}

		public override bool Equals (object obj)
		{
			// Any object that is not a VariantLabel, null included, is unequal.
			if (obj is VariantLabel)
			{
                var other = (VariantLabel) obj;
                return Equals(other);
			}

		    return false;
		}

	    public bool Equals(VariantLabel other)
	    {
	        return this == other;
	    }

		/// <summary>
		/// Default matches only "default" and Nil only "Nil"; a Value label matches its own text.
		/// </summary>
		public static bool operator ==(VariantLabel v, string label)
		{
		    switch (v.type)
		    {
				case LabelType.Default: return label == "default";
                case LabelType.Nil: return label == "Nil";
                default: return v.ToString() == label;
		    }
	    }
		public static bool operator !=(VariantLabel v, string label) { return !(v == label); }

		/// <summary>
		/// Both kind and text must match, so Default and Nil, which both hold an empty text, still
		/// differ by kind.
		/// </summary>
		public static bool operator ==(VariantLabel vl1, VariantLabel vl2) { return vl1.type == vl2.type && vl1.value == vl2.value; }
		public static bool operator !=(VariantLabel vl1, VariantLabel vl2) { return !(vl1 == vl2); }

		#endregion
	}
}
