using System;
using System.Linq;
using ZENLEVIO.Common;

namespace WelreVio.Program
{
	/// <summary>
	/// This struct encapsulates connection mode.
	/// Connection mode is a set of flags describing characteristic
	/// of a given connection of pins. The mode depends at least
	/// on types of the pins at both ends, so, for example, mode
	/// of a normal connection between pins of type 'Integer' is
	/// different than mode of a normal connection between pins
	/// of type 'Integer[]' and hence this is why it is able to
	/// determine mode of a connection only for specific pins.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("{modeFlags} ({GetType().Name, nq})")]
	public struct ConnectionMode
	{
		/// <summary>
		/// Flags defining mode of a connection.
		/// </summary>
		[Flags]
		public enum ModeFlags {
			/// <summary>
			/// A normal connection, i.e. a simple one that
			/// does not need to use conversions or filters
			/// and no special options are set.
			/// </summary>
			Normal = 0,

			/// <summary>
			/// A flag stating that the connection is 'array pure',
			/// i.e. a multi-valued type of the source pin is
			/// correctly connected into a multi-valued type
			/// of the destination type. As an example, having
			/// both source and destination pin of type 'Integer[]'
			/// in result the 'ConnectionMode.ModeFlags.ArrayPure'
			/// flag is set in the created connection mode.
			/// </summary>
			ArrayPure = 1 << 0,

			/// <summary>
			/// A flag stating that the connection is a 'singleton'
			/// connection, i.e. a single-valued type of the source
			/// pin is correctly connected into a multi-valued
			/// type of the destination pin.
			/// </summary>
			Singleton = 1 << 1,

			/// <summary>
			/// A flag stating that the connection is 'conditional',
			/// i.e. the source pin is of either 'conditional'
			/// or 'conditional array' type, whereas the destination
			/// pin is a normal one. As an example, having source
			/// pin of type 'Integer?' and destination pin of type
			/// 'Integer' in result the 'ConnectionMode.ModeFlags.Conditional'
			/// flag is set in the created connection mode.
			/// </summary>
			Conditional = 1 << 2,

			/// <summary>
			/// A flag stating that the connection is 'optional',
			/// i.e. the source pin is of either 'optional'
			/// or 'optional array' type, whereas the destination
			/// pin is a normal one. As an example, having source
			/// pin of type 'Integer*' and destination pin of type
			/// 'Integer' in result the 'ConnectionMode.ModeFlags.Optional'
			/// flag is set in the created connection mode.
			/// </summary>
			Optional = 1 << 3,

			/// <summary>
			/// A flag stating that the connection is 'singleton',
			/// but cannot be simply expressed by the 'Singleton'
			/// flag without the 'Conditional' or 'Optional' flags.
			/// Having a source pin of type 'Integer?' and a destination
			/// pin of type 'Integer[]' in result the
			/// 'ConnectionMode.ModeFlags.ArrayWithConditionals' flag
			/// is set in the created connection mode. Having a source
			/// pin of type 'Integer*' and a destination pin of type
			/// 'Integer[]' in result the 'ConnectionMode.ModeFlags.ArrayWithOptionals'
			/// flag is set in the created connection mode.
			/// </summary>
			ArrayWithConditionals = 1 << 5,

			/// <summary>
			/// A flag stating that the connection is 'singleton',
			/// but cannot be simply expressed by the 'Singleton'
			/// flag without the 'Conditional' or 'Optional' flags.
			/// Having a source pin of type 'Integer?' and a destination
			/// pin of type 'Integer[]' in result the
			/// 'ConnectionMode.ModeFlags.ArrayWithConditionals' flag
			/// is set in the created connection mode. Having a source
			/// pin of type 'Integer*' and a destination pin of type
			/// 'Integer[]' in result the 'ConnectionMode.ModeFlags.ArrayWithOptionals'
			/// flag is set in the created connection mode.
			/// </summary>
			ArrayWithOptionals = 1 << 6,

			/// <summary>
			/// A flag stating that the connection is conversion,
			/// i.e. the source and destination pins are not of
			/// the same type and have to use type converters to
			/// pass the data from the source pin to the destination
			/// pin. If the connection is conversion the conversion flag
			/// related to either 'Conditional' or 'Optional' should
			/// also appear in the mode, so conversions between
			/// different conditional types are described by four
			/// modes at the same time, for example converting
			/// an 'Integer?' to 'Real?' a connection mode
			/// should be created with the following flags:
			/// 'Conversion', 'Conditional', 'ArrayWithConditionals',
			/// 'ArrayWithConditionals | Conversion' accordingly,
			/// however the conversion mode for pins of types
			/// 'Integer' to 'Real?' should have
			/// the following flags: 'Conversion', 'Conditional'
			/// accordingly.
			/// </summary>
			Conversion = 1 << 4,

			/// <summary>
			/// A flag stating that the connection is diagnostic.
			/// </summary>
			Diagnostic = 1 << 7,

			/// <summary>
			/// A flag stating that the connection is disabled.
			/// </summary>
			Disabled = 1 << 8,

			/// <summary>
			/// Integration flag.
			/// Said that combination of mode flags is invalid.
			/// </summary>
			Invalid = 1 << 9,

			/// <summary>
			/// Integration flag.
			/// Said that connection mode of an outgoing connection from macrofilter's input needs
			/// the whole macrofilter to be conditional.
			/// </summary>
			ConditionalBySection = 1 << 10,

			/// <summary>
			/// Drawing flag.
			/// Said that the mode is drawn for the input side of a connection.
			/// </summary>
			ModePurpose = 1 << 11,

			/// <summary>
			/// Data-passing marks the program editor draws on a connection's arrow.
			/// </summary>
			Skip = 1 << 12,
			InitializeOnly = 1 << 13,
			Const = 1 << 14,
			Readonly = 1 << 15,
			Init = 1 << 16,
			Reinit = 1 << 17,
			Mutable = 1 << 18
		}

		/// <summary>
		/// Checks if the flags are valid, i.e. do not contain
		/// any contradictions.
		/// </summary>
		/// <param name="flags">Flags to be checked.</param>
		private static bool checkFlagsValid(ModeFlags flags)
		{
			// Singleton connection cannot be array connection.
			if ((flags & ModeFlags.ArrayPure) != 0 ||
				(flags & ModeFlags.ArrayWithConditionals) != 0 ||
				(flags & ModeFlags.ArrayWithOptionals) != 0)
			{
				// Any array flag together with Singleton is rejected, because a connection cannot
				// be both array-to-scalar and scalar-to-array at once.
				if ((flags & ModeFlags.Singleton) != 0)
					return false;
			}

			// Connection with array mode of different types is invalid.
			if ((flags & ModeFlags.ArrayPure) != 0 &&
				(flags & ModeFlags.ArrayWithConditionals) != 0)
			{
				// At most one of ArrayPure, ArrayWithConditionals and ArrayWithOptionals may be
				// set; these three checks enforce that pairwise.
				return false;
			}

			// Connection with array mode of different types is invalid.
			if ((flags & ModeFlags.ArrayPure) != 0 &&
				(flags & ModeFlags.ArrayWithOptionals) != 0)
			{
				return false;
			}

			// Connection with array mode of different types is invalid.
			if ((flags & ModeFlags.ArrayWithConditionals) != 0 &&
				(flags & ModeFlags.ArrayWithOptionals) != 0)
			{
				return false;
			}

			// Normal conditional and normal optional are contradictions,
			// however array conditional and array optional are not.
			if ((flags & ModeFlags.Conditional) != 0 &&
				(flags & ModeFlags.Optional) != 0)
			{
				// Conditional and Optional both describe the same scalar end, so having both is
				// contradictory. The array-level variants live in separate flags and are not
				// affected by this check.
				return false;
			}

			// Diagnostic, Disabled, Conversion and ConditionalBySection are never checked here, so
			// they may be combined with any valid set. Invalid is not checked either; the
			// constructor accepts it so that the Invalid instance can exist.
			return true;
		}

		/// <summary>
		/// Ensures that the state of connection mode is valid,
		/// if not an exception of type <code>InvalidOperationException</code>
		/// is thrown.
		/// </summary>
		private void ensureIsValid()
		{
			// Every accessor except IsValid, ToString and the equality members goes through this
			// guard, so callers must test IsValid first or handle the exception.
			if ((modeFlags & ModeFlags.Invalid) != 0)
				throw new InvalidOperationException("Mode description is invalid.");
		}

		/// <summary>
		/// Gets a value indicating whether the connection mode object
		/// describes a valid connection or not. Reason of invalidity
		/// is hold by the connection mode.
		/// </summary>
		public bool IsValid
		{
			get
			{
				return (modeFlags & ModeFlags.Invalid) == 0;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this connection mode
		/// describes a normal connection mode, i.e. it does not
		/// require using any filters, casting or other mechanisms.
		/// The connection can be invalid, to check whether it is
		/// valid use the <see cref="P:WelreVio.Program.ConnectionMode.IsValid"/> property first.
		/// </summary>
		public bool IsNormal
		{
			get
			{
				ensureIsValid();
				// This is an exact comparison, so Diagnostic or Disabled alone already makes the
				// mode non-normal.
				return modeFlags == ModeFlags.Normal;
			}
		}

		/// <summary>
		/// Checks if the connection between two pins is 'Array-pure',
		/// i.e. they are both 'array' pins.
		/// The connection can be invalid, to check whether it is
		/// valid use the <tt>IsValid</tt> property first.
		/// </summary>
		public bool IsArrayPure
		{
			get
			{
				ensureIsValid();
				return (modeFlags & ModeFlags.ArrayPure) != 0;
			}
		}

		/// <summary>
		/// Checks if the connection has an 'array with conditionals' mode.
		/// This means that the destination pin of the connection is of
		/// either 'Conditional?' or 'Conditional?[]' type.
		/// The connection can be invalid, to check whether it is
		/// valid use the <tt>IsValid</tt> property first.
		/// </summary>
		public bool IsArrayWithConditionals
		{
			get
			{
				ensureIsValid();
				return (modeFlags & ModeFlags.ArrayWithConditionals) != 0;
			}
		}

		/// <summary>
		/// Checks if the connection has an 'array with optionals' mode.
		/// This means that the destination pin of the connection is of
		/// either 'Optional*' or 'Optional*[]' type.
		/// The connection can be invalid, to check whether it is
		/// valid use the <tt>IsValid</tt> property first.
		/// </summary>
		public bool IsArrayWithOptionals
		{
			get
			{
				ensureIsValid();
				return (modeFlags & ModeFlags.ArrayWithOptionals) != 0;
			}
		}

		/// <summary>
		/// Checks if the connection has any array mode.
		/// </summary>
		public bool IsAnyArray
		{
			get
			{
				ensureIsValid();
				// This is true for any of the three array flags; the constructor guarantees that
				// at most one of them is set.
				return (modeFlags & ModeFlags.ArrayPure) != 0 ||
					(modeFlags & ModeFlags.ArrayWithConditionals) != 0 ||
				   (modeFlags & ModeFlags.ArrayWithOptionals) != 0;
			}
		}

		/// <summary>
		/// Checks a connection is a singleton connection, i.e.
		/// the source type of the connection is NOT a multi-valued
		/// type, whereas the destination type is. It is possible
		/// that the singleton connection is of the <tt>ArrayWithConditionals</tt>
		/// or the <tt>ArrayWithOptionals</tt> mode if the
		/// source pin has 'conditional' or 'optional' data type.
		/// The connection can be invalid, to check whether it is
		/// valid use the <tt>IsValid</tt> property first.
		/// </summary>
		public bool IsSingleton
		{
			get
			{
				ensureIsValid();
				return (modeFlags & ModeFlags.Singleton) != 0;
			}
		}

		/// <summary>
		/// Checks if the connection is normal conditional or normal optional,
		/// i.e. it is <tt>IsConditional</tt> or <tt>IsOptional</tt>.
		/// The connection can be invalid, to check whether it is
		/// valid use the <tt>IsValid</tt> property first.
		/// </summary>
		public bool IsConditionalOrOptional
		{
			get
			{
				ensureIsValid();
				// This reads only the scalar-level flags. An ArrayWithConditionals mode without
				// Conditional returns false.
				return (modeFlags & (ModeFlags.Conditional | ModeFlags.Optional)) != 0;
			}
		}

		/// <summary>
		/// Checks if the connection is normal conditional, i.e. it is
		/// is of the <tt>Conditional</tt> mode.
		/// The connection can be invalid, to check whether it is
		/// valid use the <tt>IsValid</tt> property first.
		/// </summary>
		public bool IsConditional
		{
			get
			{
				ensureIsValid();
				return (modeFlags & ModeFlags.Conditional) != 0;
			}
		}

		/// <summary>
		/// Checks if the connection is normal optional, i.e. it is
		/// is of the <tt>Optional</tt> mode, In a normal optional
		/// mode flag of
		/// <tt>Optional</tt> should be set whereas
		/// <tt>Conditional</tt> should not.
		/// The connection can be invalid, to check whether it is
		/// valid use the <tt>IsValid</tt> property first.
		/// </summary>
		public bool IsOptional
		{
			get
			{
				ensureIsValid();
				return (modeFlags & ModeFlags.Optional) != 0;
			}
		}

		/// <summary>
		/// Checks if the connection is a conversion, i.e. the source
		/// object and destination object are not of the same type
		/// and a type conversion is required to let them cooperate.
		/// The connection can be invalid, to check whether it is
		/// valid use the <tt>IsValid</tt> property first.
		/// </summary>
		public bool IsConversion
		{
			get
			{
				ensureIsValid();
				return (modeFlags & ModeFlags.Conversion) != 0;
			}
		}

		/// <summary>
		/// Checks if the connection was configured as diagnostic.
		/// </summary>
		public bool IsDiagnostic
		{
			get
			{
				ensureIsValid();
				return (modeFlags & ModeFlags.Diagnostic) != 0;
			}
		}

		/// <summary>
		/// Checks if the connection was configured as disabled.
		/// </summary>
		public bool IsDisabled
		{
			get
			{
				ensureIsValid();
				return (modeFlags & ModeFlags.Disabled) != 0;
			}
		}

		/// <summary>
		/// Checks if connection is conditional by section.
		/// </summary>
		public bool IsConditionalBySection
		{
			get
			{
				ensureIsValid();
				return (modeFlags & ModeFlags.ConditionalBySection) != 0;
			}
		}

		/// <summary>
		/// Set flags of the connection mode.
		/// The connection can be invalid, to check whether it is
		/// valid use the <tt>IsValid</tt> property first.
		/// </summary>
		/// <param name="flags">Flags to be set.</param>
		public void SetFlags(ModeFlags flags)
		{
			ensureIsValid();
			// Flags are ORed in without being validated. A contradictory result is caught only by
			// ValidateFlagsState, as CombineInputToInstanceMode does, and not by IsValid.
			modeFlags |= flags;
		}

		/// <summary>
		/// Reset flags of the connection mode.
		/// The connection can be invalid, to check whether it is
		/// valid use the <tt>IsValid</tt> property first.
		/// </summary>
		/// <param name="flags">Flags to be reset.</param>
		public void ResetFlags(ModeFlags flags)
		{
			ensureIsValid();
			// Because of the guard above, the Invalid flag can never be cleared through this
			// method.
			modeFlags &= ~flags;
		}
		
		/// <summary>
		/// Validates object's state.
		/// </summary>
		/// <returns>True if current state is valid. False otherwise.</returns>
		public bool ValidateFlagsState()
		{
			// This unlike the accessors, does not throw on an Invalid mode. It tests only the
			// contradiction rules.
			return checkFlagsValid(modeFlags);
		}

		/// <summary>
		/// Returns all flags set in the given connection mode.
		/// The connection can be invalid, to check whether it is
		/// valid use the <tt>IsValid</tt> property first.
		/// </summary>
		public ModeFlags GetFlags()
		{
			ensureIsValid();
			return modeFlags;
		}

		/// <summary>
		/// Returns the flags describing mode of a conditional
		/// or optional connection mode, i.e. any of two flags
		/// <tt>Conditional</tt> or <tt>Optional</tt>.
		/// The connection can be invalid, to check whether it is
		/// valid use the <tt>IsValid</tt> property first.
		/// </summary>
		public ModeFlags GetConditionalFlags()
		{
			ensureIsValid();
			return modeFlags & (ModeFlags.Conditional | ModeFlags.Optional);
		}

		/// <summary>
		/// Returns all flags describing mode of an array connection mode,
		/// there is <tt>ArrayWithConditionals</tt>, <tt>ArrayWithOptionals</tt>
		/// or <tt>ArrayPure</tt>.
		/// Connection can be invalid, to check whether it is
		/// valid connection, use the <tt>IsValid</tt> property first.
		/// </summary>
		public ModeFlags GetArrayModeFlags()
		{
			ensureIsValid();
			return modeFlags &
				(ModeFlags.ArrayPure |
				 ModeFlags.ArrayWithConditionals |
				 ModeFlags.ArrayWithOptionals);
		}

		/// <summary>
		/// Gets the mode of connections of array items, i.e.
		/// convert an <tt>ArrayWithConditionals</tt> mode into
		/// <tt>Conditional</tt> mode, or an <tt>ArrayWithOptionals</tt>
		/// mode into <tt>Optional</tt> mode.
		/// </summary>
		public ConnectionMode GetArrayItemMode()
		{
			ensureIsValid();

			// A non-array mode is already the item mode, including Singleton and Normal, so it is
			// returned unchanged.
			if (!IsAnyArray)
				return this;

			// Array flags are removed together with the existing Conditional/Optional. The
			// per-item nillability then replaces the whole-array one. For example,
			// ArrayWithConditionals|Optional|Conversion becomes Conditional|Conversion.
			ModeFlags baseFlags = modeFlags & (~(
				ModeFlags.ArrayPure |
				ModeFlags.Conditional |
				ModeFlags.Optional |
				ModeFlags.ArrayWithConditionals |
				ModeFlags.ArrayWithOptionals));

			if (IsArrayWithConditionals)
				baseFlags |= ModeFlags.Conditional;
			else if (IsArrayWithOptionals)
				baseFlags |= ModeFlags.Optional;

			// The result always passes the constructor check. It has no array flags and at most
			// one of Conditional/Optional.
			return new ConnectionMode(baseFlags);
		}

		/// <summary>
		/// Gets a string describing a given connection mode.
		/// </summary>
		public override string ToString()
		{
			if (!IsValid)
				return ModeFlags.Invalid.ToString();

			// IsNormal throws on an invalid mode, so the IsValid test must come first.
			if (IsNormal)
				return ModeFlags.Normal.ToString();

			return FormatFlagMode(modeFlags);
		}

		/// <summary>
		/// Gets a <code>DataTypePattern</code> this conversion represent.
		/// </summary>
		public DataTypePattern ToDataTypePattern()
		{
			// Segments are appended from the outermost array level inward. For example,
			// ArrayWithConditionals|Optional gives Conditional, Array, Optional.
			var patt = new DataTypePattern();

				//Create pattern given by conversion
			if (this.IsArrayWithConditionals)
				patt = patt.Append(DataTypePatternSegment.Conditional).Append(DataTypePatternSegment.Array);
			else if (this.IsArrayWithOptionals)
				patt = patt.Append(DataTypePatternSegment.Optional).Append(DataTypePatternSegment.Array);
			else if (this.IsArrayPure)
				patt = patt.Append(DataTypePatternSegment.Array);

			if (this.IsConditional)
				patt = patt.Append(DataTypePatternSegment.Conditional);
			else if (this.IsOptional)
				patt = patt.Append(DataTypePatternSegment.Optional);

			return patt;
		}

		/// <summary>
		/// Formats and localizes a human readable string from an enumeration of 
		/// unaffected flags on all flags.
		/// </summary>
		/// <param name="baseFlags">Enumeration of unaffected flags.</param>
		public static string FormatFlagMode(ModeFlags baseFlags)
		{
			ModeFlags flags = baseFlags;
			string diagDesc = "";
			if ((flags & (ModeFlags.Diagnostic | ModeFlags.Disabled)) ==
				(ModeFlags.Diagnostic | ModeFlags.Disabled))
			{
				// Both markers go into one parenthesised suffix, giving "(Diagnostic, Disabled)"
				// rather than two separate groups.
				diagDesc += "(" + Translator.TrContext("Diagnostic", "Diagnostic connection") + ", " + Translator.TrContext("Disabled", "Disabled connection") + ")";
			}
			else if ((flags & ModeFlags.Diagnostic) != 0)
			{
				diagDesc += "(" + Translator.TrContext("Diagnostic", "Diagnostic connection") + ")";
			}
			else if ((flags & ModeFlags.Disabled) != 0)
			{
				diagDesc += "(" + Translator.TrContext("Disabled", "Disabled connection") + ")";
			}
			// This is a De Morgan form of flags & ~(Diagnostic|Disabled). It clears only those two
			// bits so the remaining flags can be matched exactly below.
			flags = (ModeFlags)~((~(int)flags) | (int)(ModeFlags.Diagnostic | ModeFlags.Disabled));

			if (diagDesc.Length > 0)
				diagDesc = " " + diagDesc;

			// After masking, a purely Diagnostic or Disabled mode still reads as a normal
			// connection with the suffix appended.
			if (flags == 0)
				return Translator.Tr("Normal Connection") + diagDesc;
			if (flags == ModeFlags.Conversion)
				return Translator.Tr("Connection with Conversion") + diagDesc;

			if (flags == ModeFlags.ArrayPure)
				return Translator.Tr("Array Connection") + diagDesc;
			if (flags == (ModeFlags.ArrayPure | ModeFlags.Conversion))
				return Translator.Tr("Array Connection with Conversion") + diagDesc;

			if (flags == ModeFlags.Singleton)
				return Translator.Tr("Singleton Connection") + diagDesc;
			if (flags == (ModeFlags.Singleton | ModeFlags.Conversion))
				return Translator.Tr("Singleton Connection with Conversion") + diagDesc;

			if (flags == (ModeFlags.Singleton | ModeFlags.Conditional))
				return Translator.Tr("Conditional Singleton Connection") + diagDesc;
			if (flags == (ModeFlags.Singleton | ModeFlags.Conditional | ModeFlags.Conversion))
				return Translator.Tr("Conditional Singleton Connection with Conversion") + diagDesc;

			if (flags == (ModeFlags.Conditional | ModeFlags.Conversion))
				return Translator.Tr("Conditional Connection with Conversion") + diagDesc;
			if (flags == ModeFlags.Conditional)
				return Translator.Tr("Conditional Connection") + diagDesc;

			if (flags == ModeFlags.ArrayWithConditionals)
				return Translator.Tr("Conditional Array Connection") + diagDesc;
			if (flags == (ModeFlags.Conversion | ModeFlags.ArrayWithConditionals))
				return Translator.Tr("Conditional Array Connection with Conversion") + diagDesc;

			if (flags == ModeFlags.Optional)
				return Translator.Tr("Optional Connection") + diagDesc;

			if (flags == ModeFlags.ArrayWithOptionals)
				return Translator.Tr("Optional Array Connection") + diagDesc;
			if (flags == (ModeFlags.Conversion | ModeFlags.ArrayWithOptionals))
				return Translator.Tr("Optional Array Connection with Conversion") + diagDesc;

			// Combinations without a fixed phrase fall back to the enum's flag names. In that case
			// the diagnostic suffix is dropped and the text is not translated. An example is
			// Optional|Conversion or anything containing ConditionalBySection.
			return Enum.Format(typeof(ModeFlags), flags, "f");
		}

		/// <summary>
		/// Generates a hash code for the current <tt>object</tt>.
		/// </summary>
		public override int GetHashCode()
		{
			// Equal flags give equal hashes, which matches Equals and the == operator.
			return (int)modeFlags;
		}

		/// <summary>
		/// Checks whether this object is equal to <tt>object obj</tt>.
		/// If the two objects are of type <tt>ConnectionMode</tt>
		/// all flags are compared and only if all of them point the
		/// same value the two object are considered to be equal.
		/// </summary>
		/// <param name="obj">Object to be checked for equality.</param>
		public override bool Equals(object obj)
		{
			if (obj == null || !(obj is ConnectionMode))
				return false;

			// Equality compares the raw flags only, so two Invalid modes are equal to each other.
			return this.modeFlags == ((ConnectionMode)obj).modeFlags;
		}

		/// <summary>
		/// Checks equality of the two connection types.
		/// </summary>
		/// <param name="a">A connection mode.</param>
		/// <param name="b">Another connection mode.</param>
		/// <returns>True if all flags are the same in
		/// both <tt>a</tt> and <tt>b</tt>.</returns>
		public static bool operator ==(ConnectionMode a, ConnectionMode b)
		{
			return a.modeFlags == b.modeFlags;
		}

		/// <summary>
		/// Checks <b>un</b>equality of the two connection types.
		/// </summary>
		/// <param name="a">A connection mode.</param>
		/// <param name="b">Another connection mode.</param>
		/// <returns>False if all flags are the same in
		/// both <tt>a</tt> and <tt>b</tt>.</returns>
		public static bool operator !=(ConnectionMode a, ConnectionMode b)
		{
			return !(a.modeFlags == b.modeFlags);
		}

		/// <summary>
		/// Combines two modes.
		/// Note: result is not always valid, check the connection using
		/// the <tt>IsValid</tt> property.
		/// </summary>
		/// <param name="a">First connection mode.</param>
		/// <param name="b">Second connection mode.</param>
		/// <returns>Combined connection mode.</returns>
		public static ConnectionMode Combine(ConnectionMode a, ConnectionMode b)
		{
			// Any invalid operand makes the combined result invalid, and the flags are not merged.
			if (!a.IsValid || !b.IsValid)
				return Invalid;

			ModeFlags flags = a.modeFlags | b.modeFlags;

			// An array-to-scalar step followed by a scalar-to-array step cancels out, so both
			// flags are dropped. For example, ArrayPure|Singleton becomes Normal.
			if ((flags & (ModeFlags.ArrayPure | ModeFlags.Singleton)) ==
				(ModeFlags.ArrayPure | ModeFlags.Singleton))
				flags &= (~(ModeFlags.ArrayPure | ModeFlags.Singleton));

			// Singleton cancels an ArrayWithConditionals in the same way. Any Conditional flag
			// carried by either operand still remains.
			if ((flags & (ModeFlags.Singleton | ModeFlags.ArrayWithConditionals)) ==
				(ModeFlags.Singleton | ModeFlags.ArrayWithConditionals))
				flags &= (~(ModeFlags.Singleton | ModeFlags.ArrayWithConditionals));

			if ((flags & (ModeFlags.Singleton | ModeFlags.ArrayWithOptionals)) ==
				(ModeFlags.Singleton | ModeFlags.ArrayWithOptionals))
				flags &= (~(ModeFlags.Singleton | ModeFlags.ArrayWithOptionals));

			// If both scalar flags meet, Conditional wins and Optional is dropped. Otherwise the
			// constructor below would throw.
			if ((flags & (ModeFlags.Conditional | ModeFlags.Optional)) ==
				(ModeFlags.Conditional | ModeFlags.Optional))
				flags &= (~ModeFlags.Optional);

			// The constructor can still throw, for example for ArrayPure|ArrayWithConditionals,
			// which none of the cancellations above remove.
			return new ConnectionMode(flags);
		}
		
		/// <summary>
		/// Combines input connection mode with connection mode stored in current instance.
		/// This function is used for marking macrofilter as conditional etc.
		/// Check overhead connection modes for details.
		/// </summary>
		/// <param name="inputMode">Connection mode that should be taken into account while combining</param>
		internal ConnectionMode CombineInputToInstanceMode(ConnectionMode inputMode)
		{
			if (!this.IsValid || !inputMode.IsValid)
				return Invalid;

			// An existing array-with-nils mode is kept rather than being downgraded to ArrayPure.
			if (inputMode.IsArrayPure && !this.IsArrayWithConditionals && !this.IsArrayWithOptionals)
			{
				// If array pure -> array pure is mode to analyze then the false "pure array" mode has to be set (to marke this as array)
				SetFlags(ModeFlags.ArrayPure);
			}
			else if (inputMode.IsArrayWithConditionals)
			{
				// If mode ends with array WithConditionals mode is to analyze, we have to remove previously
				// array pure mode and replace it with array with conditionals (if an array is too).
				ResetFlags(ModeFlags.ArrayPure);
				// Because this is a struct method, these calls modify this copy in place, and the
				// modified copy is what gets returned.
				SetFlags(ModeFlags.ArrayWithConditionals);
			}
			else if (inputMode.IsArrayWithOptionals)
			{
				// If mode ends with array WithOptionals mode is to analyze, we have to remove previously
				// array pure mode and replace it with array with conditionals (if an array is too).
				ResetFlags(ModeFlags.ArrayPure);
				SetFlags(ModeFlags.ArrayWithOptionals);
			}

			// SetFlags does not check for contradictions, so the combination may hold both
			// Conditional and Optional until the validation at the end.
			if(inputMode.IsConditionalOrOptional)
			{
				// If mode is one of denoted types we can simply set it, because there
				// are two possibilites. Mode to analyze is array with conditionals/optionals and we
				// want to check out is a function increasing nilability to normal or conditional/optional
				// - in this case set does not change array mode which is already there.
				// Second condition is that whether 'to analyze' mode is normal mode - in this case we should
				// simply set mode respectively.
				SetFlags(inputMode.GetConditionalFlags());
			}

			if (inputMode.IsDiagnostic)
			{
				SetFlags(ModeFlags.Diagnostic);
			}

			if (inputMode.IsDisabled)
			{
				SetFlags(ModeFlags.Disabled);
			}

			if (inputMode.IsConditionalBySection)
			{
				SetFlags(ModeFlags.ConditionalBySection);
			}

			// Contradictions introduced above are turned into the Invalid mode here instead of
			// throwing an exception.
			if (!this.ValidateFlagsState())
				return Invalid;

			return this;
		}

		/// <summary>
		/// Based on the given connection mode expands provided basic type
		/// into proper type. I.e. The basic type is expanded
		/// into nillable, optional, array basing on the mode flags.
		/// The basic type must not be already expanded.
		/// </summary>
		/// <param name="baseType">Basic type to be expanded.</param>
		/// <param name="mode">Connection mode used for type expansion.</param>
		public static PinDataType ExpandDataType(PinDataType baseType, ConnectionMode mode)
		{
			PinDataType destType = baseType;
			// An invalid mode leaves the type unexpanded rather than failing.
			if (!mode.IsValid)
				return destType;

			if (mode.IsArrayPure)
			{
				// The array level is applied first and scalar nillability is wrapped around it
				// afterwards. For example, ArrayWithConditionals|Optional on Integer gives
				// Integer?[]*.
				destType = destType.MakeArrayType();
			}
			else if (mode.IsArrayWithConditionals)
			{
				destType = destType.MakeConditionalType().MakeArrayType();
			}
			else if (mode.IsArrayWithOptionals)
			{
				destType = destType.MakeOptionalType().MakeArrayType();
			}

			if (mode.IsConditional)
			{
				destType = destType.MakeConditionalType();
			}
			else if (mode.IsOptional)
			{
				destType = destType.MakeOptionalType();
			}

			return destType;
		}

		/// <summary>
		/// A connection mode describing normal connection.
		/// </summary>
		public static readonly ConnectionMode Normal = new ConnectionMode(ModeFlags.Normal);
		/// <summary>
		/// An invalid connection mode.
		/// </summary>
		public static readonly ConnectionMode Invalid = new ConnectionMode(ModeFlags.Invalid);
		/// <summary>
		/// A connection mode for connection conditional by section.
		/// </summary>
		public static readonly ConnectionMode ConditionalBySectionModifier = new ConnectionMode(ModeFlags.ConditionalBySection);

		/// <summary>
		/// Creates connection mode from flags enumeration.
		/// </summary>
		/// <param name="flags">Flags to be combined.</param>
		/// <exception cref="ArgumentException" />
		public ConnectionMode(ModeFlags flags)
		{
			// This throws on contradictory flags, so callers that may build such sets should use
			// Combine or ValidateFlagsState instead.
			if (!checkFlagsValid(flags))
				throw new ArgumentException("Connection mode flags are not valid");
			modeFlags = flags;
		}

		/// <summary>
		/// Holds all flags for the given connection mode.
		/// </summary>
		private ModeFlags modeFlags;
	}
}
