namespace WelreVio.Program
{
	/// <summary>
	/// Describes how the port should be displayed in certain visibility mode.
	/// </summary>
	public enum PortDefaultHiddenState
    {
        /// <summary>
        /// Port should be visible in every visibility mode unless it was explicitly hidden by HIDEME attribute to false.
        /// </summary>
        Visible,

        /// <summary>
        /// Port should be visible in full visibility mode only.
        /// </summary>
        HiddenInCompact,

        /// <summary>
        /// Port should be visible only in full or compact visibility mode.
        /// </summary>
        HiddenInMinimal,

        /// <summary>
        /// Port shoul be visible in no mode.
        /// </summary>
        Hidden
    }
}
