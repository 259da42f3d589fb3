/*
 * Lists the port kinds: input, output, diagnostic output and register.
 */
namespace WelreVio.Controls.ProgramEditor.Dialogs
{
    internal enum PortType
    {
        Input,
        Output,
        DiagnosticOutput,
        Register
    }
}
