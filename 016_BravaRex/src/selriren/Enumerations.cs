namespace selriren
{
    /// <summary>
    /// Native enumeration holder; the wrappers cast the managed enum values to Type.
    /// </summary>
    public static class AccumulationMode
    {
        public enum Type
        {
        }
    }

    /// <summary>
    /// Native enumeration holder; the wrappers cast the managed enum values to Type.
    /// </summary>
    public static class Anchor2D
    {
        public enum Type
        {
        }
    }

    /// <summary>
    /// Native enumeration holder; the wrappers cast the managed enum values to Type.
    /// </summary>
    public static class AngleMetric
    {
        public enum Type
        {
        }
    }

    /// <summary>
    /// Native enumeration holder; the wrappers cast the managed enum values to Type.
    /// </summary>
    public static class AngleRange
    {
        public enum Type
        {
        }
    }

    /// <summary>
    /// Native enumeration holder; the wrappers cast the managed enum values to Type.
    /// </summary>
    public static class AnyCameraModelType
    {
        public enum Type
        {
        }
    }

    /// <summary>
    /// Native enumeration holder; the wrappers cast the managed enum values to Type.
    /// </summary>
    public static class BoundingRectangleFeature
    {
        public enum Type
        {
        }
    }

    /// <summary>
    /// Native enumeration holder; the wrappers cast the managed enum values to Type.
    /// </summary>
    public static class ColorPalette
    {
        public enum Type
        {
        }
    }

    /// <summary>
    /// Native enumeration holder; the wrappers cast the managed enum values to Type.
    /// </summary>
    public static class CropScaleMode
    {
        public enum Type
        {
        }
    }

    /// <summary>
    /// Native enumeration holder; the wrappers cast the managed enum values to Type.
    /// </summary>
    public static class EdgeFilter
    {
        public enum Type
        {
        }
    }

    /// <summary>
    /// Native enumeration holder; the wrappers cast the managed enum values to Type.
    /// </summary>
    public static class HistogramInterpolationMethod
    {
        public enum Type
        {
        }
    }

    /// <summary>
    /// Native enumeration holder; the wrappers cast the managed enum values to Type.
    /// </summary>
    public static class ImageFileFormat
    {
        public enum Type
        {
        }
    }

    /// <summary>
    /// Native enumeration holder; the wrappers cast the managed enum values to Type.
    /// </summary>
    public static class InterpolationMethod
    {
        public enum Type
        {
        }
    }

    /// <summary>
    /// Native enumeration holder; the wrappers cast the managed enum values to Type.
    /// </summary>
    public static class KernelShape
    {
        public enum Type
        {
        }
    }

    /// <summary>
    /// Native enumeration holder; the wrappers cast the managed enum values to Type.
    /// </summary>
    public static class LensDistortionModelType
    {
        public enum Type
        {
        }
    }

    /// <summary>
    /// Native enumeration holder; the wrappers cast the managed enum values to Type.
    /// </summary>
    public static class MirrorDirection
    {
        public enum Type
        {
        }
    }

    /// <summary>
    /// Native enumeration holder; the wrappers cast the managed enum values to Type.
    /// </summary>
    public static class OcrModelType
    {
        public enum Type
        {
        }
    }

    /// <summary>
    /// Native enumeration holder; the wrappers cast the managed enum values to Type.
    /// </summary>
    public static class PlainType
    {
        public enum Type
        {
        }
    }

    /// <summary>
    /// Native enumeration holder; the wrappers cast the managed enum values to Type.
    /// </summary>
    public static class Polarity
    {
        public enum Type
        {
        }
    }

    /// <summary>
    /// Native enumeration holder; the wrappers cast the managed enum values to Type.
    /// </summary>
    public static class RectangleOrientation
    {
        public enum Type
        {
        }
    }

    /// <summary>
    /// Native enumeration holder; the wrappers cast the managed enum values to Type.
    /// </summary>
    public static class RegionConnectivity
    {
        public enum Type
        {
        }
    }

    /// <summary>
    /// Native enumeration holder; the wrappers cast the managed enum values to Type.
    /// </summary>
    public static class RegionContourMode
    {
        public enum Type
        {
        }
    }

    /// <summary>
    /// Native enumeration holder; the wrappers cast the managed enum values to Type.
    /// </summary>
    public static class ResizeMethod
    {
        public enum Type
        {
        }
    }

    /// <summary>
    /// Native enumeration holder; the wrappers cast the managed enum values to Type.
    /// </summary>
    public static class RotationDirection
    {
        public enum Type
        {
        }
    }

    /// <summary>
    /// Native enumeration holder; the wrappers cast the managed enum values to Type.
    /// </summary>
    public static class ShapeRegionType
    {
        public enum Type
        {
        }
    }
}
