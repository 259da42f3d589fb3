namespace WelreVio.Controls.ProgramEditor
{
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Drawing;

	/// <summary>
	/// Represents a single item of a macrofilter navigator. You can think
	/// about it as a description of layout (position + size), hierarchy
	/// (parent, children) and visibility. Corresponds 1:1 with the entity
	/// that can be interacted with (it gets selected, receives mouse
	/// click/double click events, etc).
	/// </summary>
	internal class NavigationItem
	{
		#region Fields
		private bool isCollapsed;
		#endregion


		#region Events
		/// <summary>
		/// Triggered when <see cref="IsCollapsed"/> setter is called. Not
		/// triggered if property value didn't actually changed.
		/// </summary>
		public event Action<NavigationItem> CollapsedChanged;
		#endregion


		#region Public API
		#region Properties
		/// <summary>
		/// Gets or sets a boundary box for drawing.
		/// </summary>
		public Rectangle BoundingRectangle { get; set; }

		/// <summary>
		/// Gets a value describing this item as a <see cref="FilterContainer"/>.
		/// </summary>
		public FilterContainer FilterContainer { get; }

		/// <summary>
		/// Gets a value indicating whether this item has any children.
		/// </summary>
		public bool HasChildren
		{
			// ChildrenCount only grows as child items are constructed with this item as parent, so
			// this turns true once the first child exists.
			get { return ChildrenCount > 0; }
		}

		/// <summary>
		/// Gets the sibling count of this item, that is all other
		/// (sub-)items which are distinct from this item, but have the same
		/// parent. If the item is a root item, it always returns 0.
		/// </summary>
		public int SiblingCount
		{
			get
			{
				var parent = this.Parent;
				// Siblings are counted from the parent's children minus this item, e.g. a parent
				// with 3 children gives 2.
				return (parent == null) ? 0 : parent.ChildrenCount - 1;
			}
		}

		/// <summary>
		/// Gets a level of this item in the macrofilter structure. Root
		/// elements are located on level equal to 0 (zero), all others
		/// are then learned relative to parent's level.
		/// </summary>
		public int Level
		{
			get
			{
				var parent = this.Parent;
				// Level is recomputed by walking the parent chain on every call, so a depth-5 item
				// costs five parent steps; a root gives 0.
				return (parent == null) ? 0 : 1 + parent.Level;
			}
		}

		/// <summary>
		/// Gets the parent of this item in the macrofilter hierarchy. If
		/// this item is a root element, <see langword="null"/> is returned.
		/// </summary>
		public NavigationItem Parent { get; private set; }

		/// <summary>
		/// Gets a value indicating whether this item is visible. The
		/// property is inclusive, which means it checks if all parents are
		/// also visible in the first place before returning anything - there
		/// always must be a chain of visible parents in order to return
		/// this item.
		/// </summary>
		public bool Visible
		{
			get
			{
				// Visibility is recomputed up the whole parent chain, so collapsing any ancestor
				// hides every item below it without touching the descendants.
				var parent = this.Parent;
				// only consider item visible when:
				// 1) it does not have a parent (i.e. it's a root element), or
				// 2) its parent both is visible and expanded
				return (parent == null)
					|| (parent.Visible && !parent.IsCollapsed);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this item is collapsed.
		/// Triggers <see cref="CollapsedChanged"/> when the value changes.
		/// </summary>
		public bool IsCollapsed
		{
			get
			{
				return this.isCollapsed;
			}

			set
			{
				// The event fires only on a real change, so repeated Expand or Collapse calls
				// raise nothing.
				if (this.isCollapsed != value)
				{
					this.isCollapsed = value;
					this.CollapsedChanged?.Invoke(this);
				}
			}
		}

		/// <summary>
		/// Gets a macrofilter display name, as stated in <see cref="ProgramEditor.FilterContainer.Caption"/>.
		/// </summary>
		public string Name
		{
			get { return this.FilterContainer.Caption; }
		}

		/// <summary>
		/// Gets a count of children active in this item.
		/// </summary>
		public int ChildrenCount { get; private set; }
		#endregion


		#region Constructors and deconstructors
		/// <summary>
		/// Initializes a new instance of the <see cref="NavigationItem"/> class.
		/// </summary>
		/// <param name="modelItem">Macrofilter the item is to be constructed
		///   upon.</param>
		/// <param name="parent">Parent item. <see langword="null"/> if this
		///   is a root item.</param>
		public NavigationItem(FilterContainer modelItem, NavigationItem parent = null)
		{
			// An empty container has no instance to show or caption to draw, so it is refused here
			// rather than when painting.
			if (modelItem.IsEmpty)
			{
				throw new ArgumentException(
					"Cannot create drop down item for an empty navigator item.");
			}

			this.Parent = parent;
			this.FilterContainer = modelItem;
			// The parent's count is bumped here and never lowered anywhere in this type, so items
			// must not be discarded from a parent that stays in use.
			if (this.Parent != null)
			{
				this.Parent.ChildrenCount++;
			}
		}
		#endregion


		#region Methods
		/// <summary>
		/// Converts the value of this instance to string.
		/// </summary>
		/// <returns>String representation as defined by
		///   <see cref="Name"/>.</returns>
		public override string ToString()
		{
			return this.Name;
		}

		/// <summary>
		/// Sets <see cref="IsCollapsed"/> to <see langword="false"/>.
		/// Triggers <see cref="CollapsedChanged"/> if new value differs from
		/// the old one.
		/// </summary>
		public void Expand()
		{
			this.IsCollapsed = false;
		}

		/// <summary>
		/// Sets <see cref="IsCollapsed"/> to <see langword="true"/>,
		/// changing <see cref="Visible"/> property of its children items.
		/// Triggers <see cref="CollapsedChanged"/> if new value differs from
		/// the old one.
		/// </summary>
		public void Collapse()
		{
			this.IsCollapsed = true;
		}

		/// <summary>
		/// Expands all parent items until <see cref="Parent"/> is
		/// <see langword="null"/>. Equivalent of recursively calling
		/// <code>
		/// if (item.Parent != null)
		/// {
		///     item.Parent.Expand();
		///     // ... and recursively continue changing the hierarchy
		/// }
		/// </code>
		/// </summary>
		public void Show()
		{
			// Walks upward and expands every ancestor; this item's own collapsed state is left
			// unchanged.
			for (var parent = this.Parent; parent != null; parent = parent.Parent)
			{
				parent.Expand();
			}
		}

		/// <summary>
		/// Determines if this item is a descendant of another item
		/// <paramref name="item"/>, if any. Returns <see langword="true"/> if so.
		/// If not, returns <see langword="false"/> (including the case
		/// when this items has no parent at all).
		/// </summary>
		/// <param name="item">Item to look for in the hierarchy. Cannot
		///   be <see langword="null"/>.</param>
		/// <returns>See conditions in the method description.</returns>
		public bool IsDescendantOf(NavigationItem item)
		{
			if (item == null)
			{
				throw new ArgumentNullException(nameof(item));
			}

			// Recurses up the parent chain, so depth equals Level; an item is never its own
			// descendant.
			return (this.Parent == item) || ((this.Parent != null) && this.Parent.IsDescendantOf(item));
		}

		/// <summary>
		/// Creates a new <see cref="NavigationItemState"/> instance basing
		/// only on the value of this item.
		/// </summary>
		/// <returns>Corresponding <see cref="NavigationItemState"/>.</returns>
		public NavigationItemState GetItemState()
		{
			return new NavigationItemState(this);
		}

		/// <summary>
		/// Gets a bounding rectangle for expansion box icon, as recognised
		/// at <see cref="BoundingRectangle"/>.
		/// (Actually it's just a strip on the left, so expansion icon is
		/// not strictly required to be present)
		/// </summary>
		/// <returns>Left-side (marginal) expansion rectangle.</returns>
		public Rectangle GetExpansionBoxRect()
		{
			// Indents by one step per level plus a fixed 4-pixel offset, e.g. level 2 starts at
			// Left + 2 * IndentationStep + 4.
			return new Rectangle(
				BoundingRectangle.Left + NavigationItemRenderer.IndentationStep * this.Level + 4,
				BoundingRectangle.Top,
				NavigationItemRenderer.ExpandIconMargin,
				BoundingRectangle.Height);
		}

		internal Rectangle GetTextRect()
		{
			// The text begins after the expansion strip and a macro image width and runs to the
			// right edge of the item.
			return Rectangle.FromLTRB(
				this.GetExpansionBoxRect().Right + NavigationItemRenderer.MacroImageWidth,
				BoundingRectangle.Top,
				BoundingRectangle.Right,
				BoundingRectangle.Bottom);
		}
		#endregion
		#endregion
	}
}
