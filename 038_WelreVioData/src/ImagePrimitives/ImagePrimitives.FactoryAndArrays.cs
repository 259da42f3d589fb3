/*
 * Turns typed binary data into drawable preview primitives: single 2D points, point arrays,
 * rotated rectangles, rings and generic arrays of nested primitives. PrimitiveFactory picks a
 * primitive class from a Garmetra type name or list structure, and SetData then fills it through
 * its LoadData override. Each primitive answers the same questions: its bounding box in data
 * coordinates, hit testing against a tolerance, detail and info text, and drawing through a
 * PreviewTransform with a ColorSource. Array primitives share a FixedIndex: when it is zero or
 * more, bounding box, hit testing and drawing look only at that element; otherwise they look at
 * every element.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using TallaRo;
using TallaRo.Data;
using TallaRo.Controls;
using TallaRo.Data.Visualization;
using Garmetra;
using ZENLEVIO.Common;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using String = System.String;

namespace WelreVio.Data.ImagePrimitives
{
    /// <summary>
    /// A single point drawn as a plus-shaped cross whose arm length and pen width are in screen
    /// pixels, scaled by the DPI factor.
    /// </summary>
    class Point2DPrimitive : BasePrimitive
    {
        /// <summary>
        /// Half the length of each cross arm in pixels; at a DPI factor of 1.5 this is (int)10.5 =
        /// 10. Point2DArrayPrimitive reuses it, so changing it affects both classes.
        /// </summary>
        public static readonly int CrossSize = (int)(7 * HighDPIHelper.RelativeDPI);
        public static readonly float LineWidth = (int)(3 * HighDPIHelper.RelativeDPI);
        public static readonly float SelectedLineWidth = (int)(5 * HighDPIHelper.RelativeDPI);
        protected PointF point;

        /// <summary>
        /// The index label is anchored at the point itself, converted to screen coordinates.
        /// </summary>
        public override Point GetIndexLocation(PreviewTransform t, RectangleF clip)
        {
            return new Point(t.TransformX(point.X), t.TransformY(point.Y));
        }

        /// <summary>
        /// Rejects any type not named Point2D, so the factory can fall back to another primitive
        /// when SetData fails.
        /// </summary>
        protected override unsafe bool LoadData(Garmetra.Type type, byte* data)
        {
            if (type.Name != "Point2D")
                return false;

            var rd = new Reader(data);
            // Reads two 32-bit floats in order, X then Y; the argument evaluation order of the
            // constructor keeps that order.
            point = new PointF(rd.ReadF32(), rd.ReadF32());

            return true;
        }

        protected override string GetDetails()
        {
            return String.Format("X:{0:0.000}; Y:{1:0.000}",
                point.X, point.Y);
        }

        /// <summary>
        /// Returns an empty box for a non-finite point, so infinite or NaN coordinates never reach
        /// union or clipping code.
        /// </summary>
        protected override RectangleF ComputeBoundingBox()
        {
            if (HasNoData)
                return RectangleF.Empty;
            if (!point.IsFinite())
                return Rectangle.Empty;

            //fix missing box issue: add 0.5 pixel so it is never empty box, fix dots clipped by clipping rect
            return new RectangleF(point.X - 0.5f, point.Y - 0.5f, 1f, 1f);
        }

        /// <summary>
        /// The accepted square is ±2·tolerance around the point, twice as wide as the per-point
        /// test in Point2DArrayPrimitive.
        /// </summary>
        public override bool HitTest(double x, double y, double tolerance)
        {
            if (HasNoData)
                return false;
            if (!point.IsFinite())
                return false;

            // Example: point (10,10) with tolerance 1 matches x in [8,12] and y in [8,12].
            return Math.Abs(x - point.X) <= tolerance * 2 && Math.Abs(y - point.Y) <= tolerance * 2;
        }

        protected override void Draw(Graphics g, ColorSource color, PreviewTransform t)
        {
            if (HasNoData)
                return;
            if (!point.IsFinite())
                return;

            // Converts the point once to integer screen pixels; both the clip test and the two arm
            // lines use these values.
            int tx = t.TransformX(point.X), ty = t.TransformY(point.Y);

            // highlight selected or hovered point
            int halfSize = color.SelectedMode ? CrossSize + (int)HighDPIHelper.RelativeDPI : CrossSize;

            // increase clip area to not get clipped
            var clipBounds = g.ClipBounds;
            // Inflating by the arm length keeps a cross whose centre lies just outside the clip,
            // but whose arms reach into it, from being skipped.
            clipBounds.Inflate(halfSize, halfSize);
            // Uses the centre only: a cross is drawn when its centre lies within halfSize of the
            // clip rectangle.
            if (!clipBounds.Contains(tx, ty))
                return;

            // Selected or hovered points get the thicker pen as well as the longer arms.
            using (var p = new Pen(color.Color, color.SelectedMode ? SelectedLineWidth : LineWidth))
            {
                // Horizontal arm, from tx - halfSize to tx + halfSize.
                g.DrawLine(p, tx - halfSize, ty, tx + halfSize, ty);
                // Vertical arm through the same centre.
                g.DrawLine(p, tx, ty - halfSize, tx, ty + halfSize);
            }
        }
    }

    /// <summary>
    /// A Point2DArray held as one flat PointF array rather than as one child primitive per point,
    /// so that loading, bounds and drawing of many points stay in a single object.
    /// </summary>
    class Point2DArrayPrimitive : BaseArrayPrimitive
    {
        /// <summary>
        /// Holds exactly pointCount entries after a successful LoadData; it may contain non-finite
        /// points, which every method skips.
        /// </summary>
        protected PointF[] points;
        protected int pointCount;

        public override int Count => pointCount;

        /// <summary>
        /// Accepts only a list type named Point2DArray whose items are Point2D, then reads a 32-bit
        /// count followed by count X/Y float pairs.
        /// </summary>
        protected override unsafe bool LoadData(Garmetra.Type type, byte* data)
        {
            if (type.Name != "Point2DArray" || type.GetRootType().Kind != TypeKind.LIST)
                return false;
            if (!String.Equals(type.GetRootType().asListType().ItemsType.Name, "Point2D"))
                return false;

            var rd = new Reader(data);
            pointCount = rd.ReadI32();
            // Counts above MaxArraySize (10000) are rejected before allocation; the previous
            // points stay in place because the array has not been replaced yet.
            if (pointCount > MaxArraySize)
                return false;
            points = new PointF[pointCount];
            for (int i = 0; i < points.Length; ++i)
                points[i] = new PointF(rd.ReadF32(), rd.ReadF32());

            return true;
        }

        public override string GetInfo()
        {
            return String.Format("[{0}]", pointCount);
        }

        protected override RectangleF ComputeBoundingBox()
        {
            if (HasNoData)
                return RectangleF.Empty;
            if (points == null || points.Length < 1)
                return RectangleF.Empty;

            //fix missing box issue: add 0.5 pixel so it's never an empty box, fix dots clipped by clipping rect
            if (FixedIndex >= 0)
            {
                if (FixedIndex < points.Length && points[FixedIndex].IsFinite())
                    return new RectangleF(points[FixedIndex].X - 0.5f, points[FixedIndex].Y - 0.5f, 1f, 1f);
                else
                    return RectangleF.Empty;
            }

            // Skips leading non-finite points so that min and max start from a real value.
            int i = 0;
            while (i < points.Length && !points[i].IsFinite())
                ++i;

            // Every point is non-finite, so there is nothing to bound.
            if (i >= points.Length)
                return Rectangle.Empty;

            float x_max, x_min;
            x_max = x_min = points[i].X;
            float y_max, y_min;
            y_max = y_min = points[i].Y;

            ++i;

            while (i < points.Length)
            {
                if (points[i].IsFinite())
                {
                    // The else-if is enough because the first finite point seeds both min and max,
                    // so no later value can be above max and below min at once.
                    if (points[i].X > x_max)
                        x_max = points[i].X;
                    else if (points[i].X < x_min)
                        x_min = points[i].X;

                    if (points[i].Y > y_max)
                        y_max = points[i].Y;
                    else if (points[i].Y < y_min)
                        y_min = points[i].Y;
                }

                ++i;
            }

            // Widens a zero-width axis by one unit on each side so the box is never empty; e.g.
            // all points at x = 5 give x from 4 to 6.
            if (x_min == x_max)
            {
                --x_min;
                ++x_max;
            }
            if (y_min == y_max)
            {
                --y_min;
                ++y_max;
            }

            // FromLTRB builds the box from the two corners.
            return RectangleF.FromLTRB(x_min, y_min, x_max, y_max);
        }

        public override bool HitTest(double x, double y, double tolerance)
        {
            if (HasNoData || points == null || points.Length == 0)
                return false;

            // Without a fixed index, any finite point inside ±tolerance on both axes is a hit; the
            // loop stops at the first one.
            if (FixedIndex < 0)
            {
                for (int i = 0; i < points.Length; ++i)
                    if (points[i].IsFinite() && Math.Abs(x - points[i].X) <= tolerance && Math.Abs(y - points[i].Y) <= tolerance)
                        return true;
            }
            else
            {
                // With a fixed index only that point is tested, and an out-of-range index never
                // hits.
                if (FixedIndex < points.Length && points[FixedIndex].IsFinite() &&
                    Math.Abs(x - points[FixedIndex].X) <= tolerance && Math.Abs(y - points[FixedIndex].Y) <= tolerance)
                    return true;
            }

            return false;
        }

        protected override void Draw(Graphics g, ColorSource color, PreviewTransform t)
        {
            if (HasNoData || points == null || points.Length < 1)
                return;

            // highlight selected or hovered point
            int halfSize = color.SelectedMode ? Point2DPrimitive.CrossSize + (int)HighDPIHelper.RelativeDPI : Point2DPrimitive.CrossSize;

            // increase clip area to not get clipped
            var clipBounds = g.ClipBounds;
            // Inflated once and reused for every point's centre test.
            clipBounds.Inflate(halfSize, halfSize);

            using (Pen p = new Pen(color.Color, color.SelectedMode ? Point2DPrimitive.SelectedLineWidth : Point2DPrimitive.LineWidth))
            {
                // Drawing every point: non-finite points get neither a cross nor an index label.
                if (FixedIndex < 0)
                {
                    for (int i = 0; i < points.Length; ++i)
                    {
                        if (points[i].IsFinite())
                        {
                            int tx = t.TransformX(points[i].X), ty = t.TransformY(points[i].Y);

                            if (clipBounds.Contains(tx, ty))
                            {
                                g.DrawLine(p, tx - halfSize, ty, tx + halfSize, ty);
                                g.DrawLine(p, tx, ty - halfSize, tx, ty + halfSize);
                            }

                            // The index label is placed one CrossSize down and to the right of the
                            // centre, and it is drawn even when the cross itself failed the clip
                            // test.
                            if (color.IndicesVisible)
                                DrawIndex(g, i, new Point(tx + Point2DPrimitive.CrossSize, ty + Point2DPrimitive.CrossSize), color);
                        }
                    }
                }
                else
                {
                    // With a fixed index only that point is drawn, and no index label is added.
                    if (FixedIndex < points.Length && points[FixedIndex].IsFinite())
                    {
                        int tx = t.TransformX(points[FixedIndex].X), ty = t.TransformY(points[FixedIndex].Y);

                        if (clipBounds.Contains(tx, ty))
                        {
                            g.DrawLine(p, tx - halfSize, ty, tx + halfSize, ty);
                            g.DrawLine(p, tx, ty - halfSize, tx, ty + halfSize);
                        }
                    }
                }

            }
        }
    }












    /// <summary>
    /// Provides mechanism for creation visualization primitives for given type.
    /// </summary>
    static class PrimitiveFactory
    {
        /// <summary>
        /// Converts given type name to basic visualization primitive.
        /// </summary>
        static BasePrimitive CreateBasicPrimitive(string typeName)
        {
            // Maps a type name to a new, empty primitive; several names may share one class, and
            // unknown names give null so CreatePrimitive can try the list path.
            switch (typeName)
            {
                case "Region":
                    return new RegionPrimitive();
                case "ShapeRegion":
                    return new ShapeRegionPrimitive();
                case "Box":
                    return new BoxPrimitive();
                case "ImageFormat":
                    return new ImageFormatPrimitive();
                case "Path":
                    return new PathPrimitive();
                case "Point2D":
                    return new Point2DPrimitive();
                case "AnnotatedPoint2D":
                    return new AnnotatedPoint2DPrimitive();
                case "Segment2D":
                    return new Segment2DPrimitive();
                case "Rectangle2D":
                    return new RectanglePrimitive();
                case "OcrResult":
                    return new OcrResultPrimitive();
                case "CoordinateSystem2D":
                    return new TransformPrimitive();
                case "Location":
                    return new LocationPrimitive();
                case "Circle2D":
                    return new CirclePrimitive();
                case "Ring2D":
                    return new Ring2DPrimitive();
                case "Ellipse2D":
                    return new Ellipse2DPrimitive();
                case "Line2D":
                    return new Line2DPrimitive();
                case "LinearFunction":
                    return new LinearFunctionPrimitive();
                case "Arc2D":
                    return new ArcPrimitive();

                case "Point2DArray":
                    return new Point2DArrayPrimitive();
                case "LocationArray":
                    return new LocationArrayPrimitive();
                case "AnnotatedPoint2DArray":
                    return new AnnotatedPoint2DArrayPrimitive();
                case "Segment2DArray":
                    return new Segment2DArrayPrimitive();
                // Edge1D and Ridge1D share one primitive, just as Stripe1D and Gap1D do.
                case "Edge1D":
                case "Ridge1D":
                    return new Edge1DPrimitive();
                case "Stripe1D":
                case "Gap1D":
                    return new Stripe1DPrimitive();
                // zgodnosc wsteczna
                case "ShapeRegionDeprecated":
                    return new ShapeRegionDeprecatedPrimitive();
                case "StringLabel":
                    return new StringLabelPrimitive();
                case "StringLabelArray":
                    return new StringLabelArrayPrimitive();
                case "LabeledPoint2D":
                    return new LabeledPoint2DPrimitive();
                case "LabeledPoint2DArray":
                    return new LabeledPoint2DArrayPrimitive();
                // Fitting-field types reuse the primitive of the shape being fitted as the generic
                // argument.
                case "CircleFittingField":
                    return new FittingFieldPrimitive<CirclePrimitive>();
                case "ArcFittingField":
                    return new FittingFieldPrimitive<ArcPrimitive>();
                case "PathFittingField":
                    return new FittingFieldPrimitive<PathPrimitive>();
                case "SegmentFittingField":
                    return new FittingFieldPrimitive<Segment2DPrimitive>();
                case "SegmentScanField":
                    return new SegmentScanField();
                case "PassFailStatus":
                    return new PassFailStatusPrimitive();
                case "Heatmap":
                    return new HeatmapPrimitive();

                case "ClassifiedRectangleArray":
                    return new ClassifiedRectangleArrayPrimitive();

                default:
                    return null;
            }
        }

        /// <summary>
        /// Creates array of primitives if type points that. Otherwise returns null.
        /// </summary>
        static PrimitivesArray CreateArrayPrimitive(Garmetra.Type itemType)
        {
            // Strips a single conditional or optional wrapper from the element type before looking
            // at its structure.
            var validType = GetNonNillableType(itemType);

            // Unwraps every list, conditional and optional layer, so a list of lists of Path still
            // yields Path here.
            Garmetra.Type coreType = GetCoreArrayItemType(validType);
            // True when the element is itself a list, which makes the result a nested array.
            bool isArray = validType.GetRootType().Kind == TypeKind.LIST;

            // Image-like core types give an array in image-like mode, whatever the nesting depth;
            // Path arrays have their own class.
            switch (coreType.Name)
            {
                case "Region":
                    // Uses the unwrapped item type's name as given, because
                    // PrimitivesArray.LoadData later compares it with the list's items type name.
                    return new ImageLikeColoredPrimitivesArray(itemType.Name);
                case "ShapeRegion":
                    return new ImageLikeColoredPrimitivesArray(itemType.Name);
                case "ImageFormat":
                    return new ImageLikeColoredPrimitivesArray(itemType.Name);
                case "Path":
                    return new PathArrayPrimitive(itemType.Name);
            }

            // Nested arrays get per-element colouring, so each sub-array is drawn in its own
            // colour.
            if (isArray)
            {
                return new ColoredPrimitivesArray(itemType.Name);
            }

            // Flat arrays of other types share one colour for all elements.
            return new PrimitivesArray(itemType.Name);
        }

        /// <summary>
        /// Removes only the outermost conditional or optional layer; a list or plain type is
        /// returned unchanged.
        /// </summary>
        private static Garmetra.Type GetNonNillableType(Garmetra.Type type)
        {
            switch (type.GetRootType().Kind)
            {
                case TypeKind.CONDITIONAL:
                    return type.GetRootType().asConditionalType().ItemType;
                
                case TypeKind.OPTIONAL:
                    return type.GetRootType().asOptionalType().ItemType;
                
                default:
                    return type;
                
            }
        }

        /// <summary>
        /// Recurses until the root kind is neither list, conditional nor optional; e.g.
        /// optional(list(list(Box))) ends at Box.
        /// </summary>
        private static Garmetra.Type GetCoreArrayItemType(Garmetra.Type type)
        {
            switch (type.GetRootType().Kind)
            {
                case TypeKind.LIST:
                    return GetCoreArrayItemType(type.GetRootType().asListType().ItemsType);
                case TypeKind.CONDITIONAL:
                    return GetCoreArrayItemType(type.GetRootType().asConditionalType().ItemType);
                case TypeKind.OPTIONAL:
                    return GetCoreArrayItemType(type.GetRootType().asOptionalType().ItemType);
                default:
                    return type;
            }
        }

        /// <summary>
        /// Creates visualization primitive from given type.
        /// </summary>
        public static BasePrimitive CreatePrimitive(Garmetra.Type type)
        {
            if (type == null)
                return null;

            // Unwraps one optional or conditional layer first, so an optional Box is handled as a
            // Box.
            type = GetNonNillableType(type);

            // A known type name wins over structure, so a list type named Point2DArray gets the
            // specialised point array rather than a generic PrimitivesArray.
            BasePrimitive p = CreateBasicPrimitive(type.Name);
            // Only lists fall back to an array primitive; any other unknown type leaves p null.
            if (p == null && type.GetRootType().Kind == TypeKind.LIST)
                p = CreateArrayPrimitive(type.GetRootType().asListType().ItemsType);
            return p;
        }

        /// <summary>
        /// Creates visualization primitive for given data.
        /// </summary>
        public static BasePrimitive CreatePrimitive(ZENLEVIO.Common.PortStreamRef data)
        {
            if (data == null)
                return null;

            // Picks the primitive class from the stream's type, then loads the data into it.
            BasePrimitive p = CreatePrimitive(data.Type);
            // A primitive whose LoadData rejects the data is not returned, so callers only receive
            // a primitive that holds loaded data, or null.
            if (p != null && !p.SetData(data))
                p = null;
            return p;
        }
    }

    /// <summary>
    /// Shared base for array-like primitives: the element count, a maximum size, an array-handling
    /// switch and a FixedIndex that selects a single element.
    /// </summary>
    abstract class BaseArrayPrimitive : BasePrimitive
    {
        /// <summary>
        /// Upper limit on the element count read from the data; LoadData rejects larger counts
        /// instead of allocating them.
        /// </summary>
        public const int MaxArraySize = 10000;
        private bool enableArrayHandling = false;
        /// <summary>
        /// -1 means no element is selected and the whole array is used.
        /// </summary>
        private int fixedIndex = -1;

        public abstract int Count
        {
            get;
        }

        /// <summary>
        /// Called only when FixedIndex actually changes, so subclasses can drop values cached for
        /// the previous selection.
        /// </summary>
        protected virtual void OnFixedIndexChanged() { }

        public bool EnableArrayHandling
        {
            get { return enableArrayHandling; }
            set
            {
                enableArrayHandling = value;
                // Turning array handling off always returns to whole-array mode by clearing the
                // fixed index through the property, which also runs the change hook.
                if (!enableArrayHandling)
                    FixedIndex = -1;
            }
        }

        public int FixedIndex
        {
            get { return fixedIndex; }

            set
            {
                // Setting the same value again does nothing, so cached data survives repeated
                // assignments.
                if (fixedIndex != value)
                {
                    fixedIndex = value;
                    OnFixedIndexChanged();
                }
            }
        }

        /// <summary>
        /// Places the index label at the top-left corner of the bounding box in screen space, or at
        /// Point.Empty when the box is empty.
        /// </summary>
        public override Point GetIndexLocation(PreviewTransform t, RectangleF clip)
        {
            var pt = GetBoundingBox();
            if (pt.IsEmpty)
                return Point.Empty;

            return t.Transform(pt.Location);
        }
    }

    /// <summary>
    /// An array made of one child primitive per element, created through PrimitiveFactory and kept
    /// between loads, with a cached info string and bounding box.
    /// </summary>
    class PrimitivesArray : BaseArrayPrimitive
    {
        /// <summary>
        /// The expected items type name; LoadData refuses lists whose items type has a different
        /// name.
        /// </summary>
        private string elementTypeName;
        protected readonly List<BasePrimitive> primitives = new List<BasePrimitive>();
        /// <summary>
        /// Lazily built size text such as [3][2-5]; null means it must be rebuilt.
        /// </summary>
        private string arrayName = null;
        /// <summary>
        /// Cached union of the children's boxes; RectangleF.Empty means it is not yet computed.
        /// </summary>
        private RectangleF boundingBox = RectangleF.Empty;

        public PrimitivesArray(string elementTypeName)
        {
            this.elementTypeName = elementTypeName;
            arrayName = null;
        }

        public override int Count => primitives.Count;

        /// <summary>
        /// Reads a 32-bit count, then walks the elements in place: each one gets a PortStreamRef at
        /// its current byte offset, and the reader skips past it by its type.
        /// </summary>
        protected override unsafe bool LoadData(Garmetra.Type type, byte* data)
        {
            if (type.GetRootType().Kind != TypeKind.LIST)
                return false;

            Garmetra.Type itemType = type.GetRootType().asListType().ItemsType;
            if (!String.Equals(itemType.Name, elementTypeName))
                return false;

            var rd = new Reader(data);
            int count = rd.ReadI32();
            if (count > MaxArraySize)
                return false;

            int i;

            // Base pointer of the reader's data; adding rd.Position gives the start of the current
            // element.
            byte* ptr = (byte*)rd.Data.ToPointer();

            for (i = 0; i < count; ++i)
            {
                PortStreamRef elementData = PortStreamRef.FromStream(itemType, new IntPtr(ptr + rd.Position));

                // reuse existing primitives if possible
                if (i < primitives.Count)
                {
                    if (!primitives[i].SetData(elementData))
                    {
                        if (primitives[i] != null)
                            primitives[i].Dispose();

                        primitives[i] = PrimitiveFactory.CreatePrimitive(elementData);
                    }
                }
                else
                {
                    // The factory can return null here; those entries are replaced below.
                    primitives.Add(PrimitiveFactory.CreatePrimitive(elementData));
                }

                // Advances the reader by the element's encoded size so the next element's offset
                // is right.
                rd.Skip(itemType);
            }

            // remove unused primitives
            if (primitives.Count > count)
            {
                // Children beyond the new count are disposed before their removal from the list.
                for (i = count; i < primitives.Count; ++i)
                    primitives[i].Dispose();

                primitives.RemoveRange(count, primitives.Count - count);
            }

            // replace missing primitives with invalid primitives
            for (i = 0; i < primitives.Count; ++i)
                if (primitives[i] == null)
                    primitives[i] = new InvalidPrimitive("INVALID ELEMENT");

            // force update data info
            arrayName = null;
            // The new data invalidates both the cached info text and the cached bounding box.
            boundingBox = RectangleF.Empty;

            return true;
        }

        /// <summary>
        /// Disposes every child before clearing the list, then lets the base class finish its own
        /// cleanup.
        /// </summary>
        protected override void Disposing()
        {
            foreach (var primitive in primitives)
                primitive.Dispose();
            primitives.Clear();

            base.Disposing();
        }

        /// <summary>
        /// Builds one bracket per nesting level; a level where sub-arrays differ in size shows a
        /// min-max range, e.g. 3 sub-arrays of sizes 2, 5 and 4 give [3][2-5].
        /// </summary>
        string GenerateArrayName()
        {
            List<ArraySizesRange> sizes = new List<ArraySizesRange>();
            // Dimension 0 holds this array's own count.
            AccumulateSizesOfItem(this, sizes, 0);
            AccumulateItemsSizes(sizes, 0);

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < sizes.Count; ++i)
                sb.AppendFormat("[{0}]", sizes[i]);

            return sb.ToString();
        }

        /// <summary>
        /// The first array seen at a dimension adds a new range entry; later ones only widen it.
        /// </summary>
        void AccumulateSizesOfItem(BaseArrayPrimitive primitive, List<ArraySizesRange> sizes, int dimension)
        {
            if (sizes.Count <= dimension)
                sizes.Add(new ArraySizesRange(primitive.Count));
            else
                sizes[dimension].ChangeRange(primitive.Count);
        }

        void AccumulateItemsSizes(List<ArraySizesRange> sizes, int dimension)
        {
            // Stops after ten nested levels, which bounds the recursion depth.
            if (dimension > 10)
                return;

            for (int i = 0; i < primitives.Count; ++i)
            {
                // Any array-like child, including Point2DArrayPrimitive, adds its count to the
                // next dimension.
                BaseArrayPrimitive pri = primitives[i] as BaseArrayPrimitive;
                if (pri != null)
                    AccumulateSizesOfItem(pri, sizes, dimension + 1);

                // Only PrimitivesArray children can be walked further, since their elements are
                // primitives too.
                var arrayPri = primitives[i] as PrimitivesArray;
                if (arrayPri != null)
                    arrayPri.AccumulateItemsSizes(sizes, dimension + 1);
            }
        }

        public override string GetInfo()
        {
            // Computed on first use after each load and then reused.
            if (arrayName == null)
                arrayName = GenerateArrayName();
            return arrayName;
        }

        /// <summary>
        /// The smallest and largest element count seen at one nesting level.
        /// </summary>
        private class ArraySizesRange
        {
            int min;
            int max;

            public ArraySizesRange(int value)
            {
                this.min = value;
                this.max = value;
            }

            public void ChangeRange(int value)
            {
                if (value > max)
                    max = value;
                if (value < min)
                    min = value;
            }

            public override string ToString()
            {
                // Equal bounds print as one number, e.g. 4; otherwise they print as 2-5.
                if (min == max)
                    return max.ToString();

                return String.Format("{0}-{1}", min, max);
            }
        }

        protected override RectangleF ComputeBoundingBox()
        {
            if (HasNoData)
                return RectangleF.Empty;
            // An empty cache triggers a rebuild, so an array whose children all have empty boxes
            // rebuilds on every call.
            if (boundingBox.IsEmpty)
            {
                if (FixedIndex < 0)
                {
                    // Only non-empty child boxes join the union, so elements without data do not
                    // stretch the box towards the origin.
                    foreach (var primitive in primitives)
                    {
                        var bbox = primitive.GetBoundingBox();
                        if (!bbox.IsEmpty)
                        {
                            if (boundingBox.IsEmpty)
                                boundingBox = bbox;
                            else
                                boundingBox = RectangleF.Union(boundingBox, bbox);
                        }
                    }
                }
                else
                {
                    // An out-of-range fixed index leaves the box empty.
                    if (FixedIndex < primitives.Count)
                        boundingBox = primitives[FixedIndex].GetBoundingBox();
                }
            }
            return boundingBox;
        }

        protected override void OnFixedIndexChanged()
        {
            // The cached box depends on FixedIndex, so it must be rebuilt after a change.
            boundingBox = RectangleF.Empty;
            base.OnFixedIndexChanged();
        }

        public override bool HitTest(double x, double y, double tolerance)
        {
            if (HasNoData)
                return false;

            // fast test whether the coordinates are mathcing any of the elements
            RectangleF bbox = ComputeBoundingBox();
            // Points outside the box enlarged by tolerance are rejected at once; an empty box
            // skips this filter and falls through to the per-element tests.
            if (!bbox.IsEmpty)
            {
                if (x < bbox.Left - tolerance || y < bbox.Top - tolerance ||
                    x > bbox.Right + tolerance || y > bbox.Bottom + tolerance)
                    return false;
            }

            if (FixedIndex < 0)
            {
                // Children without data are skipped; the first hit ends the search.
                foreach (var primitive in primitives)
                    if (!primitive.HasNoData && primitive.HitTest(x, y, tolerance))
                        return true;
            }
            else
            {
                if (FixedIndex < primitives.Count)
                {
                    var primitive = primitives[FixedIndex];
                    if (!primitive.HasNoData && primitive.HitTest(x, y, tolerance))
                        return true;
                }
            }

            return false;
        }

        protected override void Draw(Graphics g, ColorSource color, PreviewTransform t)
        {
            if (HasNoData)
                return;
            // With a fixed index only that child is drawn, with no array level change and no index
            // label.
            if (FixedIndex >= 0)
            {
                if (FixedIndex < primitives.Count)
                    primitives[FixedIndex].DrawPrimitive(g, color, t);
            }
            else
            {
                // One array level is pushed for all elements together, so they share the colour
                // state that the push sets up.
                color.PushArrayLevel();
                for (int i = 0; i < primitives.Count; ++i)
                {
                    if (!primitives[i].HasNoData)
                    {
                        primitives[i].DrawPrimitive(g, color, t);

                        if (color.IndicesVisible)
                            DrawIndex(g, i, primitives[i].GetIndexLocation(t, g.VisibleClipBounds), color);
                    }
                }
                color.PopArrayLevel();
            }
        }
    }

    /// <summary>
    /// A nested array that pushes an array level per element and, when colouring is enabled, moves
    /// to the next colour after each element.
    /// </summary>
    class ColoredPrimitivesArray : PrimitivesArray
    {
        public ColoredPrimitivesArray(string ElementTypeName) : base(ElementTypeName) { }

        public bool HasNestedColoredArray
        {
            get
            {
                // Checks only the first child, on the assumption that all elements of a list share
                // one structure.
                return primitives.Count > 0 && primitives[0] is ColoredPrimitivesArray;
            }
        }

        protected override void Draw(Graphics g, ColorSource color, PreviewTransform t)
        {
            if (HasNoData)
                return;

            if (FixedIndex >= 0)
            {
                if (FixedIndex < primitives.Count)
                    primitives[FixedIndex].DrawPrimitive(g, color, t);
            }
            else
            {
                for (int i = 0; i < primitives.Count; ++i)
                {
                    if (!primitives[i].HasNoData)
                    {
                        // Push and pop wrap each child separately, so every sub-array starts from
                        // its own level.
                        color.PushArrayLevel();
                        primitives[i].DrawPrimitive(g, color, t);

                        if (color.IndicesVisible)
                            DrawIndex(g, i, primitives[i].GetIndexLocation(t, g.VisibleClipBounds), color);

                        color.PopArrayLevel();
                    }

                    // The colour advances for every index, including children without data, so
                    // element i always gets the same colour.
                    if (color.IsColoringEnabled)
                        color.MoveToNextColor();
                }
            }
        }
    }

    /// <summary>
    /// Same drawing as ColoredPrimitivesArray, but it reports the image-like mode used for Region,
    /// ShapeRegion and ImageFormat arrays.
    /// </summary>
    class ImageLikeColoredPrimitivesArray : ColoredPrimitivesArray
    {
        public ImageLikeColoredPrimitivesArray(string elementTypeName) : base(elementTypeName) { }

        public override PrimitiveMode Mode => PrimitiveMode.ImageLike;
    }









    /// <summary>
    /// A rotated rectangle given by an origin corner, width, height and an angle in degrees, drawn
    /// as an outline plus a direction marker at the origin.
    /// </summary>
    class RectanglePrimitive : BasePrimitive
    {
        /// <summary>
        /// Half-size of the square around the origin that is added to the bounding box so the
        /// marker fits, and the marker's height in pixels before DPI scaling.
        /// </summary>
        const int circleRadius = 6;

        protected PointF Point { get; set; }
        protected float Angle { get; set; }
        protected float Width { get; set; }
        protected float Height { get; set; }

        /// <summary>
        /// Corners after rotation about Point: P1 at the end of the width side, P2 at the end of
        /// the height side, P3 diagonally opposite the origin.
        /// </summary>
        protected PointF P1, P2, P3;
        /// <summary>
        /// Cosine and sine of Angle, cached by PrecomputeData and used by both RotatePoint and
        /// PointToRectangleSpace.
        /// </summary>
        protected float SIN, COS;

        /// <summary>
        /// Copies every field and then recomputes the corners, so any change of geometry has to go
        /// through this method or through PrecomputeData.
        /// </summary>
        protected void SetRectangle(BravaRex.Rectangle2D rect)
        {
            Point = new PointF(rect.Origin.X, rect.Origin.Y);
            Angle = rect.Angle;
            Width = rect.Width;
            Height = rect.Height;

            PrecomputeData();
        }

        public override Point GetIndexLocation(PreviewTransform t, RectangleF clip)
        {
            return new Point(t.TransformX(Point.X), t.TransformY(Point.Y));
        }

        protected override unsafe bool LoadData(Garmetra.Type type, byte* data)
        {
            if (type.Name != "Rectangle2D")
                return false;

            SetRectangle(BravaRex.Garmetra.Convert.ToRectangle2D((IntPtr)data, true));
            PrecomputeData();
            return true;
        }

        /// <summary>
        /// Degrees become radians first; e.g. Angle 90 gives COS 0 and SIN 1, so with origin (0,0)
        /// and width 10, P1 = (0,10).
        /// </summary>
        protected void PrecomputeData()
        {
            double rads = 2 * Math.PI * Angle / 360d;
            COS = (float)Math.Cos(rads);
            SIN = (float)Math.Sin(rads);

            P1 = RotatePoint(Point.X + Width, Point.Y, Point);
            P2 = RotatePoint(Point.X, Point.Y + Height, Point);
            P3 = RotatePoint(Point.X + Width, Point.Y + Height, Point);
        }

        protected override string GetDetails()
        {
            return String.Format("X:{0:0.000}; Y:{1:0.000}; Width:{2:0.000}; Height:{3:0.000}; Angle:{4:0.000}",
                Point.X, Point.Y, Width, Height, Angle);
        }

        /// <summary>
        /// The box starts as a 2·handleSize square centred on the origin and is combined with the
        /// three other corners through UnionRect.
        /// </summary>
        protected RectangleF ComputeBoundingBoxInternal(int handleSize)
        {
            if (HasNoData)
                return RectangleF.Empty;
            return new RectangleF(Point.X - handleSize, Point.Y - handleSize, 2 * handleSize, 2 * handleSize)
                .UnionRect(P1).UnionRect(P2).UnionRect(P3);
        }

        protected override RectangleF ComputeBoundingBox()
        {
            return ComputeBoundingBoxInternal(circleRadius);
        }

        /// <summary>
        /// Hits the outline, not the interior: a point must lie inside the rectangle grown by
        /// tolerance but within tolerance of one of its edges.
        /// </summary>
        public override bool HitTest(double x, double y, double tolerance)
        {
            if (HasNoData)
                return false;

            // coords in rect space
            PointF p = PointToRectangleSpace(x, y);

            if (p.X >= -tolerance && p.Y >= -tolerance && p.X <= Width + tolerance && p.Y <= Height + tolerance)
            {
                if (p.X <= tolerance || p.Y <= tolerance || p.X >= Width - tolerance || p.Y >= Height - tolerance)
                    return true;
            }
            // Also hits the marker area just above the origin edge in rectangle space: X from
            // -tolerance to 3·tolerance and Y from -2·tolerance up to 0.
            if (p.X >= -tolerance && p.X <= tolerance * 3 && p.Y >= -tolerance * 2 && p.Y < 0)
                return true;

            return false;
        }

        /// <summary>
        /// Rotates (x,y) about O by the cached angle, using the standard rotation with COS and SIN.
        /// </summary>
        protected PointF RotatePoint(float x, float y, PointF O)
        {
            float u = x - O.X;
            float v = y - O.Y;

            return new PointF(O.X + u * COS - v * SIN, O.Y + v * COS + u * SIN);
        }

        protected PointF PointToRectangleSpace(double x, double y)
        {
            x -= Point.X;
            y -= Point.Y;

            // Inverse of RotatePoint: it rotates by the negative angle, so points on the rotated
            // width side come back with Y = 0.
            return new PointF((float)(x * COS + y * SIN), (float)(y * COS - x * SIN));
        }

        protected override void Draw(Graphics g, ColorSource color, PreviewTransform t)
        {
            if (HasNoData)
                return;

            // The marker is built in screen pixels around the transformed origin, so its size does
            // not change with zoom.
            var P = (PointF)t.Transform(Point);
            var hSize = 8f * HighDPIHelper.RelativeDPI;
            var vSize = circleRadius * HighDPIHelper.RelativeDPI;

            // Marker outline: the origin, a point vSize up, a point hSize further along, and a
            // point 2·hSize along at origin height, all rotated about P by the rectangle's angle.
            var path = new PointF[] {
                                P,
                                RotatePoint(P.X, P.Y - vSize, P),
                                RotatePoint(P.X + hSize, P.Y - vSize, P),
                                RotatePoint(P.X + 2 * hSize, P.Y, P) };

            g.FillPolygon(color.Brush, path);
            g.DrawLines(color.Pen, path);

            // Corners in the order P, P1, P3, P2 go round the perimeter; putting P3 second or
            // fourth would draw a crossed shape.
            g.DrawPolygon(color.Pen, new PointF[] {
                                P,
                                (PointF)t.Transform(P1),
                                (PointF)t.Transform(P3),
                                (PointF)t.Transform(P2)
                            });
        }
    }

    /// <summary>
    /// A solid variant: the interior is hit and filled, and no marker is drawn or padded for.
    /// </summary>
    class FilledRectanglePrimitive : RectanglePrimitive
    {
        protected override RectangleF ComputeBoundingBox()
        {
            // A handle size of 0 makes the box just the bounds of the four corners.
            return ComputeBoundingBoxInternal(0);
        }

        public override bool HitTest(double x, double y, double tolerance)
        {
            if (HasNoData)
                return false;

            PointF p = PointToRectangleSpace(x, y);
            // No tolerance is applied: only points inside the rectangle itself hit.
            return (p.X >= 0 && p.X <= Width && p.Y >= 0 && p.Y <= Height);
        }

        protected override void Draw(Graphics g, ColorSource color, PreviewTransform t)
        {
            if (HasNoData)
                return;
            var path = new PointF[] {
                                (PointF)t.Transform(Point),
                                (PointF)t.Transform(P1),
                                (PointF)t.Transform(P3),
                                (PointF)t.Transform(P2)
                            };

            // Fills with the shape background colour, then outlines with the source pen so the
            // edge stays visible.
            using (var b = new SolidBrush(color.ShapeBackgroundColor))
                g.FillPolygon(b, path);

            g.DrawPolygon(color.Pen, path);
        }
    }

    /// <summary>
    /// An annulus given by a centre, an outer radius and an inner radius.
    /// </summary>
    class Ring2DPrimitive : BasePrimitive
    {
        BravaRex.Ring2D ring;

        protected override unsafe bool LoadData(Garmetra.Type type, byte* data)
        {
            if (type.Name != "Ring2D")
                return false;

            ring = BravaRex.Garmetra.Convert.ToRing2D((IntPtr)data, true);
            return true;
        }

        public override Point GetIndexLocation(PreviewTransform t, RectangleF clip)
        {
            // The label sits on the outer circle, to the right of the centre.
            return new Point(t.TransformX(ring.X) + t.TransformWidth(ring.OuterRadius), t.TransformY(ring.Y));
        }

        protected override string GetDetails()
        {
            return String.Format("X:{0:0.000}; Y:{1:0.000}; Outer Radius:{2:0.000}; \u202D Inner Radius:{3:0.000}", // !!!ZOSTAW NA DOLE SPACJĘ!!!
                ring.X, ring.Y, ring.OuterRadius, ring.InnerRadius);
        }

        protected override RectangleF ComputeBoundingBox()
        {
            // Only the outer radius matters for the bounds.
            return Geometry.GetCircleBoundingRectangle(ring.X, ring.Y, ring.OuterRadius);
        }

        public override bool HitTest(double x, double y, double tolerance)
        {
            if (HasNoData)
                return false;
            // Uses the straight-line distance from the centre, so the hit area is the band between
            // the two radii widened by tolerance on each side.
            float dist = new PointF((float)x, (float)y).PointToPointDistance(new PointF(ring.X, ring.Y));
            if (dist > ring.OuterRadius + tolerance)
                return false;
            if (dist < ring.InnerRadius - tolerance)
                return false;
            return true;
        }

        protected override void Draw(Graphics graphics, ColorSource source, PreviewTransform t)
        {
            if (HasNoData)
                return;

            Point center = t.Transform(new PointF(ring.X, ring.Y));
            RectangleF bboxOuter = center.GetCircleBoundingRectangle(t.TransformWidth(ring.OuterRadius));
            RectangleF bboxInner = center.GetCircleBoundingRectangle(t.TransformWidth(ring.InnerRadius));
            // Nothing is drawn when the outer circle is zero or negative in size on screen.
            if (bboxOuter.Width <= 0 || bboxOuter.Height <= 0)
                return;

            using (var gp = new GraphicsPath())
            using (var b = new SolidBrush(source.ShapeBackgroundColor))
            {
                // Both ellipses go into one path; under GraphicsPath's default alternate fill mode
                // the inner ellipse is left as a hole when the path is filled.
                gp.AddEllipse(bboxOuter);
                gp.AddEllipse(bboxInner);
                graphics.FillPath(b, gp);
                graphics.DrawPath(source.Pen, gp);
            }
        }
    }
}
