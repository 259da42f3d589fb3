using System.Windows.Forms;

namespace ZENLEVIO.Controls
{
    /// <summary>
    /// <para>Implements adjustable <see cref="ToolStripComboBox"/>.</para>
    /// <para>This combo box has an adjustable width of the drop-down list.</para>
    /// </summary>
    public class AdjustingToolStripComboBox : ToolStripComboBox
    {
        protected override void OnDropDown(System.EventArgs e)
        {
            if (ComboBox == null)
            {
                return;
            }

            // Starts from the smaller of the control width and the current drop-down width, so the
            // list only grows to fit its widest item.
            float width = System.Math.Min(Width, this.DropDownWidth);

            width = ComboBoxTools.ComputeDropDownWidth(this.ComboBox, width);

            DropDownWidth = (int)width;

            // Runs after DropDownWidth is set, so the on-screen shift uses the final width.
            ComboBoxTools.AdjustComboBoxPosition(this.ComboBox, DropDownWidth);

            base.OnDropDown(e);
        }
    }
}
