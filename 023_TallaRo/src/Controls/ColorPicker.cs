/*
 * Turns a button-styled control into a screen color sampler. A mouse press activates it and
 * captures the mouse; while active, each mouse move copies the screen pixel near the cursor into a
 * one-pixel bitmap and publishes it through CurrentColor and ColorChanged. Releasing the button or
 * losing focus ends sampling, and every activation change repaints the button in its pressed or
 * normal look.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using TallaRo.Data.Dialogs.Properties;
using TallaRo.Studio;

namespace TallaRo.Controls
{
    public class ColorPicker : Control
    {
        private Color currentColor;
        /// <summary>
        /// One-pixel 32-bit ARGB bitmap reused as the destination for every screen sample.
        /// </summary>
        private Bitmap screenPixel;
        private Point currentPoint;
        /// <summary>
        /// Backing field for IsActive; OnPaint reads it directly to choose the button state and
        /// whether to draw the icon.
        /// </summary>
        private bool isActive;

        /// <summary>
        /// Retrieves the cursor's position, in screen coordinates.
        /// </summary>
        /// <see>See MSDN documentation for further information.</see>
        [DllImport("user32.dll")]
        // ReSharper disable once InconsistentNaming
        static extern bool GetCursorPos(out Point point);

        /// <summary>
        /// Converts the logical coordinates of a point in a specified window to physical coordinates.
        /// </summary>
        /// <see>See MSDN documentation for further information.</see>
        [DllImport("user32.dll")]
        // ReSharper disable once InconsistentNaming
        static extern bool LogicalToPhysicalPoint(IntPtr hwnd, ref Point point);

        /// <summary>
        /// Converts a point with the logical coordinates of a specific Per Monitor DPI Aware window to physical coordinates.
        /// </summary>
        /// <see>See MSDN documentation for further information.</see>
        [DllImport("user32.dll")]
        // ReSharper disable once InconsistentNaming
        static extern bool LogicalToPhysicalPointForPerMonitorDPI(IntPtr hwnd, ref Point point);

        /// <summary>
        /// The BitBlt function performs a bit-block transfer of the color data corresponding to a rectangle of pixels from the specified source device context into a destination device context.
        /// </summary>
        /// <see>See MSDN documentation for further information.</see>
        [DllImport("gdi32.dll", CharSet = CharSet.Auto, SetLastError = true, ExactSpelling = true)]
        // ReSharper disable once InconsistentNaming
        public static extern int BitBlt(IntPtr hDC, int x, int y, int nWidth, int nHeight, IntPtr hSrcDC, int xSrc, int ySrc, int dwRop);

        /// <summary>
        /// Read-only to callers; only PickColor assigns it.
        /// </summary>
        [Browsable(false)]
        public Color CurrentColor
        {
            get { return this.currentColor; }

            private set
            {
                // ColorChanged is raised only when the sampled color differs, so moving across a
                // flat area raises no events.
                if (this.currentColor != value)
                {
                    this.currentColor = value;
                    if (this.ColorChanged != null)
                        this.ColorChanged(this, EventArgs.Empty);
                }
            }
        }

        private bool IsActive
        {
            get { return this.isActive; }

            set
            {
                if (this.isActive != value)
                {
                    // Swapping the cursor and refreshing both happen only on a real change, so
                    // repeated mouse-downs do not repaint.
                    this.isActive = value;
                    if (value)
                    {
                        this.Cursor = TallaRo.Studio.Cursors.ColorPicker;
                    }
                    else
                    {
                        this.Cursor = this.DefaultCursor;
                    }

                    // Repaint so OnPaint switches between the pressed look with no icon and the
                    // normal look with the icon.
                    this.Refresh();
                }
            }
        }

        public ColorPicker()
        {
            this.screenPixel = new Bitmap(1, 1, PixelFormat.Format32bppArgb);
            this.currentPoint = Point.Empty;
            // Selectable lets the control take focus, which is what makes OnLeave fire when focus
            // moves elsewhere.
            this.SetStyle(ControlStyles.Selectable | ControlStyles.OptimizedDoubleBuffer, true);
            this.DoubleBuffered = true;
        }

        public event EventHandler ColorChanged;

        /// <summary>
        /// Reads the cursor position, converts it to physical pixels, copies one screen pixel into
        /// screenPixel and stores it as CurrentColor.
        /// </summary>
        private void PickColor()
        {
            Point point;
            GetCursorPos(out point);

            // The per-monitor conversion is tried first; if user32 lacks that entry point, the
            // older LogicalToPhysicalPoint is used with the same desktop handle.
            try
            {
                LogicalToPhysicalPointForPerMonitorDPI(IntPtr.Zero, ref point);
            }
            catch (EntryPointNotFoundException)
            {
                LogicalToPhysicalPoint(IntPtr.Zero, ref point);
            }

            if (point == this.currentPoint)
                return;

            using (Graphics dest = Graphics.FromImage(this.screenPixel))
            {
                // A Graphics from a zero window handle gives a device context for the screen as
                // the copy source.
                using (Graphics src = Graphics.FromHwnd(IntPtr.Zero))
                {
                    IntPtr hSrcDC = src.GetHdc();
                    IntPtr hDC = dest.GetHdc();
                    // The source pixel is offset from the cursor by DPI-scaled amounts; with
                    // RelativeDPI 1.5 the offsets are (int)4.5 = 4 right and (int)-7.5 = -7, i.e.
                    // 7 up, since the cast truncates toward zero.
                    BitBlt(hDC, 0, 0, 1, 1, hSrcDC, point.X + (int)(3 * HighDPIHelper.RelativeDPI), point.Y + (int)(-5 * HighDPIHelper.RelativeDPI),
                        (int)CopyPixelOperation.SourceCopy);
                    // Both device contexts are released after the copy and before the bitmap is
                    // read with GetPixel.
                    dest.ReleaseHdc();
                    src.ReleaseHdc();
                    
                    this.CurrentColor = this.screenPixel.GetPixel(0, 0);
                }
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Sampling happens only between mouse down and mouse up, and Capture keeps moves
            // arriving after the cursor leaves the control.
            if (this.IsActive)
            {
                this.PickColor();
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            this.IsActive = true;
            // Capturing the mouse lets the user drag the cursor anywhere on screen while still
            // receiving move events here.
            this.Capture = true;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            this.IsActive = false;
            this.Capture = false;
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            this.Capture = false;
            // Losing focus ends sampling just as a mouse-up would.
            this.IsActive = false;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // Disabled takes priority; otherwise the button looks pressed while sampling is
            // active.
            var buttonState = !this.Enabled
                ? System.Windows.Forms.VisualStyles.PushButtonState.Disabled
                : this.isActive ? System.Windows.Forms.VisualStyles.PushButtonState.Pressed : System.Windows.Forms.VisualStyles.PushButtonState.Normal;
            var image = TallaRo.Data.Dialogs.Properties.Resources.colorPicker;
            // The icon is scaled by RelativeDPI; a 16-pixel icon at 1.5 becomes 24 pixels.
            var width = (int)(image.Width * HighDPIHelper.RelativeDPI);
            var height = (int)(image.Height * HighDPIHelper.RelativeDPI);
            ButtonRenderer.DrawButton(e.Graphics, this.ClientRectangle, buttonState);

            Rectangle imageRectangle;
            // The icon sits at the left padding and is centered vertically: client height 30 and
            // icon height 16 give a top of 15 - 8 = 7.
            imageRectangle = image != null
                ? new Rectangle(this.ClientRectangle.Left + this.Padding.Left,
                    this.ClientRectangle.Height / 2 -
                    height / 2, width, height)
                : Rectangle.Empty;

            // Text is centered in the area to the right of the icon.
            Rectangle textRectangle = Rectangle.FromLTRB(imageRectangle.Right, this.ClientRectangle.Top,
                this.ClientRectangle.Right, this.ClientRectangle.Bottom);
            if (!this.isActive)
                e.Graphics.DrawImage(image, imageRectangle);
            TextRenderer.DrawText(e.Graphics, this.Text, this.Font, textRectangle, this.ForeColor, Color.Transparent,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            // Refresh so the new text is painted at once.
            this.Refresh();
        }
    }
}
