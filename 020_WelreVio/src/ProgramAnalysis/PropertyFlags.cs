/*
 * Combinable property flags; Default, being zero, means no flag is set.
 */
using System;

namespace WelreVio.ProgramAnalysis
{
    [Flags]
    public enum PropertyFlags
    {
        Default = 0,
        Final = 1,
        Immutable = 2,
        AllowTypeDefs = 4,
        Hidden = 8
    }
}
