/*
 * Draws SandDock's Office 2007 style title bar and document strip buttons at DPI-scaled positions
 * and sizes. Each background override first lets the base class paint, then records the bounds it
 * was given in TitleBar or DocumentStrip. The matching button override reads that rectangle to
 * scale the button about the bar, paints a gradient background for the hot or pressed state, and
 * draws a bitmap over it. Backgrounds must therefore be drawn before their buttons, or the buttons
 * scale against the last recorded rectangle or an empty one. The mouse remapping reads the same
 * recorded rectangles through DPIAwareRenderer.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using TallaRo.Controls;
using TD.SandDock;
using TD.SandDock.Rendering;

namespace WelreVio.SandDockDPIAware {
    /// <summary>
    /// DPI-aware version of Office2007Renderer.
    /// </summary>
    class Office2007Renderer_DPIAware : Office2007Renderer, DPIAwareRenderer {
        /// <summary>
        /// Set only by DrawTitleBarBackground; holds the unscaled bounds from the last title bar
        /// paint, whichever window that was.
        /// </summary>
        public Rectangle TitleBar { get; private set; }
        public Rectangle DocumentStrip { get; private set; }

        public Office2007Renderer_DPIAware(Office2007ColorScheme colorScheme)
            : base(colorScheme) { }
        /// <summary>
        /// Draws the background and borders of a button when the cursor is over it or it is pressed.
        /// </summary>
        private void DrawButtonBackground(Graphics graphics, Rectangle scaledBounds, DrawItemState state) {
            // The two states are tested independently; when both are set, the pressed look is
            // painted over the hot one.
            if(((state & DrawItemState.HotLight) == DrawItemState.HotLight))
                DrawButtonBackgroundInternal(graphics, scaledBounds, ButtonHotOuterBorder, ButtonHotInnerBorder, ButtonHotBackground);
            if(((state & DrawItemState.Selected) == DrawItemState.Selected))
                DrawButtonBackgroundInternal(graphics, scaledBounds, ButtonPressedOuterBorder, ButtonPressedInnerBorder, ButtonPressedBackground);
        }
        private void DrawButtonBackgroundInternal(Graphics graphics, Rectangle scaledBounds, 
            ColorBlend outerBorder, ColorBlend innerBorder, ColorBlend background) {

            // The gradient runs top to bottom over the bounds; each ColorBlend below replaces its
            // White and Black end colors.
            using(LinearGradientBrush borderBrush = new LinearGradientBrush(
                      new PointF(0, scaledBounds.Y), 
                      new PointF(0, scaledBounds.Bottom), 
                      Color.White, 
                      Color.Black)) {
                borderBrush.InterpolationColors = outerBorder;
                graphics.FillRectangle(borderBrush, scaledBounds);
                Rectangle buttonBorderBounds = scaledBounds;
                // Each fill is one pixel smaller on every side than the one before, so only a
                // 1-pixel ring of the outer and inner blends stays visible. For bounds (100, 4,
                // 16, 16) the inner fill is (101, 5, 14, 14) and the background is (102, 6, 12,
                // 12).
                buttonBorderBounds.Inflate(-1, -1);
                borderBrush.InterpolationColors = innerBorder;
                graphics.FillRectangle(borderBrush, buttonBorderBounds);
                Rectangle buttonBounds = scaledBounds;
                buttonBounds.Inflate(-2, -2);
                borderBrush.InterpolationColors = background;
                graphics.FillRectangle(borderBrush, buttonBounds);
            }
        }
        protected override void DrawDocumentStripButton(Graphics graphics, Rectangle bounds, SandDockButtonType buttonType, DrawItemState state) {
            // The base class passes unscaled bounds; they are scaled about the strip recorded by
            // DrawDocumentStripBackground, and the bitmap is stretched to fill the scaled
            // rectangle.
            Rectangle scaledBounds = SandDockManager_DPIAware.ScaleButton(bounds, DocumentStrip);
            DrawButtonBackground(graphics, scaledBounds, state);
            using(Image buttonBitmap = SandDockManager_DPIAware.GetButtonBitmap(buttonType, state, false, true))
                graphics.DrawImage(buttonBitmap, scaledBounds);
        }
        protected override void DrawDocumentStripBackground(Graphics graphics, Rectangle bounds) {
            base.DrawDocumentStripBackground(graphics, bounds);
            this.DocumentStrip = bounds;
        }
        protected override void DrawTitleBarButton(Graphics graphics, Rectangle bounds, SandDockButtonType buttonType, DrawItemState state, bool focused, bool toggled) {
            Rectangle scaledBounds = SandDockManager_DPIAware.ScaleButton(bounds, TitleBar);
            DrawButtonBackground(graphics, scaledBounds, state);
            // Title bar buttons pass the toggled flag, which changes only the Pin bitmap, and take
            // the non-document Close image.
            using(Image buttonBitmap = SandDockManager_DPIAware.GetButtonBitmap(buttonType, state, toggled, false))
                graphics.DrawImage(buttonBitmap, scaledBounds);
        }
        protected override void DrawTitleBarBackground(Graphics graphics, Rectangle bounds, bool focused) {
            base.DrawTitleBarBackground(graphics, bounds, focused);
            this.TitleBar = bounds;
        }
    }
}
