/*
 * Presents selection flags as an indexable, enumerable list of Booleans with a count.
 */
using System;
using System.Collections.Generic;

namespace WelreVio.Controls.ProgramEditor
{
    internal interface ISelectionFacade : IEnumerable<Boolean>
    {
        Int32 Count { get; }

        Boolean this[Int32 index] { get; set; }
    }
}
