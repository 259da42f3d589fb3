namespace WelreVio.Repository
{
	/// <summary>
	/// Describes what happens in the filter is and how it operates on its (usually iterable) input.
	/// </summary>
	public enum FilterType
    {
        /// <summary>
        /// Input-output relation is in the form o=f(i).
        /// E.g.: a function taking an image as input and returning an image requiring that all resources
        /// are referenced in the argument. This allows both using copied objects or in place processing at
        /// the implementation level. A proper check tells whether in place processing is permitted.
        /// However by default it is not permitted and one has to permit in place explicitly.
        /// Behaviors of some filters may be modified upon in place permittance (for furher information see the particular filter
        /// documentation).
        /// </summary>
        PureFunction,

        /// <summary>
        /// Loop accumulator is processing on arrays of various types and returns
        /// some object probably calculated from that array.
        /// Restrictions: single input, single output.
        /// </summary>
        LoopAccumulator,

        /// <summary>
        /// I/O function sets something outside of FilterEngine e.g. sets parameter values,
        /// posts something to a queue, saves to a file, etc.
        /// Restrictions: no output.
        /// Generates warning when called in array context.
        /// </summary>
        IOFunction,

        /// <summary>
        /// Loop generator is iterated upon some data and possibly some side-effects occur.
        /// Restrictions: single array input, defined recursion depth.
        /// </summary>
        LoopGenerator,

        /// <summary>
        /// I/O loop generator e.g. scanning for files in the directory, is a iterable
        /// source of information and performs I/O at the same time.
        /// Restrictions: single array input, defined recursion depth.
        /// </summary>
        IOLoopGenerator,

        /// <summary>
        /// Other e.g. mixed operations.
        /// </summary>
        Other,

        /// <summary>
        /// Static object
        /// </summary>
        StaticObject
    }
}
