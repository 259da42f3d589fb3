using System;
using HMI.Controls;

namespace HMI.Data {
	/// <summary>
	/// Garmetra converter for View2DBoxStatus type variable.
	/// </summary>
	class View2DBoxStatusConverter : IGarmetraConverter
	{

		/// <summary>
		/// Get converter type.
		/// </summary>
		/// <returns>Type which supports conversions.</returns>
		public Type GetConverterType() {
			return typeof(View2DBoxStatus);
		}
		/// <summary>
		/// Get type name.
		/// </summary>
		/// <returns></returns>
		public string GetTypeName() {
			return "View2DStatus";
		}
		/// <summary>
		/// Check if we should dispose the specified data.
		/// </summary>
		/// <param name="data">Data to check.</param>
		/// <returns>Returns true if specified data should be disposed after conversion.</returns>
		public bool ShouldDispose(object data) {
			return false;
		}

		/// <summary>
		/// Gets target Garmetra type of conversion.
		/// </summary>
		/// <param name="type">Garmetra type.</param>
		/// <returns>Conversion mode supported by this converter.</returns>
		public GarmetraConversionMode CheckConversionTo(Garmetra.Type type) {
			// One-way converter: data only comes from Garmetra. The To methods below throw
			// NotSupportedException, so callers must check this mode first.
			return GarmetraConversionMode.None;
		}
		/// <summary>
		/// Convert to Garmetra type.
		/// </summary>
		/// <param name="sourceData">Source data.</param>
		/// <param name="destinationData">Destination Garmetra data.</param>
		public void ConvertToGarmetra(object sourceData, ref Garmetra.Data destinationData) {
			throw new NotSupportedException();
		}
		/// <summary>
		/// Convert to default Garmetra type.
		/// </summary>
		/// <param name="data">Data to convert.</param>
		/// <returns>Converted Garmetra data.</returns>
		public Garmetra.Data ConvertToDefaultGarmetra(object data) {
			throw new NotSupportedException();
		}

		/// <summary>
		/// Kernel for conversion check routines.
		/// </summary>
		/// <param name="type">Garmetra type.</param>
		/// <returns>True if convertible.</returns>
		GarmetraConversionMode CheckConversionFromItem(Garmetra.Type type) {
			// remove name and note to simplify processing
			type = type.GetRootType();
			// Wrapped items go back through CheckConversionFrom, so a conditional or optional item
			// may itself hold a list.
			if (type.Kind == Garmetra.TypeKind.CONDITIONAL)
				return CheckConversionFrom(type.asConditionalType().ItemType);
			if (type.Kind == Garmetra.TypeKind.OPTIONAL)
				return CheckConversionFrom(type.asOptionalType().ItemType);
			// check boolean type
			if (type.Kind == Garmetra.TypeKind.BOOL)
				return GarmetraConversionMode.Implicit;
			// not supported
			return GarmetraConversionMode.None;
		}
		/// <summary>
		/// Gets source type of conversion to.
		/// </summary>
		/// <param name="type">Garmetra type.</param>
		/// <returns>Conversion mode supported by this converter.</returns>
		public GarmetraConversionMode CheckConversionFrom(Garmetra.Type type) {
			// remove name and note to simplify processing
			type = type.GetRootType();
			// check if this is conditional or optional
			if (type.Kind == Garmetra.TypeKind.CONDITIONAL)
				return CheckConversionFrom(type.asConditionalType().ItemType);
			// Only one wrapper layer is removed per call; recursion handles nesting.
			if (type.Kind == Garmetra.TypeKind.OPTIONAL)
				return CheckConversionFrom(type.asOptionalType().ItemType);
			// list is also supported
			if (type.Kind == Garmetra.TypeKind.LIST)
				return CheckConversionFromItem(type.asListType().ItemsType);
			// attempt boolean item
			return CheckConversionFromItem(type);
		}
		/// <summary>
		/// Convert from Garmetra type.
		/// </summary>
		/// <param name="sourceData">Source Garmetra data.</param>
		/// <param name="destinationData">Destination data.</param>
		/// <returns>True if we can set value; false if we need to re-assign the reference.</returns>
		public bool ConvertFromGarmetra(Garmetra.Data sourceData, ref object destinationData) {
			// convert destination data
			View2DBoxStatus destination = (View2DBoxStatus)destinationData;
			// convert
			if (sourceData == null || sourceData.IsNil) {
				// destinationData must already hold a View2DBoxStatus; the cast throws on anything
				// else. The object is updated in place and never replaced.
				destination.ResetState();
			} else {
				// check if this is conditional or optional
				if (sourceData.TypeKind == Garmetra.TypeKind.CONDITIONAL)
					sourceData = sourceData.asConditional().Value;
				else if (sourceData.TypeKind == Garmetra.TypeKind.OPTIONAL)
					sourceData = sourceData.asOptional().Value;
				// list is also supported
				if (sourceData.TypeKind == Garmetra.TypeKind.LIST)
					destination.SetArrayState(sourceData.asList());
				// attempt boolean item
				else if (sourceData.TypeKind == Garmetra.TypeKind.BOOL)
					destination.SetScalarState(sourceData.asBool().Value);
				else
					destination.ResetState();
			}
			// Always false; destinationData still refers to the same object that was updated
			// above.
			return false;
		}
	}
}
