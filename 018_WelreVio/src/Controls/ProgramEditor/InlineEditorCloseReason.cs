/*
 * Lists why an inline editor closed, such as accepted or reverted.
 */
namespace WelreVio.Controls.ProgramEditor
{
    public enum InlineEditorCloseReason
    {
        Accepted,
        Abandoned,
        Reverted,
        Disposing,
        Reloading,
        Executing,
    }
}
