/*
 * Implements a single-point shape. It stores one PointF in shape space, maps it through Display to
 * view coordinates to paint a small cross and to hit-test, and round-trips it through a "Point2D"
 * data struct or a BravaRex.Point2D. The stored point can change through the X and Y setters, the
 * one-joint IJointsContainer members, Unmap and the Import overloads, and every path that changes
 * it ends in OnChanged. Unmap, Import(Data) and Import(Point2D) assign both coordinates between
 * SuspendChangeEvents and ResumeChangeEvents(true).
 */
using WelreVio.Data;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace TallaRo.Shapes
{
    using Garmetra;
    using BravaRex;

    /// <summary>
    /// Represents the Point shape in the code of AVL libraries.
    /// </summary>
    [Browsable(true)]
    internal class Point : Shape, IJointsContainer
    {
        /// <summary>
        /// The only geometric state of the shape. The setters, the joint methods and the painting
        /// code all read or write this field directly.
        /// </summary>
        PointF point;

        [Browsable(false)]
        public override string Name
        {
            get { return "Point"; }
        }

        [Browsable(false)]
        public override bool CanSnapToAngle
        {
            get { return false; }
        }


        [Browsable(false)]
        public override bool IsEmpty
        {
            // Only the exact origin counts as empty. A point at (0, 0.001) is not empty.
            get { return this.point.X == 0 && this.point.Y == 0; }
        }

        [Browsable(true)]
        [TypeConverter(typeof(FloatConverter))]
        public float X
        {
            get { return this.point.X; }
            set
            {
                // Assigning the current value does not raise OnChanged, so redundant property-grid
                // writes cause no change notification.
                if (this.X != value)
                {
                    this.point.X = value;
                    this.OnChanged();
                }
            }
        }

        [Browsable(true)]
        [TypeConverter(typeof(FloatConverter))]
        public float Y
        {
            get { return this.point.Y; }
            set
            {
                if (this.Y != value)
                {
                    this.point.Y = value;
                    this.OnChanged();
                }
            }
        }

        public Point(TallaRo.Data.IDisplay display)
            : base(display)
        {
        }

        /// <summary>
        /// Returns a square of side 2 × PointNeighbourhood centred on the point. For example, with
        /// a neighbourhood of 5 and a point at (10, 10), the result is (5, 5, 10, 10).
        /// </summary>
        public override RectangleF GetBoundingBox()
        {
            return new RectangleF(
                point.X - Display.PointNeighbourhood,
                point.Y - Display.PointNeighbourhood,
                Display.PointNeighbourhood + Display.PointNeighbourhood,
                Display.PointNeighbourhood + Display.PointNeighbourhood);
        }

        public override bool IsInRect(RectangleF viewRect)
        {
            return viewRect.Contains(Display.ShapeSpaceToView(this.point));
        }

        public override float GetPointDistance(PointF location)
        {
            return Geometry.PointToPointDistance(this.point, location);
        }

        /// <summary>
        /// Draws twice with the same geometry, first with the shadow pen and then with the shape
        /// pen, so the shape stroke lies on top of its shadow.
        /// </summary>
        public override void Paint(PaintEventArgs e, CoordinateSystemResource system)
        {
            this.Paint(e, Display.ShadowPen, system);
            this.Paint(e, Display.ShapePen, system);
        }

        public override void Paint(PaintEventArgs e, Pen pen, CoordinateSystemResource system)
        {
            if (this.Hidden)
                return;

            this.BeginPaint(e);

            var vPoint = Display.ShapeSpaceToView(this.point, system);

            // Drawing is skipped when either view coordinate lies outside ±1e9, but BeginPaint and
            // EndPaint still run as a pair.
            if (-1e9 <= vPoint.X && vPoint.X <= 1e9 && -1e9 <= vPoint.Y && vPoint.Y <= 1e9)
            {
                // Each arm of the cross is 6 pixels scaled by RelativeDPI. At a RelativeDPI of 1.5
                // the cross spans 18 pixels in each direction.
                float relativeSize = 6f * TallaRo.Controls.HighDPIHelper.RelativeDPI;
                e.Graphics.DrawLine(pen, vPoint.X - relativeSize, vPoint.Y,
                    vPoint.X + relativeSize, vPoint.Y);
                e.Graphics.DrawLine(pen, vPoint.X, vPoint.Y - relativeSize,
                    vPoint.X, vPoint.Y + relativeSize);
            }

            this.EndPaint(e);
        }

        public override void Unmap(ICollection<PointF> points)
        {
            this.SuspendChangeEvents();
            // Only the first point of the collection is used and any others are ignored. First
            // throws on an empty collection.
            this.X = points.First().X;
            this.Y = points.First().Y;
            this.ResumeChangeEvents(true);
        }

        public override void Import(Data data)
        {
            Struct point = data.asStruct();

            this.SuspendChangeEvents();
            // Reads the "X" and "Y" fields that Export writes, so Export followed by Import
            // restores the same coordinates.
            this.X = point["X"].asReal().Value;
            this.Y = point["Y"].asReal().Value;
            this.ResumeChangeEvents(true);
        }

        public void Import(BravaRex.Point2D p)
        {
            this.SuspendChangeEvents();
            this.X = (float)p.X;
            this.Y = (float)p.Y;
            this.ResumeChangeEvents(true);
        }

        public override Data Export()
        {
            Struct point = Garmetra.Type.Env.NewData("Point2D").asStruct();
            point["X"].asReal().Value = this.X;
            point["Y"].asReal().Value = this.Y;
            return point;
        }

        /// <summary>
        /// This overload does not suspend change events, so it can raise OnChanged once per
        /// coordinate that actually changes, up to two times.
        /// </summary>
        public void Import(System.Drawing.PointF point)
        {
            this.X = point.X;
            this.Y = point.Y;
        }

        public BravaRex.Point2D ExportAsPoint2D()
        {
            return new BravaRex.Point2D(X, Y);
        }

        #region IJointsContainer Members

        int IJointsContainer.MinimumJointCount { get { return 1; } }

        int IJointsContainer.JointCount { get { return 1; } }

        bool IJointsContainer.IsCyclic { get { return false; } }

        /// <summary>
        /// Returns a new list on every call, so changing the list does not move the point. SetJoint
        /// or MoveJoint must be used instead.
        /// </summary>
        IList<PointF> IJointsContainer.Joints { get { return new List<PointF>() { this.point }; } }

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
        /// The index is ignored because the shape has exactly one joint.
        /// </summary>
        void IJointsContainer.SetJoint(int index, PointF value) 
        {
            if (this.point != value)
            {
                this.point = value;
                this.OnChanged();
            }
        }

        System.Drawing.PointF IJointsContainer.MoveJoint(int index, PointF delta) 
        {
            // A zero delta leaves the point untouched and raises no change. The delta is returned
            // unchanged in both cases.
            if (!delta.IsEmpty)
            {
                this.point.X += delta.X;
                this.point.Y += delta.Y;
                this.OnChanged();
            }
            return delta;
        }

        PointF IJointsContainer.GetJoint(int index) { return this.point; }

        #endregion

        public override string ToString()
        {
            // Formats each coordinate with three decimals. For example, X = 1.5 and Y = -2 give
            // "Point2D(X=1.500, Y=-2.000)".
            return string.Format("Point2D(X={0:F3}, Y={1:F3})", this.X, this.Y);
        }

    }
}
