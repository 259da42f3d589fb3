/*
 * Accessibility node for a region's expander button. Its bounds are the expander's rectangle
 * converted to screen coordinates by the owning ProgramCanvas, and its state mirrors the region's
 * Expanded flag, as the region's own node does.
 */
using System.Drawing;
using System.Windows.Forms;
using TallaRo.Controls.ProgramEditor.Accessibility;

namespace WelreVio.Controls.ProgramEditor.Accessibility
{
    internal class RegionExpanderButtonAccessibleObject : Control.ControlAccessibleObject
    {
        private readonly Region region;

        public RegionExpanderButtonAccessibleObject(Region region, Control ownerControl) 
            : base(ownerControl)
        {
            this.region = region;
        }

        public override Rectangle Bounds =>
            (Owner as ProgramCanvas).RectangleToScreen(region.Expander.Bounds, true);

        public override AccessibleStates State => region.Expanded
            ? AccessibleStates.Expanded
            : AccessibleStates.Collapsed;
    }
}
