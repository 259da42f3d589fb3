namespace WelreVio.Repository
{
	/// <summary>
	/// Classification and placement of filters in Filters Browser and canvas side.
	/// </summary>
	public enum FilterKind
    {
        /// <summary>
        /// Native ANSI C++ filter.
        /// </summary>
        NativeFilter,

        /// <summary>
        /// Macrofilter.
        /// </summary>
        MacroFilter,

        /// <summary>
        /// Expressions filter.
        /// </summary>
        ExpressionsFilter,

        /// <summary>
        /// Parameter access block.
        /// </summary>
        ParameterAccessBlock,

        /// <summary>
        /// Unknown filter type
        /// </summary>
        UnknownFilter,

        /// <summary>
        /// Common comment block.
        /// </summary>
        CommentBlock,

        /// <summary>
        /// Operation on queues.
        /// </summary>
        QueueAccessBlock
    }
}
