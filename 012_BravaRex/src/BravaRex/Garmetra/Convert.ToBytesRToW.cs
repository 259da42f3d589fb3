/*
 * Serializes BravaRex values, and lists of them, by forwarding each call to a matching static
 * helper on Module1. Each type gets two overloads, one for a single value and one for IList<T>.
 * The first group, named ToGarmetra, returns global::Garmetra.Data. The rest, named ToBytes,
 * return byte[]. Every overload passes the value and deepCopy through unchanged and adds a label:
 * the type name for a single value, or the type name plus Array for a list. All members shown are
 * static and share no state, so calls need no particular order.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace BravaRex.Garmetra
{
	public partial class Convert
	{
		// BarcodeGradingDiagnostic
		public static global::Garmetra.Data ToGarmetra(BarcodeGradingDiagnostic value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// Garmetra and Module1 carry the global:: prefix because this file sits in namespace
			// BravaRex.Garmetra. There, a plain Garmetra would bind to that namespace, and Module1 would be
			// looked up in it first. The third argument is the only type name the helper receives,
			// so keep it equal to the name in the comment above the method when renaming.
			return global::Module1.DiagnosticToData(value, deepCopy, "BarcodeGradingDiagnostic");
		}

		// BarcodeGradesArray
		public static global::Garmetra.Data ToGarmetra(IList<BarcodeGrades> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// This list overload binds for arrays as well as List<BarcodeGrades>, since both
			// implement IList<T>. The collection is handed to the helper as it is, with nothing
			// copied or counted here. Its label differs from the single-value label
			// "BarcodeGrades" only by the Array suffix, which is the rule every list overload in
			// this file follows.
			return global::Module1.BarcodeGradesListToData(value, deepCopy, "BarcodeGradesArray");
		}

		// BarcodeGrades
		public static global::Garmetra.Data ToGarmetra(BarcodeGrades value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// Inside namespace BravaRex.Garmetra, an unqualified Convert names this class rather than
			// System.Convert, because members of the enclosing namespace win over the using System
			// directive. Code there that wants the framework class must write System.Convert.
			return global::Module1.BarcodeGradesToData(value, deepCopy, "BarcodeGrades");
		}

		// ArcFittingFieldArray
		public static global::Garmetra.Data ToGarmetra(IList<ArcFittingField> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// ArcFittingFieldListToData receives the list and deepCopy untouched. This method has
			// no branch of its own, so the helper alone decides what deepCopy changes and what a
			// null or empty list produces.
			return global::Module1.ArcFittingFieldListToData(value, deepCopy, "ArcFittingFieldArray");
		}

		// ArcFittingField
		public static global::Garmetra.Data ToGarmetra(ArcFittingField value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// Overloads are chosen by the static type of the first argument, so a value typed as
			// object does not reach this method without a cast.
			return global::Module1.ArcFittingFieldToData(value, deepCopy, "ArcFittingField");
		}

		// Arc2DArray
		public static global::Garmetra.Data ToGarmetra(IList<Arc2D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// Each type in the ToGarmetra group pairs a list helper with a single-value helper of
			// the same stem, here Arc2DListToData and Arc2DToData.
			return global::Module1.Arc2DListToData(value, deepCopy, "Arc2DArray");
		}

		// Arc2D
		public static global::Garmetra.Data ToGarmetra(Arc2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// MarshalAs(UnmanagedType.U1) on deepCopy matters only when this method is reached
			// through interop, where the flag crosses as a single byte instead of the default
			// four-byte Win32 BOOL. Managed callers pass an ordinary bool.
			return global::Module1.Arc2DToData(value, deepCopy, "Arc2D");
		}

		// AnyCameraModelArray
		public static global::Garmetra.Data ToGarmetra(IList<AnyCameraModel> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// The helper name CameraModelListToData2 does not repeat the type name as the others
			// do. The pairing with AnyCameraModel rests on the IList<AnyCameraModel> argument and
			// the "AnyCameraModelArray" label, not on the helper's name.
			return global::Module1.CameraModelListToData2(value, deepCopy, "AnyCameraModelArray");
		}

		// AnyCameraModel
		public static global::Garmetra.Data ToGarmetra(AnyCameraModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// CameraModelToData is also generic in name. The telecentric model further down goes
			// to CameraModelToBytes instead, so the two camera model kinds reach differently
			// suffixed helpers.
			return global::Module1.CameraModelToData(value, deepCopy, "AnyCameraModel");
		}

		// AnnotatedPoint2DArray
		public static global::Garmetra.Data ToGarmetra(IList<AnnotatedPoint2D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// From AnnotatedPoint2D onward the helpers carry a Serialize prefix, yet this wrapper
			// still returns global::Garmetra.Data like the ToData ones above. The prefix does not
			// change the wrapper's contract.
			return global::Module1.SerializeAnnotatedPoint2DListToData(value, deepCopy, "AnnotatedPoint2DArray");
		}

		// AnnotatedPoint2D
		public static global::Garmetra.Data ToGarmetra(AnnotatedPoint2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// The label string and the parameter type must stay in step. If the type is renamed
			// but the string is not, the helper still receives the old name.
			return global::Module1.SerializeAnnotatedPoint2DToData(value, deepCopy, "AnnotatedPoint2D");
		}

		// Anchor3DArray
		public static global::Garmetra.Data ToGarmetra(IList<Anchor3D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// Null entries inside the list are neither filtered nor counted here; they reach
			// SerializeAnchor3DListToData exactly as the caller supplied them.
			return global::Module1.SerializeAnchor3DListToData(value, deepCopy, "Anchor3DArray");
		}

		// Anchor3D
		public static global::Garmetra.Data ToGarmetra(Anchor3D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// Anchor3D closes the ToGarmetra group. In both groups, types run in descending
			// alphabetical order, with each list overload directly above its single-value form,
			// which makes an entry easy to find or insert.
			return global::Module1.SerializeAnchor3DToData(value, deepCopy, "Anchor3D");
		}

		// WeaverModelIdArray
		public static byte[] ToBytes(IList<WeaverModelId> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// From here on the overloads are named ToBytes and return byte[] instead of Garmetra.Data.
			// A caller that needs the data container has to use a ToGarmetra overload, and this file
			// has those only for the types above.
			return global::Module1.WeaverModelIdListToBytes(value, deepCopy, "WeaverModelIdArray");
		}

		// WeaverModelId
		public static byte[] ToBytes(WeaverModelId value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// WeaverModelIdToBytes receives the same three arguments as every helper above. Only
			// the byte[] return type marks the switch to the bytes group.
			return global::Module1.WeaverModelIdToBytes(value, deepCopy, "WeaverModelId");
		}

		// Vector3DArray
		public static byte[] ToBytes(IList<Vector3D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// A bare null literal as the first argument to ToBytes does not compile. The string
			// and IList<T> overloads all accept null and none is more specific, so the call must
			// cast null to the intended type to choose both the helper and the label.
			return global::Module1.Vector3DListToBytes(value, deepCopy, "Vector3DArray");
		}

		// Vector3D
		public static byte[] ToBytes(Vector3D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// Vector3D uses a ToBytes helper and Vector2D a ToBinary one, but both wrappers return
			// byte[], so callers see one contract across the group.
			return global::Module1.Vector3DToBytes(value, deepCopy, "Vector3D");
		}

		// Vector2DArray
		public static byte[] ToBytes(IList<Vector2D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// From Vector2D through TextThresholdingMethod, the helpers end in ToBinary rather
			// than ToBytes. The label still follows the type name, giving "Vector2DArray" here.
			return global::Module1.Vector2DListToBinary(value, deepCopy, "Vector2DArray");
		}

		// Vector2D
		public static byte[] ToBytes(Vector2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// As in every single-value overload, the label is the bare type name with no suffix.
			return global::Module1.Vector2DToBinary(value, deepCopy, "Vector2D");
		}

		// ValueLimits_f64Array
		public static byte[] ToBytes(IList<ValueLimits_f64> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// The helper spells the type ValueLimitsF64, without the underscore, while the label
			// keeps "ValueLimits_f64Array". The label follows the declared type name, not the
			// helper's name.
			return global::Module1.ValueLimitsF64ListToBinary(value, deepCopy, "ValueLimits_f64Array");
		}

		// ValueLimits_f64
		public static byte[] ToBytes(ValueLimits_f64 value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// ValueLimits_f64 and ValueLimits are separate parameter types, each bound to its own
			// overload. A ValueLimits value therefore never reaches ValueLimitsF64ToBinary through
			// this class.
			return global::Module1.ValueLimitsF64ToBinary(value, deepCopy, "ValueLimits_f64");
		}

		// ValueLimitsArray
		public static byte[] ToBytes(IList<ValueLimits> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// The "ValueLimitsArray" label differs from "ValueLimits_f64Array" above, so the two
			// list kinds arrive at their helpers under different names.
			return global::Module1.ValueLimitsListToBinary(value, deepCopy, "ValueLimitsArray");
		}

		// ValueLimits
		public static byte[] ToBytes(ValueLimits value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.ValueLimitsToBinary(value, deepCopy, "ValueLimits");
		}

		// TextThresholdingMethodArray
		public static byte[] ToBytes(IList<TextThresholdingMethod> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// The list is passed on as typed; this wrapper converts nothing and checks nothing
			// before the helper runs.
			return global::Module1.TextThresholdingMethodListToBinary(value, deepCopy, "TextThresholdingMethodArray");
		}

		// TextThresholdingMethod
		public static byte[] ToBytes(TextThresholdingMethod value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.TextThresholdingMethodToBinary(value, deepCopy, "TextThresholdingMethod");
		}

		// TextSegmentationMethodArray
		public static byte[] ToBytes(IList<TextSegmentationMethod> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// From TextSegmentationMethod down to TexemModel, the helpers use an Export prefix and
			// a Bytes suffix. The label follows the same rule as everywhere else.
			return global::Module1.ExportTextSegmentationMethodListBytes(value, deepCopy, "TextSegmentationMethodArray");
		}

		// TextSegmentationMethod
		public static byte[] ToBytes(TextSegmentationMethod value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.ExportTextSegmentationMethodBytes(value, deepCopy, "TextSegmentationMethod");
		}

		// TextSegmentationArray
		public static byte[] ToBytes(IList<TextSegmentation> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// TextSegmentation and TextSegmentationMethod are distinct types with distinct helpers
			// and labels. A shared prefix does not make one a part of the other.
			return global::Module1.ExportTextSegmentationListBytes(value, deepCopy, "TextSegmentationArray");
		}

		// TextSegmentation
		public static byte[] ToBytes(TextSegmentation value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.ExportTextSegmentationBytes(value, deepCopy, "TextSegmentation");
		}

		// TexemModelArray
		public static byte[] ToBytes(IList<TexemModel> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// ExportTexemModelListBytes takes the list and the flag as given. Any failure from
			// that helper propagates straight out of this method, since nothing here catches it.
			return global::Module1.ExportTexemModelListBytes(value, deepCopy, "TexemModelArray");
		}

		// TexemModel
		public static byte[] ToBytes(TexemModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.ExportTexemModelBytes(value, deepCopy, "TexemModel");
		}

		// TensorFormatArray
		public static byte[] ToBytes(IList<TensorFormat> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// TensorFormat and Tensor are separate types. A Tensor argument binds to the Tensor
			// overloads below, never to these.
			return global::Module1.TensorFormatListToBytes(value, deepCopy, "TensorFormatArray");
		}

		// TensorFormat
		public static byte[] ToBytes(TensorFormat value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.TensorFormatToBytes(value, deepCopy, "TensorFormat");
		}

		// TensorArray
		public static byte[] ToBytes(IList<Tensor> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.TensorListToBytes(value, deepCopy, "TensorArray");
		}

		// Tensor
		public static byte[] ToBytes(Tensor value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// The single Tensor overload passes "Tensor" to TensorToBytes, mirroring "TensorArray"
			// on the list form just above.
			return global::Module1.TensorToBytes(value, deepCopy, "Tensor");
		}

		// TelecentricCameraModelArray
		public static byte[] ToBytes(IList<TelecentricCameraModel> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// CameraModelListToBytes has no telecentric part in its name. Here the
			// IList<TelecentricCameraModel> parameter and the "TelecentricCameraModelArray" label
			// carry it.
			return global::Module1.CameraModelListToBytes(value, deepCopy, "TelecentricCameraModelArray");
		}

		// TelecentricCameraModel
		public static byte[] ToBytes(TelecentricCameraModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.CameraModelToBytes(value, deepCopy, "TelecentricCameraModel");
		}

		// TelecentricCameraBasicParamsArray
		public static byte[] ToBytes(IList<TelecentricCameraBasicParams> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// BasicParamsListToBytes likewise drops the TelecentricCamera part of the type name,
			// while the label keeps the full "TelecentricCameraBasicParamsArray".
			return global::Module1.BasicParamsListToBytes(value, deepCopy, "TelecentricCameraBasicParamsArray");
		}

		// TelecentricCameraBasicParams
		public static byte[] ToBytes(TelecentricCameraBasicParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.BasicParamsToBytes(value, deepCopy, "TelecentricCameraBasicParams");
		}

		// SvmModelArray
		public static byte[] ToBytes(IList<SvmModel> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// The helpers for SvmModel and the two Surface 1D types carry both a Serialize prefix
			// and a ToBytes suffix; the wrapper contract is the same as elsewhere.
			return global::Module1.SerializeSvmModelListToBytes(value, deepCopy, "SvmModelArray");
		}

		// SvmModel
		public static byte[] ToBytes(SvmModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.SerializeSvmModelToBytes(value, deepCopy, "SvmModel");
		}

		// SurfaceStripe1DArray
		public static byte[] ToBytes(IList<SurfaceStripe1D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.SerializeSurfaceStripe1DListToBytes(value, deepCopy, "SurfaceStripe1DArray");
		}

		// SurfaceStripe1D
		public static byte[] ToBytes(SurfaceStripe1D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.SerializeSurfaceStripe1DToBytes(value, deepCopy, "SurfaceStripe1D");
		}

		// SurfaceRidge1DArray
		public static byte[] ToBytes(IList<SurfaceRidge1D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.SerializeSurfaceRidge1DListToBytes(value, deepCopy, "SurfaceRidge1DArray");
		}

		// SurfaceRidge1D
		public static byte[] ToBytes(SurfaceRidge1D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.SerializeSurfaceRidge1DToBytes(value, deepCopy, "SurfaceRidge1D");
		}

		// SurfaceLocalExtremaVerificationArray
		public static byte[] ToBytes(IList<SurfaceLocalExtremaVerification> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// VerificationListToBytes drops "SurfaceLocalExtrema" from the name, and the format,
			// extremum and edge helpers below also omit the Surface part. In each case the label
			// keeps the full type name, such as "SurfaceEdge1DArray".
			return global::Module1.VerificationListToBytes(value, deepCopy, "SurfaceLocalExtremaVerificationArray");
		}

		// SurfaceLocalExtremaVerification
		public static byte[] ToBytes(SurfaceLocalExtremaVerification value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.VerificationToBytes(value, deepCopy, "SurfaceLocalExtremaVerification");
		}

		// SurfaceFormatArray
		public static byte[] ToBytes(IList<SurfaceFormat> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// FormatListToBytes receives IList<SurfaceFormat> here, while TensorFormat lists go to
			// TensorFormatListToBytes above, so the two format kinds reach separate helpers.
			return global::Module1.FormatListToBytes(value, deepCopy, "SurfaceFormatArray");
		}

		// SurfaceFormat
		public static byte[] ToBytes(SurfaceFormat value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.FormatToBytes(value, deepCopy, "SurfaceFormat");
		}

		// SurfaceExtremumArray
		public static byte[] ToBytes(IList<SurfaceExtremum> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.ExtremumListToBytes(value, deepCopy, "SurfaceExtremumArray");
		}

		// SurfaceExtremum
		public static byte[] ToBytes(SurfaceExtremum value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.ExtremumToBytes(value, deepCopy, "SurfaceExtremum");
		}

		// SurfaceEdge1DArray
		public static byte[] ToBytes(IList<SurfaceEdge1D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// EdgeListToBytes takes SurfaceEdge1D lists here. The only link from the short helper
			// name back to the type is the parameter and the "SurfaceEdge1DArray" label.
			return global::Module1.EdgeListToBytes(value, deepCopy, "SurfaceEdge1DArray");
		}

		// SurfaceEdge1D
		public static byte[] ToBytes(SurfaceEdge1D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.EdgeToBytes(value, deepCopy, "SurfaceEdge1D");
		}

		// SurfaceCoordinatesFormatArray
		public static byte[] ToBytes(IList<SurfaceCoordinatesFormat> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// From SurfaceCoordinatesFormat through Size, the helpers are named Serialize plus the
			// type, with no ToBytes suffix. Their result is still returned as this method's
			// byte[].
			return global::Module1.SerializeSurfaceCoordinatesFormatList(value, deepCopy, "SurfaceCoordinatesFormatArray");
		}

		// SurfaceCoordinatesFormat
		public static byte[] ToBytes(SurfaceCoordinatesFormat value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.SerializeSurfaceCoordinatesFormat(value, deepCopy, "SurfaceCoordinatesFormat");
		}

		// SurfaceArray
		public static byte[] ToBytes(IList<Surface> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// The label "SurfaceArray" is built from the type name Surface by the usual Array
			// suffix.
			return global::Module1.SerializeSurfaceList(value, deepCopy, "SurfaceArray");
		}

		// Surface
		public static byte[] ToBytes(Surface value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.SerializeSurface(value, deepCopy, "Surface");
		}

		// StripeScanParams3DArray
		public static byte[] ToBytes(IList<StripeScanParams3D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// StripeScanParams3D goes to SerializeScanParams3DList, while RidgeScanParams3D below
			// uses RidgeScanParams3DListToBytes. The helper name alone does not say it handles
			// stripe parameters; the parameter type and the label do.
			return global::Module1.SerializeScanParams3DList(value, deepCopy, "StripeScanParams3DArray");
		}

		// StripeScanParams3D
		public static byte[] ToBytes(StripeScanParams3D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.SerializeScanParams3D(value, deepCopy, "StripeScanParams3D");
		}

		// StripeScanParamsArray
		public static byte[] ToBytes(IList<StripeScanParams> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// The StripeScanParams pair mixes two naming styles: SerializeScanParamsList for the
			// list and StripeScanParamsToBytes for the single value.
			return global::Module1.SerializeScanParamsList(value, deepCopy, "StripeScanParamsArray");
		}

		// StripeScanParams
		public static byte[] ToBytes(StripeScanParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.StripeScanParamsToBytes(value, deepCopy, "StripeScanParams");
		}

		// Stripe1DArray
		public static byte[] ToBytes(IList<Stripe1D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.Stripe1DListToBytes(value, deepCopy, "Stripe1DArray");
		}

		// Stripe1D
		public static byte[] ToBytes(Stripe1D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// Stripe1DToBytes is a separate helper from the SurfaceStripe1D one above, matching
			// the separate parameter types.
			return global::Module1.Stripe1DToBytes(value, deepCopy, "Stripe1D");
		}

		// StringLabelArray
		public static byte[] ToBytes(IList<StringLabel> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// StringLabel lists bind here, and plain string lists bind to the overload below. The
			// two never overlap, because the element types differ.
			return global::Module1.StringLabelListToBytes(value, deepCopy, "StringLabelArray");
		}

		// StringLabel
		public static byte[] ToBytes(StringLabel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.StringLabelToBytes(value, deepCopy, "StringLabel");
		}

		// StringArray
		public static byte[] ToBytes(IList<string> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// A string[] or List<string> binds here. A single string goes to the String overload
			// instead, because string does not implement IList<string>.
			return global::Module1.StringListToBytes(value, deepCopy, "StringArray");
		}

		// String
		public static byte[] ToBytes(string value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// The label is "String" with a capital S while the parameter uses the string keyword;
			// both name System.String.
			return global::Module1.StringToBytes(value, deepCopy, "String");
		}

		// Sphere3DArray
		public static byte[] ToBytes(IList<Sphere3D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.SerializeSphere3DList(value, deepCopy, "Sphere3DArray");
		}

		// Sphere3D
		public static byte[] ToBytes(Sphere3D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.SerializeSphere3D(value, deepCopy, "Sphere3D");
		}

		// SpatialMapArray
		public static byte[] ToBytes(IList<SpatialMap> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.SerializeSpatialMapList(value, deepCopy, "SpatialMapArray");
		}

		// SpatialMap
		public static byte[] ToBytes(SpatialMap value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.SerializeSpatialMap(value, deepCopy, "SpatialMap");
		}

		// SizeArray
		public static byte[] ToBytes(IList<Size> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// SerializeSizeList receives the list as given. The wrapper does not check its length,
			// so an empty list reaches the helper unchanged.
			return global::Module1.SerializeSizeList(value, deepCopy, "SizeArray");
		}

		// Size
		public static byte[] ToBytes(Size value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.SerializeSize(value, deepCopy, "Size");
		}

		// ShapeRegionDeprecatedArray
		public static byte[] ToBytes(IList<ShapeRegionDeprecated> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// ShapeRegionDeprecated goes to SerializeShapeRegionList, while ShapeRegion below goes
			// to ShapeRegionListToBytes. The helper whose name says only ShapeRegion serves the
			// deprecated type.
			return global::Module1.SerializeShapeRegionList(value, deepCopy, "ShapeRegionDeprecatedArray");
		}

		// ShapeRegionDeprecated
		public static byte[] ToBytes(ShapeRegionDeprecated value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.SerializeShapeRegion(value, deepCopy, "ShapeRegionDeprecated");
		}

		// ShapeRegionArray
		public static byte[] ToBytes(IList<ShapeRegion> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.ShapeRegionListToBytes(value, deepCopy, "ShapeRegionArray");
		}

		// ShapeRegion
		public static byte[] ToBytes(ShapeRegion value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.ShapeRegionToBytes(value, deepCopy, "ShapeRegion");
		}

		// SegmentScanFieldArray
		public static byte[] ToBytes(IList<SegmentScanField> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// SegmentScanFieldListToBytes and SegmentScanFieldToBytes return to the plain
			// TypeListToBytes and TypeToBytes naming.
			return global::Module1.SegmentScanFieldListToBytes(value, deepCopy, "SegmentScanFieldArray");
		}

		// SegmentScanField
		public static byte[] ToBytes(SegmentScanField value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.SegmentScanFieldToBytes(value, deepCopy, "SegmentScanField");
		}

		// SegmentInstancesModelIdArray
		public static byte[] ToBytes(IList<SegmentInstancesModelId> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.SegmentInstancesModelIdListToBytes(value, deepCopy, "SegmentInstancesModelIdArray");
		}

		// SegmentInstancesModelId
		public static byte[] ToBytes(SegmentInstancesModelId value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.SegmentInstancesModelIdToBytes(value, deepCopy, "SegmentInstancesModelId");
		}

		// SegmentFittingFieldArray
		public static byte[] ToBytes(IList<SegmentFittingField> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// From SegmentFittingField to SamplingParams, the WriteBinary helpers spell the list
			// form as IListOf plus the type name. The label still uses the Array suffix, as in
			// "SegmentFittingFieldArray".
			return global::Module1.WriteBinaryIListOfSegmentFittingField(value, deepCopy, "SegmentFittingFieldArray");
		}

		// SegmentFittingField
		public static byte[] ToBytes(SegmentFittingField value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.WriteBinarySegmentFittingField(value, deepCopy, "SegmentFittingField");
		}

		// Segment3DArray
		public static byte[] ToBytes(IList<Segment3D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.WriteBinaryIListOfSegment3D(value, deepCopy, "Segment3DArray");
		}

		// Segment3D
		public static byte[] ToBytes(Segment3D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.WriteBinarySegment3D(value, deepCopy, "Segment3D");
		}

		// Segment2DArray
		public static byte[] ToBytes(IList<Segment2D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// Segment2D and Segment3D each have their own overload pair and helper pair; the
			// dimension in the type name decides which one binds.
			return global::Module1.WriteBinaryIListOfSegment2D(value, deepCopy, "Segment2DArray");
		}

		// Segment2D
		public static byte[] ToBytes(Segment2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.WriteBinarySegment2D(value, deepCopy, "Segment2D");
		}

		// SamplingParamsArray
		public static byte[] ToBytes(IList<SamplingParams> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.WriteBinaryIListOfSamplingParams(value, deepCopy, "SamplingParamsArray");
		}

		// SamplingParams
		public static byte[] ToBytes(SamplingParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.WriteBinarySamplingParams(value, deepCopy, "SamplingParams");
		}

		// Ring2DArray
		public static byte[] ToBytes(IList<Ring2D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// Ring2DListToBytes goes back to the TypeListToBytes naming used before the
			// WriteBinary run.
			return global::Module1.Ring2DListToBytes(value, deepCopy, "Ring2DArray");
		}

		// Ring2D
		public static byte[] ToBytes(Ring2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.Ring2DToBytes(value, deepCopy, "Ring2D");
		}

		// RidgeScanParams3DArray
		public static byte[] ToBytes(IList<RidgeScanParams3D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// RidgeScanParams3D has its own helper pair, separate from the Serialize helpers of
			// StripeScanParams3D, even though both type names end in ScanParams3D.
			return global::Module1.RidgeScanParams3DListToBytes(value, deepCopy, "RidgeScanParams3DArray");
		}

		// RidgeScanParams3D
		public static byte[] ToBytes(RidgeScanParams3D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.RidgeScanParams3DToBytes(value, deepCopy, "RidgeScanParams3D");
		}

		// RidgeScanParamsArray
		public static byte[] ToBytes(IList<RidgeScanParams> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.RidgeScanParamsListToBytes(value, deepCopy, "RidgeScanParamsArray");
		}

		// RidgeScanParams
		public static byte[] ToBytes(RidgeScanParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.RidgeScanParamsToBytes(value, deepCopy, "RidgeScanParams");
		}

		// Ridge1DArray
		public static byte[] ToBytes(IList<Ridge1D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// Ridge1D reaches Ridge1DListToBytes, not the SurfaceRidge1D helpers above; only the
			// exact parameter type decides which one binds.
			return global::Module1.Ridge1DListToBytes(value, deepCopy, "Ridge1DArray");
		}

		// Ridge1D
		public static byte[] ToBytes(Ridge1D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.Ridge1DToBytes(value, deepCopy, "Ridge1D");
		}

		// RegionProcessingParamsArray
		public static byte[] ToBytes(IList<RegionProcessingParams> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.RegionProcessingParamsListToBytes(value, deepCopy, "RegionProcessingParamsArray");
		}

		// RegionProcessingParams
		public static byte[] ToBytes(RegionProcessingParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.RegionProcessingParamsToBytes(value, deepCopy, "RegionProcessingParams");
		}

		// RegionArray
		public static byte[] ToBytes(IList<Region> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// Region and RegionProcessingParams are separate types with separate helpers; the
			// shared prefix links nothing at this level.
			return global::Module1.RegionListToBytes(value, deepCopy, "RegionArray");
		}

		// Region
		public static byte[] ToBytes(Region value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.RegionToBytes(value, deepCopy, "Region");
		}

		// RectificationTransformArray
		public static byte[] ToBytes(IList<RectificationTransform> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.RectificationTransformListToBytes(value, deepCopy, "RectificationTransformArray");
		}

		// RectificationTransform
		public static byte[] ToBytes(RectificationTransform value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.RectificationTransformToBytes(value, deepCopy, "RectificationTransform");
		}

		// RectificationMapArray
		public static byte[] ToBytes(IList<RectificationMap> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// The Export...Bytes naming returns for RectificationMap through RangeArray, but the
			// single Range below switches back to RangeToBytes.
			return global::Module1.ExportRectificationMapListBytes(value, deepCopy, "RectificationMapArray");
		}

		// RectificationMap
		public static byte[] ToBytes(RectificationMap value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.ExportRectificationMapBytes(value, deepCopy, "RectificationMap");
		}

		// Rectangle2DArray
		public static byte[] ToBytes(IList<Rectangle2D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.ExportRectangle2DListBytes(value, deepCopy, "Rectangle2DArray");
		}

		// Rectangle2D
		public static byte[] ToBytes(Rectangle2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.ExportRectangle2DBytes(value, deepCopy, "Rectangle2D");
		}

		// ReadCharactersModelIdArray
		public static byte[] ToBytes(IList<ReadCharactersModelId> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// ExportCharactersModelIdListBytes drops "Read" from ReadCharactersModelId, while the
			// label keeps the full "ReadCharactersModelIdArray".
			return global::Module1.ExportCharactersModelIdListBytes(value, deepCopy, "ReadCharactersModelIdArray");
		}

		// ReadCharactersModelId
		public static byte[] ToBytes(ReadCharactersModelId value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			return global::Module1.ExportCharactersModelIdBytes(value, deepCopy, "ReadCharactersModelId");
		}

		// RangeArray
		public static byte[] ToBytes(IList<Range> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// With using System in scope, System.Range is visible too, but a Range declared in
			// BravaRex.Garmetra or BravaRex is found first, so this overload takes that type when
			// one exists.
			return global::Module1.ExportRangeListBytes(value, deepCopy, "RangeArray");
		}

		// Range
		public static byte[] ToBytes(Range value, [MarshalAs(UnmanagedType.U1)] bool deepCopy)
		{
			// Range's single-value overload pairs RangeToBytes with the Export-style list helper
			// above, so a pair's two helpers need not share a naming style.
			return global::Module1.RangeToBytes(value, deepCopy, "Range");
		}
	}
}
