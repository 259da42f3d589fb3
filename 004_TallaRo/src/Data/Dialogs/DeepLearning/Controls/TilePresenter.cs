/*
 * Base class for square indicators drawn over a ViewPanel at a fixed location in panel pixels,
 * unaffected by its graphics transform. The side is Size enlarged by Margin and multiplied by the
 * panel Scale. Bounds, which subclasses may widen, drives the hover, tooltip and click tests. The
 * owner forwards mouse-move, lost-focus, mouse-up and paint events to it. Hovering brightens the
 * pen and shows the tooltip after a delay, and a left click inside Bounds toggles a hidden state
 * that draws only a small image button.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TallaRo.Controls;
using TallaRo.Data.Dialogs.Properties;
using MouseButtons = System.Windows.Forms.MouseButtons;
using Point = System.Drawing.Point;

namespace TallaRo.Data.Dialogs.DeepLearning.Controls {
    internal class TilePresenter : IDisposable
    {
        private readonly ToolTip tip;
        private bool disableActivation;
        private bool tooltipVisible;
        protected readonly Pen forePen;
        protected readonly Pen hoveredForePen;
        protected readonly Pen shadowPen;
        protected bool hidden;
        protected bool hovered;

        protected ViewPanel Canvas { get; }

        public int Size { get; set; }

        public Point Location { get; set; }

        public string Tooltip { get; set; }
        
        public bool Visible { get; set; } = true;

        public float Margin { get; set; }

        // Size of the drawn tile (comprised of start point and end point)
        protected float TileSize => Rescale(Size*(1f + Margin));

        /// <summary>
        /// Multiplies by the panel Scale and caps the result at 20000. Example: Size 32, Margin
        /// 0.25 and Scale 2 give a TileSize of 32 × 1.25 × 2 = 80.
        /// </summary>
        protected float Rescale(float w) => Math.Min(20000f, w * Canvas.Scale);

        protected virtual RectangleF Bounds
        {
            get
            {
                float size = TileSize;
                if (hidden)
                {
                    size = 15.Rescale();
                }
                return new RectangleF(Location.X, Location.Y, size, size);
            }
        }

        public TilePresenter(ViewPanel canvas)
        {
            Canvas = canvas;
            Location = new Point(20, 20).Rescale();

            tip = new ToolTip();

            forePen = new Pen(Color.FromArgb(150, 255, 200, 14), 2.Rescale());
            hoveredForePen = new Pen(Color.FromArgb(150, 255, 240, 40), 2.Rescale());
            shadowPen = new Pen(Color.FromArgb(100, 0, 0, 0), 2.Rescale());
        }

        public async void MouseMove(object sender, MouseEventArgs args)
        {
            if (!Visible)
            {
                return;
            }

            if (Bounds.Contains(args.Location))
            {
                if (!hovered)
                {
                    hovered = true;
                    Canvas.Invalidate();
                }
                // tooltipVisible is set before the await, so move events during the 500 ms delay
                // start no second tooltip. Meanwhile, disableActivation makes DisableTooltip do
                // nothing.
                if (!tooltipVisible)
                {
                    disableActivation = true;

                    string message = Tooltip;
                    message += Environment.NewLine + Translator.Tr("Click to show/hide.");

                    tooltipVisible = true;
                    await System.Threading.Tasks.Task.Delay(500);
                    // The panel may have been disposed during the wait.
                    if (Canvas.IsDisposed)
                    {
                        return;
                    }

                    // The mouse position is re-checked after the delay. If the pointer has left,
                    // the flag is cleared so a later hover can try again. Otherwise the tooltip
                    // appears 15 pixels below the pointer.
                    Point mouse = Canvas.PointToClient(Control.MousePosition);
                    if (Bounds.Contains(mouse))
                    {
                        mouse.Offset(0, 15);
                        tip.Show(message, Canvas, mouse);
                    }
                    else
                    {
                        tooltipVisible = false;
                    }

                    disableActivation = false;
                }
            }
            else
            {
                DisableTooltip();
                if (hovered)
                {
                    hovered = false;
                    Canvas.Invalidate();
                }
            }
        }

        public void Paint(PaintEventArgs args)
        {
            if (!Visible)
            {
                return;
            }

            // The transform is reset so Location and TileSize are in panel pixels whatever
            // transform is active, and it is restored for later painting.
            var transform = args.Graphics.Transform;
            args.Graphics.ResetTransform();
            DrawIndicator(args.Graphics);
            args.Graphics.Transform = transform;
        }

        protected virtual void DrawIndicator(Graphics g)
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

            g.DrawRectangle(shadowPen, Location.X - 1, Location.Y - 1, TileSize, TileSize);
            g.DrawRectangle(currentPen, Location.X, Location.Y, TileSize, TileSize);
            
            // With a zero Margin the inner square would coincide with the outer one, so it is
            // skipped.
            if (Math.Abs(Margin) < Single.Epsilon)
            {
                return;
            }

            // Draws the tile without its margin, centered in the outer square. Example: Size 32,
            // Margin 0.25 and Scale 2 give an inner side of 64, offset 8 from Location, inside an
            // outer side of 80.
            float tileSize = Rescale(Size);
            float innerMargin = Rescale(Size * Margin / 2);
            g.DrawRectangle(currentPen, Location.X + innerMargin, Location.Y + innerMargin, tileSize, tileSize);
        }

        protected void DrawHiddenButton(Graphics g, Pen currentPen)
        {
            // The frame is Bounds rounded up and inflated 2 pixels per side, with a shadow one
            // pixel up and left. The resize image fills the uninflated rectangle.
            var irect = Rectangle.Ceiling(Bounds);
            var bg = irect;
            bg.Inflate(2, 2);
            var shadow = bg;
            shadow.Offset(-1, -1);
            g.DrawRectangle(shadowPen, shadow);
            g.DrawRectangle(currentPen, bg);
            g.DrawImage(Resources.resize, irect);
        }

        public void LostFocus(object sender, EventArgs args)
        {
            DisableTooltip();
            if (hovered)
            {
                hovered = false;
                Canvas.Invalidate();
            }
        }

        private void DisableTooltip()
        {
            if (disableActivation)
            {
                return;
            }

            if (tip.Active)
            {
                tip.Hide(Canvas);
                tooltipVisible = false;
            }
        }

        public virtual void Dispose()
        {
            tip?.Dispose();
            forePen?.Dispose();
            hoveredForePen?.Dispose();
            shadowPen?.Dispose();
        }

        /// <summary>
        /// Several presenters can share one handled flag. Only a left click inside the Bounds of a
        /// visible presenter that no earlier presenter claimed will toggle hidden, repaint and set
        /// handled.
        /// </summary>
        internal virtual void MouseUpChain(object sender, MouseEventArgs e, ref bool handled)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            if (!Visible)
            {
                return;
            }

            if (handled)
            {
                return;
            }

            if (!Bounds.Contains(e.Location))
            {
                return;
            }

            hidden = !hidden;
            Canvas.Invalidate();
            handled = true;
        }
    }
}
