/*
 * Bit flags constraining property parameters; Nillable is Optional|Conditional (6),
 * FundamentalType is ValueType|BoolType|String|Enum (184), and Any (255) sets all eight bits.
 */
using System;

namespace WelreVio.ProgramAnalysis
{
    [Flags]
    public enum PropertyParameterConstraint
    {
        None = 0,
        Array = 1,
        Optional = 2,
        Conditional = 4,
        ValueType = 8,
        BoolType = 16,
        String = 32,
        Structure = 64,
        Enum = 128,
        Nillable = 6,
        FundamentalType = 184,
        Any = 255
    }
}
