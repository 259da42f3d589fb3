/*
 * Flag set of text view section kinds.
 */
using System;

namespace WelreVio.Data
{
    [Flags]
    internal enum TextViewSectionMode
    {
        None = 0,
        SimpleArray = 1,
        StructuresArray = 2,
        /// <summary>
        /// Array is 3, which combines SimpleArray and StructuresArray (1 | 2).
        /// </summary>
        Array = 3,
        Matrix = 4,
        /// <summary>
        /// Multirow is 7, which combines Array and Matrix (3 | 4).
        /// </summary>
        Multirow = 7,
        Values = 16
    }
}
