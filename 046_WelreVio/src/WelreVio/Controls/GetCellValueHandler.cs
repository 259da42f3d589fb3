/*
 * A handler returns the text of one cell through its out parameter.
 */
namespace WelreVio.Controls
{
    public delegate void GetCellValueHandler(
        object sender,
        int columnId,
        int rowId,
        out string value
    );
}
