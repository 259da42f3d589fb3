/*
 * Tile indicator that draws two squares sharing one center: the tile square and a square whose
 * side is MaxTranslation multiplied by the canvas Scale. Setting MaxTranslation repaints the
 * canvas. Bounds grows to the larger square so hovering and clicking cover it, and hovering
 * switches both squares to their brighter pens.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TallaRo.Controls;

namespace TallaRo.Data.Dialogs.DeepLearning.Controls.SampleEditor.Indicators {
    internal class MaxTranslationPresenter : TilePresenter
    {
        private float maxTranslation;

        private readonly Pen localityPen;
        private readonly Pen localityPenActive;

        public float MaxTranslation
        {
            get
            {
                return maxTranslation;
            }
            set
            {
                maxTranslation = value;
                Canvas.Invalidate();
            }
        }

        protected override RectangleF Bounds
        {
            get
            {
                if (hidden)
                {
                    return base.Bounds;
                }
                // The hit area uses whichever square is larger. Rescale caps the translation side
                // at 20000.
                float w = Math.Max(TileSize, Rescale(maxTranslation));
                return new RectangleF(Location.X, Location.Y, w, w);
            }
        }

        public MaxTranslationPresenter(ViewPanel canvas) : base(canvas)
        {
            localityPen = new Pen(Color.FromArgb(0, 160, 255), 2);
            localityPenActive = new Pen(Color.FromArgb(80, 220, 255), 2);
        }


        /// <summary>
        /// Disposes the two locality pens, then the base pens and tooltip.
        /// </summary>
        public override void Dispose()
        {
            localityPen?.Dispose();
            localityPenActive?.Dispose();
            base.Dispose();
        }

        private Rectangle Translate(Rectangle r, int x, int y)
        {
            return new Rectangle(r.X + x, r.Top + y, r.Width, r.Height);
        }

        protected override void DrawIndicator(Graphics g)
        {
            var currentPen = forePen;
            var currentLocality = localityPen;
            if (hovered)
            {
                currentPen = hoveredForePen;
                currentLocality = localityPenActive;
            }

            if (hidden)
            {
                DrawHiddenButton(g, currentPen);
                return;
            }

            float localitySize = Rescale(MaxTranslation);

            Rectangle localityArea = new Rectangle(Location.X, Location.Y, (int)TileSize, (int)TileSize);
            Rectangle localityAreaLimit = new Rectangle(Location.X, Location.Y, (int)localitySize, (int)localitySize);

            // The larger square stays at Location and the smaller one is shifted by half the size
            // difference to center it. Example: TileSize 40 with a translation side of 100 moves
            // the tile square 30 inward. A side of 20 against TileSize 40 moves the translation
            // square 10 inward.
            if(localitySize > TileSize)
            {
                int offset = (int)(localitySize / 2 - TileSize / 2);

                localityArea = Translate(localityArea, offset, offset);
            } else
            {
                int offset = (int)(TileSize / 2 - localitySize / 2);
                localityAreaLimit = Translate(localityAreaLimit, offset, offset);
            }

            // The shadows sit one pixel up and left and are drawn before each outline, so the
            // outline lies on top.
            Rectangle localityAreaShadow = Translate(localityArea, -1, -1);
            Rectangle localityAreaLimitShadow = Translate(localityAreaLimit, -1, -1);

            g.DrawRectangle(shadowPen, localityAreaShadow);
            g.DrawRectangle(currentPen, localityArea);
            g.DrawRectangle(shadowPen, localityAreaLimitShadow);
            g.DrawRectangle(currentLocality, localityAreaLimit);
        }
    }
}
