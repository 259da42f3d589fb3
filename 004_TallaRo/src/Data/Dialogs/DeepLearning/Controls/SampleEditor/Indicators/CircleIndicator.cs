/*
 * Variant of the tile indicator that draws a circle instead of a square. It uses the same hover
 * pen and collapsed hidden button as the base, with a shadow ellipse offset one pixel up and left
 * beneath the outline.
 */
using System.Drawing;
using System.Windows.Forms;
using TallaRo.Controls;

namespace TallaRo.Data.Dialogs.DeepLearning.Controls.SampleEditor.Indicators {
    internal class CircleIndicator : TilePresenter
    {
        public CircleIndicator(ViewPanel canvas) : base(canvas)
        {
        }

        protected override void DrawIndicator(Graphics g)
        {
            var currentPen = forePen;
            if (hovered)
            {
                currentPen = hoveredForePen;
            }

            if (hidden)
            {
                DrawHiddenButton(g, currentPen);
                return;
            }

            g.DrawEllipse(shadowPen, Location.X - 1, Location.Y - 1, TileSize, TileSize);
            g.DrawEllipse(currentPen, Location.X, Location.Y, TileSize, TileSize);
        }
    }
}
