using System;
using System.Linq;
using ZENLEVIO.Common;

namespace WelreVio.Program
{
	/// <summary>
	/// An engine for checking what kind of connection can be established
	/// between two pins of given data types.
	/// </summary>
	public class ConnectionAnalayser
	{
		/// <summary>
		/// Data types conversions provider.
		/// </summary>
		private DataTypeConversionsProvider conversionProvider;

		/// <summary>
		/// Gets the data types conversions provider used by the analyser.
		/// </summary>
		public DataTypeConversionsProvider ConversionProvider
		{
			get { return conversionProvider; }
		}

		/// <summary>
		/// Creates an instance of conversion analyser.
		/// </summary>
		/// <param name="conversionProvider">The conversion
		/// provider used by the analyser. Conversion provider
		/// must not be null.</param>
		/// <exception cref="ArgumentException">Thrown if
		/// <tt>conversionProvider</tt> is null.</exception>
		public ConnectionAnalayser(DataTypeConversionsProvider conversionProvider)
		{
			// A null provider is reported as an ArgumentException rather than an
			// ArgumentNullException.
			if (conversionProvider == null)
				throw new ArgumentException();
			this.conversionProvider = conversionProvider;
		}

		/// <summary>
		/// Checks weather of not a conversion can be found from the source basic
		/// type into the destination basic type. Searching of the conversion
		/// is dependent on current conversion provider's state.
		/// If conversion is available its source and destination basic
		/// types are returned in <cref>outUsedConversion</cref>.
		/// </summary>
		/// <param name="srcType">Source basic type.</param>
		/// <param name="dstType">Destination basic type.</param>
		/// <param name="outUsedConversion">Provides basic types of found conversion.</param>
		public bool IsConversionPossible(PinDataType srcType, PinDataType dstType, out TypesPair outUsedConversion)
		{
			// Only basic types are accepted. The loop below then compares and steps into these
			// types.
			if (!srcType.IsBasicType || !dstType.IsBasicType)
			{
				throw new InvalidOperationException("Non-basic type provided for type conversion search.");
			}

			// The below loop checks that are some new types to analyze
			// (i.e. array items).  If new basic types for conversion
			// analyzing are obtained the current iteration of 
			// the loop finish and the new one start, in the other situation
			// (when check if source type and destination type are the same,
			// or when the source and destination types are not nillable and
			// a conversion can not be found) the loop breaks. If one of the
			// types is nillable, loop breaks because one of the types is
			// already known as a nillable and we must search for a
			// conversion between nillable types in the other loop iteration.
			while (true)
			{
				// Identical types always count as possible, even when no converter is registered.
				if (srcType == dstType)
				{
					outUsedConversion = new TypesPair(srcType, dstType);
					return true;
				}
				// Nillable types are never handed to the provider. A search that reaches a
				// nillable type stops and reports failure.
				if (srcType.IsNillable || dstType.IsNillable)
					break;

				if (conversionProvider.HasConversion(srcType, dstType))
				{
					outUsedConversion = new TypesPair(srcType, dstType);
					return true;
				}

				// The search only steps into item types when both sides are arrays; any other
				// mismatch ends it.
				if (!(srcType.IsArray && dstType.IsArray))
					break;

				srcType = srcType.GetArrayItemType();
				dstType = dstType.GetArrayItemType();

				// Matching nillability is peeled from the item types so the next pass can compare
				// the bare items. A Conditional destination item accepts a non-optional source
				// item. An Optional destination item accepts a non-conditional source item. Any
				// other mismatch leaves a nillable type, which ends the search on the next pass.
				if (dstType.IsConditional && !(srcType.IsOptional))
				{
					dstType = dstType.GetBasicType();
					if (srcType.IsConditional)
						srcType = srcType.GetBasicType();
				}
				else if (dstType.IsOptional)
				{
					if (!(srcType.IsConditional))
					{
						dstType = dstType.GetBasicType();
						if (srcType.IsOptional)
							srcType = srcType.GetBasicType();
					}
				}
			}

			// On failure both types in the pair are left at their default values.
			outUsedConversion = new TypesPair();
			return false;
		}

		/// <summary>
		/// Tries to find a conversion between the two types.
		/// Types can not be generic.
		/// </summary>
		private bool FindTypesConversion(PinDataType srcType, PinDataType dstType,
			out TypeSplit outSrcTypeInfo, out TypeSplit outDestTypeInfo)
		{
			TypesPair conversionInfo;

			//simply try to find conversion between basic types.
			PinDataType srcBasic = srcType.GetBasicType();
			PinDataType dstBasic = dstType.GetBasicType();
			// The first attempt converts the whole basic types directly and treats neither side as
			// an array.
			if (IsConversionPossible(srcBasic, dstBasic, out conversionInfo))
			{
				outSrcTypeInfo.CoreType = srcBasic;
				outSrcTypeInfo.CoreConversionType = conversionInfo.Source;
				outSrcTypeInfo.IsArray = false;
				outSrcTypeInfo.ArrayItemModifier = Nillability.None;
				outSrcTypeInfo.TypeModifier = srcType.NillabilityModifier;

				outDestTypeInfo.CoreType = dstBasic;
				outDestTypeInfo.CoreConversionType = conversionInfo.Destination;
				outDestTypeInfo.IsArray = false;
				outDestTypeInfo.ArrayItemModifier = Nillability.None;
				outDestTypeInfo.TypeModifier = dstType.NillabilityModifier;
				return true;
			}

			// When the direct attempt fails, the source's array items are matched against the
			// destination scalar. This is the case that produces array modes.
			if (srcType.IsArray)
			{
				PinDataType srcArrayItem = srcType.GetArrayItemType();
				PinDataType srcArrayItemBasic = srcArrayItem.GetBasicType();
				if (IsConversionPossible(srcArrayItemBasic, dstBasic,
					out conversionInfo))
				{
					outSrcTypeInfo.CoreType = srcArrayItemBasic;
					outSrcTypeInfo.CoreConversionType = conversionInfo.Source;
					outSrcTypeInfo.IsArray = true;
					outSrcTypeInfo.ArrayItemModifier = srcArrayItem.NillabilityModifier;
					outSrcTypeInfo.TypeModifier = srcType.NillabilityModifier;

					outDestTypeInfo.CoreType = dstBasic;
					outDestTypeInfo.CoreConversionType = conversionInfo.Destination;
					outDestTypeInfo.IsArray = false;
					outDestTypeInfo.ArrayItemModifier = Nillability.None;
					outDestTypeInfo.TypeModifier = dstType.NillabilityModifier;
					return true;
				}
			}

			if (dstType.IsArray)
			{
				// This takes the items from dstBasic rather than from dstType, unlike the source
				// branch above.
				PinDataType dstArrayItem = dstBasic.GetArrayItemType();
				PinDataType dstArrayItemBasic = dstArrayItem.GetBasicType();
				if (IsConversionPossible(srcBasic, dstArrayItemBasic,
					out conversionInfo))
				{
					outSrcTypeInfo.CoreType = srcBasic;
					outSrcTypeInfo.CoreConversionType = conversionInfo.Source;
					outSrcTypeInfo.IsArray = false;
					outSrcTypeInfo.ArrayItemModifier = Nillability.None;
					outSrcTypeInfo.TypeModifier = srcType.NillabilityModifier;

					outDestTypeInfo.CoreType = dstArrayItemBasic;
					outDestTypeInfo.CoreConversionType = conversionInfo.Destination;
					outDestTypeInfo.IsArray = true;
					outDestTypeInfo.ArrayItemModifier = dstArrayItem.NillabilityModifier;
					outDestTypeInfo.TypeModifier = dstType.NillabilityModifier;
					return true;
				}
			}

			outSrcTypeInfo = new TypeSplit();
			outDestTypeInfo = new TypeSplit();
			return false;
		}
		
		/// <summary>
		/// Connection mode is determined with following rules:
		/// connection mode cannot exist if modes of source and
		/// destination do not meet some below conditions. Single/array
		/// modes of connection depend on relation of array
		/// modes of source and destination - both array or not. 
		/// More than one dimension array to one dimension array can not exist because
		/// of compilation errors. Conditional mode works in opposite: if destination
		/// array cannot take nils while source array can it is a conditional
		/// connection because of solving nils in runtime. 
		/// </summary>
		private ConnectionMode analyseTypesConnection(PinDataType source, PinDataType dest)
		{
			if (!source.IsValid || !dest.IsValid)
			{
				return ConnectionMode.Invalid;
			}
			// Generic types are not analysed further and are always treated as a normal
			// connection.
			if (source.IsGeneric || dest.IsGeneric)
			{
				return ConnectionMode.Normal;
			}

			TypeSplit srcInfo, destInfo;
			if (!FindTypesConversion(source, dest, out srcInfo, out destInfo))
				return ConnectionMode.Invalid;

			ConnectionMode.ModeFlags mode;

			// %array-pure%
			if (srcInfo.IsArray && !destInfo.IsArray)
			{
				// If the source items can be nil and the destination does not accept the same
				// nillability, the array mode carries that nillability. Otherwise the mode is
				// ArrayPure.
				if (srcInfo.ArrayItemModifier == Nillability.Conditional &&
					destInfo.TypeModifier != Nillability.Conditional)
					mode = ConnectionMode.ModeFlags.ArrayWithConditionals;
				else if (srcInfo.ArrayItemModifier == Nillability.Optional &&
					destInfo.TypeModifier != Nillability.Optional)
					mode = ConnectionMode.ModeFlags.ArrayWithOptionals;
				else
					mode = ConnectionMode.ModeFlags.ArrayPure;

				// A conversion is flagged whenever the converter's end types differ. When the
				// types are identical, the pair holds the same type twice.
				if (srcInfo.CoreConversionType != destInfo.CoreConversionType)
					mode |= ConnectionMode.ModeFlags.Conversion;

				// Whole-array nillability of the source is added as a scalar flag on top of the
				// array mode.
				if (srcInfo.TypeModifier == Nillability.Conditional)
					mode |= ConnectionMode.ModeFlags.Conditional;
				else if (srcInfo.TypeModifier == Nillability.Optional)
					mode |= ConnectionMode.ModeFlags.Optional;
			}
			// %singleton%
			else if (!srcInfo.IsArray && destInfo.IsArray)
			{
				mode = ConnectionMode.ModeFlags.Singleton;
				if (srcInfo.CoreConversionType != destInfo.CoreConversionType)
					mode |= ConnectionMode.ModeFlags.Conversion;

				// The conditional flag is needed only when the destination array's items cannot
				// already hold nil of the same kind.
				if (srcInfo.TypeModifier == Nillability.Conditional &&
					destInfo.ArrayItemModifier != Nillability.Conditional)
					mode |= ConnectionMode.ModeFlags.Conditional;
				else if (srcInfo.TypeModifier == Nillability.Optional &&
					destInfo.ArrayItemModifier != Nillability.Optional)
					mode |= ConnectionMode.ModeFlags.Optional;
			}
			else
			{
				if (srcInfo.IsArray || destInfo.IsArray)
				{
					// Both sides being arrays here means the types matched directly as basic types
					// with an array wrapper. The analyser does not express this case with a mode
					// and treats it as invalid.
					return ConnectionMode.Invalid;
				}
				// %non_array%
				mode = ConnectionMode.ModeFlags.Normal;
				if (srcInfo.CoreConversionType != destInfo.CoreConversionType)
					mode |= ConnectionMode.ModeFlags.Conversion;

				// Nillability that the destination already accepts adds no flag. For example,
				// Integer? to Real? gives Conversion only.
				if (srcInfo.TypeModifier == Nillability.Conditional &&
					destInfo.TypeModifier != Nillability.Conditional)
					mode |= ConnectionMode.ModeFlags.Conditional;
				else if (srcInfo.TypeModifier == Nillability.Optional &&
					destInfo.TypeModifier != Nillability.Optional)
					mode |= ConnectionMode.ModeFlags.Optional;
			}

			return new ConnectionMode(mode);
		}

		/// <summary>
		/// Determines type of connection that can be established between pins
		/// of the two given types.
		/// </summary>
		/// <param name="source">Source type.</param>
		/// <param name="dest">Destination type.</param>
		/// <returns>Type of the connection.</returns>
		public ConnectionMode GetConnectionMode(PinDataType source, PinDataType dest)
		{
			return analyseTypesConnection(source, dest);
		}

		/// <summary>
		/// NOTE: Mainly for UI
		/// Returns an error message analyzing source and destination type of an incompatible connection
		/// </summary>
		/// <param name="source">The data type of the source pin</param>
		/// <param name="destination">The data type of the destination pin</param>
		public string GetConnectionErrorMessage(PinDataType source, PinDataType destination)
		{
			// The nil hint takes priority over the rank hint and over the filter proposals.
			if (source.IsArrayWithNils && !destination.IsArrayWithNils)
			{
				return Translator.Tr("The source array may contain not detected elements (Nil). Consider using the RemoveNils or the MergeDefault filters.");
			}
			else if ((source.ArrayRank - destination.ArrayRank) > 1)
			{
				return Translator.Tr("Multi-dimensional array connections are not allowed. Consider using the FlattenArray filter or creating a Step macrofilter executed in the array mode.");
			}

			// Special cases for which a proposal filter exists
			var filters = new[] { 
				new[] { "Circle2D", "Region", "CreateCircleRegion" }, 
				new[] { "Box", "Region", "CreateBoxRegion" }, 
				new[] { "Rectangle2D", "Region", "CreateRectangleRegion" }, 
				new[] { "Path", "Region", "CreatePolygonRegion" }, 
				new[] { "Real", "Matrix", "MakeMatrix" }, 
				new[] { "Matrix", "Image", "MatrixToImage" }, 
				new[] { "Image", "Region", "ThresholdToRegion" } 
			};

			// Proposals compare only core type names, so nillability and array rank do not affect
			// which filter is suggested.
			var filterProposal = filters.FirstOrDefault(p => { return p[0] == source.GetCoreTypeName() && p[1] == destination.GetCoreTypeName(); });
			if (filterProposal != null)
			{
				return string.Format(Translator.Tr("Incompatible data types {0} and {1}. Consider using the {2} filter."), source.GetTypeName(), destination.GetTypeName(), filterProposal[2]);
			}
			else
			{
				return string.Format(Translator.Tr("Incompatible data types {0} and {1}."), source.GetTypeName(), destination.GetTypeName());
			}
		}

		/// <summary>
		/// A pair of source and destination data types.
		/// </summary>
		public struct TypesPair
		{
			/// <summary>
			/// The source data type.
			/// </summary>
			public PinDataType Source;

			/// <summary>
			/// The destination data type.
			/// </summary>
			public PinDataType Destination;

			/// <summary>
			/// Creates a pair of the given source and destination data types.
			/// </summary>
			public TypesPair(PinDataType source, PinDataType destination)
			{
				Source = source;
				Destination = destination;
			}
		}

		/// <summary>
		/// Describes how a data type splits into its core type and modifiers.
		/// </summary>
		private struct TypeSplit
		{
			/// <summary>
			/// The core basic type.
			/// </summary>
			public PinDataType CoreType;
			/// <summary>
			/// The basic type used by the found conversion.
			/// </summary>
			public PinDataType CoreConversionType;
			/// <summary>
			/// Whether the type is an array.
			/// </summary>
			public bool IsArray;
			/// <summary>
			/// Nillability of the array items.
			/// </summary>
			public Nillability ArrayItemModifier;
			/// <summary>
			/// Nillability of the whole type.
			/// </summary>
			public Nillability TypeModifier;
		}
	}
}
