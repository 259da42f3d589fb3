/*
 * Event data that carries the Cursor a sender is requesting.
 */
using System.Windows.Forms;

namespace WelreVio.Controls.ProgramEditor
{
    public class CursorChangeRequestEventArgs : System.EventArgs
    {
        public Cursor Cursor { get; private set; }

        public CursorChangeRequestEventArgs(Cursor cursor)
        {
            this.Cursor = cursor;
        }
    }
}
