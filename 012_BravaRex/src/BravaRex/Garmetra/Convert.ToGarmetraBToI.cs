/*
 * Turns values of many managed types into a global::Garmetra.Data result through static ToGarmetra
 * overloads, nearly all in pairs: one for a single value and one for an IList of that type. Every
 * overload does no work of its own. Each hands the value and the deepCopy flag unchanged to a
 * Module1 helper, plus a fixed label string naming the type. The compiler picks the overload from
 * the argument's static type, so callers never name the helper or the label themselves. The
 * overloads keep no state, and no order of calls is required.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace BravaRex.Garmetra
{
	public partial class Convert
	{
		/// <summary>
		/// The return type is written as global::Garmetra.Data because, inside namespace
		/// BravaRex.Garmetra, a plain Garmetra.Data would be looked up under BravaRex.Garmetra
		/// first; the global:: prefix anchors it at the root namespace. MarshalAs(U1) only affects
		/// deepCopy when the method is reached through interop, where the bool travels as a single
		/// byte. Ordinary C# calls pass it as is.
		/// </summary>
		public static global::Garmetra.Data ToGarmetra(IList<IntensityThresholdParams> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			// The third argument is the label the helper receives. List overloads use the element
			// type name plus "Array", so IList<IntensityThresholdParams> sends
			// "IntensityThresholdParamsArray", while the single-value overload below sends
			// "IntensityThresholdParams". Editing a label changes only what is handed to Module1,
			// not which helper runs.
			return Module1.CopyIntensityThresholdParamsListToData(value, deepCopy, "IntensityThresholdParamsArray");
		}
		/// <summary>
		/// Overloads are chosen by static type. A variable declared as IntensityThresholdParams
		/// lands here. A List&lt;IntensityThresholdParams&gt; or an IntensityThresholdParams[]
		/// lands on the IList overload above, because both convert implicitly to IList&lt;T&gt;.
		/// </summary>
		public static global::Garmetra.Data ToGarmetra(IntensityThresholdParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.CopyIntensityThresholdParamsToData(value, deepCopy, "IntensityThresholdParams");
		}
		/// <summary>
		/// The helper name drops the Image prefix of the parameter type, but the label keeps the
		/// full type name. Within this class, the label is the part tied to the exact parameter
		/// type.
		/// </summary>
		public static global::Garmetra.Data ToGarmetra(IList<ImageValueCoordinateTransform> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.CopyValueCoordinateTransformListToData(value, deepCopy, "ImageValueCoordinateTransformArray");
		}
		public static global::Garmetra.Data ToGarmetra(ImageValueCoordinateTransform value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.CopyValueCoordinateTransformToData(value, deepCopy, "ImageValueCoordinateTransform");
		}
		/// <summary>
		/// A bare null argument to ToGarmetra fits every IList overload in this class at once, so
		/// the call fails to compile as ambiguous. Cast the null to the intended type to select one
		/// overload.
		/// </summary>
		public static global::Garmetra.Data ToGarmetra(IList<ImageLocationCoordinateTransform> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.CopyCoordinateTransformListToData(value, deepCopy, "ImageLocationCoordinateTransformArray");
		}
		public static global::Garmetra.Data ToGarmetra(ImageLocationCoordinateTransform value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.CopyCoordinateTransformToData(value, deepCopy, "ImageLocationCoordinateTransform");
		}
		/// <summary>
		/// deepCopy is forwarded untouched. What a true or false value changes is decided entirely
		/// inside the Module1 helper, not in this class.
		/// </summary>
		public static global::Garmetra.Data ToGarmetra(IList<ImageLocalExtremaVerification> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.CopyLocalExtremaListToData(value, deepCopy, "ImageLocalExtremaVerificationArray");
		}
		public static global::Garmetra.Data ToGarmetra(ImageLocalExtremaVerification value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.CopyLocalExtremaToData(value, deepCopy, "ImageLocalExtremaVerification");
		}
		/// <summary>
		/// This list helper takes a plural name instead of a ...ListToData name. The label still
		/// follows the element-name-plus-Array rule, giving "ImageFormatArray".
		/// </summary>
		public static global::Garmetra.Data ToGarmetra(IList<ImageFormat> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.ImageFormatsToData(value, deepCopy, "ImageFormatArray");
		}
		public static global::Garmetra.Data ToGarmetra(ImageFormat value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.ImageFormatToData(value, deepCopy, "ImageFormat");
		}
		/// <summary>
		/// A caller holding only an IEnumerable&lt;Image&gt; matches no overload here, because
		/// IEnumerable&lt;T&gt; does not convert implicitly to IList&lt;T&gt;. Materialize a list
		/// or array first.
		/// </summary>
		public static global::Garmetra.Data ToGarmetra(IList<Image> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.ImagesToData(value, deepCopy, "ImageArray");
		}
		/// <summary>
		/// An Image argument binds here with the label "Image". Any single Image value goes to
		/// ImageToData, whatever the flag.
		/// </summary>
		public static global::Garmetra.Data ToGarmetra(Image value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.ImageToData(value, deepCopy, "Image");
		}
		public static global::Garmetra.Data ToGarmetra(IList<HoughCircle> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.HoughCirclesToData(value, deepCopy, "HoughCircleArray");
		}
		public static global::Garmetra.Data ToGarmetra(HoughCircle value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.HoughCircleToData(value, deepCopy, "HoughCircle");
		}
		public static global::Garmetra.Data ToGarmetra(IList<HistogramExtremum> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			// Whatever the Deserialize prefix on this helper suggests, the flow matches every
			// other overload here: the managed HistogramExtremum list goes in and a
			// global::Garmetra.Data value comes back.
			return Module1.DeserializeHistogramExtremumListToData(value, deepCopy, "HistogramExtremumArray");
		}
		public static global::Garmetra.Data ToGarmetra(HistogramExtremum value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.DeserializeHistogramExtremumToData(value, deepCopy, "HistogramExtremum");
		}
		public static global::Garmetra.Data ToGarmetra(IList<Histogram> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.DeserializeHistogramListToData(value, deepCopy, "HistogramArray");
		}
		public static global::Garmetra.Data ToGarmetra(Histogram value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			// Histogram and Heatmap follow the same Deserialize-named pairing. Each list and each
			// single value has its own helper and label.
			return Module1.DeserializeHistogramToData(value, deepCopy, "Histogram");
		}
		public static global::Garmetra.Data ToGarmetra(IList<Heatmap> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.DeserializeHeatmapListToData(value, deepCopy, "HeatmapArray");
		}
		public static global::Garmetra.Data ToGarmetra(Heatmap value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.DeserializeHeatmapToData(value, deepCopy, "Heatmap");
		}
		public static global::Garmetra.Data ToGarmetra(IList<Hash> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.DeserializeHashListToData(value, deepCopy, "HashArray");
		}
		public static global::Garmetra.Data ToGarmetra(Hash value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			// Hash values take the same path. The label "Hash" is the only thing passed alongside
			// the value and flag.
			return Module1.DeserializeHashToData(value, deepCopy, "Hash");
		}
		public static global::Garmetra.Data ToGarmetra(IList<GrayModel> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			// GrayModel lists reach ModelListToData2, not the ModelListToData used for COMModel
			// lists further down. Each list type keeps its own helper even though the names are
			// close.
			return Module1.ModelListToData2(value, deepCopy, "GrayModelArray");
		}
		public static global::Garmetra.Data ToGarmetra(GrayModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			// GrayModel, EdgeModel and COMModel single values all call a helper named ModelToData.
			// The compiler binds each call by the argument's type. A change to the ModelToData
			// signatures in Module1 therefore touches all three overloads, which differ here only
			// in argument type and label.
			return Module1.ModelToData(value, deepCopy, "GrayModel");
		}
		public static global::Garmetra.Data ToGarmetra(IList<GrayGoldenTemplate> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.TemplateListToData(value, deepCopy, "GrayGoldenTemplateArray");
		}
		public static global::Garmetra.Data ToGarmetra(GrayGoldenTemplate value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			// The label "GrayGoldenTemplate" is the plain type name. The list overload above sends
			// "GrayGoldenTemplateArray" to TemplateListToData.
			return Module1.TemplateToData(value, deepCopy, "GrayGoldenTemplate");
		}
		public static global::Garmetra.Data ToGarmetra(IList<GoProfile> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.ProfileListToData(value, deepCopy, "GoProfileArray");
		}
		public static global::Garmetra.Data ToGarmetra(GoProfile value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.ProfileToData(value, deepCopy, "GoProfile");
		}
		public static global::Garmetra.Data ToGarmetra(IList<GoPointPlot> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			// Only the list helper is shortened to PlotListToData. The single-value helper below
			// keeps the full GoPointPlotToData name. Labels follow the type names either way.
			return Module1.PlotListToData(value, deepCopy, "GoPointPlotArray");
		}
		public static global::Garmetra.Data ToGarmetra(GoPointPlot value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.GoPointPlotToData(value, deepCopy, "GoPointPlot");
		}
		public static global::Garmetra.Data ToGarmetra(IList<GoldenTemplate2Model> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.GoldenTemplate2ModelListToData(value, deepCopy, "GoldenTemplate2ModelArray");
		}
		public static global::Garmetra.Data ToGarmetra(GoldenTemplate2Model value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.GoldenTemplate2ModelToData(value, deepCopy, "GoldenTemplate2Model");
		}
		public static global::Garmetra.Data ToGarmetra(IList<Gap1D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			// Gap1D uses helpers named after the type, so the label and helper name line up
			// directly.
			return Module1.Gap1DListToData(value, deepCopy, "Gap1DArray");
		}
		public static global::Garmetra.Data ToGarmetra(Gap1D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.Gap1DToData(value, deepCopy, "Gap1D");
		}
		public static global::Garmetra.Data ToGarmetra(IList<FeatureClass> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.FeatureClassListToData(value, deepCopy, "FeatureClassArray");
		}
		public static global::Garmetra.Data ToGarmetra(FeatureClass value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.FeatureClassToData(value, deepCopy, "FeatureClass");
		}
		public static global::Garmetra.Data ToGarmetra(IList<Extremum2D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			// From Extremum2D onward, several helpers put ToData first instead of last. The
			// argument shape (value, deepCopy, label) and the return type stay the same.
			return Module1.ToDataExtremum2DList(value, deepCopy, "Extremum2DArray");
		}
		public static global::Garmetra.Data ToGarmetra(Extremum2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.ToDataExtremum2D(value, deepCopy, "Extremum2D");
		}
		public static global::Garmetra.Data ToGarmetra(IList<Extremum1D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.ToDataExtremum1DList(value, deepCopy, "Extremum1DArray");
		}
		public static global::Garmetra.Data ToGarmetra(Extremum1D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.ToDataExtremum1D(value, deepCopy, "Extremum1D");
		}
		public static global::Garmetra.Data ToGarmetra(IList<Ellipse2D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.ToDataEllipse2DList(value, deepCopy, "Ellipse2DArray");
		}
		public static global::Garmetra.Data ToGarmetra(Ellipse2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			// The label "Ellipse2D" is sent for a single ellipse, and "Ellipse2DArray" for a list.
			return Module1.ToDataEllipse2D(value, deepCopy, "Ellipse2D");
		}
		public static global::Garmetra.Data ToGarmetra(IList<EdgeScanParams3D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			// IList<EdgeScanParams3D> goes to ToDataEdgeScanParamsList, while plain EdgeScanParams
			// lists go to ScanParamsListToData just below. The labels "EdgeScanParams3DArray" and
			// "EdgeScanParamsArray" are what tell the two element types apart in the call.
			return Module1.ToDataEdgeScanParamsList(value, deepCopy, "EdgeScanParams3DArray");
		}
		public static global::Garmetra.Data ToGarmetra(EdgeScanParams3D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.ToDataEdgeScanParams3D(value, deepCopy, "EdgeScanParams3D");
		}
		public static global::Garmetra.Data ToGarmetra(IList<EdgeScanParams> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.ScanParamsListToData(value, deepCopy, "EdgeScanParamsArray");
		}
		public static global::Garmetra.Data ToGarmetra(EdgeScanParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.ScanParamsToData(value, deepCopy, "EdgeScanParams");
		}
		public static global::Garmetra.Data ToGarmetra(IList<EdgeModel2> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			// EdgeModel2 has its own list and single helpers (Models2ToData, Model2ToData), kept
			// separate from the EdgeModel helpers that follow.
			return Module1.Models2ToData(value, deepCopy, "EdgeModel2Array");
		}
		public static global::Garmetra.Data ToGarmetra(EdgeModel2 value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.Model2ToData(value, deepCopy, "EdgeModel2");
		}
		public static global::Garmetra.Data ToGarmetra(IList<EdgeModel> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.ModelsToData(value, deepCopy, "EdgeModelArray");
		}
		public static global::Garmetra.Data ToGarmetra(EdgeModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			// The single EdgeModel call shares the ModelToData name noted above and is labelled
			// "EdgeModel". Only the argument type and label separate it from the GrayModel and
			// COMModel calls.
			return Module1.ModelToData(value, deepCopy, "EdgeModel");
		}
		public static global::Garmetra.Data ToGarmetra(IList<EdgeGoldenTemplate> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			// Helpers from here on are named Serialize... yet receive the same three arguments and
			// hand back a value returned as global::Garmetra.Data, just like the ...ToData
			// helpers. The naming differs, but the call contract seen from this class does not.
			return Module1.SerializeEdgeGoldenTemplateList(value, deepCopy, "EdgeGoldenTemplateArray");
		}
		public static global::Garmetra.Data ToGarmetra(EdgeGoldenTemplate value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.SerializeEdgeGoldenTemplate(value, deepCopy, "EdgeGoldenTemplate");
		}
		public static global::Garmetra.Data ToGarmetra(IList<Edge1D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.SerializeEdge1DList(value, deepCopy, "Edge1DArray");
		}
		public static global::Garmetra.Data ToGarmetra(Edge1D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.SerializeEdge1D(value, deepCopy, "Edge1D");
		}
		public static global::Garmetra.Data ToGarmetra(IList<DynamicThresholdParams> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.SerializeDynamicThresholdParamsList(value, deepCopy, "DynamicThresholdParamsArray");
		}
		public static global::Garmetra.Data ToGarmetra(DynamicThresholdParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			// DynamicThresholdParams single values are labelled "DynamicThresholdParams". Lists of
			// them are labelled with the Array suffix one overload above.
			return Module1.SerializeDynamicThresholdParams(value, deepCopy, "DynamicThresholdParams");
		}
		public static global::Garmetra.Data ToGarmetra(IList<DrawingStyle> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.SerializeDrawingStyleList(value, deepCopy, "DrawingStyleArray");
		}
		public static global::Garmetra.Data ToGarmetra(DrawingStyle value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.SerializeDrawingStyle(value, deepCopy, "DrawingStyle");
		}
		public static global::Garmetra.Data ToGarmetra(IList<DetectFeaturesModelId> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			// DetectFeaturesModelId and the two DetectAnomalies model id types each use a
			// plural-named list helper and a singular one. For example,
			// IList<DetectAnomalies2ModelId> is labelled "DetectAnomalies2ModelIdArray".
			return Module1.DetectFeaturesModelIdsToData(value, deepCopy, "DetectFeaturesModelIdArray");
		}
		public static global::Garmetra.Data ToGarmetra(DetectFeaturesModelId value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.DetectFeaturesModelIdToData(value, deepCopy, "DetectFeaturesModelId");
		}
		public static global::Garmetra.Data ToGarmetra(IList<DetectAnomalies2ModelId> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.DetectAnomalies2ModelIdsToData(value, deepCopy, "DetectAnomalies2ModelIdArray");
		}
		public static global::Garmetra.Data ToGarmetra(DetectAnomalies2ModelId value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.DetectAnomalies2ModelIdToData(value, deepCopy, "DetectAnomalies2ModelId");
		}
		public static global::Garmetra.Data ToGarmetra(IList<DetectAnomalies1ModelId> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.DetectAnomalies1ModelIdsToData(value, deepCopy, "DetectAnomalies1ModelIdArray");
		}
		public static global::Garmetra.Data ToGarmetra(DetectAnomalies1ModelId value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.DetectAnomalies1ModelIdToData(value, deepCopy, "DetectAnomalies1ModelId");
		}
		public static global::Garmetra.Data ToGarmetra(IList<DataMatrixDetectionParams> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			// DataMatrixDetectionParams lists go to ParamsListToData, while single values go to
			// ConvertDetectionParamsToData. The pairing of type and helper is fixed only by these
			// lines, so moving a type to another helper means editing both of its overloads.
			return Module1.ParamsListToData(value, deepCopy, "DataMatrixDetectionParamsArray");
		}
		public static global::Garmetra.Data ToGarmetra(DataMatrixDetectionParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.ConvertDetectionParamsToData(value, deepCopy, "DataMatrixDetectionParams");
		}
		public static global::Garmetra.Data ToGarmetra(IList<DataMatrixCodeParams> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.ConvertMatrixCodeParamsListToData(value, deepCopy, "DataMatrixCodeParamsArray");
		}
		public static global::Garmetra.Data ToGarmetra(DataMatrixCodeParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			// The Convert... prefix starts here for the DataMatrix family. Only the helper names
			// change; the pattern stays the same.
			return Module1.ConvertMatrixCodeParamsToData(value, deepCopy, "DataMatrixCodeParams");
		}
		public static global::Garmetra.Data ToGarmetra(IList<DataMatrix> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.ConvertMatrixListToData(value, deepCopy, "DataMatrixArray");
		}
		public static global::Garmetra.Data ToGarmetra(DataMatrix value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.ConvertMatrixToData(value, deepCopy, "DataMatrix");
		}
		public static global::Garmetra.Data ToGarmetra(IList<DataCode> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.ConvertCodeListToData(value, deepCopy, "DataCodeArray");
		}
		public static global::Garmetra.Data ToGarmetra(DataCode value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			// A single DataCode is labelled "DataCode". A list of them goes to
			// ConvertCodeListToData labelled "DataCodeArray".
			return Module1.ConvertCodeToData(value, deepCopy, "DataCode");
		}
		public static global::Garmetra.Data ToGarmetra(IList<CoordinateSystem2D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.CoordinateSystemListToData(value, deepCopy, "CoordinateSystem2DArray");
		}
		public static global::Garmetra.Data ToGarmetra(CoordinateSystem2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			// CoordinateSystem2D values keep the "2D" in their labels but not in their helper
			// names.
			return Module1.CoordinateSystemToData(value, deepCopy, "CoordinateSystem2D");
		}
		public static global::Garmetra.Data ToGarmetra(IList<ConfusionTable> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.ConfusionTableListToData(value, deepCopy, "ConfusionTableArray");
		}
		public static global::Garmetra.Data ToGarmetra(ConfusionTable value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.ConfusionTableToData(value, deepCopy, "ConfusionTable");
		}
		public static global::Garmetra.Data ToGarmetra(IList<COMModelFull> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.FullModelListToData(value, deepCopy, "COMModelFullArray");
		}
		/// <summary>
		/// COMModelFull uses FullModel... helpers, separate from the Model... helpers of COMModel
		/// below. The labels "COMModelFull" and "COMModel" mark the two types.
		/// </summary>
		public static global::Garmetra.Data ToGarmetra(COMModelFull value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.FullModelToData(value, deepCopy, "COMModelFull");
		}
		public static global::Garmetra.Data ToGarmetra(IList<COMModel> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.ModelListToData(value, deepCopy, "COMModelArray");
		}
		public static global::Garmetra.Data ToGarmetra(COMModel value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			// COMModel single values are the third type sent to ModelToData, labelled "COMModel".
			return Module1.ModelToData(value, deepCopy, "COMModel");
		}
		public static global::Garmetra.Data ToGarmetra(IList<ColorThresholdParams> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.ConvertColorThresholdParamsListToData(value, deepCopy, "ColorThresholdParamsArray");
		}
		public static global::Garmetra.Data ToGarmetra(ColorThresholdParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.ConvertColorThresholdParamsToData(value, deepCopy, "ColorThresholdParams");
		}
		public static global::Garmetra.Data ToGarmetra(IList<ClassifyObjectModelId> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.ConvertClassifyObjectModelIdListToData(value, deepCopy, "ClassifyObjectModelIdArray");
		}
		public static global::Garmetra.Data ToGarmetra(ClassifyObjectModelId value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			// ClassifyObjectModelId values go to helpers whose names repeat the full type name, as
			// with most of the Convert... family here.
			return Module1.ConvertClassifyObjectModelIdToData(value, deepCopy, "ClassifyObjectModelId");
		}
		public static global::Garmetra.Data ToGarmetra(IList<ClassifiedRectangle> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.ConvertClassifiedRectangleListToData(value, deepCopy, "ClassifiedRectangleArray");
		}
		public static global::Garmetra.Data ToGarmetra(ClassifiedRectangle value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.ConvertClassifiedRectangleToData(value, deepCopy, "ClassifiedRectangle");
		}
		public static global::Garmetra.Data ToGarmetra(IList<ClassConfidence> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.ConvertClassConfidenceListToData(value, deepCopy, "ClassConfidenceArray");
		}
		public static global::Garmetra.Data ToGarmetra(ClassConfidence value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			// ClassConfidence follows the same pairing: the list is labelled with the Array suffix
			// and the single value with the bare type name.
			return Module1.ConvertClassConfidenceToData(value, deepCopy, "ClassConfidence");
		}
		public static global::Garmetra.Data ToGarmetra(IList<CircleFittingField> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.ConvertCircleFittingFieldListToData(value, deepCopy, "CircleFittingFieldArray");
		}
		public static global::Garmetra.Data ToGarmetra(CircleFittingField value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.ConvertCircleFittingFieldToData(value, deepCopy, "CircleFittingField");
		}
		public static global::Garmetra.Data ToGarmetra(IList<Circle3D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.ConvertCircle3DListToData(value, deepCopy, "Circle3DArray");
		}
		public static global::Garmetra.Data ToGarmetra(Circle3D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			// Circle3D and Circle2D each have distinct helpers and labels. A value typed as
			// Circle2D can never reach the Circle3D helper through these overloads.
			return Module1.ConvertCircle3DToData(value, deepCopy, "Circle3D");
		}
		public static global::Garmetra.Data ToGarmetra(IList<Circle2D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.ConvertCircle2DListToData(value, deepCopy, "Circle2DArray");
		}
		public static global::Garmetra.Data ToGarmetra(Circle2D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.ConvertCircle2DToData(value, deepCopy, "Circle2D");
		}
		public static global::Garmetra.Data ToGarmetra(IList<CharacterSample> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.CharacterSampleListToData(value, deepCopy, "CharacterSampleArray");
		}
		public static global::Garmetra.Data ToGarmetra(CharacterSample value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			// CharacterSample single values are labelled "CharacterSample". The CharacterFeatures
			// pair below uses its own helpers.
			return Module1.CharacterSampleToData(value, deepCopy, "CharacterSample");
		}
		public static global::Garmetra.Data ToGarmetra(IList<CharacterFeatures> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.CharacterFeaturesListToData(value, deepCopy, "CharacterFeaturesArray");
		}
		public static global::Garmetra.Data ToGarmetra(CharacterFeatures value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.CharacterFeaturesToData(value, deepCopy, "CharacterFeatures");
		}
		public static global::Garmetra.Data ToGarmetra(IList<ByteBuffer> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.ByteBufferListToData(value, deepCopy, "ByteBufferArray");
		}
		public static global::Garmetra.Data ToGarmetra(ByteBuffer value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			// A ByteBuffer goes through the same path as any other type. This class does not
			// inspect the buffer's size or contents, so an empty buffer is passed on unchanged.
			return Module1.ByteBufferToData(value, deepCopy, "ByteBuffer");
		}
		public static global::Garmetra.Data ToGarmetra(IList<Box3D> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.Box3DListToData(value, deepCopy, "Box3DArray");
		}
		public static global::Garmetra.Data ToGarmetra(Box3D value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.Box3DToData(value, deepCopy, "Box3D");
		}
		public static global::Garmetra.Data ToGarmetra(IList<Box> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			// Box and Box3D map to distinct helpers and labels ("BoxArray" versus "Box3DArray").
			// The static type chosen at the call site decides which label is sent.
			return Module1.BoxListToData(value, deepCopy, "BoxArray");
		}
		public static global::Garmetra.Data ToGarmetra(Box value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.BoxToData(value, deepCopy, "Box");
		}
		public static global::Garmetra.Data ToGarmetra(IList<BlobSplittingParams> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			return Module1.BlobParamsListToData(value, deepCopy, "BlobSplittingParamsArray");
		}
		public static global::Garmetra.Data ToGarmetra(BlobSplittingParams value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			// BlobSplittingParams single values use BlobParamsToData and lists use
			// BlobParamsListToData, labelled by the full type name.
			return Module1.BlobParamsToData(value, deepCopy, "BlobSplittingParams");
		}
		public static global::Garmetra.Data ToGarmetra(IList<BarcodeGradingDiagnostic> value, [MarshalAs(UnmanagedType.U1)] bool deepCopy) {
			// BarcodeGradingDiagnostic has only this list overload; no single-value overload is
			// declared for it in this class. A lone diagnostic can be passed wrapped in a
			// one-element array, which converts to IList<BarcodeGradingDiagnostic> and is labelled
			// "BarcodeGradingDiagnosticArray".
			return Module1.DiagnosticListToData(value, deepCopy, "BarcodeGradingDiagnosticArray");
		}
	}
}
