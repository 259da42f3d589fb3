// Parameterless constructors the Garmetra readers (012) call: the readers build an empty value
// and let the serializer fill it.
namespace BravaRex
{
    public partial class ArcFittingField
    {
        internal ArcFittingField()
        {
        }
    }

    public partial class Box3D
    {
        internal Box3D()
        {
        }
    }

    public partial class ClassifiedRectangle
    {
        internal ClassifiedRectangle()
        {
        }
    }

    public partial class ClassifyObjectModelId
    {
        internal ClassifyObjectModelId()
        {
        }
    }

    public partial class ColorThresholdParams
    {
        internal ColorThresholdParams()
        {
        }
    }

    public partial class DataMatrix
    {
        internal DataMatrix()
        {
        }
    }

    public partial class DetectAnomalies1ModelId
    {
        internal DetectAnomalies1ModelId()
        {
        }
    }

    public partial class DetectAnomalies2ModelId
    {
        internal DetectAnomalies2ModelId()
        {
        }
    }

    public partial class DetectFeaturesModelId
    {
        internal DetectFeaturesModelId()
        {
        }
    }

    public partial class DrawingStyle
    {
        internal DrawingStyle()
        {
        }
    }

    public partial class DynamicThresholdParams
    {
        internal DynamicThresholdParams()
        {
        }
    }

    public partial class FeatureClass
    {
        internal FeatureClass()
        {
        }
    }

    public partial class HoughCircle
    {
        internal HoughCircle()
        {
        }
    }

    public partial class LineScanCameraBasicParams
    {
        internal LineScanCameraBasicParams()
        {
        }
    }

    public partial class LocateObjectsModelId
    {
        internal LocateObjectsModelId()
        {
        }
    }

    public partial class LocatePointsModelId
    {
        internal LocatePointsModelId()
        {
        }
    }

    public partial class Object2D
    {
        internal Object2D()
        {
        }
    }

    public partial class OcrResult
    {
        internal OcrResult()
        {
        }
    }

    public partial class OutputSurfaceFormat
    {
        internal OutputSurfaceFormat()
        {
        }
    }

    public partial class PDF417Code
    {
        internal PDF417Code()
        {
        }
    }

    public partial class PDF417CodeParams
    {
        internal PDF417CodeParams()
        {
        }
    }

    public partial class PDF417DetectionParams
    {
        internal PDF417DetectionParams()
        {
        }
    }

    public partial class PinholeCameraBasicParams
    {
        internal PinholeCameraBasicParams()
        {
        }
    }

    public partial class Position3D
    {
        internal Position3D()
        {
        }
    }

    public partial class ReadCharactersModelId
    {
        internal ReadCharactersModelId()
        {
        }
    }

    public partial class RidgeScanParams
    {
        internal RidgeScanParams()
        {
        }
    }

    public partial class RidgeScanParams3D
    {
        internal RidgeScanParams3D()
        {
        }
    }

    public partial class Segment3D
    {
        internal Segment3D()
        {
        }
    }

    public partial class SegmentInstancesModelId
    {
        internal SegmentInstancesModelId()
        {
        }
    }

    public partial class ShapeRegionDeprecated
    {
        internal ShapeRegionDeprecated()
        {
        }
    }

    public partial class Stripe1D
    {
        internal Stripe1D()
        {
        }
    }

    public partial class StripeScanParams
    {
        internal StripeScanParams()
        {
        }
    }

    public partial class StripeScanParams3D
    {
        internal StripeScanParams3D()
        {
        }
    }

    public partial class SurfaceCoordinatesFormat
    {
        internal SurfaceCoordinatesFormat()
        {
        }
    }

    public partial class SurfaceFormat
    {
        internal SurfaceFormat()
        {
        }
    }

    public partial class SurfaceStripe1D
    {
        internal SurfaceStripe1D()
        {
        }
    }

    public partial class TelecentricCameraBasicParams
    {
        internal TelecentricCameraBasicParams()
        {
        }
    }

    public partial class WeaverModelId
    {
        internal WeaverModelId()
        {
        }
    }

    public partial class Circle3D
    {
        internal Circle3D()
        {
        }
    }

    public partial class Line3D
    {
        internal Line3D()
        {
        }
    }

    public partial class ShapeRegion
    {
        internal unsafe ShapeRegion()
            : this((selriren.ShapeRegion*)null)
        {
        }
    }
}
