namespace WelreVio.Program
{
	/// <summary>
	/// Defines how a macrofilter variant section should be shown.
	/// </summary>
	public enum SectionsVisibility
    {
        /// <summary>
        /// Hides the section entirely.
        /// </summary>
        Hidden,
        /// <summary>
        /// Shows the section normally.
        /// </summary>
        Visible,
        /// <summary>
        /// Shows the section but its contents is read-only.
        /// </summary>
        Disabled
    }

}
