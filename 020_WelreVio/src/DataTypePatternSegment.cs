namespace WelreVio
{
    /// <summary>
    /// Segment of a data type pattern.
    /// </summary>
    public enum DataTypePatternSegment : byte
    {
        /// <summary>
        /// Kind of one step in a data type pattern, stored in a byte.
        /// </summary>
        Root = 0,
        Array = 1,
        Optional = 2,
        Conditional = 3
    }
}
