using BravaRex.Garmetra;

// Readers of one value from a Garmetra binary reader, P to W, in the shapes of Module1.ReadersBToP's:
// the serializer overload a type has decides default-then-ref, construct-then-fill or out.
internal partial class Module1
{
    internal static unsafe BravaRex.PointCloudCoordinateTransform ReadPointCloudCoordinateTransform(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.PointCloudCoordinateTransform ret = new BravaRex.PointCloudCoordinateTransform();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ret);
        return ret;
    }

    internal static unsafe BravaRex.Position3D ReadPosition3D(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.Position3D ret = new BravaRex.Position3D();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ref ret);
        return ret;
    }

    internal static unsafe BravaRex.Profile ReadProfile(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.Profile ret = new BravaRex.Profile();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ret);
        return ret;
    }

    internal static unsafe BravaRex.ProfileEdge ReadProfileEdge(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.ProfileEdge ret = default(BravaRex.ProfileEdge);
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }

    internal static unsafe BravaRex.ProfileRidge ReadProfileRidge(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.ProfileRidge ret;
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }

    internal static unsafe BravaRex.ProfileSection ReadProfileSection(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.ProfileSection ret;
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }

    internal static unsafe BravaRex.ProfileStripe ReadProfileStripe(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.ProfileStripe ret;
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }

    internal static unsafe BravaRex.QRCode ReadQRCode(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.QRCode ret = new BravaRex.QRCode();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ret);
        return ret;
    }

    internal static unsafe BravaRex.QuadraticFunction ReadQuadraticFunction(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.QuadraticFunction ret;
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }

    internal static unsafe BravaRex.Range ReadRange(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.Range ret;
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }

    internal static unsafe BravaRex.ReadCharactersModelId ReadReadCharactersModelId(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.ReadCharactersModelId ret = new BravaRex.ReadCharactersModelId();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ref ret);
        return ret;
    }

    internal static unsafe BravaRex.Rectangle2D ReadRectangle2D(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.Rectangle2D ret;
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }

    internal static unsafe BravaRex.RectificationMap ReadRectificationMap(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.RectificationMap ret = new BravaRex.RectificationMap();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ret);
        return ret;
    }

    internal static unsafe BravaRex.RectificationTransform ReadRectificationTransform(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.RectificationTransform ret = new BravaRex.RectificationTransform();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ret);
        return ret;
    }

    internal static unsafe BravaRex.Region ReadRegion(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.Region ret = new BravaRex.Region();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ret);
        return ret;
    }

    internal static unsafe BravaRex.RegionProcessingParams ReadRegionProcessingParams(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.RegionProcessingParams ret;
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }

    internal static unsafe BravaRex.Ridge1D ReadRidge1D(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.Ridge1D ret;
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }

    internal static unsafe BravaRex.RidgeScanParams ReadRidgeScanParams(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.RidgeScanParams ret = new BravaRex.RidgeScanParams();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ref ret);
        return ret;
    }

    internal static unsafe BravaRex.RidgeScanParams3D ReadRidgeScanParams3D(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.RidgeScanParams3D ret = new BravaRex.RidgeScanParams3D();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ref ret);
        return ret;
    }

    internal static unsafe BravaRex.Ring2D ReadRing2D(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.Ring2D ret;
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }

    internal static unsafe BravaRex.SamplingParams ReadSamplingParams(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.SamplingParams ret;
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }

    internal static unsafe BravaRex.Segment2D ReadSegment2D(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.Segment2D ret;
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }

    internal static unsafe BravaRex.Segment3D ReadSegment3D(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.Segment3D ret = new BravaRex.Segment3D();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ref ret);
        return ret;
    }

    internal static unsafe BravaRex.SegmentFittingField ReadSegmentFittingField(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.SegmentFittingField ret;
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }

    internal static unsafe BravaRex.SegmentInstancesModelId ReadSegmentInstancesModelId(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.SegmentInstancesModelId ret = new BravaRex.SegmentInstancesModelId();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ref ret);
        return ret;
    }

    internal static unsafe BravaRex.SegmentScanField ReadSegmentScanField(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.SegmentScanField ret;
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }

    internal static unsafe BravaRex.ShapeRegion ReadShapeRegion(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.ShapeRegion ret = new BravaRex.ShapeRegion();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ret);
        return ret;
    }

    internal static unsafe BravaRex.ShapeRegionDeprecated ReadShapeRegionDeprecated(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.ShapeRegionDeprecated ret = new BravaRex.ShapeRegionDeprecated();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ref ret);
        return ret;
    }

    internal static unsafe BravaRex.Size ReadSize(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.Size ret;
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }

    internal static unsafe BravaRex.SpatialMap ReadSpatialMap(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.SpatialMap ret = new BravaRex.SpatialMap();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ret);
        return ret;
    }

    internal static unsafe BravaRex.Sphere3D ReadSphere3D(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.Sphere3D ret;
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }

    internal static unsafe BravaRex.StringLabel ReadStringLabel(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.StringLabel ret;
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }

    internal static unsafe BravaRex.Stripe1D ReadStripe1D(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.Stripe1D ret = new BravaRex.Stripe1D();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ref ret);
        return ret;
    }

    internal static unsafe BravaRex.StripeScanParams ReadStripeScanParams(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.StripeScanParams ret = new BravaRex.StripeScanParams();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ref ret);
        return ret;
    }

    internal static unsafe BravaRex.StripeScanParams3D ReadStripeScanParams3D(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.StripeScanParams3D ret = new BravaRex.StripeScanParams3D();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ref ret);
        return ret;
    }

    internal static unsafe BravaRex.Surface ReadSurface(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.Surface ret = new BravaRex.Surface();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ret);
        return ret;
    }

    internal static unsafe BravaRex.SurfaceCoordinatesFormat ReadSurfaceCoordinatesFormat(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.SurfaceCoordinatesFormat ret = new BravaRex.SurfaceCoordinatesFormat();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ref ret);
        return ret;
    }

    internal static unsafe BravaRex.SurfaceEdge1D ReadSurfaceEdge1D(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.SurfaceEdge1D ret;
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }

    internal static unsafe BravaRex.SurfaceExtremum ReadSurfaceExtremum(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.SurfaceExtremum ret;
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }

    internal static unsafe BravaRex.SurfaceFormat ReadSurfaceFormat(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.SurfaceFormat ret = new BravaRex.SurfaceFormat();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ref ret);
        return ret;
    }

    internal static unsafe BravaRex.SurfaceLocalExtremaVerification ReadSurfaceLocalExtremaVerification(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.SurfaceLocalExtremaVerification ret;
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }

    internal static unsafe BravaRex.SurfaceRidge1D ReadSurfaceRidge1D(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.SurfaceRidge1D ret;
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }

    internal static unsafe BravaRex.SurfaceStripe1D ReadSurfaceStripe1D(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.SurfaceStripe1D ret = new BravaRex.SurfaceStripe1D();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ref ret);
        return ret;
    }

    internal static unsafe BravaRex.SvmModel ReadSvmModel(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.SvmModel ret = new BravaRex.SvmModel();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ret);
        return ret;
    }

    internal static unsafe BravaRex.TelecentricCameraBasicParams ReadTelecentricCameraBasicParams(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.TelecentricCameraBasicParams ret = new BravaRex.TelecentricCameraBasicParams();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ref ret);
        return ret;
    }

    internal static unsafe BravaRex.TelecentricCameraModel ReadTelecentricCameraModel(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.TelecentricCameraModel ret = new BravaRex.TelecentricCameraModel();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ret);
        return ret;
    }

    internal static unsafe BravaRex.Tensor ReadTensor(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.Tensor ret = new BravaRex.Tensor();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ret);
        return ret;
    }

    internal static unsafe BravaRex.TensorFormat ReadTensorFormat(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.TensorFormat ret = new BravaRex.TensorFormat();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ret);
        return ret;
    }

    internal static unsafe BravaRex.TexemModel ReadTexemModel(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.TexemModel ret = new BravaRex.TexemModel();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ret);
        return ret;
    }

    internal static unsafe BravaRex.TextSegmentation ReadTextSegmentation(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.TextSegmentation ret = new BravaRex.TextSegmentation();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ret);
        return ret;
    }

    internal static unsafe BravaRex.TextSegmentationMethod ReadTextSegmentationMethod(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.TextSegmentationMethod ret = new BravaRex.TextSegmentationMethod();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ret);
        return ret;
    }

    internal static unsafe BravaRex.TextThresholdingMethod ReadTextThresholdingMethod(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.TextThresholdingMethod ret = new BravaRex.TextThresholdingMethod();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ret);
        return ret;
    }

    internal static unsafe BravaRex.ValueLimits ReadValueLimits(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.ValueLimits ret;
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }

    internal static unsafe BravaRex.ValueLimits_f64 ReadValueLimits_f64(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.ValueLimits_f64 ret;
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }

    internal static unsafe BravaRex.Vector2D ReadVector2D(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.Vector2D ret;
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }

    internal static unsafe BravaRex.Vector3D ReadVector3D(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.Vector3D ret;
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), out ret);
        return ret;
    }

    internal static unsafe BravaRex.WeaverModelId ReadWeaverModelId(BravaRex.Garmetra.BinaryReader reader)
    {
        BravaRex.WeaverModelId ret = new BravaRex.WeaverModelId();
        BravaRex.Serialization.Serializer.Read(reader.NativeReader.ToPointer(), ref ret);
        return ret;
    }
}
