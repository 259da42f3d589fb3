/*
 * Shows a tooltip with an optional bold title above body text whose tab characters line up in one
 * column. Show first runs InitToolTip, which hides any earlier tip, trims and stores the title and
 * text, sets the tab stop and measures the final box size with the target control's Graphics. Only
 * then is the WinForms ToolTip shown. Because the ToolTip is owner-drawn, its Popup handler
 * replaces the default size with the stored size and its Draw handler paints the stored strings.
 * The strings, size, format and current control are therefore state shared by these steps and must
 * be set before display.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace ZENLEVIO.Controls
{
    /// <summary>
    ///     Represents automatically tabstoped tooltip.
    /// </summary>
    public class AutoTabToolTip : IDisposable
    {
        /// <summary>
        /// Body text wider than this many pixels wraps when measured; the title is measured without
        /// this limit.
        /// </summary>
        private const int maxWidth = 700;
        /// <summary>
        /// Padding in pixels on each side, used only when no visual-style renderer is available, in
        /// both sizing and drawing.
        /// </summary>
        private const int boxMargin = 3;
        /// <summary>
        /// Trimmed title and text from the last InitToolTip; the Draw handler paints these, not the
        /// string handed to ToolTip.Show.
        /// </summary>
        private string currentTitle = string.Empty;
        private string currentText = string.Empty;
        private ToolTip toolTip;
        private Font font, titleFont;
        /// <summary>
        /// Control the tip was last set up for; it is null after Hide, which makes the Popup
        /// handler cancel any popup.
        /// </summary>
        private Control currentControl;
        /// <summary>
        /// Rounded-up height of the title line, used to push the body below the title when drawing.
        /// </summary>
        private int currentTitleHeight;
        /// <summary>
        /// Shared by measuring and drawing so both see the same tab stop; NoClip lets text that
        /// reaches past the layout rectangle still show.
        /// </summary>
        private StringFormat currentFormat;
        /// <summary>
        /// Final tooltip size that the Popup handler hands to the ToolTip.
        /// </summary>
        private Size currentSize;

        /// <summary>
        ///     Initializes new instance of <see cref="AutoTabToolTip" />.
        /// </summary>
        public AutoTabToolTip()
        {
            // Body font uses the system message-box face; the title font is its bold variant.
            font = new Font(SystemFonts.MessageBoxFont, FontStyle.Regular);
            titleFont = new Font(font, FontStyle.Bold);
            currentFormat = new StringFormat();
            currentFormat.Alignment = StringAlignment.Near;
            currentFormat.FormatFlags = StringFormatFlags.NoClip;
            currentFormat.LineAlignment = StringAlignment.Near;

            toolTip = new ToolTip();
            // OwnerDraw makes the ToolTip raise Draw instead of painting itself, and Popup is
            // where the size is overridden.
            toolTip.OwnerDraw = true;
            toolTip.Popup += toolTip_Popup;
            toolTip.Draw += toolTip_Draw;
        }

        /// <summary>
        ///     Releases all resources used by <see cref="AutoTabToolTip" />.
        /// </summary>
        public void Dispose()
        {
            // Each resource is disposed once and its field nulled, so calling Dispose again does
            // nothing.
            if (font != null)
            {
                font.Dispose();
                font = null;
            }

            if (titleFont != null)
            {
                titleFont.Dispose();
                titleFont = null;
            }

            if (currentFormat != null)
            {
                currentFormat.Dispose();
                currentFormat = null;
            }

            if (toolTip != null)
            {
                toolTip.Dispose();
                toolTip = null;
            }
        }

        #region Public methods / InitToolTip

        /// <summary>
        ///     Initializes tooltip.
        /// </summary>
        /// <param name="title">Title of tooltip.</param>
        /// <param name="text">Text of tooltip.</param>
        /// <param name="control">Associated control.</param>
        private void InitToolTip(string title, string text, Control control)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }

            // Hides the tip for the previous control before the shared state is overwritten.
            Hide();

            // Null becomes empty and surrounding whitespace is removed, so an all-blank title
            // counts as no title.
            title = (title ?? string.Empty).Trim();
            text = (text ?? string.Empty).Trim();

            currentTitle = title;
            currentText = text;

            // Measuring uses the target control's Graphics so the sizes match its device.
            using (Graphics g = control.CreateGraphics())
            {
                // The tab stop is set before measuring so the measured width includes the aligned
                // columns.
                float tabWidth = MeasureTabPos(text, font, g);
                currentFormat.SetTabStops(0, new float[] { tabWidth });

                SizeF textSize = g.MeasureString(text, font, maxWidth, currentFormat);

                if (!string.IsNullOrEmpty(title))
                {
                    // The title is measured with the bold font and no width limit; the box takes
                    // the wider of title and body and stacks their heights. E.g. title 150.2x15.3
                    // and body 120x45 give a width of 150.2 and a height of 16+45=61.
                    SizeF titleSize = g.MeasureString(title, titleFont);
                    currentTitleHeight = (int)Math.Ceiling(titleSize.Height);

                    textSize = new SizeF(
                        Math.Max(titleSize.Width, textSize.Width),
                        currentTitleHeight + textSize.Height
                    );
                }

                VisualStyleRenderer vr = GetVisualRenderer();

                if (vr != null)
                {
                    // The theme adds its own borders around the content rectangle, giving the
                    // outer size.
                    Rectangle rect = vr.GetBackgroundExtent(g, new Rectangle(Point.Empty, Size.Ceiling(textSize)));

                    currentSize = rect.Size;
                }
                else
                {
                    // E.g. text measured at 120.3 x 45.1 becomes 121+6 by 46+6, so 127 x 52.
                    currentSize = new Size(
                        (int)Math.Ceiling(textSize.Width) + boxMargin * 2,
                        (int)Math.Ceiling(textSize.Height) + boxMargin * 2
                    );
                }
            }

            // Set last so the Popup handler, which checks this field, accepts the coming popup.
            currentControl = control;
        }

        /// <summary>
        ///     Shows tooltip.
        /// </summary>
        /// <param name="title">Title of tooltip.</param>
        /// <param name="text">Text of tooltip.</param>
        /// <param name="control">Associated control.</param>
        public void Show(string title, string text, Control control)
        {
            InitToolTip(title, text, control);
            // The text passed here only triggers display; the owner-drawn content comes from the
            // fields set in InitToolTip.
            toolTip.Show(text, control);
        }

        /// <summary>
        ///     Shows tooltip.
        /// </summary>
        /// <param name="title">Title of tooltip.</param>
        /// <param name="text">Text of tooltip.</param>
        /// <param name="control">Associated control.</param>
        /// <param name="point">Position of tooltip.</param>
        public void Show(string title, string text, Control control, Point point)
        {
            InitToolTip(title, text, control);
            toolTip.Show(text, control, point);
        }

        /// <summary>
        ///     Hides tooltip.
        /// </summary>
        public void Hide()
        {
            if (currentControl != null)
            {
                toolTip.Hide(currentControl);
                currentControl = null;
            }
        }

        #endregion // Public methods
        #region Private methods / Get visual Renderer

        /// <summary>
        ///     Gets visual renderer.
        /// </summary>
        /// <returns><see cref="VisualStyleRenderer" /> object or null.</returns>
        private VisualStyleRenderer GetVisualRenderer()
        {
            // Null means classic drawing, because visual styles are off or the theme lacks the
            // standard tooltip element. A new renderer is built on each call.
            if (!VisualStyleRenderer.IsSupported ||
                !VisualStyleRenderer.IsElementDefined(VisualStyleElement.ToolTip.Standard.Normal))
            {
                return null;
            }

            return new VisualStyleRenderer(VisualStyleElement.ToolTip.Standard.Normal);
        }

        #endregion // Private methods / Get visual Renderer
        #region Private methods / Measure tab pos

        /// <summary>
        ///     Calculates moximum tabstop position.
        /// </summary>
        /// <remarks>
        ///     It takes all text into account and uses maximum width of one block of text as tabstop position
        /// </remarks>
        /// <param name="text">Text to calculate.</param>
        /// <param name="font">Text font.</param>
        /// <param name="g">Graphics object for measuring text with specified font.</param>
        /// <returns>Position of maximum tabstop.</returns>
        private float MeasureTabPos(string text, Font font, Graphics g)
        {
            // Only the segment before the first tab of each line is measured: start becomes -1
            // after that tab and is reset only by a line break. E.g. "Name\tvalue\tx" measures
            // only "Name".
            float pos = 0;
            int start = 0;

            for (int i = 0; i < text.Length; i++)
            {
                char ch = text[i];

                if (ch == '\r' || ch == '\n')
                {
                    start = i + 1;
                }
                else
                    if (ch == '\t' && start >= 0)
                {
                    string str = text.Substring(start, i - start);

                    SizeF size = g.MeasureString(str, font);

                    if (size.Width > pos)
                    {
                        pos = size.Width;
                    }

                    start = -1;
                }
            }

            // Adds 1.5 px of slack and rounds up; text without tabs gives ceil(0+1.5)=2.
            return (float)Math.Ceiling(pos + 1.5);
        }

        #endregion // Private methods / Measure tab pos
        #region Event handlers for popup-change size and draw with tabstop

        /// <summary>
        ///     Handles <see cref="ToolTip.Popup" /> event and changes size of tooltip.
        /// </summary>
        /// <param name="sender">Standard event parameter.</param>
        /// <param name="e">Event arguments.</param>
        private void toolTip_Popup(object sender, PopupEventArgs e)
        {
            // Balloon tips keep the size the ToolTip computed itself.
            if (e.IsBalloon)
            {
                return;
            }

            // Popups for another control, or popups after Hide, are suppressed.
            if (currentControl == null || e.AssociatedControl != currentControl)
            {
                e.Cancel = true;
                return;
            }

            e.ToolTipSize = currentSize;
        }

        /// <summary>
        ///     Handles <see cref="ToolTip.Draw" /> even and draws tooltip.
        /// </summary>
        /// <param name="sender">Standard event parameter.</param>
        /// <param name="e">Event arguments.</param>
        private void toolTip_Draw(object sender, DrawToolTipEventArgs e)
        {
            Rectangle textBounds;
            Color textColor;

            // Uses the same renderer choice as sizing, so the drawn insets match the measured
            // extent.
            VisualStyleRenderer vr = GetVisualRenderer();

            if (vr != null)
            {
                vr.DrawBackground(e.Graphics, e.Bounds);
                textBounds = vr.GetBackgroundContentRectangle(e.Graphics, e.Bounds);
                textColor = vr.GetColor(ColorProperty.TextColor);
            }
            else
            {
                e.DrawBackground();
                e.DrawBorder();
                textBounds = Rectangle.Inflate(e.Bounds, -boxMargin, -boxMargin);
                textColor = toolTip.ForeColor;
            }

            using (SolidBrush brush = new SolidBrush(textColor))
            {
                if (!string.IsNullOrEmpty(currentTitle))
                {
                    // The title is drawn without the tab format, then the body rectangle starts
                    // below it.
                    e.Graphics.DrawString(currentTitle, titleFont, brush, textBounds);

                    textBounds = Rectangle.FromLTRB(
                        textBounds.Left, textBounds.Top + currentTitleHeight,
                        textBounds.Right, textBounds.Bottom
                    );
                }

                e.Graphics.DrawString(currentText, font, brush, textBounds, currentFormat);
            }
        }

        #endregion // Event handlers
    }
}
