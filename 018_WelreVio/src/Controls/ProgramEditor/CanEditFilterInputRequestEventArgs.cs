namespace WelreVio.Controls.ProgramEditor
{
	using System;
	using WelreVio.Program;

	/// <summary>
	/// Arguments for event notifying about potential edition of filter instance input value.
	/// </summary>
	public class CanEditFilterInputRequestEventArgs : EventArgs
	{
		/// <summary>
		/// Gets filter instance input.
		/// </summary>
		public FilterInstanceInput FilterInstanceInput { get; }

		/// <summary>
		/// Gets macrofilter instance for input <see cref="FilterInstanceInput"/>.
		/// Parent macrofilter instance of <see cref="FilterInstanceInput"/>’s filter instance.
		/// </summary>
		public MacrofilterInstance MacrofilterInstance { get; }

		/// <summary>
		/// Gets or sets a value indicating whether filter instance input value can be edited.
		/// </summary>
		public bool CanEdit { get; set; }

		/// <summary>
		/// Initializes a new instance of <see cref="CanEditFilterInputRequestEventArgs"/>.
		/// </summary>
		/// <param name="filterInstanceInput">Filter instance input.</param>
		/// <param name="macrofilterInstance">Macrofilter instance of a filter instance input.</param>
		public CanEditFilterInputRequestEventArgs(FilterInstanceInput filterInstanceInput, MacrofilterInstance macrofilterInstance)
		{
			// Both references are stored as given, with no null check, so a handler may receive
			// null in either property.
			this.FilterInstanceInput = filterInstanceInput;
			this.MacrofilterInstance = macrofilterInstance;
			// Editing starts denied; a handler must set CanEdit to true, and with no handler
			// attached the request answers false.
			this.CanEdit = false;
		}
	}
}
