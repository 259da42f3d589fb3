/*
 * Fills itself from block components and a view, lays out at a point, and reports the block
 * rectangle.
 */
using System.Collections.Generic;
using System.Drawing;

namespace WelreVio.Controls.ProgramEditor.Layout
{
    internal interface ILayoutTemplate
    {
        void Fill(IEnumerable<IBlockComponent> components, IProgramView view);
        void LayoutAt(Point location);
        Rectangle GetBlockRectangle();
    }
}
