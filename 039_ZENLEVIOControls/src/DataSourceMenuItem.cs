/*
 * An owner-drawn menu item that shows its text over a translucent tint of a segment color. Mouse
 * enter and leave toggle a hover flag and force a repaint. The paint routine hands the background,
 * image margin, image and text to the parent strip's renderer, and draws the tint and the hover
 * border itself.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZENLEVIO.Controls {
    class DataSourceMenuItem : ToolStripMenuItem {
        private bool isHovered;
        /// <summary>
        /// Item1 is the text that is shown, and Item2 is the tint color. An empty color means no
        /// tint is painted.
        /// </summary>
        private readonly Tuple<string, Color> segment;

        public DataSourceMenuItem(Tuple<string, Color> segment) {
            this.Text     = segment.Item1;
            this.segment = segment;
        }

        protected override void OnMouseEnter(EventArgs e) {
            isHovered = true;
            base.OnMouseEnter(e);
            this.Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e) {
            isHovered = false;
            base.OnMouseLeave(e);
            this.Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e) {
            // Parent must be set, because every drawing step goes through the parent strip's
            // renderer.
            this.Parent.Renderer.DrawItemBackground(
                new ToolStripItemRenderEventArgs(e.Graphics, this)
                );
            if(isHovered) {
                this.Parent.Renderer.DrawImageMargin(
                    new ToolStripRenderEventArgs(e.Graphics, this.Parent)
                    );
            }

            if(this.Image != null) {
                Rectangle size = new Rectangle(this.ContentRectangle.Location, this.Parent.ImageScalingSize);
                // Centers the image in a square as high as the content area. For example, content
                // height 24 and image height 16 shift the image 4 pixels right and 4 pixels down.
                size.X += (this.ContentRectangle.Height - this.Parent.ImageScalingSize.Height) / 2;
                size.Y += (this.ContentRectangle.Height - this.Parent.ImageScalingSize.Height) / 2;
                this.Parent.Renderer.DrawItemImage(
                    new ToolStripItemImageRenderEventArgs(e.Graphics, this, size)
                    );
            }

            Rectangle textSize = new Rectangle(this.Parent.Padding.Left, this.Parent.Padding.Top, this.Bounds.Width - this.Parent.Padding.Horizontal, this.Bounds.Height - this.Parent.Padding.Vertical);
            // The size is the measured text, limited to the item bounds minus the parent's
            // padding. WordEllipsis lets long text be cut short.
            textSize.Size = TextRenderer.MeasureText(e.Graphics, segment.Item1, this.Font, textSize.Size, TextFormatFlags.WordEllipsis);
            // Centers the text vertically by font height. For example, item height 22 and font
            // height 14 give Y = 4, plus the item's top padding.
            textSize.Y = (int)((this.Bounds.Height - this.Font.GetHeight(e.Graphics)) / 2) + this.Padding.Top;

            if(!segment.Item2.IsEmpty) {
                Rectangle colorBar = textSize;
                colorBar.Inflate(-1, -1);
                // Alpha 80 of 255 keeps the tint translucent. After the shrink, the first fill is
                // one pixel narrower in height than the text box and full width, and the second is
                // one pixel narrower in width and full height. Together they leave the four corner
                // pixels unpainted.
                using(SolidBrush backBrush = new SolidBrush(Color.FromArgb(80, segment.Item2))) {
                    colorBar.Inflate(1, 0);
                    e.Graphics.FillRectangle(backBrush, colorBar);
                    colorBar.Inflate(-1, 1);
                    e.Graphics.FillRectangle(backBrush, colorBar);
                }
            }

            ToolStripItemTextRenderEventArgs textPaint = new ToolStripItemTextRenderEventArgs(e.Graphics, this, segment.Item1, textSize, this.ForeColor, this.Font, TextFormatFlags.VerticalCenter);
            this.Parent.Renderer.DrawItemText(textPaint);

            textSize.X += textSize.Width;

            if(isHovered) {
                // Drawn last, so the highlight border lies over both the tint and the text.
                e.Graphics.DrawRectangle(SystemPens.MenuHighlight, this.ContentRectangle);
            }
        }
    }
}
