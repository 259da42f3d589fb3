/*
 * Wraps the data object that a copy is filled into, so handlers of ValueDetails.Copied can add
 * their own formats to it.
 */
using System;
using System.Windows.Forms;

namespace WelreVio.Data
{
    internal class ToolCopyEventArgs : EventArgs
    {
        #region Constructors

        public ToolCopyEventArgs(IDataObject dataObject)
        {
            DataObject = dataObject;
        }

        #endregion Constructors

        #region Properties

        public IDataObject DataObject { get; private set; }

        #endregion Properties
    }
}
