namespace WelreVio.Program
{
	/// <summary>
	/// Describes visibility of port in specified parent program.
	/// </summary>
	public enum PortVisibilityLevel
    {
        /// <summary>
        /// Any visibility level e.g. used if undefined.
        /// </summary>
        Any,

        /// <summary>
        /// Full visibility level (the most visible port).
        /// </summary>
        Full,

        /// <summary>
        /// Compact visibility level.
        /// </summary>
        Compact,

        /// <summary>
        /// Minimal visibility level (the most hidden port).
        /// </summary>
        Minimal
    }
}
