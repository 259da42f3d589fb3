using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace HMI.Controls
{
    /// <summary>
    /// Button that switches between HMI device pages.
    /// </summary>
    [ToolboxBitmap(typeof(Button)), Designer("HMI.Design.Designers.MultiPanelSwitchButtonDesigner, HMI.Design, Culture=neutral, PublicKeyToken=19e70c3b485211e1")]
    [HMITranslatedDescription("Switches MultiPanelControl page to specified one after user clicks it.")]
    public class MultiPanelSwitchButton : Button
    {
        /// <summary>
        /// Returns recommended size of control.
        /// </summary>
        protected override Size DefaultSize
        {
            get { return new Size(120, 28); }
        }

        /// <summary>
        /// Gets or sets multi panel page that should become active in multi panel container after this button has been pressed.
        /// </summary>
        [HMIBrowsable(true), Browsable(true)]
        [HMIPortProperty(HMIPortDirection.In), HMIComponentAssociationProperty]
        [Category("Behavior")]
        [DefaultValue(null)]
        [HMITranslatedDescription("Multi panel page that should become active in multi panel container after this button has been pressed.")]
        public MultiPanelPage TargetPage
        {
            get { return targetPage; }
            set { targetPage = value; }
        }
        private MultiPanelPage targetPage;

        /// <summary>
        /// Process click event.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            // Acts only when the target page is hosted in a MultiPanelControl; a missing or
            // unhosted target is ignored.
            if (targetPage != null && targetPage.Parent is MultiPanelControl)
                ((MultiPanelControl)targetPage.Parent).ActivePage = targetPage;

            // The page switch happens before Click handlers run, so they see the new active page.
            base.OnClick(e);
        }
    }
}
