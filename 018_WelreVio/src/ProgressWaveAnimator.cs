/*
 * Paints an endless progress effect: two gradient waves sweep across Bounds, each edge fades into
 * BackgroundColor, and a line is drawn along the bottom. Frame moves a phase counter through 0 to
 * 99, and Paint draws the waves at the current phase. The caller sets Bounds and BackgroundColor
 * and calls Frame on each tick before repainting.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using TallaRo.Controls;
namespace WelreVio
{
    internal class ProgressWaveAnimator
    {
        /// <summary>
        /// Phase in the range 0 to 99, wrapping to 0 on reaching 100.
        /// </summary>
        private int progress = 0;
        public Rectangle Bounds { get; set; }
        public int WaveLength { get; set; }
        public Color WaveColor { get; set; }
        public Color BackgroundColor { get; set; }
        public ProgressWaveAnimator()
        {
            WaveColor = Color.White;
            WaveLength = HighDPIHelper.Rescale(100);
        }
        public void Frame()
        {
            progress++;
            if (progress >= 100)
            {
                progress = 0;
            }
        }
        public void Paint(PaintEventArgs e)
        {
            // Empty bounds or a non-positive wave length leave nothing to draw.
            if (Bounds.Width <= 0 || Bounds.Height <= 0 || WaveLength <= 0) return;
            this.DrawWave(e, progress);
            // The second wave runs half a cycle from the first: a phase of 70 gives 20, and a
            // phase of 30 gives 80.
            this.DrawWave(e, (progress > 50) ? (progress - 50) : (100 + progress - 50));
            // Each edge fade is one eighth of the width and at least 1 pixel; a width of 400 gives
            // 50.
            int frameWidth = System.Math.Max(1, Bounds.Width / 8);
            Rectangle rect = new Rectangle(Bounds.Left, Bounds.Top, frameWidth, Bounds.Height);
            // The left fade runs from background to transparent, so waves appear to come out of
            // the edge; the right fade below mirrors it.
            using (LinearGradientBrush brush = new LinearGradientBrush(rect, this.BackgroundColor, Color.Transparent, LinearGradientMode.Horizontal))
            {
                rect.Inflate(-1, 0);
                rect.X -= 1;
                e.Graphics.FillRectangle(brush, rect);
            }
            rect = new Rectangle(Bounds.Right - frameWidth, Bounds.Top, frameWidth, Bounds.Height);
            using (LinearGradientBrush brush = new LinearGradientBrush(rect,  Color.Transparent, this.BackgroundColor, LinearGradientMode.Horizontal))
            {
                rect.Inflate(-1, 0);
                rect.X += 1;
                e.Graphics.FillRectangle(brush, rect);
            }
            e.Graphics.DrawLine(SystemPens.Control, Bounds.Left, Bounds.Bottom - 1, Bounds.Right, Bounds.Bottom - 1);
        }
        private void DrawWave(PaintEventArgs e, int position)
        {
            // Maps a position of 0 to 100 onto an x from -WaveLength to Bounds.Width, so the wave
            // enters and leaves fully off view. With width 400, WaveLength 100 and position 50, x
            // = 500*50/100 - 100 = 150; the rising part is 2/3 of WaveLength wide.
            Rectangle rect = new Rectangle(
                (Bounds.Width + WaveLength) * position / 100 - WaveLength,
                0, 
                System.Math.Max(1, 2 * WaveLength / 3), 
                Bounds.Height);
            using (LinearGradientBrush brush = new LinearGradientBrush(rect, Color.Transparent, WaveColor, LinearGradientMode.Horizontal))
            {
                rect.Inflate(-1, 0);
                e.Graphics.FillRectangle(brush, rect);
            }

            // Restores the width, then moves the rectangle to just after the rising part
            // (overlapping by 2 pixels) and shrinks it to a third: a 66-pixel rise gives a
            // 22-pixel falling tail from WaveColor to transparent.
            rect.Inflate(1, 0);
            rect.X -= 2;
            rect.X += rect.Width;
            rect.Width = System.Math.Max(1, rect.Width / 3);
            using (LinearGradientBrush brush = new LinearGradientBrush(rect, WaveColor, Color.Transparent, LinearGradientMode.Horizontal))
            {
                rect.Inflate(-1, 0);
                e.Graphics.FillRectangle(brush, rect);
            }
        }
    }
}
