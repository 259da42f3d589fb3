using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;

namespace ZENLEVIO.Controls
{
    // Defines a single item in FiltersTree.
    public class FiltersTreeItem
    {
        /// <summary>
        /// Indication of "font" style.
        /// </summary>
        public enum FontStyle
        {
            Normal,   //!< Regular text.
            Italic,  //!< Italicized text.
            Bold    //!< Bold text.
        }

        internal const int ItemIndentWidth = 8;       //!< Width of horizontal indentation made for all kids.
        internal const int ItemSeparationWidth = 2;   //!< Width of separation between two sibling items.

        internal int Position { get; set; }         //!< Position from the top border of the parent item.

        private FiltersTree parentTree;       //!< Reference to parent tree.
        private FiltersTreeItem parentItem;       //!< Reference to parent item if no parent tree.
        private bool isBrowsable;                 //!< Flag if this item is browsable.
        private Image image;                    //!< Optional image.
        private FontStyle textTextStyle;          //!< Regular/Italic/Bold. Default to Normal.
        private bool selected;                    //!< Flag if this item is selected.
        private bool isExpanded;                  //!< Flag if this item is expanded.
        private int itemHeight;                   //!< Height of this item.
        private int blockHeight;                  //!< Total height of this item block in unindented coordinates.
        private FiltersTreeItemsCollection items; //!< Collection of its child items.

        /// <summary>
        /// Constructor of FiltersTreeItem with empty text string.
        /// </summary>
        public FiltersTreeItem() { items = new FiltersTreeItemsCollection(this); }

        /// <summary>
        /// Constructor of FiltersTreeItem.
        /// </summary>
        /// <param name="text">Specified text of the new FiltersTreeItem.</param>
        public FiltersTreeItem(string text)
        {
            this.text = text;
            items = new FiltersTreeItemsCollection(this);
        }

        /// <summary>
        /// Constructor of FiltersTreeItem.
        /// </summary>
        /// <param name="text">Specified text of the new FiltersTreeItem.</param>
        /// <param name="browsable">Specified state of browsable property of the new FiltersTreeItem.</param>
        public FiltersTreeItem(string text, bool browsable)
        {
            this.text = text;
            isBrowsable = browsable;
            items = new FiltersTreeItemsCollection(this);
        }

        /// <summary>
        /// Constructor of FiltersTreeItem.
        /// </summary>
        /// <param name="text">Specified text of the new FiltersTreeItem.</param>
        /// <param name="image">Specified icon image.</param>
        public FiltersTreeItem(string text, Image image)
        {
            this.text = text;
            isBrowsable = false;
            this.image = image;
            items = new FiltersTreeItemsCollection(this);
        }

        /// <summary>
        /// Gets or sets tip for this item
        /// </summary>
        public virtual string Tip { get; set; } = null;

        /// <summary>
        /// Gets or sets IsCut for this item
        /// </summary>
        public bool IsCut { get; set; } = false;

        private string text = string.Empty;        //!< Inner text for this item.
        private bool isLayoutInvalidated = true;  //!< Flag if this item needs layout rearrangement.

        /// <summary>
        /// Gets or sets inner text of this item.
        /// </summary>
        public string Text
        {
            get { return text; }

            set
            {
                if (this.text != value)
                {
                    this.text = value;
                    InvalidateGraphics();
                }
            }
        }

        /// <summary>
        /// Gets or sets if this item can have child items.
        /// </summary>
        public bool IsBrowsable
        {
            get { return isBrowsable; }
            set { isBrowsable = value; }
        }

        /// <summary>
        /// Returns true if this item is a separator only.
        /// </summary>
        public virtual bool IsSeparator
        {
            get { return false; }
        }

        /// <summary>
        /// Returns true if this item is the last item element
        /// </summary>
        public virtual bool IsLastItemSeparator
        {
            get { return false; }
        }

        /// <summary>
        /// Returns true if this item expands upon mouse-down event.
        /// </summary>
        public virtual bool ExpandOnMouseDown
        {
            get { return isBrowsable; }
        }

        /// <summary>
        /// Gets or sets image for this item.
        /// </summary>
        public Image Image
        {
            get { return image; }

            set
            {
                if (image != value)
                {
                    image = value;
                    InvalidateGraphics();
                }
            }
        }

        /// <summary>
        /// Gets or sets text style for this item.
        /// </summary>
        public FontStyle TextStyle
        {
            get { return textTextStyle; }

            set
            {
                if (this.textTextStyle != value)
                {
                    this.textTextStyle = value;
                    this.InvalidateGraphics();
                }
            }
        }

        /// <summary>
        /// Gets collection of child items.
        /// </summary>
        public FiltersTreeItemsCollection Items { get { return items; } }

        /// <summary>
        /// Gets reference to parent item in the tree.
        /// </summary>
        public FiltersTreeItem ParentItem { get { return parentItem; }
            internal set
            {
                parentItem = value;
                // A new parent means a new position and possibly a new item height, so the layout
                // must be recomputed before the item is measured again.
                isLayoutInvalidated = true;
            } }

        /// <summary>
        /// Gets reference to parent tree to which this item belongs.
        /// </summary>
        protected internal FiltersTree ParentTree { get { return parentTree; }
            set
            {
                parentTree = value;
                isLayoutInvalidated = true;
            } }

        /// <summary>
        /// Returns true if this item has some parent (either tree or an item).
        /// </summary>
        public bool HasParent { get { return parentItem != null || parentTree != null; } }

        /// <summary>
        /// Get next sibling node (excluding separators).
        /// </summary>
        protected internal FiltersTreeItem GetNextSiblingItem()
        {
            // When no later non-separator sibling exists under the parent item, the search moves
            // up to the parent's own next sibling, so this returns the next item in display order
            // after the whole subtree. At top level there is no further level, so null ends the
            // walk.
            if (parentItem != null)
            {
                int index = parentItem.Items.IndexOf(this);
                // An item whose parent does not list it yields null instead of walking from an
                // invalid index.
                if (index < 0)
                    return null;

                while ((++index) < parentItem.Items.Count)
                {
                    if (!parentItem.Items[index].IsSeparator)
                        return parentItem.Items[index];
                }

                return parentItem.GetNextSiblingItem();
            }

            if (parentTree != null)
            {
                int index = parentTree.Items.IndexOf(this);
                if (index < 0)
                    return null;

                while ((++index) < parentTree.Items.Count)
                {
                    if (!parentTree.Items[index].IsSeparator)
                        return parentTree.Items[index];
                }
            }

            return null;
        }

        /// <summary>
        /// Get next visible sibling node (excluding separators).
        /// </summary>
        public FiltersTreeItem GetNextVisibleItem() {
            // Pre-order traversal of what is on screen: an expanded item's first non-separator
            // child comes first; otherwise, or when every child is a separator, the next sibling
            // up the chain follows.
            return IsBrowsable && IsExpanded && Items.Count > 0 ? Items.FirstNonSeparator() ?? GetNextSiblingItem() : GetNextSiblingItem();
        }

        /// <summary>
        /// Find the last expanded item at this level or sub-level.
        /// </summary>
        /// <returns>Returns the lastly expanded item or this item if no expanded items at any level</returns>
        protected internal FiltersTreeItem GetLastExpandedItem() {
            // Descends through the last non-separator child of each expanded level, giving the
            // deepest visible item inside this block, which is the item displayed just above the
            // next sibling.
            if (isBrowsable && isExpanded && items.Count > 0) {
                FiltersTreeItem lastExpandedItem = items.LastNonSeparator();
                if (lastExpandedItem != null) {
                    return lastExpandedItem.GetLastExpandedItem();
                }
            }
            return this;
        }

        /// <summary>
        /// Get the immediately previous visible node (excluding separators).
        /// </summary>
        /// <returns>Returns the previous visible node (excluding separators).</returns>
        public FiltersTreeItem GetPreviousVisibleItem()
        {
            if (parentItem != null)
            {
                int index = parentItem.Items.IndexOf(this);
                if (index < 0)
                    return null;

                while ((--index) >= 0)
                {
                    if (!parentItem.Items[index].IsSeparator)
                        return parentItem.Items[index].GetLastExpandedItem();
                }

                // With no earlier non-separator sibling, the parent row is the one displayed
                // directly above.
                return parentItem;
            }

            if (parentTree != null)
            {
                int index = parentTree.Items.IndexOf(this);
                if (index < 0)
                    return null;

                while ((--index) >= 0)
                {
                    if (!parentTree.Items[index].IsSeparator)
                        return parentTree.Items[index].GetLastExpandedItem();
                }
            }

            return null;
        }

        /// <summary>
        /// Get bounding rectangle of this item in the client area coordinates of the parent tree.
        /// </summary>
        /// <returns>System screen rectangle on the parent tree.</returns>
        public Rectangle GetBoundingRectangle()
        {
            FiltersTree tree = GetTopLevelParent();
            return tree == null ? Rectangle.Empty : tree.GetItemRectangle(this);
        }

        /// <summary>
        /// Gets or sets whether item is selected.
        /// </summary>
        public virtual bool Selected
        {
            get { return this.selected; }

            set
            {
                // The tree is notified only on an actual change, so setting the same value twice
                // raises no selection event.
                if (this.selected != value)
                {
                    this.selected = value;
                    this.InvalidateGraphics();

                    FiltersTree tree = this.GetTopLevelParent();

                    if (tree != null)
                        tree.OnItemSelectionChanged(this);
                }
            }
        }

        /// <summary>
        /// Returns true if this item or at least one of its child items is selected.
        /// </summary>
        internal bool HasSelections()
        {
            if (Selected)
                return true;

            foreach (FiltersTreeItem item in items)
            {
                if (item.HasSelections())
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Deselect all items at this level or within this.
        /// </summary>
        internal void DeselectAll()
        {
            Selected = false;
            DeselectAllItems();
        }

        /// <summary>
        /// Deselect all items at items collection level or within.
        /// </summary>
        internal void DeselectAllItems()
        {
            foreach (FiltersTreeItem item in items)
                item.DeselectAll();
        }

        /// <summary>
        /// Gets or sets if this item is expanded (for browsable items, i.e. IsBrowsable == true).
        /// </summary>
        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                // Non-browsable items can never be expanded; any request to expand one is turned
                // into a collapse.
                if (!this.isBrowsable)
                    value = false;

                if (isExpanded != value)
                {
                    isExpanded = value;
                    InvalidateLayout();
                }
            }
        }

        /// <summary>
        /// Expand this and all its children recursively.
        /// </summary>
        public void ExpandAll()
        {
            // Recursion stops at the first non-browsable item, since its children could never be
            // shown.
            if (!isBrowsable)
                return;

            IsExpanded = true;
            foreach (FiltersTreeItem item in items)
                item.ExpandAll();
        }

        /// <summary>
        /// Collapse this and all its children recursively.
        /// </summary>
        public void CollapseAll()
        {
            IsExpanded = false;
            foreach (FiltersTreeItem item in items)
                item.CollapseAll();
        }

        /// <summary>
        /// Expand all parent items recursively starting directly from this items' parent.
        /// </summary>
        public void EnsureExpanded()
        {
            if (parentItem == null)
                return;

            parentItem.IsExpanded = true;
            parentItem.EnsureExpanded();
        }

        /// <summary>
        /// Scroll the parent tree so that this item (optionally with its children) is visible.
        /// </summary>
        public void EnsureVisible(bool withChildren)
        {
            FiltersTree tree = GetTopLevelParent();
            tree?.ScrollToItem(this, withChildren);
        }

        /// <summary>
        /// Gets reference to this item's top-level parent tree.
        /// </summary>
        protected internal FiltersTree GetTopLevelParent()
        {
            if (parentTree != null)
                return parentTree;

            return parentItem != null ? parentItem.GetTopLevelParent() : null;
        }

        /// <summary>
        /// Determine if item has a parent.
        /// </summary>
        /// <param name="item">Item to test is a parent of this item or a child item (recursively).</param>
        /// <returns>Returns true if item is a parent of this item or some grandparent.</returns>
        protected internal bool IsParentedBy(FiltersTreeItem item)
        {
            // Walks the parentItem chain only, so a top-level item is parented by nothing, and an
            // item is never its own parent.
            if (this.parentItem == null)
                return false;

            return this.parentItem == item || this.parentItem.IsParentedBy(item);
        }

        /// <summary>
        /// Mark this object layout as requiring updating.
        /// </summary>
        protected internal void InvalidateLayout()
        {
            // Stops the upward walk once an item is already marked, because its ancestors were
            // marked when it was. This relies on invalidation always propagating to the top when a
            // flag is set.
            if (isLayoutInvalidated)
                return;

            isLayoutInvalidated = true;

            if (parentItem != null)
            {
                parentItem.InvalidateLayout();
                return;
            }

            if (parentTree != null)
                parentTree.InvalidateLayout();
        }

        /// <summary>
        /// Mark this object as requiring updating its gui repainting.
        /// </summary>
        protected internal void InvalidateGraphics()
        {
            FiltersTree tree = GetTopLevelParent();
            tree?.Invalidate(this);
        }

        /// <summary>
        /// Mark full layout as invalid, ie. all childs recursively.
        /// </summary>
        internal void MarkFullLayoutInvalid()
        {
            isLayoutInvalidated = true;
            foreach (FiltersTreeItem item in items)
                item.MarkFullLayoutInvalid();
        }

        /// <summary>
        /// Perform lazy layout initialization for internal dimensions. Will be performed only if needed.
        /// </summary>
        internal void PerformLayout(int itemHeight)
        {
            // Layout is lazy: nothing is recomputed while the flag is clear, so every change that
            // affects heights must reach InvalidateLayout or MarkFullLayoutInvalid first.
            if (!isLayoutInvalidated)
                return;

            // Children are laid out first so their BlockHeight is current before being summed
            // below. This runs even when collapsed, so expanding later only needs this item's own
            // sum.
            foreach (FiltersTreeItem item in items)
                item.PerformLayout(itemHeight);

            this.itemHeight = itemHeight;
            // Block height starts with this row plus the gap to the next sibling. Example:
            // itemHeight 16 gives 18; expanded with two leaf children of 18 each, they sit at
            // Position 18 and 36 and blockHeight becomes 54.
            blockHeight = itemHeight + ItemSeparationWidth;
            // Collapsed or non-browsable items keep children out of the block, so hit testing and
            // scrolling never see them, even though their Position values are left as they were.
            if (isBrowsable && isExpanded)
            {
                foreach (FiltersTreeItem item in items)
                {
                    item.Position = blockHeight;
                    blockHeight += item.BlockHeight;
                }
            }

            isLayoutInvalidated = false;
        }

        /// <summary>
        /// Get a height of a visible item in a tree, in pixels.
        /// </summary>
        internal int Height { get { return itemHeight; } }

        /// <summary>
        /// Get total item block height including all child items in their real ext pos. (absolute coords).
        /// </summary>
        internal int BlockHeight { get { return blockHeight; } }

        /// <summary>
        /// Find <c>FiltersTreeItem</c> which contains the pixel at the given position.
        /// </summary>
        /// <param name="xPos">Pixel offset from the left border of the tree.</param>
        /// <param name="yPos">Pixel offset from the top border of the tree.</param>
        /// <returns>Found <c>FiltersTreeItem</c> object or null.</returns>
        /// <remarks>The position is relative to the item's own top border.</remarks>
        internal FiltersTreeItem FindItemAt(int xPos, int yPos)
        {
            // The position is relative to this item's own top edge: rows 0 to itemHeight-1 are
            // this item, the rest of blockHeight belongs to the indented children. Example:
            // itemHeight 16, separation 2, yPos 17 falls in the separation gap before any child,
            // so the child search returns null.
            if (yPos < 0 || yPos >= blockHeight || xPos < 0)
                return null;

            if (yPos < itemHeight)
                return this;

            // Children are drawn shifted right by ItemIndentWidth, so a click left of that indent
            // inside a child row hits nothing, and the search continues with x reduced by the
            // indent.
            if (isBrowsable && isExpanded && xPos >= ItemIndentWidth)
                return FindItemAt(items, xPos - ItemIndentWidth, yPos);

            return null;
        }

        /// <summary>
        /// Find <c>FiltersTreeItem</c> which contains the pixel at the given position.
        /// </summary>
        /// <param name="items">Specified item to search. This can be the root Tree or any child item.</param>
        /// <param name="xPos">Pixel offset from the left border of the tree.</param>
        /// <param name="yPos">Pixel offset from the top border of the tree.</param>
        /// <returns>Found <c>FiltersTreeItem</c> object or null.</returns>
        /// <remarks>The position is relative to the top border of the items' container.</remarks>
        internal static FiltersTreeItem FindItemAt(IList<FiltersTreeItem> items, int xPos, int yPos)
        {
            // Binary search over sibling Position values, which PerformLayout assigns in
            // increasing order; it relies on positions being sorted and blocks not overlapping.
            // With stale layout the result can be wrong.
            int left = 0, right = items.Count;

            while (left < right)
            {
                int index = (left + right) / 2;
                if (items[index].Position > yPos)
                {
                    right = index;
                    continue;
                }

                // Each item covers the half-open range [Position, Position + BlockHeight), so a y
                // exactly at the end of a block belongs to the next sibling.
                if (items[index].Position + items[index].BlockHeight <= yPos)
                {
                    left = index + 1;
                    continue;
                }

                // The y passed down is made relative to the found item's top edge, as
                // FindItemAt(int, int) expects.
                return items[index].FindItemAt(xPos, yPos - items[index].Position);
            }

            return null;
        }
    }

    // Specialized <c>FiltersTreeItem</c> class used as a separator. See also <c>IsSeparator</c> property.
    public class FiltersTreeSeparatorItem : FiltersTreeItem
    {
        /// <summary>
        /// Constructor of a new separator item.
        /// </summary>
        /// <param name="text">Specified text or the new separator item.</param>
        public FiltersTreeSeparatorItem(string text) : base(text) {}

        /// <summary>
        /// Separators are skipped by keyboard navigation and by FirstNonSeparator and
        /// LastNonSeparator.
        /// </summary>
        public override bool IsSeparator { get { return true; } }

        /// <summary>
        /// Gets or sets "Selected" property which cannot be changed as the separator is always unselected.
        /// </summary>
        public override bool Selected
        {
            get { return base.Selected; }
            // Writes are ignored so a separator never becomes selected, including through
            // DeselectAll or the selected collection.
            set {}
        }
    }

    /// <summary>
    /// <c>IList</c> implementation for a collection of <c>FiltersTreeItem</c> objects.
    /// </summary>
    public class FiltersTreeItemsCollection : System.Collections.Generic.IList<FiltersTreeItem>,
                                              System.Collections.IList {
        private FiltersTreeItem parentItem;                 //!< Reference to a parent item if any children.
        private FiltersTree parentTree;                     //!< Reference to a parent tree if a top-level collection of this instance.
        private List<FiltersTreeItem> list;    //!< Inner collection of items.

        /// <summary>
        /// Constructor of a new instance with a new <c>FiltersTreeItem</c> owner.
        /// </summary>
        /// <param name="parent">New owner of this new instance.</param>
        internal FiltersTreeItemsCollection(FiltersTreeItem parent)
        {
            parentItem = parent;
            parentTree = null;
            list = new System.Collections.Generic.List<FiltersTreeItem>();
        }

        /// <summary>
        /// Constructor of a new instance with a new <c>FiltersTree</c> owner.
        /// </summary>
        /// <param name="parent">New owner of this new instance.</param>
        internal FiltersTreeItemsCollection(FiltersTree parent)
        {
            parentItem = null;
            parentTree = parent;
            list = new System.Collections.Generic.List<FiltersTreeItem>();
        }

        /// <summary>
        /// Get if this items collection has parent item which is browsable thus requiring tree layout update.
        /// </summary>
        private bool IsParentBrowsable { get {
            // A top-level collection owned by the tree, with no parent item, always accepts
            // children.
            return parentItem == null || parentItem.IsBrowsable;
        } }

        /// <summary>
        /// Called to inform the owner <c>FiltersTreeItem</c> that its layout will need updating.
        /// </summary>
        private void invalidateParentLayout()
        {
            if (parentItem != null)
            {
                parentItem.InvalidateLayout();
                return;
            }

            if (parentTree != null)
                parentTree.InvalidateLayout();
        }

        /// <summary>
        /// Called after a new item was added to the collection.
        /// </summary>
        private void onItemsAdded()
        {
            invalidateParentLayout();
        }

        /// <summary>
        /// Called after one ore more items were removed from the collection.
        /// </summary>
        private void onItemsRemoved()
        {
            FiltersTree parentTree = getParentTree();
            parentTree?.OnItemsRemoved();

            invalidateParentLayout();
        }

        /// <summary>
        /// Called after one or more items were changed in the collection.
        /// </summary>
        private void onItemsChanged()
        {
            invalidateParentLayout();
        }

        /// <summary>
        /// Called after change of selection in some of the items in the collection.
        /// </summary>
        private void onSelectionChanged()
        {
            FiltersTree parentTree = getParentTree();
            parentTree?.NotifySelectionChanged();
        }

        /// <summary>
        /// Called after a new item has been added to the collection to set its owner.
        /// </summary>
        private void setItemParent(FiltersTreeItem item)
        {
            // In single-select mode an incoming subtree is cleared of selections before it joins,
            // so adding items cannot create a second selection in the tree. This runs before the
            // parent links are set; afterwards, the Selected setter would report each change to
            // the tree.
            FiltersTree parentTree = getParentTree();
            if (parentTree != null && !parentTree.MultiSelect)
                item.DeselectAll();

            // Exactly one of the two links ends up set, copied from this collection's owner, and
            // that is what HasParent checks.
            item.ParentItem = parentItem;
            item.ParentTree = this.parentTree;
        }

        /// <summary>
        /// Called after an item has been removed from the collection to detach it from its owner.
        /// </summary>
        private void resetItemParent(FiltersTreeItem item)
        {
            item.ParentItem = null;
            item.ParentTree = null;
        }

        /// <summary>
        /// Reference to a parent tree if a top-level collection of this instance.
        /// </summary>
        private FiltersTree getParentTree()
        {
            if (parentTree != null)
                return parentTree;

            return parentItem == null ? null : parentItem.GetTopLevelParent();
        }

        /// <summary>
        /// Inherited from IList interface.
        /// </summary>
        public int IndexOf(FiltersTreeItem item)
        {
            return list.IndexOf(item);
        }

        /// <summary>
        /// Inherited from IList interface.
        /// </summary>
        public void Insert(int index, FiltersTreeItem item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            if (!IsParentBrowsable)
                throw new ParentNotBrowsableException();

            // An item may live in only one collection at a time; it must be removed from its old
            // one before being added elsewhere.
            if (item.HasParent)
                throw new ItemAlreadyAddedException();

            // The item is placed in the list before its parent is set, so the tree can already
            // find it when the layout invalidation and selection notice below arrive.
            list.Insert(index, item);

            setItemParent(item);
            onItemsAdded();

            // The selection notice fires only if the added subtree still carries a selection after
            // setItemParent, which in single-select mode never happens.
            if (item.HasSelections())
                onSelectionChanged();
        }

        /// <summary>
        /// Inherited from IList interface.
        /// </summary>
        public void RemoveAt(int index)
        {
            if (index < 0 || index >= list.Count)
                throw new IndexOutOfRangeException();

            // Selection is read before detaching, because once detached the item can no longer
            // reach the tree to report anything.
            bool selectionChanged = list[index].HasSelections();
            // The item is detached before it leaves the list, so its parent links are cleared
            // while the index is still valid.
            resetItemParent(list[index]);
            list.RemoveAt(index);

            // The tree is told about the removal first, and only then is the layout marked invalid
            // and the selection change reported.
            onItemsRemoved();

            if (selectionChanged)
                onSelectionChanged();
        }

        /// <summary>
        /// Inherited from IList interface.
        /// </summary>
        public FiltersTreeItem this[int index]
        {
            get { return list[index]; }

            set
            {
                if (index < 0 || index >= list.Count)
                    throw new IndexOutOfRangeException();

                // Assigning the item that is already at this index does nothing, so the
                // ItemAlreadyAddedException check below does not fire for it.
                if (list[index] == value)
                    return;

                // There is no null check here, so a null value fails at HasParent with a
                // NullReferenceException.
                if (value.HasParent)
                    throw new ItemAlreadyAddedException();

                bool selectionChanged = list[index].HasSelections();

                resetItemParent(list[index]);

                list[index] = value;
                setItemParent(list[index]);

                onItemsChanged();

                // A change is reported if either the outgoing or the incoming subtree held a
                // selection.
                if (selectionChanged || value.HasSelections())
                    onSelectionChanged();
            }
        }

        /// <summary>
        /// Inherited from IList interface.
        /// </summary>
        public void Add(FiltersTreeItem item)
        {
            if (item == null)
                throw new NullReferenceException();

            if (!IsParentBrowsable)
                throw new ParentNotBrowsableException();

            if (item.HasParent)
                throw new ItemAlreadyAddedException();

            list.Add(item);

            setItemParent(item);
            onItemsAdded();

            if (item.HasSelections())
                onSelectionChanged();
        }

        /// <summary>
        /// Add a collection to the control.
        /// </summary>
        public void AddRange(IEnumerable<FiltersTreeItem> collection)
        {
            if (collection == null)
                throw new NullReferenceException();

            if (!IsParentBrowsable)
                throw new ParentNotBrowsableException();

            bool emptyCollection = true;
            bool selectionChanged = false;

            // Items are added one at a time, so if an item that already has a parent is found
            // partway through, the earlier items stay added, and no layout or selection notice is
            // raised for them.
            foreach (FiltersTreeItem item in collection)
            {
                emptyCollection = false;
                if (item.HasParent)
                    throw new ItemAlreadyAddedException();

                list.Add(item);

                setItemParent(item);
                selectionChanged = selectionChanged || item.HasSelections();
            }

            // An empty input adds nothing and raises no layout notice.
            if (!emptyCollection)
                onItemsAdded();

            if (selectionChanged)
                onSelectionChanged();
        }

        /// <summary>
        /// Inherited from IList interface.
        /// </summary>
        public void Clear()
        {
            bool selectionChanged = false;

            // Parents are reset before the list is cleared, and selection is gathered for every
            // item, so one notice covers the whole clear.
            foreach (FiltersTreeItem item in list) {
                resetItemParent(item);
                selectionChanged = selectionChanged || item.HasSelections();
            }

            list.Clear();

            // This runs even when the collection was already empty.
            onItemsRemoved();

            if (selectionChanged)
                onSelectionChanged();
        }

        /// <summary>
        /// Inherited from IList interface.
        /// </summary>
        public bool Contains(FiltersTreeItem item)
        {
            return list.Contains(item);
        }

        /// <summary>
        /// Inherited from IList interface.
        /// </summary>
        public void CopyTo(FiltersTreeItem[] array, int arrayIndex)
        {
            list.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Inherited from IList interface.
        /// </summary>
        public int Count { get { return list.Count; } }

        /// <summary>
        /// Determine if there exists an element in the list.
        /// </summary>
        /// <param name="match">Predicated to test each element.</param>
        /// <returns>True if exists at least one element for which the <c>match</c> is true.</returns>
        public bool Exists(Predicate<FiltersTreeItem> match)
        {
            return list.Exists(match);
        }

        /// <summary>
        /// Find first element in the collection.
        /// </summary>
        /// <param name="match">Predicate to test each element.</param>
        /// <returns>First element for which the <c>match</c> is true or null.</returns>
        public FiltersTreeItem Find(Predicate<FiltersTreeItem> match)
        {
            return list.Find(match);
        }

        /// <summary>
        /// Inherited from IList interface.
        /// </summary>
        public bool IsReadOnly { get { return !IsParentBrowsable; } }

        /// <summary>
        /// Inherited from IList interface.
        /// </summary>
        public bool Remove(FiltersTreeItem item)
        {
            if (!list.Remove(item))
                return false;

            resetItemParent(item);

            onItemsRemoved();

            // Selection is read after detaching; it still reflects the removed subtree's own
            // flags, but the notice goes through this collection's owner, which is still attached.
            if (item.HasSelections())
                onSelectionChanged();

            return true;
        }

        /// <summary>
        /// Sort items in the collection.
        /// </summary>
        /// <param name="comparison">Element comparison delegate.</param>
        public void Sort(Comparison<FiltersTreeItem> comparison)
        {
            // Empty collections are left as they are, with no layout change raised.
            if (list.Count <= 0)
                return;

            list.Sort(comparison);

            onItemsChanged();
        }

        /// <summary>
        /// Sort items in the collection.
        /// </summary>
        /// <param name="comparer">Element comparison interface.</param>
        public void Sort(IComparer<FiltersTreeItem> comparer)
        {
            if (list.Count <= 0)
                return;

            list.Sort(comparer);

            onItemsChanged();
        }

        /// <summary>
        /// Inherited from IList interface.
        /// </summary>
        public System.Collections.Generic.IEnumerator<FiltersTreeItem> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        /// <summary>
        /// Inherited from IList interface.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ((System.Collections.IEnumerable)list).GetEnumerator();
        }

        /// <summary>
        /// Inherited from IList interface.
        /// </summary>
        int System.Collections.IList.Add(object value)
        {
            Add(castItem(value));
            // The index returned is the last slot, which matches Add because Add always appends.
            return list.Count - 1;
        }
        
        /// <summary>
        /// Inherited from IList interface.
        /// </summary>
        void System.Collections.IList.Clear()
        {
            Clear();
        }
        
        /// <summary>
        /// Inherited from IList interface.
        /// </summary>
        bool System.Collections.IList.Contains(object value)
        {
            return (value as FiltersTreeItem) != null && Contains((FiltersTreeItem)value);
        }
        
        /// <summary>
        /// Inherited from IList interface.
        /// </summary>
        int System.Collections.IList.IndexOf(object value)
        {
            return (value as FiltersTreeItem) == null ? -1 : IndexOf((FiltersTreeItem)value);
        }
        
        /// <summary>
        /// Inherited from IList interface.
        /// </summary>
        void System.Collections.IList.Insert(int index, object value)
        {
            Insert(index, castItem(value));
        }

        /// <summary>
        /// Inherited from IList interface.
        /// </summary>
        bool System.Collections.IList.IsFixedSize { get { return false; } }

        /// <summary>
        /// Inherited from IList interface.
        /// </summary>
        void System.Collections.IList.Remove(object value)
        {
            if (value is FiltersTreeItem)
                Remove((FiltersTreeItem)value);
        }

        /// <summary>
        /// Inherited from IList interface.
        /// </summary>
        object System.Collections.IList.this[int index] {
            get { return this[index]; }
            set { this[index] = castItem(value); }
        }

        /// <summary>
        /// Inherited from IList interface.
        /// </summary>
        void System.Collections.ICollection.CopyTo(Array array, int index)
        {
            ((System.Collections.ICollection)list).CopyTo(array, index);
        }
        
        /// <summary>
        /// Inherited from IList interface.
        /// </summary>
        bool System.Collections.ICollection.IsSynchronized { get { return false; } }

        /// <summary>
        /// Inherited from IList interface.
        /// </summary>
        object System.Collections.ICollection.SyncRoot { get { return null; } }
        
        /// <summary>
        /// Cast an item from a generic System.Collections object or throw an exception
        /// if the item is not compatible with this collection type.
        /// </summary>
        /// <exception cref="NullReferenceException">Found <c>item</c> is null</exception>
        /// <exception cref="ArgumentException">Found <c>item</c> is not a <c>FiltersTreeItem</c> instance.</exception>
        private FiltersTreeItem castItem(object item)
        {
            if (item == null)
                throw new NullReferenceException();

            FiltersTreeItem taskItem = item as FiltersTreeItem;
            // Null is rejected earlier, so only a non-null object of another type reaches this
            // branch.
            if (!(item is FiltersTreeItem))
                throw new ArgumentException(string.Format("The value \"{0}\" is not of type \"{1}\" and cannot be " +
                    "used in items collection.", item, typeof(FiltersTreeItem).FullName));

            return taskItem;
        }

        /// <summary>
        /// Gets first non-separator from the top of the collection
        /// </summary>
        /// <returns>Returns the top-most non-separator or null</returns>
        public FiltersTreeItem FirstNonSeparator() {
            for (int k = 0; k < Count; k++) {
                if (!this[k].IsSeparator) {
                    return this[k];
                }
            }
            return null;
        }

        /// <summary>
        /// Gets first non-separator from the bottom of the collection
        /// </summary>
        /// <returns>Returns the bottom-most non-separator or null</returns>
        public FiltersTreeItem LastNonSeparator() {
            for (int k = Count - 1; k >= 0; k--) {
                if (!this[k].IsSeparator) {
                    return this[k];
                }
            }

            return null;
        }

        /// <summary>
        /// Call an action for each item in this collection or children.
        /// </summary>
        /// <remarks>
        /// Invalidates the underlying collection for any collection change (count or item set).
        /// </remarks>
        internal void ForEachItem(Action<FiltersTreeItem> action)
        {
            if (action == null)
                throw new ArgumentNullException("action");

            // The count is captured to spot collection changes made by the action; only the
            // current level is checked, and each child collection checks itself on recursion.
            int stamp = list.Count;

            for (int index = 0; index < list.Count; index++)
            {
                FiltersTreeItem item = list[index];
                action(item);
                // Both a change in count and a replaced item at the same index stop the walk,
                // because either would shift which item the index points to.
                if (list.Count != stamp || list[index] != item)
                    throw new InvalidOperationException("The collection was modified during foreach action.");
                // Depth-first pre-order: the action sees a parent before its children, and it runs
                // whether or not the parent is expanded.
                item.Items.ForEachItem(action);
            }
        }

        /// <summary>
        /// Find an item in this collection routed to by the specified item.
        /// </summary>
        /// <param name="item">Item to route to.</param>
        /// <returns>Index of the item in this collection routing to the specified item.</returns>
        internal int IndexOfRouteTo(FiltersTreeItem item)
        {
            // Returns the index of the top-level entry whose subtree contains the item, or of the
            // item itself; -1 when the item lies outside this collection's subtrees.
            for (int index = 0; index < list.Count; index++)
                if (list[index] == item || item.IsParentedBy(list[index]))
                    return index;

            return -1;
        }

        private class ItemAlreadyAddedException : ApplicationException
        {
            public ItemAlreadyAddedException()
                : base("Specified tree item is already added to nodes collection.")
            {
            }
        }

        private class ParentNotBrowsableException : ApplicationException
        {
            public ParentNotBrowsableException()
                : base("Cannot add child item to tree node as it is not a browsable node.")
            {
            }
        }
    }

    /// <summary>
    /// Collection of currently selected tree items.
    /// </summary>
    public class SelectedFilterTreeItemsCollection : System.Collections.Generic.IList<FiltersTreeItem>,
                                                     System.Collections.IList {
        private readonly FiltersTree parent;
        private readonly List<FiltersTreeItem> cachedList;
        private bool cachedListValid;

        public SelectedFilterTreeItemsCollection(FiltersTree parent)
        {
            this.parent = parent;
            cachedList = new System.Collections.Generic.List<FiltersTreeItem>();
        }

        /// <summary>
        /// Invalidate internal cache for the collection.
        /// </summary>
        internal void InvalidateCache()
        {
            cachedListValid = false;
            cachedList.Clear();
        }

        private void CacheSelectedItemsFrom(IList<FiltersTreeItem> source)
        {
            for (int index = 0; index < source.Count; index++)
            {
                if (source[index].Selected)
                    cachedList.Add(source[index]);

                // Children are searched even when collapsed, so hidden selected items are still
                // listed.
                if (source[index].Items.Count > 0)
                    CacheSelectedItemsFrom(source[index].Items);
            }
        }

        private void ValidateCache()
        {
            if (cachedListValid)
                return;

            // The cache is rebuilt from scratch on the first read after invalidation, and later
            // reads reuse it until it is invalidated again.
            cachedList.Clear();
            CacheSelectedItemsFrom(parent.Items);
            cachedListValid = true;
        }

        public int IndexOf(FiltersTreeItem item)
        {
            ValidateCache();
            return cachedList.IndexOf(item);
        }

        public void Clear()
        {
            // Clearing the view deselects every item in the owning tree; the items are not removed
            // from it.
            parent.DeselectAll();
        }

        public bool Contains(FiltersTreeItem item)
        {
            ValidateCache();
            return cachedList.Contains(item);
        }

        public void CopyTo(FiltersTreeItem[] array, int arrayIndex)
        {
            ValidateCache();
            cachedList.CopyTo(array, arrayIndex);
        }

        public int Count {
            get { ValidateCache(); return cachedList.Count; }
        }

        public bool IsReadOnly { get { return true; } }

        public bool Remove(FiltersTreeItem item)
        {
            // Only selected items of this tree are affected; anything else returns false without a
            // change.
            if (item == null || item.GetTopLevelParent() != parent || !item.Selected)
                return false;

            item.Selected = false;
            return true;
        }

        public IEnumerator<FiltersTreeItem> GetEnumerator()
        {
            ValidateCache();
            return cachedList.GetEnumerator();
        }

        public FiltersTreeItem this[int index]
        {
            get { ValidateCache(); return cachedList[index]; }
        }

        void IList<FiltersTreeItem>.Insert(int index, FiltersTreeItem item)
        {
            throw new NotSupportedException("Collection modification method is not supported.");
        }

        void IList<FiltersTreeItem>.RemoveAt(int index)
        {
            ValidateCache();
            // The index refers to the current selection order; deselecting makes the tree
            // invalidate the cache, so indexes shift after each call.
            Remove(cachedList[index]);
        }

        FiltersTreeItem IList<FiltersTreeItem>.this[int index]
        {
            get { ValidateCache(); return cachedList[index]; }
            set { throw new NotSupportedException("Collection modification method is not supported."); }
        }

        void ICollection<FiltersTreeItem>.Add(FiltersTreeItem item)
        {
            throw new NotSupportedException("Collection modification method is not supported.");
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            ValidateCache();
            return cachedList.GetEnumerator();
        }

        int System.Collections.IList.Add(object value)
        {
            throw new NotSupportedException("Collection modification method is not supported.");
        }

        bool System.Collections.IList.Contains(object value)
        {
            return value is FiltersTreeItem && Contains((FiltersTreeItem)value);
        }

        int System.Collections.IList.IndexOf(object value)
        {
            return value is FiltersTreeItem ? IndexOf((FiltersTreeItem)value) : -1;
        }

        void System.Collections.IList.Insert(int index, object value)
        {
            throw new NotSupportedException("Collection modification method is not supported.");
        }

        bool System.Collections.IList.IsFixedSize { get { return false; } }

        void System.Collections.IList.Remove(object value)
        {
            if (value is FiltersTreeItem)
                Remove((FiltersTreeItem)value);
        }

        void System.Collections.IList.RemoveAt(int index)
        {
            ValidateCache();
            Remove(cachedList[index]);
        }

        object System.Collections.IList.this[int index]
        {
            get { ValidateCache(); return cachedList[index]; }
            set { throw new NotSupportedException("Collection modification method is not supported."); }
        }

        void System.Collections.ICollection.CopyTo(Array array, int index)
        {
            ValidateCache();
            ((System.Collections.ICollection)cachedList).CopyTo(array, index);
        }

        bool System.Collections.ICollection.IsSynchronized { get { return false; } }

        object System.Collections.ICollection.SyncRoot { get { return this; } }
    }
}
