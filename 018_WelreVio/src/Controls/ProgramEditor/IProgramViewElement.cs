/*
 * Contract for a drawable view element: position, size, name, point hit testing, painting and the
 * cursor shown over it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WelreVio.Controls.ProgramEditor
{
    public interface IProgramViewElement
    {
        Point Location { get; set; }
        Size Size { get; set; }
        String Name { get; }

        Boolean ContainsPoint(Point point);
        void Paint(PaintEventArgs e);
        Cursor GetCursor(Point location, MouseButtons buttons);
    }
}
