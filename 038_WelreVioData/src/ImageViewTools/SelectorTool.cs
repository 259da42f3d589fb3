/*
 * Implements a rectangle measurement tool on an image preview, built on a point-based measurement
 * base. The two stored points become a normalized rectangle that is drawn in control space,
 * returned as values, shown in the view's measurement display and written as Rectangle2D data on
 * copy. Snapping extends the drag so the two points span a square.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ZENLEVIO.Common;
using TallaRo;
using Garmetra;

using WelreVio.Data.Properties;

namespace WelreVio.Data.ImageViewTools
{
    class SelectorTool : PreviewMeasurementBase
    {
        public SelectorTool()
            : base(2)
        {
            Retranslate();
        }

        public override void Retranslate()
        {
            Tip = Translator.Tr("Measures a rectangle on the preview.");
        }

        public override Image Icon { get { return Properties.Resources.rectangle_tool; } }

        public override string Tip { get; set; }

        protected override decimal[] GetValues(IDataView view)
        {
            DataViewStateObject viewState = GetViewState(view);

            if (viewState.PointCount != 2)
            {
                // Without exactly two points a single zero is returned. Otherwise the values are
                // origin X, origin Y, width and height.
                return new decimal[1] { 0 };
            }
            else
            {
                return new decimal[4] {(decimal)Math.Min(viewState.Points[0].X, viewState.Points[1].X),
                                   (decimal)Math.Min(viewState.Points[0].Y, viewState.Points[1].Y),
                                   (decimal)Math.Abs(viewState.Points[0].X - viewState.Points[1].X),
                                   (decimal)Math.Abs(viewState.Points[0].Y - viewState.Points[1].Y)};
            }
        }

        private RectangleF GetTransformedRect(DataViewStateObject viewState)
        {
            // The corners may come in any order, because min and abs yield the top-left origin and
            // a non-negative size.
            if (viewState.PointCount != 2) return RectangleF.Empty;
            PointF point1 = viewState.Points[0];
            PointF point2 = viewState.Points[1];
            return new RectangleF(Math.Min(point1.X, point2.X),
                                   Math.Min(point1.Y, point2.Y),
                                   Math.Abs(point1.X - point2.X),
                                   Math.Abs(point1.Y - point2.Y));
        }

        protected override PointF FindSnapPoint(PointF point, PointF relative)
        {
            // The smaller offset is stretched to match the larger while keeping its sign, so the
            // points span a square. Example: relative (0,0) with point (10,4) gives (10,10). When
            // the smaller offset is zero its sign is zero, and the result stays on the axis.
            float dx = Math.Abs(relative.X - point.X);
            float dy = Math.Abs(relative.Y - point.Y);
            if (dx == 0 && dy == 0)
            {
                return point;
            }
            else if (dx > dy)
            {
                return new PointF(point.X, relative.Y + Math.Sign(point.Y - relative.Y) * dx);
            }
            else
            {
                return new PointF(relative.X + Math.Sign(point.X - relative.X) * dy, point.Y);
            }
        }

        protected override void DrawPreview(Graphics g, ImageView view, Pen pen, Pen dashedPen, DataViewStateObject viewState)
        {
            if (viewState.PointCount == 2)
            {
                // Points are stored in data space and converted to control space for drawing, with
                // a cross marking each corner.
                Point p1 = view.PointToControlSpace(viewState.Points[0]);
                Point p2 = view.PointToControlSpace(viewState.Points[1]);
                g.DrawRectangle(pen, Math.Min(p1.X, p2.X), Math.Min(p1.Y, p2.Y), Math.Abs(p1.X - p2.X), Math.Abs(p1.Y - p2.Y));
                DrawCross(g, p1, pen);
                DrawCross(g, p2, pen);
            }
        }

        private void Selector_Copied(object sender, ToolCopyEventArgs args)
        {
            // The copy handler reaches the view through the sender's parent. It writes the
            // rectangle both through CopyHelper and as a named Rectangle2D tuple on the data
            // object.
            Control control = sender as Control;
            if (control == null) return;
            ImageView view = control.Parent as ImageView;
            if (view == null) return;

            try
            {
                RectangleF rect = GetTransformedRect(GetViewState(view));
                Struct data = Garmetra.Type.Env.GetType("Rectangle2D").NewData().asStruct();
                data["Origin"].asStruct()["X"].asReal().Value = rect.X;
                data["Origin"].asStruct()["Y"].asReal().Value = rect.Y;
                data["Width"].asReal().Value = rect.Width;
                data["Height"].asReal().Value = rect.Height;
                WelreVio.Program.CopyHelper.FillDataObject(data, data.Type, args.DataObject);
                args.DataObject.SetData(typeof(Tuple<string, Garmetra.Data>), new Tuple<string, Garmetra.Data>("Rectangle2D", data));
            }
            catch(Exception)
            {
            }
        }

        public override void InvalidateMeasurement(ImageView view)
        {
            // The base update runs before the null and error check, so it happens for every view.
            base.InvalidateMeasurement(view);

            if (view == null || view.IsInErrorState)
                return;
            try
            {
                RectangleF rect = GetTransformedRect(GetViewState(view));
                view.DisplayMeasurementValue(Translator.Tr("Selection"),
                                             string.Format("X:{0:0.000}  Y:{1:0.000}  W:{2:0.000}  H:{3:0.000}",
                                                           rect.X, rect.Y, rect.Width, rect.Height),
                                             Selector_Copied);
            }
            catch (System.OverflowException)
            {
                // An OverflowException while building the text shows n/a and keeps the copy
                // handler attached.
                view.DisplayMeasurementValue(Translator.Tr("Selection"), Translator.Tr("n/a"), Selector_Copied);
            }
        }
    }
}
