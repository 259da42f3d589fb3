/*
 * Presents golden template images with the second tool strip and the count label hidden, creating
 * each item through ElementFactory_GoldenTemplateV2.
 */
namespace TallaRo.Data.Dialogs.GoldenTemplateV2.Controls
{
    internal class ElementsPresenter_GoldenTemplateV2 : ElementsPresenterControl.ElementsPresenterControl
    {
        public ElementsPresenter_GoldenTemplateV2()
        {
            this.toolStrip2.Visible = false;
            this.countLabel.Visible = false;
            this.ViewElementFactory = new ElementFactory_GoldenTemplateV2();
        }
    }
}
