/*
 * Categories used to group tool strip items, running from InvalidElement through Help in
 * declaration order.
 */
namespace WelreVio.Controls.ProgramEditor
{
    internal enum ToolStripItemGroup
    {
        InvalidElement,
        Edit,
        EditClass,
        Port,
        Label,
        Debug,
        ArraySync,
        IO,
        Execution,
        View,
        Conversion,
        Insertion,
        CopyPaste,
        Help,
    }
}
