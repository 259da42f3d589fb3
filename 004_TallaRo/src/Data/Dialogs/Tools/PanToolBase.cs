/*
 * Implements the hand tool: dragging with the left or middle button moves the view panel's center
 * so the content follows the pointer. OnMouseDown records the screen start point and the center at
 * that moment, OnMouseMove shifts the center from those two stored values, and OnMouseUp clears
 * the start point, restores the default cursor and clears the status.
 */
using System.Drawing;
using System.Windows.Forms;

using TallaRo.Controls;

namespace TallaRo.Data.Dialogs.Tools
{
    public class PanToolBase : ToolBase
    {
        /// <summary>
        /// Screen point where the current drag began; Empty means no drag is under way.
        /// </summary>
        protected System.Drawing.PointF dragStart = System.Drawing.PointF.Empty;
        /// <summary>
        /// View center captured at drag start; each move offsets from it rather than accumulating.
        /// </summary>
        protected System.Drawing.PointF draggingCenter = System.Drawing.PointF.Empty;

        public PanToolBase(ViewPanel viewPanel)
            : base(viewPanel)
        {
            cursor = TallaRo.Studio.Cursors.OpenedHand;
            defaultCursor = TallaRo.Studio.Cursors.OpenedHand;
        }

        protected override void Dispose(bool disposing)
        {
        }

        public override string Description
        {
            get { return Translator.Tr("Hand: Moves the current view."); }
        }

        protected override void SetStatus(ToolStatus tipType)
        {
            if (tipType == ToolStatus.Clear)
            {
                status = "";
            }
            base.SetStatus(tipType);
        }

        public override bool OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Middle) // left button OR middle button
            {
                dragStart = e.Location;
                draggingCenter = viewPanel.Center;
                if (cursor == TallaRo.Studio.Cursors.OpenedHand || e.Button == MouseButtons.Middle)
                    SetCursor(TallaRo.Studio.Cursors.ClosedHand);
            }
            return false;
        }

        public override bool OnMouseMove(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Middle)
            {
                // Screen distance is divided by the scale to get view units: a 100-pixel drag at
                // scale 2 moves the center by 50, in the opposite direction, so the content
                // follows the mouse.
                float dx = (e.X - dragStart.X) / viewPanel.Scale;
                float dy = (e.Y - dragStart.Y) / viewPanel.Scale;
                if (dragStart != System.Drawing.PointF.Empty)
                {
                    viewPanel.Center = new System.Drawing.PointF(draggingCenter.X - dx, draggingCenter.Y - dy);
                    return true;
                }
            }
            return false;
        }

        public override bool OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            dragStart = System.Drawing.PointF.Empty;
            SetCursor(DefaultCursor);
            SetStatus(ToolStatus.Clear);
            return true;
        }

        /// <summary>
        /// Returns false, after focusing the item's owner, when the menu item is not yet selected
        /// and its owner can take focus; returns true otherwise, including for senders that are not
        /// menu items.
        /// </summary>
        protected bool IsItemClickedWhileFocused(object sender)
        {
            var item = sender as ToolStripMenuItem;
            if (item != null)
            {
                var currentParent = item.GetCurrentParent();
                if (currentParent.CanFocus && !item.Selected)
                {
                    item.GetCurrentParent().Focus();
                    return false;
                }
            }
            return true;
        }
    }
}
