using System;
using Garmetra;
using System.Collections.Generic;

namespace BravaRex.Garmetra
{
    /// <summary>
    /// Static entry points that map each vision type, and an IList of it, to bytes through Module1.
    /// Every method passes a label: the type's own name for a single value, or the name plus
    /// "Array" for a list. Keep that pairing when adding a type, because the label is the only
    /// thing that tells the formats apart at this level. deepCopy is always forwarded unchanged and
    /// is never interpreted here.
    /// </summary>
    public partial class Convert
    {
        //------------------------------------------------------
        // Conversion functions
        //------------------------------------------------------
        #region Conversion functions
        
        #region HashArray
        /// <summary>
        /// Converts HashArray to a byte array
        /// </summary>
        public static byte[] ToBytes(IList<Hash> value, bool deepCopy)
        {
            // The label "HashArray" marks the list form. The single-value overload below uses
            // "Hash", and the two labels must stay distinct.
            return Module1.SerializeHashListToBytes(value, deepCopy, "HashArray");
        }

        /// <summary>
        /// Converts Hash to a byte array
        /// </summary>
        public static byte[] ToBytes(Hash value, bool deepCopy)
        {
            return Module1.SerializeHashToBytes(value, deepCopy, "Hash");
        }
        #endregion // HashArray

        #region GrayModelArray
        /// <summary>
        /// Converts GrayModelArray to a byte array
        /// </summary>
        public static byte[] ToBytes(IList<GrayModel> value, bool deepCopy)
        {
            // The helper name ends in 2. The COMModel list calls ModelListToBytes without the
            // suffix, so the two must not be swapped.
            return Module1.ModelListToBytes2(value, deepCopy, "GrayModelArray");
        }

        /// <summary>
        /// Converts GrayModel to a byte array
        /// </summary>
        public static byte[] ToBytes(GrayModel value, bool deepCopy)
        {
            // ModelToBytes is also used for COMModel. The static type of the argument selects the
            // overload, so casting a value to a different type sends it down a different path.
            return Module1.ModelToBytes(value, deepCopy, "GrayModel");
        }
        #endregion // GrayModelArray

        #region GrayGoldenTemplateArray
        /// <summary>
        /// Converts GrayGoldenTemplateArray to a byte array
        /// </summary>
        public static byte[] ToBytes(IList<GrayGoldenTemplate> value, bool deepCopy)
        {
            // Template helpers serve GrayGoldenTemplate. EdgeGoldenTemplate uses
            // SerializeTemplates instead.
            return Module1.TemplateListToBytes(value, deepCopy, "GrayGoldenTemplateArray");
        }

        /// <summary>
        /// Converts GrayGoldenTemplate to a byte array
        /// </summary>
        public static byte[] ToBytes(GrayGoldenTemplate value, bool deepCopy)
        {
            return Module1.TemplateToBytes(value, deepCopy, "GrayGoldenTemplate");
        }
        #endregion // GrayGoldenTemplateArray

        #region GoProfileArray
        /// <summary>
        /// Converts GoProfileArray to a byte array
        /// </summary>
        public static byte[] ToBytes(IList<GoProfile> value, bool deepCopy)
        {
            return Module1.ProfileListToBytes(value, deepCopy, "GoProfileArray");
        }

        /// <summary>
        /// Converts GoProfile to a byte array
        /// </summary>
        public static byte[] ToBytes(GoProfile value, bool deepCopy)
        {
            return Module1.ProfileToBytes(value, deepCopy, "GoProfile");
        }
        #endregion // GoProfileArray

        #region GoPointPlotArray
        /// <summary>
        /// Converts GoPointPlotArray to a byte array
        /// </summary>
        public static byte[] ToBytes(IList<GoPointPlot> value, bool deepCopy)
        {
            return Module1.PlotListToBytes(value, deepCopy, "GoPointPlotArray");
        }

        /// <summary>
        /// Converts GoPointPlot to a byte array
        /// </summary>
        public static byte[] ToBytes(GoPointPlot value, bool deepCopy)
        {
            return Module1.PlotToBytes(value, deepCopy, "GoPointPlot");
        }
        #endregion // GoPointPlotArray

        #region GoldenTemplate2ModelArray
        /// <summary>
        /// Converts GoldenTemplate2ModelArray to a byte array
        /// </summary>
        public static byte[] ToBytes(IList<GoldenTemplate2Model> value, bool deepCopy)
        {
            return Module1.GoldenTemplate2ModelListToBytes(value, deepCopy, "GoldenTemplate2ModelArray");
        }

        /// <summary>
        /// Converts GoldenTemplate2Model to a byte array
        /// </summary>
        public static byte[] ToBytes(GoldenTemplate2Model value, bool deepCopy)
        {
            return Module1.GoldenTemplate2ModelToBytes(value, deepCopy, "GoldenTemplate2Model");
        }
        #endregion // GoldenTemplate2ModelArray

        #region Gap1DArray
        /// <summary>
        /// Converts Gap1DArray to a byte array
        /// </summary>
        public static byte[] ToBytes(IList<Gap1D> value, bool deepCopy)
        {
            return Module1.Gap1DListToBytes(value, deepCopy, "Gap1DArray");
        }

        /// <summary>
        /// Converts Gap1D to a byte array
        /// </summary>
        public static byte[] ToBytes(Gap1D value, bool deepCopy)
        {
            return Module1.Gap1DToBytes(value, deepCopy, "Gap1D");
        }
        #endregion // Gap1DArray

        #region FeatureClassArray
        /// <summary>
        /// Converts FeatureClassArray to a byte array
        /// </summary>
        public static byte[] ToBytes(IList<FeatureClass> value, bool deepCopy)
        {
            return Module1.FeatureClassListToBytes(value, deepCopy, "FeatureClassArray");
        }

        /// <summary>
        /// Converts FeatureClass to a byte array
        /// </summary>
        public static byte[] ToBytes(FeatureClass value, bool deepCopy)
        {
            return Module1.FeatureClassToBytes(value, deepCopy, "FeatureClass");
        }
        #endregion // FeatureClassArray

        #region Extremum2DArray
        /// <summary>
        /// Converts Extremum2DArray to a byte array
        /// </summary>
        public static byte[] ToBytes(IList<Extremum2D> value, bool deepCopy)
        {
            // For the Extremum, Ellipse and EdgeScan types the ToBytes prefix sits in the helper
            // name rather than the suffix. The label still follows the type name plus "Array"
            // rule.
            return Module1.ToBytesExtremum2DList(value, deepCopy, "Extremum2DArray");
        }

        /// <summary>
        /// Converts Extremum2D to a byte array
        /// </summary>
        public static byte[] ToBytes(Extremum2D value, bool deepCopy)
        {
            return Module1.ToBytesExtremum2D(value, deepCopy, "Extremum2D");
        }
        #endregion // Extremum2DArray

        #region Extremum1DArray
        /// <summary>
        /// Converts Extremum1DArray to a byte array
        /// </summary>
        public static byte[] ToBytes(IList<Extremum1D> value, bool deepCopy)
        {
            return Module1.ToBytesExtremum1DList(value, deepCopy, "Extremum1DArray");
        }

        /// <summary>
        /// Converts Extremum1D to a byte array
        /// </summary>
        public static byte[] ToBytes(Extremum1D value, bool deepCopy)
        {
            return Module1.ToBytesExtremum1D(value, deepCopy, "Extremum1D");
        }
        #endregion // Extremum1DArray

        #region Ellipse2DArray
        /// <summary>
        /// Converts Ellipse2DArray to a byte array
        /// </summary>
        public static byte[] ToBytes(IList<Ellipse2D> value, bool deepCopy)
        {
            return Module1.ToBytesEllipse2DList(value, deepCopy, "Ellipse2DArray");
        }

        /// <summary>
        /// Converts Ellipse2D to a byte array
        /// </summary>
        public static byte[] ToBytes(Ellipse2D value, bool deepCopy)
        {
            return Module1.ToBytesEllipse2D(value, deepCopy, "Ellipse2D");
        }
        #endregion // Ellipse2DArray

        #region EdgeScanParams3DArray
        /// <summary>
        /// Converts EdgeScanParams3DArray to a byte array
        /// </summary>
        public static byte[] ToBytes(IList<EdgeScanParams3D> value, bool deepCopy)
        {
            // The helper name has no 3D in it, so the type is told apart only by the
            // "EdgeScanParams3DArray" label and the element type.
            return Module1.ToBytesEdgeScanParamsList(value, deepCopy, "EdgeScanParams3DArray");
        }

        /// <summary>
        /// Converts EdgeScanParams3D to a byte array
        /// </summary>
        public static byte[] ToBytes(EdgeScanParams3D value, bool deepCopy)
        {
            return Module1.ToBytesEdgeScanParams3D(value, deepCopy, "EdgeScanParams3D");
        }
        #endregion // EdgeScanParams3DArray

        #region EdgeScanParamsArray
        /// <summary>
        /// Converts EdgeScanParamsArray to a byte array
        /// </summary>
        public static byte[] ToBytes(IList<EdgeScanParams> value, bool deepCopy)
        {
            // SerializeScanParamsList2 handles EdgeScanParams lists. The 3D variant above uses
            // ToBytesEdgeScanParamsList, so the two families must not be mixed.
            return Module1.SerializeScanParamsList2(value, deepCopy, "EdgeScanParamsArray");
        }

        /// <summary>
        /// Converts EdgeScanParams to a byte array
        /// </summary>
        public static byte[] ToBytes(EdgeScanParams value, bool deepCopy)
        {
            return Module1.SerializeScanParams(value, deepCopy, "EdgeScanParams");
        }
        #endregion // EdgeScanParamsArray

        #region EdgeModel2Array
        /// <summary>
        /// Converts EdgeModel2Array to a byte array
        /// </summary>
        public static byte[] ToBytes(IList<EdgeModel2> value, bool deepCopy)
        {
            // The EdgeModel2 helpers are SerializeModels2 and SerializeModel2, separate from the
            // EdgeModel ones below.
            return Module1.SerializeModels2(value, deepCopy, "EdgeModel2Array");
        }

        /// <summary>
        /// Converts EdgeModel2 to a byte array
        /// </summary>
        public static byte[] ToBytes(EdgeModel2 value, bool deepCopy)
        {
            return Module1.SerializeModel2(value, deepCopy, "EdgeModel2");
        }
        #endregion // EdgeModel2Array

        #region EdgeModelArray
        /// <summary>
        /// Converts EdgeModelArray to a byte array
        /// </summary>
        public static byte[] ToBytes(IList<EdgeModel> value, bool deepCopy)
        {
            // The plain EdgeModel pair uses SerializeModels and SerializeModel, which differ from
            // the EdgeModel2 helpers only by the suffix.
            return Module1.SerializeModels(value, deepCopy, "EdgeModelArray");
        }

        /// <summary>
        /// Converts EdgeModel to a byte array
        /// </summary>
        public static byte[] ToBytes(EdgeModel value, bool deepCopy)
        {
            return Module1.SerializeModel(value, deepCopy, "EdgeModel");
        }
        #endregion // EdgeModelArray

        #region EdgeGoldenTemplateArray
        /// <summary>
        /// Converts EdgeGoldenTemplateArray to a byte array
        /// </summary>
        public static byte[] ToBytes(IList<EdgeGoldenTemplate> value, bool deepCopy)
        {
            // EdgeGoldenTemplate uses the Serialize naming, unlike the GrayGoldenTemplate
            // TemplateListToBytes helper.
            return Module1.SerializeTemplates(value, deepCopy, "EdgeGoldenTemplateArray");
        }

        /// <summary>
        /// Converts EdgeGoldenTemplate to a byte array
        /// </summary>
        public static byte[] ToBytes(EdgeGoldenTemplate value, bool deepCopy)
        {
            return Module1.SerializeTemplate(value, deepCopy, "EdgeGoldenTemplate");
        }
        #endregion // EdgeGoldenTemplateArray

        #region Edge1DArray
        /// <summary>
        /// Converts Edge1DArray to a byte array
        /// </summary>
        public static byte[] ToBytes(IList<Edge1D> value, bool deepCopy)
        {
            // The Export helpers serve the Edge1D, DynamicThresholdParams and DrawingStyle
            // families.
            return Module1.ExportEdge1DList(value, deepCopy, "Edge1DArray");
        }

        /// <summary>
        /// Converts Edge1D to a byte array
        /// </summary>
        public static byte[] ToBytes(Edge1D value, bool deepCopy)
        {
            return Module1.ExportEdge1D(value, deepCopy, "Edge1D");
        }
        #endregion // Edge1DArray

        #region DynamicThresholdParamsArray
        /// <summary>
        /// Converts DynamicThresholdParamsArray to a byte array
        /// </summary>
        public static byte[] ToBytes(IList<DynamicThresholdParams> value, bool deepCopy)
        {
            return Module1.ExportDynamicThresholdParamsList(value, deepCopy, "DynamicThresholdParamsArray");
        }

        /// <summary>
        /// Converts DynamicThresholdParams to a byte array
        /// </summary>
        public static byte[] ToBytes(DynamicThresholdParams value, bool deepCopy)
        {
            return Module1.ExportDynamicThresholdParams(value, deepCopy, "DynamicThresholdParams");
        }
        #endregion // DynamicThresholdParamsArray

        #region DrawingStyleArray
        /// <summary>
        /// Converts DrawingStyleArray to a byte array
        /// </summary>
        public static byte[] ToBytes(IList<DrawingStyle> value, bool deepCopy)
        {
            return Module1.ExportDrawingStyleList(value, deepCopy, "DrawingStyleArray");
        }

        /// <summary>
        /// Converts DrawingStyle to a byte array
        /// </summary>
        public static byte[] ToBytes(DrawingStyle value, bool deepCopy)
        {
            return Module1.ExportDrawingStyle(value, deepCopy, "DrawingStyle");
        }
        #endregion // DrawingStyleArray

        #region DetectFeaturesModelIdArray
        /// <summary>
        /// Converts DetectFeaturesModelIdArray to a byte array
        /// </summary>
        public static byte[] ToBytes(IList<DetectFeaturesModelId> value, bool deepCopy)
        {
            // The plural helper name marks the list form, and the singular name marks the single
            // value.
            return Module1.DetectFeaturesModelIdsToBytes(value, deepCopy, "DetectFeaturesModelIdArray");
        }

        /// <summary>
        /// Converts DetectFeaturesModelId to a byte array
        /// </summary>
        public static byte[] ToBytes(DetectFeaturesModelId value, bool deepCopy)
        {
            return Module1.DetectFeaturesModelIdToBytes(value, deepCopy, "DetectFeaturesModelId");
        }
        #endregion // DetectFeaturesModelIdArray

        #region DetectAnomalies2ModelIdArray
        /// <summary>
        /// Converts DetectAnomalies2ModelIdArray to a byte array
        /// </summary>
        public static byte[] ToBytes(IList<DetectAnomalies2ModelId> value, bool deepCopy)
        {
            // Follows the same plural and singular naming as the other model id pairs. The 2 in
            // the name belongs to the type, not to a helper version.
            return Module1.DetectAnomalies2ModelIdsToBytes(value, deepCopy, "DetectAnomalies2ModelIdArray");
        }

        /// <summary>
        /// Converts DetectAnomalies2ModelId to a byte array
        /// </summary>
        public static byte[] ToBytes(DetectAnomalies2ModelId value, bool deepCopy)
        {
            return Module1.DetectAnomalies2ModelIdToBytes(value, deepCopy, "DetectAnomalies2ModelId");
        }
        #endregion // DetectAnomalies2ModelIdArray

        #region DetectAnomalies1ModelIdArray
        /// <summary>
        /// Converts DetectAnomalies1ModelIdArray to a byte array
        /// </summary>
        public static byte[] ToBytes(IList<DetectAnomalies1ModelId> value, bool deepCopy)
        {
            // This is the DetectAnomalies1 pair. It is kept separate from DetectAnomalies2 by type
            // and label.
            return Module1.DetectAnomalies1ModelIdsToBytes(value, deepCopy, "DetectAnomalies1ModelIdArray");
        }

        /// <summary>
        /// Converts DetectAnomalies1ModelId to a byte array
        /// </summary>
        public static byte[] ToBytes(DetectAnomalies1ModelId value, bool deepCopy)
        {
            return Module1.DetectAnomalies1ModelIdToBytes(value, deepCopy, "DetectAnomalies1ModelId");
        }
        #endregion // DetectAnomalies1ModelIdArray

        #region DataMatrixDetectionParamsArray
        /// <summary>
        /// Converts DataMatrixDetectionParamsArray to a byte array
        /// </summary>
        public static byte[] ToBytes(IList<DataMatrixDetectionParams> value, bool deepCopy)
        {
            // ParamsListToBytes and ParamsToBytes have generic names. The element type and the
            // "DataMatrixDetectionParams" labels fix which format is produced.
            return Module1.ParamsListToBytes(value, deepCopy, "DataMatrixDetectionParamsArray");
        }

        /// <summary>
        /// Converts DataMatrixDetectionParams to a byte array
        /// </summary>
        public static byte[] ToBytes(DataMatrixDetectionParams value, bool deepCopy)
        {
            return Module1.ParamsToBytes(value, deepCopy, "DataMatrixDetectionParams");
        }
        #endregion // DataMatrixDetectionParamsArray

        #region DataMatrixCodeParamsArray
        /// <summary>
        /// Converts DataMatrixCodeParamsArray to a byte array
        /// </summary>
        public static byte[] ToBytes(IList<DataMatrixCodeParams> value, bool deepCopy)
        {
            // The code params pair uses the ConvertMatrixCodeParams helpers, not the ConvertMatrix
            // helpers used for DataMatrix itself.
            return Module1.ConvertMatrixCodeParamsListToBytes(value, deepCopy, "DataMatrixCodeParamsArray");
        }

        /// <summary>
        /// Converts DataMatrixCodeParams to a byte array
        /// </summary>
        public static byte[] ToBytes(DataMatrixCodeParams value, bool deepCopy)
        {
            return Module1.ConvertMatrixCodeParamsToBytes(value, deepCopy, "DataMatrixCodeParams");
        }
        #endregion // DataMatrixCodeParamsArray

        #region DataMatrixArray
        /// <summary>
        /// Converts DataMatrixArray to a byte array
        /// </summary>
        public static byte[] ToBytes(IList<DataMatrix> value, bool deepCopy)
        {
            // The DataMatrix list helper. It is kept apart from the ConvertCode helpers used for
            // DataCode below.
            return Module1.ConvertMatrixListToBytes(value, deepCopy, "DataMatrixArray");
        }

        /// <summary>
        /// Converts DataMatrix to a byte array
        /// </summary>
        public static byte[] ToBytes(DataMatrix value, bool deepCopy)
        {
            return Module1.ConvertMatrixToBytes(value, deepCopy, "DataMatrix");
        }
        #endregion // DataMatrixArray

        #region DataCodeArray
        /// <summary>
        /// Converts DataCodeArray to a byte array
        /// </summary>
        public static byte[] ToBytes(IList<DataCode> value, bool deepCopy)
        {
            // DataCode uses the ConvertCode helpers, whose names are close to the DataMatrix ones.
            return Module1.ConvertCodeListToBytes(value, deepCopy, "DataCodeArray");
        }

        /// <summary>
        /// Converts DataCode to a byte array
        /// </summary>
        public static byte[] ToBytes(DataCode value, bool deepCopy)
        {
            return Module1.ConvertCodeToBytes(value, deepCopy, "DataCode");
        }
        #endregion // DataCodeArray

        #region CoordinateSystem2DArray
        /// <summary>
        /// Converts CoordinateSystem2DArray to a byte array
        /// </summary>
        public static byte[] ToBytes(IList<CoordinateSystem2D> value, bool deepCopy)
        {
            return Module1.CoordinateSystemListToBytes(value, deepCopy, "CoordinateSystem2DArray");
        }

        /// <summary>
        /// Converts CoordinateSystem2D to a byte array
        /// </summary>
        public static byte[] ToBytes(CoordinateSystem2D value, bool deepCopy)
        {
            return Module1.CoordinateSystemToBytes(value, deepCopy, "CoordinateSystem2D");
        }
        #endregion // CoordinateSystem2DArray

        #region ConfusionTableArray
        /// <summary>
        /// Converts ConfusionTableArray to a byte array
        /// </summary>
        public static byte[] ToBytes(IList<ConfusionTable> value, bool deepCopy)
        {
            return Module1.ConfusionTableListToBytes(value, deepCopy, "ConfusionTableArray");
        }

        /// <summary>
        /// Converts ConfusionTable to a byte array
        /// </summary>
        public static byte[] ToBytes(ConfusionTable value, bool deepCopy)
        {
            return Module1.ConfusionTableToBytes(value, deepCopy, "ConfusionTable");
        }
        #endregion // ConfusionTableArray

        #region COMModelFullArray
        /// <summary>
        /// Converts COMModelFullArray to a byte array
        /// </summary>
        public static byte[] ToBytes(IList<COMModelFull> value, bool deepCopy)
        {
            // The Full variant has its own helpers and labels. Do not route it through the plain
            // COMModel ones.
            return Module1.FullModelListToBytes(value, deepCopy, "COMModelFullArray");
        }

        /// <summary>
        /// Converts COMModelFull to a byte array
        /// </summary>
        public static byte[] ToBytes(COMModelFull value, bool deepCopy)
        {
            return Module1.FullModelToBytes(value, deepCopy, "COMModelFull");
        }
        #endregion // COMModelFullArray

        #region COMModelArray
        /// <summary>
        /// Converts COMModelArray to a byte array
        /// </summary>
        public static byte[] ToBytes(IList<COMModel> value, bool deepCopy)
        {
            // Uses ModelListToBytes, while GrayModel lists use ModelListToBytes2. Keep each list
            // type paired with its own helper.
            return Module1.ModelListToBytes(value, deepCopy, "COMModelArray");
        }

        /// <summary>
        /// Converts COMModel to a byte array
        /// </summary>
        public static byte[] ToBytes(COMModel value, bool deepCopy)
        {
            // This call shares the name ModelToBytes with the GrayModel overload and relies on
            // overload resolution by argument type. The "COMModel" label tells the two outputs
            // apart.
            return Module1.ModelToBytes(value, deepCopy, "COMModel");
        }
        #endregion // COMModelArray

        #region ColorThresholdParamsArray
        /// <summary>
        /// Converts ColorThresholdParamsArray to a byte array
        /// </summary>
        public static byte[] ToBytes(IList<ColorThresholdParams> value, bool deepCopy)
        {
            return Module1.SerializeColorThresholdParamsList(value, deepCopy, "ColorThresholdParamsArray");
        }

        /// <summary>
        /// Converts ColorThresholdParams to a byte array
        /// </summary>
        public static byte[] ToBytes(ColorThresholdParams value, bool deepCopy)
        {
            return Module1.SerializeColorThresholdParams(value, deepCopy, "ColorThresholdParams");
        }
        #endregion // ColorThresholdParamsArray

        #region ClassifyObjectModelIdArray
        /// <summary>
        /// Converts ClassifyObjectModelIdArray to a byte array
        /// </summary>
        public static byte[] ToBytes(IList<ClassifyObjectModelId> value, bool deepCopy)
        {
            return Module1.SerializeClassifyObjectModelIdList(value, deepCopy, "ClassifyObjectModelIdArray");
        }

        /// <summary>
        /// Converts ClassifyObjectModelId to a byte array
        /// </summary>
        public static byte[] ToBytes(ClassifyObjectModelId value, bool deepCopy)
        {
            return Module1.SerializeClassifyObjectModelId(value, deepCopy, "ClassifyObjectModelId");
        }
        #endregion // ClassifyObjectModelIdArray

        #region ClassifiedRectangleArray
        /// <summary>
        /// Converts ClassifiedRectangleArray to a byte array
        /// </summary>
        public static byte[] ToBytes(IList<ClassifiedRectangle> value, bool deepCopy)
        {
            return Module1.SerializeClassifiedRectangleList(value, deepCopy, "ClassifiedRectangleArray");
        }

        /// <summary>
        /// Converts ClassifiedRectangle to a byte array
        /// </summary>
        public static byte[] ToBytes(ClassifiedRectangle value, bool deepCopy)
        {
            return Module1.SerializeClassifiedRectangle(value, deepCopy, "ClassifiedRectangle");
        }
        #endregion // ClassifiedRectangleArray

        #region ClassConfidenceArray
        /// <summary>
        /// Converts ClassConfidenceArray to a byte array
        /// </summary>
        public static byte[] ToBytes(IList<ClassConfidence> value, bool deepCopy)
        {
            return Module1.SerializeClassConfidenceList(value, deepCopy, "ClassConfidenceArray");
        }

        /// <summary>
        /// Converts ClassConfidence to a byte array
        /// </summary>
        public static byte[] ToBytes(ClassConfidence value, bool deepCopy)
        {
            return Module1.SerializeClassConfidence(value, deepCopy, "ClassConfidence");
        }
        #endregion // ClassConfidenceArray

        #region CircleFittingFieldArray
        /// <summary>
        /// Converts CircleFittingFieldArray to a byte array
        /// </summary>
        public static byte[] ToBytes(IList<CircleFittingField> value, bool deepCopy)
        {
            return Module1.CircleFittingFieldListToBytes(value, deepCopy, "CircleFittingFieldArray");
        }

        /// <summary>
        /// Converts CircleFittingField to a byte array
        /// </summary>
        public static byte[] ToBytes(CircleFittingField value, bool deepCopy)
        {
            return Module1.CircleFittingFieldToBytes(value, deepCopy, "CircleFittingField");
        }
        #endregion // CircleFittingFieldArray

        #region Circle3DArray
        /// <summary>
        /// Converts Circle3DArray to a byte array
        /// </summary>
        public static byte[] ToBytes(IList<Circle3D> value, bool deepCopy)
        {
            return Module1.Circle3DListToBytes(value, deepCopy, "Circle3DArray");
        }

        /// <summary>
        /// Converts Circle3D to a byte array
        /// </summary>
        public static byte[] ToBytes(Circle3D value, bool deepCopy)
        {
            return Module1.Circle3DToBytes(value, deepCopy, "Circle3D");
        }
        #endregion // Circle3DArray

        #region Circle2DArray
        /// <summary>
        /// Converts Circle2DArray to a byte array
        /// </summary>
        public static byte[] ToBytes(IList<Circle2D> value, bool deepCopy)
        {
            return Module1.Circle2DListToBytes(value, deepCopy, "Circle2DArray");
        }

        /// <summary>
        /// Converts Circle2D to a byte array
        /// </summary>
        public static byte[] ToBytes(Circle2D value, bool deepCopy)
        {
            return Module1.Circle2DToBytes(value, deepCopy, "Circle2D");
        }
        #endregion // Circle2DArray

        #region CharacterSampleArray
        /// <summary>
        /// Converts CharacterSampleArray to a byte array
        /// </summary>
        public static byte[] ToBytes(IList<CharacterSample> value, bool deepCopy)
        {
            return Module1.CharacterSampleListToBytes(value, deepCopy, "CharacterSampleArray");
        }

        /// <summary>
        /// Converts CharacterSample to a byte array
        /// </summary>
        public static byte[] ToBytes(CharacterSample value, bool deepCopy)
        {
            return Module1.CharacterSampleToBytes(value, deepCopy, "CharacterSample");
        }
        #endregion // CharacterSampleArray

        #region CharacterFeaturesArray
        /// <summary>
        /// Converts CharacterFeaturesArray to a byte array
        /// </summary>
        public static byte[] ToBytes(IList<CharacterFeatures> value, bool deepCopy)
        {
            return Module1.CharacterFeaturesListToBytes(value, deepCopy, "CharacterFeaturesArray");
        }

        /// <summary>
        /// Converts CharacterFeatures to a byte array
        /// </summary>
        public static byte[] ToBytes(CharacterFeatures value, bool deepCopy)
        {
            return Module1.CharacterFeaturesToBytes(value, deepCopy, "CharacterFeatures");
        }
        #endregion // CharacterFeaturesArray

        #region ByteBufferArray
        /// <summary>
        /// Converts ByteBufferArray to a byte array
        /// </summary>
        public static byte[] ToBytes(IList<ByteBuffer> value, bool deepCopy)
        {
            // A ByteBuffer is still passed through a helper with a label and deepCopy, like every
            // other type, rather than being returned as it is.
            return Module1.ByteBufferListToBytes(value, deepCopy, "ByteBufferArray");
        }

        /// <summary>
        /// Converts ByteBuffer to a byte array
        /// </summary>
        public static byte[] ToBytes(ByteBuffer value, bool deepCopy)
        {
            // The single ByteBuffer is given the label "ByteBuffer" and is not returned directly.
            return Module1.ByteBufferToBytes(value, deepCopy, "ByteBuffer");
        }
        #endregion // ByteBufferArray

        #region Box3DArray
        /// <summary>
        /// Converts Box3DArray to a byte array
        /// </summary>
        public static byte[] ToBytes(IList<Box3D> value, bool deepCopy)
        {
            return Module1.Box3DListToBytes(value, deepCopy, "Box3DArray");
        }

        /// <summary>
        /// Converts Box3D to a byte array
        /// </summary>
        public static byte[] ToBytes(Box3D value, bool deepCopy)
        {
            return Module1.Box3DToBytes(value, deepCopy, "Box3D");
        }
        #endregion // Box3DArray

        #region BoxArray
        /// <summary>
        /// Converts BoxArray to a byte array
        /// </summary>
        public static byte[] ToBytes(IList<Box> value, bool deepCopy)
        {
            return Module1.BoxListToBytes(value, deepCopy, "BoxArray");
        }

        /// <summary>
        /// Converts Box to a byte array
        /// </summary>
        public static byte[] ToBytes(Box value, bool deepCopy)
        {
            return Module1.BoxToBytes(value, deepCopy, "Box");
        }
        #endregion // BoxArray

        #region BlobSplittingParamsArray
        /// <summary>
        /// Converts BlobSplittingParamsArray to a byte array
        /// </summary>
        public static byte[] ToBytes(IList<BlobSplittingParams> value, bool deepCopy)
        {
            // BlobParams helpers serve BlobSplittingParams. The label keeps the full type name
            // even though the helper name is shorter.
            return Module1.BlobParamsListToBytes(value, deepCopy, "BlobSplittingParamsArray");
        }

        /// <summary>
        /// Converts BlobSplittingParams to a byte array
        /// </summary>
        public static byte[] ToBytes(BlobSplittingParams value, bool deepCopy)
        {
            return Module1.BlobParamsToBytes(value, deepCopy, "BlobSplittingParams");
        }
        #endregion // BlobSplittingParamsArray

        #region BarcodeGradingDiagnosticArray
        /// <summary>
        /// Converts BarcodeGradingDiagnosticArray to a byte array
        /// </summary>
        public static byte[] ToBytes(IList<BarcodeGradingDiagnostic> value, bool deepCopy)
        {
            // DiagnosticListToBytes serves BarcodeGradingDiagnostic. The label carries the full
            // type name.
            return Module1.DiagnosticListToBytes(value, deepCopy, "BarcodeGradingDiagnosticArray");
        }

        /// <summary>
        /// Converts BarcodeGradingDiagnostic to a byte array
        /// </summary>
        public static byte[] ToBytes(BarcodeGradingDiagnostic value, bool deepCopy)
        {
            return Module1.DiagnosticToBytes(value, deepCopy, "BarcodeGradingDiagnostic");
        }
        #endregion // BarcodeGradingDiagnosticArray

        #region BarcodeGradesArray
        /// <summary>
        /// Converts BarcodeGradesArray to a byte array
        /// </summary>
        public static byte[] ToBytes(IList<BarcodeGrades> value, bool deepCopy)
        {
            return Module1.BarcodeGradesListToBytes(value, deepCopy, "BarcodeGradesArray");
        }

        /// <summary>
        /// Converts BarcodeGrades to a byte array
        /// </summary>
        public static byte[] ToBytes(BarcodeGrades value, bool deepCopy)
        {
            return Module1.BarcodeGradesToBytes(value, deepCopy, "BarcodeGrades");
        }
        #endregion // BarcodeGradesArray

        #region ArcFittingFieldArray
        /// <summary>
        /// Converts ArcFittingFieldArray to a byte array
        /// </summary>
        public static byte[] ToBytes(IList<ArcFittingField> value, bool deepCopy)
        {
            return Module1.ArcFittingFieldListToBytes(value, deepCopy, "ArcFittingFieldArray");
        }

        /// <summary>
        /// Converts ArcFittingField to a byte array
        /// </summary>
        public static byte[] ToBytes(ArcFittingField value, bool deepCopy)
        {
            return Module1.ArcFittingFieldToBytes(value, deepCopy, "ArcFittingField");
        }
        #endregion // ArcFittingFieldArray

        #region Arc2DArray
        /// <summary>
        /// Converts Arc2DArray to a byte array
        /// </summary>
        public static byte[] ToBytes(IList<Arc2D> value, bool deepCopy)
        {
            return Module1.Arc2DListToBytes(value, deepCopy, "Arc2DArray");
        }

        /// <summary>
        /// Converts Arc2D to a byte array
        /// </summary>
        public static byte[] ToBytes(Arc2D value, bool deepCopy)
        {
            return Module1.Arc2DToBytes(value, deepCopy, "Arc2D");
        }
        #endregion // Arc2DArray

        #region AnyCameraModelArray
        /// <summary>
        /// Converts AnyCameraModelArray to a byte array
        /// </summary>
        public static byte[] ToBytes(IList<AnyCameraModel> value, bool deepCopy)
        {
            // The list helper carries a 2 suffix, but the single-value helper CameraModelToBytes
            // does not.
            return Module1.CameraModelListToBytes2(value, deepCopy, "AnyCameraModelArray");
        }

        /// <summary>
        /// Converts AnyCameraModel to a byte array
        /// </summary>
        public static byte[] ToBytes(AnyCameraModel value, bool deepCopy)
        {
            return Module1.CameraModelToBytes(value, deepCopy, "AnyCameraModel");
        }
        #endregion // AnyCameraModelArray

        #region AnnotatedPoint2DArray
        /// <summary>
        /// Converts AnnotatedPoint2DArray to a byte array
        /// </summary>
        public static byte[] ToBytes(IList<AnnotatedPoint2D> value, bool deepCopy)
        {
            // Writes the same type that the ToAnnotatedPoint2D and ToAnnotatedPoint2DList
            // overloads read back. Changing its layout requires matching changes on the read side.
            return Module1.SerializeAnnotatedPoint2DListToBytes(value, deepCopy, "AnnotatedPoint2DArray");
        }

        /// <summary>
        /// Converts AnnotatedPoint2D to a byte array
        /// </summary>
        public static byte[] ToBytes(AnnotatedPoint2D value, bool deepCopy)
        {
            // This is the single-value counterpart of the read functions below. The label
            // "AnnotatedPoint2D" matches the type name.
            return Module1.SerializeAnnotatedPoint2DToBytes(value, deepCopy, "AnnotatedPoint2D");
        }
        #endregion // AnnotatedPoint2DArray

        #region Anchor3DArray
        /// <summary>
        /// Converts Anchor3DArray to a byte array
        /// </summary>
        public static byte[] ToBytes(IList<Anchor3D> value, bool deepCopy)
        {
            return Module1.SerializeAnchor3DListToBytes(value, deepCopy, "Anchor3DArray");
        }

        /// <summary>
        /// Converts Anchor3D to a byte array
        /// </summary>
        public static byte[] ToBytes(Anchor3D value, bool deepCopy)
        {
            return Module1.SerializeAnchor3DToBytes(value, deepCopy, "Anchor3D");
        }
        #endregion // Anchor3DArray

        #region AnnotatedPoint2D
        /// <summary>
        /// Converts AnnotatedPoint2D from native memory to an AnnotatedPoint2D
        /// </summary>
        public static AnnotatedPoint2D ToAnnotatedPoint2D(IntPtr data, bool deepCopy)
        {
            // Native memory carries no length, so the reader is given int.MaxValue as its bound
            // and stops only where the point's own layout ends. A pointer that does not start at a
            // serialized AnnotatedPoint2D will be read past its real end without any bounds check.
            // With deepCopy true the reader uses CopyToManaged; with false it uses KeepUnmanaged,
            // so the caller must keep the native block alive for as long as the mode requires. The
            // using block disposes the reader as soon as the single point has been read.
            using (BinaryReader reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
                return Module1.ReadAnnotatedPoint2D(reader);
        }

        /// <summary>
        /// Converts AnnotatedPoint2D from a byte array to an AnnotatedPoint2D
        /// </summary>
        public static AnnotatedPoint2D ToAnnotatedPoint2D(byte[] data, bool deepCopy)
        {
            // The byte array and Data overloads both call ConvertDataToAnnotatedPoint2D, so the
            // input type alone decides which helper overload runs. deepCopy is passed through
            // unchanged.
            return Module1.ConvertDataToAnnotatedPoint2D(data, deepCopy);
        }

        /// <summary>
        /// Converts AnnotatedPoint2D from data to an AnnotatedPoint2D
        /// </summary>
        public static AnnotatedPoint2D ToAnnotatedPoint2D(Data data, bool deepCopy)
        {
            // Same helper name as the byte array overload. Changing the type of the argument
            // changes which overload is bound.
            return Module1.ConvertDataToAnnotatedPoint2D(data, deepCopy);
        }
        #endregion // AnnotatedPoint2D

        #region AnnotatedPoint2DArray
        /// <summary>
        /// Converts AnnotatedPoint2DArray from data to a AnnotatedPoint2DArray
        /// </summary>
        public static void ToAnnotatedPoint2DList(Data data, bool deepCopy, IList<AnnotatedPoint2D> collection)
        {
            // Results are added to the collection the caller passes in instead of a new list being
            // returned. The caller owns that collection and chooses its type, and any items
            // already in it stay in place unless the helper removes them.
            Module1.ReadAnnotatedPoint2DListFromData(data, deepCopy, collection);
        }

        /// <summary>
        /// Converts AnnotatedPoint2DArray from native memory to a AnnotatedPoint2DArray
        /// </summary>
        public static void ToAnnotatedPoint2DList(IntPtr data, bool deepCopy, IList<AnnotatedPoint2D> collection)
        {
            // Same bound and mode choice as the single-point pointer overload: int.MaxValue
            // because native memory has no known size, and deepCopy picks CopyToManaged or
            // KeepUnmanaged. The reader is disposed once the whole list has been read, so
            // everything the list needs must be taken from the reader before the using block ends.
            using (BinaryReader reader = new BinaryReader(data, deepCopy ? BinaryMode.External : BinaryMode.Internal, int.MaxValue))
                Module1.ReadAnnotatedPoint2DList(reader, collection);
        }

        /// <summary>
        /// Converts AnnotatedPoint2DArray from a byte array to a AnnotatedPoint2DArray
        /// </summary>
        public static void ToAnnotatedPoint2DList(byte[] data, bool deepCopy, IList<AnnotatedPoint2D> collection)
        {
            // Has the same collection-filling contract as the Data overload, and uses the same
            // helper name with a byte array as its input.
            Module1.ReadAnnotatedPoint2DListFromData(data, deepCopy, collection);
        }
        #endregion // AnnotatedPoint2DArray
        #endregion // Conversion functions
    }
}
