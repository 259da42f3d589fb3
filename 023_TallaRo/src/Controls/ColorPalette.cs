/*
 * Renders an interactive color picker: a square palette showing two color axes beside a vertical
 * slider for the third, chosen by the ColorDomain (one RGB channel, or hue with saturation and
 * value on the palette). Mouse input on either area becomes a fraction in 0..1, which
 * OnPalettePointChanged or OnSliderValueChanged maps onto the shared currentColor through the
 * Current* setters. Each accepted color change runs OnCurrentColorChanged, which writes the
 * palette point and slider value back from the color, repaints and raises CurrentColorChanged.
 * OnLayout must size the two rectangles before painting or hit testing. Each paint refills a
 * reused 256×256 bitmap for the palette.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Runtime.InteropServices;
using ZENLEVIO.Common;

namespace TallaRo.Controls
{
    /// <summary>
    /// Chooses which quantity the slider controls, while the palette spans the other two. For R, G
    /// and B the slider is that channel. For H the slider is hue, and the palette shows saturation
    /// across and value down.
    /// </summary>
    enum ColorDomain
    {
        R,
        G,
        B,
        H
    }

    /// <summary>
    /// Holds one color and keeps two views of it in step. UpdateSelection recomputes palettePoint
    /// and sliderValue, both fractions, from the color, and user edits go the other way through the
    /// change handlers.
    /// </summary>
    class ColorPalette : Control
    {
        /// <summary>
        /// Records which area the left button went down in, so later moves update only that area
        /// until the button is released.
        /// </summary>
        enum ActiveElement
        {
            None,
            Palette,
            Slider
        }

        /// <summary>
        /// Half length in pixels of the gap left in the crosshair lines around the selected palette
        /// point, so the marker leaves a 40-pixel clear square over the picked color.
        /// </summary>
        private const int SelectionSize = 20;

        // Palette and Slider
        PointF palettePoint = PointF.Empty;
        /// <summary>
        /// Slider width and the gap between palette and slider, in pixels; OnLayout subtracts both
        /// from the client width to size the palette.
        /// </summary>
        int sliderWidth = 30;
        int innerMarginWidth = 5;
        /// <summary>
        /// The one color every Current* property reads and writes; palettePoint and sliderValue are
        /// derived from it.
        /// </summary>
        ComplexColor currentColor = new ComplexColor(Color.Black);

        // Temporary data.
        private ActiveElement activeElement;
        /// <summary>
        /// Created at 256×256 on first paint and refilled on every paint; released in Dispose.
        /// </summary>
        private Bitmap paletteBitmap;
        /// <summary>
        /// Empty when the client area is too small, which makes both drawing and hit tests skip the
        /// palette.
        /// </summary>
        private Rectangle paletteRect;
        private Rectangle sliderRect;
        /// <summary>
        /// Fraction from 0 at the slider top to 1 at the bottom; the top maps to the largest
        /// channel value or to hue 360.
        /// </summary>
        private float sliderValue;

        /// <summary>
        /// Seven-stop hue gradient shared by every instance for the hue slider, built in the static
        /// constructor.
        /// </summary>
        private static readonly ColorBlend HSVInterpolationColors;
        private static readonly ImageAttributes paletteImageAttributes;

        [Category("ColorPalette")]
        [Description("Occurs when the CurrentColor property has been changed.")]
        public event EventHandler CurrentColorChanged;

        /// <summary>
        /// The enum's zero value R is the initial domain.
        /// </summary>
        private ColorDomain currentDomain;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        public ColorDomain CurrentDomain
        {
            get
            {
                return currentDomain;
            }
            set
            {
                if (currentDomain != value)
                {
                    currentDomain = value;
                    // The color stays the same, but its position on the palette and slider depends
                    // on the axes, so the markers are recomputed before repainting, and no
                    // CurrentColorChanged is raised.
                    UpdateSelection();
                    Invalidate();
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public ComplexColor CurrentColor
        {
            get
            {
                return currentColor;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal CMYKColor CurrentCMYK
        {
            get
            {
                return currentColor.CMYK;
            }
            set
            {
                // Each of the four color setters ignores an equal value, so assigning the current
                // color again neither repaints nor raises the event.
                if (currentColor.CMYK != value)
                {
                    currentColor.CMYK = value;
                    OnCurrentColorChanged();
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal YUVColor CurrentYUV
        {
            get
            {
                return currentColor.YUV;
            }
            set
            {
                if (currentColor.YUV != value)
                {
                    currentColor.YUV = value;
                    OnCurrentColorChanged();
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal HSVColor CurrentHSV
        {
            get
            {
                return currentColor.HSV;
            }
            set
            {
                if (currentColor.HSV != value)
                {
                    currentColor.HSV = value;
                    OnCurrentColorChanged();
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal Color CurrentRGB
        {
            get
            {
                return currentColor.RGB;
            }
            set
            {
                if (currentColor.RGB != value)
                {
                    currentColor.RGB = value;
                    OnCurrentColorChanged();
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        public int SliderWidth
        {
            get
            {
                return sliderWidth;
            }
            set
            {
                if (sliderWidth != value)
                {
                    sliderWidth = value;
                    // PerformLayout recomputes both rectangles from the new size before Refresh
                    // repaints synchronously.
                    PerformLayout();
                    Refresh();
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        public int InnerMarginWidth
        {
            get
            {
                return innerMarginWidth;
            }
            set
            {
                if (innerMarginWidth != value)
                {
                    innerMarginWidth = value;
                    PerformLayout();
                    Refresh();
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        private float SliderValue
        {
            get
            {
                return sliderValue;
            }
            set
            {
                // Only mouse handling writes through this property; UpdateSelection assigns the
                // field directly, which keeps the color-to-slider update from feeding back into
                // OnSliderValueChanged.
                if (sliderValue != value)
                {
                    sliderValue = value;
                    OnSliderValueChanged();
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        private PointF PalettePoint
        {
            get
            {
                return palettePoint;
            }
            set
            {
                if (palettePoint != value)
                {
                    palettePoint = value;
                    OnPalettePointChanged();
                }
            }
        }

        public ColorPalette()
        {
            // ResizeRedraw repaints the whole control on resize, matching a layout that stretches
            // the palette; double buffering avoids flicker from the full redraw on each drag step.
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.Selectable | ControlStyles.OptimizedDoubleBuffer, true);
        }

        static ColorPalette()
        {
            // Builds a gradient for a vertical brush with stops at 0, 1/6 … 5/6 and 1, carrying
            // red, magenta, blue, cyan, green, yellow and red again. Top to bottom this runs hue
            // 360 down to 0, matching hue = (1 − value) × 360; for example, value 1/6 gives hue
            // 300, magenta.
            HSVInterpolationColors = new ColorBlend
            {
                Positions = new float[7],
            };

            for (var i = 0; i < 6; ++i)
                HSVInterpolationColors.Positions[i] = i / 6.0f;
            // The last stop is set to exactly 1.0 because a ColorBlend's positions must end at 1,
            // and the loop only reaches 5/6.
            HSVInterpolationColors.Positions[6] = 1.0f;
            HSVInterpolationColors.Colors = new[]{
                Color.FromArgb(255, 0, 0),
                Color.FromArgb(255, 0, 255),
                Color.FromArgb(0, 0, 255),
                Color.FromArgb(0, 255, 255),
                Color.FromArgb(0, 255, 0),
                Color.FromArgb(255, 255, 0),
                Color.FromArgb(255, 0, 0),
            };

            paletteImageAttributes = new ImageAttributes();
            // TileFlipXY makes the stretched bitmap sample mirrored pixels at its edges during
            // scaling, so the palette border doesn't blend toward wrapped or empty pixels.
            paletteImageAttributes.SetWrapMode(WrapMode.TileFlipXY);
        }

        /// <summary>
        /// Shared tail of every color change: UpdateSelection snaps the markers to the stored
        /// color, Refresh repaints at once, and then subscribers are notified.
        /// </summary>
        private void OnCurrentColorChanged()
        {
            UpdateSelection();
            Refresh();
            if (CurrentColorChanged != null)
                CurrentColorChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Converts the slider fraction into the active quantity, inverted so the top (0) gives the
        /// maximum. Example in domain R: value 0.5 gives round(127.5) = 128 red, and the setter
        /// then reruns UpdateSelection, which sets sliderValue to (255 − 128)/255 ≈ 0.498, snapping
        /// the marker to a reachable channel value.
        /// </summary>
        private void OnSliderValueChanged()
        {
            switch (currentDomain)
            {
                case ColorDomain.R:
                    CurrentRGB = Color.FromArgb(Fraction2ColorComponent(1.0f - sliderValue), currentColor.RGB.G, currentColor.RGB.B);
                    break;
                case ColorDomain.G:
                    CurrentRGB = Color.FromArgb(currentColor.RGB.R, Fraction2ColorComponent(1.0f - sliderValue), currentColor.RGB.B);
                    break;
                case ColorDomain.B:
                    CurrentRGB = Color.FromArgb(currentColor.RGB.R, currentColor.RGB.G, Fraction2ColorComponent(1.0f - sliderValue));
                    break;
                case ColorDomain.H:
                    // Hue spans 0..360 here, so value 0 gives 360 and value 1 gives 0, with
                    // saturation and value kept.
                    CurrentHSV = new HSVColor((1.0f - sliderValue) * 360, currentColor.HSV.S, currentColor.HSV.V);
                    break;
            }
        }

        /// <summary>
        /// Maps the palette point to the two axes not on the slider, the same axes
        /// UpdatePaletteBitmap draws: x goes to the horizontal channel and the inverted y to the
        /// vertical one, so the top edge is 255.
        /// </summary>
        private void OnPalettePointChanged()
        {
            switch (currentDomain)
            {
                case ColorDomain.R:
                    // Domain R puts blue across and green down; for example, point (0.2, 0.2)
                    // gives blue 51 and green 204.
                    CurrentRGB = Color.FromArgb(currentColor.RGB.R, Fraction2ColorComponent(1.0f - palettePoint.Y), Fraction2ColorComponent(palettePoint.X));
                    break;
                case ColorDomain.G:
                    CurrentRGB = Color.FromArgb(Fraction2ColorComponent(1.0f - palettePoint.Y), currentColor.RGB.G, Fraction2ColorComponent(palettePoint.X));
                    break;
                case ColorDomain.B:
                    CurrentRGB = Color.FromArgb(Fraction2ColorComponent(palettePoint.X), Fraction2ColorComponent(1.0f - palettePoint.Y), currentColor.RGB.B);
                    break;
                case ColorDomain.H:
                    // Domain H keeps the hue and reads saturation from x and value from the
                    // inverted y, both as fractions.
                    CurrentHSV = new HSVColor(currentColor.HSV.H, palettePoint.X, 1.0f - palettePoint.Y);
                    break;
            }
        }

        /// <summary>
        /// Maps a byte value 0..255 to 0..1.
        /// </summary>
        private float ColorComponent2Fraction(int value)
        {
            return value / 255.0f;
        }

        /// <summary>
        /// Rounds to the nearest byte value; callers pass fractions in 0..1, giving 0..255.
        /// </summary>
        private int Fraction2ColorComponent(float value)
        {
            return (int)Math.Round(value * 255.0f);
        }

        /// <summary>
        /// Inverse of the two change handlers: recomputes palettePoint and sliderValue from
        /// currentColor for the active domain. It writes the fields, not the properties, so it
        /// never re-enters the handlers or changes the color.
        /// </summary>
        private void UpdateSelection()
        {
            switch (currentDomain)
            {
                case ColorDomain.R:
                    // Domain R: x is blue and y is inverted green, so green 255 puts the point on
                    // the top edge.
                    palettePoint = new PointF(ColorComponent2Fraction(currentColor.RGB.B), ColorComponent2Fraction(255 - currentColor.RGB.G));
                    sliderValue = ColorComponent2Fraction(255 - currentColor.RGB.R);
                    break;
                case ColorDomain.G:
                    palettePoint = new PointF(ColorComponent2Fraction(currentColor.RGB.B), ColorComponent2Fraction(255 - currentColor.RGB.R));
                    sliderValue = ColorComponent2Fraction(255 - currentColor.RGB.G);
                    break;
                case ColorDomain.B:
                    palettePoint = new PointF(ColorComponent2Fraction(currentColor.RGB.R), ColorComponent2Fraction(255 - currentColor.RGB.G));
                    sliderValue = ColorComponent2Fraction(255 - currentColor.RGB.B);
                    break;
                case ColorDomain.H:
                    palettePoint = new PointF(currentColor.HSV.S, 1.0f - currentColor.HSV.V);
                    // Hue 360 and 0 map to the slider ends 0 and 1; hue 90 gives 0.75.
                    sliderValue = 1.0f - currentColor.HSV.H / 360;
                    break;
            }
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);

            // The palette fills the padded client width minus the slider and gap. For example, a
            // 300×200 client with no padding, slider 30 and gap 5 gives palette (0, 0, 265, 199)
            // and slider (270, 0, 30, 199). Both share Top and Height, which the mouse-move clamp
            // relies on.
            paletteRect = new Rectangle(
                Padding.Left,
                Padding.Top,
                ClientSize.Width - Padding.Horizontal - sliderWidth - innerMarginWidth,
                ClientSize.Height - Padding.Vertical - 1);
            sliderRect = new Rectangle(
                ClientSize.Width - Padding.Right - sliderWidth,
                Padding.Top,
                sliderWidth,
                ClientSize.Height - Padding.Vertical - 1);

            // If either area would have no size, both are emptied together, so painting skips them
            // and Contains rejects every click.
            if (paletteRect.Width <= 0 || paletteRect.Height <= 0 || sliderRect.Width <= 0 || sliderRect.Height <= 0)
            {
                paletteRect = Rectangle.Empty;
                sliderRect = Rectangle.Empty;
            }
        }

        /// <summary>
        /// Fills the palette bitmap one pixel per byte value: col runs left to right, 255 − row
        /// runs top to bottom, and the slider quantity is fixed at the current color's.
        /// Format32bppArgb stores each pixel as blue, green, red and alpha bytes, so offsets 0..2
        /// are B, G, R.
        /// </summary>
        private void UpdatePaletteBitmap()
        {
            if (paletteBitmap == null)
                paletteBitmap = new Bitmap(256, 256);

            BitmapData data = paletteBitmap.LockBits(new Rectangle(Point.Empty, paletteBitmap.Size),
                ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            // The buffer covers the whole locked area, including any row padding, and Marshal.Copy
            // writes it back in one call.
            int numBytes = data.Height * data.Stride;
            byte[] bytes = new byte[numBytes];

            var index = 0;
            for (int row = 0; row < 256; ++row)
            {
                for (var col = 0; col < 256; ++col, index += 4)
                {
                    switch (currentDomain)
                    {
                        // Domain R: blue = col and green = 255 − row with red fixed, the same axes
                        // OnPalettePointChanged and UpdateSelection use.
                        case ColorDomain.R:
                            bytes[index + 0] = (byte)col;
                            bytes[index + 1] = (byte)(255 - row);
                            bytes[index + 2] = currentColor.RGB.R;
                            bytes[index + 3] = 255;
                            break;

                        // Domain G: blue across and red down, with green fixed.
                        case ColorDomain.G:
                            bytes[index + 0] = (byte)col;
                            bytes[index + 1] = currentColor.RGB.G;
                            bytes[index + 2] = (byte)(255 - row);
                            bytes[index + 3] = 255;
                            break;

                        // Domain B: red across and green down, with blue fixed.
                        case ColorDomain.B:
                            bytes[index + 0] = currentColor.RGB.B;
                            bytes[index + 1] = (byte)(255 - row);
                            bytes[index + 2] = (byte)col;
                            bytes[index + 3] = 255;
                            break;

                        case ColorDomain.H:
                            // Hue stays at the current value, with saturation col/255 across and
                            // value 1 − row/255 down; this runs the HSV conversion 65,536 times
                            // per paint.
                            var hsvColor = ComplexColor.HSVToRGB(new HSVColor(currentColor.HSV.H, col / 255.0f, 1.0f - row / 255.0f));
                            bytes[index + 0] = hsvColor.B;
                            bytes[index + 1] = hsvColor.G;
                            bytes[index + 2] = hsvColor.R;
                            bytes[index + 3] = 255;
                            break;
                    }
                }

                // Moves index from just past this row's last pixel to the start of the next row.
                // With a stride of 1024 (256 × 4 bytes) this leaves it unchanged; a wider stride
                // skips row padding.
                index = index - 256 * 4 + data.Stride;
            }

            Marshal.Copy(bytes, 0, data.Scan0, numBytes);
            paletteBitmap.UnlockBits(data);
        }

        /// <summary>
        /// Returns the slider brush, or null when there is no slider area. Channel domains fade
        /// from that channel at 255 at the top to 0 at the bottom, with the other two at their
        /// current values, so the strip previews what the slider would pick.
        /// </summary>
        private Brush GetSliderBrush()
        {
            if (sliderRect.IsEmpty)
                return null;

            if (currentDomain == ColorDomain.H)
            {
                // The black start and end colors are replaced by the InterpolationColors stops.
                return new LinearGradientBrush(sliderRect, Color.Black, Color.Black, LinearGradientMode.Vertical)
                {
                    InterpolationColors = HSVInterpolationColors,
                };
            }

            Color startColor, endColor;
            switch (currentDomain)
            {
                case ColorDomain.R:
                    startColor = Color.FromArgb(255, currentColor.RGB.G, currentColor.RGB.B);
                    endColor = Color.FromArgb(0, currentColor.RGB.G, currentColor.RGB.B);
                    break;

                case ColorDomain.G:
                    startColor = Color.FromArgb(currentColor.RGB.R, 255, currentColor.RGB.B);
                    endColor = Color.FromArgb(currentColor.RGB.R, 0, currentColor.RGB.B);
                    break;

                case ColorDomain.B:
                    startColor = Color.FromArgb(currentColor.RGB.R, currentColor.RGB.G, 255);
                    endColor = Color.FromArgb(currentColor.RGB.R, currentColor.RGB.G, 0);
                    break;

                default:
                    throw new NotSupportedException("Not supported color domain.");
            }

            return new LinearGradientBrush(sliderRect, startColor, endColor, LinearGradientMode.Vertical);
        }

        private void DrawSlider(PaintEventArgs e)
        {
            if (sliderRect.IsEmpty)
                return;

            // The clip is narrowed to the slider so the 3-pixel marker can't spill outside, and it
            // is restored afterwards.
            RectangleF oldClip = e.Graphics.ClipBounds;
            e.Graphics.SetClip(sliderRect, CombineMode.Intersect);

            using (Brush brush = GetSliderBrush())
                e.Graphics.FillRectangle(brush, sliderRect);

            // Marker row from the fraction: for example, slider top 0, height 199 and value 0.5
            // give row round(99.5) = 100.
            var sliderLine = sliderRect.Top + (int)Math.Round(sliderValue * sliderRect.Height);

            // A semi-transparent white 3-pixel line under a 1-pixel black line keeps the marker
            // visible on both light and dark colors.
            using (var pen = new Pen(Color.FromArgb(128, Color.White), 3.0f))
                e.Graphics.DrawLine(pen, sliderRect.Left, sliderLine, sliderRect.Right, sliderLine);
            using (var pen = new Pen(Color.FromArgb(128, Color.Black), 1.0f))
                e.Graphics.DrawLine(pen, sliderRect.Left, sliderLine, sliderRect.Right, sliderLine);

            // The outline is drawn after the clip is restored because DrawRectangle puts its right
            // and bottom edges at Right and Bottom, outside the clip rectangle.
            e.Graphics.SetClip(oldClip);
            e.Graphics.DrawRectangle(Pens.Black, new Rectangle(sliderRect.X, sliderRect.Y, sliderRect.Width, sliderRect.Height));
        }

        private void DrawPalette(PaintEventArgs e)
        {
            if (paletteRect.IsEmpty)
                return;

            RectangleF oldClip = e.Graphics.ClipBounds;
            e.Graphics.SetClip(paletteRect, CombineMode.Intersect);

            // The bitmap is rebuilt on every paint because the domain or the fixed component may
            // have changed, and it is then stretched to paletteRect.
            UpdatePaletteBitmap();
            e.Graphics.DrawImage(paletteBitmap,
                paletteRect,
                0, 0, paletteBitmap.Width, paletteBitmap.Height,
                GraphicsUnit.Pixel, paletteImageAttributes);

            // Converts the fractions to pixels: for example, x fraction 0.25 on a 265-wide palette
            // at left 0 gives 66.25.
            var x = paletteRect.Left + palettePoint.X * paletteRect.Width;
            var y = paletteRect.Top + palettePoint.Y * paletteRect.Height;

            using (var pen = new Pen(Color.FromArgb(128, Color.White), 3.0f))
            {
                // Four segments form a crosshair through (x, y) across the whole palette, each
                // stopping SelectionSize pixels from the point.
                e.Graphics.DrawLine(pen, paletteRect.Left, y, x - SelectionSize, y);
                e.Graphics.DrawLine(pen, x + SelectionSize, y, paletteRect.Right, y);
                e.Graphics.DrawLine(pen, x, paletteRect.Top, x, y - SelectionSize);
                e.Graphics.DrawLine(pen, x, y + SelectionSize, x, paletteRect.Bottom);
            }
            using (var pen = new Pen(Color.FromArgb(128, Color.Black), 1.0f))
            {
                e.Graphics.DrawLine(pen, paletteRect.Left, y, x - SelectionSize, y);
                e.Graphics.DrawLine(pen, x + SelectionSize, y, paletteRect.Right, y);
                e.Graphics.DrawLine(pen, x, paletteRect.Top, x, y - SelectionSize);
                e.Graphics.DrawLine(pen, x, y + SelectionSize, x, paletteRect.Bottom);
            }

            e.Graphics.SetClip(oldClip);
            e.Graphics.DrawRectangle(Pens.Black, new Rectangle(paletteRect.X, paletteRect.Y, paletteRect.Width, paletteRect.Height));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            DrawPalette(e);
            DrawSlider(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (e.Button == MouseButtons.Left)
            {
                if (paletteRect.Contains(e.Location))
                {
                    // Rectangle.Contains excludes the right and bottom edges, so a click gives
                    // fractions in [0, 1); for example, x 53 on a 265-wide palette at left 0 gives
                    // 0.2.
                    PalettePoint = new PointF((float)(e.Location.X - paletteRect.Left) / paletteRect.Width, (float)(e.Location.Y - paletteRect.Top) / paletteRect.Height);
                    activeElement = ActiveElement.Palette;
                }
                else if (sliderRect.Contains(e.Location))
                {
                    SliderValue = (float)(e.Location.Y - sliderRect.Top) / sliderRect.Height;
                    activeElement = ActiveElement.Slider;
                }
                // Capturing the mouse keeps move and up events arriving while the button is held
                // outside the control.
                Capture = true;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (e.Button == MouseButtons.Left)
            {
                // Clamps the pointer to the palette bounds, including its right and bottom edges,
                // so drag fractions stay in 0..1. Because the slider shares the palette's Top and
                // Height, the clamped y also serves the slider.
                var x = Math.Max(paletteRect.Left, Math.Min(e.Location.X, paletteRect.Width + paletteRect.Left));
                var y = Math.Max(paletteRect.Top, Math.Min(e.Location.Y, paletteRect.Height + paletteRect.Top));
                // Only the element where the drag started is updated, so dragging from the palette
                // across to the slider does not move the slider.
                if (activeElement == ActiveElement.Palette)
                    PalettePoint = new PointF((float)(x - paletteRect.Left) / paletteRect.Width, (float)(y - paletteRect.Top) / paletteRect.Height);
                else if (activeElement == ActiveElement.Slider)
                    SliderValue = (float)(y - sliderRect.Top) / sliderRect.Height;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            // Ends the drag; capture is released when any button is released.
            if (e.Button == MouseButtons.Left)
                activeElement = ActiveElement.None;
            Capture = false;
        }

        protected override void Dispose(bool disposing)
        {
            // The bitmap is disposed after the base, and the null assignment makes a repeated
            // Dispose skip it.
            base.Dispose(disposing);

            if (paletteBitmap != null)
            {
                paletteBitmap.Dispose();
                paletteBitmap = null;
            }
        }
    }
}
