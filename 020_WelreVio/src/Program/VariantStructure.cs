namespace WelreVio.Program
{
	/// <summary>
	/// Describes structure of macrofilter variant.
	/// </summary>
	public enum VariantStructure
    {
        /// <summary>
        /// Variant has parameters and canvas only.
        /// </summary>
        Basic,

        /// <summary>
        /// Variant is error handler (behavior similar to basic except adding handble exception section).
        /// </summary>
        ErrorHandler
    }
}
