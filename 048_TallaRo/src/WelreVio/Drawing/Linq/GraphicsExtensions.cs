/*
 * Adds a Graphics extension that draws a zigzag line inside a rectangle.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace WelreVio.Drawing.Linq
{
    public static class GraphicsExtensions
    {
        public static void DrawSquiggleLine(this Graphics graphics, Pen pen, Rectangle bounds)
        {
            GraphicsContainer c = graphics.BeginContainer();
            try
            {
                graphics.SetClip(new Rectangle(bounds.Left, bounds.Top - 1, bounds.Width, bounds.Height + 2));
                // Points step by Height pixels, alternating between the top and bottom edges.
                // (Width + 10) / Height of them overshoot the right edge and are clipped there,
                // and Height must be nonzero.
                graphics.DrawLines(pen, Enumerable.Range(0, (bounds.Width + 10) / bounds.Height).Select(index => new Point(bounds.Left + index * bounds.Height, bounds.Top + bounds.Height * (index % 2))).ToArray());
            }
            finally
            {
                graphics.EndContainer(c);
            }
        }
    }
}
