/*
 * Before the list opens, passes the smaller of the box width and the current drop-down width to
 * ComboBoxTools.ComputeDropDownWidth. It applies the result, then lets
 * ComboBoxTools.AdjustComboBoxPosition place the list.
 */
using System;
using System.Windows.Forms;

namespace ZENLEVIO.Controls
{
    public class AdjustingComboBox : ComboBox
    {
        protected override void OnDropDown(EventArgs e)
        {
            float maxWidth = Math.Min(this.Width, this.DropDownWidth);
            maxWidth = ComboBoxTools.ComputeDropDownWidth(this, maxWidth);
            
            this.DropDownWidth = (int)maxWidth;

            ComboBoxTools.AdjustComboBoxPosition(this, DropDownWidth);
            base.OnDropDown(e);
        }
    }
}
