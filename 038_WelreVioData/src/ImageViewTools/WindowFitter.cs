/*
 * One-shot toolbar command that calls AdjustToWindow on an image view. Any other view type is
 * ignored, and the tip is looked up through the translator each time it is read.
 */
using System.Drawing;
using WelreVio.Data.Properties;

namespace WelreVio.Data.ImageViewTools
{
    class WindowFitter : IDataViewCommandTool
    {
        public void Command(IDataView view)
        {
            var imageView = view as ImageView;
            if (imageView != null)
                imageView.AdjustToWindow();
        }

        #region IDataViewTool Members

        public Image Icon
        {
            get { return Properties.Resources.view_adjust_to_window_22px; }
        }

        public string Tip
        {
            get { return ZENLEVIO.Common.Translator.Tr("Fits an image to the content."); }
        }

        #endregion

    }
}
