/*
 * Supplies virtual mouse, key and paint handlers for tools working on a view panel, with mouse
 * handlers returning false by default, plus events raised when the tool's cursor, status text,
 * control set or toolbar items change. Activate and Deactivate wrap the overridable OnActivate and
 * OnDeactivate, which keep IsActive and raise Activated or Deactivated. Subclasses change cursor
 * and status through SetCursor and SetStatus so the matching events fire. Resources are released
 * in Dispose(bool), which the finalizer also calls.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;


using TallaRo.Controls;

namespace TallaRo.Data.Dialogs.Tools
{
    public abstract class ToolBase : ITool, IDisposable
    {
        protected ViewPanel viewPanel;
        protected string status;
        protected Cursor cursor;
        protected Cursor defaultCursor;
        public abstract string Description { get; }

        public event EventHandler Activated;
        public event EventHandler Deactivated;
        public event EventHandler StatusChanged;
        public event EventHandler CursorChanged;
        public event EventHandler ControlSetChanged;
        public event EventHandler ToolStripItemsChanged;

        /// <summary>
        /// Called with true from Dispose and with false from the finalizer, when other managed
        /// objects may already be finalized.
        /// </summary>
        protected abstract void Dispose(bool disposing);

        public virtual IList<Control> Controls
        {
            get { return null; }
        }

        public virtual IEnumerable<ToolStripItem> ToolStripItems
        {
            get
            {
                yield break;
            }
        }

        public virtual string GetControlTip(System.ComponentModel.Component control)
        {
            return string.Empty;
        }

        /// <summary>
        /// Win32 key-state query used by the static modifier checks below, which therefore need no
        /// event arguments.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern short GetKeyState(int keyCode);

        public Cursor Cursor
        {
            get { return cursor; }
        }

        public virtual Cursor DefaultCursor
        {
            get { return defaultCursor; }
        }

        public string Status
        {
            get { return status; }
        }

        public bool IsActive { get; private set; }

        public ToolBase(ViewPanel viewPanel)
        {
            this.viewPanel = viewPanel;
            cursor = Cursors.Arrow;
            defaultCursor = Cursors.Arrow;
        }

        /// <summary>
        /// Suppressing finalization after an explicit Dispose keeps Dispose(false) from running
        /// later.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~ToolBase()
        {
            Dispose(false);
        }

        public virtual IEnumerable<ToolStripItem> GetContextMenuItems(Point location)
        {
            yield break;
        }

        /// <summary>
        /// Stores the cursor and raises CursorChanged; writing the field directly skips the event.
        /// </summary>
        protected void SetCursor(Cursor cursor)
        {
            this.cursor = cursor;
            OnCursorChange();
        }

        protected virtual void OnCursorChange()
        {
            if (CursorChanged != null)
                CursorChanged(this, EventArgs.Empty);
        }

        public void ResetToolTip()
        {
            SetStatus(ToolStatus.Init);
        }

        /// <summary>
        /// Only Clear alters the text here; every type raises StatusChanged, and the subclasses
        /// shown set status before calling this.
        /// </summary>
        protected virtual void SetStatus(ToolStatus tipType)
        {
            if (tipType == ToolStatus.Clear)
            {
                status = "";
            }
            OnStatusChange();
        }

        protected virtual void OnStatusChange()
        {
            if (StatusChanged != null)
                StatusChanged(this, EventArgs.Empty);
        }

        public static bool IsControlPressed()
        {
            return (0 < (GetKeyState(0x11/*VK_CONTROL*/) & 0x100));
        }

        public static bool IsLControlPressed()
        {
            return (0 < (GetKeyState(0xA2/*VK_LCONTROL*/) & 0x100));
        }

        public static bool IsRControlPressed()
        {
            return (0 < (GetKeyState(0xA3/*VK_RCONTROL*/) & 0x100));
        }

        public static bool IsShiftPressed()
        {
            return (0 < (GetKeyState(0x10/*VK_SHIFT*/) & 0x100));
        }

        public virtual bool OnMouseMove(MouseEventArgs e)
        {
            return false;
        }

        /// <summary>
        /// Gives the view panel focus on any press; overrides that skip this base call do not move
        /// focus.
        /// </summary>
        public virtual bool OnMouseDown(MouseEventArgs e)
        {
            viewPanel.Focus();
            return false;
        }

        public virtual bool OnMouseUp(MouseEventArgs e)
        {
            return false;
        }

        public virtual bool OnMouseDoubleClick(MouseEventArgs e)
        {
            return false;
        }

        public virtual bool OnMouseWheel(MouseEventArgs e)
        {
            return false;
        }

        public virtual void OnKeyDown(KeyEventArgs e)
        {
        }

        public virtual void OnKeyUp(KeyEventArgs e)
        {
        }

        protected virtual void OnControlSetChanged()
        {
            if (ControlSetChanged != null)
                ControlSetChanged(this, EventArgs.Empty);
        }

        protected virtual void OnToolStripItemsChanged()
        {
            if (ToolStripItemsChanged != null)
                ToolStripItemsChanged(this, EventArgs.Empty);
        }

        public virtual void Reset()
        {
        }

        public void Activate()
        {
            OnActivate();
        }

        public void Deactivate()
        {
            OnDeactivate();
        }

        /// <summary>
        /// Sets IsActive before choosing the cursor and status and raises Activated last, so
        /// handlers see the tool fully set up; DefaultCursor is virtual, letting subclasses pick
        /// the cursor shown.
        /// </summary>
        protected virtual void OnActivate()
        {
            IsActive = true;
            SetCursor(DefaultCursor);
            SetStatus(ToolStatus.Init);
            if (Activated != null)
                Activated(this, EventArgs.Empty);
        }

        protected virtual void OnDeactivate()
        {
            IsActive = false;
            if (Deactivated != null)
                Deactivated(this, EventArgs.Empty);
        }

        public virtual void Draw(Graphics graphics)
        {
        }
    }
}
