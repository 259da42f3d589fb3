/*
 * Presents the root segment of a connection line as a childless object named after the root. Its
 * bounds are the root's bounding rectangle in screen coordinates.
 */
using System.Drawing;
using System.Windows.Forms;
using WelreVio.Controls.ProgramEditor.ConnectionLines;

namespace WelreVio.Controls.ProgramEditor.Accessibility
{
  internal class ConnectionRootAccessibleObject : AccessibleObject
  {
    private readonly ConnectionRoot root;

    public override string Name
    {
      get { return root.Name; }
      set { }
    }

    /// <summary>
    /// Relies on the parent line's accessible object being registered and owned by a ProgramCanvas.
    /// </summary>
    public override Rectangle Bounds =>
      ((Parent as ConnectionLineAccessibleObject).OwnerControl as ProgramCanvas).RectangleToScreen(
        root.BoundingRectangle, true);

    public ConnectionLineSegmentType SegmentType => ConnectionLineSegmentType.Root;

    public override AccessibleObject Parent => root.ParentLine.AccessibleObject;

    public ConnectionRootAccessibleObject(ConnectionRoot root)
    {
      this.root = root;
    }

    public override int GetChildCount()
    {
      return 0;
    }

    public override AccessibleObject GetChild(int index)
    {
      return null;
    }

    public override string ToString()
    {
      return Name;
    }
  }
}
