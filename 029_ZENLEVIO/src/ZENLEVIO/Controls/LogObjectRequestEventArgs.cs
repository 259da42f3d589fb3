using System;
using ZENLEVIO.Common;

namespace ZENLEVIO.Controls
{
    /// <summary>
    ///     Event arguments for LogObjectRequestEvent
    /// </summary>
    /// <remarks>
    ///     By default, <see cref="LogObject"/> is set to null. If LogRequestObject handler implements logic to open a log window
    /// and set its <see cref="LogObject"/> value to something else when invoked, the sender of the event can use that value.
    ///     Normally however, no log window should open up if there are no unreported issues, so the sender should check for null value.
    /// </remarks>
    public class LogObjectRequestEventArgs : EventArgs
    {
        public LogObjectRequestEventArgs(ConsoleSelectionObject logObject)
        {
            LogObject = logObject;
        }

        /// <summary>
        /// Handlers may replace this value. The sender should treat null as meaning that no log
        /// window was opened.
        /// </summary>
        public ConsoleSelectionObject LogObject { get; set; }
    }
}
