/*
 * A view element that can be selected and reports the rectangles outlining its selection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace WelreVio.Controls.ProgramEditor
{
    public interface ISelectableProgramElement: IProgramViewElement
    {
        Boolean Selected { get; set; }
        IEnumerable<Rectangle> SelectionBounds { get; }
    }
}
