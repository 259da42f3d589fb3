/*
 * Bit flags selecting output property families; All (63) is the union of the six single flags.
 */
using System;

namespace WelreVio.ProgramAnalysis
{
    [Flags]
    public enum OutputPropertyFamily
    {
        None = 0,
        Extension = 1,
        ArrayExtensions = 2,
        TypeFields = 4,
        Status = 8,
        NilExtensions = 16,
        Statistics = 32,
        All = 63
    }
}
