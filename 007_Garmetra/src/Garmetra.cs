/*
 * Shared constants and enums for the type system: integer limits, the kinds a type reports through
 * its Kind property, and bit flags that types combine into their Settings.
 */
using System;

namespace Garmetra
{
    public static class Types
    {
        public const int    MIN_INT    = -2147483648;
        public const int    MAX_INT    = +2147483647;
        public const long   MIN_LONG   = -9223372036854775808L;
        public const long   MAX_LONG   = +9223372036854775807L;
        /// <summary>
        /// The float and double bounds are the infinities rather than the largest finite values, so
        /// every finite value compares strictly between them.
        /// </summary>
        public const float  MIN_FLOAT  = float.NegativeInfinity;
        public const float  MAX_FLOAT  = float.PositiveInfinity;
        public const double MIN_DOUBLE = double.NegativeInfinity;
        public const double MAX_DOUBLE = double.PositiveInfinity;
    }

    public enum TypeKind
    {
        NULL        = 0,
        BOOL        = 1,
        INT         = 2,
        LONG        = 3,
        FLOAT       = 4,
        DOUBLE      = 5,
        STRING      = 6,
        BLOB        = 7,
        PTR         = 8,
        LIST        = 9,
        STRUCT      = 10,
        ENUM        = 11,
        UNION       = 12,
        TYPEREF     = 13,
        ANY         = 14,
        TYPEDEF     = 15,
        CONDITIONAL = 16,
        OPTIONAL    = 17
    }

    /// <summary>
    /// Each setting is its own bit, so several can be held at once; TypeDef merges its own and its
    /// base type's flags with a bitwise OR.
    /// </summary>
    [Flags]
    public enum TypeSettings
    {
        NONE             = 0,
        HIDDEN_FIELDS    = 1 << 0,
        ACCESS           = 1 << 1,
        CREATE           = 1 << 2,
        ISGROUPING       = 1 << 3,
        ISUSERTYPE       = 1 << 4,
        INTERNAL         = 1 << 5,
        EXPAND_VALUES    = 1 << 6,
    }
}
