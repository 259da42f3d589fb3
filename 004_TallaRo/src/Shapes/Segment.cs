/*
 * Implements a directed line-segment shape over a BravaRex.Segment2D, exposing Point1 and Point2
 * as PointF for editing. It paints as a line with an arrow cap at Point2, over a shadow copy drawn
 * first. The segment serves as a two-joint IJointsContainer, and as an IAxisShape whose axis runs
 * from Point1 to Point2 with distances measured from Point1. It round-trips through a "Segment2D"
 * data struct whose fields match between Import and Export.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TallaRo;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using WelreVio.Data;

namespace TallaRo.Shapes
{
    using Garmetra;
    using BravaRex;

    [Browsable(true)]
    internal class Segment : Shape, IJointsContainer, IAxisShape, IFittingShapeAxis, IShape
    {
        /// <summary>
        /// Every endpoint setter replaces the whole Segment2D, keeping the other endpoint.
        /// </summary>
        private BravaRex.Segment2D segment;

        [Browsable(false)]
        public override string Name
        {
            get { return "Segment"; }
        }

        [Browsable(false)]
        public override bool CanSnapToAngle
        {
            get { return true; }
        }

        [Browsable(false)]
        public override bool IsEmpty
        {
            // Empty means both endpoints coincide exactly, which gives a zero-length segment.
            get { return this.Point1 == this.Point2; }
        }

        [Browsable(true)]
        [TypeConverter(typeof(PointFConverter))]
        public PointF Point1
        {
            get {  return new PointF(this.segment.Point1.X, this.segment.Point1.Y); }
            set
            {
                if (value != this.Point1)
                {
                    this.segment = new Segment2D(new Point2D(value.X, value.Y), this.segment.Point2);
                    this.OnChanged();
                }
            }
        }

        [Browsable(true)]
        [TypeConverter(typeof(PointFConverter))]
        public PointF Point2
        {
            get { return new PointF(this.segment.Point2.X, this.segment.Point2.Y); }
            set
            {
                if (value != this.Point2)
                {
                    this.segment = new Segment2D(this.segment.Point1, new Point2D(value.X, value.Y));
                    this.OnChanged();
                }
            }
        }

        public Segment(TallaRo.Data.IDisplay display)
            : base(display)
        {
        }

        public override RectangleF GetBoundingBox()
        {
            return RectangleF.FromLTRB(
                Math.Min(Point1.X, Point2.X),
                Math.Min(Point1.Y, Point2.Y),
                Math.Max(Point1.X, Point2.X),
                Math.Max(Point1.Y, Point2.Y));
        }

        public override bool IsInRect(RectangleF viewRect)
        {
            // Both endpoints, mapped to view coordinates, must lie inside viewRect for the segment
            // to count as inside.
            var points = new PointF[] { this.Point1, this.Point2 };
            points = Display.ShapeSpaceToView(points);
            for (int i = 0; i < points.Length; i++)
                if (!viewRect.Contains(points[i]))
                    return false;

            return true;
        }

        public override float GetPointDistance(PointF location)
        {
            return Geometry.PointToSegmentDistance(this.Point1, this.Point2, location);
        }

        public override void Paint(PaintEventArgs e, CoordinateSystemResource system)
        {
            if (this.Hidden)
                return;
            // Each call creates two new pens and disposes them after use. The shadow pen copies
            // the colour and width of Display.ShadowPen and ends in ShadowArrowCap. The second pen
            // uses CurrentColor and ends in ArrowCap. Because the end cap goes at the last point
            // passed to DrawLines, the arrowhead sits on Point2.
            using (var shadowPen = new Pen(Display.ShadowPen.Color, Display.ShadowPen.Width))
            {
                shadowPen.EndCap = LineCap.Custom;
                shadowPen.CustomEndCap = Display.ShadowArrowCap;
                this.Paint(e, shadowPen, system);
            }
            using (var pen = new Pen(this.CurrentColor, Display.ShapePen.Width))
            {
                pen.EndCap = LineCap.Custom;
                pen.CustomEndCap = Display.ArrowCap;
                this.Paint(e, pen, system);
            }
        }

        public override void Paint(PaintEventArgs e, Pen pen, CoordinateSystemResource system)
        {
            if (this.Hidden)
                return;

            this.BeginPaint(e);

            var viewCornersF = Display.ShapeSpaceToView(
                new PointF[] { this.Point1, this.Point2 },
                system);

            // Draws the two mapped endpoints as one line, with no validity check on the view
            // coordinates.
            e.Graphics.DrawLines(pen, viewCornersF);

            this.EndPaint(e);
        }

        public override void Unmap(ICollection<PointF> points)
        {
            this.SuspendChangeEvents();
            // At least two points are needed. Only the first two are used, and with fewer the
            // segment is left unchanged while change events are still resumed.
            if (points.Count >= 2)
            {
                this.Point1 = points.First();
                this.Point2 = points.ElementAt(1);
            }
            this.ResumeChangeEvents(true);
        }

        public override void Import(Garmetra.Data data)
        {
            this.SuspendChangeEvents();
            Garmetra.Struct segment2d = data.asStruct();
            // Reads the nested X and Y of "Point1" and "Point2", matching the layout Export
            // writes.
            this.Point1 = new PointF(
                segment2d["Point1"].asStruct()["X"].asReal().Value,
                segment2d["Point1"].asStruct()["Y"].asReal().Value);
            this.Point2 = new PointF(
                segment2d["Point2"].asStruct()["X"].asReal().Value,
                segment2d["Point2"].asStruct()["Y"].asReal().Value);
            this.ResumeChangeEvents(true);
        }

        public override Data Export()
        {
            Garmetra.Struct segment2d = Garmetra.Type.Env.NewData("Segment2D").asStruct();
            segment2d["Point1"].asStruct()["X"].asReal().Value = Point1.X;
            segment2d["Point1"].asStruct()["Y"].asReal().Value = Point1.Y;
            segment2d["Point2"].asStruct()["X"].asReal().Value = Point2.X;
            segment2d["Point2"].asStruct()["Y"].asReal().Value = Point2.Y;
            return segment2d;
        }

        #region IJointsContainer Members

        int IJointsContainer.MinimumJointCount { get { return 1; } }

        int IJointsContainer.JointCount { get { return 2; } }

        bool IJointsContainer.IsCyclic { get { return false; } }

        IList<PointF> IJointsContainer.Joints { get { return new List<PointF>() { this.Point1, this.Point2 }; } }

        bool IJointsContainer.IsExpandable { get { return false; } }

        void IJointsContainer.InsertJoint(PointF value)
        {
            throw new InvalidOperationException("Cannot insert a joint to a non-expandable joint container.");
        }

        void IJointsContainer.RemoveJoint(PointF value)
        {
            throw new InvalidOperationException("Cannot remove a joint in a non-expandable joint container.");
        }

        /// <summary>
        /// Index 0 selects Point1, and any other index selects Point2.
        /// </summary>
        void IJointsContainer.SetJoint(int index, PointF value)
        {
            if (index == 0)
            {
                this.Point1 = value;
            }
            else
            {
                this.Point2 = value;
            }
        }

        System.Drawing.PointF IJointsContainer.MoveJoint(int index, PointF delta)
        {
            // A non-zero delta goes through the Point1 or Point2 setter and is followed by an
            // explicit OnChanged call. For example, index 0 with a delta of (3,-1) moves Point1
            // from (1,1) to (4,0). The delta is returned unchanged.
            if (!delta.IsEmpty)
            {
                if (index == 0)
                {
                    this.Point1 = new PointF(Point1.X + delta.X, Point1.Y + delta.Y);
                }
                else
                {
                    this.Point2 = new PointF(Point2.X + delta.X, Point2.Y + delta.Y);
                }
                this.OnChanged();
            }
            return delta;
        }

        PointF IJointsContainer.GetJoint(int index)
        {
            return ((index == 0) ? this.Point1 : this.Point2);
        }

        #endregion

        #region IAxisShape Members

        /// <summary>
        /// The Euclidean distance between the endpoints. For example, (0,0) to (3,4) gives 5.
        /// </summary>
        float IAxisShape.Length
        {
            get { return Geometry.PointToPointDistance(this.Point1, this.Point2); }
        }

        IEnumerable<PointF> IAxisShape.TangentPoints
        {
            get
            {
                // A zero-length segment yields no tangent points at all.
                if (this.Point1 == this.Point2)
                    yield break;
                yield return this.Point1;
                yield return this.Point2;
            }
        }

        IEnumerable<AxisSegment> IAxisShape.Segments
        {
            get 
            { 
                // Yields a single AxisSegment built from the midpoint, half the length and the
                // full length. For example, for (0,0) to (10,0) it uses GetPointAt(5), 5 and 10.
                yield return new AxisSegment(
                    ((IAxisShape)this).GetPointAt(((IAxisShape)this).Length / 2),
                    ((IAxisShape)this).Length / 2,
                    ((IAxisShape)this).Length); 
            }
        }

        float IAxisShape.PointToAxisDistance(PointF point)
        {
            return Geometry.PointToLineDistance(this.Point1, this.Point2, point);
        }

        float IAxisShape.GetPerpendicularLineAngleAtPoint(PointF point)
        {
            // Adds π/2 radians to the Point1→Point2 angle only when ContainsPoint accepts the
            // point, and returns NaN otherwise.
            if (this.ContainsPoint(point))
                return (float)(Geometry.FindAngle(this.Point1, this.Point2) + Math.PI / 2);
            else
                return float.NaN;
        }

        PointF IAxisShape.GetPointAt(float distance)
        {
            // Accepts distances from 0 to Length, measured from Point1 along the FindAngle
            // direction. For (2,3) to (12,3), where the angle is 0, a distance of 4 gives (6,3).
            // Values outside this range return a point whose coordinates are both NaN.
            if (distance >= 0 && distance <= ((IAxisShape)this).Length)
            {
                float a = (float)Geometry.FindAngle(this.Point1, this.Point2);
                float x = (float)(distance * Math.Cos(a));
                float y = (float)(distance * Math.Sin(a));
                return new PointF(Point1.X + x, Point1.Y + y);
            }

            return new PointF(float.NaN, float.NaN);
        }

        PointF IAxisShape.GetPointOnAxisProjection(PointF projectingPoint)
        {
            // Projects onto the line through the endpoints unless the segment distance is positive
            // infinity, in which case PointF.Empty is returned.
            if (!float.IsPositiveInfinity(Geometry.PointToSegmentDistance(this.Point1, this.Point2, projectingPoint)))
                return Geometry.PointProjectionOntoLine(this.Point1, this.Point2, projectingPoint);
            else
                return PointF.Empty;
        }

        #endregion

        public float? GetMaxFittingWidth()
        {
            // A segment always reports null here.
            return null;
        }

        public override string ToString()
        {
            return this.segment.ToString();
        }
    }
}
