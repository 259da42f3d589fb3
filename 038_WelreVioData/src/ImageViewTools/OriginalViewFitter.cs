/*
 * One-shot toolbar command that calls AdjustToOriginalView on an image view. Views that are not
 * ImageView instances are ignored, and the tip is translated on every read.
 */
using System.Drawing;
using WelreVio.Data.Properties;

namespace WelreVio.Data.ImageViewTools
{
    class OriginalViewFitter : IDataViewCommandTool
    {
        public void Command(IDataView view)
        {
            if (view is ImageView)
            ((ImageView)view).AdjustToOriginalView();
        }

        #region IDataViewTool Members

        public Image Icon
        {
            get { return Properties.Resources.view_adjust_to_original_22px; }
        }

        public string Tip
        {
            get { return ZENLEVIO.Common.Translator.Tr("Fits an image to the original size."); }
        }

        #endregion
    }
}
