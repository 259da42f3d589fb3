/*
 * Classifies a port connector as primary or secondary, with Unknown as the zero default.
 */
namespace WelreVio.Program.Linq
{
    public enum PortConnectorType
    {
        Unknown = 0,
        Primary = 1,
        Secondary = 2
    }
}
