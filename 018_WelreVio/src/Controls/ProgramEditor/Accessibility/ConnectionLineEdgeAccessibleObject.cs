/*
 * Presents one straight piece of a connection edge. segmentId selects which of the edge's segment
 * rectangles this object covers, and it is appended to the name, for example Name[2].
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WelreVio.Controls.ProgramEditor.ConnectionLines;

namespace WelreVio.Controls.ProgramEditor.Accessibility
{
  internal class ConnectionLineEdgeAccessibleObject : AccessibleObject
  {
    private readonly int segmentId;
    private readonly ConnectionEdge edge;

    public override string Name
    {
      get { return $"{edge.Name}[{segmentId}]"; }
      set { }
    }

    /// <summary>
    /// ElementAt walks the segment rectangles on every read, so segmentId must be below their
    /// count.
    /// </summary>
    public override Rectangle Bounds =>
      ((Parent as ConnectionLineAccessibleObject).OwnerControl as ProgramCanvas).RectangleToScreen(
        edge.SegmentRectangles.ElementAt(segmentId), true);

    public ConnectionLineSegmentType SegmentType => ConnectionLineSegmentType.Edge;

    /// <summary>
    /// Resolved through the line, which sets its accessible object only after building these
    /// children.
    /// </summary>
    public override AccessibleObject Parent => edge.ParentLine.AccessibleObject;

    public ConnectionLineEdgeAccessibleObject(ConnectionEdge edge, int segmentId)
    {
      this.segmentId = segmentId;
      this.edge = edge;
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
