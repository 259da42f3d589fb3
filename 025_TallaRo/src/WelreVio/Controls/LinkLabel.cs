/*
 * A WinForms LinkLabel that, on each mouse move, replaces the standard hand cursor set by the base
 * control with TallaRo.Studio.Cursors.Hand.
 */
#region Using directives

using System.Windows.Forms;

#endregion

namespace WelreVio.Controls
{
    public class LinkLabel : System.Windows.Forms.LinkLabel
    {
        #region Overridden Methods

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (this.OverrideCursor == Cursors.Hand)
            {
                this.OverrideCursor = TallaRo.Studio.Cursors.Hand;
            }
        }

        #endregion
    }
}
