/*
 * Replaces SandDock's dock containers with subclasses whose mouse input is remapped to match the
 * enlarged buttons that the DPI-aware renderers draw. The renderers call ScaleButton and
 * GetButtonBitmap while painting. The containers send each move, click, down and up event through
 * ProcessMouseEventArgs before the base class sees it, so the base class hit-tests against its own
 * unscaled button layout. Remapping reads the bar rectangle the active renderer recorded during
 * its last paint, and leaves events unchanged when the renderer does not implement
 * DPIAwareRenderer.
 */
using System.Drawing;
using System.Windows.Forms;
using TallaRo.Controls;
using TD.SandDock;
using TD.SandDock.Rendering;
using WelreVio.Properties;

namespace WelreVio.SandDockDPIAware {
    using Resources = WelreVio.Properties.Resources;
    /// <summary>
    /// DPI-aware version of SandDockManager.
    /// </summary>
    class SandDockManager_DPIAware : SandDockManager {
        protected override DockContainer CreateNewDockContainerCore(ContainerDockLocation dockLocation) {
            // Every dock location gets the DPI-aware container; dockLocation is not consulted.
            return new DockContainer_DPIAware();
        }

        internal static MouseEventArgs ProcessMouseEventArgs(MouseEventArgs e, DockContainer container) {
            LayoutSystemBase lsb = container.GetLayoutSystemAt(e.Location);
            if(lsb != null) {
                DPIAwareRenderer renderer = container.Manager.Renderer as DPIAwareRenderer;
                if(renderer != null) {
                    bool isDocument = container is DocumentContainer;
                    // The bar height comes from whichever rectangle the renderer last recorded;
                    // before any paint it is 0, and then only points above the layout's top pass
                    // the next test.
                    Rectangle bar = container is DocumentContainer ? renderer.DocumentStrip : renderer.TitleBar;
                    // These are unscaled widths for the document strip and the title bar; they are
                    // rescaled before the comparison.
                    int buttonOffset = isDocument ? 46 : 64;
                    // Only points inside the top bar band and inside the rescaled area at its
                    // right edge are changed; all other points return e as it is.
                    if(e.Y < lsb.Bounds.Top + bar.Height) {
                        if(e.X > lsb.Bounds.Right - HighDPIHelper.Rescale(buttonOffset)) {
                            // The inverse of the DPI factor moves the point back toward the
                            // layout's right edge and the bar's vertical center. These are the
                            // same anchors ScaleButton uses for drawing, except that the layout
                            // bounds take the place of the bar's right edge.
                            float scaleFactor = 1 / HighDPIHelper.RelativeDPI;
                            return new MouseEventArgs(e.Button, e.Clicks,
                                HighDPIHelper.Rescale(e.X, scaleFactor, lsb.Bounds.Right),
                                HighDPIHelper.Rescale(e.Y, scaleFactor, lsb.Bounds.Y + bar.Height / 2), e.Delta);
                        }
                    }
                }
            }
            return e;
        }
        /// <summary>
        /// X is rescaled about the bar's right edge and Y about its vertical center, so buttons
        /// stay right-aligned and vertically centered while their width and height grow by the
        /// plain rescale.
        /// </summary>
        internal static System.Drawing.Rectangle ScaleButton(System.Drawing.Rectangle buttonBounds, System.Drawing.Rectangle titleBarBounds) {
            return new System.Drawing.Rectangle(
                HighDPIHelper.Rescale(buttonBounds.X, null, titleBarBounds.Right),
                HighDPIHelper.Rescale(buttonBounds.Y, null, titleBarBounds.Y + titleBarBounds.Height / 2),
                HighDPIHelper.Rescale(buttonBounds.Width),
                HighDPIHelper.Rescale(buttonBounds.Height));
        }
        internal static System.Drawing.Bitmap GetButtonBitmap(SandDockButtonType buttonType, System.Windows.Forms.DrawItemState state, bool toggled, bool isDocument) {
            // Only the scroll buttons have disabled images; for the other types this flag has no
            // effect.
            bool enabled = (state & System.Windows.Forms.DrawItemState.Disabled) == 0;
            System.Drawing.Bitmap buttonBitmap = null;
            switch(buttonType) {
                case SandDockButtonType.ScrollLeft:
                    buttonBitmap = enabled ? Resources.sanddockPreviewScrollLeftEnabled : Resources.sanddockPreviewScrollLeftDisabled;
                    break;
                case SandDockButtonType.ScrollRight:
                    buttonBitmap = enabled ? Resources.sanddockPreviewScrollRightEnabled : Resources.sanddockPreviewScrollRightDisabled;
                    break;
                case SandDockButtonType.Close:
                    // isDocument selects the document strip Close image; title bars pass false.
                    buttonBitmap = isDocument ? Resources.sanddockPreviewClose : Resources.sanddockClose;
                    break;
                case SandDockButtonType.Pin:
                    buttonBitmap = toggled ? Resources.sanddockPinToggled : Resources.sanddockPin;
                    break;
                case SandDockButtonType.WindowPosition:
                    buttonBitmap = Resources.sanddockDownArrow;
                    break;
            }
            // Any button type without a case falls back to the title bar Close image.
            return buttonBitmap ?? Resources.sanddockClose;
        }
    }
    class DockContainer_DPIAware : DockContainer {
        protected override void OnMouseMove(MouseEventArgs e) {
            // Each handler passes the remapped arguments, so hover, press, click and release all
            // agree on which button is under the cursor.
            base.OnMouseMove(SandDockManager_DPIAware.ProcessMouseEventArgs(e, this));
        }
        protected override void OnMouseClick(MouseEventArgs e) {
            base.OnMouseClick(SandDockManager_DPIAware.ProcessMouseEventArgs(e, this));
        }
        protected override void OnMouseDown(MouseEventArgs e) {
            base.OnMouseDown(SandDockManager_DPIAware.ProcessMouseEventArgs(e, this));
        }
        protected override void OnMouseUp(MouseEventArgs e) {
            base.OnMouseUp(SandDockManager_DPIAware.ProcessMouseEventArgs(e, this));
        }
    }
    class DocumentContainer_DPIAware : DocumentContainer {
        protected override void OnMouseMove(MouseEventArgs e) {
            // The routing is the same as in DockContainer_DPIAware; inside ProcessMouseEventArgs
            // this type selects the DocumentStrip bar and the 46 offset.
            base.OnMouseMove(SandDockManager_DPIAware.ProcessMouseEventArgs(e, this));
        }
        protected override void OnMouseClick(MouseEventArgs e) {
            base.OnMouseClick(SandDockManager_DPIAware.ProcessMouseEventArgs(e, this));
        }
        protected override void OnMouseDown(MouseEventArgs e) {
            base.OnMouseDown(SandDockManager_DPIAware.ProcessMouseEventArgs(e, this));
        }
        protected override void OnMouseUp(MouseEventArgs e) {
            base.OnMouseUp(SandDockManager_DPIAware.ProcessMouseEventArgs(e, this));
        }
    }

    class DocumentLayoutSystem_DPIAware : DocumentLayoutSystem {
        /// <summary>
        /// The base class's right padding goes through the same rescale as the buttons.
        /// </summary>
        protected override int RightPadding { get { return HighDPIHelper.Rescale(base.RightPadding); } }
    }
}
