/*
 * Provides the item control for the golden template image list: a thumbnail, a link label for
 * changing the image path, and a small picture box pinned to the bottom-right corner.
 * UpdateContents runs the base layout first, then repositions these controls. The factory creates
 * one item per presenter element and view mode.
 */
using TallaRo.Controls;
using System.Drawing;
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.GoldenTemplateV2.Controls
{
    sealed class ViewItem_GoldenTemplateV2 : ElementsPresenterControl.ViewElement_ChangePath
    {
        readonly ElementsPresenter_GoldenTemplateV2 presenterController;

        readonly PictureBox pictureBox = new PictureBox();
        readonly ToolTip tip = new ToolTip();

        public ViewItem_GoldenTemplateV2(ElementsPresenterControl.ElementsPresenter parentPresenter, ElementsPresenterControl.ViewModeType viewMode)
            : base(parentPresenter, viewMode)
        {
            // The "as" cast yields null when the parent's parent is not an
            // ElementsPresenter_GoldenTemplateV2.
            this.presenterController = parentPresenter.parent as ElementsPresenter_GoldenTemplateV2;
            tip.SetToolTip(linkLabel, Translator.Tr("Click here to modify image path."));

            // One pixel smaller than the scaled 34-pixel corner slot used in UpdateContents, so
            // the box fits inside it.
            this.pictureBox.Size = new Size(HighDPIHelper.Rescale(34) -1, HighDPIHelper.Rescale(34) - 1);
            pictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            this.Controls.Add(pictureBox);
        }

        protected override void UpdateContents()
        {
            base.UpdateContents();

            // Anchors the box to the bottom-right corner; at 100% scaling, a 200 by 80 item puts
            // it at Left 166, Top 46.
            this.pictureBox.Left = this.Width - HighDPIHelper.Rescale(34);
            this.pictureBox.Top = this.Height - HighDPIHelper.Rescale(34);

            // In list mode, the label spans the width minus a margin and the corner box, and the
            // thumbnail fills the height above the label. Otherwise, the label starts right of a
            // fixed 56 by 46 thumbnail.
            if (viewMode == ElementsPresenterControl.ViewModeType.List)
            {
                this.linkLabel.Size = new Size(this.Width - HighDPIHelper.Rescale(8) - this.pictureBox.Width, HighDPIHelper.Rescale(21));
                this.thumbnailPictureBox.Size = new Size(this.Width, this.Height - this.linkLabel.Height);
            }
            else
            {
                this.linkLabel.Size = new Size(this.Width - pictureBox.Width - this.thumbnailPictureBox.Right - HighDPIHelper.Rescale(4), HighDPIHelper.Rescale(21));
                this.thumbnailPictureBox.Size = HighDPIHelper.Rescale(new System.Drawing.Size(56, 46));
            }
        }
    }

    /// <summary>
    /// Handed to the presenter so every element it shows gets a ViewItem_GoldenTemplateV2 for the
    /// current view mode.
    /// </summary>
    public class ElementFactory_GoldenTemplateV2 : ElementsPresenterControl.ViewElementAbstractFactory
    {
        public override ElementsPresenterControl.ViewElement Create(ElementsPresenterControl.ElementsPresenter parent, ElementsPresenterControl.ViewModeType viewMode)
        {
            return new ViewItem_GoldenTemplateV2(parent, viewMode);
        }
    }
}
