/*
 * A WinForms control that edits one numeric value through a text box next to a strip holding a
 * left arrow, a central drag slider and a right arrow. SetData picks an integer or real value
 * controller from the data's type kind. Typing, arrow clicks with accelerating auto-repeat, the
 * mouse wheel, the arrow and page keys, and horizontal slider drags all go to that controller.
 * UpdateValueText then rewrites the box and EditChange may be raised. While the slider is held,
 * the cursor is clipped to a one-pixel row and wraps at the monitor edges, so a drag can go on
 * without limit. GetData needs a prior SetData, and ReleaseButton resets the pressed state on
 * mouse-up, on capture loss and on disposal.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using TallaRo.Controls;
using TallaRo.Studio;
using WelreVio.Data;

namespace TallaRo.Data.InlineEditors
{
    public class PluginSliderEditValue : UserControl, IEditPlugin, IAttributeContainer

    {
        #region Local Metods & Private Fields

        /// <summary>
        /// These are DPI-scaled layout sizes. buttonsBoxWidth is the whole strip, and
        /// buttonSliderHalfWidth is the distance from the strip centre that separates the slider
        /// zone from the two arrow zones, in painting, hit-testing and hover alike.
        /// </summary>
        private static readonly int buttonsBoxWidth = HighDPIHelper.Rescale(42);
        private static readonly int minimalTextBoxWidth = HighDPIHelper.Rescale(40);
        private static readonly int buttonSliderHalfWidth = HighDPIHelper.Rescale(10);

        /// <summary>
        /// Array of suportede classes.
        /// </summary>
        private static readonly string[] editDataTypes = { "Integer", "Long", "Real", "Double", "Depth", "Byte", "DAQmxTaskID" };

        /// <summary>
        /// Auto-repeat timing, in milliseconds and steps per second. The first repeat comes after
        /// 600 ms, the next uses a 300 ms interval, and the rate then grows up to 50 per second.
        /// Because the timer interval is never set below 60 ms, rates above about 16.7 per second
        /// come out as several steps per tick.
        /// </summary>
        private const int buttonRepeatStartPause = 600;
        private const int buttonRepeatInitialInterval = 300;
        private const int buttonRepeatTimerMinInterval = 60;
        private const int buttonRepeatMaxFrequency = 50;

        /// <summary>
        /// buttonBoxRect is computed in OnLayout and stays empty until then, which is why painting
        /// and invalidation check Width &gt; 0 first.
        /// </summary>
        private Rectangle buttonBoxRect = new Rectangle();
        /// <summary>
        /// prevMousePos is in screen coordinates, and SliderDrag uses it to measure the horizontal
        /// movement since the last sample.
        /// </summary>
        private Point prevMousePos = new Point();
        private bool sliderPressed;
        private bool sliderIsHovered;
        /// <summary>
        /// This flag keeps OnMouseMove from entering SliderDrag again while a previous SliderDrag
        /// call is still running.
        /// </summary>
        private volatile bool mouseMoveMonitor;
        /// <summary>
        /// These cursor resources are built when the slider is pressed. Their property setters
        /// dispose the old resource whenever it is replaced or cleared.
        /// </summary>
        private ICursorResource opaqueSlider;
        private ICursorResource transparentSlider;
        private bool leftArrowPressed;
        private bool rightArrowPressed;
        /// <summary>
        /// The timer is created on the first arrow press and reused afterwards. Being a WinForms
        /// timer, it ticks on the UI thread.
        /// </summary>
        private Timer buttonRepeatTimer;
        /// <summary>
        /// This holds the Environment.TickCount of the previous tick, so each tick can measure the
        /// time that actually passed rather than trusting the requested interval.
        /// </summary>
        private long prevRepeatTimerTime;
        /// <summary>
        /// This is the repeat rate in steps per second. Zero marks the first tick after a press.
        /// </summary>
        private double currentButtonRepeatFrequency;

        /// <summary>
        /// The constructor draws the arrow images pointing right. OnPaint mirrors the same image
        /// for the left arrow.
        /// </summary>
        private readonly Image arrowImage;
        private readonly Image arrowImageOff;
        private readonly Image sliderImage;
        private readonly Image sliderImageDisabled;
        private readonly Image sliderHoveredImage;
        private readonly Size sliderImageSize;

        /// <summary>
        /// This is the pixel width from the text box's left edge that the typed text covers.
        /// SliderDrag uses it to decide when the dragged slider overlaps the text.
        /// </summary>
        private int currentTextAreaWidth;
        /// <summary>
        /// This is the culture's decimal separator when it is a single character, and '.'
        /// otherwise. KeyPress rewrites every accepted separator key to this character.
        /// </summary>
        private readonly char decimalCharacter;
        /// <summary>
        /// This flag is raised while the code itself writes Text, so that TextChanged does not pass
        /// the formatted text back to the controller.
        /// </summary>
        private volatile bool supressTextBoxCallback;
        private IValueController controller;
        private Garmetra.Data garmetraData;
        /// <summary>
        /// This is set only through SetAttribute. When true, TextChanged raises EditChange on every
        /// text change.
        /// </summary>
        private bool updateEachChange;

        private System.ComponentModel.IContainer components;
        private TextBox txTextValue;

        /// <summary>
        /// SetCursorPos lets SliderDrag jump the pointer to the opposite screen edge.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetCursorPos", CallingConvention = CallingConvention.Winapi)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool SetCursorPos([In] int x, [In] int y);

        /// <summary>
        /// With a rectangle, ClipCursor confines the pointer. ReleaseCursorClip calls the same
        /// entry point with a null pointer, which removes the confinement.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "ClipCursor", CallingConvention = CallingConvention.Winapi)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool SetCursorClip([In] ref APIRect rect);

        [DllImport("user32.dll", EntryPoint = "ClipCursor")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool ReleaseCursorClip([In] IntPtr rect);

        #endregion

        #region IEditPlugin Interface

        /// <summary>
        /// Event invoked when the value is changed.
        /// </summary>
        public event EditPluginChangeEvent EditChange;

        /// <summary>
        /// Returns true if the control supports particular <see cref="Garmetra.Data"/> type.
        /// </summary>
        public static bool IsTypeSupported(string typeName)
        {
            // Uses LINQ Contains with the default string comparer, so the match is exact and
            // case-sensitive.
            return editDataTypes.Contains(typeName);
        }

        /// <summary>
        /// Gets the list of data types handled by the plugin.
        /// </summary>
        /// <value>
        /// The list of strings with type names.
        /// </value>
        public string[] DataTypes
        {
            get { return editDataTypes; }
        }

        /// <summary>
        /// Called after the control has been shown.
        /// </summary>
        public void OnShow()
        {
        }

        /// <summary>
        /// Returns edited values in form of Garmetra.Data object.
        /// </summary>
        /// <returns>Edited data.</returns>
        public Garmetra.Data GetData()
        {
            // GetData is valid only after SetData. It fills and returns the same Garmetra.Data instance
            // that was passed in.
            if (controller == null || garmetraData == null)
            {
                // This fires when the control is used before SetData has succeeded.
                throw new InvalidOperationException("Edit Control is not initialized");
            }

            // The controller writes the current value into the same Garmetra.Data object that was
            // given to SetData.
            controller.GetData(garmetraData);
            return garmetraData;
        }

        /// <summary>
        /// Sets the values to be edited.
        /// </summary>
        /// <param name="data">The values.</param>
        public void SetData(Garmetra.Data data)
        {
            // INT and LONG use the integer controller, and FLOAT and DOUBLE use the real one. Any
            // other kind throws before any field changes, so the previous controller and data stay
            // in place.
            if (data.TypeKind == Garmetra.TypeKind.INT || data.TypeKind == Garmetra.TypeKind.LONG)
            {
                controller = new IntegerValueController(data);
            }
            else if (data.TypeKind == Garmetra.TypeKind.FLOAT || data.TypeKind == Garmetra.TypeKind.DOUBLE)
            {
                controller = new RealValueController(data);
            }
            else
            {
                throw new InvalidOperationException("Edit Control can not handle type " + data.TypeName);
            }

            // The controller is assigned before UpdateValueText runs, because UpdateValueText does
            // nothing without one.
            garmetraData = data;
            UpdateValueText();
            // Selecting the whole text lets the first keystroke replace the value.
            txTextValue.SelectAll();
        }
        #endregion
        #region Constructors
        public PluginSliderEditValue()
        {
            InitializeComponent();

            // A separator longer than one character cannot be matched against a single KeyChar, so
            // '.' is used instead.
            if (Application.CurrentCulture.NumberFormat.NumberDecimalSeparator.Length == 1)
            {
                decimalCharacter = Application.CurrentCulture.NumberFormat.NumberDecimalSeparator[0];
            }
            else
            {
                decimalCharacter = '.';
            }
            sliderImage= Resource.slider;
            sliderHoveredImage = Resource.slider_hover;
            sliderImageDisabled = Resource.slider_off;

            // The slider is always drawn at this rescaled size, not at the bitmap's own size, both
            // on the control and inside the drag cursors.
            sliderImageSize = HighDPIHelper.Rescale(sliderImage.Size);

            // Create images for slider buttons
            arrowImage = new Bitmap(HighDPIHelper.Rescale(5), HighDPIHelper.Rescale(11), PixelFormat.Format32bppArgb);
            arrowImageOff = new Bitmap(HighDPIHelper.Rescale(5), HighDPIHelper.Rescale(11), PixelFormat.Format32bppArgb);
            using (var gDis = Graphics.FromImage(arrowImageOff))
            using (var g = Graphics.FromImage(arrowImage))
            {
                PointF[] points =
                    {
                        HighDPIHelper.Rescale(new PointF(0, 0)),
                        HighDPIHelper.Rescale(new PointF(0, 10)),
                        HighDPIHelper.Rescale(new PointF(5, 5))
                    };
                g.FillPolygon(Brushes.Black, points);
                gDis.FillPolygon(Brushes.DarkGray, points);
                g.Flush();
                gDis.Flush();

            }

            // Focus is requested on the text box so that it takes keyboard input.
            txTextValue.Focus();
        }
        #endregion

        #region Overrides

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);

            // Despite its name, innerHeight is the vertical centre line of the padded client area.
            // The text box is centred on it.
            int innerWidth = ClientRectangle.Width - Padding.Horizontal;
            int innerHeight = ClientRectangle.Top + Padding.Top + (ClientRectangle.Height - Padding.Vertical)/2;


            txTextValue.Location = new Point(ClientRectangle.Left + Padding.Left,
                                             innerHeight - txTextValue.Height/2);

            // The text box takes the width left after the strip and a 3-pixel gap, but never less
            // than the minimum. For example, a 160-pixel-wide control with no padding at scale 1
            // gives 160 − 42 − 3 = 115.
            txTextValue.Width = Math.Max(minimalTextBoxWidth, innerWidth - buttonsBoxWidth - HighDPIHelper.Rescale(3));

            // The strip sits 1 pixel right of the text box, with the same top and height. With the
            // 115-pixel box above, it spans x = 116 to 158.
            buttonBoxRect = new Rectangle(txTextValue.Right + HighDPIHelper.Rescale(1),
                                                     txTextValue.Top, buttonsBoxWidth, txTextValue.Height);

            Invalidate();
        }

        /// <summary>
        /// Draws a one-pixel 3D border: top and left lines in one colour, bottom and right in the
        /// other. Swapping the colours makes the part look sunken. Sizes below 1 draw nothing.
        /// </summary>
        private void DrawButtonEdge(Graphics g, int x, int y, int width, int height, bool sunken)
        {
            if (width < 1 || height < 1)
            {
                return;
            }

            Brush sunkenBrush = sunken ? Brushes.Black : Brushes.White;
            Brush notSunkenBrush = sunken ? Brushes.White : Brushes.Black;

            g.FillRectangle(sunkenBrush, x, y, width, 1);
            g.FillRectangle(sunkenBrush, x, y, 1, height);
            if (height > 1)
            {
                g.FillRectangle(notSunkenBrush, x + 1, y + height - 1, width, 1);
            }
            if (width > 1)
            {
                g.FillRectangle(notSunkenBrush, x + width - 1, y + 1, 1, height);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {

            // Nothing is painted before the first layout has given the strip a size.
            if (buttonBoxRect.Width > 0)
            {
                var savedState = e.Graphics.Save();

                // Clipping to the strip keeps Clear and the later drawing from touching the rest
                // of the control.
                e.Graphics.SetClip(buttonBoxRect);

                e.Graphics.Clear(BackColor);

                // The strip is split into left, middle and right parts. For a width of 42 and a
                // half-width of 10, edgeWidth is 42/2 − 10 = 11, which gives parts of 11, 20 and
                // 11 pixels, matching the ±10 hit test in OnMouseDown.
                int edgeWidth = buttonBoxRect.Width / 2 - buttonSliderHalfWidth;
                DrawButtonEdge(e.Graphics, buttonBoxRect.Left, buttonBoxRect.Top,
                               edgeWidth, buttonBoxRect.Height, leftArrowPressed);
                DrawButtonEdge(e.Graphics, buttonBoxRect.Left + edgeWidth, buttonBoxRect.Top,
                               buttonBoxRect.Width - 2 * edgeWidth, buttonBoxRect.Height, sliderPressed);
                DrawButtonEdge(e.Graphics, buttonBoxRect.Right - edgeWidth, buttonBoxRect.Top,
                               edgeWidth, buttonBoxRect.Height, rightArrowPressed);

                var centerX = (buttonBoxRect.Left + buttonBoxRect.Right) / 2;
                var centerY = (buttonBoxRect.Top + buttonBoxRect.Bottom) / 2;

                if (sliderPressed)
                {
                    // Draw circle shape instead of slider image if slider is pressed
                    var pen = ((double)(BackColor.R + BackColor.G + BackColor.B)) < 3 * 190 ? Pens.DimGray : Pens.DarkGray;
                    e.Graphics.DrawEllipse(pen,
                        centerX - sliderImageSize.Width / 2,
                        centerY + 1 - sliderImageSize.Height / 2,
                        sliderImageSize.Width - 1, sliderImageSize.Height - 1);
                }
                else
                {
                    // The disabled image takes priority over the hover choice.
                    Image activeSliderImage = sliderIsHovered ? sliderHoveredImage : sliderImage;
                    activeSliderImage = this.Enabled ? activeSliderImage : sliderImageDisabled;
                    e.Graphics.DrawImage(activeSliderImage,
                                         centerX - sliderImageSize.Width / 2,
                                         centerY - sliderImageSize.Height / 2,
                                         sliderImageSize.Width, sliderImageSize.Height);
                }


                // Each arrow sits 3 pixels beyond the slider zone's edge. A pressed arrow is drawn
                // 1 pixel lower, which gives it a pushed look.
                Image arImage = arrowImage;
                if (!this.Enabled)
                    arImage = arrowImageOff;

                e.Graphics.DrawImage(arImage, centerX + buttonSliderHalfWidth + HighDPIHelper.Rescale(3),
                                     centerY - arImage.Height / 2 + (rightArrowPressed ? 1 : 0),
                                     arImage.Width, arImage.Height);
                // A negative width mirrors the right-pointing image horizontally. It is drawn
                // leftward from the given x, so the left arrow points left.
                e.Graphics.DrawImage(arImage, centerX - buttonSliderHalfWidth - HighDPIHelper.Rescale(3),
                                     centerY - arImage.Height / 2 + (leftArrowPressed ? 1 : 0),
                                     -arImage.Width, arImage.Height);

                // Restoring the saved state removes the clip before the base class paints.
                e.Graphics.Restore(savedState);
            }

            base.OnPaint(e);
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Reviewed.")]
        private void DrawVirtualSliderCursors(int x, int y)
        {
            // Builds the two drag cursors. Each combines the hovered slider image with the system
            // SizeWE cursor, so the slider appears to travel with the pointer. x and y are the
            // press point relative to the strip.
            var cursor = System.Windows.Forms.Cursors.SizeWE;

            // This turns x and y into the press point's offset from the top-left of the centred
            // slider image. For a 42-pixel strip and a 20-pixel image, a press at x = 21 becomes
            // 21 − (21 − 10) = 10.
            x -= buttonBoxRect.Width / 2 - sliderImageSize.Width / 2;
            y -= buttonBoxRect.Height / 2 - sliderImageSize.Height / 2;

            var arrowOffsetX = 0;
            var arrowOffsetY = 0;
            // This is where the SizeWE cursor must be drawn so that its hotspot lands on the press
            // point. A negative position moves the cursor to 0 and pushes the slider image right
            // or down by the same amount, keeping bitmap coordinates non-negative.
            var cursorRenderX = x - cursor.HotSpot.X;
            var cursorRenderY = y - cursor.HotSpot.Y;
            if (cursorRenderX < 0)
            {
                arrowOffsetX = -cursorRenderX;
                cursorRenderX = 0;
            }
            if (cursorRenderY < 0)
            {
                arrowOffsetY = -cursorRenderY;
                cursorRenderY = 0;
            }

            // The bitmap is made large enough to hold both the slider image and the cursor image.
            var width = Math.Max(arrowOffsetX + sliderImageSize.Width, cursorRenderX + cursor.Size.Width);
            var height = arrowOffsetY + sliderImageSize.Height;
            var cursorHotSpotRenderY = cursorRenderY;
            var cursorHeight = cursor.Size.Height;

            using (var cursorBitmap = new Bitmap(width, Math.Max(height, cursorHotSpotRenderY + cursorHeight), PixelFormat.Format32bppArgb))
            {
                using (var g = Graphics.FromImage(cursorBitmap))
                {
                    g.Clear(Color.Transparent);
                    g.DrawImage(sliderHoveredImage, arrowOffsetX, arrowOffsetY, sliderImageSize.Width, sliderImageSize.Height);
                    TallaRo.Studio.Cursors.DrawCursor(g, cursor, cursorRenderX, cursorRenderY);
                    g.Flush();
                }

                // The hotspot is the press point inside the bitmap, so the slider keeps the same
                // position relative to the pointer as at the moment of the press.
                OpaqueSlider = TallaRo.Studio.Cursors.Create(cursorBitmap, x + arrowOffsetX, y + arrowOffsetY, true);

                // The second cursor is the same picture with every pixel's alpha divided by 3, for
                // example 255 becomes 85. LockBits gives direct access to the 32-bit pixels.
                var lockedData = cursorBitmap.LockBits(new Rectangle(0, 0, cursorBitmap.Width, cursorBitmap.Height),
                                                       ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
                try
                {
                    unsafe
                    {
                        for (var i = 0; i < lockedData.Height; ++i)
                        {
                            // In Format32bppArgb memory each pixel is four bytes in B, G, R, A
                            // order, so the pointer starts at byte 3 of each row (its alpha) and
                            // steps 4 bytes per pixel. Stride is used because rows may be padded.
                            byte* pixel = (byte*)lockedData.Scan0 + (lockedData.Stride * i + 3);
                            for (var j = 0; j < lockedData.Width; ++j, pixel += 4)
                            {
                                *pixel = (byte)(*pixel / 3);
                            }
                        }
                    }
                }
                finally
                {
                    // Unlocking in finally returns the pixels to the bitmap even if the loop
                    // throws, before the bitmap is used again.
                    cursorBitmap.UnlockBits(lockedData);
                }

                // Both cursors are created from the bitmap before the using block disposes it.
                TransparentSlider = TallaRo.Studio.Cursors.Create(cursorBitmap, x + arrowOffsetX, y + arrowOffsetY, true);
            }
        }

        private void UpdateValueText()
        {
            try
            {
                if (controller == null)
                {
                    return;
                }

                supressTextBoxCallback = true;

                // Caret and selection are saved as "at end" (Int32.MaxValue) when they reach the
                // end of the text. That way, after reformatting changes the length, they still sit
                // at the new end once clamped.
                var newCursorPos = txTextValue.SelectionStart >= txTextValue.Text.Length ? Int32.MaxValue : txTextValue.SelectionStart;
                var newSelectionLength = txTextValue.SelectionLength > 0 && txTextValue.SelectionStart + txTextValue.SelectionLength >= txTextValue.Text.Length ? Int32.MaxValue : txTextValue.SelectionLength;

                // The controller formats its current value, and it is also given the present text.
                txTextValue.Text = controller.CreateTextualValue(txTextValue.Text);

                txTextValue.SelectionStart = Math.Min(newCursorPos, txTextValue.Text.Length);
                txTextValue.SelectionLength = Math.Min(newSelectionLength, txTextValue.Text.Length - txTextValue.SelectionStart);

                supressTextBoxCallback = false;

                UpdateTextArea();
            }
            catch (Exception)
            {
                // If formatting or caret handling throws, the box is cleared. The flag stays
                // raised so the controller is not fed the empty text.
                supressTextBoxCallback = true;
                txTextValue.Text = string.Empty;
                supressTextBoxCallback = false;
            }

        }

        private void UpdateTextArea()
        {
            // An empty box gets a width of 1, so the drag overlap test in SliderDrag is
            // effectively unaffected.
            if (txTextValue.Text.Length == 0)
            {
                currentTextAreaWidth = 1;
                return;
            }

            // The right edge of the text is estimated as the last character's position plus the
            // font height plus 1, and capped at the text box's client width.
            var lastCharPos = txTextValue.GetPositionFromCharIndex(txTextValue.Text.Length - 1);
            lastCharPos.X += (int)(txTextValue.Font.GetHeight() + 1);

            currentTextAreaWidth = Math.Min(lastCharPos.X, txTextValue.ClientRectangle.Right);
        }

        private void InvalidateButtonsArea()
        {
            if (buttonBoxRect.Width > 0)
            {
                Invalidate(buttonBoxRect, false);
            }
        }

        private void ChangeValue(int count)
        {
            // With no controller, or a zero step count, nothing changes and no event is raised.
            if (controller == null || count == 0)
            {
                return;
            }

            bool valueChanged = false;

            try
            {
                var precisionExponent = 0;
                // Modifier keys set the precision exponent: Ctrl gives −1, Shift gives +1, both
                // give −2, and none gives 0. The controller applies it to the step.
                switch (ModifierKeys & (Keys.Shift | Keys.Control))
                {
                    case Keys.Control:
                        precisionExponent = -1;
                        break;

                    case Keys.Shift:
                        precisionExponent = +1;
                        break;

                    case Keys.Shift | Keys.Control:
                        precisionExponent = -2;
                        break;
                }

                // Exceptions from the controller are swallowed. valueChanged then stays false, so
                // the text is refreshed but EditChange is not raised.
                valueChanged = controller.ChangeValue(count, precisionExponent);
            }
            catch (Exception)
            {
            }

            UpdateValueText();

            if (EditChange != null && valueChanged)
            {
                // The event is raised only when the controller reports an actual change.
                EditChange(this, new EditPluginChangeEventArgs(GetData(), EditPluginChangeKind.Effective));
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // Wheel input is ignored unless the pointer is over the control. Each notch gives
            // exactly one step, whatever the size of Delta.
            var mousePos = PointToClient(Control.MousePosition);
            if (!ClientRectangle.Contains(mousePos))
            {
                return;
            }

            ChangeValue(e.Delta > 0 ? 1 : -1);
        }

        /// <summary>
        /// Assigning a different resource, or null, disposes the previous one, so each created
        /// cursor is released exactly once through these setters.
        /// </summary>
        private ICursorResource OpaqueSlider
        {
            get
            {
                return opaqueSlider;
            }
            set
            {
                if (!ReferenceEquals(opaqueSlider, value))
                {
                    if (opaqueSlider != null)
                    {
                        opaqueSlider.Dispose();
                    }

                    opaqueSlider = value;
                }
            }
        }

        private ICursorResource TransparentSlider
        {
            get
            {
                return transparentSlider;
            }
            set
            {
                if (!ReferenceEquals(transparentSlider, value))
                {
                    if (transparentSlider != null)
                    {
                        transparentSlider.Dispose();
                    }

                    transparentSlider = value;
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // The zone is chosen by the click's horizontal offset from the strip centre. For a
            // strip spanning 116 to 158, the centre is 137. A click at 126 gives −11, which is the
            // left arrow; a click at 130 gives −7, which is the slider.
            if (e.Button == MouseButtons.Left && buttonBoxRect.Contains(e.X, e.Y))
            {
                var relativeX = e.X - (buttonBoxRect.Left + buttonBoxRect.Right) / 2;

                if (relativeX <= -buttonSliderHalfWidth)
                {
                    leftArrowPressed = true;
                    // The timer starts before the immediate single step. The first automatic
                    // repeat therefore follows 600 ms after the press, and Update repaints the
                    // pushed arrow before the value work runs.
                    StartRepeatTimer();
                    InvalidateButtonsArea();
                    Update(); // Processes image paint events just after button pressed for consistent slider button feel regarding OS slowdown conditions

                    ChangeValue(-1);
                }
                else if (relativeX >= buttonSliderHalfWidth)
                {
                    rightArrowPressed = true;
                    StartRepeatTimer();
                    InvalidateButtonsArea();
                    Update(); // Processes image paint events just after button pressed for consistent slider button feel regarding OS slowdown conditions

                    ChangeValue(1);
                }
                else
                {
                    // The screen position is stored so the first drag sample measures movement
                    // from the press.
                    prevMousePos = Control.MousePosition;
                    sliderPressed = true;
                    DrawVirtualSliderCursors(e.X - buttonBoxRect.Left, e.Y - buttonBoxRect.Top);
                    Cursor = OpaqueSlider.Cursor;

                    // The pointer is clipped to a one-pixel row across the whole monitor at the
                    // press height. Vertical movement is blocked, while horizontal movement can
                    // reach the monitor edges where SliderDrag wraps it.
                    var point = PointToScreen(e.Location);
                    var area = FindScreenArea(point);
                    var rect = new APIRect{ left = area.Left, right = area.Right, top = point.Y, bottom = point.Y + 1 };
                    SetCursorClip(ref rect);
                    InvalidateButtonsArea();
                }
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Only the left button ends a press, matching OnMouseDown.
                ReleaseButton();
            }

            base.OnMouseUp(e);
        }

        protected override void OnMouseCaptureChanged(EventArgs e)
        {
            // If capture is lost, for example to another window, the press is ended so that the
            // clip and the timer do not stay active.
            ReleaseButton();

            base.OnMouseCaptureChanged(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (sliderPressed)
            {
                // A drag sample is taken only if no earlier SliderDrag call is still in progress.
                if (!mouseMoveMonitor)
                {
                    mouseMoveMonitor = true;
                    SliderDrag();
                    mouseMoveMonitor = false;
                }
            }
            else
            {
                // Hover means the pointer is in the strip and strictly less than
                // buttonSliderHalfWidth from its centre.
                UpdateSliderHoverState(buttonBoxRect.Contains(e.Location) &&
                                       Math.Abs(buttonBoxRect.Left + buttonBoxRect.Width / 2 - e.X) < buttonSliderHalfWidth);
            }

            base.OnMouseMove(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            UpdateSliderHoverState(false);

            base.OnMouseLeave(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            // ReleaseButton runs on every Dispose call. It lifts the cursor clip, stops the timer
            // and disposes the drag cursors.
            ReleaseButton();
            base.Dispose(disposing);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Each press restarts the timing: the long initial pause, a fresh timestamp and a rate of
        /// zero, so auto-repeat never carries over from an earlier press.
        /// </summary>
        private void StartRepeatTimer()
        {
            if (buttonRepeatTimer == null)
            {
                buttonRepeatTimer = new Timer();
                buttonRepeatTimer.Tick += ButtonRepeatTimer_Tick;
            }

            buttonRepeatTimer.Interval = buttonRepeatStartPause;
            prevRepeatTimerTime = Environment.TickCount;
            currentButtonRepeatFrequency = 0;
            buttonRepeatTimer.Start();
        }

        /// <summary>
        /// The clip is released only when the slider set it. The pressed flags are cleared before
        /// UpdateSliderHoverState, which would otherwise force the hover state off.
        /// </summary>
        private void ReleaseButton()
        {
            if (sliderPressed)
            {
                ReleaseCursorClip(IntPtr.Zero);
            }

            if (buttonRepeatTimer != null)
            {
                buttonRepeatTimer.Stop();
            }
            sliderPressed = false;
            leftArrowPressed = false;
            rightArrowPressed = false;
            currentButtonRepeatFrequency = 0;
            UpdateSliderHoverState(false);
            Cursor = DefaultCursor;
            InvalidateButtonsArea();
            // Setting null disposes both drag cursors through the property setters.
            OpaqueSlider = null;
            TransparentSlider = null;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Reviewed.")]
        private void SliderDrag()
        {
            if (!sliderPressed)
            {
                return;
            }

            var mousePos = Control.MousePosition;
            var xOffset = mousePos.X - prevMousePos.X;
            // The monitor is looked up from the previous position, which is the one the clip was
            // set on.
            var area = FindScreenArea(prevMousePos);

            // Wrapping happens 1 pixel short of each edge. On a monitor spanning 0 to 1920, a
            // pointer at 1919 is moved to x = 2 and prevMousePos becomes 2, so a next reading of 5
            // gives +3.
            if (mousePos.X <= area.Left + 1)
            {
                SetCursorPos(area.Right - 2, mousePos.Y);
                mousePos = Control.MousePosition;
            }
            else if (mousePos.X >= area.Right - 1)
            {
                SetCursorPos(area.Left + 2, mousePos.Y);
                mousePos = Control.MousePosition;
            }

            prevMousePos = mousePos;

            if (TransparentSlider != null)
            {
                // When the slider image would overlap the span the text covers, the faded cursor
                // is used so the value stays readable. Otherwise the opaque cursor is used.
                var sliderClientX = PointToClient(mousePos).X - TransparentSlider.Cursor.HotSpot.X;
                if (sliderClientX + sliderImageSize.Width > txTextValue.Left &&
                    sliderClientX < txTextValue.Left + currentTextAreaWidth)
                {
                    if (Cursor != TransparentSlider.Cursor)
                    {
                        Cursor = TransparentSlider.Cursor;
                    }
                }
                else
                {
                    if (Cursor != OpaqueSlider.Cursor)
                    {
                        Cursor = OpaqueSlider.Cursor;
                    }
                }
            }

            // Each pixel of horizontal movement is one step, so a 3-pixel move right calls
            // ChangeValue(3).
            if (xOffset != 0)
            {
                ChangeValue(xOffset);
            }
        }

        private void ButtonRepeatTimer_Tick(object sender, EventArgs e)
        {
            long timerIntervalMs = 0;
            long tickCount = Environment.TickCount;

            // A TickCount that has wrapped or not advanced gives an interval of 0. That tick is
            // skipped, but its timestamp is still stored.
            if (tickCount > prevRepeatTimerTime)
            {
                timerIntervalMs = tickCount - prevRepeatTimerTime;
            }
            prevRepeatTimerTime = tickCount;
            if (timerIntervalMs < 1)
            {
                return;
            }

            // Steps per tick are the elapsed seconds times the rate, rounded and at least 1. The
            // first tick, at rate 0, gives 1 step. At the 50 per second cap with a 60 ms interval,
            // each tick gives 0.06 × 50 = 3 steps.
            var countDouble = timerIntervalMs * 0.001 * currentButtonRepeatFrequency;
            var countInt = Math.Max(1, (int)(countDouble + 0.5));

            if (leftArrowPressed)
            {
                ChangeValue(-countInt);
            }
            else if (rightArrowPressed)
            {
                ChangeValue(countInt);
            }
            else
            {
                // If neither arrow is pressed, the timer stops itself.
                buttonRepeatTimer.Stop();
            }

            // After the first tick the rate becomes 1000/300 ≈ 3.33 per second. After that it
            // grows by 30% per elapsed second. For example, a 300 ms tick adds 0.3 × 0.3 × 3.33 ≈
            // 0.3, giving 3.63 and an interval of 275 ms.
            if (currentButtonRepeatFrequency < 0.5)
            {
                currentButtonRepeatFrequency = 1000.0 / buttonRepeatInitialInterval;
            }
            else
            {
                currentButtonRepeatFrequency += timerIntervalMs * 0.001 * 0.3 * currentButtonRepeatFrequency;
                if (currentButtonRepeatFrequency > buttonRepeatMaxFrequency)
                {
                    currentButtonRepeatFrequency = buttonRepeatMaxFrequency;
                }
            }
            // The next interval is 1000 divided by the rate, but never below 60 ms. At 50 per
            // second, 20 ms is raised to 60.
            buttonRepeatTimer.Interval = Math.Max(buttonRepeatTimerMinInterval, (int)(1000 / currentButtonRepeatFrequency));
        }

        private void UpdateSliderHoverState(bool hover)
        {
            // While any part of the strip is pressed, hover is forced off so the hover image and
            // the SizeWE cursor do not show.
            if (sliderPressed || leftArrowPressed || rightArrowPressed)
            {
                hover = false;
            }

            // The cursor and repaint are touched only when the hover state actually changes.
            if (hover != sliderIsHovered)
            {
                sliderIsHovered = hover;
                Cursor = hover ? System.Windows.Forms.Cursors.SizeWE : DefaultCursor;
                InvalidateButtonsArea();
            }
        }

        /// <summary>
        /// Returns the bounds of the monitor that contains the point. If no monitor contains it,
        /// the primary monitor's bounds are used.
        /// </summary>
        private Rectangle FindScreenArea(Point point)
        {
            foreach (var screen in Screen.AllScreens)
            {
                if (screen.Bounds.Contains(point))
                {
                    return screen.Bounds;
                }
            }

            return Screen.PrimaryScreen.Bounds;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Reviewed.")]
        private void txTextValue_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                ConfirmTextualValue();
                return;
            }

            if (controller == null)
            {
                e.Handled = true;
                return;
            }

            if (Char.IsControl(e.KeyChar) || Char.IsDigit(e.KeyChar))
            {
                return;
            }

            var text = txTextValue.Text;
            var commaCharIndex = -1;
            var eCharIndex = -1;
            var plusCharIndex = -1;
            var minusCharIndex = -1;

            // The scan records the last position of each special character. plusCharIndex holds a
            // '+' or '-' found before any E, and minusCharIndex holds one found after an E.
            for (var i = 0; i < text.Length; i++)
            {
                var ch = text[i];

                if (ch == decimalCharacter)
                {
                    commaCharIndex = i;
                }
                else if ((ch == 'E') || (ch == 'e'))
                {
                    eCharIndex = i;
                }
                else if (ch == '-' || ch == '+')
                {
                    if (eCharIndex < 0)
                    {
                        plusCharIndex = i;
                    }
                    else
                    {
                        minusCharIndex = i;
                    }
                }
            }


            var validKeyChar = false;

            // A sign at position 0 needs negatives to be allowed and no existing leading sign,
            // unless that sign is selected and so replaced. Anywhere else, a sign is allowed only
            // for decimal controllers and only right after the E, as in "1.5E|".
            if (e.KeyChar == '-' || e.KeyChar == '+')
            {
                if (txTextValue.SelectionStart == 0)
                {
                    validKeyChar = controller.AllowNegative && IsSelectedOrEmpty(plusCharIndex);
                }
                else if (controller.AllowDecimal)
                {
                    validKeyChar = eCharIndex > -1 && txTextValue.SelectionStart == eCharIndex + 1 &&
                                   IsSelectedOrEmpty(minusCharIndex);
                }
            }
            else if (e.KeyChar == decimalCharacter || e.KeyChar == ',' || e.KeyChar == '.')
            {
                // Any of ',', '.' or the culture separator is accepted and turned into the culture
                // separator. Only one is allowed, it must come before any E, and it must come
                // after any leading sign, unless the conflicting character is selected.
                validKeyChar = controller.AllowDecimal && IsSelectedOrEmpty(commaCharIndex) &&
                              (IsSelectedOrEmpty(eCharIndex) || eCharIndex >= txTextValue.SelectionStart) &&
                              (IsSelectedOrEmpty(plusCharIndex) || plusCharIndex < txTextValue.SelectionStart);

                if (validKeyChar)
                {
                    e.KeyChar = decimalCharacter;
                }
            }
            else if (e.KeyChar == 'e' || e.KeyChar == 'E')
            {
                // E is stored in upper case. Only one is allowed, it must follow any decimal
                // separator, and it must follow any leading sign, unless the conflicting character
                // is selected.
                validKeyChar = controller.AllowDecimal && IsSelectedOrEmpty(eCharIndex) &&
                              (IsSelectedOrEmpty(commaCharIndex) || commaCharIndex < txTextValue.SelectionStart) &&
                              (IsSelectedOrEmpty(plusCharIndex) || plusCharIndex < txTextValue.SelectionStart);
                if (validKeyChar)
                {
                    e.KeyChar = 'E';
                }
            }
            else
            {
                // Every other character is rejected.
                e.Handled = true;
                return;
            }

            if (!validKeyChar)
            {
                e.Handled = true;
            }
        }

        private void txTextValue_KeyDown(object sender, KeyEventArgs e)
        {
            // Up and Down step by 1, and PageUp and PageDown by 100. The steps are subject to the
            // same modifier precision as every other step, and the key is marked handled so the
            // text box does not move its caret.
            if (e.KeyCode == Keys.Up)
            {
                ChangeValue(1);
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Down)
            {
                ChangeValue(-1);
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.PageUp)
            {
                ChangeValue(100);
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.PageDown)
            {
                ChangeValue(-100);
                e.Handled = true;
            }
        }

        private void txTextValue_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Escape with no modifiers asks the controller to revert and then shows its value
            // again.
            if ((!e.Alt) && (!e.Control) && (!e.Shift) && e.KeyCode == Keys.Escape && controller != null)
            {
                controller.Revert();
                UpdateValueText();
            }
        }

        protected override bool ProcessCmdKey(ref Message m, Keys keyData)
        {
            // Ctrl+Z performs the text box's own undo and is swallowed. Ctrl+Y is swallowed with
            // no action.
            if (keyData == (Keys.Z | Keys.Control))
            {
                if (txTextValue.CanUndo)
                {
                    txTextValue.Undo();
                }
                return true;
            }

            if (keyData == (Keys.Y | Keys.Control))
            {
                return true;
            }

            return base.ProcessCmdKey(ref m, keyData);
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            // Leaving the control commits the typed text the same way Enter does.
            ConfirmTextualValue();
        }

        private void txTextValue_TextChanged(object sender, EventArgs e)
        {
            // Typed text goes to the controller at once, and its result is ignored here. Only
            // ConfirmTextualValue reacts to a rejection.
            if (!supressTextBoxCallback && controller != null)
            {
                controller.SetTextualValue(txTextValue.Text);
                UpdateTextArea();
            }

            // With updateEachChange set, the event is raised for every text change, including
            // those written by UpdateValueText.
            if (updateEachChange && EditChange != null)
            {
                EditChange(this, new EditPluginChangeEventArgs(GetData(), EditPluginChangeKind.Effective));
            }
        }

        private void ConfirmTextualValue()
        {
            // If the controller rejects the text, the box is refilled from the controller's value
            // and the system beep plays.
            if (controller != null && !controller.SetTextualValue(txTextValue.Text))
            {
                UpdateValueText();
                System.Media.SystemSounds.Beep.Play();
            }
        }

        private bool IsSelectedOrEmpty(int charIndex)
        {
            // True when the character is absent (index −1) or lies inside the current selection,
            // where typing will overwrite it.
            return charIndex < 0 || (charIndex >= txTextValue.SelectionStart && charIndex < txTextValue.SelectionStart + txTextValue.SelectionLength);
        }
        #endregion

        public void SetAttribute(string name, string value, byte[] data)
        {
            // Only the exact value "true" enables per-change events. Any other value, or any other
            // name, leaves the setting unchanged, and data is not used.
            if (name == "UpdateEachChange")
            {
                if (value == "true")
                {
                    updateEachChange = true;
                }
            }
        }

        public Tuple<string, byte[]> GetAttribute(string name)
        {
            // No attribute is ever returned by name.
            return null;
        }

        public IEnumerable<Tuple<string, string, byte[]>> Attributes()
        {
            // The enumeration is always empty.
            yield break;
        }

        /// <summary>
        /// Creates the text box with a 50-character limit and no word wrap, wires its four event
        /// handlers, and sets a default control size of 160×20.
        /// </summary>
        private void InitializeComponent()
        {
            txTextValue = new TextBox();
            SuspendLayout();

            txTextValue.Location = new Point(0, 0);
            txTextValue.MaxLength = 50;
            txTextValue.Name = "txTextValue";
            txTextValue.Size = new Size(100, 20);
            txTextValue.TabIndex = 0;
            txTextValue.WordWrap = false;
            txTextValue.TextChanged += txTextValue_TextChanged;
            txTextValue.PreviewKeyDown += txTextValue_PreviewKeyDown;
            txTextValue.KeyDown += txTextValue_KeyDown;
            txTextValue.KeyPress += txTextValue_KeyPress;

            AutoSize = false;
            AutoScaleMode = AutoScaleMode.None;
            Controls.Add(txTextValue);
            DoubleBuffered = true;
            Name = "PluginEditValue";
            Size = new Size(160, 20);
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// The fields are in the order left, top, right, bottom, matching the Win32 RECT layout
        /// that ClipCursor reads. A C# struct is laid out sequentially by default.
        /// </summary>
        private struct APIRect
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

    }
}
