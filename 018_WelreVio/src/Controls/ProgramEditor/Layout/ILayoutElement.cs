/*
 * Contract for an element placed by the layout: its size mode, maximum size, bounds and preferred
 * size. It also supports suspending layout and resuming it, with ResumeLayout optionally
 * performing layout.
 */
using System;
using System.Drawing;

namespace WelreVio.Controls.ProgramEditor.Layout
{
    internal interface ILayoutElement
    {
        SizeMode SizeMode { get; set; }
        String Name { get; set; }
        Size Size { get; set; }
        Point Location { get; set; }
        SizeConstraint MaxSize { get; set; }
        void SetBounds(Rectangle rectangle);
        Size GetPreferredSize(Size preferredSize);
        void SuspendLayout();
        void ResumeLayout(bool performLayout);
    }
}
