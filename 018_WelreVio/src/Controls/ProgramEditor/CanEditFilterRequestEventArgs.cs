namespace WelreVio.Controls.ProgramEditor
{
	using System;
	using WelreVio.Program;

	/// <summary>
	/// Event arguments for event notifying of edition of filter instances.
	/// </summary>
	public class CanEditFilterRequestEventArgs : EventArgs
	{
		/// <summary>
		/// Gets filter instance.
		/// </summary>
		public FilterInstance FilterInstance { get; }

		/// <summary>
		/// Gets macrofilter instance of <see cref="FilterInstance"/>.
		/// </summary>
		public MacrofilterInstance MacrofilterInstance { get; }

		/// <summary>
		/// Gets or sets a value indicating whether filter instance can be edited.
		/// </summary>
		public bool CanEdit { get; set; }

		/// <summary>
		/// Initializes a new instance of <see cref="CanEditFilterRequestEventArgs"/>.
		/// </summary>
		/// <param name="filterInstance">Filter instance being edited.</param>
		/// <param name="macrofilterInstance">Macrofilter instance of <paramref name="filterInstance"/>.</param>
		public CanEditFilterRequestEventArgs(FilterInstance filterInstance, MacrofilterInstance macrofilterInstance)
		{
			// Neither argument is checked for null; the properties hold exactly what the caller
			// passed.
			this.FilterInstance = filterInstance;
			this.MacrofilterInstance = macrofilterInstance;
			// The default answer is false, so the filter stays read-only unless some handler
			// explicitly allows the edit.
			this.CanEdit = false;
		}
	}
}
