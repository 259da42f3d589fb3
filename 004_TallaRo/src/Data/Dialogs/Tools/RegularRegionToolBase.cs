/*
 * Base for tools that draw a rectangle-bound shape into a region's bitmap by dragging with the
 * left button. Mouse down fixes the start corner, and mouse moves and Ctrl or Shift key changes
 * recompute currentRect. Mouse up fills the subclass's GetShapePath into the region bitmap and its
 * quarter-size mipmap before raising a data change. Draw shows the live preview in screen space,
 * while FinalDraw maps the path back through the inverse of the current system's view transform.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using TallaRo.Controls;

namespace TallaRo.Data.Dialogs.Tools
{
    internal abstract class RegularRegionToolBase : RegionDrawToolBase
    {
        protected Point rectStart = Point.Empty;
        protected Point currentLocation = Point.Empty;
        protected Rectangle currentRect = Rectangle.Empty;
        protected abstract string Name { get; }
        /// <summary>
        /// True between a left-button press and its release; only then do mouse moves resize the
        /// shape.
        /// </summary>
        private bool isInDesignMode;

        public RegularRegionToolBase(ViewPanel viewPanel, RegionShape region)
            : base(viewPanel, region)
        {

        }

        protected abstract GraphicsPath GetShapePath();

        protected override void OnActivate()
        {
            base.OnActivate();
            currentRect = Rectangle.Empty;
        }

        /// <summary>
        /// Creating shows the prompt with the current size, Default keeps the text as it is, and
        /// any other type restores the drag prompt; the base always receives Default.
        /// </summary>
        protected override void SetStatus(ToolStatus tipType)
        {
            switch (tipType)
            {
                case ToolStatus.Creating:
                    status = string.Format(Translator.Tr("Hold Ctrl to center the shape or Shift to make {0} regular. Esc to cancel.") + " {1}", Name, currentRect == Rectangle.Empty ? "" : string.Format("({0}x{1})", currentRect.Width, currentRect.Height));
                    break;
                case ToolStatus.Default:
                    break;
                default:
                    status = string.Format(Translator.Tr("Click and drag to draw {0}."), Name);
                    break;
            }
            base.SetStatus(ToolStatus.Default);
        }

        public override bool OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                SetStatus(ToolStatus.Creating);
                PointF point = (PointF)e.Location;
                rectStart = new Point((int)Math.Round(point.X), (int)Math.Round(point.Y));
                currentLocation = e.Location;
                isInDesignMode = true;
                return false;
            }
            // Any non-left press drops the shape being drawn before the base class handles it.
            Reset();
            base.OnMouseDown(e);
            return true;
        }

        public override bool OnMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                SetStatus(ToolStatus.Init);
                // A brush that is not fully opaque is painted as magenta, and then every magenta
                // pixel is turned transparent, so the shape clears the bitmap instead of blending
                // into it.
                bool isTransparentBrush = color.A < 255;
                System.Drawing.Brush tmpBrush = isTransparentBrush ? System.Drawing.Brushes.Magenta : brush;
                using (Graphics g = Graphics.FromImage(region.Bitmap))
                {
                    FinalDraw(g, tmpBrush);
                }
                using (Graphics g = Graphics.FromImage(region.Mipmap))
                {
                    // The mipmap holds the same image at a quarter of the size, so a 40-pixel
                    // shape lands as 10 pixels.
                    g.ScaleTransform(1f/4, 1f/4);
                    FinalDraw(g, tmpBrush);
                }
                if (isTransparentBrush)
                {
                    this.region.Bitmap.MakeTransparent(Color.Magenta);
                    this.region.Mipmap.MakeTransparent(Color.Magenta);
                }
                OnDataChanged();
                currentRect = Rectangle.Empty;
                canUndo = true;
                isInDesignMode = false;
                return true;
            }
            return base.OnMouseUp(e);
        }

        /// <summary>
        /// Ctrl makes a square centered on the start corner with half-side d, the larger of the X
        /// and Y offsets: start (10, 10) and point (13, 17) give d = 7 and the rectangle (3, 3, 14,
        /// 14). Shift makes a square of side d in the pointer's quadrant: point (4, 17) gives (3,
        /// 10, 7, 7). Without modifiers the rectangle simply spans the start and the point.
        /// </summary>
        protected void ChangeRect(PointF point)
        {
            int _x = (int)Math.Round(point.X);
            int _y = (int)Math.Round(point.Y);
            if (IsControlPressed())
            {
                int d = GetControlledWidth(point);
                currentRect.X = rectStart.X - d;
                currentRect.Y = rectStart.Y - d;
                currentRect.Width = d + d;
                currentRect.Height = d + d;
            }
            else if (ToolBase.IsShiftPressed())
            {
                int d = GetControlledWidth(point);
                currentRect.X = _x < rectStart.X ? rectStart.X - d : rectStart.X;
                currentRect.Y = _y < rectStart.Y ? rectStart.Y - d : rectStart.Y;
                currentRect.Width = d;
                currentRect.Height = d;
            }
            else
            {
                currentRect.X = Math.Min(_x, rectStart.X);
                currentRect.Y = Math.Min(_y, rectStart.Y);
                currentRect.Width = Math.Abs(_x - rectStart.X);
                currentRect.Height = Math.Abs(_y - rectStart.Y);
            }
            SetStatus(ToolStatus.Creating);
        }

        public override void Reset()
        {
            base.Reset();
            rectStart = Point.Empty;
            currentLocation = Point.Empty;
            currentRect = Rectangle.Empty;
            isInDesignMode = false;
            SetStatus(ToolStatus.Init);
        }

        public override bool OnMouseMove(MouseEventArgs e)
        {
            if (isInDesignMode && e.Button == MouseButtons.Left)
            {
                currentLocation = e.Location;
                ChangeRect((PointF)currentLocation);
                return true;
            }
            return e.Button == MouseButtons.Middle && base.OnMouseMove(e);
        }

        public override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyData == Keys.Escape)
            {
                // Escape counts as handled only when a shape or a drag was in progress, so
                // otherwise it can reach other handlers.
                e.Handled = !currentRect.IsEmpty || !dragStart.IsEmpty;
                Reset();
            }
            else if (currentRect != Rectangle.Empty && (e.Control || e.Shift))
            {
                ChangeRect(viewPanel.GetNativePoint(currentLocation, true, true));
                e.Handled = true;
            }
        }

        public override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (currentRect != Rectangle.Empty)
            {
                ChangeRect(viewPanel.GetNativePoint(currentLocation, true, true));
                e.Handled = true;
            }
        }

        protected virtual int GetControlledWidth(PointF p)
        {
            return (int)Math.Max(Math.Abs(Math.Round(p.X) - rectStart.X), Math.Abs(Math.Round(p.Y) - rectStart.Y));
        }

        public override void Draw(Graphics graphics)
        {
            // The preview is drawn with the transform reset, so the shape path is used in
            // untransformed device coordinates here; the saved state is restored afterward.
            GraphicsState state = graphics.Save();
            graphics.ResetTransform();
            graphics.PixelOffsetMode = PixelOffsetMode.Half;
            graphics.InterpolationMode = InterpolationMode.Bilinear;
            using (GraphicsPath path = GetShapePath())
            {
                graphics.FillPath(toolBrush, path);
                graphics.DrawPath(edgePen, path);
            }
            graphics.Restore(state);
        }

        protected void FinalDraw(Graphics graphics, System.Drawing.Brush brush)
        {
            using (GraphicsPath path = GetShapePath())
            {
                using (Matrix matrix = viewPanel.GetCurrentSystemAdditionalViewTransformMatrix())
                {
                    matrix.Invert();
                    path.Transform(matrix);
                }
                graphics.FillPath(brush, path);
            }
        }
    }
}
