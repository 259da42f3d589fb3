/*
 * Lists where a default value comes from: none, a constant, or an input.
 */
namespace WelreVio.Controls.ProgramEditor.Dialogs
{
    internal enum DefaultValueType
    {
        None,
        Constant,
        FromInput
    }
}
