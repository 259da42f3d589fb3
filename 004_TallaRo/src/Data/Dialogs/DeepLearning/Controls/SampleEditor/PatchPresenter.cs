/*
 * Tile indicator that fills the tile square with a translucent diagonal hatch, then lets the base
 * draw its outline and margin square. When hidden, only the base's collapsed button is drawn.
 * Dispose also releases the hatch brush.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using TallaRo.Controls;

namespace TallaRo.Data.Dialogs.DeepLearning.Controls.SampleEditor {
    internal class PatchPresenter : TilePresenter
    {
        private readonly Brush hatchBrush;

        public PatchPresenter(ViewPanel canvas) : base(canvas)
        {
            hatchBrush = new HatchBrush(HatchStyle.ForwardDiagonal, Color.FromArgb(110, 255, 200, 14), Color.Transparent);
        }

        protected override void DrawIndicator(Graphics g)
        {
            if (!hidden)
            {
                g.FillRectangle(hatchBrush, Location.X, Location.Y, TileSize, TileSize);
            }
            base.DrawIndicator(g);
        }

        public override void Dispose()
        {
            base.Dispose();
            hatchBrush?.Dispose();
        }
    }
}
