/*
 * Draws a ROC-style chart onto a GDI+ Graphics surface. The mode decides which metric of each
 * RocPoint goes on the X and Y axes. The method then draws the axes, the tick labels and an
 * optional reference line, and draws each series as a polyline with small dots. Points whose T
 * equals the threshold get larger marker circles, drawn after every series so they sit on top.
 * Params carries the metric choice and the data-to-pixel mapping into Convert, which flips Y so
 * larger values appear higher.
 */
using TallaRo.Data.Dialogs.DeepLearning.Config;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace TallaRo.Data.Dialogs.DeepLearning.Controls
{
    public static class RocRenderer
    {
        /// <summary>
        /// Diameter in pixels of a threshold marker; with 8, the marker square spans p.X-4 to
        /// p.X+4.
        /// </summary>
        private const int MarkSize = 8;

        /// <summary>
        /// Unpacks the parameter object and forwards its fields to the full overload.
        /// </summary>
        public static void Paint(Graphics g, RocRendererParameters p)
        {
            Paint(g, p.Width, p.Height, p.Border, p.Threshold, p.Mode, p.Series, p.Font, p.RangeX, p.RangeY, p.MinX, p.MinY);
        }

        public static void Paint(Graphics g, int width, int height, int border, float? threshold, ROCGraph.ROCMode mode, List<RocSeries> series, Font font, double rangeX, double rangeY, double minX, double minY)
        {
            // These defaults (F1 against NMCC) also apply when mode matches none of the branches
            // below.
            RocPoint.ValueX vx = RocPoint.ValueX.F1;
            RocPoint.ValueY vy = RocPoint.ValueY.NMCC;

            if (mode == ROCGraph.ROCMode.NMCC_F1)
            {
                vx = RocPoint.ValueX.F1;
                vy = RocPoint.ValueY.NMCC;
            }

            else if (mode == ROCGraph.ROCMode.TPR_FPR)
            {
                vx = RocPoint.ValueX.FPR;
                vy = RocPoint.ValueY.Recall;
            }

            else if (mode == ROCGraph.ROCMode.TPR_Precision)
            {
                vx = RocPoint.ValueX.Precision;
                vy = RocPoint.ValueY.Recall;
            }

            else if (mode == ROCGraph.ROCMode.TPR_NFPR)
            {
                vx = RocPoint.ValueX.NFPR;
                vy = RocPoint.ValueY.Recall;
            }

            else if (mode == ROCGraph.ROCMode.TPR_NPrecision)
            {
                vx = RocPoint.ValueX.NPrecision;
                vy = RocPoint.ValueY.Recall;
            }

            // Params is a struct passed by ref to Convert, so every field is assigned here before
            // its first use.
            Params a;
            a.vx = vx;
            a.vy = vy;
            a.minX = minX;
            a.rangeX = rangeX;
            a.minY = minY;
            a.rangeY = rangeY;
            a.width = width;
            a.height = height;

            g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;

            int MOX = width;
            int MOY = height;
            // Moves the origin to (border+5, border-5), so all later coordinates are relative to
            // the plot's top-left corner.
            g.TranslateTransform(border + 5, border - 5);

            int mw = MOX;
            int mh = MOY;

            // Reference lines are given in data units and go through Convert, so they follow minX
            // and rangeX: a diagonal from (0,0) to (1,1) for TPR_FPR, and a horizontal line at 0.5
            // for TPR_Precision.
            if (mode == ROCGraph.ROCMode.TPR_FPR)
            {
                int ox, oy;
                Convert(0.0, 0.0, out ox, out oy, ref a);
                int nx, ny;
                Convert(1.0, 1.0, out nx, out ny, ref a);
                g.DrawLine(Pens.LightGray, ox, oy, nx, ny);
            }

            else if (mode == ROCGraph.ROCMode.TPR_Precision)
            {
                int ox, oy;
                Convert(0.0, 0.5, out ox, out oy, ref a);
                int nx, ny;
                Convert(1.0, 0.5, out nx, out ny, ref a);
                g.DrawLine(Pens.LightGray, ox, oy, nx, ny);
            }

            // The X axis runs along y=mh and the Y axis along x=0, each with a two-stroke
            // arrowhead at its far end; light gray lines close the top and right of the box.
            g.DrawLine(Pens.Black, 0, mh, mw, mh);
            g.DrawLine(Pens.Black, 2, 2, 0, 0);
            g.DrawLine(Pens.Black, -2, 2, 0, 0);
            g.DrawLine(Pens.Black, 0, 0, 0, mh);
            g.DrawLine(Pens.Black, mw - 2, mh + 2, mw, mh);
            g.DrawLine(Pens.Black, mw - 2, mh - 2, mw, mh);
            g.DrawLine(Pens.LightGray, 0, 0, mw, 0);
            g.DrawLine(Pens.LightGray, mw, 0, mw, mh);

            using (Font mfont = new Font(font.FontFamily, font.Size - 1, FontStyle.Regular, font.Unit))
            {
                // Uses integer division, so with mh=200 the step is 50 and the five labels sit at
                // y=0,50,100,150,200; only the three inner positions get a tick.
                var stepY = mh / 4;
                for (int i = 0; i < 5; i++)
                {
                    int y = stepY * i;
                    int dxx = -3;

                    if (i != 4 && i != 0)
                    {
                        g.DrawLine(Pens.Black, dxx, y, dxx + 6, y);

                    }

                    string text;
                    // Labels come from rangeY alone, counting down from the top. With rangeY=1
                    // they read 1, 0.75, 0.5, 0.25, and the bottom one is forced to "0".
                    text = (rangeY - rangeY / 4.0 * i).ToString("G2");
                    if (i == 4)
                        text = "0";
                    var txtSize = g.MeasureString(text, mfont);
                    // Right-aligns the label just left of the tick and centres it vertically on y.
                    g.DrawString(text, mfont, Brushes.Black, dxx - (int)txtSize.Width, y - (int)(txtSize.Height / 2) );

                }

                var stepX = mw / 4;
                for (int i = 0; i < 5; i++)
                {
                    int x = stepX * i;
                    // Here dxx is a vertical position: ticks span mh-3 to mh+3, and labels start 7
                    // pixels below mh-3.
                    int dxx = mh - 3;

                    if (i != 4 && i != 0)
                    {
                        g.DrawLine(Pens.Black, x, dxx, x, dxx + 6);
                    }

                    string text;
                    // Counts up from the left; rangeX=1 gives 0, 0.25, 0.5, 0.75, 1 in "G2"
                    // format.
                    text = (rangeX / 4.0 * i).ToString("G2");
                    if (i == 0)
                        text = "0";
                    var txtSize = g.MeasureString(text, mfont);
                    g.DrawString(text, mfont, Brushes.Black, x - (int)txtSize.Width / 2, dxx + 7);
                }
            }

            // Collects markers from all series so they can be drawn last, above every line and
            // dot.
            var marks = new List<Tuple<Point, Color>>();

            foreach (var r in series)
            {
                var points = r.Points;
                // A series with null or empty points draws nothing and adds no marker.
                if (points == null || points.Count == 0)
                    continue;

                var screenPoints = new List<Tuple<float?, Point>>();
                Point? lastPoint = null;
                for (int i = 0; i < points.Count; i++)
                {
                    RocPoint p = points[i];
                    int px, py;
                    // Convert returns false when either metric is null, so such points get no dot
                    // and no line.
                    if (Convert(p, out px, out py, ref a))
                    {
                        // Every tuple carries the same threshold as Item1, so the stable OrderBy
                        // keeps the insertion order.
                        screenPoints.Add(Tuple.Create<float?, Point>(threshold, new Point(px, py)));
                        // A later match overwrites an earlier one, so a series yields at most one
                        // marker.
                        if (threshold != null && Math.Abs(p.T - threshold.Value) <= float.Epsilon)
                            lastPoint = new Point(px, py);
                    }
                }

                if (screenPoints.Any())
                {
                    // Tuples compare by value, so repeated pixel positions collapse. For example,
                    // (10,50),(10,50),(20,40) becomes two points, in first-seen order.
                    var uniquePoints = screenPoints.Distinct().OrderBy(p => p.Item1).Distinct().ToArray();
                    if (uniquePoints.Any())
                    {
                        using (Pen pen = new Pen(Color.FromArgb(200, r.Color), 1))
                        {

                            // Starting from the first element makes the first segment zero-length;
                            // each later segment joins consecutive unique points.
                            Tuple<float?, Point> lastP = uniquePoints[0];
                            for (int j = 0; j < uniquePoints.Length; j++)
                            {
                                g.DrawLine(pen, lastP.Item2, uniquePoints[j].Item2);
                                lastP = uniquePoints[j];
                            }
                        }
                    }
                }

                using (SolidBrush brush = new SolidBrush(r.Color))
                {
                    // Dots use every converted point, duplicates included, as 3x3 ellipses centred
                    // on the pixel.
                    for (int i = 0; i < screenPoints.Count; i++)
                    {

                        var p = screenPoints[i].Item2;
                        g.FillEllipse(brush, new RectangleF(p.X - 1, p.Y - 1, 3, 3));
                    }

                    if (lastPoint != null)
                        marks.Add(Tuple.Create(lastPoint.Value, brush.Color));
                }
            }

            foreach (var m in marks)
            {
                var p = m.Item1;
                // r1 is a MarkSize square centred on the point, and r2 is inset one pixel per
                // side. This gives a filled circle with a black outer ring and a light yellow
                // inner ring.
                var r1 = new Rectangle(p.X - RocRenderer.MarkSize / 2, p.Y - RocRenderer.MarkSize / 2, RocRenderer.MarkSize, RocRenderer.MarkSize);
                var r2 = Rectangle.Inflate(r1, -1, -1);
                using (var b = new SolidBrush(m.Item2))
                    g.FillEllipse(b, r1);
                g.DrawEllipse(Pens.Black, r1);
                g.DrawEllipse(Pens.LightYellow, r2);
            }

            // Sets the transform to identity, which also clears any transform the caller had set
            // before.
            g.ResetTransform();
        }

        /// <summary>
        /// Reads the X and Y metrics chosen by a.vx and a.vy.
        /// </summary>
        static bool Convert(RocPoint point, out int px, out int py, ref Params a)
        {
            var wx = point.GetX(a.vx);
            var wy = point.GetY(a.vy);
            return Convert(wx, wy, out px, out py, ref a);
        }

        static bool Convert(double? wx, double? wy, out int px, out int py, ref Params a)
        {
            px = 0;
            py = 0;

            // Lifted nullable arithmetic: a null wx or wy makes mx or my null. For example, with
            // minX=0, rangeX=1, width=400 and wx=0.25, mx is 0.25 and px is 100. With wy=0.25 and
            // height=200, py = floor(200-50) = 150. Values outside the range map outside the plot.
            var mx = (wx - a.minX) / a.rangeX;
            var my = (wy - a.minY) / a.rangeY;

            if (mx == null || my == null) return false;

            px = (int)Math.Floor((float)(mx * a.width));
            py = (int)Math.Floor((float)(a.height - my * a.height));

            return true;
        }

        /// <summary>
        /// Holds the axis metric choice plus the data offset, span and pixel size that Convert
        /// needs for each axis.
        /// </summary>
        struct Params
        {
            public RocPoint.ValueX vx;
            public RocPoint.ValueY vy;
            public double minX;
            public double rangeX;
            public double minY;
            public double rangeY;
            public int width;
            public int height;
        }

    }
}
