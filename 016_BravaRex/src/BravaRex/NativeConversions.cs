using System;
using System.Runtime.InteropServices;

namespace BravaRex
{
    // Conversions between the managed values and the native records of the same name: the
    // native library reads and writes the record, field by field.

    public partial struct Anchor3D
    {
        internal unsafe Anchor3D(selriren.Anchor3D* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.Anchor3D* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct AnnotatedPoint2D
    {
        internal unsafe AnnotatedPoint2D(selriren.AnnotatedPoint2D* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.AnnotatedPoint2D* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct Arc2D
    {
        internal unsafe Arc2D(selriren.Arc2D* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.Arc2D* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial class ArcFittingField
    {
        internal unsafe ArcFittingField(selriren.ArcFittingField* native)
        {
            Module1.ReadNative(native, this);
        }

        internal unsafe void Marshal(selriren.ArcFittingField* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct BarcodeGradingDiagnostic
    {
        internal unsafe BarcodeGradingDiagnostic(selriren.BarcodeGradingDiagnostic* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.BarcodeGradingDiagnostic* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct BlobSplittingParams
    {
        internal unsafe BlobSplittingParams(selriren.BlobSplittingParams* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.BlobSplittingParams* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct Box
    {
        internal unsafe Box(selriren.Box* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }
    }

    public partial class Box3D
    {
        internal unsafe Box3D(selriren.Box3D* native)
        {
            Module1.ReadNative(native, this);
        }
    }

    public partial class CharacterFeatures
    {
        internal unsafe CharacterFeatures(selriren.CharacterFeatures* native)
        {
            Module1.ReadNative(native, this);
        }

        internal unsafe void Marshal(selriren.CharacterFeatures* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct Circle2D
    {
        internal unsafe Circle2D(selriren.Circle2D* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.Circle2D* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial class Circle3D
    {
        internal unsafe Circle3D(selriren.Circle3D* native)
        {
            Module1.ReadNative(native, this);
        }

        internal unsafe void Marshal(selriren.Circle3D* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct CircleFittingField
    {
        internal unsafe CircleFittingField(selriren.CircleFittingField* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.CircleFittingField* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct ClassConfidence
    {
        internal unsafe ClassConfidence(selriren.ClassConfidence* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.ClassConfidence* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial class ClassifiedRectangle
    {
        internal unsafe ClassifiedRectangle(selriren.ClassifiedRectangle* native)
        {
            Module1.ReadNative(native, this);
        }

        internal unsafe void Marshal(selriren.ClassifiedRectangle* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial class ClassifyObjectModelId
    {
        internal unsafe ClassifyObjectModelId(selriren.ClassifyObjectModelId* native)
        {
            Module1.ReadNative(native, this);
        }

        internal unsafe void Marshal(selriren.ClassifyObjectModelId* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial class ColorThresholdParams
    {
        internal unsafe ColorThresholdParams(selriren.ColorThresholdParams* native)
        {
            Module1.ReadNative(native, this);
        }

        internal unsafe void Marshal(selriren.ColorThresholdParams* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct CoordinateSystem2D
    {
        internal unsafe CoordinateSystem2D(selriren.CoordinateSystem2D* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.CoordinateSystem2D* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial class DataMatrix
    {
        internal unsafe DataMatrix(selriren.DataMatrix* native)
        {
            Module1.ReadNative(native, this);
        }

        internal unsafe void Marshal(selriren.DataMatrix* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial class DetectAnomalies1ModelId
    {
        internal unsafe DetectAnomalies1ModelId(selriren.DetectAnomalies1ModelId* native)
        {
            Module1.ReadNative(native, this);
        }

        internal unsafe void Marshal(selriren.DetectAnomalies1ModelId* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial class DetectAnomalies2ModelId
    {
        internal unsafe DetectAnomalies2ModelId(selriren.DetectAnomalies2ModelId* native)
        {
            Module1.ReadNative(native, this);
        }

        internal unsafe void Marshal(selriren.DetectAnomalies2ModelId* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial class DetectFeaturesModelId
    {
        internal unsafe DetectFeaturesModelId(selriren.DetectFeaturesModelId* native)
        {
            Module1.ReadNative(native, this);
        }

        internal unsafe void Marshal(selriren.DetectFeaturesModelId* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial class DrawingStyle
    {
        internal unsafe DrawingStyle(selriren.DrawingStyle* native)
        {
            Module1.ReadNative(native, this);
        }

        internal unsafe void Marshal(selriren.DrawingStyle* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial class DynamicThresholdParams
    {
        internal unsafe DynamicThresholdParams(selriren.DynamicThresholdParams* native)
        {
            Module1.ReadNative(native, this);
        }

        internal unsafe void Marshal(selriren.DynamicThresholdParams* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct Edge1D
    {
        internal unsafe Edge1D(selriren.Edge1D* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.Edge1D* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct EdgeScanParams
    {
        internal unsafe EdgeScanParams(selriren.EdgeScanParams* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.EdgeScanParams* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct EdgeScanParams3D
    {
        internal unsafe EdgeScanParams3D(selriren.EdgeScanParams3D* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.EdgeScanParams3D* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct Ellipse2D
    {
        internal unsafe Ellipse2D(selriren.Ellipse2D* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.Ellipse2D* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct Extremum1D
    {
        internal unsafe Extremum1D(selriren.Extremum1D* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.Extremum1D* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct Extremum2D
    {
        internal unsafe Extremum2D(selriren.Extremum2D* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.Extremum2D* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial class FeatureClass
    {
        internal unsafe FeatureClass(selriren.FeatureClass* native)
        {
            Module1.ReadNative(native, this);
        }

        internal unsafe void Marshal(selriren.FeatureClass* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial class FileEnumItem
    {
        internal unsafe FileEnumItem(selriren.FileEnumItem* native)
        {
            Module1.ReadNative(native, this);
        }

        internal unsafe void Marshal(selriren.FileEnumItem* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct Gap1D
    {
        internal unsafe Gap1D(selriren.Gap1D* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.Gap1D* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct HistogramExtremum
    {
        internal unsafe HistogramExtremum(selriren.HistogramExtremum* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.HistogramExtremum* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial class HoughCircle
    {
        internal unsafe HoughCircle(selriren.HoughCircle* native)
        {
            Module1.ReadNative(native, this);
        }

        internal unsafe void Marshal(selriren.HoughCircle* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct ImageFormat
    {
        internal unsafe ImageFormat(selriren.ImageFormat* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.ImageFormat* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct ImageLocalExtremaVerification
    {
        internal unsafe ImageLocalExtremaVerification(selriren.ImageLocalExtremaVerification* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.ImageLocalExtremaVerification* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct ImageLocationCoordinateTransform
    {
        internal unsafe ImageLocationCoordinateTransform(selriren.ImageLocationCoordinateTransform* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.ImageLocationCoordinateTransform* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct IntensityThresholdParams
    {
        internal unsafe IntensityThresholdParams(selriren.IntensityThresholdParams* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.IntensityThresholdParams* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct Interval
    {
        internal unsafe Interval(selriren.Interval* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.Interval* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct LabeledPoint2D
    {
        internal unsafe LabeledPoint2D(selriren.LabeledPoint2D* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.LabeledPoint2D* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct Line2D
    {
        internal unsafe Line2D(selriren.Line2D* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.Line2D* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial class Line3D
    {
        internal unsafe Line3D(selriren.Line3D* native)
        {
            Module1.ReadNative(native, this);
        }

        internal unsafe void Marshal(selriren.Line3D* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial class LineScanCameraBasicParams
    {
        internal unsafe LineScanCameraBasicParams(selriren.LineScanCameraBasicParams* native)
        {
            Module1.ReadNative(native, this);
        }

        internal unsafe void Marshal(selriren.LineScanCameraBasicParams* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct LinearFunction
    {
        internal unsafe LinearFunction(selriren.LinearFunction* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.LinearFunction* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct LocalBlindness
    {
        internal unsafe LocalBlindness(selriren.LocalBlindness* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.LocalBlindness* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial class LocateObjectsModelId
    {
        internal unsafe LocateObjectsModelId(selriren.LocateObjectsModelId* native)
        {
            Module1.ReadNative(native, this);
        }

        internal unsafe void Marshal(selriren.LocateObjectsModelId* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial class LocatePointsModelId
    {
        internal unsafe LocatePointsModelId(selriren.LocatePointsModelId* native)
        {
            Module1.ReadNative(native, this);
        }

        internal unsafe void Marshal(selriren.LocatePointsModelId* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct Location
    {
        internal unsafe Location(selriren.Location* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.Location* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial class Object2D
    {
        internal unsafe Object2D(selriren.Object2D* native)
        {
            Module1.ReadNative(native, this);
        }

        internal unsafe void Marshal(selriren.Object2D* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct OcrCandidate
    {
        internal unsafe OcrCandidate(selriren.OcrCandidate* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.OcrCandidate* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct OcrDeployHint
    {
        internal unsafe OcrDeployHint(selriren.OcrDeployHint* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.OcrDeployHint* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial class OcrResult
    {
        internal unsafe OcrResult(selriren.OcrResult* native)
        {
            Module1.ReadNative(native, this);
        }

        internal unsafe void Marshal(selriren.OcrResult* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial class OutputSurfaceFormat
    {
        internal unsafe OutputSurfaceFormat(selriren.OutputSurfaceFormat* native)
        {
            Module1.ReadNative(native, this);
        }

        internal unsafe void Marshal(selriren.OutputSurfaceFormat* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial class PDF417Code
    {
        internal unsafe PDF417Code(selriren.PDF417Code* native)
        {
            Module1.ReadNative(native, this);
        }

        internal unsafe void Marshal(selriren.PDF417Code* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial class PDF417CodeParams
    {
        internal unsafe PDF417CodeParams(selriren.PDF417CodeParams* native)
        {
            Module1.ReadNative(native, this);
        }

        internal unsafe void Marshal(selriren.PDF417CodeParams* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial class PDF417DetectionParams
    {
        internal unsafe PDF417DetectionParams(selriren.PDF417DetectionParams* native)
        {
            Module1.ReadNative(native, this);
        }

        internal unsafe void Marshal(selriren.PDF417DetectionParams* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial class PinholeCameraBasicParams
    {
        internal unsafe PinholeCameraBasicParams(selriren.PinholeCameraBasicParams* native)
        {
            Module1.ReadNative(native, this);
        }

        internal unsafe void Marshal(selriren.PinholeCameraBasicParams* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct Plane3D
    {
        internal unsafe Plane3D(selriren.Plane3D* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.Plane3D* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct Point2D
    {
        internal unsafe Point2D(selriren.Point2D* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.Point2D* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct Point3D
    {
        internal unsafe Point3D(selriren.Point3D* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.Point3D* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial class Position3D
    {
        internal unsafe Position3D(selriren.Position3D* native)
        {
            Module1.ReadNative(native, this);
        }

        internal unsafe void Marshal(selriren.Position3D* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct ProfileEdge
    {
        internal unsafe ProfileEdge(selriren.ProfileEdge* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.ProfileEdge* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct ProfileRidge
    {
        internal unsafe ProfileRidge(selriren.ProfileRidge* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.ProfileRidge* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct ProfileSection
    {
        internal unsafe ProfileSection(selriren.ProfileSection* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.ProfileSection* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct ProfileStripe
    {
        internal unsafe ProfileStripe(selriren.ProfileStripe* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.ProfileStripe* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct QuadraticFunction
    {
        internal unsafe QuadraticFunction(selriren.QuadraticFunction* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.QuadraticFunction* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct Range
    {
        internal unsafe Range(selriren.Range* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.Range* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial class ReadCharactersModelId
    {
        internal unsafe ReadCharactersModelId(selriren.ReadCharactersModelId* native)
        {
            Module1.ReadNative(native, this);
        }

        internal unsafe void Marshal(selriren.ReadCharactersModelId* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct Rectangle2D
    {
        internal unsafe Rectangle2D(selriren.Rectangle2D* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.Rectangle2D* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial class RidgeScanParams3D
    {
        internal unsafe RidgeScanParams3D(selriren.RidgeScanParams3D* native)
        {
            Module1.ReadNative(native, this);
        }

        internal unsafe void Marshal(selriren.RidgeScanParams3D* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct Ring2D
    {
        internal unsafe Ring2D(selriren.Ring2D* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.Ring2D* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct SamplingParams
    {
        internal unsafe SamplingParams(selriren.SamplingParams* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.SamplingParams* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct Segment2D
    {
        internal unsafe Segment2D(selriren.Segment2D* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.Segment2D* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial class Segment3D
    {
        internal unsafe Segment3D(selriren.Segment3D* native)
        {
            Module1.ReadNative(native, this);
        }

        internal unsafe void Marshal(selriren.Segment3D* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct SegmentFittingField
    {
        internal unsafe SegmentFittingField(selriren.SegmentFittingField* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.SegmentFittingField* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial class SegmentInstancesModelId
    {
        internal unsafe SegmentInstancesModelId(selriren.SegmentInstancesModelId* native)
        {
            Module1.ReadNative(native, this);
        }

        internal unsafe void Marshal(selriren.SegmentInstancesModelId* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct SegmentScanField
    {
        internal unsafe SegmentScanField(selriren.SegmentScanField* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.SegmentScanField* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial class ShapeRegionDeprecated
    {
        internal unsafe ShapeRegionDeprecated(selriren.ShapeRegionDeprecated* native)
        {
            Module1.ReadNative(native, this);
        }

        internal unsafe void Marshal(selriren.ShapeRegionDeprecated* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct Size
    {
        internal unsafe Size(selriren.Size* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.Size* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct Sphere3D
    {
        internal unsafe Sphere3D(selriren.Sphere3D* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.Sphere3D* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct StringLabel
    {
        internal unsafe StringLabel(selriren.StringLabel* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.StringLabel* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial class Stripe1D
    {
        internal unsafe Stripe1D(selriren.Stripe1D* native)
        {
            Module1.ReadNative(native, this);
        }

        internal unsafe void Marshal(selriren.Stripe1D* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial class StripeScanParams
    {
        internal unsafe StripeScanParams(selriren.StripeScanParams* native)
        {
            Module1.ReadNative(native, this);
        }

        internal unsafe void Marshal(selriren.StripeScanParams* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial class StripeScanParams3D
    {
        internal unsafe StripeScanParams3D(selriren.StripeScanParams3D* native)
        {
            Module1.ReadNative(native, this);
        }

        internal unsafe void Marshal(selriren.StripeScanParams3D* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial class SurfaceCoordinatesFormat
    {
        internal unsafe SurfaceCoordinatesFormat(selriren.SurfaceCoordinatesFormat* native)
        {
            Module1.ReadNative(native, this);
        }

        internal unsafe void Marshal(selriren.SurfaceCoordinatesFormat* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct SurfaceEdge1D
    {
        internal unsafe SurfaceEdge1D(selriren.SurfaceEdge1D* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.SurfaceEdge1D* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct SurfaceExtremum
    {
        internal unsafe SurfaceExtremum(selriren.SurfaceExtremum* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.SurfaceExtremum* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial class SurfaceFormat
    {
        internal unsafe SurfaceFormat(selriren.SurfaceFormat* native)
        {
            Module1.ReadNative(native, this);
        }

        internal unsafe void Marshal(selriren.SurfaceFormat* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct SurfaceLocalExtremaVerification
    {
        internal unsafe SurfaceLocalExtremaVerification(selriren.SurfaceLocalExtremaVerification* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.SurfaceLocalExtremaVerification* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct SurfaceRidge1D
    {
        internal unsafe SurfaceRidge1D(selriren.SurfaceRidge1D* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.SurfaceRidge1D* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial class SurfaceStripe1D
    {
        internal unsafe SurfaceStripe1D(selriren.SurfaceStripe1D* native)
        {
            Module1.ReadNative(native, this);
        }

        internal unsafe void Marshal(selriren.SurfaceStripe1D* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial class TelecentricCameraBasicParams
    {
        internal unsafe TelecentricCameraBasicParams(selriren.TelecentricCameraBasicParams* native)
        {
            Module1.ReadNative(native, this);
        }

        internal unsafe void Marshal(selriren.TelecentricCameraBasicParams* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct ValueLimits
    {
        internal unsafe ValueLimits(selriren.ValueLimits* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.ValueLimits* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct ValueLimits_f64
    {
        internal unsafe ValueLimits_f64(selriren.ValueLimits_f64* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.ValueLimits_f64* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct Vector2D
    {
        internal unsafe Vector2D(selriren.Vector2D* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.Vector2D* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct Vector3D
    {
        internal unsafe Vector3D(selriren.Vector3D* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.Vector3D* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial class WeaverModelId
    {
        internal unsafe WeaverModelId(selriren.WeaverModelId* native)
        {
            Module1.ReadNative(native, this);
        }

        internal unsafe void Marshal(selriren.WeaverModelId* native)
        {
            Module1.WriteNative(this, native);
        }
    }

    public partial struct Pixel
    {
        internal unsafe Pixel(selriren.Pixel* native)
            : this()
        {
            Module1.ReadNative(native, ref this);
        }

        internal unsafe void Marshal(selriren.Pixel* native)
        {
            Module1.WriteNative(this, native);
        }
    }
}
