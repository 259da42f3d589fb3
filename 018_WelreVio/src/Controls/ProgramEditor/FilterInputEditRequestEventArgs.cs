namespace WelreVio.Controls.ProgramEditor
{
	using System;
	using WelreVio.Program;

	/// <summary>
	/// Event arguments for event notifying of edition of filter instance input value.
	/// </summary>
	public class FilterInputEditRequestEventArgs : EventArgs
	{
		/// <summary>
		/// Gets filter instance input.
		/// </summary>
		public FilterInstanceInput FilterInstanceInput { get; }

		/// <summary>
		/// Gets macrofilter instance for <see cref="FilterInstanceInput"/>.
		/// Parent macrofilter instance of <see cref="FilterInstanceInput"/>’s filter instance.
		/// </summary>
		public MacrofilterInstance MacrofilterInstance { get; }

		/// <summary>
		/// Initializes a new instance of <see cref="FilterInputEditRequestEventArgs"/>.
		/// </summary>
		/// <param name="filterInstanceInput">Filter instance input.</param>
		/// <param name="macrofilterInstance">Macrofilter instance of a filter instance input.</param>
		public FilterInputEditRequestEventArgs(FilterInstanceInput filterInstanceInput, MacrofilterInstance macrofilterInstance)
		{
			// Unlike the "can edit" request, these arguments carry no answer; they only announce
			// an edit that was already decided on.
			this.FilterInstanceInput = filterInstanceInput;
			// The macrofilter instance is stored unchecked and may be null if the caller passes
			// null.
			this.MacrofilterInstance = macrofilterInstance;
		}
	}
}
