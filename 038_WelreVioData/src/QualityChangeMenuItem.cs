using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace WelreVio.Data
{
    /// <summary>
    /// Menu item that changes the preview quality level.
    /// </summary>
    class QualityChangeMenuItem : ToolStripMenuItem
    {
        private PreviewQualityLevel value;

        /// <summary>
        /// Initializes new instance of <see cref="QualityChangeMenuItem"/> class.
        /// </summary>
        /// <param name="text">Text that menu item will show.</param>
        /// <param name="quality"><see cref="PreviewQualityLevel"/> that this menu item will change to.</param>
        public QualityChangeMenuItem(string text, PreviewQualityLevel quality) : base(text)
        {
            value = quality;
            // The item starts checked only when its level matches the quality currently stored in
            // the settings.
            this.Checked = DRAMEVANSettings.Instance.Options.PreviewsSettings.PreviewQuality == quality;
        }

        /// <summary>
        /// This method is invoked when menu item is clicked.
        /// </summary>
        /// <param name="e"><see cref="EventArgs"/> object containing event data.</param>
        protected override void OnClick(EventArgs e)
        {
            // The setting is written before base.OnClick, so Click handlers already see the new
            // quality level.
            DRAMEVANSettings.Instance.Options.PreviewsSettings.PreviewQuality = value;
            base.OnClick(e);
        }
	}
}
