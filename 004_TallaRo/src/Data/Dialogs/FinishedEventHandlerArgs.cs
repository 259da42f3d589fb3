using System;
namespace TallaRo.Data.Dialogs
{
    /// <summary>
    /// Thread dialog finished event
    /// </summary>
    public class FinishedEventHandlerArgs : EventArgs
    {
        /// <summary>
        /// Set to true if finished
        /// </summary>
        public bool Finished = false;
    }
}
