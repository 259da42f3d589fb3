/*
 * Centers a single child panel inside a scrollable host. The child is accepted when added and
 * repositioned on every layout pass.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace HMI
{
    //
    // Panel which centers its single child panel on its surface
    //
    public class HostCenteringPanel : Panel
    {
        private Panel childPanel = null;

        /// <summary>
        /// Rejects anything but one Panel. Docking is cleared because a docked child would ignore
        /// the Location set during layout.
        /// </summary>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            if (!(e.Control is Panel) || childPanel != null)
                throw new InvalidOperationException("HostCenteringPanel can accept only one child panel control.");
            childPanel = (Panel)e.Control;
            childPanel.Dock = DockStyle.None;
            childPanel.Location = new Point(0, 0);
            base.OnControlAdded(e);
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            if (childPanel != null)
            {
                int x;
                // When the host is wider than the child, the child is centered; for example a
                // client width of 800 and a child width of 600 give x = 100. Otherwise the child
                // follows the horizontal scroll offset.
                if (this.ClientRectangle.Width > childPanel.Width) 
                    x = (this.ClientRectangle.Width - childPanel.Width) / 2;
                else
                    x = this.AutoScrollPosition.X;
                int y;
                // The same rule applies vertically. AutoScrollPosition is zero or negative, so an
                // oversized child is shifted by the current scroll amount.
                if (this.ClientRectangle.Height > childPanel.Height)
                    y = (this.ClientRectangle.Height - childPanel.Height) / 2;
                else
                    y = this.AutoScrollPosition.Y;

                childPanel.Location = new Point(x, y);
            }
        }
    }
}
