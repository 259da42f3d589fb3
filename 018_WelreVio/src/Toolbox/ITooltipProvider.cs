/*
 * Supplies the name and tooltip text for toolbox items.
 */
using System;

namespace WelreVio.Toolbox
{
    public interface ITooltipProvider
    {
        String Name { get; }
        String ToolTip { get; }
    }
}
