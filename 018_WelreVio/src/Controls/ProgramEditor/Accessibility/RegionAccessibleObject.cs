/*
 * Presents a program region as an accessibility node. The constructor takes the children once from
 * the region's IAccessibleHost and registers this object as the host's accessible object. Name,
 * bounds and expanded state are read live from the region, but the child list stays as first
 * captured.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Controls.ProgramEditor.Accessibility;

namespace WelreVio.Controls.ProgramEditor.Accessibility
{
    internal class RegionAccessibleObject : Control.ControlAccessibleObject
    {
        private readonly Region region;
        private readonly List<AccessibleObject> childObjects;

        private ProgramCanvas ProgramEditorPanel => Owner as ProgramCanvas;

        public override string Name
        {
            get => region.Name;
            // Assignments are ignored, so the name always follows the region.
            set { }
        }

        public override Rectangle Bounds
        {
            get
            {
                // Only regions that are also view elements have a location and size; the rest
                // report an empty rectangle. The owner must be a ProgramCanvas for the conversion.
                if (region is IProgramViewElement viewElement)
                {
                    return ProgramEditorPanel.RectangleToScreen(new Rectangle(viewElement.Location, viewElement.Size), true);
                }
                return Rectangle.Empty;
            }
        }

        /// <summary>
        /// Both filters build a new list on each read, keeping child order.
        /// </summary>
        public IList<BlockAccessibleObject> Blocks => childObjects.OfType<BlockAccessibleObject>().ToList();
        public IList<FicheAccessibleObject> Fiches => childObjects.OfType<FicheAccessibleObject>().ToList();

        public override AccessibleRole Role => AccessibleRole.None;

        public override AccessibleStates State => 
            region.Expanded ? AccessibleStates.Expanded : AccessibleStates.Collapsed;

        public RegionAccessibleObject(Region region, Control ownerControl) 
            : base(ownerControl)
        {
            this.region = region;
            // The explicit cast throws if the region does not implement IAccessibleHost.
            childObjects = ((IAccessibleHost)region).GetChildren();
            ((IAccessibleHost)region).AccessibleObject = this;
        }

        public override int GetChildCount()
        {
            return childObjects?.Count ?? 0;
        }

        public override AccessibleObject GetChild(int index)
        {
            // Indexes the constructor snapshot; an index outside 0 to count-1 throws.
            return childObjects[index];
        }
    }
}
