/*
 * Gives SandDock's Whidbey style renderer the same DPI-aware button drawing as the Office 2007
 * variant, but with flat colored backgrounds instead of gradients. Background overrides paint
 * through the base class and record their bounds in TitleBar and DocumentStrip. Button overrides
 * scale against those bounds through SandDockManager_DPIAware.ScaleButton, fill and outline the
 * scaled rectangle for the hot or pressed state, and stretch the button bitmap over it. A bar's
 * background has to be painted before its buttons for the recorded rectangle to be current.
 */
using System.Drawing;
using System.Windows.Forms;
using TallaRo.Controls;
using TD.SandDock;
using TD.SandDock.Rendering;

namespace WelreVio.SandDockDPIAware {
    /// <summary>
    /// DPI-aware version of WhidbeyRenderer.
    /// </summary>
    class WhidbeyRenderer_DPIAware : WhidbeyRenderer, DPIAwareRenderer {

        public Rectangle TitleBar { get; private set; }
        public Rectangle DocumentStrip { get; private set; }

        private void DrawButtonBackground(Graphics graphics, Rectangle scaledBounds, DrawItemState state) {
            // Hot and pressed are checked separately; with both set, the pressed colors are
            // painted last and cover the hot ones.
            if((state & DrawItemState.HotLight) != DrawItemState.None) {
                using(SolidBrush activeBackgroundBrush = new SolidBrush(ActiveButtonBackgroundColor)) {
                    using(Pen borderPen = new Pen(ActiveButtonBorderColor)) {
                        graphics.FillRectangle(activeBackgroundBrush, scaledBounds);
                        graphics.DrawRectangle(borderPen, scaledBounds);
                    }
                }
            }
            if((state & DrawItemState.Selected) != DrawItemState.None) {
				using(SolidBrush activeHotBackgroundBrush = new SolidBrush(ActiveHotButtonBackgroundColor)) {
                    using(Pen borderPen = new Pen(ActiveHotButtonBorderColor)) {
                        graphics.FillRectangle(activeHotBackgroundBrush, scaledBounds);
                        graphics.DrawRectangle(borderPen, scaledBounds);
                    }
                }
            }
        }
        protected override void DrawDocumentStripButton(Graphics graphics, Rectangle bounds, SandDockButtonType buttonType, DrawItemState state) {
            Rectangle scaledBounds = SandDockManager_DPIAware.ScaleButton(bounds, DocumentStrip);
            DrawButtonBackground(graphics, scaledBounds, state);
            // Document strip buttons pass false for toggled, so they never draw the toggled Pin
            // image, and they always take the document Close image.
            using(Image buttonBitmap = SandDockManager_DPIAware.GetButtonBitmap(buttonType, state, false, true)) {
                graphics.DrawImage(buttonBitmap, scaledBounds);
            }
        }
        protected override void DrawDocumentStripBackground(Graphics graphics, Rectangle bounds) {
            base.DrawDocumentStripBackground(graphics, bounds);
            // The bounds are recorded after the base paint so that ScaleButton and the mouse
            // remapping read this strip's bounds.
            this.DocumentStrip = bounds;
        }
        protected override void DrawTitleBarButton(Graphics graphics, Rectangle bounds, SandDockButtonType buttonType, DrawItemState state, bool focused, bool toggled) {
            Rectangle scaledBounds = SandDockManager_DPIAware.ScaleButton(bounds, TitleBar);
            DrawButtonBackground(graphics, scaledBounds, state);
            using(Image buttonBitmap = SandDockManager_DPIAware.GetButtonBitmap(buttonType, state, toggled, false)) {
                graphics.DrawImage(buttonBitmap, scaledBounds);
            }
        }
        protected override void DrawTitleBarBackground(Graphics graphics, Rectangle bounds, bool focused) {
            base.DrawTitleBarBackground(graphics, bounds, focused);
            this.TitleBar = bounds;
        }
    }
}
