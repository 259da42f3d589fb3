namespace BravaRex
{
    // The default value of each value type: the one its parameterless constructor gives.

    public partial struct Anchor3D
    {
        public static Anchor3D Default
        {
            get { return new Anchor3D(); }
        }
    }

    public partial struct AnnotatedPoint2D
    {
        public static AnnotatedPoint2D Default
        {
            get { return new AnnotatedPoint2D(); }
        }
    }

    public partial struct BarcodeGradingDiagnostic
    {
        public static BarcodeGradingDiagnostic Default
        {
            get { return new BarcodeGradingDiagnostic(); }
        }
    }

    public partial struct BlobSplittingParams
    {
        public static BlobSplittingParams Default
        {
            get { return new BlobSplittingParams(); }
        }
    }

    public partial struct Box
    {
        public static Box Default
        {
            get { return new Box(); }
        }
    }

    public partial struct CircleFittingField
    {
        public static CircleFittingField Default
        {
            get { return new CircleFittingField(); }
        }
    }

    public partial struct ClassConfidence
    {
        public static ClassConfidence Default
        {
            get { return new ClassConfidence(); }
        }
    }

    public partial struct CoordinateSystem2D
    {
        public static CoordinateSystem2D Default
        {
            get { return new CoordinateSystem2D(); }
        }
    }

    public partial struct Edge1D
    {
        public static Edge1D Default
        {
            get { return new Edge1D(); }
        }
    }

    public partial struct EdgeScanParams
    {
        public static EdgeScanParams Default
        {
            get { return new EdgeScanParams(); }
        }
    }

    public partial struct EdgeScanParams3D
    {
        public static EdgeScanParams3D Default
        {
            get { return new EdgeScanParams3D(); }
        }
    }

    public partial struct Ellipse2D
    {
        public static Ellipse2D Default
        {
            get { return new Ellipse2D(); }
        }
    }

    public partial struct Extremum1D
    {
        public static Extremum1D Default
        {
            get { return new Extremum1D(); }
        }
    }

    public partial struct Extremum2D
    {
        public static Extremum2D Default
        {
            get { return new Extremum2D(); }
        }
    }

    public partial struct Gap1D
    {
        public static Gap1D Default
        {
            get { return new Gap1D(); }
        }
    }

    public partial struct HistogramExtremum
    {
        public static HistogramExtremum Default
        {
            get { return new HistogramExtremum(); }
        }
    }

    public partial struct ImageFormat
    {
        public static ImageFormat Default
        {
            get { return new ImageFormat(); }
        }
    }

    public partial struct ImageLocalExtremaVerification
    {
        public static ImageLocalExtremaVerification Default
        {
            get { return new ImageLocalExtremaVerification(); }
        }
    }

    public partial struct ImageLocationCoordinateTransform
    {
        public static ImageLocationCoordinateTransform Default
        {
            get { return new ImageLocationCoordinateTransform(); }
        }
    }

    public partial struct IntensityThresholdParams
    {
        public static IntensityThresholdParams Default
        {
            get { return new IntensityThresholdParams(); }
        }
    }

    public partial struct LabeledPoint2D
    {
        public static LabeledPoint2D Default
        {
            get { return new LabeledPoint2D(); }
        }
    }

    public partial struct LinearFunction
    {
        public static LinearFunction Default
        {
            get { return new LinearFunction(); }
        }
    }

    public partial struct LocalBlindness
    {
        public static LocalBlindness Default
        {
            get { return new LocalBlindness(); }
        }
    }

    public partial struct Location
    {
        public static Location Default
        {
            get { return new Location(); }
        }
    }

    public partial struct OcrCandidate
    {
        public static OcrCandidate Default
        {
            get { return new OcrCandidate(); }
        }
    }

    public partial struct OcrDeployHint
    {
        public static OcrDeployHint Default
        {
            get { return new OcrDeployHint(); }
        }
    }

    public partial struct ProfileEdge
    {
        public static ProfileEdge Default
        {
            get { return new ProfileEdge(); }
        }
    }

    public partial struct ProfileRidge
    {
        public static ProfileRidge Default
        {
            get { return new ProfileRidge(); }
        }
    }

    public partial struct ProfileSection
    {
        public static ProfileSection Default
        {
            get { return new ProfileSection(); }
        }
    }

    public partial struct ProfileStripe
    {
        public static ProfileStripe Default
        {
            get { return new ProfileStripe(); }
        }
    }

    public partial struct QuadraticFunction
    {
        public static QuadraticFunction Default
        {
            get { return new QuadraticFunction(); }
        }
    }

    public partial struct Range
    {
        public static Range Default
        {
            get { return new Range(); }
        }
    }

    public partial struct Rectangle2D
    {
        public static Rectangle2D Default
        {
            get { return new Rectangle2D(); }
        }
    }

    public partial struct Ridge1D
    {
        public static Ridge1D Default
        {
            get { return new Ridge1D(); }
        }
    }

    public partial struct SamplingParams
    {
        public static SamplingParams Default
        {
            get { return new SamplingParams(); }
        }
    }

    public partial struct SegmentFittingField
    {
        public static SegmentFittingField Default
        {
            get { return new SegmentFittingField(); }
        }
    }

    public partial struct SegmentScanField
    {
        public static SegmentScanField Default
        {
            get { return new SegmentScanField(); }
        }
    }

    public partial struct Size
    {
        public static Size Default
        {
            get { return new Size(); }
        }
    }

    public partial struct SurfaceEdge1D
    {
        public static SurfaceEdge1D Default
        {
            get { return new SurfaceEdge1D(); }
        }
    }

    public partial struct SurfaceExtremum
    {
        public static SurfaceExtremum Default
        {
            get { return new SurfaceExtremum(); }
        }
    }

    public partial struct SurfaceLocalExtremaVerification
    {
        public static SurfaceLocalExtremaVerification Default
        {
            get { return new SurfaceLocalExtremaVerification(); }
        }
    }

    public partial struct SurfaceRidge1D
    {
        public static SurfaceRidge1D Default
        {
            get { return new SurfaceRidge1D(); }
        }
    }
}

namespace BravaRex
{
    public partial struct CoordinateSystem2D
    {
        /// <summary>
        /// A system at the given origin, not rotated (angle 0) and not scaled (scale 1).
        /// </summary>
        public CoordinateSystem2D(Point2D origin)
            : this(origin, 0.0f, 1.0f)
        {
        }

        public CoordinateSystem2D(Point2D origin, float angle, float scale)
        {
            m_origin = origin;
            m_angle = angle;
            m_scale = scale;
        }
    }

    public partial class ImageValueCoordinateTransform
    {
        internal unsafe ImageValueCoordinateTransform(selriren.ImageValueCoordinateTransform* own, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool isDataOwner)
            : this()
        {
            SetPtr(own, isDataOwner);
        }
    }
}
