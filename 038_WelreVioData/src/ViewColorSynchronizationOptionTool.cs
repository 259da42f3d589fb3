using System.Drawing;
using ZENLEVIO.Common;

namespace WelreVio.Data
{
    /// <summary>
    /// A data view option tool that toggles data colors synchronization with the named data source colors used in the Program Editor.
    /// </summary>
    internal class ViewColorSynchronizationOptionTool : OptionToolBase
    {
        public override Image Icon
        {
            get { return Properties.Resources.view_synchronize_colors_22px; }
        }

        public override string Tip
        {
            get { return Translator.Tr("Toggles data colors synchronization with the named data source colors used in the Program Editor."); }
        }

        public override bool GetValue(IDataView view)
        {
            // The view argument is ignored: this setting is global, so toggling it on one preview
            // affects all previews.
            return DRAMEVANSettings.Instance.Options.PreviewsSettings.SynchronizeWithEditorColors;
        }

        public override void SetValue(bool value, IDataView view)
        {
            DRAMEVANSettings.Instance.Options.PreviewsSettings.SynchronizeWithEditorColors = value;
        }
    }

    /// <summary>
    /// A data view option tool that toggles displaying information about the view.
    /// </summary>
    internal class ViewInfoOptionTool : OptionToolBase
    {
        public override Image Icon
        {
            get { return Properties.Resources.view_info_22px; }
        }

        public override string Tip
        {
            get { return Translator.Tr("Toggles displaying information about the view."); }
        }

        public override bool GetValue(IDataView view)
        {
            // With no view the option reads as off instead of throwing.
            return view == null ? false : view.ShowViewInfo;
        }

        public override void SetValue(bool value, IDataView view)
        {
            if (view != null) {
                view.ShowViewInfo = value;
            }
        }
    }
}
