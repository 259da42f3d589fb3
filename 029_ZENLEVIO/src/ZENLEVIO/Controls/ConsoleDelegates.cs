using ZENLEVIO.Common;

namespace ZENLEVIO.Controls
{
    /// <summary>
    /// Supplies the object a log item links to, for items logged without one.
    /// </summary>
    public delegate ConsoleSelectionObject GetObjectForLogItem(LogItem logItem);

    /// <summary>
    /// Raised when the user opens the object a log item links to.
    /// </summary>
    public delegate void LogItemDoubleClick(object sender, LogObjectRequestEventArgs e);
}
