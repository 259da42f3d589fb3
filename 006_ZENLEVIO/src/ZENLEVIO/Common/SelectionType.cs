namespace ZENLEVIO.Common
{
    /// <summary>
    /// What choosing a log item in the console does with its ConsoleSelectionObject: select the
    /// object, open the module or variant holding it, or show it as the place of an error.
    /// </summary>
    public enum SelectionType
    {
        Normal,
        Complex,
        Error
    }
}
