/*
 * Draws a hue-by-saturation map and lets the user pick a point on it with the left mouse button.
 * Hue runs from 0 to 360 left to right, and saturation runs from 1 at the top to 0 at the bottom.
 * The map is rendered at lightness 0.5 into a cached bitmap and stretched over the client area.
 * OnSizeChanged discards the cache when it no longer fits, and OnPaint rebuilds it on demand.
 * Picks made with the mouse raise ColorChanged, while setting H or S only repaints.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Imaging;

namespace TallaRo.Data.Dialogs {
    class HSColorPanel : Control {
        /// <summary>
        /// An opaque control with an empty OnPaintBackground works here because the stretched
        /// bitmap covers every client pixel.
        /// </summary>
        public HSColorPanel() {
            h = 0.0;
            s = 1.0;
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.ContainerControl, false);
            SetStyle(ControlStyles.Opaque, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, false);
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.StandardDoubleClick, false);
            SetStyle(ControlStyles.SupportsTransparentBackColor, false);
            SetStyle(ControlStyles.UserPaint, true);

            selectionPen = new Pen(Color.Black, 3f);
        }

        [DefaultValue(0.0)]
        [Description("Determines Hue value of color selected in control")]
        [Category("Behavior")]
        public double H {
            get { return h; }
            set {
                // Out-of-range values are clamped, so 400 becomes 360 and -5 becomes 0.
                h = Math.Max(0.0, Math.Min(360.0, value));
                Invalidate();
            }
        }

        [DefaultValue(1.0)]
        [Description("Determines Saturation value of color selected in control")]
        [Category("Behavior")]
        public double S {
            get { return s; }
            set {
                s = Math.Max(0.0, Math.Min(1.0, value));
                Invalidate();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColor {
            get { return base.BackColor; }
            set { base.BackColor = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string Text {
            get { return base.Text; }
            set { base.Text = value; }
        }

        /// <summary>
        /// The marker is hidden while the button is held. This Invalidate erases it, and the one in
        /// OnMouseUp redraws it at the final point. Moves during a drag do not repaint.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e) {
            if(e.Button == MouseButtons.Left) {
                mouseDown = true;
                pickColorAt(e.Location);
                Invalidate();
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e) {
            if(mouseDown)
                pickColorAt(e.Location);
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e) {
            if(mouseDown && e.Button == MouseButtons.Left) {
                mouseDown = false;
                Invalidate();
            }
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Example with a client width of 411: X 205 gives 360 * 205 / 410 = 180. Y 0 gives S 1 and
        /// Y Height - 1 gives S 0. Points dragged past an edge produce out-of-range values, which
        /// the checks below clamp.
        /// </summary>
        void pickColorAt(Point location) {
            h = 360.0 * location.X / (ClientRectangle.Width - 1);
            s = 1.0 - location.Y / (double)(ClientRectangle.Height - 1);
            if(h < 0.0)
                h = 0.0;
            if(h > 360.0)
                h = 360.0;
            if(s < 0.0)
                s = 0.0;
            if(s > 1.0)
                s = 1.0;
            OnColorChanged();
        }

        protected virtual void OnColorChanged() {
            if(ColorChanged != null)
                ColorChanged(this, EventArgs.Empty);
        }

        public event EventHandler ColorChanged;

        /// <summary>
        /// Left empty so the background is not erased before the bitmap is drawn over it.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent) {}

        /// <summary>
        /// SourceCopy and nearest-neighbour interpolation copy the coarser bitmap's pixels as they
        /// are, with no blending or smoothing between cells.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e) {
            if(panelMap == null)
                panelMap = createHSMap(getRequiredHSMapSize());
            e.Graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
            e.Graphics.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
            e.Graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
            e.Graphics.DrawImage(panelMap, 0, 0, ClientRectangle.Width, ClientRectangle.Height);
            if(!mouseDown) {
                // The marker is four 6-pixel arms around the selected point, leaving a gap of
                // about 4 pixels so the chosen spot stays visible.
                int x = (int)(h / 360.0 * ClientRectangle.Width);
                int y = (int)((1.0 - s) * ClientRectangle.Height);
                e.Graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.None;
                e.Graphics.DrawLine(selectionPen, x - 4, y, x - 4 - 6, y);
                e.Graphics.DrawLine(selectionPen, x + 5, y, x + 5 + 6, y);
                e.Graphics.DrawLine(selectionPen, x, y - 4, x, y - 4 - 6);
                e.Graphics.DrawLine(selectionPen, x, y + 5, x, y + 5 + 6);
            }

            base.OnPaint(e);
        }

        protected override void OnSizeChanged(EventArgs e) {
            base.OnSizeChanged(e);
            if(panelMap != null) {
                Size requiredSize = getRequiredHSMapSize();
                int widthDiff = Math.Abs(panelMap.Width - requiredSize.Width);
                int heightDiff = Math.Abs(panelMap.Height - requiredSize.Height);
                // Example: a 411x288 client needs a 411x144 map. A height of 296 needs 148, a
                // difference of 4, so the map is kept. A height of 298 needs 149, so the map is
                // dropped and OnPaint rebuilds it.
                if(widthDiff > 4 || heightDiff > 4) {
                    panelMap.Dispose();
                    panelMap = null;
                }
            }
        }

        protected override void Dispose(bool disposing) {
            if(disposing) {
                if(panelMap != null) {
                    panelMap.Dispose();
                    panelMap = null;
                }
                if(selectionPen != null) {
                    selectionPen.Dispose();
                    selectionPen = null;
                }
            }
            base.Dispose(disposing);
        }

        Size getRequiredHSMapSize() {
            // Width is capped at 1024, and height at half the client height capped at 256. Each is
            // at least 2, which keeps the width - 1 and height - 1 divisors in the map builders
            // above zero.
            return new Size(Math.Max(2, Math.Min(1024, ClientRectangle.Width)), Math.Max(2, Math.Min(256, ClientRectangle.Height / 2)));
        }

        unsafe Bitmap createHSMap(Size size) {
            int width = Math.Max(2, size.Width);
            int height = Math.Max(2, size.Height);
            Bitmap result = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            // Rows are addressed through Stride because each row is padded to a multiple of 4
            // bytes. The finally block unlocks the bits even if filling throws.
            BitmapData data = result.LockBits(new Rectangle(0, 0, width, height), System.Drawing.Imaging.ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            try {
                for(int y = 0; y < data.Height; y++) {
                    // The top row gets saturation 1 and the bottom row gets 0.
                    double S = 1.0 - y / (double)(data.Height - 1);
                    double V = 255.0 * (0.6 + S * 0.4);
                    byte* ptr = (byte*)(void*)data.Scan0 + data.Stride * y;
                    fillHSMapLine(S, V, ptr, data.Width);
                }
            } finally {
                result.UnlockBits(data);
            }
            return result;
        }

        /// <summary>
        /// Writes the bytes in B, G, R order, which is how Format24bppRgb lays pixels out in
        /// memory. The first column is hue 0 and the last is 360.
        /// </summary>
        unsafe void fillHSMapLine(double S, double V, byte* data, int width) {
            for(int x = 0; x < width; x++) {
                Color col = ColorHelper.FromHSL(360.0 * x / (width - 1), S, 0.5);
                *(data++) = col.B;
                *(data++) = col.G;
                *(data++) = col.R;
            }
        }

        /// <summary>
        /// The pen and the cached map are owned by this control and released in Dispose.
        /// </summary>
        Pen selectionPen;
        Bitmap panelMap;
        double h;
        double s;
        bool mouseDown;
    }
}
