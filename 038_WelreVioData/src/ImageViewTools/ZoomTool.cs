/*
 * Zooms the image with the left button. A click zooms at a point, a drag of at least 10 pixels
 * each way zooms to the dragged box, and holding only Ctrl turns either into a zoom out. Drag
 * state lives in drawingBox, dragStart and dragPoint: it is set on mouse down, updated on move,
 * consumed on mouse up and cleared by Escape or a lost mouse, and Paint draws the box while it is
 * active. Other buttons fall through to the pan base class, and UpdateToolMode refreshes the
 * cursor and direction on mouse and key events.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZENLEVIO.Common;
using TallaRo;
using WelreVio.Data.Properties;

namespace WelreVio.Data.ImageViewTools
{
    class ZoomTool : ImageViewBasePanTool
    {
        public ZoomTool()
        {
            Cursor = TallaRo.Studio.Cursors.ZoomIn;
            Retranslate();
        }

        public override void Retranslate()
        {
            Tip = Translator.Tr("Zooms in and out the current image");
        }

        public override Image Icon { get { return Properties.Resources.ZoomIcon; } }

        public override string Tip { get; set; }

        private ZoomDirection zoomDirection;
        private bool drawingBox = false;

        private Point dragStart = Point.Empty;
        private Point dragPoint = Point.Empty;

        public override void MouseDown(IDataView sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                ImageView view = sender as ImageView;
                // A missing or empty view starts no box, so later move and up events pass to the
                // base class.
                if (view == null || view.IsDataEmpty)
                {
                    this.dragStart = Point.Empty;
                    this.dragPoint = Point.Empty;
                    this.drawingBox = false;
                }
                else
                {
                    this.dragStart = e.Location;
                    this.dragPoint = this.dragStart;
                    this.drawingBox = true;
                }
                UpdateToolMode();
            }
            else
            {
                base.MouseDown(sender, e);
            }
        }

        public override void MouseUp(IDataView sender, MouseEventArgs e)
        {
            if (drawingBox && e.Button == MouseButtons.Left)
            {
                // The mode is refreshed before zooming so the Ctrl state at release decides the
                // direction.
                UpdateToolMode();
                // The release point is taken before the rectangle is computed, and the drag state
                // is cleared before the view zooms.
                dragPoint = e.Location;
                Rectangle rect = GetCurrentZoomRect();
                this.dragPoint = Point.Empty;
                this.dragStart = Point.Empty;
                this.drawingBox = false;
                ImageView view = sender as ImageView;
                if (view != null && !view.IsDataEmpty)
                {
                    // A box under 10 pixels on either side counts as a click. Example: starting at
                    // (100,100) and releasing at (105,140) gives width 5, so the view zooms at the
                    // release point.
                    if (rect.IsEmpty)
                    {
                        view.Zoom(e.Location, zoomDirection);
                    }
                    else
                    {
                        view.ZoomToRectangle(rect, zoomDirection);
                    }
                }
            }
            else
            {
                base.MouseUp(sender, e);
                UpdateToolMode();
            }
        }

        public override void MouseMove(IDataView sender, MouseEventArgs e)
        {
            if (drawingBox && e.Button == MouseButtons.Left)
            {
                ImageView view = sender as ImageView;
                if (view == null) return;
                dragPoint = e.Location;
                // The repaint lets Paint draw the updated box.
                view.Invalidate();
            }
            else
            {
                base.MouseMove(sender, e);
            }
        }

        public override void MouseLost(IDataView sender, System.EventArgs e)
        {
            ImageView view = sender as ImageView;
            if (view != null && drawingBox)
            {
                // Losing the mouse mid-drag cancels the box instead of zooming.
                CancelDrag(view);
            }
            base.MouseLost(sender, e);
            UpdateToolMode();
        }

        public override void KeyDown(IDataView sender, KeyEventArgs e)
        {
            if (drawingBox && e.KeyCode == Keys.Escape)
            {
                ImageView view = sender as ImageView;
                if (view != null)
                {
                    CancelDrag(view);
                    e.Handled = true;
                }
            }
            UpdateToolMode();
        }

        public override void KeyUp(IDataView sender, KeyEventArgs e)
        {
            UpdateToolMode();
        }

        private void CancelDrag(ImageView view)
        {
            dragPoint = Point.Empty;
            dragStart = Point.Empty;
            drawingBox = false;
            view.Invalidate();
        }

        public override void Paint(IDataView sender, Graphics g)
        {
            if (!this.drawingBox)
                return;

            ImageView ctrl = sender as ImageView;
            if (ctrl == null) return;

            Rectangle rect = GetCurrentZoomRect();
            if (rect.IsEmpty)
                return;

            // The box is drawn in control pixels, because both drag points are mouse locations.
            using (Pen p = new Pen(Color.FromArgb(192, 192, 192), 2))
            {
                g.DrawRectangle(p, rect);
            }
        }

        private Rectangle GetCurrentZoomRect()
        {
            if (!drawingBox) return Rectangle.Empty;
            if (dragStart == dragPoint) return Rectangle.Empty;
            Rectangle r = new Rectangle(Math.Min(dragStart.X, dragPoint.X), Math.Min(dragStart.Y, dragPoint.Y),
                                        Math.Abs(dragStart.X - dragPoint.X), Math.Abs(dragStart.Y - dragPoint.Y));
            // Both sides must be at least 10 pixels, so smaller boxes return empty.
            if (r.Width < 10 || r.Height < 10) return Rectangle.Empty;
            return r;
        }

        private void UpdateToolMode()
        {
            // While the base pan tool is moving, the cursor and direction are left unchanged.
            if (!this.IsMoving)
            {
                // The modifiers are compared for equality, so Ctrl combined with Shift or Alt
                // keeps zoom in.
                if ((Control.ModifierKeys) == Keys.Control)
                {
                    Cursor = TallaRo.Studio.Cursors.ZoomOut;
                    zoomDirection = ZoomDirection.Out;
                }
                else
                {
                    Cursor = TallaRo.Studio.Cursors.ZoomIn;
                    zoomDirection = ZoomDirection.In;
                }
            }
        }
    }
}
