/*
 * Represents an unbounded straight line as the coefficients of A·x + B·y + C = 0, held in a
 * BravaRex.Line2D. Unmap builds normalised coefficients from two points. GetSidePoints cuts the
 * line to the part visible in the display, and Paint draws that part. The A, B and C setters raise
 * OnChanged only on a real change; Unmap and Import set them between SuspendChangeEvents and
 * ResumeChangeEvents. Import and Export move the same three named fields to and from a Garmetra
 * data struct.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallaRo;
using TallaRo.Data;
using Garmetra;
using WelreVio.Data;
using WelreVio.Drawing;
using AVLType = BravaRex.Line2D;

namespace TallaRo.Shapes
{
    [Browsable(true)]
    class Line : Shape
    {
        #region private fields

        /// <summary>
        /// Backing store for A, B and C. The Line2D property returns this field.
        /// </summary>
        private AVLType line;

        #endregion
        #region public members

        [Browsable(false)]
        public override string Name
        {
            get { return "Line"; }
        }
        [Browsable(false)]
        public override bool CanSnapToAngle
        {
            get { return true; }
        }
        /// <summary>
        /// Only the all-zero line counts as empty, which is what Unmap produces from a wrong point
        /// count or two identical points.
        /// </summary>
        [Browsable(false)]
        public override bool IsEmpty
        {
            get
            {
                return (A == 0) && (B == 0) && (C == 0);
            }
        }
        [Browsable(false)]
        public AVLType Line2D
        {
            get { return line; }
        }
        [Browsable(true), TypeConverter(typeof(FloatConverter))]
        public float A
        {
            get { return line.CoefficientA; }
            set
            {
                // Assigning the current value again leaves the line unchanged and raises no change
                // event. B and C follow the same rule.
                if (value != A)
                {
                    line.CoefficientA = value;
                    OnChanged();
                }
            }
        }
        [Browsable(true), TypeConverter(typeof(FloatConverter))]
        public float B
        {
            get { return line.CoefficientB; }
            set
            {
                if (value != B)
                {
                    line.CoefficientB = value;
                    OnChanged();
                }
            }
        }
        [Browsable(true), TypeConverter(typeof(FloatConverter))]
        public float C
        {
            get { return line.CoefficientC; }
            set
            {
                if (value != C)
                {
                    line.CoefficientC = value;
                    OnChanged();
                }
            }
        }
        /// <summary>
        /// The normal vector (A, B) must be longer than 0.01, since 0.01² = 0.0001, for the line to
        /// have a usable direction.
        /// </summary>
        [Browsable(false)]
        public bool HasValidDirectionParameters
        {
            get
            {
                return A * A + B * B > 0.0001f;
            }
        }
        #endregion

        #region constructors

        public Line(IDisplay display)
            : base(display)
        {
        }

        #endregion
        #region methods
        /// <summary>
        /// Maps the view's top-left and bottom-right corners into shape space as p1 and p2. The
        /// range checks below treat p1 as the lower and p2 as the upper bound on each axis. When A
        /// and B are both near zero, the result is two (0,0) points.
        /// </summary>
        internal System.Drawing.PointF[] GetSidePoints()
        {
            var pts = new System.Drawing.PointF[2];
            if ((Math.Abs(A) < 0.001f) && (Math.Abs(B) < 0.001f))
                return pts;
            var p1 = Display.ViewToShapeSpace(new System.Drawing.Point(0, 0));
            var p2 = Display.ViewToShapeSpace(new System.Drawing.Point(Display.ClientRectangle.Width, Display.ClientRectangle.Height));

            // Near-vertical line: x = −C/A, spanning the view from p1.Y to p2.Y.
            if (Math.Abs(B) < 0.001f)
            {
                pts[0] = new System.Drawing.PointF(-(C / A), p1.Y);
                pts[1] = new System.Drawing.PointF(-(C / A), p2.Y);
                return pts;
            }
            // Near-horizontal line: y = −C/B, spanning the view from p1.X to p2.X.
            if (Math.Abs(A) < 0.001f)
            {
                pts[0] = new System.Drawing.PointF(p1.X, -(C / B));
                pts[1] = new System.Drawing.PointF(p2.X, -(C / B));
                return pts;
            }

            // yp1 and yp2 are the x values where the line meets y = p1.Y and y = p2.Y. xp1 and xp2
            // are the y values where it meets x = p1.X and x = p2.X. The x values are checked
            // against the X range and the y values against the Y range.
            var yp1 = (C + B * p1.Y) / -A;
            var yp2 = (C + B * p2.Y) / -A;
            var xp1 = (-p1.X * A - C) / B;
            var xp2 = (-p2.X * A - C) / B;
            // None of the four crossings falls inside the view, so there is no segment to draw and
            // null is returned.
            if ((yp1 < p1.X || yp1 > p2.X) && (yp2 < p1.X || yp2 > p2.X) &&
                (xp1 < p1.Y || xp1 > p2.Y) && (xp2 < p1.Y || xp2 > p2.Y))
                return null;

            // Here x grows with y. Each endpoint takes a crossing value when it is in range and
            // the view bound otherwise. Example: A=1, B=−1, C=0 (y = x) in a 0–10 view gives yp1 =
            // xp1 = 0 and yp2 = xp2 = 10, so the points are (0,0) and (10,10).
            if (yp1 < yp2)
            {
                if ((p1.X <= yp1) && (yp1 <= p2.X))
                    pts[0].X = yp1;
                else
                    pts[0].X = p1.X;
                if ((p1.Y <= xp1) && (xp1 <= p2.Y))
                    pts[0].Y = xp1;
                else
                    pts[0].Y = p1.Y;
                if ((p1.X <= yp2) && (yp2 <= p2.X))
                    pts[1].X = yp2;
                else
                    pts[1].X = p2.X;
                if ((p1.Y <= xp2) && (xp2 <= p2.Y))
                    pts[1].Y = xp2;
                else
                    pts[1].Y = p2.Y;
            }
            else
            {
                // Here x falls as y grows, so the smaller x is paired with the larger y. Example:
                // A=1, B=1, C=−10 in a 0–10 view gives yp2 = 0, xp1 = 10, yp1 = 10 and xp2 = 0, so
                // the points are (0,10) and (10,0).
                if ((p1.X <= yp2) && (yp2 <= p2.X))
                    pts[0].X = yp2;
                else
                    pts[0].X = p1.X;
                if ((p1.Y <= xp1) && (xp1 <= p2.Y))
                    pts[0].Y = xp1;
                else
                    pts[0].Y = p2.Y;
                if ((p1.X <= yp1) && (yp1 <= p2.X))
                    pts[1].X = yp1;
                else
                    pts[1].X = p2.X;
                if ((p1.Y <= xp2) && (xp2 <= p2.Y))
                    pts[1].Y = xp2;
                else
                    pts[1].Y = p1.Y;
            }

            return pts;
        }
        public override float GetPointDistance(System.Drawing.PointF location)
        {
            return Geometry.PointToLineDistance(new Geometry.Line(line.CoefficientA, line.CoefficientB, line.CoefficientC), location);
        }
        /// <summary>
        /// The line is unbounded, so it reports an empty box.
        /// </summary>
        public override System.Drawing.RectangleF GetBoundingBox()
        {
            return RectangleF.Empty;
        }
        /// <summary>
        /// The shadow pass is drawn first so the shape pen ends up on top.
        /// </summary>
        public override void Paint(PaintEventArgs e, CoordinateSystemResource system)
        {
            Paint(e, Display.ShadowPen, system);
            Paint(e, Display.ShapePen, system);
        }
        public override void Paint(PaintEventArgs e, Pen pen, CoordinateSystemResource system)
        {
            if (Hidden) return;
            // A line with A and B both zero has no direction and is skipped. Drawing also waits
            // until the converted points are non-null.
            if (A != 0 || B != 0)
            {
                PointF[] ptsInModelSpace = GetSidePoints();
                var pts = Display.ShapeSpaceToView(ptsInModelSpace, system);
                if (pts != null)
                {
                    BeginPaint(e);
                    e.Graphics.DrawLines(pen, pts);
                    EndPaint(e);
                }
            }
        }
        /// <summary>
        /// Exactly two points are needed; any other count zeroes all three coefficients through
        /// their setters, outside the suspended block.
        /// </summary>
        public override void Unmap(System.Collections.Generic.ICollection<System.Drawing.PointF> points)
        {
            if (points.Count != 2)
            {
                A = B = C = 0;
                return;
            }

            SuspendChangeEvents();

            var p1 = points.First();
            var p2 = points.Last();
            // Swaps the points when p1 lies after p2 on either axis, which fixes the orientation
            // of the resulting normal.
            if ((p1.Y > p2.Y) || (p1.X > p2.X))
            {
                var p = p2;
                p2 = p1;
                p1 = p;
            }

            // (A, B) is the direction (dx, dy) turned to (−dy, dx). C makes p1 satisfy the
            // equation. Example: (0,2) and (4,2) give A=0, B=4, C=−8, which scale to B=1, C=−2,
            // that is y − 2 = 0.
            A = -(p2.Y - p1.Y);
            B = (p2.X - p1.X);
            C = -p1.Y * B - p1.X * A;
            // Dividing by |(A,B)| makes the normal unit length. Identical points give length 0,
            // and the coefficients stay zero.
            float lenght = (float)Math.Sqrt(A*A + B*B);
            if (lenght > 0)
            {
                A/=lenght;
                B/=lenght;
                C/=lenght;
            }

            ResumeChangeEvents(true);
        }
        /// <summary>
        /// Reads the A, B and C real fields of the struct, in the same layout that Export writes.
        /// </summary>
        public override void Import(Garmetra.Data data)
        {
            SuspendChangeEvents();
            A = data.asStruct()["A"].asReal().Value;
            B = data.asStruct()["B"].asReal().Value;
            C = data.asStruct()["C"].asReal().Value;
            ResumeChangeEvents(true);
        }
        /// <summary>
        /// Creates a "Line2D" data struct and fills its A, B and C fields from the current
        /// coefficients.
        /// </summary>
        public override Garmetra.Data Export()
        {
            var line2Drec = Garmetra.Type.Env.NewData("Line2D").asStruct();
            line2Drec["A"].asReal().Value = A;
            line2Drec["B"].asReal().Value = B;
            line2Drec["C"].asReal().Value = C;
            return line2Drec;
        }
        public override string ToString()
        {
            return line.ToString();
        }
        #endregion
    }
}
