using System;

namespace WelreVio.Controls.ProgramEditor.ConnectionLines
{
    public enum ArrowDirection
    {
        Left,
        Down,
        Right,
        Up,
    }

    [Flags]
    public enum ArrowElement
    {
        None = 0,
        Conversion = 1 << 0,
        /// <summary>
        /// Alias of LeadingArrow (value 2). It is declared before its target but resolves the same.
        /// </summary>
        Normal = LeadingArrow,
        LeadingArrow = 1 << 1,
        TrailingArrow = 1 << 2,
        Singleton = 1 << 3,
        /// <summary>
        /// Value 6, both arrow bits. Testing HasFlag(Normal) is true for arrays.
        /// </summary>
        Array = TrailingArrow | Normal,
        Nullability = 1 << 4,
        /// <summary>
        /// Value 36, which includes the TrailingArrow bit.
        /// </summary>
        ElementNullability = 1 << 5 | 1 << 2,
        OpenArrow = 1 << 6,
        /// <summary>
        /// Marks of a connection's data-passing mode; the renderer draws no extra shape for them.
        /// </summary>
        Ex = 1 << 7,
        Star = 1 << 8,
        Filled = 1 << 9,
        FilledNonMutable = 1 << 10,
    }
}
