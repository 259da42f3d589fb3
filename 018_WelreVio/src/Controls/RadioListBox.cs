/*
 * Owner-drawn WinForms list that shows tagged items grouped under optional category headers and
 * keeps one item selected in the manner of radio buttons. AddItem places each item into a
 * CategoryItem found or created by name. SuspendItemsUpdate and ResumeItemsUpdate bracket changes,
 * and the outermost resume prunes and sorts categories, recomputes the preferred size, lays out
 * and repaints. OnLayout stacks the entries' Bounds vertically in unscrolled content coordinates
 * and then sizes the vertical scrollbar. Painting, hit testing and tooltips shift by the scrollbar
 * value to map between content and client coordinates. Selection lives both in each RadioItem's
 * Selected flag and in selectedItem, and a RadioItem turning selected routes through SelectedItem,
 * which unchecks the others and raises SelectionChanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace WelreVio.Controls
{
    /// <summary>
    /// Very simple listbox allowing only one selected item (like radio buttons), and categories.
    /// </summary>
    internal class RadioListBox : Control
    {
        /// <summary>
        /// Supplies context-menu entries for the tag of a right-clicked content item; OnMouseDown
        /// puts whatever it returns into a new ContextMenuStrip and shows the menu only when at
        /// least one entry came back.
        /// </summary>
        internal delegate IEnumerable<ToolStripItem> GetContextMenuItemsHandler(object tag);

        /// <summary>
        /// Raised once per content item while the preferred size is computed; a handler writes the
        /// pixel width it needs into Width, and the widest value becomes the preferred width.
        /// </summary>
        internal class ListItemWidthEventArgs : EventArgs
        {
            public object Tag { get; internal set; }
            public int Width { get; set; }
        }

        internal class ListItemEventArgs : EventArgs
        {
            public object Tag { get; internal set; }
            public bool Enabled { get; internal set; }
        }

        /// <summary>
        /// A handler fills Hint for the hovered item's tag; a null or empty Hint hides the tooltip.
        /// </summary>
        internal class ListItemTooltipEventArgs : EventArgs
        {
            public object Tag { get; internal set; }
            public string Hint { get; set; }
        }

        /// <summary>
        /// One instance is reused for every entry painted in a pass. Setting Handled in a PaintItem
        /// handler suppresses the built-in drawing for that entry only, because OnPaint resets it
        /// to false before each entry.
        /// </summary>
        internal class PaintItemEventArgs : EventArgs
        {
            public Graphics Graphics { get; internal set; }
            public object Tag { get; internal set; }
            public bool Handled { get; set; }
            public Rectangle Bounds { get; internal set; }

            public bool Enabled { get; internal set; }
            public bool Hot { get; internal set; }
            public PaintItemEventArgs()
            {
                Handled = false;
            }
        }

        internal class PaintRadioItemEventArgs : PaintItemEventArgs
        {
            public bool Selected { get; internal set; }
        }

        /// <summary>
        /// Header row for a group of content items. A category whose name is null or empty yields
        /// no header row, but its contents are still listed, so unnamed items appear without a
        /// heading.
        /// </summary>
        protected class CategoryItem : IListItem
        {
            public string Name { get; set; }
            public Rectangle Bounds { get; set; }

            /// <summary>
            /// Horizontal offset of the header text inside its bounds; it stays 0 unless a derived
            /// class sets it.
            /// </summary>
            protected int TextPadding
            {
                get;
                set;
            }

            public bool IsVisible
            {
                get
                {
                    return !string.IsNullOrEmpty(Name);
                }
            }
            public List<IContentItem> Contents { get; private set; }

            public bool Enabled
            {
                get
                {
                    // A header counts as enabled when at least one of its items is enabled; an
                    // empty category reports false.
                    return Contents.Any(item => item.Enabled);
                }
                set
                {
                    // Disabling category is not supported at this moment
                }
            }

            public CategoryItem(string name)
            {
                Name = name;
                Contents = new List<IContentItem>();
            }

            /// <summary>
            /// Returns false without drawing when the header lies outside the clip region or has no
            /// bounds yet. Otherwise it draws a 2-pixel line along the bottom edge, fading from the
            /// highlight color at the left to transparent at the right, and then the name in bold.
            /// </summary>
            public virtual bool Draw(Graphics g, Font font, Color foreColor, bool isHot)
            {
                if (!g.ClipBounds.IntersectsWith(Bounds) || Bounds.IsEmpty)
                {
                    return false;
                }

                using (var highlightBrush = new LinearGradientBrush(this.Bounds, SystemColors.Highlight, Color.Transparent, LinearGradientMode.Horizontal))
                using (var highlightPen = new Pen(highlightBrush, 2))
                {
                    g.DrawLine(highlightPen, Bounds.Left, Bounds.Bottom, Bounds.Right, Bounds.Bottom);
                }

                using (var cFont = new Font(font, FontStyle.Bold))
                {
                    var rect = Bounds;
                    rect.X += TextPadding;
                    rect.Width -= TextPadding;
                    TextRenderer.DrawText(g, Name, cFont, rect, foreColor, Color.Transparent, TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform);
                }
                return true;
            }

            public override string ToString()
            {
                return Name;
            }

            public virtual AccessibleObject CreateAccessbleObject(Control ownerControl)
            {
                return new RadioListBoxListItemAccessibleObject(ownerControl as RadioListBox, this);
            }
        }

        /// <summary>
        /// Built-in content item that draws a radio glyph followed by the text for its Tag.
        /// SelectedChanged fires only when Selected actually flips, and the handler attached in
        /// OnItemAdded uses it to route selection into the owner.
        /// </summary>
        private class RadioItem : IContentItem
        {
            public event Func<object, string> FormatNeeded;
            public event EventHandler SelectedChanged;

            /// <summary>
            /// Pixel gap placed before the radio glyph and again between the glyph and the text.
            /// </summary>
            public const int RadioMargin = 3;
            private bool selected = false;

            public string Category { get; set; }
            public object Tag { get; set; }
            public bool Enabled { get; set; }
            public Rectangle Bounds { get; set; }
            public Control Parent { get; private set; }
            /// <summary>
            /// Marked items draw their text in red; MarkItem sets the flag and ClearMarks resets
            /// it.
            /// </summary>
            public bool Marked { get; set; }


            public bool Selected
            {
                get
                {
                    return selected;
                }
                set
                {
                    if (selected != value)
                    {
                        selected = value;
                        if (SelectedChanged != null)
                        {
                            SelectedChanged(this, EventArgs.Empty);
                        }
                    }
                }
            }


            public RadioItem(Control parent)
            {
                Parent = parent;
            }

            /// <summary>
            /// Text comes from the FormatNeeded handler when one is subscribed, and with several
            /// handlers the last one's return value is used. Otherwise it comes from
            /// Tag.ToString(), and it is empty for a null Tag. Assignments are ignored.
            /// </summary>
            public string Name
            {
                get
                {
                    if (FormatNeeded == null)
                    {
                        if (Tag == null)
                        {
                            return string.Empty;
                        }
                        else
                        {
                            return Tag.ToString();
                        }
                    }
                    else
                    {
                        return FormatNeeded(Tag);
                    }
                }
                set
                {
                    // Setting not supported, yet
                }
            }

            public bool Draw(Graphics g, Font font, Color foreColor, bool isHot)
            {
                if (!g.ClipBounds.IntersectsWith(Bounds))
                {
                    return false;
                }
                // The glyph is centered vertically in the row and nudged down 1 pixel, and the
                // text starts after margin, glyph and margin. Example: Bounds.Left 6 and glyph
                // width 13 put the glyph at x 9 and the text rectangle at x 25, 19 pixels narrower
                // than the row.
                var size = RadioButtonRenderer.GetGlyphSize(g, RadioButtonState.UncheckedNormal);
                Point radioPos = new Point(Bounds.Left + RadioMargin, Bounds.Top + Bounds.Height / 2 - size.Height / 2 + 1);
                Rectangle textPos = new Rectangle(Bounds.Left + size.Width + RadioMargin * 2, Bounds.Top, Bounds.Width - size.Width - RadioMargin * 2, Bounds.Height);

                RadioButtonRenderer.DrawRadioButton(g, radioPos, Selected ? RadioButtonState.CheckedNormal : RadioButtonState.UncheckedNormal);
                // The hot item is drawn underlined; either way, Marked overrides the text color
                // with red.
                if (isHot)
                {
                    using (var fontHot = new Font(font, FontStyle.Underline))
                    {
                        TextRenderer.DrawText(g, Name, fontHot, textPos, Marked ? Color.Red : foreColor, Color.Transparent, TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform);
                    }
                }
                else
                {
                    TextRenderer.DrawText(g, Name, font, textPos, Marked ? Color.Red : foreColor, Color.Transparent, TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform);
                }
                return true;

            }

            /// <summary>
            /// A click only ever selects: clicking an item that is already selected changes nothing
            /// and raises no SelectedChanged.
            /// </summary>
            public void OnMouseDown(MouseEventArgs e)
            {
                Selected = true;
            }


            /// <summary>
            /// Produces "Category.Name", so a null category gives text with a leading dot.
            /// </summary>
            public override string ToString()
            {
                return string.Format("{0}.{1}", Category, Name);
            }

            public AccessibleObject CreateAccessbleObject(Control ownerControl)
            {
                return new RadioListBoxItemAccessibleObject(ownerControl as RadioListBox, this);
            }
        }

        /// <summary>
        /// Accessible wrapper for one entry; its bounds are the entry's layout rectangle converted
        /// to screen coordinates through the owner, and its name is read from and written to the
        /// item.
        /// </summary>
        protected class RadioListBoxListItemAccessibleObject : ControlAccessibleObject
        {
            private RadioListBox RadioListBox
            {
                get
                {
                    return this.Owner as RadioListBox;
                }
            }


            protected IListItem Item
            {
                get;
                private set;
            }

            public override Rectangle Bounds
            {
                get
                {
                    return Owner.RectangleToScreen(Item.Bounds);
                }
            }

            public override string Name
            {
                get
                {
                    return Item.Name;
                }
                set
                {
                    // A category header takes the new name, while a RadioItem ignores it because
                    // its Name setter is empty.
                    Item.Name = value;
                }
            }

            public RadioListBoxListItemAccessibleObject(RadioListBox owner, IListItem item)
                : base(owner)
            {
                Item = item;
            }
        }


        /// <summary>
        /// Adds selection state for radio items: Selected while the item is checked, None
        /// otherwise.
        /// </summary>
        private class RadioListBoxItemAccessibleObject : RadioListBoxListItemAccessibleObject
        {
            public override AccessibleStates State
            {
                get
                {
                    if (RadioItem.Selected)
                        return AccessibleStates.Selected;
                    else
                        return AccessibleStates.None;
                }
            }

            private RadioItem RadioItem
            {
                get { return Item as RadioItem; }
            }

            public RadioListBoxItemAccessibleObject(RadioListBox owner, RadioItem item)
                : base(owner, item)
            {

            }
        }

        /// <summary>
        /// Root accessible object whose children are one object per entry from Items, headers
        /// included, captured when this object is constructed.
        /// </summary>
        protected class RadioListBoxAccessibleObject : ControlAccessibleObject
        {
            List<AccessibleObject> childObjects;

            public override int GetChildCount()
            {
                return childObjects.Count;
            }
            public override AccessibleObject GetChild(int index)
            {
                // An index at or beyond the count throws IndexOutOfRangeException; a negative
                // index reaches the list indexer, which throws ArgumentOutOfRangeException.
                if (childObjects.Count > index)
                    return childObjects[index];
                throw new IndexOutOfRangeException();
            }
            private RadioListBox RadioListBox
            {
                get
                {
                    return this.Owner as RadioListBox;
                }
            }
            public RadioListBoxAccessibleObject(RadioListBox owner)
                : base(owner)
            {
                childObjects = owner.Items.Select(item => item.CreateAccessbleObject(owner)).ToList();
            }
        }

        /// <summary>
        /// Item that is some content of list (poor abstraction)
        /// </summary>
        internal interface IContentItem : IListItem, IInteractiveItem
        {
            /// <summary>
            /// Content items are what categories hold. Category is the name looked up by
            /// GetCategory, and Tag is the caller's object that selection, removal, marking and the
            /// event args use, compared with == and therefore by reference.
            /// </summary>
            event Func<object, string> FormatNeeded;
            string Category { get; set; }
            object Tag { get; set; }
            Control Parent { get; }
        }

        /// <summary>
        /// Entries that react to left clicks; OnMouseDown calls OnMouseDown only on enabled ones,
        /// and then raises ItemClicked.
        /// </summary>
        internal interface IInteractiveItem
        {
            void OnMouseDown(MouseEventArgs e);

            bool Enabled { get; set; }
        }

        /// <summary>
        /// Common shape of every row. OnLayout assigns Bounds in unscrolled content coordinates,
        /// and Draw returns whether it actually painted.
        /// </summary>
        internal interface IListItem
        {
            Rectangle Bounds { get; set; }
            bool Draw(Graphics g, Font font, Color foreColor, bool isHot);

            string Name { get; set; }

            AccessibleObject CreateAccessbleObject(Control ownerControl);
        }

        /// <summary>
        /// Entry under the mouse while HotItems is on; it is null after the mouse leaves or while
        /// it is over a header.
        /// </summary>
        protected IContentItem HotItem
        {
            get
            {
                return this.hotItem;
            }
        }

        /// <summary>
        /// Total pixel height of the laid-out entries plus bottom padding and border, recomputed by
        /// UpdateScrollbar; 0 when the list is empty.
        /// </summary>
        int contentHeight = 0;
        private bool readOnly = false;
        List<CategoryItem> categories = new List<CategoryItem>();
        protected VScrollBar scrollbar = new VScrollBar();
        private Border3DStyle border = Border3DStyle.Flat;
        /// <summary>
        /// Nesting depth of SuspendItemsUpdate calls; the refresh runs only when ResumeItemsUpdate
        /// brings it back to zero.
        /// </summary>
        private int itemsUpdateCounter = 0;
        private IContentItem hotItem;
        private Size preferredSize;
        private bool sortCategories = true;
        private bool sortItemsInCategories = true;
        /// <summary>
        /// Last selection recorded by SelectedItem or the SelectedObject setter; RemoveItem and
        /// Clear leave it untouched, which is why MoveSelection checks membership before stepping
        /// from it.
        /// </summary>
        private RadioItem selectedItem = null;
        /// <summary>
        /// A null comparer in either field means the default ordering in UpdateCategories.
        /// </summary>
        private IComparer<string> categoriesCustomSorter;
        private IComparer<object> itemsCustomSorter;

        internal event EventHandler SelectionChanged;
        /// <summary>
        /// Raised only for RadioItem entries and before default drawing; see
        /// PaintItemEventArgs.Handled.
        /// </summary>
        internal event EventHandler<PaintRadioItemEventArgs> PaintItem;
        internal event GetContextMenuItemsHandler GetContextMenuItems;
        internal event EventHandler<ListItemEventArgs> ItemClicked;
    
        internal event EventHandler<ListItemWidthEventArgs> ItemWidthNeeded;
        internal event EventHandler<ListItemTooltipEventArgs> ItemToolTipRequested;

        /// <summary>
        /// Set by CalculatePreferedSize on the outermost ResumeItemsUpdate: the widest entry by the
        /// number of rows times the row height.
        /// </summary>
        internal Size PreferredSize
        {
            get
            {
                return preferredSize;
            }
            private set
            {
                this.preferredSize = value;
            }
        }

        /// <summary>
        /// While true, mouse clicks of either button are ignored once focus is taken, and OnPaint
        /// covers the list with a half-transparent wash of BackColor.
        /// </summary>
        internal bool Readonly
        {
            get
            {
                return this.readOnly;
            }
            set
            {
                this.readOnly = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// A change re-sorts the categories right away through UpdateCategories; assigning the
        /// current value does nothing.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        public bool SortCategories
        {
            get
            {
                return sortCategories;
            }
            set
            {
                if (sortCategories != value)
                {
                    sortCategories = value;
                    UpdateCategories();
                }

            }
        }

        [System.ComponentModel.DefaultValue(true)]
        public bool SortItemsInCategories
        {
            get
            {
                return this.sortItemsInCategories;
            }
            set
            {
                if (sortItemsInCategories != value)
                {
                    sortItemsInCategories = value;
                    UpdateCategories();
                }
            }
        }

        /// <summary>
        /// Comparer for category names, write-only from outside because the getter is private.
        /// Every assignment re-sorts, and null falls back to string.Compare.
        /// </summary>
        public IComparer<string> CategoriesCustomSorter
        {
            private get
            {
                return this.categoriesCustomSorter;
            }
            set
            {
                this.categoriesCustomSorter = value;
                UpdateCategories();
            }
        }

        /// <summary>
        /// Compares the items' Tags, not their display names; every assignment re-sorts, and null
        /// falls back to comparing Name.
        /// </summary>
        public IComparer<object> ItemsCustomSorter
        {
            private get
            {
                return this.itemsCustomSorter;
            }
            set
            {
                this.itemsCustomSorter = value;
                UpdateCategories();
            }
        }
        /// <summary>
        /// Reads the Tag of the first checked radio item, or null when none is checked.
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal object SelectedObject
        {
            get
            {

                var item = this.ContentItems.OfType<RadioItem>().FirstOrDefault(_item => _item.Selected);
                return item != null ? item.Tag : null;
            }
            set
            {
                if (this.SelectedObject != value)
                {
                    // Checking the matching item fires its SelectedChanged, and the handler from
                    // OnItemAdded sets SelectedItem, which unchecks the rest and raises
                    // SelectionChanged. This loop then goes on unchecking later items, so
                    // SelectionChanged can be raised twice for one assignment. A null value
                    // unchecks everything.
                    foreach (var item in this.ContentItems.OfType<RadioItem>())
                    {
                        item.Selected = item.Tag == value;
                    }
                    // Re-read after the loop so that the field agrees with the flags, including
                    // null when no tag matched.
                    this.selectedItem = this.ContentItems.OfType<RadioItem>().FirstOrDefault(_item => _item.Selected);
                    OnSelectionChanged();
                }
            }
        }

        /// <summary>
        /// Assigning an item checks it and unchecks all others before SelectionChanged is raised;
        /// assigning the current item is a no-op.
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        private RadioItem SelectedItem
        {
            get
            {
                return this.selectedItem;
            }
            set
            {
                if (this.selectedItem != value)
                {
                    this.selectedItem = value;
                    foreach (var item in this.ContentItems.OfType<RadioItem>())
                    {
                        item.Selected = item == value;
                    }
                    OnSelectionChanged();
                    return;
                }
            }
        }

        [System.ComponentModel.Browsable(false), System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal IEnumerable<object> ItemTags
        {
            get
            {
                // Tags in display order, category by category, headers excluded.
                return ContentItems.Select(item => item.Tag);
            }
        }



        /// <summary>
        /// Display order used by layout, painting, hit testing and accessibility: each named
        /// category's header followed by its items.
        /// </summary>
        internal IEnumerable<IListItem> Items
        {
            get
            {
                foreach (var category in categories)
                {
                    if (category.IsVisible)
                    {
                        yield return category;
                    }
                    foreach (var content in category.Contents)
                    {
                        yield return content;
                    }
                }
            }
        }

        /// <summary>
        /// Content items in display order without headers.
        /// </summary>
        internal IEnumerable<IContentItem> ContentItems
        {
            get
            {
                foreach (var category in categories)
                {
                    foreach (var content in category.Contents)
                    {
                        yield return content;
                    }
                }
            }
        }

        /// <summary>
        /// When true, the entry under the mouse is tracked and drawn hot (underlined for radio
        /// items).
        /// </summary>
        [System.ComponentModel.Browsable(true), System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        internal bool HotItems { get; set; }

        public new Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                base.Font = value;
            }
        }

        /// <summary>
        /// Any style other than Flat adds the system 3D border width to the layout insets and draws
        /// the border after the items.
        /// </summary>
        [System.ComponentModel.Browsable(true), System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Border3DStyle Border
        {
            get
            {
                return border;
            }
            set
            {
                if (border != value)
                {
                    border = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Enumerates all categories on each call.
        /// </summary>
        public int ItemCount
        {
            get
            {
                return this.ContentItems.Count();
            }
        }


        public RadioListBox()
        {
            // User painting with double buffering; Selectable lets the control take focus on click
            // so ProcessCmdKey receives navigation keys.
            SetStyle(ControlStyles.UserPaint | ControlStyles.Selectable | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            SuspendLayout();
            BackColor = SystemColors.Window;

            // The scrollbar is anchored to the right and stays hidden until UpdateScrollbar finds
            // the content taller than the client area.
            scrollbar.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            scrollbar.Parent = this;
            Controls.Add(scrollbar);
            scrollbar.Visible = false;
            scrollbar.ValueChanged += new EventHandler(scrollbar_ValueChanged);
            ResumeLayout();

            // Zero delays make hints appear at once; OnMouseMove and OnMouseLeave show and hide
            // the tooltip by hand.
            tooltip = new ToolTip();
            tooltip.AutoPopDelay = 0;
            tooltip.AutomaticDelay = 0;
            tooltip.ReshowDelay = 0;
        }

        /// <summary>
        /// Returns null when nobody listens or when the hovered entry is a header or nothing;
        /// otherwise returns whatever Hint the handler left.
        /// </summary>
        private string OnToolTipRequested(IListItem item)
        {
            if (ItemToolTipRequested != null)
            {
                // at this moment, only radio items are supported
                if (item is IContentItem)
                {
                    ListItemTooltipEventArgs args = new ListItemTooltipEventArgs();
                    args.Tag = (item as IContentItem).Tag;
                    ItemToolTipRequested(this, args);
                    return args.Hint;
                }
            }
            return null;
        }

        /// <summary>
        /// Repaints first, so the radio glyphs reflect the new state, and then notifies listeners.
        /// </summary>
        private void OnSelectionChanged()
        {
            Invalidate();
            if (SelectionChanged != null)
            {
                SelectionChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Area used for layout width, visibility tests, the read-only wash, the border and
        /// scrollbar sizing.
        /// </summary>
        protected virtual Rectangle GetClientRectangle()
        {
            return ClientRectangle;
        }

        protected virtual CategoryItem CreateCategoryItem(string name)
        {
            return new CategoryItem(name);
        }

        /// <summary>
        /// Null and empty names count as the same unnamed category. When nothing matches, a new
        /// CategoryItem is returned without being registered; AddItem adds it to the list.
        /// </summary>
        protected CategoryItem GetCategory(string name)
        {
            return categories.FirstOrDefault(c => c.Name == name || (string.IsNullOrEmpty(c.Name) && string.IsNullOrEmpty(name))) ?? CreateCategoryItem(name);
        }

        internal void SuspendItemsUpdate()
        {
            itemsUpdateCounter++;
        }

        /// <summary>
        /// Extra resumes clamp the counter at zero and still refresh. The refresh sorts before
        /// measuring, and it measures before laying out.
        /// </summary>
        internal void ResumeItemsUpdate()
        {
            itemsUpdateCounter--;
            if (itemsUpdateCounter <= 0)
            {
                itemsUpdateCounter = 0;
                UpdateCategories();

                CalculatePreferedSize();
                PerformLayout();
                Invalidate();
            }
        }

        private void CalculatePreferedSize()
        {
            int ideasMaxSize = 0;

            // The same args object is reused, so a handler that leaves Width unset reports the
            // previous item's width again.
            ListItemWidthEventArgs args = new ListItemWidthEventArgs();
            foreach (var item in Items)
            {
                if ((ItemWidthNeeded != null) && (item is IContentItem))
                {
                    args.Tag = (item as IContentItem).Tag;
                    ItemWidthNeeded(this, args);
                    if (args.Width > ideasMaxSize)
                    {
                        ideasMaxSize = args.Width;
                    }
                }
                else
                {

                    // Headers, and content items when no width handler is attached, are measured
                    // from their text in the control font.
                    Size size = TextRenderer.MeasureText(item.Name, Font, Size.Empty, TextFormatFlags.NoPrefix);
                    if (size.Width > ideasMaxSize)
                    {
                        ideasMaxSize = size.Width;
                    }
                }
            }
            // The height counts rows only; the 3-pixel category gaps, padding and border added by
            // OnLayout are not included.
            PreferredSize = new Size(ideasMaxSize, Items.Count() * GetItemHeight());
        }

        private void UpdateCategories()
        {
            // Categories left without items are dropped, so a header disappears once its last item
            // is removed.
            this.categories.RemoveAll(category =>
                category.Contents.Count == 0);

            if ((SortCategories) && (categories.Count > 1))
            {
                if (CategoriesCustomSorter != null)
                {
                    categories.Sort((c1, c2) => CategoriesCustomSorter.Compare(c1.Name, c2.Name));
                }
                else
                {
                    // string.Compare orders a null name before any other name.
                    categories.Sort((c1, c2) => string.Compare(c1.Name, c2.Name));
                }
            }
            if (SortItemsInCategories)
            {
                foreach (var category in categories)
                {
                    if (category.Contents.Count > 1)
                    {
                        if (ItemsCustomSorter != null)
                        {
                            category.Contents.Sort((i1, i2) => ItemsCustomSorter.Compare(i1.Tag, i2.Tag));
                        }
                        else
                        {
                            // List.Sort is not stable, so items whose names compare equal may not
                            // keep their insertion order.
                            category.Contents.Sort((i1, i2) => (i1 == null ? string.Empty : i1.Name).CompareTo(i2 == null ? string.Empty : i2.Name));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The refresh on resume sorts the new item into place and lays it out before OnItemAdded
        /// runs.
        /// </summary>
        protected void AddItem(IContentItem item)
        {
            SuspendItemsUpdate();
            var category = GetCategory(item.Category);
            category.Contents.Add(item);
            if (!categories.Contains(category))
            {
                categories.Add(category);
            }
            ResumeItemsUpdate();

            OnItemAdded(item);
        }

        internal virtual void AddItem(object tag, string category, bool enabled, Func<object, string> formatHandler)
        {
            var radio = new RadioItem(this) { Tag = tag, Category = category, Enabled = enabled };
            // Adding a null handler leaves FormatNeeded empty, so the name falls back to
            // Tag.ToString().
            radio.FormatNeeded += formatHandler;
            AddItem(radio);
        }

        /// <summary>
        /// Only RadioItems get the handler. It forwards a change to checked into SelectedItem and
        /// ignores unchecking, which SelectedItem itself causes on the other items.
        /// </summary>
        protected virtual void OnItemAdded(IContentItem item)
        {
            if (item is RadioItem)
            {
                (item as RadioItem).SelectedChanged += (s, e) =>
                    {
                        if ((s is RadioItem) && ((s as RadioItem).Selected))
                        {
                            SelectedItem = s as RadioItem;
                        }
                    };
            }
        }

        internal void RemoveItem(object tag)
        {
            SuspendItemsUpdate();
            foreach (var category in categories)
            {
                // Removes every item whose Tag is the same reference, across all categories.
                category.Contents.RemoveAll(item => item.Tag == tag);
            }
            ResumeItemsUpdate();
        }

        /// <summary>
        /// Drops all categories and items; selectedItem is not reset here.
        /// </summary>
        internal void Clear()
        {
            SuspendItemsUpdate();
            categories.Clear();
            ResumeItemsUpdate();
        }

        /// <summary>
        /// Marks every radio item whose Tag is the same reference, then repaints.
        /// </summary>
        internal void MarkItem(object tag)
        {
            foreach (var item in ContentItems.OfType<RadioItem>()
                .Where(_item => _item.Tag == tag))
            {
                item.Marked = true;
            }
            Invalidate();
        }

        internal void ClearMarks()
        {
            foreach (var item in ContentItems.OfType<RadioItem>())
            {
                item.Marked = false;
            }
            Invalidate();
        }

        /// <summary>
        /// Arrow keys move by one enabled radio item and page keys by a page's worth of rows,
        /// skipping disabled items. Home and End jump straight to the first or last enabled item,
        /// leaving moveBy at 0 so the stepping block is skipped. Afterwards the view scrolls to
        /// keep the selection visible.
        /// </summary>
        internal void MoveSelection(Keys keydata)
        {
            int moveBy = 0;
            switch (keydata)
            {
                case Keys.Up:
                    {
                        moveBy = -1;
                        break;
                    }
                case Keys.PageUp:
                    {
                        moveBy = -scrollbar.LargeChange;
                        break;
                    }
                case Keys.Down:
                    {
                        moveBy = 1;
                        break;
                    }
                case Keys.PageDown:
                    {
                        moveBy = scrollbar.LargeChange;
                        break;
                    }
                case Keys.Home:
                    {
                        moveBy = 0;
                        SelectedItem = ContentItems.OfType<RadioItem>().FirstOrDefault(item => item.Enabled);
                        break;
                    }
                case Keys.End:
                    {
                        SelectedItem = ContentItems.OfType<RadioItem>().LastOrDefault(item => item.Enabled);
                        break;
                    }
            }

            if (moveBy != 0)
            {
                // With no usable selection, an upward key picks the last enabled item and a
                // downward key picks the first.
                if (SelectedItem == null || !ContentItems.Contains(SelectedItem))
                {
                    SelectedItem = moveBy < 0 ? ContentItems.OfType<RadioItem>().LastOrDefault(item => item.Enabled) : ContentItems.OfType<RadioItem>().FirstOrDefault(item => item.Enabled);
                }
                else
                {
                    List<IContentItem> contents = ContentItems.ToList();
                    int position = contents.IndexOf(SelectedItem);
                    int movedBy = 0;
                    // Example for steps: a LargeChange of 200 with a row height of 18 gives 200 /
                    // 18 = 11 steps; an arrow key gives 1.
                    int index = position;
                    // A page key holds a pixel amount, so it is turned into a count of rows.
                    int steps = Math.Sign(moveBy) * Math.Max(1, Math.Abs(moveBy) / GetItemHeight());
                    // Steps one entry at a time, skipping disabled items, until |steps| enabled
                    // items have been passed or the list ends; at either end the last enabled item
                    // reached stays selected.
                    while (true)
                    {
                        index += Math.Sign(moveBy);
                        // Example: in [A, B disabled, C] with A selected, Down skips B and stops
                        // at C; Down again from C runs past the end and keeps C.
                        if ((index < 0) || (index >= ContentItems.Count()))
                        {
                            SelectedItem = contents[position] as RadioItem;
                            break;
                        }
                        // Non-radio content items are passed over without counting as a step.
                        if (contents[index] is RadioItem)
                        {
                            if (contents[index].Enabled)
                            {
                                position = index;
                                movedBy += Math.Sign(moveBy);
                                if (movedBy == steps)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    SelectedItem = contents[position] as RadioItem;
                }
            }

            // Only an existing selection is brought into view; without one, the keys scroll the
            // view directly instead.
            if (scrollbar.Visible)
            {
                if (SelectedItem != null)
                {
                    // The target position is the entry's index among all entries, headers
                    // included, times the row height; ScrollbarValue clamps it.
                    var selectedPos = Items.ToList().IndexOf(SelectedItem) * GetItemHeight();
                    if (selectedPos < scrollbar.Value)
                    {
                        ScrollbarValue = selectedPos;
                    }
                    else if (selectedPos > scrollbar.Value + scrollbar.LargeChange)
                    {
                        ScrollbarValue = selectedPos;
                    }
                    return;

                }
                else
                {
                    // Arrow keys become one row of pixels here, while page amounts are already in
                    // pixels.
                    if (moveBy == -1 || moveBy == 1)
                    {
                        moveBy = moveBy * GetItemHeight();
                    }
                    ScrollbarValue = scrollbar.Value + moveBy;
                }
            }
        }

        /// <summary>
        /// The tooltip is created by this control, so it is disposed along with it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                tooltip.Dispose();
            }
        }

        /// <summary>
        /// Derived classes may return a richer args object; the default type is what OnPaintItem
        /// fills in for radio items.
        /// </summary>
        protected virtual PaintItemEventArgs GetPaintItemArgs(Graphics graphics)
        {
            return new PaintRadioItemEventArgs()
            {
                Graphics = graphics
            };
        }

        /// <summary>
        /// Fills the shared args with the item's tag, bounds and states before raising PaintItem;
        /// headers are not offered to handlers.
        /// </summary>
        protected virtual void OnPaintItem(PaintItemEventArgs args, IListItem item)
        {
            if (PaintItem != null && item is RadioItem)
            {
                PaintRadioItemEventArgs rargs = args as PaintRadioItemEventArgs;
                rargs.Tag = (item as RadioItem).Tag;
                rargs.Bounds = item.Bounds;
                rargs.Selected = (item as RadioItem).Selected;
                rargs.Enabled = (item as RadioItem).Enabled;
                rargs.Hot = (HotItems && (item == hotItem));
                PaintItem(this, rargs);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            PaintItemEventArgs args = GetPaintItemArgs(e.Graphics);

            if (scrollbar.Enabled)
            {
                // Shifts drawing up by the scroll offset so that items can be drawn at their
                // content-coordinate bounds.
                e.Graphics.TranslateTransform(0, -scrollbar.Value);
            }

            foreach (var item in Items)
            {
                var clientRect = GetClientRectangle();
                // The visible area is moved into content coordinates to match item bounds.
                // Example: at scroll value 40, a client rectangle from y 0 to 200 tests against
                // content y 40 to 240.
                clientRect.Offset(0, scrollbar.Enabled ? scrollbar.Value : 0);
                if (item.Bounds.IntersectsWith(clientRect))
                {
                    args.Handled = false;
                    OnPaintItem(args, item);
                    if (!args.Handled)
                    {
                        item.Draw(e.Graphics, Font, ForeColor, HotItems && (item == hotItem));
                    }
                }
            }

            // Drawn inside the translated space over the client rectangle, so the wash covers the
            // rows in view.
            if (Readonly)
            {
                using (var brush = new SolidBrush(Color.FromArgb(128, BackColor)))
                {
                    e.Graphics.FillRectangle(brush, GetClientRectangle());
                }
            }

            // The border is drawn in client coordinates so that it stays fixed while the content
            // scrolls.
            e.Graphics.ResetTransform();

            if (border != Border3DStyle.Flat)
            {
                ControlPaint.DrawBorder3D(e.Graphics, GetClientRectangle(), border);
            }
        }

        /// <summary>
        /// Hint text and position last shown, kept so that repeated moves over the same item do not
        /// call Show again.
        /// </summary>
        private ToolTip tooltip;
        private string currentItemHint;
        private Point? currentHintLocation;

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            var item = GetItemAtPosition(e.X, e.Y);
            if (HotItems)
            {
                bool needsRepaint = false;
                // hotItem holds only radio items, so pointing at a header or blank space clears
                // it.
                if (item != hotItem)
                {
                    needsRepaint = true;
                    hotItem = item as RadioItem;
                }
                if (needsRepaint)
                {
                    Invalidate();
                }
            }

            string text = OnToolTipRequested(item);
            if (string.IsNullOrEmpty(text))
            {
                tooltip.Active = false;
                tooltip.Hide(this);
                currentItemHint = null;
                currentHintLocation = null;
            }
            else
            {
                // The hint is anchored 100 pixels right of the item's left edge at its bottom,
                // converted from content to client coordinates by the scroll offset.
                var pos = new Point(item.Bounds.X + 100, item.Bounds.Bottom - scrollbar.Value);
                if ((!tooltip.Active) || (!string.Equals(text, currentItemHint)) || (!currentHintLocation.HasValue) || (currentHintLocation.Value != pos))
                {
                    currentHintLocation = pos;
                    tooltip.Active = true;
                    currentItemHint = text;
                    tooltip.Show(text, this, currentHintLocation.Value);
                }
            }

        }

        /// <summary>
        /// Clears the hot item and hides any hint once the pointer leaves the control.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            hotItem = null;
            Invalidate();
            tooltip.Hide(this);
            tooltip.Active = false;
            currentItemHint = null;
            currentHintLocation = null;
        }

        /// <summary>
        /// Reports the clicked item's tag (null for a non-content item) and its enabled state; it
        /// does nothing without a listener.
        /// </summary>
        protected virtual void OnItemClicked(IInteractiveItem item)
        {
            if (item != null && ItemClicked != null)
            {
                ItemClicked(this, new ListItemEventArgs()
                {
                    Tag = item is IContentItem ? (item as IContentItem).Tag : null,
                    Enabled = item.Enabled
                });
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);

            // One wheel notch (Delta 120 against the standard 120) moves one row: with a row
            // height of 18, scrolling away from the user subtracts 18, and Delta -240 adds 36.
            ScrollbarValue = scrollbar.Value - e.Delta * GetItemHeight() / SystemInformation.MouseWheelScrollDelta;
        }

        private int ScrollbarValue
        {
            set
            {
                // Clamps to the range from Minimum to Maximum minus LargeChange, the largest value
                // at which the last page is fully shown. Example: Maximum 500 with LargeChange 200
                // caps the value at 300; when content is shorter than a page, Minimum wins.
                scrollbar.Value = Math.Max(scrollbar.Minimum, Math.Min(value, scrollbar.Maximum - scrollbar.LargeChange));
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // WM_KEYDOWN; handling navigation keys here runs before dialog key processing would
            // use them to move focus.
            if (msg.Msg == 0x100)
            {
                // handle special keys pressed
                switch (keyData)
                {
                    // keyData includes modifier bits, so Shift or Ctrl combinations fall through
                    // to the base handling.
                    case Keys.PageUp:
                    case Keys.PageDown:
                    case Keys.End:
                    case Keys.Home:
                    case Keys.Up:
                    case Keys.Down:
                        {
                            MoveSelection(keyData);
                            return true;
                        }
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Focus is taken even in read-only mode, so keyboard navigation still reaches this
            // control.
            Focus();
            if (Readonly)
            {
                return;
            }
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                // Headers are not interactive items, so clicking one does nothing.
                IInteractiveItem item = GetItemAtPosition(e.X, e.Y) as IInteractiveItem;
                if ((item != null) && item.Enabled)
                {
                    item.OnMouseDown(e);
                    OnItemClicked(item);
                }
            }
            else if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                if (GetContextMenuItems != null)
                {
                    IContentItem item = GetItemAtPosition(e.X, e.Y) as IContentItem;
                    if (item != null)
                    {
                        // A fresh menu is built on every right click from the entries supplied for
                        // that item's tag.
                        ContextMenuStrip menu = new ContextMenuStrip();
                        menu.Items.AddRange(GetContextMenuItems(item.Tag).ToArray());
                        if (menu.Items.Count > 0)
                        {
                            menu.Show(this, e.Location);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lays out entries top-down in content coordinates and then resizes the scrollbar to the
        /// resulting height.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);

            int itemHeight = GetItemHeight();

            int y = Padding.Top + GetBorderWidth();
            int i = 0;
            foreach (var item in Items)
            {
                if (item is CategoryItem)
                {
                    // Every header except one in the very first row gets 3 extra pixels above it.
                    if (i > 0)
                    {
                        y += 3;
                    }
                    // Headers span from the left border across the width not taken by the
                    // scrollbar, ignoring Padding.
                    item.Bounds = new Rectangle(GetBorderWidth(), y, GetClientRectangle().Width - (scrollbar.Visible ? scrollbar.Width : 0), itemHeight);
                }
                else
                {
                    // Example: a client width of 200, hidden scrollbar, padding 4 on each side and
                    // border 2 give an item at x 6 that is 200 - 8 - 4 = 188 pixels wide.
                    item.Bounds = new Rectangle(Padding.Left + GetBorderWidth(), y, GetClientRectangle().Width - (scrollbar.Visible ? scrollbar.Width : 0) - Padding.Horizontal - 2 * GetBorderWidth(), itemHeight);
                }
                y += itemHeight;
                i++;
            }
            UpdateScrollbar();

        }

        /// <summary>
        /// Any change to the scroll position repaints, since painting applies the offset.
        /// </summary>
        void scrollbar_ValueChanged(object sender, EventArgs e)
        {
            Invalidate();
        }

        /// <summary>
        /// Non-flat styles use the system 3D border width; Flat takes no space.
        /// </summary>
        protected int GetBorderWidth()
        {
            if (border == Border3DStyle.Flat)
            {
                return 0;
            }
            else
            {
                return SystemInformation.Border3DSize.Width;
            }
        }

        private void UpdateScrollbar()
        {

            if (Items.Count() > 0)
            {
                // The content height is measured from the last entry's bottom edge, which OnLayout
                // has just set.
                contentHeight = Items.Last().Bounds.Bottom + Padding.Bottom + GetBorderWidth();
                // The scrollbar is shown and enabled only when the content is taller than the
                // client area.
                scrollbar.Visible = scrollbar.Enabled = contentHeight > GetClientRectangle().Height;
                scrollbar.Maximum = contentHeight;
                scrollbar.SmallChange = GetItemHeight() / 2;
                // LargeChange is the visible height in pixels and never drops below SmallChange,
                // so PageUp and PageDown in MoveSelection receive a pixel count, not an item
                // count.
                scrollbar.LargeChange = Math.Max(scrollbar.SmallChange, GetClientRectangle().Height);
                if (scrollbar.Enabled)
                {
                    scrollbar.SetBounds(Width - GetBorderWidth() - scrollbar.Width, GetBorderWidth(), scrollbar.Width, GetClientRectangle().Height - GetBorderWidth() * 2);
                    // After a resize or removal the value is pulled back so that the view does not
                    // point past the end of the content.
                    if (scrollbar.Value >= (scrollbar.Maximum - scrollbar.LargeChange))
                    {
                        ScrollbarValue = scrollbar.Maximum - scrollbar.LargeChange;
                    }
                }
            }
            else
            {
                contentHeight = 0;
                scrollbar.Visible = scrollbar.Enabled = false;
            }
        }

        /// <summary>
        /// Row height used by layout, scrolling, keyboard paging and the preferred size: the font
        /// height plus 5 pixels.
        /// </summary>
        private int GetItemHeight()
        {
            return Font.Height + 5;
        }

        /// <summary>
        /// Converts client y to content y when the scrollbar is visible and returns the first entry
        /// containing the point, header or item, or null.
        /// </summary>
        private IListItem GetItemAtPosition(int x, int y)
        {
            return Items.FirstOrDefault(item =>
                {
                    var bounds = item.Bounds;
                    return bounds.Contains(x, scrollbar.Visible ? y + scrollbar.Value : y);
                });
        }

        /// <summary>
        /// Builds the accessible tree from the entries present when the object is created.
        /// </summary>
        protected override AccessibleObject CreateAccessibilityInstance()
        {
            return new RadioListBoxAccessibleObject(this);
        }
    }
}
