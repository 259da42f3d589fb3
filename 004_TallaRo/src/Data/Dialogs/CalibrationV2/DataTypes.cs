/*
 * Holds the plain data objects that the calibration dialog passes between its steps: detector and
 * estimator settings, overall and per-image results, grids of image-to-world point pairs for the
 * world transform, and the dialog's progress flags. The types carry no logic beyond constructors,
 * one shape conversion and image disposal. The XML attributes mark which members take part in
 * XmlSerializer output.
 */
using TallaRo.Controls;
using TallaRo.Data;
using TallaRo.Data.Dialogs;
using TallaRo.Data.Dialogs.Properties;
using TallaRo.Shapes;
using BravaRex;
using ElementsPresenterControl;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Xml.Serialization;

namespace TallaRo.Data.Dialogs.CalibrationV2
{
    /// <summary>
    /// Default framing of a spatial map: a center point and scale, an integer pixel size, and four
    /// float edges.
    /// </summary>
    public class SpatialMapDefaultParameters
    {
        public Point2D CenterPoint { get; set; }
        public float Scale { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public float Top { get; set; }
        public float Bottom { get; set; }
        public float Right { get; set; }
        public float Left { get; set; }
    }

    public class ParametersSet
    {
        
        public PointsDetector CalibrationPointsDetector { get; set; }

        public CameraParametersEstimator CameraParametersEstimator { get; set; }

        public PointsDetector TransformEstimationBoardDetector { get; set; }

        public TransformEstimationMode TransformEstimationMode { get; set; }

        public List<TransformEstimationGrid> TransformEstimationGrids { get; set; }

        public bool TransformInvertedWorldY { get; set; }

        public float BoardThickness { get; set; }

        public Point2D? Origin { get; set; }

        public Point2D? WorldAxisX { get; set; }

        /// <summary>
        /// Starts as a DefaultOutputConfiguration instance, so a fresh parameter set has an output
        /// configuration without further setup.
        /// </summary>
        public SpatialMapGenerator.OutputConfiguration SpatialMapOutputConfiguration { get; set; } = new SpatialMapGenerator.DefaultOutputConfiguration();

    }
    public class GeneralData : GeneralStatistics
    {
        public CalibrationErrors CalibrationErrors { get; set; }

        public List<TransformEstimationGrid> TransformEstimationGrids { get; set; }

        public TransformEstimationErrors TransformErrors { get; set; }

        public RectificationTransform Transform { get; set; }

        public System.Drawing.Image CoveredRegionBitmap { get; set; }

        public AnyCameraModel CameraModel { get; set; }

        /// <summary>
        /// Only code in the same assembly can assign this.
        /// </summary>
        public LensDistortionModelType DistortionType { get; internal set; }
    }
    public class TransformEstimationGrid
    {
        /// <summary>
        /// Left out of XML, so a serialized grid keeps only ElementID, and after loading Element is
        /// null until it is set again.
        /// </summary>
        [XmlIgnore]
        public IElement Element { get; set; }

        public int? ElementID { get; set; }

        public Rectangle2D? BoundingRectangle { get; set; }

        public TransformEstimationPoint[] TransformPoints { get; set; }

        /// <summary>
        /// Needed by XmlSerializer, which builds instances through a public parameterless
        /// constructor.
        /// </summary>
        public TransformEstimationGrid() {}

        public TransformEstimationGrid(IEnumerable<TransformEstimationPoint> points)
        {
            BoundingRectangle = null;
            // ToArray copies the sequence into a new array, so later changes to the source
            // collection do not reach the grid; a null sequence throws ArgumentNullException.
            TransformPoints = points.ToArray();
        }

        public TransformEstimationGrid(Rectangle2D? rectangle)
        {
            BoundingRectangle = rectangle;
            // Grids built from a rectangle alone start with no point array (null, not empty).
            TransformPoints = null;
        }

        public TransformEstimationGrid(IElement element, Rectangle2D? rectangle)
        {
            Element = element;
            BoundingRectangle = rectangle;
            TransformPoints = null;
        }

        public TransformEstimationGrid(TallaRo.Shapes.Rectangle rectangle, IEnumerable<TransformEstimationPoint> points)
            :this(points)
        {
            BoundingRectangle = rectangle.Rectangle2D;
        }

        public TransformEstimationGrid(Rectangle2D? rectangle, IEnumerable<TransformEstimationPoint> points)
            : this(points)
        {
            BoundingRectangle = rectangle;
        }

        public TallaRo.Shapes.Rectangle GetBoundingRectangleShape(IDisplay display)
        {
            var rec = new TallaRo.Shapes.Rectangle(display);

            // Without a bounding rectangle, the shape keeps whatever position and size the
            // Rectangle constructor gives it.
            if (BoundingRectangle.HasValue)
            {
                rec.X = BoundingRectangle.Value.X;
                rec.Y = BoundingRectangle.Value.Y;
                rec.Width = BoundingRectangle.Value.Width;
                rec.Height = BoundingRectangle.Value.Height;
                rec.Angle = BoundingRectangle.Value.Angle;
            }

            return rec;
        }
    }
    [System.Diagnostics.DebuggerDisplay("WorldPoint = {WorldPoint}, Tag = {Tag}")]
    public class TransformEstimationPoint
    {
        public Point2D ImagePoint { get; set; }

        public Point2D WorldPoint { get; set; }

        public EditSource Tag { get; set; }

        public TransformEstimationPoint() { }

        public TransformEstimationPoint(Point2D imagePoint, Point2D worldPoint) 
        {
            ImagePoint = imagePoint;
            WorldPoint = worldPoint;
        }

        public TransformEstimationPoint(Point2D imagePoint, Point2D worldPoint, EditSource tag) : this(imagePoint, worldPoint)
        {
            Tag = tag;
        }
    }
    public class ElementData : ElementStatistics, IDisposable
    {
        public System.Drawing.Image Image { get; set; }

        public System.Drawing.Image RemappedImage { get; set; }

        public Point2D[] BoardPoints { get; set; }

        public string FileName { get; set; }

        public System.Drawing.Size Size { get; set; }

        public List<Segment2D> ErrorSegments { get; set; }

        public float? RMS { get; set; }

        /// <summary>
        /// Disposes both images but leaves the properties pointing at them, so reading them
        /// afterwards yields disposed images; null images are skipped.
        /// </summary>
        public void Dispose()
        {
            Image?.Dispose();

            RemappedImage?.Dispose();
        }
    }
    /// <summary>
    /// Progress flags of the dialog: whether the program changed, which of calibration, world plane
    /// and spatial map are computed, whether saving is on, and the current rectification transform.
    /// </summary>
    public class PluginOptions
    {
        public bool ProgramChanged { get; set; }

        public bool IsCalibrationComputed { get; set; }

        public bool IsWorldPlaneComputed { get; set; }

        public bool IsSpatialMapComputed { get; set; }

        public bool IsSavingEnabled { get; set; }

        public RectificationTransform RectificationTransform { get; set; }
    }
}
