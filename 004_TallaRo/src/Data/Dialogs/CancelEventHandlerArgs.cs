using System;
namespace TallaRo.Data.Dialogs {

    /// <summary>
    /// Thread dialog cancel event
    /// </summary>
    public class CancelEventHandlerArgs : EventArgs {

        /// <summary>
        /// Set to true if canceled
        /// </summary>
        public bool Canceled = false;
        /// <summary>
        /// Set to true if it is a first request
        /// </summary>
        public bool IsFirst = true;
    }
}
