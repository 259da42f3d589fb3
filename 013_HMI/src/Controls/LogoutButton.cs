/*
 * Button that, on click, searches up its parent chain for the nearest PasswordPanel and asks it to
 * lock; with no such panel above it, only the base click handling runs.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace HMI.Controls
{
  [HMITranslatedDescription("When placed in PasswordPanel control allows user to lock it (logout).")]
  [ToolboxBitmap(typeof(Button))]
  class LogoutButton : Button
  {
    private PasswordPanel FindParentPasswordPannel(Control parent)
    {
      // Tests the given control first, then recurses through Parent, returning null once the chain
      // ends without a match.
      PasswordPanel pp = parent as PasswordPanel;
      if(pp!=null)
        return pp;
      if(parent!=null && parent.Parent != null)
        return FindParentPasswordPannel(parent.Parent);
      return null;
    }
    protected override Size DefaultSize
    {
      get
      {
        return new Size(120, 28);
      }
    }
    protected override void OnClick(EventArgs e)
    {
      base.OnClick(e);
      PasswordPanel pp=FindParentPasswordPannel(Parent);
      if(pp!=null)
        pp.RequestLock();
    }
  }
}
