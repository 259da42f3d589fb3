/*
 * Measures the distance between two points on the image preview, on top of the shared preview
 * measurement base capped at two points. The base class handles the mouse input that places and
 * drags the points. This class turns the points into a length and a direction, enlarges the
 * repaint area around the first point, and shows the length with a copy handler that exports it as
 * a Float.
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
    /// Length and angle tool for previews.
    /// </summary>
    internal class PreviewLengthMeasurement : PreviewMeasurementBase
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="PreviewLengthMeasurement" /> class.
        /// </summary>
        public PreviewLengthMeasurement()
          : base(2)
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
            Tip = Translator.Tr("Measures the distance between image elements.");
        }

        /// <summary>
        /// Gets tool icon.
        /// </summary>
        public override Image Icon
        {
            get { return Properties.Resources.length_tool; }
        }

        /// <summary>
        /// Gets the tool tip.
        /// </summary>
        public override string Tip { get; set; }

        #endregion

        #region Drawing functions

        /// <summary>
        /// Unlike the angle tool, this does not check PointCount: it always reads the first two
        /// slots of the point array, so with no points entered the length is zero. values[0] is the
        /// distance in image-space units, because Points hold image coordinates. values[1] is the
        /// direction from Points[0] to Points[1] in degrees. Only values[0] is shown or copied.
        /// </summary>
        protected override decimal[] GetValues(IDataView view)
        {
            var viewState = GetViewState(view);
            decimal[] values = new decimal[2];
            Vector2D v = new Vector2D(viewState.Points[0], viewState.Points[1]);
            decimal angle = (decimal)(v.Angle() * 180.0 / Math.PI);
            // The double-to-decimal cast throws OverflowException for values outside decimal's
            // range. InvalidateMeasurement turns that exception into the "Too large coordinates"
            // text.
            decimal length = (decimal)v.Length();
            values[0] = length;
            values[1] = angle;
            return values;
        }

        /// <summary>
        /// Extends the repaint area to a square centered on the first point, reaching half the
        /// on-screen segment length plus the margin on each side. For example, points 100 px apart
        /// cover p1 ± 53 px. On overflow, the base rectangle is returned unchanged.
        /// </summary>
        protected override Rectangle CalcPaintRectangle(ImageView view, DataViewStateObject viewState)
        {
            var rectangle = base.CalcPaintRectangle(view, viewState);
            if (viewState.PointCount == 2)
            {
                try
                {
                    Point p1 = view.PointToControlSpace(viewState.Points[0]);
                    Point p2 = view.PointToControlSpace(viewState.Points[1]);
                    Vector2D v = new Vector2D(p1, p2);
                    // label width
                    int labelSize = (int)((v.Length()) / 2.0);

                    rectangle = Rectangle.FromLTRB(
                        Math.Min(rectangle.Left, p1.X - labelSize - paintRectangleMargin),
                        Math.Min(rectangle.Top, p1.Y - labelSize - paintRectangleMargin),
                        Math.Max(rectangle.Right, p1.X + labelSize + paintRectangleMargin),
                        Math.Max(rectangle.Bottom, p1.Y + labelSize + paintRectangleMargin));
                }
                catch (OverflowException)
                {
                }
            }
            return rectangle;
        }
        #endregion

        /// <summary>
        /// Same copy path as the angle tool, but here the value is recomputed inside the try block,
        /// so an overflow while computing it is swallowed as well.
        /// </summary>
        private void Length_Copied(object sender, ToolCopyEventArgs args)
        {
            if (sender is Control && (sender as Control).Parent is ImageView)
            {
                ImageView view = (sender as Control).Parent as ImageView;
                Garmetra.Data value;

                try
                {
                    decimal[] values = GetValues(view);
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

            var viewState = GetViewState(view);
            try
            {
                decimal[] values = GetValues(view);
                // Formats the length with one decimal digit and a px suffix, so 141.42 shows as
                // "141.4px".
                view.DisplayMeasurementValue(Translator.Tr("Length"), string.Format("{0:F1}px", values[0]), Length_Copied);
            }
            catch (OverflowException)
            {
                // This text replaces the number when converting the length overflows.
                view.DisplayMeasurementValue(Translator.Tr("Length"), Translator.Tr("Too large coordinates"), Length_Copied);
            }
        }
    }
}
