/*
 * Builds a closed GDI+ polygon from a serialized Path value and renders it filled and outlined in
 * image coordinates. LoadData resets and refills the GraphicsPath, and the bounding box, hit test,
 * info text and drawing then all read it. The first vertex becomes the index anchor. The path is
 * owned here and released in Disposing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using TallaRo.Controls;
using TallaRo.Data.Visualization;
using ZENLEVIO.Common;

namespace WelreVio.Data.ImagePrimitives
{
    class FilledPathPrimitive : BasePrimitive
    {
        private GraphicsPath path;
        private PointF indexPoint;

        public FilledPathPrimitive()
        {
            // Alternate fill mode makes overlapping regions of a self-crossing polygon alternate
            // between filled and unfilled. IsVisible in HitTest follows the same rule.
            path = new GraphicsPath(FillMode.Alternate);
        }

        protected override void Disposing()
        {
            path.Dispose();
            base.Disposing();
        }

        public override Point GetIndexLocation(PreviewTransform t, RectangleF clip)
        {
            return t.Transform(indexPoint);
        }

        protected unsafe override bool LoadData(Garmetra.Type type, byte* data)
        {
            // Resetting first means a rejected type or a too-short path leaves an empty path, with
            // the index point at the origin.
            path.Reset();
            indexPoint = PointF.Empty;

            if (type.Name != "Path")
                return false;

            using (var garmetraPath = BravaRex.Garmetra.Convert.ToPath((IntPtr)data, true))
            {
                // Fewer than three points cannot form a fillable polygon. The path then stays
                // empty, but the load still reports success, so GetInfo returns the translated
                // Empty text.
                if (garmetraPath.Size > 2)
                {
                    PointF[] pathPoints = new PointF[garmetraPath.Size];
                    for (int i = 0; i < pathPoints.Length; i++)
                    {
                        BravaRex.Point2D temp = garmetraPath[i];
                        pathPoints[i] = new PointF(temp.X, temp.Y);
                    }
                    indexPoint = pathPoints[0];
                    path.AddPolygon(pathPoints);
                    path.CloseFigure();
                }
            }
            return true;
        }

        protected override RectangleF ComputeBoundingBox()
        {
            return HasNoData ? Rectangle.Empty : path.GetBounds();
        }

        public override bool HitTest(double x, double y, double tolerance)
        {
            if (HasNoData) return false;
            return path.IsVisible((float)x, (float)y);
        }

        public override string GetInfo()
        {
            return path.PointCount > 0 ? string.Empty : Translator.Tr("Empty");
        }

        protected override string GetDetails()
        {
            return string.Empty;
        }
        
        protected override void Draw(Graphics g, ColorSource color, PreviewTransform t)
        {
            if (HasNoData) return;
            // Save and Restore in finally keep the translation and scale applied here from
            // affecting later drawing on the same Graphics, even if drawing throws.
            GraphicsState state = g.Save();
            try
            {
                g.TranslateTransform(t.Translation.X, t.Translation.Y);
                g.ScaleTransform((float)t.Scale, (float)t.Scale);
                using (var brush = new SolidBrush(color.ShapeBackgroundColor))
                {
                    g.FillPath(brush, path);
                }
                // ScaleTransform also scales pen width, so dividing by t.Scale keeps the outline
                // at the shape pen's width. At scale 4, a 2-pixel pen is built 0.5 units wide.
                using (var pen = new Pen(color.Color, (float)(color.Pen.Width/t.Scale)))
                {
                    g.DrawPath(pen, path);
                }
            }
            finally
            {
                g.Restore(state);
            }
        }
    }
}
