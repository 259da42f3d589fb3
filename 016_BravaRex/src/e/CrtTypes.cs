using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace e
{
    /// <summary>
    /// How far the module's initialization of one kind has gone.
    /// </summary>
    internal enum Progress
    {
        NotStarted,
        Started,
        Finished
    }

    /// <summary>
    /// Native holder of the module's load-error message; layout only.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct LanguageSupport
    {
        private long data;
    }

    /// <summary>
    /// Names this module, so its handle can be had from the type.
    /// </summary>
    internal class ThisModule
    {
    }
}
