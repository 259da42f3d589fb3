namespace WelreVio.Program
{
	/// <summary>
	/// Macrofilter use type of macrofilter.
	/// </summary>
	public enum MacroUseType
    {
        /// <summary>
        /// How a macrofilter is used.
        /// </summary>
        Normal,
        EventHandler,
        WorkerTask
    }
}
