namespace WelreVio.Controls.ProgramEditor
{
	/// <summary>
	/// Provides an element which can present different highlighting levels.
	/// </summary>
	internal interface IHighlightable
	{
		/// <summary>
		/// Gets or sets the level of highlighting.
		/// </summary>
		HighlightDescription Highlight { get; set; }
	}
}
