/*
 * A tooltip source: whether its tip is static, and whether a point has one.
 */
using System.Drawing;

namespace WelreVio.Controls.ProgramEditor
{
    public interface IToolTipProvider
    {
        bool IsToolTipStatic { get; }

        bool HasTip(Point location);
    }
}
