/*
 * Presents a bunch of connection lines as a control-level accessible object. Its children are the
 * lines' accessible objects, taken from the bunch once in the constructor. Bounds are the union of
 * the children. Hit testing converts screen points to canvas coordinates before asking each line
 * whether it contains the point.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WelreVio.Controls.ProgramEditor.ConnectionLines;

namespace WelreVio.Controls.ProgramEditor.Accessibility
{
  internal class ConnectionLinesBunchAccessibleObject : Control.ControlAccessibleObject
  {
    private ConnectionLinesBunch bunch;

    public override string Name
    {
      // For example, a bunch with 3 lines is named "Bunch of 3 connection(s)".
      get { return $"Bunch of {bunch.Count} connection(s)"; }
      set { }
    }

    public override Rectangle Bounds
    {
      get
      {
        // Starts from the first child's bounds and unions the rest; an empty bunch gives
        // Rectangle.Empty.
        if (childObjects.Count > 0)
        {
          Rectangle boundsArea = childObjects[0].Bounds;
          for (int i = 1; i < childObjects.Count; ++i)
            boundsArea = Rectangle.Union(boundsArea, childObjects[i].Bounds);
          return boundsArea;
        }

        return Rectangle.Empty;
      }
    }

    public override AccessibleRole Role => AccessibleRole.None;

    public override AccessibleStates State => bunch.Visible ? AccessibleStates.Default : AccessibleStates.Invisible;

    private List<AccessibleObject> childObjects;

    public int Count => bunch.Count;

    public ReadOnlyCollection<ConnectionLineAccessibleObject> ConnectionLines => childObjects.OfType<ConnectionLineAccessibleObject>().ToList().AsReadOnly();

    public override AccessibleObject Parent => Owner.AccessibilityObject;


    public ConnectionLinesBunchAccessibleObject(ConnectionLinesBunch bunch, Control ownerControl)
      : base(ownerControl)
    {
      this.bunch = bunch;
      childObjects = ((IAccessibleHost)bunch).GetChildren();
      bunch.AccessibleObject = this;
    }

    public override AccessibleObject HitTest(int x, int y)
    {
      // x and y arrive in screen coordinates, as AccessibleObject.HitTest defines them.
      Point p = Owner.PointToClient(new Point(x, y));
      // The first containing line in child order wins; where lines overlap,
      // GetConnectionCountInPosition tells how many share the point. The loop casts each child, so
      // every child must be a ConnectionLineAccessibleObject.
      foreach (ConnectionLineAccessibleObject connectionLine in childObjects)
      {
        if (connectionLine.ConnectionLine.ContainsPoint(p))
          return connectionLine;
      }

      return null;
    }

    public int GetConnectionCountInPosition(int x, int y)
    {
      Point p = Owner.PointToClient(new Point(x, y));
      int i = 0;
      foreach (ConnectionLineAccessibleObject connectionLine in childObjects)
      {
        if (connectionLine.ConnectionLine.ContainsPoint(p))
          ++i;
      }

      return i;
    }

    public override int GetChildCount()
    {
      return childObjects.Count;
    }

    public override AccessibleObject GetChild(int index)
    {
      return childObjects[index];
    }

    public override string ToString()
    {
      return
        $"ConnectionLine. Bounds={Bounds}; Name={Name}; ParentName={(Parent != null ? Parent.Name : "")}";
    }
  }
}
