/*
 * Vertical alignment choices within a line: top, middle or bottom.
 */
namespace WelreVio.Controls.ProgramEditor.Layout
{
    internal enum LineAdjustment
    {
        Top,
        Middle,
        Bottom
    }
}
