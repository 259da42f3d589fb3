using System.Drawing;
using System.Windows.Forms;

namespace ZENLEVIO.Controls
{
    /// <summary>
    /// The face of the splash screen and of the About window: product name, version and edition,
    /// the text of the start-up progress and the registration text, drawn on the control.
    /// </summary>
    public class SplashControl : UserControl
    {
        public enum EditionType
        {
            Studio,
            Vision
        }

        private string progressText = string.Empty;
        private string registrationText = string.Empty;
        private string versionText = string.Empty;
        private string productText = string.Empty;
        private string editionText = string.Empty;
        private bool showProgress;
        private bool drawBorder;

        public SplashControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            BackColor = Color.White;
        }

        /// <summary>
        /// Size of the splash at 96 DPI.
        /// </summary>
        public Size BaseSplashSize
        {
            get { return new Size(640, 468); }
        }

        public string ProgressText
        {
            get { return progressText; }
            set { progressText = value ?? string.Empty; Invalidate(); }
        }

        public string RegistrationText
        {
            get { return registrationText; }
            set { registrationText = value ?? string.Empty; Invalidate(); }
        }

        public string VersionText
        {
            get { return versionText; }
            set { versionText = value ?? string.Empty; Invalidate(); }
        }

        public bool DrawBorder
        {
            get { return drawBorder; }
            set { drawBorder = value; Invalidate(); }
        }

        /// <summary>
        /// Sets the product line; the edition is named when showEdition is set, and the progress
        /// text is drawn only when showProgress is set (the splash screen, not the About window).
        /// </summary>
        public void SetVersionInfo(string productName, string version, EditionType editionType, bool showEdition = false, bool showProgress = false)
        {
            productText = productName + " " + version;
            editionText = showEdition ? editionType.ToString() : string.Empty;
            this.showProgress = showProgress;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle r = ClientRectangle;
            using (Font title = new Font(Font.FontFamily, Font.Size * 2.5f, FontStyle.Bold))
                TextRenderer.DrawText(e.Graphics, productText, title, new Rectangle(r.X + 24, r.Y + r.Height / 3, r.Width - 48, title.Height), ForeColor, TextFormatFlags.Left);
            int y = r.Y + r.Height / 3 + 3 * Font.Height;
            foreach (string line in new[] { editionText, versionText, registrationText, showProgress ? progressText : string.Empty })
            {
                if (line.Length == 0)
                    continue;
                TextRenderer.DrawText(e.Graphics, line, Font, new Rectangle(r.X + 24, y, r.Width - 48, Font.Height), ForeColor, TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
                y += Font.Height + 4;
            }
            if (drawBorder)
                ControlPaint.DrawBorder(e.Graphics, r, SystemColors.ControlDark, ButtonBorderStyle.Solid);
        }
    }
}
