/*
 * A rectangle shape whose mask makes it either the rectangle itself or the ellipse inscribed in
 * it. Painting rotates the graphics about the corner and draws a translucent fill plus an outline.
 * Point distance is zero inside, the rectangle base distance outside a rectangular mask, and the
 * distance along the line to the ellipse centre for an ellipse. Import and Export nest the
 * rectangle data in a "Frame" field beside a "Mask" enum whose index 0 is the rectangle and any
 * other index the ellipse.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using TallaRo.Data;

namespace TallaRo.Shapes
{
    internal class ShapeRegionDeprecated : Rectangle
    {
        private RegionMask mask;

        public enum RegionMask
        {
            Rectangle = 0x0,
            Ellipse = 0x1,
        }

        [Browsable(false)]
        public override string Name
        {
            get { return "ShapeRegionDeprecated"; }
        }

        [Browsable(false)]
        public RegionMask Mask
        {
            get { return mask; }
            set
            {
                if (mask != value)
                {
                    mask = value;
                    OnChanged();
                }
            }
        }

        public ShapeRegionDeprecated(IDisplay display, RegionMask mask)
            : base(display)
        {
            // Raises a change only when the requested mask differs from the field's default,
            // Rectangle.
            Mask = mask;
        }

        public override void Paint( PaintEventArgs e, Pen pen, WelreVio.Data.CoordinateSystemResource system )
        {
            if (Hidden)
                return;

            BeginPaint(e);

            PointF viewCorner = Display.ShapeSpaceToView(new PointF(X, Y), system);
            float w = Width * this.Display.Scale * Display.CoordinateSystem.Scale;
            float h = Height * this.Display.Scale * Display.CoordinateSystem.Scale;

            // Prepare rotation in view space.
            e.Graphics.TranslateTransform(viewCorner.X, viewCorner.Y);
            // Translating to the corner, rotating and translating back makes the corner the pivot.
            // The axis-aligned draws below then appear rotated by the combined angle.
            e.Graphics.RotateTransform(Display.CoordinateSystem.Angle + Angle);
            e.Graphics.TranslateTransform(-viewCorner.X, -viewCorner.Y);

            using (SolidBrush alphaBrush = new SolidBrush(Color.FromArgb(128, pen.Color)))
            {
                if (Mask == RegionMask.Rectangle)
                {
                    e.Graphics.FillRectangle(alphaBrush, viewCorner.X, viewCorner.Y, w, h);
                    e.Graphics.DrawRectangle(pen, viewCorner.X, viewCorner.Y, w, h);
                }
                else
                {
                    e.Graphics.FillEllipse(alphaBrush, viewCorner.X, viewCorner.Y, w, h);
                    e.Graphics.DrawEllipse(pen, viewCorner.X, viewCorner.Y, w, h);
                }
            }

            EndPaint( e );
        }

        /// <summary>
        /// Intersects the line Ax+By+C=0 with the origin-centred ellipse x²/a²+y²/b²=1.
        /// Substituting y=-(C+Ax)/B gives the quadratic whose coefficients follow. For y=0 with a=2
        /// and b=1, this yields (-2,0) and (2,0). Both outputs stay null when there is no
        /// intersection.
        /// </summary>
        private void GetLineEllipseIntersections(BravaRex.Line2D line, float a, float b, out PointF? p1, out PointF? p2)
        {
            p1 = p2 = null;

            if (Math.Abs(a) < 0.001f) throw new ArgumentException("'a' cannot equals to 0.0.");
            if (Math.Abs(b) < 0.001f) throw new ArgumentException("'b' cannot equals to 0.0.");

            // For a near-vertical line, x is fixed at -C/A and y=±b√(1-x²/a²).
            if (Math.Abs(line.CoefficientB) < 0.001f && Math.Abs(line.CoefficientA) > 0.001f)
            {
                float y2 = 1 - line.CoefficientC * line.CoefficientC / (line.CoefficientA * line.CoefficientA * a * a);

                if (y2 >= 0)
                {
                    y2 = b * (float)Math.Sqrt(y2);
                    p1 = new PointF(-line.CoefficientC / line.CoefficientA, -y2);
                    p2 = new PointF(-line.CoefficientC / line.CoefficientA, y2);
                }
            }
            else
            {
                float A = line.CoefficientB * line.CoefficientB * b * b + line.CoefficientA * line.CoefficientA * a * a;
                float B = 2 * line.CoefficientA * line.CoefficientC * a * a;
                float C = a * a * (line.CoefficientC * line.CoefficientC - line.CoefficientB * line.CoefficientB * b * b);
                float D = B * B - 4 * A * C;

                if (D >= 0)
                {
                    float x1, x2;
                    float sqrD = (float)Math.Sqrt(D);

                    x1 = (-B - sqrD) / 2 / A;
                    p1 = new PointF(x1, (-line.CoefficientC - line.CoefficientA * x1) / line.CoefficientB);
                    x2 = (-B + sqrD) / 2 / A;
                    p2 = new PointF(x2, (-line.CoefficientC - line.CoefficientA * x2) / line.CoefficientB);
                }
            }
        }

        public override float GetPointDistance(PointF location)
        {
            // A degenerate rectangle with either side under 0.0001 is measured from its corner,
            // whatever the mask.
            if (Mask == RegionMask.Rectangle || Width - 0.0001f < 0 || Height - 0.0001f < 0)
            {
                if (Width - 0.0001f < 0 || Height - 0.0001f < 0)
                    return Geometry.PointToPointDistance(location, new PointF(X, Y));

                using (Matrix matrix = new Matrix())
                {
                    // Rotation is prepended, so the point is first translated by the negated
                    // corner and then rotated back. The inside test can then use 0..Width and
                    // 0..Height.
                    matrix.Rotate(-Angle);
                    matrix.Translate(-X, -Y);
                    var points = new PointF[] /* Move point to origin. */ { location };
                    matrix.TransformPoints(points);

                    if ((points[0].X >= 0) && (points[0].X <= Width) &&
                        (points[0].Y >= 0) && (points[0].Y <= Height))
                        return 0;

                    return base.GetPointDistance(location);
                }
            }
            else
            {
                // http://www.imagescape.com/forums/testtest/ellipse-v-line-collision-detection-t5084.html

                PointF p;

                // Move point to origin.
                using (Matrix matrix = new Matrix())
                {
                    // Corner plus half-diagonal r along atan(H/W) plus the shape angle is the
                    // centre. With width 4, height 2 and angle 0, the offset is (2,1).
                    float angle = (float)(Math.Atan(Height / Width) + Angle * Math.PI / 180);
                    float r = (float)Math.Sqrt(Width * Width + Height * Height) / 2;
                    matrix.Rotate(-Angle);
                    matrix.Translate(-X - r * (float)Math.Cos(angle), -Y - r * (float)Math.Sin(angle));
                    var points = new PointF[] { location };
                    matrix.TransformPoints(points);

                    // Turning a tall ellipse by 90° puts its major axis on X, which the semi-axis
                    // order below relies on.
                    if (Width < Height)
                    {
                        matrix.Reset();
                        matrix.Rotate(90);
                        matrix.TransformPoints(points);
                    }

                    p = points[0];
                }

                // a: small axis, b: large axis
                float b = Math.Max(Width, Height) / 2;
                float a = Math.Min(Width, Height) / 2;

                // check if the point is inside ellipse
                if ((p.X * p.X) / (b * b) + (p.Y * p.Y) / (a * a) <= 1)
                    return 0;

                // The line runs through the point and the centre. The nearer of its two crossings
                // with the ellipse gives the distance, measured along that line.
                var line = Geometry.GetTwoPointsLine(p, PointF.Empty);

                BravaRex.Line2D lineToOrigin = new BravaRex.Line2D(line.A, line.B, line.C);
                PointF? intersection1, intersection2;
                // b is passed as the X semi-axis and a as the Y semi-axis, because the major axis
                // was placed on X.
                GetLineEllipseIntersections(lineToOrigin, b, a, out intersection1, out intersection2);
                return Math.Min(
                    intersection1.HasValue ? Geometry.PointToPointDistance(intersection1.Value, p) : float.PositiveInfinity,
                    intersection2.HasValue ? Geometry.PointToPointDistance(intersection2.Value, p) : float.PositiveInfinity
                    );
            }
        }

        public override void Import(Garmetra.Data data)
        {
            base.Import(data.asStruct()["Frame"]);
            var maskEnum = data.asStruct()["Mask"].asEnum();
            // Selected value 0 maps to Rectangle, and any other value maps to Ellipse.
            Mask = maskEnum.SelectedValue == 0 ? RegionMask.Rectangle : RegionMask.Ellipse;
        }

        public override Garmetra.Data Export()
        {
            var data = Garmetra.Type.Env.NewData("ShapeRegionDeprecated").asStruct();
            var frame = base.Export().asStruct();
            data.SetField("Frame", frame);
            // The mask item is chosen by index in the root enum type: 0 for Rectangle and 1 for
            // Ellipse.
            var maskType = Garmetra.Type.Env.GetType("RectangularRoiMask").GetRootType().asEnumType();
            data.SetField("Mask", new Garmetra.Enum(maskType, maskType.GetItemIdent(Mask == RegionMask.Rectangle ? 0 : 1)));
            return data;
        }
    }
}
