/*
 * Measures the angle at a vertex point between two legs, on top of the three-point preview
 * measurement base. The base class collects up to three points per view through mouse input and
 * stores them in image space. GetValues turns those points into degrees. CalcPaintRectangle and
 * DrawPreview widen the repaint area and add an arc at the vertex. InvalidateMeasurement sends the
 * formatted reading to the view, together with a copy handler that recomputes the value and puts
 * it into the copy event's data object as a Float.
 */
using WelreVio.Program;
using Garmetra;
using ZENLEVIO.Common;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WelreVio.Data.ImageViewTools
{
    /// <summary>
    /// Angle tool for previews.
    /// </summary>
    internal class PreviewAngleMeasurement : PreviewMeasurementBase
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="PreviewAngleMeasurement" /> class.
        /// </summary>
        public PreviewAngleMeasurement()
          : base(3)
        {
            Retranslate();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Translates the tool tip.
        /// </summary>
        public override void Retranslate()
        {
            Tip = Translator.Tr("Measures an angle on the preview.");
        }

        /// <summary>
        /// Gets tool icon.
        /// </summary>
        public override Image Icon
        {
            get { return Properties.Resources.angle_tool; }
        }

        /// <summary>
        /// Gets the tool tip.
        /// </summary>
        public override string Tip { get; set; }

        #endregion

        #region Drawing functions

        /// <summary>
        /// Returns one value: the angle in degrees, turning from the leg toward Points[0] to the
        /// leg toward Points[2] around the vertex Points[1]. A state without exactly three points,
        /// or with a leg shorter than 0.000001, yields a single zero, and that zero is what gets
        /// displayed and copied.
        /// </summary>
        protected override decimal[] GetValues(IDataView view)
        {
            var viewState = GetViewState(view);
            if (viewState.PointCount != 3)
                return new decimal[1];

            // Both legs start at the vertex Points[1], so their directions are compared around the
            // same point.
            Vector2D v1 = new Vector2D(viewState.Points[1], viewState.Points[0]);
            Vector2D v2 = new Vector2D(viewState.Points[1], viewState.Points[2]);
            if (v1.Length() < 0.000001 || v2.Length() < 0.000001)
                return new decimal[1];

            // A negative difference gets a full turn added. For example, legs at 30° and 10° give
            // -20°, which becomes 340°, so the reading keeps the turning direction instead of
            // showing a sign.
            double angle = v2.Angle() - v1.Angle();
            if (angle < 0)
                angle = 2.0 * Math.PI + angle;

            return new decimal[] { (decimal)(180 * angle / Math.PI) };
        }

        /// <summary>
        /// Grows the base rectangle so it also covers the arc drawn around the vertex. It must use
        /// the same radius as DrawPreview, or parts of the arc are left unrepainted when the points
        /// move.
        /// </summary>
        protected override Rectangle CalcPaintRectangle(ImageView view, DataViewStateObject viewState)
        {
            var rectangle = base.CalcPaintRectangle(view, viewState);

            if (viewState.PointCount == 3)
            {
                Point p0 = view.PointToControlSpace(viewState.Points[0]);
                Point p1 = view.PointToControlSpace(viewState.Points[1]);
                Point p2 = view.PointToControlSpace(viewState.Points[2]);
                Vector2D v1 = new Vector2D(p1, p0);
                Vector2D v2 = new Vector2D(p1, p2);

                // arc diameter may be at most 32px
                int arcDiameter = (int)Math.Min(Math.Min(v1.Length(), v2.Length()) / 2.0, 16);

                // Example: legs of 50 and 20 px give an arc radius of min(20/2, 16) = 10, so the
                // rectangle reaches at least 13 px on every side of the vertex.
                rectangle = Rectangle.FromLTRB(
                    Math.Min(rectangle.Left, p1.X - arcDiameter - paintRectangleMargin),
                    Math.Min(rectangle.Top, p1.Y - arcDiameter - paintRectangleMargin),
                    Math.Max(rectangle.Right, p1.X + arcDiameter + paintRectangleMargin),
                    Math.Max(rectangle.Bottom, p1.Y + arcDiameter + paintRectangleMargin));
            }
            return rectangle;
        }

        /// <summary>
        /// Paint calls this twice, first with the wider translucent background pens and then with
        /// the foreground pens. Each pass draws the base lines and crosses, then the arc.
        /// </summary>
        protected override void DrawPreview(Graphics g, ImageView view, Pen pen, Pen dashedPen, DataViewStateObject viewState)
        {
            base.DrawPreview(g, view, pen, dashedPen, viewState);
            if (viewState.PointCount == 3)
            {
                Point p0 = view.PointToControlSpace(viewState.Points[0]);
                Point p1 = view.PointToControlSpace(viewState.Points[1]);
                Point p2 = view.PointToControlSpace(viewState.Points[2]);
                Vector2D v1 = new Vector2D(p1, p0);
                Vector2D v2 = new Vector2D(p1, p2);

                // arc diameter may be at most 32px
                int arcDiameter = (int)Math.Min(Math.Min(v1.Length(), v2.Length()) / 2.0, 16);
                // The arc is skipped when the shorter leg is under 2 px, because the radius then
                // truncates to 0.
                if (arcDiameter > 0)
                {
                    // Converted to degrees because Graphics.DrawArc takes its start and sweep
                    // angles in degrees. A negative sweep gets 360 added, as in GetValues, so the
                    // arc spans the displayed angle.
                    float startAngle = (float)(v1.Angle() * 180.0 / Math.PI);
                    float sweepAngle = (float)(v2.Angle() * 180.0 / Math.PI) - startAngle;
                    if (sweepAngle < 0)
                        sweepAngle += 360;

                    // add a margin
                    startAngle -= 5;
                    // Starting 5° earlier and sweeping 10° further makes the arc overrun each leg
                    // by 5°.
                    sweepAngle += 10;

                    g.DrawArc(pen,
                      p1.X - (float)arcDiameter, p1.Y - (float)arcDiameter,
                      arcDiameter * 2, arcDiameter * 2,
                      startAngle, sweepAngle);
                }
            }
        }
        #endregion

        /// <summary>
        /// Copy handler passed to DisplayMeasurementValue. The sender must be a control whose
        /// parent is the ImageView. The current angle is recomputed and stored in the event's data
        /// object, both through CopyHelper and as a ("Real", value) tuple. Any exception leaves the
        /// data object as it was.
        /// </summary>
        private void Angle_Copied(object sender, ToolCopyEventArgs args)
        {
            if (sender is Control && (sender as Control).Parent is ImageView)
            {
                ImageView view = (sender as Control).Parent as ImageView;
                decimal[] values = GetValues(view);
                Garmetra.Data value;

                try
                {
                    value = new Float((float)(float)values[0]);

                    CopyHelper.FillDataObject(value, value.Type, args.DataObject);
                    args.DataObject.SetData(typeof(Tuple<string, Garmetra.Data>), new Tuple<string, Garmetra.Data>("Real", value));
                }
                catch (Exception)
                {
                }
            }
        }

        public override void InvalidateMeasurement(ImageView view)
        {
            base.InvalidateMeasurement(view);
            if (view == null || view.IsInErrorState)
                return;

            try
            {
                // Formats the reading with one decimal digit, so 12.34 shows as "12.3°".
                view.DisplayMeasurementValue(
                        Translator.Tr("Angle"),
                        string.Format("{0:F1}°", GetValues(view)[0]), Angle_Copied);
            }
            catch (OverflowException)
            {
                // This text is shown instead of a number when computing the value overflows.
                view.DisplayMeasurementValue(
                        Translator.Tr("Angle"),
                        Translator.Tr("Too large coordinates"), Angle_Copied);
            }
        }
    }
}
