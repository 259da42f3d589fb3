/*
 * Draws a two-swatch color picker: a foreground square (Color1) at the top-left and a background
 * square (Color2) offset toward the bottom-right, each three quarters of the padded client area.
 * OnLayout computes both rectangles and OnPaint draws the inactive swatch first and the active one
 * on top. A left click flips the active part and raises CurrentColorChanged. A color with any
 * transparency shows as a gray checkerboard, and a disabled control gets a translucent wash over
 * each swatch.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TallaRo.Controls;
using TallaRo.Data.Dialogs;

namespace TallaRo.Controls
{
    internal class ColorSwitch : Panel
    {
        private Rectangle frect;
        private Rectangle brect;

        private ColorSwitchPart activePart;
        private int stripWidth;
        private int stripHeight;

        public Color Color1;
        public Color Color2;

        /// <summary>
        /// Public field; writing it directly skips the repaint that the DisableBorder setter
        /// performs.
        /// </summary>
        public bool borderDisabled = false;

        public bool DisableBorder
        {
            get { return borderDisabled; }
            set { borderDisabled = value; this.Invalidate(); }
        }

        public event EventHandler CurrentColorChanged;

        public Color CurrentColor
        {
            get {return activePart == ColorSwitchPart.Foreground ? Color1 : Color2; }
        }

        public ColorSwitchPart Current
        {
            get { return activePart; }
            // Setting this neither repaints nor raises CurrentColorChanged; only a left click does
            // both.
            set { activePart = value; }
        }

        public ColorSwitch()
            : base()
        {
            this.Color1 = Color.White;
            this.Color2 = Color.Black;

            this.activePart = ColorSwitchPart.Foreground;

            this.DoubleBuffered = true;

            // Checker cell size in pixels, scaled by the DPI factor; e.g. a factor of 1.5 gives
            // 6-pixel cells.
            this.stripWidth = this.stripHeight = (int)(4 * HighDPIHelper.RelativeDPI);
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);

            // Example: a 100x100 client with no padding gives frect (0,0,75,75) and brect
            // (26,26,75,75), so the two squares overlap in a 49x49 area.
            frect = new Rectangle(this.Padding.Left,
                                  this.Padding.Top,
                                  (this.ClientRectangle.Width - this.Padding.Horizontal) / 4 * 3,
                                  (this.ClientRectangle.Height - this.Padding.Vertical) / 4 * 3);

            brect = frect;

            brect.X += (this.ClientRectangle.Width - this.Padding.Horizontal) / 4 + 1;
            brect.Y += (this.ClientRectangle.Height - this.Padding.Vertical) / 4 + 1;
        }

        protected override void OnPaddingChanged(EventArgs e)
        {
            base.OnPaddingChanged(e);

            // Layout runs before the repaint so the rectangles match the new padding; Update then
            // paints at once instead of waiting for the message queue.
            this.PerformLayout(); this.Invalidate(); this.Update();
        }

        private void DrawRectangleOrGrid(Graphics g, Rectangle rect, Color color)
        {
            // Any alpha below 255 draws only the checkerboard; the color itself is not painted at
            // all.
            if (color.A < 255)
            {
                using (Brush black = new SolidBrush(Color.FromArgb(66, 66, 66)),
                             white = new SolidBrush(Color.FromArgb(99, 99, 99)))
                {
                    for (int y = rect.Top; y < rect.Bottom; y += stripHeight)
                    {
                        for (int x = rect.Left; x < rect.Right; x += stripWidth)
                        {
                            // Cells in the last row and column are clipped so the grid never
                            // spills past rect.
                            Rectangle line = new Rectangle(x, y, Math.Min(stripWidth, rect.Right - x), Math.Min(stripHeight, rect.Bottom - y));

                            // Parity comes from absolute coordinates, so both swatches share one
                            // grid; e.g. with 4-pixel cells, x=12 and y=4 give 3+1=4, even, so the
                            // lighter brush is used.
                            bool fourth = ((x / stripWidth + y / stripHeight) & 1) != 0;

                            g.FillRectangle(fourth ? black : white, line);
                        }
                    }
                }
            }
            else
            {
                using (Brush brush = new SolidBrush(color))
                {
                    g.FillRectangle(brush, rect);
                }
            }

            // disabled?
            if (this.Enabled == false)
            {
                using (SolidBrush brush = new SolidBrush(Color.FromArgb(200, SystemColors.Control)))
                {
                    g.FillRectangle(brush, rect);
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (!borderDisabled) ControlPaint.DrawBorder3D(e.Graphics, this.ClientRectangle, Border3DStyle.RaisedInner);

            // The active swatch is drawn last so it covers the overlapping area.
            if (activePart == ColorSwitchPart.Foreground)
            {
                DrawRectangleOrGrid(e.Graphics, brect, Color2);
                e.Graphics.DrawRectangle(Pens.Black, brect);

                DrawRectangleOrGrid(e.Graphics, frect, Color1);
                e.Graphics.DrawRectangle(Pens.Black, frect);
            }
            else
            {
                DrawRectangleOrGrid(e.Graphics, frect, Color1);
                e.Graphics.DrawRectangle(Pens.Black, frect);

                DrawRectangleOrGrid(e.Graphics, brect, Color2);
                e.Graphics.DrawRectangle(Pens.Black, brect);
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);

            if (e.Button == MouseButtons.Left)
            {
                OnCurrentColorChange();
            }

            // Repaints on any button, though only the left button switches the part.
            this.Invalidate();
        }

        protected void OnCurrentColorChange()
        {
            if (activePart == ColorSwitchPart.Foreground) activePart = ColorSwitchPart.Background;
            else activePart = ColorSwitchPart.Foreground;
            if (CurrentColorChanged != null)
                CurrentColorChanged(this, EventArgs.Empty);
        }
    }
}
