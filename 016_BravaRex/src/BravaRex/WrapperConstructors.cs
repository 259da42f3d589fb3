namespace BravaRex
{
    // The parameterless constructors of the wrappers: each starts with no native object, like
    // the wrappers whose constructors are written out.

    public partial class ScanMap
    {
        public unsafe ScanMap()
            : base(null)
        {
        }
    }

    public partial class BarcodeGrades
    {
        public unsafe BarcodeGrades()
            : base(null)
        {
        }
    }

    public partial class PCAModel
    {
        public unsafe PCAModel()
            : base(null)
        {
        }
    }

    public partial class KNNModel
    {
        public unsafe KNNModel()
            : base(null)
        {
        }
    }

    public partial class ImageValueCoordinateTransform
    {
        public unsafe ImageValueCoordinateTransform()
            : base(null)
        {
        }
    }

    public partial class ByteBuffer
    {
        public unsafe ByteBuffer()
            : base(null)
        {
        }
    }

    public partial class CharacterSample
    {
        public unsafe CharacterSample()
            : base(null)
        {
        }
    }

    public partial class ConfusionTable
    {
        public unsafe ConfusionTable()
            : base(null)
        {
        }
    }

    public partial class DataCode
    {
        public unsafe DataCode()
            : base(null)
        {
        }
    }

    public partial class EdgeGoldenTemplate
    {
        public unsafe EdgeGoldenTemplate()
            : base(null)
        {
        }
    }

    public partial class EdgeModel
    {
        public unsafe EdgeModel()
            : base(null)
        {
        }
    }

    public partial class EdgeModel2
    {
        public unsafe EdgeModel2()
            : base(null)
        {
        }
    }

    public partial class FittingMap
    {
        public unsafe FittingMap()
            : base(null)
        {
        }
    }

    public partial class GoPointPlot
    {
        public unsafe GoPointPlot()
            : base(null)
        {
        }
    }

    public partial class GoProfile
    {
        public unsafe GoProfile()
            : base(null)
        {
        }
    }

    public partial class GoldenTemplate2Model
    {
        public unsafe GoldenTemplate2Model()
            : base(null)
        {
        }
    }

    public partial class Heatmap
    {
        public unsafe Heatmap()
            : base(null)
        {
        }
    }

    public partial class Histogram
    {
        public unsafe Histogram()
            : base(null)
        {
        }
    }

    public partial class LensDistortion
    {
        public unsafe LensDistortion()
            : base(null)
        {
        }
    }

    public partial class OcrMlpModel
    {
        public unsafe OcrMlpModel()
            : base(null)
        {
        }
    }

    public partial class OcrModel
    {
        public unsafe OcrModel()
            : base(null)
        {
        }
    }

    public partial class OcrSvmModel
    {
        public unsafe OcrSvmModel()
            : base(null)
        {
        }
    }

    public partial class OrganicModel
    {
        public unsafe OrganicModel()
            : base(null)
        {
        }
    }

    public partial class Path
    {
        public unsafe Path()
            : base(null)
        {
        }
    }

    public partial class PathFittingField
    {
        public unsafe PathFittingField()
            : base(null)
        {
        }
    }

    public partial class Point3DGrid
    {
        public unsafe Point3DGrid()
            : base(null)
        {
        }
    }

    public partial class PointCloudCoordinateTransform
    {
        public unsafe PointCloudCoordinateTransform()
            : base(null)
        {
        }
    }

    public partial class Profile
    {
        public unsafe Profile()
            : base(null)
        {
        }
    }

    public partial class Region
    {
        public unsafe Region()
            : base(null)
        {
        }
    }

    public partial class MlpModel
    {
        public unsafe MlpModel()
            : base(null)
        {
        }
    }

    public partial class Surface
    {
        public unsafe Surface()
            : base(null)
        {
        }
    }

    public partial class AnyCameraModel
    {
        public unsafe AnyCameraModel()
            : base(null)
        {
        }
    }

    public partial class TelecentricCameraModel
    {
        public unsafe TelecentricCameraModel()
            : base(null)
        {
        }
    }

    public partial class PinholeCameraModel
    {
        public unsafe PinholeCameraModel()
            : base(null)
        {
        }
    }

    public partial class LineScanCameraModel
    {
        public unsafe LineScanCameraModel()
            : base(null)
        {
        }
    }

    public partial class Tensor
    {
        public unsafe Tensor()
            : base(null)
        {
        }
    }

    public partial class DataMatrixCodeParams
    {
        public unsafe DataMatrixCodeParams()
            : base(null)
        {
        }
    }

    public partial class DataMatrixDetectionParams
    {
        public unsafe DataMatrixDetectionParams()
            : base(null)
        {
        }
    }

    public partial class SvmModel
    {
        public unsafe SvmModel()
            : base(null)
        {
        }
    }

    public partial class TensorFormat
    {
        public unsafe TensorFormat()
            : base(null)
        {
        }
    }

    public partial class COMModelFull
    {
        public unsafe COMModelFull()
            : base(null)
        {
        }
    }

    public partial class COMModel
    {
        public unsafe COMModel()
            : base(null)
        {
        }
    }

    public partial class ScanMapState
    {
        public unsafe ScanMapState()
            : base(null)
        {
        }
    }

    public partial class ArcFittingMap
    {
        public unsafe ArcFittingMap()
            : base(null)
        {
        }
    }

    public partial class PixelLut
    {
        public unsafe PixelLut()
            : base(null)
        {
        }
    }

    public partial class CircleFittingMap
    {
        public unsafe CircleFittingMap()
            : base(null)
        {
        }
    }

    public partial class ColorizeImageState
    {
        public unsafe ColorizeImageState()
            : base(null)
        {
        }
    }

    public partial class Matrix
    {
        public unsafe Matrix()
            : base(null)
        {
        }
    }

    public partial class EnumerateFilesStateBase
    {
        public unsafe EnumerateFilesStateBase()
            : base(null)
        {
        }
    }

    public partial class License
    {
        public unsafe License()
            : base(null)
        {
        }
    }

    public partial class PathFittingMap
    {
        public unsafe PathFittingMap()
            : base(null)
        {
        }
    }

    public partial class SegmentFittingMap
    {
        public unsafe SegmentFittingMap()
            : base(null)
        {
        }
    }
}
