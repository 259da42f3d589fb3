using System;
using System.Drawing;
using System.Windows.Forms;

namespace WelreVio.Toolbox {
    /// <summary>
    /// Defines accessibility functionality for ListViewElement.
    /// </summary>
    public class ListViewElementAccessibleObject : Control.ControlAccessibleObject {
        private readonly ListViewElement element;

        /// <summary>
        /// Creates a new instance of the ListViewElementAccessibleObject class.
        /// </summary>
        /// <param name="ownerControl">Parent list view control.</param>
        /// <param name="element">Described list view element.</param>
        public ListViewElementAccessibleObject(Control ownerControl, ListViewElement element)
            : base(ownerControl) {
            this.element = element;
        }

        /// <summary>
        /// Get the name of the accessible object.
        /// </summary>
        public override string Name {
            get { return "ListViewElement: " + element.Name; }
        }

        /// <summary>
        /// Get a child accessible object based on index.
        /// </summary>
        /// <param name="index">Index of child accessible object.</param>
        /// <returns>Always null, the element has no children.</returns>
        public override AccessibleObject GetChild(int index) {
            return null;
        }

        /// <summary>
        /// Gets the number of children in the group.
        /// </summary>
        /// <returns>Always 0.</returns>
        public override int GetChildCount() {
            return 0;
        }

        /// <summary>
        /// Get bounds of the accessible object's frame.
        /// </summary>
        public override Rectangle Bounds {
            // Screen position is the group's origin converted through the group's parent control,
            // then offset by the element's group-relative bounds.
            get {
                Rectangle parentBounds = element.ParentGroup.Bounds;
                Point screenLocation = element.ParentGroup.Parent.PointToScreen(parentBounds.Location);

                screenLocation.Offset(element.Bounds.X, element.Bounds.Y);
                return new Rectangle(screenLocation, element.Bounds.Size);
            }
        }
    }
}
