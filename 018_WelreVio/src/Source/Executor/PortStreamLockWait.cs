using WelreVio.Program;
using ZENLEVIO.Common;
using ZENLEVIO.Forms;
using System;
using System.Windows.Forms;

namespace WelreVio.Source.Executor
{
    /// <summary>
    /// Shows a dialog lasting until a given port can be locked as serialized.
    /// The dialog is closed as soon as the lock has been acquired.
    /// </summary>
    /// <remarks>This class must be disposed.</remarks>
    class PortStreamLockWait : IDisposable
    {
        private string title;
        private WaitForm waitForm;
        private Timer timer;
        private InstancedPort port;
        private PortStreamRef portStream;

        public PortStreamLockWait(string title)
        {
            this.title = title;
        }

        public PortStreamRef Data { get { return portStream; } }

        /// <summary>
        /// Shows a waiting dialog with a default message, returns when the port can be serialized.
        /// </summary>
        /// <param name="port">Port to lock.</param>
        /// <param name="owner">Owner for the dialog form.</param>
        public bool WaitForLock(InstancedPort port, Control owner)
        {
            if (port == null)
            {
                throw new ArgumentNullException("port");
            }
            this.port = port;
            // A short first attempt, so the dialog only appears when the port stays busy longer
            // than 200 ms.
            if (TryLock(200))
            {
                return true;
            }

            this.waitForm = new WaitForm("WelreVio", this.title, Translator.Tr("Please wait, action will be performed after current operation is finished."), this.DummyCancelHandler);
            // A Windows Forms timer ticks on the UI thread inside the modal loop of ShowDialog, so
            // locking is retried while the dialog is open.
            this.timer = new Timer();
            this.timer.Interval = 100;
            this.timer.Tick += this.TimerOnTick;
            this.timer.Start();

            try
            {
                // Blocks until TimerOnTick closes the form after locking, or the form is closed
                // some other way.
                this.waitForm.ShowDialog(owner);
            }
            finally
            {
                this.timer.Stop();
                this.timer.Dispose();
                this.timer = null;
                this.waitForm.Dispose();
                this.waitForm = null;
            }

            // False when the dialog closed without the lock being acquired.
            return portStream != null;
        }

        private void DummyCancelHandler(object sender, EventArgs e)
        {
            // do nothing
        }

        /// <summary>Releases all resources used by this object.</summary>
        /// <remarks>Due to the nature of this class, Dispose() is recommended over calling this method.</remarks>
        public void ReleaseResource()
        {
            // Repeated calls are harmless; after the first call the stream is null.
            if (portStream != null)
            {
                portStream.Dispose();
                portStream = null;
            }
        }

        /// <summary>Cleans up all resources used by this object.</summary>
        public void Dispose()
        {
            ReleaseResource();
        }

        #region Private helper functions

        /// <summary>
        /// Once a stream is held it is kept, and the port is never locked twice.
        /// </summary>
        private bool TryLock(int timeout)
        {
            if (portStream != null)
            {
                return true;
            }

            portStream = port.LockDataStream(timeout);
            return portStream != null;
        }

        private void TimerOnTick(object sender, EventArgs eventArgs)
        {
            // A 50 ms attempt per 100 ms tick keeps the UI thread mostly free while waiting.
            if (port != null && TryLock(50))
            {
                if (timer != null)
                {
                    timer.Stop();
                }
                if (waitForm != null)
                {
                    waitForm.Close();
                }
            }
        }

        #endregion
    }
}
