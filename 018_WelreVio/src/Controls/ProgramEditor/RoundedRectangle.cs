/*
 * Builds outlines for rectangles with trimmed corners. Create returns a GraphicsPath that cuts
 * each corner by one pixel diagonally. GetItemOutlinePath returns a point array in which each
 * corner selected in CornersFlags becomes a square inward step of roundingFactor pixels. The
 * Rectangle overload only passes the rectangle's edges on to the coordinate overload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
namespace WelreVio.Controls.ProgramEditor
{
    /// <summary>
    /// Declared abstract with only static members, so it cannot be instantiated directly.
    /// </summary>
    abstract class RoundedRectangle
    {
        #region Flags
        /// <summary>
        /// An enumeration defining the corners of a rectangle.
        /// </summary>
        /// <remarks>This type has flags semantic.</remarks>
        public enum CornersFlags
        {
            /// <summary>
            /// Each value is a distinct power of two, so corners combine with | and are tested with
            /// &amp;.
            /// </summary>
            TopLeft = 1, TopRight = 2, BottomRight = 4, BottomLeft = 8,
            All = TopLeft | TopRight | BottomRight | BottomLeft
        }
        #endregion
        public static GraphicsPath Create(Rectangle rect)
        {
            // Type byte 0 starts the figure and each 1 draws a line to the next point; for rect
            // (0,0,10,10) the top edge runs (1,0) to (9,0), then a diagonal to (10,1) trims the
            // corner.
            return new GraphicsPath(
                new[]
                {
                    new Point(rect.Left + 1, rect.Top), new Point(rect.Right - 1, rect.Top),
                    new Point(rect.Right, rect.Top + 1),new Point(rect.Right, rect.Bottom - 1),
                    new Point(rect.Right - 1, rect.Bottom), new Point(rect.Left + 1, rect.Bottom),
                    new Point(rect.Left, rect.Bottom - 1), new Point(rect.Left, rect.Top + 1)
                },
                new byte[] { 0, 1, 1, 1, 1, 1, 1, 1 });
        }
        public static Point[] GetItemOutlinePath(Rectangle rect, int roundingFactor = 1,
            CornersFlags corners = CornersFlags.All)
        {
            // Right and Bottom are X+Width and Y+Height, so r and b lie one past the last pixel
            // column and row.
            return GetItemOutlinePath(rect.X, rect.Y, rect.Right, rect.Bottom, roundingFactor,corners);
        }
        public static Point[] GetItemOutlinePath(int x, int y, int r, int b, int roundingFactor = 1,
            CornersFlags corners = CornersFlags.All)
        {
            // Points run clockwise on screen from the top right, three per flagged corner and one
            // otherwise, so All yields 12 points and no flags yields 4.
            List<Point> path = new List<Point>();
            // top right corner
            if ((corners & CornersFlags.TopRight) == CornersFlags.TopRight)
            {
                // With r=10, y=0, roundingFactor=2 this adds (8,0), (8,2), (10,2), a square notch
                // rather than a curve.
                path.Add(new Point(r - roundingFactor, y));
                path.Add(new Point(r - roundingFactor, y + roundingFactor));
                path.Add(new Point(r, y + roundingFactor));
            }
            else
            {
                path.Add(new Point(r, y));
            }
            // bottom right corner
            if ((corners & CornersFlags.BottomRight) == CornersFlags.BottomRight)
            {
                path.Add(new Point(r, b - roundingFactor));
                path.Add(new Point(r - roundingFactor, b - roundingFactor));
                path.Add(new Point(r - roundingFactor, b));
            }
            else
            {
                path.Add(new Point(r, b));
            }
            // bottom left corner
            if ((corners & CornersFlags.BottomLeft) == CornersFlags.BottomLeft)
            {
                path.Add(new Point(x + roundingFactor, b));
                path.Add(new Point(x + roundingFactor, b - roundingFactor));
                path.Add(new Point(x, b - roundingFactor));
            }
            else
            {
                path.Add(new Point(x, b));
            }
            // top left corner
            if ((corners & CornersFlags.TopLeft) == CornersFlags.TopLeft)
            {
                path.Add(new Point(x, y + roundingFactor));
                path.Add(new Point(x + roundingFactor, y + roundingFactor));
                path.Add(new Point(x + roundingFactor, y));
            }
            else
            {
                path.Add(new Point(x, y));
            }
            return path.ToArray();
        }
    }
}
