/*
 * Exposes the standard radio button's Checked as a bidirectional state port and Enabled as a write
 * port. It also acts as a boolean source: ValueChanged is forwarded to CheckedChanged and the
 * value is Checked.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace HMI.Controls
{
  [ToolboxBitmap(typeof(System.Windows.Forms.RadioButton))]
  public class RadioButton : System.Windows.Forms.RadioButton, IBooleanSourceControl
  {
    [HMIBrowsable(true), Category("Data"), HMIStatePort()]
    [HMIPortProperty(HMIPortDirection.Bidirectional)]
    public new bool Checked
    {
      get
      {
        return base.Checked;
      }
      set
      {
        base.Checked = value;
      }
    }
    [HMIBrowsable(true), HMIPortProperty(HMIPortDirection.Write)]
    public new bool Enabled
    {
      get
      {
        return base.Enabled;
      }
      set
      {
        base.Enabled = value;
      }
    }

    #region IBooleanSourceControl Members

    event EventHandler IBooleanSourceControl.ValueChanged
    {
      // Handlers are attached directly to CheckedChanged, so they also run when this button is
      // unchecked because another one in its group was checked.
      add {  CheckedChanged+=value; }
      remove { CheckedChanged-=value; }
    }

    bool IBooleanSourceControl.GetValue()
    {
      return Checked;
    }
    #endregion
  }
}
