namespace WelreVio.Data
{
    // type of text region cell
    // used in constructing fast cell region lookup table
    internal enum CellType {
        /// <summary>
        /// Value is zero, the default for a cell that has not been classified.
        /// </summary>
        Value,
        Info,
        RowHeader,
        ColumnHeader,
        Unknown,
        Corner
    }
}
