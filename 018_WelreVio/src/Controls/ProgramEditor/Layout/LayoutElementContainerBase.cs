/*
 * Holds the shared state and layout plumbing for layout containers. Changing position or size
 * triggers a layout pass, and a nesting counter lets callers batch changes and defer that pass.
 * Layout runs the subclass's OnLayout only when no suspension is active; otherwise it records a
 * pending request that ResumeLayout replays once the counter is back at zero and the caller asks
 * for it. GetElementSize turns a child's size mode, maximum width and the available width into a
 * measured size by asking the child for its preferred size. Locking makes every later collection
 * change fail through OnBeforeElementsChange.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;

namespace WelreVio.Controls.ProgramEditor.Layout
{
    [DebuggerDisplay("{Name,nq}")]
    internal abstract class LayoutElementContainerBase : ILayoutElementContainer
    {
        /// <summary>
        /// SetBounds writes these backing fields directly, so location and size change together and
        /// trigger at most one layout pass.
        /// </summary>
        private Point location;
        private Size size;
        /// <summary>
        /// Once LockElements sets this, nothing here clears it, so every later
        /// OnBeforeElementsChange call throws.
        /// </summary>
        private bool isLocked;

        public string Name { get; set; }

        public Point Location
        {
            get { return location; }
            set
            {
                // Assigning an equal value does nothing, so repeated sets do not cause extra
                // layout passes.
                if (location != value)
                {
                    location = value;
                    Layout();
                }
            }
        }

        public Size Size
        {
            get { return size; }
            set
            {
                if (size != value)
                {
                    size = value;
                    // The hook runs before Layout, so a subclass sees the new size before children
                    // are arranged.
                    OnSizeChanged();
                    Layout();
                }
            }
        }

        private SizeMode sizeMode = SizeMode.FitContent;
        public SizeMode SizeMode
        {
            get { return this.sizeMode; }
            set
            {
                if(this.sizeMode != value)
                {
                    this.sizeMode = value;
                    // Changing the mode does not lay out; only the virtual hook runs.
                    this.OnSizeModeChanged();
                }
            }
        }

        public SizeConstraint MinSize { get; set; }
        public SizeConstraint MaxSize { get; set; }

        public abstract IEnumerable<ILayoutElement> Elements { get; }

        /// <summary>
        /// Setting Location and then Size could lay out twice, while this lays out once. This path
        /// does not call OnSizeChanged.
        /// </summary>
        public void SetBounds(Rectangle rectangle)
        {
            if(Location != rectangle.Location || Size != rectangle.Size)
            {
                location = rectangle.Location;
                size = rectangle.Size;
                Layout();
            }
        }

        public abstract void AddElement(ILayoutElement element);
        public abstract void AddElements(IEnumerable<ILayoutElement> elements);
        public abstract void Clear();

        public abstract Size GetPreferredSize(Size preferredSize);

        /// <summary>
        /// True only when every SuspendLayout call has been balanced by a ResumeLayout call.
        /// </summary>
        protected bool CanLayout => layoutSuspensionCounter == 0;

        /// <summary>
        /// Subclasses call this before touching their element list. Overrides must call the base to
        /// keep the lock check.
        /// </summary>
        protected virtual void OnBeforeElementsChange()
        {
            if(isLocked)
                throw new System.InvalidOperationException("Cannot modify element collection in a locked container.");
        }

        public void LockElements()
        {
            isLocked = true;
        }

        #region Layout

        public void Layout()
        {
            if (CanLayout)
            {
                OnLayout();
                // The pending flag is cleared only after a pass has actually run, so a request
                // made while suspended survives until one does.
                pendingLayoutRequests = false;
            }
            else
            {
                pendingLayoutRequests = true;
            }
        }

        protected abstract void OnLayout();

        public abstract void Resize();

        #endregion

        protected virtual void OnSizeChanged()
        {

        }

        protected virtual void OnSizeModeChanged()
        {

        }

        /// <summary>
        /// A fully fixed element keeps its current size. A fixed width is passed as the hint with
        /// height 0. Otherwise the element is first measured unconstrained and, if it overflows or
        /// is Fill, measured again at the available width capped by its own MaxSize.Width. For
        /// example, with available 300, cap 200 and natural width 250, it is measured again at 200.
        /// With no available width, the unconstrained size is used.
        /// </summary>
        protected Size GetElementSize(ILayoutElement element, int? availableWidth)
        {
            Size elementSize;
            if(element.SizeMode.IsFixed)
            {
                elementSize = element.Size;
            }
            else
            {
                if(element.SizeMode.Width == DimensionMode.Fixed)
                    elementSize = element.GetPreferredSize(new Size(element.Size.Width, 0));
                else
                {
                    if(availableWidth != null)
                    {
                        // A null MaxSize.Width compares false, so the available width is kept.
                        if(element.MaxSize.Width != null && element.MaxSize.Width < availableWidth)
                            availableWidth = element.MaxSize.Width;

                        // ClippedShrink is measured again only when it overflows, like Shrink in
                        // the other branch. Fill is always measured again at the available width.
                        if (element.SizeMode.Width == DimensionMode.ClippedShrink)
                        {
                            elementSize = element.GetPreferredSize(Size.Empty);
                            if (elementSize.Width > availableWidth)
                            {
                                elementSize = element.GetPreferredSize(new Size(availableWidth.Value, 0));
                            }
                        }
                        else
                        {
                            elementSize = element.GetPreferredSize(Size.Empty);
                            if (elementSize.Width > availableWidth || element.SizeMode.Width == DimensionMode.Fill)
                            {
                                elementSize = element.GetPreferredSize(new Size(availableWidth.Value, 0));
                            }
                        }
                    }
                    else
                        elementSize = element.GetPreferredSize(Size.Empty);
                }
            }
            return elementSize;
        }

        #region Layout suspense

        /// <summary>
        /// Nesting depth of SuspendLayout calls; layout runs only at zero.
        /// </summary>
        private int layoutSuspensionCounter;
        private bool pendingLayoutRequests;

        public void SuspendLayout()
        {
            layoutSuspensionCounter++;
        }

        public void ResumeLayout(bool performLayout)
        {
            // A resume with no matching suspend is ignored, so the counter never goes negative.
            if(layoutSuspensionCounter == 0)
                return;
            
            layoutSuspensionCounter--;

            // Layout runs only when the outermost resume asks for it and a request was blocked
            // meanwhile. ResumeLayout(false) leaves the pending flag set for a later resume.
            if(performLayout && pendingLayoutRequests && layoutSuspensionCounter == 0)
                Layout();
        }

        #endregion
    }
}
