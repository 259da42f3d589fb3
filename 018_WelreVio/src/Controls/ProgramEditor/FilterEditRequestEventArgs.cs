namespace WelreVio.Controls.ProgramEditor
{
	using System;
	using WelreVio.Program;

	/// <summary>
	/// Event arguments for event notifying of edition of filter instances.
	/// </summary>
	public class FilterEditRequestEventArgs : EventArgs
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
		/// Initializes a new instance of <see cref="FilterEditRequestEventArgs"/>.
		/// </summary>
		/// <param name="filterInstance">Filter instance being edited.</param>
		/// <param name="macrofilterInstance">Macrofilter instance of <paramref name="filterInstance"/>.</param>
		public FilterEditRequestEventArgs(FilterInstance filterInstance, MacrofilterInstance macrofilterInstance)
		{
			// Both references are stored without validation; this type has no CanEdit flag, so
			// handlers cannot veto the edit through it.
			this.FilterInstance = filterInstance;
			this.MacrofilterInstance = macrofilterInstance;
		}
	}
}
