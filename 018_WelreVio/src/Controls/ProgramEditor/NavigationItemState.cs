namespace WelreVio.Controls.ProgramEditor
{
	/// <summary>
	/// Represents a structure holding full navigation item state.
	/// </summary>
	internal struct NavigationItemState
	{
		#region Public API
		#region Properties
		/// <summary>
		/// Gets the default navigation item state.
		/// </summary>
		public static NavigationItemState Default { get; }

		/// <summary>
		/// Gets the indentation of the item, equal to its level in the hierarchy.
		/// </summary>
		public int Indentation { get; private set; }

		/// <summary>
		/// Gets a value describing whether the item is expanded, or
		/// <see langword="null"/> if the item has no children.
		/// </summary>
		public bool? Expanded { get; private set; }

		/// <summary>
		/// Gets a value indicating whether the item can be expanded.
		/// </summary>
		public bool CanExpand
		{
			// Only items with children carry an Expanded value, so a leaf can never expand.
			get { return this.Expanded != null; }
		}
		#endregion


		#region Constructors and deconstructors
		/// <summary>
		/// Initializes a new instance of the <see cref="NavigationItemState"/> struct.
		/// </summary>
		/// <param name="item">Item to create state for.</param>
		public NavigationItemState(NavigationItem item)
		{
			// Indentation is taken as the level at creation time; later reparenting or collapsing
			// does not update this snapshot.
			this.Indentation = item.Level;
			if (item.HasChildren)
			{
				// Expanded is the inverse of IsCollapsed, captured once.
				this.Expanded = !item.IsCollapsed;
			}
			else
			{
				this.Expanded = null;
			}
		}
		#endregion


		#region Methods
		/// <summary>
		/// Converts the value of this instance to string.
		/// </summary>
		/// <returns>String representation.</returns>
		public override string ToString()
		{
			// Returns the type name only; the state values are not part of the text.
			return nameof(NavigationItemState);
		}
		#endregion
		#endregion
	}
}
