/*
 * An overlay shape that draws one result on a display: the outlines in its path list, plus a score
 * label with a background in the class color at the top-left of its rectangle. All extra drawing
 * happens in EndPaint after the base rectangle is drawn. The graphics transform is reset so that
 * paths and label are placed in control pixel coordinates, then restored afterwards.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using BravaRex;
using TallaRo.Shapes;
using TallaRo.Data;
using WelreVio.Data;
using TallaRo.Controls;
using Path = BravaRex.Path;
using Point = System.Drawing.Point;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    class ResultInstanceShape : TallaRo.Shapes.Rectangle, IDisposable
    {
        readonly float score;
        readonly Color classColor;
        readonly SolidBrush brush;
        SafeList<Path> Paths { get; }

        /// <summary>
        /// Shows the score as a percentage with one decimal, so a score of 0.873 gives "87.3%".
        /// </summary>
        string Text => String.Format("{0:F1}%", score * 100);
        public TrainingObjectWrapper Wrapper { get; internal set; }

        public ResultInstanceShape(IDisplay display, float score, Color classColor, SafeList<Path> paths)
            : base(display)
        {
            this.score = score;
            this.classColor = classColor;
            Paths = paths;
            // Label background: the class color at alpha 120, so the image stays partly visible
            // beneath it.
            brush = new SolidBrush(Color.FromArgb(120, classColor));
        }

        public void Dispose()
        {
            // Releases the path list passed to the constructor.
            Paths?.Dispose();
        }

        protected void DrawPath(Graphics g, Path path)
        {
            // An empty or single-point path is skipped, since a polygon or line needs at least two
            // points.
            if (path.Empty || path.Size == 1)
                return;

            g.CompositingMode = CompositingMode.SourceOver;
            var transformMatrix = g.Transform;
            g.ResetTransform();
            PointF[] points = new PointF[path.Size];

            for (int i = 0; i < path.Size; i++)
            {
                Point2D pt = path[i];
                // Each point is converted to control coordinates, which is why the transform was
                // reset above. The cast expects Display to be a ViewPanel.
                points[i] = (Display as ViewPanel).ShapeToControl(new PointF((float)pt.X, (float)pt.Y));
            }

            var penWidth = 1;
            var penColor = classColor;
            // Selection is shown by a 2-pixel yellow outline instead of the 1-pixel class-color
            // one.
            if (Selected)
            {
                penWidth = 2;
                penColor = Color.Yellow;
            }

            using (Pen pen = new Pen(penColor, penWidth))
            {
                if (path.Closed)
                {
                    g.DrawPolygon(pen, points);
                }
                else
                {
                    g.DrawLines(pen, points);
                }
            }

            g.Transform = transformMatrix;
        }

        public override void Paint(PaintEventArgs e, CoordinateSystemResource system)
        {
            // The base outline is drawn with a faint silver pen at alpha 100.
            using (Pen pen = new Pen(Color.FromArgb(100, Color.Silver)))
            {
                Paint(e, pen, system);
            }
        }

        RectangleF GetVisibleRectangle(Graphics g)
        {
            Point p1 = Display.ShapeSpaceToView(new PointF(X, Y));
            Point p2 = Display.ShapeSpaceToView(new PointF(X + Width, Y));
            var textSize = g.MeasureString(Text, SystemFonts.DefaultFont);
            // The label box is as wide as the larger of the text width and the shape's on-screen
            // width. For example, 40 px of text over a shape 100 px wide gives a 100 px box.
            return new RectangleF(p1.X, p1.Y, System.Math.Max(textSize.Width, p2.X - p1.X), textSize.Height);
        }

        protected override void EndPaint(PaintEventArgs e)
        {
            if (Hidden)
                return;
            base.EndPaint(e);

            Graphics g = e.Graphics;
            var transformMatrix = e.Graphics.Transform;
            e.Graphics.ResetTransform();
            RectangleF rect = GetVisibleRectangle(e.Graphics);

            foreach (var path in Paths)
            {
                DrawPath(g, path);
            }

            // The label is drawn after the paths, so it stays on top of them.
            g.FillRectangle(brush, rect);
            g.DrawString(Text, SystemFonts.DefaultFont, Brushes.White, rect.X, rect.Y);
            e.Graphics.Transform = transformMatrix;
        }
    }
}
