/*
 * Measures along a line the user drags on the view and counts the dark stripes crossing it. Mouse
 * down sets begin and clears end, moving with the left button updates end, and release fixes end.
 * Both down and up call ScanLine, which refills segments and then raises ScanPerformed. Length and
 * StripesCount read begin, end and segments, so listeners should read them after ScanPerformed.
 * Draw shows the line in translucent gray and each stripe found in yellow.
 */
using BravaRex;
using BravaRexKit;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Image = BravaRex.Image;

using TallaRo.Controls;

namespace TallaRo.Data.Dialogs.Tools
{
    public class MeasureTool : ToolBase
    {
        /// <summary>
        /// Raised at the end of every ScanLine call, including when the scan is skipped and
        /// segments is left empty.
        /// </summary>
        public event Action ScanPerformed;

        /// <summary>
        /// Optional calibration; when it is set and not disposed, Length is measured in the world
        /// plane instead of in image pixels.
        /// </summary>
        public RectificationTransform Transform { get; set; }

        /// <summary>
        /// Result Begin
        /// </summary>
        private PointF? begin = null;

        /// <summary>
        /// Result End
        /// </summary>
        private PointF? end = null;

        /// <summary>
        /// One segment per stripe found by the last scan, in image coordinates.
        /// </summary>
        readonly List<Segment2D> segments = new List<Segment2D>();

        private readonly Pen whitePen = new Pen(Color.FromArgb(130, Color.LightGray), 3);
        private readonly Pen yellowPen = new Pen(Color.FromArgb(190, Color.Yellow), 3);


        public MeasureTool(ViewPanel viewPanel)
            : base(viewPanel)
        {
            defaultCursor = cursor = Cursors.Cross;
        }

        public override string Description => Translator.Tr("Measures a distance and the number of black stripes.");

        /// <summary>
        /// Null until both ends exist. Without a usable Transform this is the plain pixel distance,
        /// e.g. (0,0) to (3,4) gives 5. Otherwise both ends are first mapped through Transform and
        /// the distance is taken between the mapped points.
        /// </summary>
        public float? Length
        {
            get
            {
                if (!begin.HasValue || !end.HasValue)
                    return null;

                if (Transform == null || Transform.IsDisposed)
                {
                    return begin.Value.PointToPointDistance(end.Value);
                }
                var img1 = new Point2D(begin.Value.X, begin.Value.Y);
                var img2 = new Point2D(end.Value.X, end.Value.Y);

                Point2D[] points = new Point2D[2];
                AVL.ImagePointsToWorldPlane(new[] { img1, img2 }, Transform, points);

                return points[0].ToPointF().PointToPointDistance(points[1].ToPointF());
            }
        }

        /// <summary>
        /// Also null without both ends, so a finished line with no stripes reports 0 while an
        /// unfinished one reports null.
        /// </summary>
        public int? StripesCount
        {
            get
            {
                if (!begin.HasValue || !end.HasValue)
                    return null;

                return segments.Count;
            }
        }

        protected override void Dispose(bool disposing)
        {
            whitePen.Dispose();
            yellowPen.Dispose();
        }

        /// <summary>
        /// Segments are cleared before anything else, so a skipped scan leaves no stale stripes
        /// behind.
        /// </summary>
        private void ScanLine()
        {
            segments.Clear();
            if (!begin.HasValue || !end.HasValue || !(viewPanel.Image?.Valid ?? false))
            {
                ScanPerformed?.Invoke();
                return;
            }

            using (var img = new Image(viewPanel.Image))
            using (var scanMap = new ScanMap())
            using (var path = new Path(new Segment2D(begin.Value.X, begin.Value.Y, end.Value.X, end.Value.Y)))
            {
                // Samples the image along the begin-to-end segment with bilinear interpolation.
                // The scan map, path and profiles are disposed after the stripes have been copied
                // out.
                AVL.CreateScanMap(new ImageFormat(img), path, null, 5, new SamplingParams(InterpolationMethod.Bilinear, 1, null), scanMap);
                // Only dark stripes are sought, after smoothing with standard deviation 2 and with
                // a minimum magnitude of 12.
                var stripeScanParams = new StripeScanParams
                {
                    StripePolarity = Polarity.Dark,
                    SmoothingStdDev = 2f,
                    MinMagnitude=12
                };

                using (var absLocError1 = new Profile())
                using (var absMag = new Profile())
                {
                    List<Stripe1D> stripes = new List<Stripe1D>();
                    List<Gap1D> gaps = new List<Gap1D>();
                    AVL.ScanMultipleStripes(img, scanMap, stripeScanParams, 1, 1000, null, stripes, gaps, absLocError1, absMag);

                    // Only each stripe's two points are kept; gaps and profiles are discarded.
                    foreach (var stripe in stripes)
                    {
                        segments.Add(new Segment2D(stripe.Point1.X, stripe.Point1.Y, stripe.Point2.X, stripe.Point2.Y));
                    }
                }
            }

            ScanPerformed?.Invoke();
        }

        public override void Draw(Graphics graphics)
        {
            base.Draw(graphics);

            if (begin.HasValue && end.HasValue)
            {
                graphics.DrawLine(whitePen, begin.Value, end.Value);
            }

            foreach (var segment in segments)
            {
                graphics.DrawLine(yellowPen, new PointF(segment.X1, segment.Y1), new PointF(segment.X2, segment.Y2));
            }
        }

        /// <summary>
        /// Dragging only moves end and does not rescan. The new line appears when the view
        /// repaints, and the scan runs on release.
        /// </summary>
        public override bool OnMouseMove(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                end = viewPanel.GetNativePoint(e.Location);
            }

            return base.OnMouseMove(e);
        }

        public override bool OnMouseDown(MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return base.OnMouseDown(e);

            // Clearing end first makes the scan below skip and empty segments, so stale stripes
            // vanish as a new line starts.
            end = null;
            // With no valid image, begin keeps its previous value.
            if (!(viewPanel.Image?.Valid ?? false))
            {
                ScanLine();
                return true;
            }

            begin = viewPanel.GetNativePoint(e.Location);
            ScanLine();
            return true;
        }

        public override bool OnMouseUp(MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return base.OnMouseUp(e);

            end = viewPanel.GetNativePoint(e.Location);
            ScanLine();
            return true;
        }

        public void Rescan()
        {
            ScanLine();
        }

        /// <summary>
        /// Dropping both ends and rescanning clears the stripes and tells listeners that Length and
        /// StripesCount are now null.
        /// </summary>
        protected override void OnDeactivate()
        {
            base.OnDeactivate();
            end = null;
            begin = null;
            ScanLine();
        }
    }
}
