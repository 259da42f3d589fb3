using System;
using System.Windows.Forms;

namespace TallaRo.Data.InlineEditors
{
    /// <summary>
    /// Specialized selector for ReadOnlyStringList.
    /// </summary>
    internal class ReadOnlySelector : PluginListSelector
    {
        public ReadOnlySelector()
        {
            // Picking from the list only; typed text is not accepted, so the value always comes
            // from Items or stays unselected.
            this.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        new public static bool IsTypeSupported(string typeName)
        {
            return typeName == "ReadOnlyStringList";
        }

        /// <summary>
        /// Sets data for this editor and selects the default value on the list.
        /// </summary>
        public override void SetData(Garmetra.Data data)
        {
            base.SetData(data);

            // IndexOf returns -1 when the default is not among the choices, which clears the
            // selection.
            if (!string.IsNullOrEmpty(DefaultValue))
            {
                this.SelectedIndex = Items.IndexOf(DefaultValue);
            }
        }
    }
}
