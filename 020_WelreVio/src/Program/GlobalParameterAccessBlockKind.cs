using System;

namespace WelreVio.Program
{
    /// <summary>
    /// Kind of global parameter access block.
    /// </summary>
    [Flags]
    public enum GlobalParameterAccessBlockKind
    {
        /// <summary>
        /// Flags; ReadWrite is both bits together.
        /// </summary>
        Read = 1,
        Write = 2,
        ReadWrite = Read | Write
    }
}
