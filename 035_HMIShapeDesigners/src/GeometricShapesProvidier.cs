/*
 * Supplies the converters that tie Garmetra types to the type names used on HMI ports.
 * GetCustomConverters builds a fresh list on every call, wraps 48 types in one of two converter
 * kinds, and returns them as an array in the order added. Twelve types use
 * CopyingGarmetraConverter: the image, model, template, region and path types. The other 36 use
 * BasicGarmetraConverter. Single types are listed first, then the array types.
 */
using WelreVio;
using WelreVio.Data;
using WelreVio.Imaging;
using HMI.Data;
using System.Collections.Generic;

namespace HMI.ShapeDesigners
{
    /// <summary>
    /// Provides core library GARMETRA type converters.
    /// </summary>
    public class GeometricShapesProvidier : IUserGarmetraConvertersProvider
    {
        #region IUserGarmetraConvertersProvider Members
        /// <summary>
        /// Gets the custom converters array.
        /// </summary>
        /// <returns>GarmetraConverters array.</returns>
        public IGarmetraConverter[] GetCustomConverters()
        {
            // Each Garmetra type needs a converter under its type name, matching the GarmetraType attribute
            // names used by the editors, for example "EdgeModel" or "Rectangle2D"; a type without
            // one cannot be passed through the ports.
            List<IGarmetraConverter> converters = new List<IGarmetraConverter>();

            // Image, model and golden template types all use the copying converter. The model and
            // template editors in this assembly declare their Value ports with these same names,
            // such as "EdgeModel" and "GrayGoldenTemplate".
            converters.Add(new CopyingGarmetraConverter(typeof(GarmetraImage), "Image"));
            converters.Add(new CopyingGarmetraConverter(typeof(GarmetraEdgeModel), "EdgeModel"));
            converters.Add(new CopyingGarmetraConverter(typeof(GarmetraEdgeModel2), "EdgeModel2"));
            converters.Add(new CopyingGarmetraConverter(typeof(GarmetraGrayModel), "GrayModel"));
            converters.Add(new CopyingGarmetraConverter(typeof(GarmetraTextSegmentation), "TextSegmentation"));
            converters.Add(new CopyingGarmetraConverter(typeof(GarmetraOcrModel), "OcrModel"));
            converters.Add(new CopyingGarmetraConverter(typeof(GarmetraEdgeGoldenTemplate), "EdgeGoldenTemplate"));
            converters.Add(new CopyingGarmetraConverter(typeof(GarmetraGrayGoldenTemplate), "GrayGoldenTemplate"));
            // From here on most types use the basic converter. In this block, Region, RegionArray
            // and Path are the exceptions and use the copying one.
            converters.Add(new BasicGarmetraConverter(typeof(GarmetraPixel), "Pixel"));
            converters.Add(new BasicGarmetraConverter(typeof(GarmetraCircle2D), "Circle2D"));
            converters.Add(new CopyingGarmetraConverter(typeof(GarmetraRegion), "Region"));
            converters.Add(new BasicGarmetraConverter(typeof(GarmetraShapeRegion), "ShapeRegion"));
            // "RegionArray" is the type name that OcrModelEditor declares for its
            // ReferenceCharacters input port.
            converters.Add(new CopyingGarmetraConverter(typeof(GarmetraRegionArray), "RegionArray"));
            converters.Add(new BasicGarmetraConverter(typeof(GarmetraSegment2D), "Segment2D"));
            converters.Add(new BasicGarmetraConverter(typeof(GarmetraArc2D), "Arc2D"));
            converters.Add(new BasicGarmetraConverter(typeof(GarmetraPoint2D), "Point2D"));
            converters.Add(new BasicGarmetraConverter(typeof(GarmetraBox), "Box"));
            // "Rectangle2D" and, further down, "CoordinateSystem2D" are the names
            // TextSegmentationEditor declares for its Roi and RoiAlignment input ports.
            converters.Add(new BasicGarmetraConverter(typeof(GarmetraRectangle2D), "Rectangle2D"));
            converters.Add(new CopyingGarmetraConverter(typeof(GarmetraPath), "Path"));
            converters.Add(new BasicGarmetraConverter(typeof(GarmetraLine2D), "Line2D"));
            converters.Add(new BasicGarmetraConverter(typeof(GarmetraLocation), "Location"));
            converters.Add(new BasicGarmetraConverter(typeof(GarmetraCoordinateSystem2D), "CoordinateSystem2D"));
            converters.Add(new BasicGarmetraConverter(typeof(GarmetraCircleFittingField), "CircleFittingField"));
            converters.Add(new BasicGarmetraConverter(typeof(GarmetraArcFittingField), "ArcFittingField"));
            converters.Add(new BasicGarmetraConverter(typeof(GarmetraSegmentFittingField), "SegmentFittingField"));
            converters.Add(new BasicGarmetraConverter(typeof(GarmetraSegmentScanField), "SegmentScanField"));
            converters.Add(new BasicGarmetraConverter(typeof(GarmetraPathFittingField), "PathFittingField"));
            // The deprecated shape region is registered under its own name, separate from
            // "ShapeRegion", so each of the two types resolves to its own converter.
            converters.Add(new BasicGarmetraConverter(typeof(GarmetraShapeRegionDeprecated), "ShapeRegionDeprecated"));
            converters.Add(new BasicGarmetraConverter(typeof(GarmetraMatrix), "Matrix"));
            // The five model directory types use the basic converter, the same as the geometric
            // primitives.
            converters.Add(new BasicGarmetraConverter(typeof(GarmetraClassifyObjectModelDirectory), "ClassifyObjectModelDirectory"));
            converters.Add(new BasicGarmetraConverter(typeof(GarmetraDetectAnomalies1ModelDirectory), "DetectAnomalies1ModelDirectory"));
            converters.Add(new BasicGarmetraConverter(typeof(GarmetraDetectAnomalies2ModelDirectory), "DetectAnomalies2ModelDirectory"));
            converters.Add(new BasicGarmetraConverter(typeof(GarmetraDetectFeaturesModelDirectory), "DetectFeaturesModelDirectory"));
            converters.Add(new BasicGarmetraConverter(typeof(GarmetraSegmentInstancesModelDirectory), "SegmentInstancesModelDirectory"));

            // Array types are registered under the element name plus "Array". The array editors
            // pass only the element name, such as "Circle2D", to their base class.
            converters.Add(new BasicGarmetraConverter(typeof(GarmetraCircle2DArray), "Circle2DArray"));
            converters.Add(new BasicGarmetraConverter(typeof(GarmetraSegment2DArray), "Segment2DArray"));
            converters.Add(new BasicGarmetraConverter(typeof(GarmetraArc2DArray), "Arc2DArray"));
            converters.Add(new BasicGarmetraConverter(typeof(GarmetraPoint2DArray), "Point2DArray"));
            converters.Add(new BasicGarmetraConverter(typeof(GarmetraBoxArray), "BoxArray"));
            converters.Add(new BasicGarmetraConverter(typeof(GarmetraRectangle2DArray), "Rectangle2DArray"));
            // PathArray is the only array type here that uses the copying converter, matching the
            // single Path entry above.
            converters.Add(new CopyingGarmetraConverter(typeof(GarmetraPathArray), "PathArray"));
            converters.Add(new BasicGarmetraConverter(typeof(GarmetraLine2DArray), "Line2DArray"));
            converters.Add(new BasicGarmetraConverter(typeof(GarmetraLocationArray), "LocationArray"));
            converters.Add(new BasicGarmetraConverter(typeof(GarmetraCircleFittingFieldArray), "CircleFittingFieldArray"));
            converters.Add(new BasicGarmetraConverter(typeof(GarmetraArcFittingFieldArray), "ArcFittingFieldArray"));
            converters.Add(new BasicGarmetraConverter(typeof(GarmetraSegmentFittingFieldArray), "SegmentFittingFieldArray"));
            converters.Add(new BasicGarmetraConverter(typeof(GarmetraPathFittingFieldArray), "PathFittingFieldArray"));
            converters.Add(new BasicGarmetraConverter(typeof(GarmetraShapeRegionDeprecatedArray), "ShapeRegionDeprecatedArray"));

            // ToArray returns a new array on each call, so a caller may keep or change it without
            // affecting later results.
            return converters.ToArray();
        }
        #endregion
    }
}
