/*
 * Zooms the view panel either by clicking, which zooms around the click point, or by dragging a
 * rectangle, which fits that area into the view. The chosen direction is static, shared by all
 * instances, and set from two toolbar buttons; holding Ctrl flips it temporarily, and releasing
 * Ctrl restores the button choice. Left-button drags track start and current points in native
 * coordinates and keep a preview rectangle drawn in silver, while middle-button drags fall through
 * to panning in the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

using TallaRo.Studio;


using TallaRo.Controls;

namespace TallaRo.Data.Dialogs.Tools
{
    internal class ZoomTool : PanToolBase
    {
        /// <summary>
        /// Direction in effect now, including a temporary Ctrl flip; static, so it persists across
        /// ZoomTool instances.
        /// </summary>
        static ZoomDirection zoomMode;
        /// <summary>
        /// Direction chosen with the toolbar buttons, restored when Ctrl is released.
        /// </summary>
        static ZoomDirection baseZoomMode;

        /// <summary>
        /// Lets the Mode setter run its updates during construction even when the static mode
        /// already has the assigned value.
        /// </summary>
        bool isInitializing;
        List<ToolStripItem> stripItems;
        RectangleF zoomPreviewRect = Rectangle.Empty;

        /// <summary>
        /// Current drag end in native coordinates; dragStart from the base holds the start point.
        /// </summary>
        System.Drawing.PointF dragPoint = System.Drawing.PointF.Empty;

        public ZoomTool(ViewPanel viewPanel)
            : base(viewPanel)
        {
            isInitializing = true;
            cursor = TallaRo.Studio.Cursors.Zoom;
            stripItems = new List<ToolStripItem>();
            stripItems.Add(new ToolStripSeparator());

            {
                ToolStripButton zoomInButton = new ToolStripButton();
                zoomInButton.Size = new Size(24, 23);
                zoomInButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
                zoomInButton.Click += (sender, args) =>
                    {
                        baseZoomMode = ZoomDirection.In;
                        this.Mode = ZoomDirection.In;
                    };
                zoomInButton.Image = global::TallaRo.Data.Dialogs.Properties.Resources.zoomInIcon;
                zoomInButton.ImageScaling = ToolStripItemImageScaling.SizeToFit;
                zoomInButton.ToolTipText = Translator.Tr("Zooms in the current view");
                // Initial checked states are overwritten by the Mode assignment below, which syncs
                // both buttons with the static mode.
                zoomInButton.Checked = true;
                zoomInButton.Name = "zoomInButton";
                stripItems.Add(zoomInButton);

                ToolStripButton zoomOutButton = new ToolStripButton();
                zoomOutButton.Size = new Size(24, 23);
                zoomOutButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
                zoomOutButton.Click += (sender, args) =>
                {
                    baseZoomMode = ZoomDirection.Out;
                    this.Mode = ZoomDirection.Out;
                };
                zoomOutButton.Image = global::TallaRo.Data.Dialogs.Properties.Resources.zoomOutIcon;
                zoomOutButton.ImageScaling = ToolStripItemImageScaling.SizeToFit;
                zoomOutButton.ToolTipText = Translator.Tr("Zooms out the current view");
                zoomOutButton.Checked = false;
                zoomOutButton.Name = "zoomOutButton";
                stripItems.Add(zoomOutButton);

                // Applies the remembered static mode to this instance's cursor, buttons and
                // status.
                this.Mode = zoomMode;
                isInitializing = false;

            }
        }

        public IList<ToolStripItem> GetstripItems()
        {
            return stripItems;
        }

        public override string GetControlTip(System.ComponentModel.Component control)
        {
            ToolStripButton ctrl = control as ToolStripButton;
            if (ctrl != null)
            {
                return ctrl.ToolTipText;
            }
            return base.GetControlTip(control);
        }

        private void UpdateStripButtons()
        {
            ZoomInButton.Checked = zoomMode == ZoomDirection.In;
            ZoomOutButton.Checked = zoomMode == ZoomDirection.Out;
        }
       
        /// <summary>
        /// Builds the normalized rectangle from the drag start and current point, but keeps it only
        /// when both sides reach 20 screen pixels: at scale 2 that is 10 native units, so a 15 by 8
        /// drag gives an empty rectangle and a plain click zoom.
        /// </summary>
        private void UpdateZoomPreviewRect()
        {
            if (this.dragStart != Point.Empty && this.dragStart != Point.Empty)
            {
                this.zoomPreviewRect = new RectangleF(Math.Min(dragStart.X, dragPoint.X), Math.Min(dragStart.Y, dragPoint.Y), Math.Abs(dragStart.X - dragPoint.X), Math.Abs(dragStart.Y - dragPoint.Y));
                if (this.zoomPreviewRect.Size.Width < 20 / viewPanel.Scale || zoomPreviewRect.Size.Height < 20 / viewPanel.Scale)
                {
                    this.zoomPreviewRect = Rectangle.Empty;
                }
            }
            else
            {
                this.zoomPreviewRect = Rectangle.Empty;
            }
        }

        public override Cursor DefaultCursor
        {
            get
            {
                if (this.Mode == ZoomDirection.Out)
                    return TallaRo.Studio.Cursors.ZoomOut;
                else
                    return TallaRo.Studio.Cursors.ZoomIn;
            }
        }

        /// <summary>
        /// Found by name fragment among the buttons; the separator is excluded by the type filter,
        /// and renaming the buttons would leave this null.
        /// </summary>
        private ToolStripButton ZoomInButton
        {
            get
            {
                return (from btn in stripItems.OfType<ToolStripButton>() where btn.Name.Contains("In") select btn).FirstOrDefault();
            }
        }

        private ToolStripButton ZoomOutButton
        {
            get
            {
                return (from btn in stripItems.OfType<ToolStripButton>() where btn.Name.Contains("Out") select btn).FirstOrDefault();
            }
        }

        ZoomDirection Mode
        {
            get
            {
                return zoomMode;
            }
            set
            {
                // Cursor, buttons and status are refreshed only on an actual change, except during
                // construction.
                if (zoomMode != value || isInitializing)
                {
                    zoomMode = value;
                    SetCursor(value == ZoomDirection.Out ? TallaRo.Studio.Cursors.ZoomOut : TallaRo.Studio.Cursors.ZoomIn);
                    UpdateStripButtons();
                    SetStatus(ToolStatus.Default);
                }
            }
        }

        public override string Description
        {
            get { return Translator.Tr("Zoom: Zooms the current view."); }
        }

        public override IEnumerable<System.Windows.Forms.ToolStripItem> ToolStripItems
        {
            get { return stripItems; }
        }

        /// <summary>
        /// Ignores the requested type and always rebuilds the prompt from the current mode.
        /// </summary>
        protected override void SetStatus(ToolStatus tipType)
        {
            status = string.Format(Translator.Tr("{0} Select range to use range zooming."), Mode == ZoomDirection.In ? Translator.Tr("Use LMB to zoom in, hold Ctrl to zoom out.") : Translator.Tr("Use LMB to zoom out."));
            base.SetStatus(ToolStatus.Default);
        }

        public override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
        {
            // Any key pressed with Ctrl held sets the mode opposite to the button choice; other
            // keys go to the base class.
            if (e.Control)
            {
                if (baseZoomMode == ZoomDirection.In)
                {
                    Mode = ZoomDirection.Out;
                }
                else
                {
                    Mode = ZoomDirection.In;
                }
            }
            else
            {
                base.OnKeyDown(e);
            }
        }

        public override void OnKeyUp(System.Windows.Forms.KeyEventArgs e)
        {
            // Uses the live keyboard state, so releasing any key keeps the flipped mode while Ctrl
            // is still down.
            if (!IsControlPressed())
            {
                Mode = baseZoomMode;
            }
            base.OnKeyUp(e);
        }

        public override bool OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Start point stored in native coordinates, unlike the pan base, which stores
                // screen coordinates.
                this.dragStart = viewPanel.GetNativePoint(e.Location, true, true);
                this.dragPoint = this.dragStart;
                UpdateZoomPreviewRect();
                return false;
            }
            return base.OnMouseDown(e);
        }

        public override bool OnMouseMove(MouseEventArgs e)
        {
            // Right-button moves also update the drag point, though only a left press sets the
            // start point.
            if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right)
            {
                this.dragPoint = viewPanel.GetNativePoint(e.Location, true, true);
                UpdateZoomPreviewRect();
                return true;
            }
            return base.OnMouseMove(e);
        }

        public override bool OnMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right)
            {
                // Nothing zooms unless a start point was recorded.
                if (!dragStart.IsEmpty)
                {
                    if (zoomPreviewRect.Size.IsEmpty)
                    {
                        // A right-button release always zooms out around the pointer; a left
                        // release follows the current mode.
                        if (e.Button == MouseButtons.Right)
                            viewPanel.ZoomToPoint(e.Location, ZoomDirection.Out, 1f);
                        else
                            viewPanel.ZoomToPoint(e.Location, Mode, 1f);
                    }
                    else
                    {
                        if (this.Mode == ZoomDirection.Out)
                        {
                            // Zoom-out shrinks the scale by the share of the view the rectangle
                            // covered on screen: at scale 2, a 100-unit-wide rectangle covers 200
                            // of 800 pixels, so a = 2 / (800 / 200) = 0.5; the smaller of the
                            // width and height results wins.
                            double a = (viewPanel.Scale / (viewPanel.ClientSize.Width / (zoomPreviewRect.Size.Width * viewPanel.Scale)));
                            double b = (viewPanel.Scale / (viewPanel.ClientSize.Height / (zoomPreviewRect.Size.Height * viewPanel.Scale)));
                            viewPanel.Scale = (float)Math.Min(a, b);
                            viewPanel.Center = new PointF((float)(zoomPreviewRect.Left + (zoomPreviewRect.Size.Width) / 2.0f), (float)(zoomPreviewRect.Top + (zoomPreviewRect.Size.Height) / 2.0f));
                        }
                        else
                        {
                            // Zoom-in fits the rectangle into the client area: a 200 by 100
                            // rectangle in an 800 by 600 view gives a = 4 and b = 6, so the scale
                            // becomes 4 and the whole rectangle stays visible.
                            double a = (viewPanel.ClientSize.Width / (zoomPreviewRect.Size.Width));
                            double b = (viewPanel.ClientSize.Height / (zoomPreviewRect.Size.Height));
                            viewPanel.Scale = (float)Math.Min(a, b);
                            viewPanel.Center = new PointF((float)(zoomPreviewRect.Left + (zoomPreviewRect.Size.Width) / 2.0f), (float)(zoomPreviewRect.Top + (zoomPreviewRect.Size.Height) / 2.0f));
                        }
                    }
                }
                // Reset after every left or right release so the next click starts fresh.
                this.dragPoint = Point.Empty;
                this.dragStart = Point.Empty;
                this.zoomPreviewRect = Rectangle.Empty;
                return true;
            }
            return base.OnMouseUp(e);
        }

        public override void Draw(Graphics graphics)
        {
            base.Draw(graphics);
            if (zoomPreviewRect != Rectangle.Empty)
            {
                // A zero-width pen draws one pixel wide whatever the transform.
                Pen pen = new Pen(Color.Silver, 0);
                graphics.DrawRectangle(pen, zoomPreviewRect.Left, zoomPreviewRect.Top, zoomPreviewRect.Width, zoomPreviewRect.Height);
                pen.Dispose();
            }
        }
    }
}
