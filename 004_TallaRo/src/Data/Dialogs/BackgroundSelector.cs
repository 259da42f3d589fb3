/*
 * Shows a horizontal strip of background thumbnails that the user picks from with the mouse or the
 * arrow keys, and can drag an item's image out of it. The backgrounds list holds the items:
 * AddImages, AddImage, Remove and Clear change it, UpdateContent turns its length into
 * ContentWidth, which sizes the horizontal scrollbar, and AutoScrollPosition then shifts both
 * hit-testing and painting. Selection goes through SelectedIndex, which raises
 * BeforeSelectedBackgroundChanged and SelectedBackgroundChanged around the change and scrolls the
 * chosen cell into view. An accessibility tree mirrors the items, and only AddImages and AddImage
 * rebuild it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Controls;
using WelreVio.Data;
using BravaRex;

using Matrix = System.Drawing.Drawing2D.Matrix;

namespace TallaRo.Data.Dialogs
{
    /// <summary>
    /// Every cell is yf + 2 * itemMargin pixels wide and laid out back to back from x = 0, so a
    /// cell's index and its x position convert into each other by plain multiplication or division.
    /// </summary>
    internal class BackgroundSelector : Control
    {
        //Value that can be passed as ImagePosition to AddImage
        public enum ImagePosition
        {
            Front, End
        }

        /// <summary>
        /// Set once the framework asks for the accessibility object, so later code can tell whether
        /// one exists without creating it through the AccessibilityObject property.
        /// </summary>
        bool isAccessibleObjectCreated = false;
        /// <summary>
        /// Leaf node for one item; it reads position and selection from the owning control on each
        /// call instead of caching them.
        /// </summary>
        public class BackgroundItemAccessibleObject : Control.ControlAccessibleObject
        {
            BackgroundSelector BackgroundSelectorControl => Owner as BackgroundSelector;

            internal BackgroundItem BackgroundItem { get; private set; }

            /// <summary>
            /// Finds the item's current index by reference each time, so the bounds follow the item
            /// when items are inserted before it; an item no longer in the list gives index -1 and
            /// a rectangle left of the strip.
            /// </summary>
            public override Rectangle Bounds => BackgroundSelectorControl.GetItemRectangle(BackgroundSelectorControl.backgrounds.IndexOf(BackgroundItem));

            public override AccessibleStates State => BackgroundSelectorControl.SelectedItem == BackgroundItem
                                                      ? AccessibleStates.Selected
                                                      : AccessibleStates.None;

            public Bitmap Miniature => BackgroundItem.SmallImage;

            public String Caption => BackgroundItem.BackgroundImage.Caption;

            public bool IsDefault => BackgroundItem.BackgroundImage.IsDefault;

            public bool IsEmpty => BackgroundItem.IsEmpty;

            //Needed internally for walking the children list
            internal BackgroundItemAccessibleObject(BackgroundSelector parentControl, BackgroundItem backgroundItem)
                : base(parentControl) { this.BackgroundItem = backgroundItem; }

            /// <summary>
            /// Items have no accessible children.
            /// </summary>
            public override int GetChildCount()
            {
                return 0;
            }
        }

        /// <summary>
        /// Root node whose children are built once from the control's list and stay as they are
        /// until InvalidateChildren rebuilds them.
        /// </summary>
        public class BackgroundSelectorAccessibleObject : Control.ControlAccessibleObject
        {
            BackgroundSelector BackgroundSelectorControl => Owner as BackgroundSelector;
            List<BackgroundItemAccessibleObject> children = new List<BackgroundItemAccessibleObject>();

            internal BackgroundSelectorAccessibleObject(BackgroundSelector ownerControl): base(ownerControl)
            {
                // The constructor already fills the children, so a tree made after items were
                // added starts in step with the list.
                CreateChildren();
            }

            public void InvalidateChildren()
            {
                // Clearing first keeps CreateChildren, which only appends, from leaving duplicate
                // or stale nodes behind.
                children.Clear();
                CreateChildren();
            }

            public void CreateChildren()
            {
                foreach (BackgroundItem backgroundItem in BackgroundSelectorControl.backgrounds)
                    children.Add(new BackgroundItemAccessibleObject(BackgroundSelectorControl, backgroundItem));
            }

            public override int GetChildCount()
            {
                return children.Count;
            }

            public override AccessibleObject GetChild(int index)
            {
                // Out-of-range indexes, including the negative ones HitTest can pass in, return
                // null rather than throwing.
                if (index >= 0 && index < children.Count)
                    return children[index];
                else
                    return null;
            }

            /// <summary>
            /// Matches by item reference; yields null when the selected item has no node, for
            /// example when SelectedItem falls back to BackgroundItem.Empty.
            /// </summary>
            public override AccessibleObject GetSelected() => children.FirstOrDefault(ch => ch.BackgroundItem == BackgroundSelectorControl.SelectedItem);

            public override AccessibleObject HitTest(int x, int y)
            {
                // Only x decides the cell, since cells span the full height; y is ignored.
                return GetChild(BackgroundSelectorControl.GetIndexAtLocation(x));
            }
        }

        BackgroundSelectorAccessibleObject ExistingAccessibleObject
        {
            // Do not create AccessibleObject if it doesn't exist
            // because creation of AccessibilityObject may cause deadlock
            get { return isAccessibleObjectCreated ? AccessibilityObject as BackgroundSelectorAccessibleObject : null; }
        }

        /// <summary>
        /// The framework calls this on first access to AccessibilityObject, which is what sets the
        /// flag.
        /// </summary>
        protected override AccessibleObject CreateAccessibilityInstance()
        {
            isAccessibleObjectCreated = true;
            return new BackgroundSelectorAccessibleObject(this);
        }

        void InvalidateAccessibleObject()
        {
            // Without this check, reading ExistingAccessibleObject would return null and the call
            // would throw.
            if (isAccessibleObjectCreated)
                ExistingAccessibleObject.InvalidateChildren();
        }

        public event EventHandler SelectedBackgroundChanged;
        public event EventHandler BeforeSelectedBackgroundChanged;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public BravaRex.Image SelectedBravaRexImage => SelectedItem.BravaRexImage;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public BravaRex.Image SelectedBravaRexProportionalImage => SelectedItem.BravaRexProportionalImage;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public Bitmap SelectedImage =>  SelectedItem.LargeImage;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public BackgroundImageResource  SelectedBackgroundImage
        {
            get => SelectedItem.BackgroundImage;
            // A value not in the list makes FindIndex return -1, which Math.Max turns into 0, so
            // the first item is selected instead; with an empty list the SelectedIndex setter
            // still throws.
            set => SelectedIndex = Math.Max(0, backgrounds.FindIndex(bc => bc.BackgroundImage == value));
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public int SelectedIndex
        {
            get => selectedIndex;
            set
            {
                // Assigning the current index is ignored once a selection has happened; Remove,
                // Clear and AddImages reset hasPerformedSelection so the next assignment fires the
                // events even for the same index.
                if (selectedIndex != value || !hasPerformedSelection)
                {
                    if ((value >= 0 && value < backgrounds.Count))
                    {
                        // Listeners to the before event still see the old SelectedItem, and
                        // listeners to the after event see the new one, because the field changes
                        // between the two calls.
                        OnBeforeSelectedBackgroundChanged();
                        selectedIndex = value;
                        OnSelectedBackgroundChanged();
                        Invalidate();
                        // Set only after a valid assignment; an out-of-range value throws and
                        // leaves the flag and the index unchanged.
                        hasPerformedSelection = true;
                        ScrollToSelection();
                    }
                    else
                        throw new ArgumentException("Selected index is out of range of available background list.");
                }
            }
        }
 
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        protected BackgroundItem SelectedItem
        {
            get
            {
                // After items are removed, selectedIndex can point past the end; the shared Empty
                // item stands in so the Selected* properties do not throw.
                if (selectedIndex >= backgrounds.Count)
                    return BackgroundItem.Empty;
                else
                    return backgrounds[selectedIndex];
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool IsBackgroundListEmpty
        {
            // Counts only items that differ from the shared BackgroundItem.Empty instance, so a
            // list holding just that placeholder counts as empty.
            get => backgrounds == null ? false : (backgrounds.Count(b => b != BackgroundItem.Empty) == 0);
        }
               
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public int ContentWidth
        {
            get => contentWidth;
            private set
            {
                // Re-sizing the scrollbar only on a real change avoids redundant updates when
                // UpdateContent recomputes the same width.
                if (contentWidth != value)
                {
                    contentWidth = value;
                    UpdateScrollbar();
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public virtual int AutoScrollPosition
        {
            // A hidden scrollbar may keep an old Value, so reads report 0 when it is disabled to
            // keep all cells at their unscrolled positions.
            get => scrollbar.Enabled ? scrollbar.Value : 0;
            set
            {
                if (scrollbar.Value != value)
                    scrollbar.Value = Math.Min(Math.Max(value, scrollbar.Minimum), scrollbar.Maximum);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public int ItemCount => backgrounds.Count;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        protected virtual bool HasScrollbar => scrollbar.Enabled;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool DragEnabled { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public String CustomEmptyImageMessage { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public List<BackgroundItem> Items => backgrounds;

        /// <summary>
        /// Thumbnail size scaled by the screen DPI; at a relative DPI of 1 it is 50, so a cell with
        /// itemMargin 5 is 60 pixels wide.
        /// </summary>
        protected readonly int yf = (int)(50f * HighDPIHelper.RelativeDPI);
        protected List<BackgroundItem> backgrounds;
        protected int selectedIndex = 0;
        protected int itemMargin = 5;
        protected bool hasPerformedSelection = false;
        protected int tooltippedIndex = -1;
        /// <summary>
        /// Index of the item armed for dragging by a left press, or -1 when none is.
        /// </summary>
        protected int draggingElement = -1;

        private int contentWidth;
        /// <summary>
        /// Area around the press point; the drag only starts once the mouse leaves it.
        /// </summary>
        protected Rectangle dragingZone = new Rectangle();

        protected HScrollBar scrollbar;
        protected ToolTip tooltip = null;

        public BackgroundSelector()
        {
            // Starts with the shared placeholder so an unfilled control paints the "no image"
            // message.
            backgrounds = new List<BackgroundItem>() { BackgroundItem.Empty };

            InitializeComponents();

            DoubleBuffered = true;
            // ResizeRedraw repaints the whole strip on resize, and Selectable lets the control
            // take focus so ProcessCmdKey receives arrow keys.
            SetStyle(
                ControlStyles.ResizeRedraw |
                ControlStyles.Selectable |
                ControlStyles.OptimizedDoubleBuffer,
                true);
        }

        private void InitializeComponents()
        {
            this.SuspendLayout();

            scrollbar = new HScrollBar();
            scrollbar.ValueChanged += scrollbar_ValueChanged;
            // Height scaled by DPI like yf; PaintMiniatures subtracts it from cell height while
            // the bar is shown.
            scrollbar.Height = (int)(10f * HighDPIHelper.RelativeDPI);
            // Hidden until UpdateScrollbar finds the content wider than the control.
            scrollbar.Visible = scrollbar.Enabled = false;
            scrollbar.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(scrollbar);

            tooltip = new ToolTip();
            tooltip.UseFading = true;

            BackColor = SystemColors.Window;

            this.ResumeLayout(false);
            this.PerformLayout();
        }

        void scrollbar_ValueChanged(object sender, EventArgs e)
        {
            Invalidate();
        }
        
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            UpdateScrollbar();
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            // Places the bar along the bottom inside the 3D border on both sides, so it does not
            // cover the border OnPaint draws.
            scrollbar.Width = ClientRectangle.Width - SystemInformation.Border3DSize.Width * 2;
            scrollbar.Left = SystemInformation.Border3DSize.Width;
            scrollbar.Top = ClientRectangle.Height - SystemInformation.Border3DSize.Height - scrollbar.Height;
        }

        protected virtual void UpdateScrollbar()
        {
            // For example, 5 cells of 60 pixels give a content width of 300; in a 200 pixel wide
            // control the bar appears, and in a 320 pixel one it hides.
            scrollbar.Visible = scrollbar.Enabled = ClientRectangle.Width < contentWidth;

            if (scrollbar.Enabled)
            {
                scrollbar.Minimum = 0;
                scrollbar.Maximum = contentWidth;
                // With Maximum set to the content width and LargeChange to the visible width, the
                // user can drag Value up to Maximum - LargeChange + 1, e.g. 300 - 200 + 1 = 101.
                scrollbar.LargeChange = ClientRectangle.Width;
                scrollbar.SmallChange = 1;
            }
        }

        public void Remove(Predicate<BackgroundItem> predicate)
        {
            hasPerformedSelection = false;
            // ToList copies the matches first, since removing from the list while Where enumerates
            // it would throw.
            foreach (BackgroundItem toRemove in backgrounds.Where(item => predicate(item)).ToList())
            {
                backgrounds.Remove(toRemove);
                // The shared Empty instance is never disposed, because other controls may still
                // use it.
                if (toRemove != BackgroundItem.Empty)
                    toRemove.Dispose();
            }
        }

        public void Clear(bool removeEmpty)
        {
            hasPerformedSelection = false;
            foreach (var backgroundItem in backgrounds)
            {
                if (backgroundItem != BackgroundItem.Empty)
                    backgroundItem.Dispose();
            }
            // With removeEmpty false, only the shared placeholder survives, so the control falls
            // back to its empty-message state.
            if (removeEmpty)
                backgrounds.Clear();
            else
                backgrounds.RemoveAll(x => x != BackgroundItem.Empty);
        }

        protected virtual void UpdateContent()
        {
            // Padding.Horizontal is added to the cell widths; e.g. 4 items at 60 pixels with 2
            // pixels of padding on each side give 244.
            ContentWidth = (yf + itemMargin * 2) * ItemCount + Padding.Horizontal;
        }

        public void SetImages(IEnumerable<BackgroundImageResource> images, bool selectDefault = true, bool addEmptyImageAtEnd = true)
        {
            // Also drops the shared placeholder, since AddImages can append its own empty item.
            Clear(true);
            AddImages(images, selectDefault, addEmptyImageAtEnd);
        }

        protected virtual BackgroundItem CreateBackgroundItem(BackgroundImageResource image)
        {
            // Virtual so subclasses can supply their own item type; the item gets the DPI-scaled
            // thumbnail size.
            return new BackgroundItem(image, yf);
        }

        public void AddImages(IEnumerable<BackgroundImageResource> images, bool selectDefault = true, bool addEmptyImageAtEnd = true)
        {
            if (images == null)
                return;
            // Disabled resources are skipped, so a disabled default image will not be found by the
            // selection step below.
            foreach (var image in images.Where(img => img.Enabled))
                backgrounds.Add(CreateBackgroundItem(image));
            // Removes every empty item, including one left by an earlier call, so with
            // addEmptyImageAtEnd at most one empty item remains, at the end.
            backgrounds.RemoveAll(b => b.IsEmpty == true);

            if (addEmptyImageAtEnd)
                backgrounds.Add(CreateBackgroundItem(BackgroundImageResource.Empty));
            UpdateContent();

            if (selectDefault)
            {
                hasPerformedSelection = false;
                // A default resource is matched by equality in the SelectedBackgroundImage setter;
                // if it was disabled and so not added, the first item gets selected.
                if (images.Any(img => img.IsDefault))
                    SelectedBackgroundImage = images.First(image => image.IsDefault);
                else if (backgrounds.Any(img => img.IsEmpty))
                    SelectedIndex = backgrounds.FindIndex(img => img.IsEmpty);
                else if(backgrounds.Count > 0)
                    SelectedIndex = backgrounds.Count - 1;
            }

            // Runs over every item, so items kept from earlier calls are asked to load again as
            // well.
            foreach (BackgroundItem item in backgrounds)
                item.LoadSmallImage();
            // Runs last, so the rebuilt accessible children see the final list.
            InvalidateAccessibleObject();
        }

        // Adds image at the end of images list.
        public void AddImage(BackgroundImageResource image)
        {
            AddImage(image, ImagePosition.End);
        }

        public void AddImage(BackgroundImageResource image, ImagePosition position)
        {
            // Image is already on the list.
            if (backgrounds.Any(b => b.BackgroundImage == image))
                return;

            BackgroundItem newItemToAdd = CreateBackgroundItem(image);

            switch (position)
            {
                // Image goes at the first position.
                case ImagePosition.Front:
                    backgrounds.Insert(0, newItemToAdd);
                    // Shifting the raw field keeps the same item selected after the insert,
                    // without raising selection events or scrolling.
                    selectedIndex++;
                    break;
                // Image goes at the end of images list.
                case ImagePosition.End:
                // Values outside the enum also fall through to appending.
                default:
                    backgrounds.Add(newItemToAdd);
                    break;
            }
            UpdateContent();

            newItemToAdd.LoadSmallImage();
            Invalidate();
            InvalidateAccessibleObject();
        }

        protected override void Dispose(bool disposing)
        {
            // The base call also disposes the scrollbar, as a child control; the items and tooltip
            // are owned here and disposed separately.
            base.Dispose(disposing);
            if (disposing)
            {
                Clear(true);
                if (tooltip != null)
                    tooltip.Dispose();
            }
        }

        private Rectangle GetItemRectangle(int index)
        {
            // Content coordinates, before scrolling: index 3 with 60 pixel cells gives x 180 and
            // width 60, over the full client height.
            return new Rectangle(index * (itemMargin * 2 + yf), 0, itemMargin * 2 + yf, ClientRectangle.Height);
        }

        private int GetIndexAtLocation(int controlX)
        {
            // Adds the scroll offset to convert client x into content x, then divides by the cell
            // width: x 130 with scroll 50 and 60 pixel cells gives 180 / 60 = 3. Results can be
            // negative or beyond the last item, so callers range-check them.
            return (controlX + AutoScrollPosition) / (itemMargin * 2 + yf);
        }

        protected virtual void ScrollToSelection()
        {
            // Compares the selected cell with the visible window, which starts at the scroll
            // offset: in a 200 pixel view at scroll 0, cell 4 spans 240 to 300, so the position
            // grows by 100 to bring its right edge into view.
            var r = GetItemRectangle(selectedIndex);
            var visual = ClientRectangle;
            visual.X = AutoScrollPosition;
            if (r.Right > visual.Right)
                AutoScrollPosition += (r.Right - visual.Right);
            else if (r.Left < visual.Left)
                AutoScrollPosition -= (visual.Left - r.Left);
        }

        private void OnBeforeSelectedBackgroundChanged()
        {
            BeforeSelectedBackgroundChanged?.Invoke(this, EventArgs.Empty);

        }

        private void OnSelectedBackgroundChanged()
        {
            SelectedBackgroundChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if(e.Button == MouseButtons.None)
            {
                // Tooltips show only while no button is pressed, so they don't get in the way of a
                // drag.
                int newTooltippedIndex = GetIndexAtLocation(e.Location.X);
                if (tooltippedIndex != newTooltippedIndex)
                {

                    // Stored even when out of range, so moving within the same cell or empty area
                    // doesn't re-show or re-hide the tooltip on every move.
                    tooltippedIndex = newTooltippedIndex;
                    if((tooltippedIndex >= 0) && ((tooltippedIndex < ItemCount)))
                    {
                        if (backgrounds[tooltippedIndex].IsEmpty)
                            tooltip.Hide(this);
                        else
                        {
                            string txt = backgrounds[tooltippedIndex].BackgroundImage.Caption;
                            // Non-empty Details is appended after a blank line, behind a
                            // translated "Unavailable because " prefix.
                            if (!string.IsNullOrEmpty(backgrounds[tooltippedIndex].BackgroundImage.Details))
                                txt = string.Format("{0}\r\n\r\n{1}{2}", txt, Translator.Tr("Unavailable because "), backgrounds[tooltippedIndex].BackgroundImage.Details);
                            // Subtracting the scroll offset turns the cell's content x into client
                            // x; the tip sits at the control's bottom edge.
                            tooltip.Show(txt, this, (GetItemRectangle(tooltippedIndex).X - AutoScrollPosition), ClientRectangle.Height);
                        }
                    }
                }
            }
            else if (e.Button == MouseButtons.Left && draggingElement != -1 && !dragingZone.Contains(e.Location))
            {
                // Only an item armed in OnMouseDown reaches here, and only after the pointer has
                // left the drag zone.
                Garmetra.Struct image = backgrounds[draggingElement].BackgroundImage.Image;
                if (image != null)
                {
                    // DoDragDrop blocks until the drop ends; the drag state is then cleared, but
                    // it stays armed if the image is null.
                    DoDragDrop(image, DragDropEffects.Copy);
                    draggingElement = -1;
                    dragingZone = Rectangle.Empty;
                }
            }
            base.OnMouseMove(e);
        }
        
        protected override void OnMouseLeave(EventArgs e)
        {
            tooltip.Hide(this);
            // Resetting lets the tooltip reappear when the pointer comes back over the same cell.
            tooltippedIndex = -1;
            base.OnMouseLeave(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Selection happens on release, and clicks right of the last cell are ignored
                // because their index is not below ItemCount.
                int newIndex = Math.Max(0, GetIndexAtLocation(e.Location.X));
                if (newIndex < ItemCount)
                    SelectedIndex = newIndex;
                // Any left release disarms the pending drag.
                draggingElement = -1;
            }
            base.OnMouseUp(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Taking focus on any press lets the arrow, Home and End keys work right after a
            // click.
            Focus();
            if(e.Button==MouseButtons.Left)
            {
                int newIndex = Math.Max(0, GetIndexAtLocation(e.Location.X));
                // Empty items can never be dragged, and nothing is armed while DragEnabled is
                // false.
                if (newIndex < ItemCount && DragEnabled && !backgrounds[newIndex].IsEmpty)
                {
                    draggingElement = newIndex;
                    // Offsetting by half of SystemInformation.DragSize centers the zone on the
                    // press point, so small movements of the mouse while clicking don't start a
                    // drag.
                    Point center = new Point(e.Location.X - SystemInformation.DragSize.Width / 2, e.Location.Y - SystemInformation.DragSize.Height / 2);
                    dragingZone = new Rectangle(center, System.Windows.Forms.SystemInformation.DragSize);
                }
            }
            base.OnMouseDown(e);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Left:
                    if (SelectedIndex > 0)
                        SelectedIndex -= 1;
                    // Returning true consumes the key even at the first or last item, so focus
                    // does not move on.
                    return true;
                case Keys.Right:
                    if (SelectedIndex < ItemCount - 1)
                        SelectedIndex += 1;
                    return true;
                case Keys.Home:
                    SelectedIndex = 0;
                    return true;
                case Keys.End:
                    SelectedIndex = ItemCount - 1;
                    return true;
                default:
                    return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        private void PaintEmptyBackgroundInfo(PaintEventArgs e)
        {
            String msg = Translator.Tr("There is no image available. Execute an image acquisition filter first.");
            // Inside the designers a shorter message is shown, without the hint to run an
            // acquisition filter.
            if (BravaRexDesignersHelpers.IsPartOfBravaRexDesigners())
                msg = Translator.Tr("There is no image available.");
            
            TextRenderer.DrawText(
                e.Graphics,
                String.IsNullOrEmpty(CustomEmptyImageMessage) ? msg : CustomEmptyImageMessage,
                Font,
                ClientRectangle,
                                  SystemColors.ControlText,
                                  Color.Transparent,
                                  TextFormatFlags.HorizontalCenter |
                                  TextFormatFlags.VerticalCenter |
                                  TextFormatFlags.WordBreak |
                                  TextFormatFlags.PreserveGraphicsClipping);
        }

        private void PaintMiniatures(PaintEventArgs e)
        {
            var oldTransform = e.Graphics.Transform;
            var oldClip = e.Graphics.ClipBounds;

            // Shifting the drawing origin left by the scroll offset lets items paint at their
            // content positions.
            e.Graphics.TranslateTransform(-AutoScrollPosition, 0);
            // The clip is shifted right by the same offset, because SetClip takes the rectangle in
            // the translated coordinates; this keeps the clip on the area to repaint.
            e.Graphics.SetClip(new Rectangle(e.ClipRectangle.Left + AutoScrollPosition, e.ClipRectangle.Top, e.ClipRectangle.Width, e.ClipRectangle.Height));

            // Cell height leaves out the scrollbar while it is shown, so thumbnails are not drawn
            // under it.
            Rectangle itemRect = new Rectangle(Padding.Left, Padding.Top, yf + itemMargin * 2, ClientRectangle.Height - (HasScrollbar ? scrollbar.Height : 0));
            for (int i = 0; i < backgrounds.Count; ++i)
            {
                itemRect.X = itemRect.Width * i;
                // Cells outside the clip are skipped, so a scroll or hover repaint draws only the
                // cells it touches.
                if (e.Graphics.ClipBounds.IntersectsWith(itemRect))
                    backgrounds[i].Paint(e, itemRect, selectedIndex == i);
            }

            // Restoring the transform and clip lets OnPaint draw the border in plain client
            // coordinates.
            e.Graphics.Transform = oldTransform;
            e.Graphics.SetClip(oldClip);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.Clear(BackColor);

            // Shows the message when the list is empty or holds only the shared placeholder; a
            // list holding just a freshly created empty item still goes through PaintMiniatures.
            if ((backgrounds.Count == 1 && backgrounds[0] == BackgroundItem.Empty) || backgrounds.Count==0)
                PaintEmptyBackgroundInfo(e);
            else
                PaintMiniatures(e);

            // With visual styles, a flat border is drawn inset by the pen width so its right and
            // bottom edges stay inside the client area; otherwise a sunken 3D border is drawn.
            if (Application.RenderWithVisualStyles)
            {
                e.Graphics.DrawRectangle(
                    SystemPens.ActiveBorder, 
                    new Rectangle(0, 0, ClientRectangle.Width - (int)SystemPens.ActiveBorder.Width,
                    ClientRectangle.Height - (int)SystemPens.ActiveBorder.Width));
            }
            else
            {
                ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle, Border3DStyle.Sunken);
            }
        }
    }
}
