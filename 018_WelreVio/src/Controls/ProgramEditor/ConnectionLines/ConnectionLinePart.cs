/*
 * Lists the parts of a connection line, with None for no part.
 */
namespace WelreVio.Controls.ProgramEditor.ConnectionLines
{
    internal enum ConnectionLinePart
    {
        None,
        Edge,
        Arrow,
        Root,
    }
}
