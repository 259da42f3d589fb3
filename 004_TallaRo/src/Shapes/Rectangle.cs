/*
 * Implements a rotatable rectangle shape backed by a BravaRex.Rectangle2D, defined by an origin,
 * an angle, a width and a height. The corners computed by GetCorners feed the bounding box,
 * hit-testing, distance and painting. Painting also draws a small filled marker at the first
 * corner that follows the rotation. Every edit replaces the whole Rectangle2D and then calls
 * OnChanged. The override of OnChanged caches the width/height ratio that IBoxBoundable exposes.
 * Unmap builds the rectangle from dragged points and uses the Shift and Control modifier keys to
 * choose square or centred shapes.
 */
using TallaRo;
using TallaRo.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using WelreVio.Data;

namespace TallaRo.Shapes
{
    using Garmetra;
    using BravaRex;
    using System.Drawing.Drawing2D;

    [Browsable(true)]
    public class Rectangle : Shape, IBoxBoundable
    {
        /// <summary>
        /// Every setter builds a new Rectangle2D from the current one with a single value swapped,
        /// instead of modifying this field in place.
        /// </summary>
        private BravaRex.Rectangle2D rectangle;

        [Browsable(false)]
        public override string Name
        {
            get { return "Rectangle"; }
        }

        [Browsable(false)]
        public override bool CanSnapToAngle
        {
            // Angle snapping is offered only once the rectangle is already rotated. An
            // axis-aligned rectangle reports false.
            get { return this.Angle != 0; }
        }
        
        [Browsable(false)]
        public override bool IsEmpty
        {
            // Empty means either dimension is exactly zero. A negative width or height does not
            // make the rectangle empty.
            get { return this.Width == 0 || this.Height == 0; }
        }

        [Browsable(true)]
        [TypeConverter(typeof(FloatConverter))]
        public virtual float X 
        {
            get { return this.rectangle.Origin.X; }
            set
            {
                if (this.X != value)
                {
                    this.rectangle = new BravaRex.Rectangle2D(value, rectangle.Y, rectangle.Angle, rectangle.Width, rectangle.Height);
                    this.OnChanged();
                }
            }
        }

        [Browsable(true)]
        [TypeConverter(typeof(FloatConverter))]
        public virtual float Y
        {
            get { return this.rectangle.Origin.Y; }
            set
            {
                if (this.Y != value)
                {
                    this.rectangle = new BravaRex.Rectangle2D(rectangle.X, value, rectangle.Angle, rectangle.Width, rectangle.Height);
                    this.OnChanged();
                }
            }
        }

        [Browsable(true)]
        [TypeConverter(typeof(FloatConverter))]
        public float Angle
        {
            get { return this.rectangle.Angle; }
            set
            {
                if (this.Angle != value)
                {
                    // The previous rectangle is kept so that an Garmetra.Error from a change handler
                    // restores it before the error is rethrown. The bare throw keeps the original
                    // stack.
                    var tempRect = rectangle;
                    this.rectangle = new BravaRex.Rectangle2D(rectangle.X, rectangle.Y, value, rectangle.Width, rectangle.Height);
                    try
                    {
                        this.OnChanged();
                    }
                    catch (Garmetra.Error)
                    {
                        rectangle = tempRect;
                        throw;
                    }
                }
            }
        }

        [Browsable(true)]
        [TypeConverter(typeof(FloatConverter))]
        public float Width
        {
            get { return this.rectangle.Width; }
            set
            {
                if (this.rectangle.Width != value)
                {
                    // Uses the same rollback as Angle. If OnChanged throws a Garmetra.Error, the
                    // previous width is restored and the error is rethrown. The Height setter
                    // below follows the same pattern.
                    var tempRect = rectangle;
                    this.rectangle = new BravaRex.Rectangle2D(rectangle.X, rectangle.Y, rectangle.Angle, value, rectangle.Height);
                    try
                    {
                        this.OnChanged();
                    }
                    catch (Garmetra.Error)
                    {
                        rectangle = tempRect;
                        throw;
                    }
                }
            }
        }

        [Browsable(true)]
        [TypeConverter(typeof(FloatConverter))]
        public float Height
        {
            get { return this.rectangle.Height; }
            set
            {
                if (this.rectangle.Height != value)
                {
                    var tempRect = rectangle;
                    this.rectangle = new BravaRex.Rectangle2D(rectangle.X, rectangle.Y, rectangle.Angle, rectangle.Width, value);
                    try
                    {
                        this.OnChanged();
                    }
                    catch (Garmetra.Error)
                    {
                        rectangle = tempRect;
                        throw;
                    }
                }
            }
        }
        [Browsable(false)]
        public BravaRex.Rectangle2D Rectangle2D { get { return this.rectangle; } }
        /// <summary>
        /// Holds the last width/height ratio cached by OnChanged and exposed through
        /// IBoxBoundable.Ratio. It starts at 1 until a change with positive dimensions is seen.
        /// </summary>
        private float ratio = 1;

        public Rectangle(TallaRo.Data.IDisplay display)
            : base(display)
        {
            this.rectangle = new BravaRex.Rectangle2D();
        }

        public virtual PointF[] GetCorners()
        {
            return Geometry.GetRectangleCorners(rectangle.X, rectangle.Y, rectangle.Angle, rectangle.Width, rectangle.Height);
        }

        /// <summary>
        /// Builds the marker polygon in view space. Its four points (0,0), (0,-depth),
        /// (width,-depth) and (2·width,0) are sized by RelativeDPI. For example, at a RelativeDPI
        /// of 1 the marker is 16 by 6 pixels. The Matrix rotates these points by Angle in degrees
        /// and then moves them to the first view corner.
        /// </summary>
        public PointF[] GetGetGizmos(CoordinateSystemResource system)
        {
            var viewCorners = Display.ShapeSpaceToView(this.GetCorners(), system);
            
            var width = 8f * TallaRo.Controls.HighDPIHelper.RelativeDPI;
            var depth = 6f * TallaRo.Controls.HighDPIHelper.RelativeDPI;

            var points = new PointF[] {
                new PointF(0,0), 
                new PointF(0,-depth),
                new PointF(width, -depth),
                new PointF(2 * width, 0)
            };
            using (var tmx = new System.Drawing.Drawing2D.Matrix())
            {
                tmx.Translate(viewCorners[0].X, viewCorners[0].Y);
                tmx.Rotate(this.rectangle.Angle);
                tmx.TransformPoints(points);
            }
            return points;
        }

        public override RectangleF GetBoundingBox()
        {
            var points = GetCorners();
            // Returns the axis-aligned box around all four rotated corners, so for a non-zero
            // angle it is larger than Width × Height.
            return RectangleF.FromLTRB(points.Min(p => p.X), points.Min(p => p.Y), points.Max(p => p.X), points.Max(p => p.Y));
        }

        public override bool IsInRect(RectangleF viewRect)
        {
            var points = this.GetCorners();
            points = Display.ShapeSpaceToView(points);
            // The rectangle counts as inside only when all four corners, mapped to view
            // coordinates, lie within viewRect.
            for (int i = 0; i < points.Length; i++)
                if (!viewRect.Contains(points[i]))
                    return false;

            return true;
        }

        public override float GetPointDistance(PointF location)
        {
            var allCorners = GetCorners();

            float minDistance = float.PositiveInfinity;
            // Measures to each edge, from corner i to corner (i + 1) % 4, so the last edge wraps
            // from corner 3 back to corner 0. A point deep inside the rectangle gets its distance
            // to the nearest edge, not zero.
            for (int i = 0; i < 4; ++i)
            {
                minDistance = Math.Min(minDistance,
                    Geometry.PointToSegmentDistance(allCorners[i], allCorners[(i + 1) % 4], location));
            }

            return minDistance;
        }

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

            var corners = this.GetCorners();
            var viewCorners = Display.ShapeSpaceToView(corners, system);

            // The outline is skipped when any mapped corner fails GDIHelper.IsPointValid.
            if (viewCorners.All(GDIHelper.IsPointValid))
                e.Graphics.DrawPolygon(pen, viewCorners);

            // The marker is drawn only for positive dimensions and is filled in the pen colour
            // before being outlined. The brush is disposed after use.
            if (Width > 0 && Height > 0)
            {
                var gizmos = this.GetGetGizmos(system);
                if (gizmos.All(GDIHelper.IsPointValid))
                    using (var brush = new SolidBrush(pen.Color))
                    {
                        e.Graphics.FillPolygon(brush, gizmos);
                        e.Graphics.DrawPolygon(pen, gizmos);
                    }
            }

            this.EndPaint(e);
        }

        public override void Unmap(ICollection<PointF> points)
        {
            this.SuspendChangeEvents();
            // p1 and p2 are the min and max corners of all the dragged points. For example, the
            // points (10,20) and (40,5) give p1 = (10,5) and p2 = (40,20).
            var p1 = new PointF(points.Min(p => p.X), points.Min(p => p.Y));
            var p2 = new PointF(points.Max(p => p.X), points.Max(p => p.Y));
            
            // Modifier keys are compared for exact equality, so Shift alone, Control alone and
            // Shift+Control each select their own branch. Any other combination, such as
            // Shift+Alt, falls to the plain min/max box.
            if (Control.ModifierKeys == Keys.Shift)
            {
                // Square mode uses the larger extent as the side and grows away from the first
                // point. With the points (10,20) and (40,5), d is 30. X becomes p1.X = 10 because
                // 10 < 40, and Y becomes 20 − 30 = −10 because 20 is not less than 5. The result
                // is a 30 by 30 square.
                float d = Math.Max(Math.Abs(p2.X - p1.X), Math.Abs(p2.Y - p1.Y));
                PointF lstPoint = points.First();
                PointF flstPoint = points.Last();
                this.X = (lstPoint.X < flstPoint.X) ? p1.X : lstPoint.X - d;
                this.Y = (lstPoint.Y < flstPoint.Y) ? p1.Y : lstPoint.Y - d;
                this.Width = d;
                this.Height = d;
            }
            else if (Control.ModifierKeys == Keys.Control)
            {
                // Centred mode places the first point at the centre. With the points (10,20) and
                // (40,5), the result is X = −20, Y = 5, Width = 60 and Height = 30.
                this.X = points.First().X - Math.Abs(p2.X - p1.X);
                this.Y = points.First().Y - Math.Abs(p2.Y - p1.Y);
                this.Width = 2 * Math.Abs(p2.X - p1.X);
                this.Height = 2 * Math.Abs(p2.Y - p1.Y);
            }
            else if (Control.ModifierKeys == (Keys.Shift | Keys.Control))
            {
                // Centred square mode, on the same points, gives d = 30, so X = −20, Y = −10 and
                // the side is 60.
                float d = Math.Max(Math.Abs(p2.X - p1.X), Math.Abs(p2.Y - p1.Y));
                this.X = points.First().X - d;
                this.Y = points.First().Y - d;
                this.Width = d + d;
                this.Height = d + d;
            }
            else
            {
                this.X = p1.X;
                this.Y = p1.Y;
                this.Width = p2.X - p1.X;
                this.Height = p2.Y - p1.Y;
            }
            this.ResumeChangeEvents(true);
        }

        public override void Import(Garmetra.Data data)
        {
            // The fields are assigned through the setters in order, without suspending change
            // events. Each one that changes raises OnChanged. If Angle, Width or Height throws a
            // Garmetra.Error, the properties assigned before it stay applied.
            this.X = data
                .asStruct()["Origin"]
                .asStruct()["X"]
                .asReal()
                .Value;

            this.Y = data
                .asStruct()["Origin"]
                .asStruct()["Y"]
                .asReal()
                .Value;

            this.Angle = data
                .asStruct()["Angle"]
                .asReal()
                .Value;

            this.Width = data
                .asStruct()["Width"]
                .asReal()
                .Value;

            this.Height = data
                .asStruct()["Height"]
                .asReal()
                .Value;
        }

        public override Data Export()
        {
            // Writes the same "Origin", "Angle", "Width" and "Height" field layout that
            // Import(Data) reads.
            Struct rectExport = Garmetra.Type.Env.NewData("Rectangle2D").asStruct();
            rectExport["Origin"].asStruct()["X"].asReal().Value = X;
            rectExport["Origin"].asStruct()["Y"].asReal().Value = Y;
            rectExport["Angle"].asReal().Value = Angle;
            rectExport["Width"].asReal().Value = Width;
            rectExport["Height"].asReal().Value = Height;
            return rectExport;
        }

        public void Import(BravaRex.Rectangle2D rect)
        {
            // Replaces the rectangle with no equality check, so OnChanged runs even when the value
            // is the same.
            this.rectangle = rect;
            this.OnChanged();
        }

        public void Import(float x, float y, float angle, float width, float height)
        {
            this.X = x;
            this.Y = y;
            this.Angle = angle;
            this.Width = width;
            this.Height = height;
        }

        [Browsable(false)]
        public BravaRex.Rectangle2D Object { get { return this.rectangle; } }

        protected override void OnChanged()
        {
            // The ratio is refreshed only when Shift is not held and both dimensions exceed
            // 0.0001. For example, a width of 30 and a height of 15 give a ratio of 2. While Shift
            // is held, as in the square branch of Unmap, the earlier ratio is kept.
            if ((Control.ModifierKeys != Keys.Shift) && (Width > 0.0001f) && (Height > 0.0001f))
            {
                ratio = Width / Height;
            }
            base.OnChanged();
        }

        #region IBoxBoundable Members

        float IBoxBoundable.Ratio { get { return this.ratio; } }

        bool IBoxBoundable.CanRotate { get { return true; } }

        [Browsable(false)]
        public bool CanBeCropped { get { return false; } }
        
        RatioConstraint IBoxBoundable.RatioRelation { get { return RatioConstraint.Supported; } }

        BravaRex.Rectangle2D IBoxBoundable.BoundingRectangle
        {
            get { return this.rectangle; }
            set
            {
                // Assigning an equal rectangle, as judged by Equals, raises no change.
                if (!rectangle.Equals(value))
                {
                    this.rectangle = value;
                    this.OnChanged();
                }
            }
        }

        void IBoxBoundable.Move(PointF delta)
        {
            this.SuspendChangeEvents();
            // Shifts only the origin. Angle, width and height stay as they are.
            this.X += delta.X;
            this.Y += delta.Y;
            this.ResumeChangeEvents(true);
        }

        #endregion

        public override string ToString()
        {
            return this.rectangle.ToString();
        }

        public override bool ContainsPoint(PointF location)
        {
            // The cheap axis-aligned bounding-box test rejects far points first. Only points
            // inside that box reach the exact rotated-rectangle test.
            if (!GetBoundingBox().Contains(location))
            {
                return false;
            }
            bool isInPoly;
            BravaRexKit.AVL.TestPointInRectangle(new Point2D(location.X, location.Y), this.Rectangle2D, out isInPoly);
            return isInPoly;
        }
    }
}
