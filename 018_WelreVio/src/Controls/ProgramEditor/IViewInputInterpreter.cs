/*
 * Handles a view's mouse, keyboard and painting input and reports back through events. Changed
 * signals invalidation, CursorChangeRequested asks for a cursor change, and Finished is also
 * exposed. Finish ends the interpretation, with the cancel flag choosing cancellation, and
 * DefaultCursor gives its usual cursor.
 */
using System;
using System.Windows.Forms;

namespace WelreVio.Controls.ProgramEditor
{
    public interface IViewInputInterpreter
    {
        event InvalidateEventHandler Changed;
        event EventHandler<CursorChangeRequestEventArgs> CursorChangeRequested;
        event EventHandler Finished;

        Cursor DefaultCursor { get; }

        Boolean MouseUp(MouseEventArgs e);
        Boolean MouseDown(MouseEventArgs e);
        Boolean MouseMove(MouseEventArgs e);
        Boolean MouseWheel(MouseEventArgs e);
        void MouseLeave();
        Boolean MouseDoubleClick(MouseEventArgs e);
        void KeyDown(KeyEventArgs e);
        void KeyUp(KeyEventArgs e);
        void PaintForeground(PaintEventArgs e);
        void PaintBackground(PaintEventArgs e);
        void Finish(Boolean cancel);
    }
}
