/*
 * A vertical slider that shows the lightness range of the current hue and saturation as a
 * gradient. An arrow on its right edge marks the chosen lightness L. The gradient is a five-stop
 * ColorBlend that updateSliderColor recomputes whenever H or S changes. A change to L alone
 * repaints only the arrow strip. Left-button presses, drags and releases map the pointer's Y to L
 * and raise ColorChanged; setting the properties raises nothing.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace TallaRo.Data.Dialogs {
    class LuminanceColorSlider : Control {
        public LuminanceColorSlider() {
            h = 0.0;
            s = 1.0;
            l = 1.0;
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.ContainerControl, false);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.Selectable, false);
            SetStyle(ControlStyles.StandardDoubleClick, false);
            SetStyle(ControlStyles.UserPaint, true);
            // The stops sit at positions 0, 0.25, 0.5, 0.75 and 1 along the bar.
            Color[] colors = new Color[blendPositions];
            float[] positions = new float[blendPositions];
            for(int i = 0; i < blendPositions; i++)
                positions[i] = i / (float)(blendPositions - 1);
            sliderColor = new ColorBlend();
            sliderColor.Colors = colors;
            sliderColor.Positions = positions;
            // This style is required because CustomColorPanel assigns Color.Transparent to
            // BackColor, which Control rejects without it.
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            updateSliderColor();
        }

        [DefaultValue(0.0)]
        [Category("Behavior")]
        public double H {
            get { return h; }
            set {
                // H and S are not clamped here; updateSliderColor passes them to
                // ColorHelper.FromHSL as given.
                h = value;
                updateSliderColor();
                Invalidate();
            }
        }

        [DefaultValue(1.0)]
        [Category("Behavior")]
        public double S {
            get { return s; }
            set {
                s = value;
                updateSliderColor();
                Invalidate();
            }
        }

        [DefaultValue(1.0)]
        [Category("Behavior")]
        public double L {
            get { return l; }
            set {
                // Only the arrow moves, so the gradient is not recomputed.
                l = Math.Max(0.0, Math.Min(1.0, value));
                invalidateArrowSpace();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string Text {
            get { return base.Text; }
            set { base.Text = value; }
        }

        void selectColorAt(int y) {
            if(ClientRectangle.Height > 17) {
                // The mapping leaves 8 pixels at the top and bottom. Example with a height of 312:
                // y 8 gives L 1, y 156 gives w 0.5 and L 0.5, and y 304 gives L 0. Controls 17
                // pixels tall or shorter ignore the pointer.
                double w = (y - 8) / (double)(ClientRectangle.Height - 16);
                l = Math.Max(0.0, Math.Min(1.0, 1.0 - w));
                invalidateArrowSpace();
                OnColorChanged();
            }
        }

        protected void invalidateArrowSpace() {
            // The strip is the rightmost arrowSpaceWidth pixels, where the arrow is drawn.
            Rectangle r = new Rectangle(ClientRectangle.Right - arrowSpaceWidth, ClientRectangle.Top, arrowSpaceWidth, ClientRectangle.Height);
            Invalidate(r);
        }

        protected virtual void OnColorChanged() {
            if(ColorChanged != null)
                ColorChanged(this, EventArgs.Empty);
        }

        protected override void OnMouseMove(MouseEventArgs e) {
            // e.Button reports the held button during a move, so a drag keeps updating L without a
            // separate drag flag.
            if(e.Button == MouseButtons.Left)
                selectColorAt(e.Y);
            base.OnMouseMove(e);
        }

        protected override void OnMouseDown(MouseEventArgs e) {
            if(e.Button == MouseButtons.Left)
                selectColorAt(e.Y);
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e) {
            if(e.Button == MouseButtons.Left)
                selectColorAt(e.Y);
            base.OnMouseUp(e);
        }

        void updateSliderColor() {
            for(int i = 0; i < sliderColor.Colors.Length; i++) {
                // Stop 0 gets L 1 at the top and the last stop gets L 0 at the bottom.
                double L = 1.0 - i / (double)(sliderColor.Colors.Length - 1);
                sliderColor.Colors[i] = ColorHelper.FromHSL(h, s, L);
            }
        }

        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            // The bar leaves 6 pixels above and below it and the arrow strip on its right. The
            // border is skipped when the bar is too small.
            Rectangle barRect = new Rectangle(0, 6, ClientRectangle.Width - arrowSpaceWidth, ClientRectangle.Height - 12);
            if(e.ClipRectangle.IntersectsWith(barRect) && barRect.Width > 5 && barRect.Height > 4)
                ControlPaint.DrawBorder3D(e.Graphics, barRect, Border3DStyle.Sunken);
            barRect.Inflate(0, -2);
            // Example with a height of 312: after the inflate the bar's top is 8 and its height is
            // 296. L 0.5 then gives (int)(0.5 * 295) + 8 = 155.
            int y = (int)((1.0 - l) * (barRect.Height - 1)) + barRect.Top;
            Point[] arrow = new Point[3];
            arrow[0] = new Point(barRect.Right, y);
            // The arrow is a triangle in ForeColor, 8 pixels wide and 16 tall, with its tip on the
            // bar's right edge.
            arrow[1] = new Point(barRect.Right + 8, y - 8);
            arrow[2] = new Point(barRect.Right + 8, y + 8);
            using(Brush br = new SolidBrush(ForeColor))
                e.Graphics.FillPolygon(br, arrow);

            barRect.Inflate(-2, 0);
            if(e.ClipRectangle.IntersectsWith(barRect) && barRect.Width > 1 && barRect.Height > 2) {
                // The brush spans the bar's height and is 1 pixel wide because the gradient varies
                // only vertically. InterpolationColors replaces the white-to-black endpoints with
                // the five stops.
                using(LinearGradientBrush br = new LinearGradientBrush(new Rectangle(barRect.Left, barRect.Top, 1, barRect.Height),
                  Color.White, Color.Black, LinearGradientMode.Vertical)) {
                    br.InterpolationColors = sliderColor;
                    e.Graphics.FillRectangle(br, barRect);
                }
            }
        }

        const int blendPositions = 5;
        const int arrowSpaceWidth = 10;

        public event EventHandler ColorChanged;
        readonly ColorBlend sliderColor;
        double h;
        double s;
        double l;
    }
}
