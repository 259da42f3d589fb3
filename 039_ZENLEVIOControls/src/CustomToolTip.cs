/*
 * Owner-drawn tooltip that measures and paints its own text, and can split that text at the first
 * TitleEnd separator into a bold title and a body. OnPopup measures the text and stores the pixel
 * size in width and height. It may also cancel the popup when too little of the form is left below
 * the control. OnDraw then paints a gradient background, a border and the text at offsets that
 * match that measurement. The pen, brush and bold font are created once in the constructor, shared
 * by both handlers and released in Dispose.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ZENLEVIO.Controls
{
    public class CustomToolTip : ToolTip
    {
        private int width;
        private int height;
        private string titleEnd = ": ";
        private int titlePadding = 8;
        /// <summary>
        /// Set by OnPopup when it suppresses the popup, and reset at the start of every popup.
        /// </summary>
        private bool isCanceled = false;

        /// <summary>
        /// Show cuts text longer than 1003 characters to its first 1000 characters plus "...".
        /// </summary>
        private int characterLimit = 1000;

        /// <summary>
        /// When true, OnPopup skips the form-bottom check and never cancels the popup.
        /// </summary>
        bool forceShowing = false;

        public bool ForceShowing
        {
            get
            {
                return forceShowing;
            }
            set
            {
                forceShowing = value;
            }
        }

        private Pen blackPen;
        private Brush infoBrush;
        private Font boldFont;

        public bool IsCanceled
        {
            get
            {
                return isCanceled;
            }
        }

        public int Width
        {
            get
            {
                return width;
            }
        }
        public int Height
        {
            get
            {
                return height;
            }
        }

        public CustomToolTip()
            : base()
        {
            OwnerDraw = true;
            Draw += OnDraw;
            Popup += OnPopup;

            blackPen = new Pen(Brushes.Black, 1);
            infoBrush = new SolidBrush(SystemColors.InfoText);
            boldFont = new Font(SystemFonts.StatusFont, FontStyle.Bold);

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (blackPen != null)
                    blackPen.Dispose();
                if (infoBrush != null)
                    infoBrush.Dispose();
                if (boldFont != null)
                    boldFont.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// When true, the text is never split into a title and a body, even if it contains
        /// TitleEnd.
        /// </summary>
        public bool PlainTooltip
        {
            get;
            set;
        }

        public string TitleEnd
        {
            get { return titleEnd; }
            set { titleEnd = value; }
        }

        public int TitlePadding
        {
            get { return titlePadding; }
            set { titlePadding = value; }
        }

        private void OnPopup(object sender, PopupEventArgs e)
        {
            isCanceled = false;

            // metoda ustawiajaca wielkosc tooltipa
            using (Graphics g = e.AssociatedControl.CreateGraphics())
            {
                string tooltext = this.GetToolTip(e.AssociatedControl);
                SizeF stringSize = g.MeasureString(tooltext, SystemFonts.StatusFont);
                // A split needs the separator at an index greater than 0, so text that starts with
                // the separator stays plain.
                int titleIndex = tooltext.IndexOf(titleEnd, StringComparison.Ordinal);
                if (titleIndex > 0 && !PlainTooltip)
                {
                    string title = tooltext.Substring(0, titleIndex);
                    SizeF titleSize = g.MeasureString(title, boldFont);
                    // The body starts one character after the separator's start. With the default
                    // ": ", Trim removes the space that is left.
                    string body = tooltext.Substring(titleIndex + 1).Trim(new char[]{' ', '\n', '\r'});
                    stringSize = g.MeasureString(body, SystemFonts.StatusFont);

                    // The box takes the wider of title and body plus 18 px. Its height adds 12 px,
                    // one StatusFont line for the title and titlePadding. For example, a 100 px
                    // body with an 80 px title gives a width of 118.
                    stringSize.Width = stringSize.Width > titleSize.Width ? stringSize.Width : titleSize.Width;

                    stringSize.Width += 18;
                    stringSize.Height += 12 + SystemFonts.StatusFont.Height + titlePadding;
                }
                else
                {
                    // Plain text gets only a 12 px margin in each direction, matching the 6 px
                    // inset used in OnDraw.
                    stringSize.Width += 12;
                    stringSize.Height += 12;
                }

                width = (int)Math.Ceiling(stringSize.Width);
                height = (int)Math.Ceiling(stringSize.Height);
            }
            // sprawdzenie czy wyskoczy poza ekran
            Form f = e.AssociatedControl.FindForm();
            if (f != null && !forceShowing)
            {
                // y is the control's top measured from the form's top. The popup is canceled when
                // the form leaves fewer than height + 30 pixels below it. For example, form 400, y
                // 300 and height 80 gives 70 < 80, so it is canceled.
                int y = e.AssociatedControl.PointToScreen(new Point(0, 0)).Y - f.PointToScreen(new Point(0, 0)).Y;
                int formHeight = f.Height;
                if ((formHeight - y - 30) < height)
                {
                    e.Cancel = true;
                    isCanceled = true;
                }
            }
            // The size is assigned even when the popup has been canceled.
            e.ToolTipSize = new Size(width, height);
        }

        private void OnDraw(object sender, DrawToolTipEventArgs e)
        {
            Graphics g = e.Graphics;
            Rectangle bd = e.Bounds;

            using (LinearGradientBrush bkgBrush = new LinearGradientBrush(bd, Color.White, SystemColors.Info, 90))
            {
                g.FillRectangle(bkgBrush, bd);
            }

            // The border is drawn one pixel smaller so the right and bottom edges stay inside the
            // bounds.
            g.DrawRectangle(blackPen, new Rectangle(bd.X, bd.Y, bd.Width - 1, bd.Height - 1));

            int titleIndex = e.ToolTipText.IndexOf(titleEnd, StringComparison.Ordinal);
            if (titleIndex > 0 && !PlainTooltip)
            {
                string title = e.ToolTipText.Substring(0, titleIndex);
                string body = e.ToolTipText.Substring(titleIndex + 1).Trim(new char[] { ' ', '\n', '\r' });

                // The title sits at (12, 6). The body is placed below it by the event font's
                // height plus titlePadding.
                g.DrawString(title, boldFont, infoBrush, new PointF(bd.X + 12, bd.Y + 6));
                g.DrawString(body, SystemFonts.StatusFont, infoBrush,
                                   new PointF(bd.X + 12, bd.Y + 6 + e.Font.Height + titlePadding));
            }
            else
            {
                g.DrawString(e.ToolTipText, SystemFonts.StatusFont,
                             infoBrush, new PointF((float)bd.X + 6, (float)bd.Y + 6));
            }
        }

        public void Show(string text, IWin32Window window, int x, int y)
        {
            // The +3 lets text of up to 1003 characters pass unchanged, so a truncated result is
            // never longer than its input.
            if (text.Length > characterLimit + 3)
                text = text.Substring(0, characterLimit) + "...";
            base.Show(text, window, x, y);
        }
    }
}
