namespace WelreVio.Program
{
    /// <summary>
    /// Section of a macrofilter variant.
    /// </summary>
    public enum MacrofilterVariantSectionType
    {
        /// <summary>
        /// None marks no section; the others are the variant's sections.
        /// </summary>
        None = 0,
        Initialize = 1,
        Acquire = 2,
        Process = 3,
        Finalize = 4
    }
}
