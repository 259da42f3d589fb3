/*
 * Names the three kinds of connection-line segment: root, edge and arrow.
 */
namespace WelreVio.Controls.ProgramEditor.Accessibility
{
    public enum ConnectionLineSegmentType
    {
        Root,
        Edge,
        Arrow,
    }
}
