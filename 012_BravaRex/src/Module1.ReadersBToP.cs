/*
 * Decodes BravaRex values from the stream behind a BravaRex.Garmetra.BinaryReader, one static
 * method per type, each passing the reader's native pointer to an overload of
 * BravaRex.Serialization.Serializer.Read and returning what that call leaves in ret. Three calling
 * shapes appear. In the out shape, Read supplies the whole value. In the ref shape, Read receives
 * a freshly constructed object that it may fill or replace. In the by-value shape, Read can only
 * change the object built here. The methods share no state and everything comes through the reader
 * argument, so the caller chooses what is read next and must call the method matching the data at
 * the reader's current position; nothing here checks that match.
 */
using BravaRex.Garmetra;





internal partial class Module1
{
    /// <summary>
    /// Marked unsafe because the reader's native handle is turned into a raw pointer for
    /// Serializer.Read; the same holds for every reader below.
    /// </summary>
    internal static unsafe BravaRex.BarcodeGradingDiagnostic ReadBarcodeGradingDiagnostic(BravaRex.Garmetra.BinaryReader reader)
    {
        // Out parameters count as unassigned inside the callee, so Read never sees this default;
        // it must write ret itself, and the value returned is exactly what it wrote.
        BravaRex.BarcodeGradingDiagnostic ret = default(BravaRex.BarcodeGradingDiagnostic);
        // The Read overload is chosen at compile time from the declared type of ret and its out
        // modifier, so changing the declared type here silently changes which decoder runs.
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        // Nothing is advanced, counted or validated in this method; whatever positioning the
        // native reader does happens inside Read.
        return ret;
    }
    internal static unsafe BravaRex.BlobSplittingParams ReadBlobSplittingParams(BravaRex.Garmetra.BinaryReader reader)
    {
        // If Read throws, the exception passes straight to the caller and no partially decoded
        // value is returned, because ret is only handed back after the call completes.
        BravaRex.BlobSplittingParams ret = default(BravaRex.BlobSplittingParams);
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }
    internal static unsafe BravaRex.Box ReadBox(BravaRex.Garmetra.BinaryReader reader)
    {
        // Box uses the same out shape, so no object is allocated here and none of the decoded
        // fields are range-checked before being returned.
        BravaRex.Box ret = default(BravaRex.Box);
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }
    internal static unsafe BravaRex.Box3D ReadBox3D(BravaRex.Garmetra.BinaryReader reader)
    {
        // This null has no effect, since ret is reassigned on the next line before anything reads
        // it.
        BravaRex.Box3D ret = null;
        // A ref overload receives an existing instance, so one is constructed first. Read may fill
        // it or assign a different object to ret, and the method returns whichever reference ret
        // holds afterwards.
        ret = new BravaRex.Box3D();
        // Because ret can be replaced by Read, callers must not assume the returned Box3D is the
        // instance constructed on the line above.
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ref ret);
        return ret;
    }
    internal static unsafe BravaRex.ByteBuffer ReadByteBuffer(BravaRex.Garmetra.BinaryReader reader)
    {
        // Passed by value, the reference cannot be swapped by Read; the overload can only change
        // this object's contents, so the returned reference is always the one created here.
        BravaRex.ByteBuffer ret = new BravaRex.ByteBuffer();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ret);
        return ret;
    }
    internal static unsafe BravaRex.CharacterFeatures ReadCharacterFeatures(BravaRex.Garmetra.BinaryReader reader)
    {
        // Same construct-then-ref shape as ReadBox3D, so the parameterless constructor runs even
        // when Read goes on to replace the instance.
        BravaRex.CharacterFeatures ret = null;
        ret = new BravaRex.CharacterFeatures();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ref ret);
        return ret;
    }
    internal static unsafe BravaRex.CharacterSample ReadCharacterSample(BravaRex.Garmetra.BinaryReader reader)
    {
        // CharacterSample must be constructible without arguments, since the object exists before
        // any data is read; its state is whatever that constructor sets until Read changes it.
        BravaRex.CharacterSample ret = new BravaRex.CharacterSample();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ret);
        return ret;
    }
    internal static unsafe BravaRex.Circle2D ReadCircle2D(BravaRex.Garmetra.BinaryReader reader)
    {
        // With the out shape nothing is allocated here, and the returned Circle2D comes entirely
        // from Read.
        BravaRex.Circle2D ret = default(BravaRex.Circle2D);
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }
    internal static unsafe BravaRex.Circle3D ReadCircle3D(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.Circle3D ret = null;
        // Unlike Circle2D above, Circle3D goes through the ref overload, so a fresh instance is
        // built first and may be replaced.
        ret = new BravaRex.Circle3D();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ref ret);
        return ret;
    }
    internal static unsafe BravaRex.CircleFittingField ReadCircleFittingField(BravaRex.Garmetra.BinaryReader reader)
    {
        // CircleFittingField is read with out, whereas PathFittingField further down is read by
        // value into a constructed object; the two are not interchangeable shapes.
        BravaRex.CircleFittingField ret = default(BravaRex.CircleFittingField);
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }
    internal static unsafe BravaRex.ClassConfidence ReadClassConfidence(BravaRex.Garmetra.BinaryReader reader)
    {
        // The out modifier lets Read produce ClassConfidence without a prior construction step.
        BravaRex.ClassConfidence ret = default(BravaRex.ClassConfidence);
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }
    internal static unsafe BravaRex.ClassifiedRectangle ReadClassifiedRectangle(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.ClassifiedRectangle ret = null;
        // Read is handed this new object by reference; if the overload leaves ret untouched, the
        // default-constructed instance is what callers receive.
        ret = new BravaRex.ClassifiedRectangle();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ref ret);
        return ret;
    }
    internal static unsafe BravaRex.ClassifyObjectModelId ReadClassifyObjectModelId(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.ClassifyObjectModelId ret = null;
        // Every model-id reader here (ClassifyObject, DetectAnomalies1, DetectAnomalies2,
        // DetectFeatures, LocateObjects, LocatePoints) uses this ref shape and returns whatever
        // reference Read leaves in ret.
        ret = new BravaRex.ClassifyObjectModelId();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ref ret);
        return ret;
    }
    internal static unsafe BravaRex.ColorThresholdParams ReadColorThresholdParams(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.ColorThresholdParams ret = null;
        // Of the three threshold-parameter readers, Color and Dynamic use the ref overload and
        // Intensity uses out; a change to one must keep its modifier matching an overload
        // Serializer provides for that type.
        ret = new BravaRex.ColorThresholdParams();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ref ret);
        return ret;
    }
    internal static unsafe BravaRex.COMModel ReadCOMModel(BravaRex.Garmetra.BinaryReader reader)
    {
        // COMModel and COMModelFull are distinct types and so bind to distinct by-value overloads;
        // the object handed in is the one returned.
        BravaRex.COMModel ret = new BravaRex.COMModel();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ret);
        return ret;
    }
    internal static unsafe BravaRex.COMModelFull ReadCOMModelFull(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.COMModelFull ret = new BravaRex.COMModelFull();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ret);
        return ret;
    }
    internal static unsafe BravaRex.ConfusionTable ReadConfusionTable(BravaRex.Garmetra.BinaryReader reader)
    {
        // Only the pointer and the object are passed, so any sizing of ConfusionTable's contents
        // must come from the stored data or the object itself, not from this method.
        BravaRex.ConfusionTable ret = new BravaRex.ConfusionTable();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ret);
        return ret;
    }
    internal static unsafe BravaRex.CoordinateSystem2D ReadCoordinateSystem2D(BravaRex.Garmetra.BinaryReader reader)
    {
        // Out shape again: the returned CoordinateSystem2D is exactly what Read assigned.
        BravaRex.CoordinateSystem2D ret = default(BravaRex.CoordinateSystem2D);
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }
    internal static unsafe BravaRex.DataCode ReadDataCode(BravaRex.Garmetra.BinaryReader reader)
    {
        // DataCode follows the by-value shape; Read's only effect is on the contents of the object
        // created here.
        BravaRex.DataCode ret = new BravaRex.DataCode();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ret);
        return ret;
    }
    internal static unsafe BravaRex.DataMatrix ReadDataMatrix(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.DataMatrix ret = null;
        // DataMatrix uses the ref overload, while the two DataMatrix parameter readers below use
        // the by-value one, so their construction lines differ.
        ret = new BravaRex.DataMatrix();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ref ret);
        return ret;
    }
    internal static unsafe BravaRex.DataMatrixCodeParams ReadDataMatrixCodeParams(BravaRex.Garmetra.BinaryReader reader)
    {
        // By value, so the DataMatrixCodeParams reference returned is always this new object.
        BravaRex.DataMatrixCodeParams ret = new BravaRex.DataMatrixCodeParams();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ret);
        return ret;
    }
    internal static unsafe BravaRex.DataMatrixDetectionParams ReadDataMatrixDetectionParams(BravaRex.Garmetra.BinaryReader reader)
    {
        // Same by-value shape as the code-parameter reader just above, so the returned reference
        // is again the object allocated here.
        BravaRex.DataMatrixDetectionParams ret = new BravaRex.DataMatrixDetectionParams();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ret);
        return ret;
    }
    internal static unsafe BravaRex.DetectAnomalies1ModelId ReadDetectAnomalies1ModelId(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.DetectAnomalies1ModelId ret = null;
        ret = new BravaRex.DetectAnomalies1ModelId();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ref ret);
        return ret;
    }
    internal static unsafe BravaRex.DetectAnomalies2ModelId ReadDetectAnomalies2ModelId(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.DetectAnomalies2ModelId ret = null;
        // DetectAnomalies2ModelId is a separate type from DetectAnomalies1ModelId, so it needs its
        // own method even though the body is identical.
        ret = new BravaRex.DetectAnomalies2ModelId();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ref ret);
        return ret;
    }
    internal static unsafe BravaRex.DetectFeaturesModelId ReadDetectFeaturesModelId(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.DetectFeaturesModelId ret = null;
        ret = new BravaRex.DetectFeaturesModelId();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ref ret);
        return ret;
    }
    internal static unsafe BravaRex.DrawingStyle ReadDrawingStyle(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.DrawingStyle ret = null;
        // DrawingStyle is constructed then passed by ref, so Read can either fill it or substitute
        // another instance.
        ret = new BravaRex.DrawingStyle();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ref ret);
        return ret;
    }
    internal static unsafe BravaRex.DynamicThresholdParams ReadDynamicThresholdParams(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.DynamicThresholdParams ret = null;
        ret = new BravaRex.DynamicThresholdParams();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ref ret);
        return ret;
    }
    internal static unsafe BravaRex.Edge1D ReadEdge1D(BravaRex.Garmetra.BinaryReader reader)
    {
        // Edge1D is produced wholly by the out overload; no object exists before the call.
        BravaRex.Edge1D ret = default(BravaRex.Edge1D);
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }
    internal static unsafe BravaRex.EdgeGoldenTemplate ReadEdgeGoldenTemplate(BravaRex.Garmetra.BinaryReader reader)
    {
        // The golden-template readers for edges, gray values and GoldenTemplate2Model all use the
        // by-value shape.
        BravaRex.EdgeGoldenTemplate ret = new BravaRex.EdgeGoldenTemplate();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ret);
        return ret;
    }
    internal static unsafe BravaRex.EdgeModel ReadEdgeModel(BravaRex.Garmetra.BinaryReader reader)
    {
        // EdgeModel and EdgeModel2 each bind to their own by-value overload; reading one kind of
        // data with the other method decodes it as the wrong type.
        BravaRex.EdgeModel ret = new BravaRex.EdgeModel();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ret);
        return ret;
    }
    internal static unsafe BravaRex.EdgeModel2 ReadEdgeModel2(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.EdgeModel2 ret = new BravaRex.EdgeModel2();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ret);
        return ret;
    }
    internal static unsafe BravaRex.EdgeScanParams ReadEdgeScanParams(BravaRex.Garmetra.BinaryReader reader)
    {
        // EdgeScanParams and EdgeScanParams3D both use out, so neither is constructed before Read.
        BravaRex.EdgeScanParams ret = default(BravaRex.EdgeScanParams);
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }
    internal static unsafe BravaRex.EdgeScanParams3D ReadEdgeScanParams3D(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.EdgeScanParams3D ret = default(BravaRex.EdgeScanParams3D);
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }
    internal static unsafe BravaRex.Ellipse2D ReadEllipse2D(BravaRex.Garmetra.BinaryReader reader)
    {
        // Out shape; Ellipse2D's initial default is never observed by Read.
        BravaRex.Ellipse2D ret = default(BravaRex.Ellipse2D);
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }
    internal static unsafe BravaRex.Extremum1D ReadExtremum1D(BravaRex.Garmetra.BinaryReader reader)
    {
        // Extremum1D and Extremum2D below share the out shape and differ only in the overload
        // selected.
        BravaRex.Extremum1D ret = default(BravaRex.Extremum1D);
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }
    internal static unsafe BravaRex.Extremum2D ReadExtremum2D(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.Extremum2D ret = default(BravaRex.Extremum2D);
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }
    internal static unsafe BravaRex.FeatureClass ReadFeatureClass(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.FeatureClass ret = null;
        // FeatureClass goes through the ref overload, so the returned reference may differ from
        // the one constructed here.
        ret = new BravaRex.FeatureClass();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ref ret);
        return ret;
    }
    internal static unsafe BravaRex.Gap1D ReadGap1D(BravaRex.Garmetra.BinaryReader reader)
    {
        // Gap1D is read with out like the other one-dimensional results.
        BravaRex.Gap1D ret = default(BravaRex.Gap1D);
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }
    internal static unsafe BravaRex.GoldenTemplate2Model ReadGoldenTemplate2Model(BravaRex.Garmetra.BinaryReader reader)
    {
        // By value, so GoldenTemplate2Model returns the instance created here with whatever
        // contents Read wrote.
        BravaRex.GoldenTemplate2Model ret = new BravaRex.GoldenTemplate2Model();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ret);
        return ret;
    }
    internal static unsafe BravaRex.GoPointPlot ReadGoPointPlot(BravaRex.Garmetra.BinaryReader reader)
    {
        // GoPointPlot and GoProfile below both use the by-value shape and so always return the
        // object allocated in the method.
        BravaRex.GoPointPlot ret = new BravaRex.GoPointPlot();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ret);
        return ret;
    }
    internal static unsafe BravaRex.GoProfile ReadGoProfile(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.GoProfile ret = new BravaRex.GoProfile();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ret);
        return ret;
    }
    internal static unsafe BravaRex.GrayGoldenTemplate ReadGrayGoldenTemplate(BravaRex.Garmetra.BinaryReader reader)
    {
        // Same by-value shape as the edge golden template reader.
        BravaRex.GrayGoldenTemplate ret = new BravaRex.GrayGoldenTemplate();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ret);
        return ret;
    }
    internal static unsafe BravaRex.GrayModel ReadGrayModel(BravaRex.Garmetra.BinaryReader reader)
    {
        // GrayModel and EdgeModel share this shape but bind to different overloads through their
        // declared types.
        BravaRex.GrayModel ret = new BravaRex.GrayModel();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ret);
        return ret;
    }
    internal static unsafe BravaRex.Hash ReadHash(BravaRex.Garmetra.BinaryReader reader)
    {
        // Hash is produced by the out overload; no instance is allocated in this method.
        BravaRex.Hash ret = default(BravaRex.Hash);
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }
    internal static unsafe BravaRex.Heatmap ReadHeatmap(BravaRex.Garmetra.BinaryReader reader)
    {
        // Heatmap and Histogram are filled in place, while HistogramExtremum below is produced
        // with out.
        BravaRex.Heatmap ret = new BravaRex.Heatmap();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ret);
        return ret;
    }
    internal static unsafe BravaRex.Histogram ReadHistogram(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.Histogram ret = new BravaRex.Histogram();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ret);
        return ret;
    }
    internal static unsafe BravaRex.HistogramExtremum ReadHistogramExtremum(BravaRex.Garmetra.BinaryReader reader)
    {
        // Out shape: the returned HistogramExtremum is only what Read assigned.
        BravaRex.HistogramExtremum ret = default(BravaRex.HistogramExtremum);
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }
    internal static unsafe BravaRex.HoughCircle ReadHoughCircle(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.HoughCircle ret = null;
        // HoughCircle uses the ref shape, unlike Circle2D, which is read with out.
        ret = new BravaRex.HoughCircle();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ref ret);
        return ret;
    }
    internal static unsafe BravaRex.Image ReadImage(BravaRex.Garmetra.BinaryReader reader)
    {
        // Image is constructed first and filled through the by-value overload; Read cannot replace
        // the reference, only its contents.
        BravaRex.Image ret = new BravaRex.Image();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ret);
        return ret;
    }
    internal static unsafe BravaRex.ImageFormat ReadImageFormat(BravaRex.Garmetra.BinaryReader reader)
    {
        // ImageFormat is produced through out, so there is no construction step.
        BravaRex.ImageFormat ret = default(BravaRex.ImageFormat);
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }
    internal static unsafe BravaRex.ImageLocalExtremaVerification ReadImageLocalExtremaVerification(BravaRex.Garmetra.BinaryReader reader)
    {
        // Out shape, like the coordinate-transform reader that follows.
        BravaRex.ImageLocalExtremaVerification ret = default(BravaRex.ImageLocalExtremaVerification);
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }
    internal static unsafe BravaRex.ImageLocationCoordinateTransform ReadImageLocationCoordinateTransform(BravaRex.Garmetra.BinaryReader reader)
    {
        // ImageLocationCoordinateTransform uses out, while ImageValueCoordinateTransform just
        // below is filled by value into a constructed object.
        BravaRex.ImageLocationCoordinateTransform ret = default(BravaRex.ImageLocationCoordinateTransform);
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }
    internal static unsafe BravaRex.ImageValueCoordinateTransform ReadImageValueCoordinateTransform(BravaRex.Garmetra.BinaryReader reader)
    {
        // By value, so the returned ImageValueCoordinateTransform is always this instance.
        BravaRex.ImageValueCoordinateTransform ret = new BravaRex.ImageValueCoordinateTransform();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ret);
        return ret;
    }
    internal static unsafe BravaRex.IntensityThresholdParams ReadIntensityThresholdParams(BravaRex.Garmetra.BinaryReader reader)
    {
        // IntensityThresholdParams uses out, unlike the Color and Dynamic threshold readers.
        BravaRex.IntensityThresholdParams ret = default(BravaRex.IntensityThresholdParams);
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }
    internal static unsafe BravaRex.Interval ReadInterval(BravaRex.Garmetra.BinaryReader reader)
    {
        // Interval comes entirely from the out overload.
        BravaRex.Interval ret = default(BravaRex.Interval);
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }
    internal static unsafe BravaRex.KNNModel ReadKNNModel(BravaRex.Garmetra.BinaryReader reader)
    {
        // KNNModel is filled in place; the method returns the same reference it created.
        BravaRex.KNNModel ret = new BravaRex.KNNModel();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ret);
        return ret;
    }
    internal static unsafe BravaRex.LabeledPoint2D ReadLabeledPoint2D(BravaRex.Garmetra.BinaryReader reader)
    {
        // LabeledPoint2D is read with out like the other point readers.
        BravaRex.LabeledPoint2D ret = default(BravaRex.LabeledPoint2D);
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }
    internal static unsafe BravaRex.LensDistortion ReadLensDistortion(BravaRex.Garmetra.BinaryReader reader)
    {
        // LensDistortion is constructed then filled by value, so its initial state is whatever the
        // parameterless constructor gives until Read runs.
        BravaRex.LensDistortion ret = new BravaRex.LensDistortion();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ret);
        return ret;
    }
    internal static unsafe BravaRex.Line2D ReadLine2D(BravaRex.Garmetra.BinaryReader reader)
    {
        // Line2D uses out, while Line3D below uses ref with a pre-built instance, mirroring the
        // Circle2D/Circle3D split.
        BravaRex.Line2D ret = default(BravaRex.Line2D);
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }
    internal static unsafe BravaRex.Line3D ReadLine3D(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.Line3D ret = null;
        // Ref shape: Read may keep or replace this Line3D, and the method returns whichever
        // reference remains.
        ret = new BravaRex.Line3D();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ref ret);
        return ret;
    }
    internal static unsafe BravaRex.LinearFunction ReadLinearFunction(BravaRex.Garmetra.BinaryReader reader)
    {
        // LinearFunction is returned exactly as the out overload assigned it.
        BravaRex.LinearFunction ret = default(BravaRex.LinearFunction);
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }
    internal static unsafe BravaRex.LineScanCameraBasicParams ReadLineScanCameraBasicParams(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.LineScanCameraBasicParams ret = null;
        // The basic-parameter readers for line-scan and pinhole cameras use ref, whereas the full
        // camera-model readers use by-value; keep each pairing when editing.
        ret = new BravaRex.LineScanCameraBasicParams();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ref ret);
        return ret;
    }
    internal static unsafe BravaRex.LineScanCameraModel ReadLineScanCameraModel(BravaRex.Garmetra.BinaryReader reader)
    {
        // By value, so the LineScanCameraModel returned is this object.
        BravaRex.LineScanCameraModel ret = new BravaRex.LineScanCameraModel();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ret);
        return ret;
    }
    internal static unsafe BravaRex.LocalBlindness ReadLocalBlindness(BravaRex.Garmetra.BinaryReader reader)
    {
        // LocalBlindness is produced by out without allocation here.
        BravaRex.LocalBlindness ret = default(BravaRex.LocalBlindness);
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }
    internal static unsafe BravaRex.LocateObjectsModelId ReadLocateObjectsModelId(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.LocateObjectsModelId ret = null;
        // LocateObjectsModelId follows the ref shape shared by all the model-id readers.
        ret = new BravaRex.LocateObjectsModelId();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ref ret);
        return ret;
    }
    internal static unsafe BravaRex.LocatePointsModelId ReadLocatePointsModelId(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.LocatePointsModelId ret = null;
        ret = new BravaRex.LocatePointsModelId();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ref ret);
        return ret;
    }
    internal static unsafe BravaRex.Location ReadLocation(BravaRex.Garmetra.BinaryReader reader)
    {
        // Location is read with out; its default is never seen by the callee.
        BravaRex.Location ret = default(BravaRex.Location);
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }
    internal static unsafe BravaRex.Matrix ReadMatrix(BravaRex.Garmetra.BinaryReader reader)
    {
        // Matrix is filled in place; any dimensions must come from the stored data, since none are
        // passed here.
        BravaRex.Matrix ret = new BravaRex.Matrix();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ret);
        return ret;
    }
    internal static unsafe BravaRex.MlpModel ReadMlpModel(BravaRex.Garmetra.BinaryReader reader)
    {
        // MlpModel and the OCR MLP and SVM model readers below all use by-value filling.
        BravaRex.MlpModel ret = new BravaRex.MlpModel();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ret);
        return ret;
    }
    internal static unsafe BravaRex.Object2D ReadObject2D(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.Object2D ret = null;
        // Object2D uses the ref overload, so the returned object may not be the one built here.
        ret = new BravaRex.Object2D();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ref ret);
        return ret;
    }
    internal static unsafe BravaRex.OcrCandidate ReadOcrCandidate(BravaRex.Garmetra.BinaryReader reader)
    {
        // OcrCandidate and OcrDeployHint are both produced through out.
        BravaRex.OcrCandidate ret = default(BravaRex.OcrCandidate);
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }
    internal static unsafe BravaRex.OcrDeployHint ReadOcrDeployHint(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.OcrDeployHint ret = default(BravaRex.OcrDeployHint);
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }
    internal static unsafe BravaRex.OcrMlpModel ReadOcrMlpModel(BravaRex.Garmetra.BinaryReader reader)
    {
        // OcrMlpModel, OcrModel and OcrSvmModel each bind to their own by-value overload.
        BravaRex.OcrMlpModel ret = new BravaRex.OcrMlpModel();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ret);
        return ret;
    }
    internal static unsafe BravaRex.OcrModel ReadOcrModel(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.OcrModel ret = new BravaRex.OcrModel();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ret);
        return ret;
    }
    internal static unsafe BravaRex.OcrResult ReadOcrResult(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.OcrResult ret = null;
        // OcrResult is the only OCR type here read through ref, so it is the only one whose
        // returned reference may differ from the constructed one.
        ret = new BravaRex.OcrResult();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ref ret);
        return ret;
    }
    internal static unsafe BravaRex.OcrSvmModel ReadOcrSvmModel(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.OcrSvmModel ret = new BravaRex.OcrSvmModel();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ret);
        return ret;
    }
    internal static unsafe BravaRex.OrganicModel ReadOrganicModel(BravaRex.Garmetra.BinaryReader reader)
    {
        // By value, so OrganicModel always returns the instance created here.
        BravaRex.OrganicModel ret = new BravaRex.OrganicModel();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ret);
        return ret;
    }
    internal static unsafe BravaRex.OutputSurfaceFormat ReadOutputSurfaceFormat(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.OutputSurfaceFormat ret = null;
        // OutputSurfaceFormat goes through ref, so Read may substitute the instance.
        ret = new BravaRex.OutputSurfaceFormat();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ref ret);
        return ret;
    }
    internal static unsafe BravaRex.Path ReadPath(BravaRex.Garmetra.BinaryReader reader)
    {
        // Path and PathFittingField are filled in place through by-value overloads.
        BravaRex.Path ret = new BravaRex.Path();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ret);
        return ret;
    }
    internal static unsafe BravaRex.PathFittingField ReadPathFittingField(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.PathFittingField ret = new BravaRex.PathFittingField();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ret);
        return ret;
    }
    internal static unsafe BravaRex.PCAModel ReadPCAModel(BravaRex.Garmetra.BinaryReader reader)
    {
        // PCAModel follows the by-value shape, so only its contents are decoded.
        BravaRex.PCAModel ret = new BravaRex.PCAModel();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ret);
        return ret;
    }
    internal static unsafe BravaRex.PDF417Code ReadPDF417Code(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.PDF417Code ret = null;
        // All three PDF417 readers use ref, unlike the DataMatrix parameter readers, which use
        // by-value.
        ret = new BravaRex.PDF417Code();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ref ret);
        return ret;
    }
    internal static unsafe BravaRex.PDF417CodeParams ReadPDF417CodeParams(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.PDF417CodeParams ret = null;
        ret = new BravaRex.PDF417CodeParams();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ref ret);
        return ret;
    }
    internal static unsafe BravaRex.PDF417DetectionParams ReadPDF417DetectionParams(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.PDF417DetectionParams ret = null;
        ret = new BravaRex.PDF417DetectionParams();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ref ret);
        return ret;
    }
    internal static unsafe BravaRex.PinholeCameraBasicParams ReadPinholeCameraBasicParams(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.PinholeCameraBasicParams ret = null;
        // PinholeCameraBasicParams uses ref, matching the line-scan basic-parameter reader.
        ret = new BravaRex.PinholeCameraBasicParams();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ref ret);
        return ret;
    }
    internal static unsafe BravaRex.PinholeCameraModel ReadPinholeCameraModel(BravaRex.Garmetra.BinaryReader reader)
    {
        // PinholeCameraModel is filled by value, matching LineScanCameraModel.
        BravaRex.PinholeCameraModel ret = new BravaRex.PinholeCameraModel();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ret);
        return ret;
    }
    internal static unsafe BravaRex.Pixel ReadPixel(BravaRex.Garmetra.BinaryReader reader)
    {
        // Pixel, Plane3D, Point2D and Point3D are all produced through out with no prior
        // construction.
        BravaRex.Pixel ret = default(BravaRex.Pixel);
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }
    internal static unsafe BravaRex.Plane3D ReadPlane3D(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.Plane3D ret = default(BravaRex.Plane3D);
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }
    internal static unsafe BravaRex.Point2D ReadPoint2D(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.Point2D ret = default(BravaRex.Point2D);
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }
    internal static unsafe BravaRex.Point3D ReadPoint3D(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.Point3D ret = default(BravaRex.Point3D);
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }
    internal static unsafe BravaRex.Point3DGrid ReadPoint3DGrid(BravaRex.Garmetra.BinaryReader reader)
    {
        // Point3DGrid is constructed and filled by value, so the grid returned is this object with
        // whatever contents Read wrote.
        BravaRex.Point3DGrid ret = new BravaRex.Point3DGrid();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ret);
        return ret;
    }
}
