using System;
using System.Windows.Forms;
using System.Drawing;

namespace WelreVio.Data
{
    /// <summary>
    /// Implementation of the base interfaces for all view tools. All view tools derive from this class.
    /// </summary>
    internal abstract class DataViewToolBase : IDataViewManualTool, IDisposable
    {
        #region Public properties and events

        /// <summary>
        /// Creates the icon image for a tool strip.
        /// </summary>
        public abstract Image Icon { get; }

        /// <summary>
        /// Gets a name to be used in a tip.
        /// </summary>
        public abstract string Tip { get; set; }

        /// <summary>
        /// Triggered when the Cursor property changes.
        /// </summary>
        public event EventHandler CursorChanged;

        /// <summary>
        /// Mouse cursor that is to be displayed in an image area.
        /// </summary>
        public Cursor Cursor
        {
            get {
                return cursor;
            }
            protected set {
                // A null assignment is ignored, so the cursor keeps its previous value and no
                // CursorChanged event is raised.
                if (value != null) {
                    cursor = value;
                    OnCursorChanged();
                }
            }
        }

        #endregion

        #region Event handling methods

        /// <summary>
        /// manages an event triggered when the Cursor property changes; 
        /// </summary>
        protected virtual void OnCursorChanged()
        {
            // Handlers are read from the field each time; subscribers are notified with the tool
            // as sender.
            if (CursorChanged != null) {
                CursorChanged(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Default interface implementation

        /// <summary>
        /// Default implementation of the IDataViewManualTool interface method MouseDown. Does nothing.
        /// </summary>
        public virtual void MouseDown(IDataView sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Default implementation of the IDataViewManualTool interface method MouseUp. Does nothing.
        /// </summary>
        public virtual void MouseUp(IDataView sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Default implementation of the IDataViewManualTool interface method MouseMove. Does nothing.
        /// </summary>
        public virtual void MouseMove(IDataView sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Default implementation of the IDataViewManualTool interface method MouseLost. Does nothing.
        /// </summary>
        public virtual void MouseLost(IDataView sender, EventArgs e)
        {
        }

        /// <summary>
        /// Default implementation of the IDataViewManualTool interface method MouseWheel. Does nothing.
        /// </summary>
        public virtual void MouseWheel(IDataView sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Default implementation of the IDataViewManualTool interface method MouseDoubleClick. Does nothing.
        /// </summary>
        public virtual void MouseDoubleClick(IDataView sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Default implementation of the IDataViewManualTool interface method KeyDown. Does nothing.
        /// </summary>
        public virtual void KeyDown(IDataView sender, KeyEventArgs keyData)
        {
        }

        /// <summary>
        /// Default implementation of the IDataViewManualTool interface method KeyUp. Does nothing.
        /// </summary>
        public virtual void KeyUp(IDataView sender, KeyEventArgs keyData)
        {
        }

        /// <summary>
        /// Default implementation of the IDataViewManualTool interface method Paint. Does nothing.
        /// </summary>
        public virtual void Paint(IDataView sender, Graphics g)
        {
        }

        /// <summary>
        /// Subclasses override this to release resources; disposing is false when called from the
        /// finalizer, so managed objects must not be touched then.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            // After explicit disposal the finalizer is skipped, so Dispose(false) never runs for
            // that object.
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Private fields

        private Cursor cursor;

        #endregion

        ~DataViewToolBase()
        {
            Dispose(false);
        }
    }
}
