/*
 * Presents the arrow segment of a connection line as a childless object. Bounds and parent are
 * resolved through the line's registered accessible object, so that object must exist before they
 * are read.
 */
using System.Drawing;
using System.Windows.Forms;
using WelreVio.Controls.ProgramEditor.ConnectionLines;

namespace WelreVio.Controls.ProgramEditor.Accessibility
{
  internal class ConnectionLineArrowAccessibleObject : AccessibleObject
  {
    private ConnectionArrow arrow;

    public override string Name
    {
      get { return arrow.Name; }
      set { }
    }

    /// <summary>
    /// Needs the parent to be a ConnectionLineAccessibleObject whose owner control is a
    /// ProgramCanvas.
    /// </summary>
    public override Rectangle Bounds => ((Parent as ConnectionLineAccessibleObject).OwnerControl as ProgramCanvas)
      .RectangleToScreen(arrow.BoundingRectangle, true);

    public string Text
    {
      get
      {
        ConnectionLinesBunch bunch = arrow.ParentLine.Parent;
        string tip = string.Empty;
        // The tip comes from the line's bunch at the arrow's location; if the bunch provides no
        // tips, an empty string is returned.
        if (bunch is IImageToolTipProvider)
          (bunch as IImageToolTipProvider).GetTip(arrow.Location, out tip, out Point _);
        return tip;
      }
    }

    public string ArrowType => arrow.Elements.ToString();

    public ConnectionLineSegmentType SegmentType => ConnectionLineSegmentType.Arrow;

    public override AccessibleObject Parent => arrow.ParentLine.AccessibleObject;

    public ConnectionLineArrowAccessibleObject(ConnectionArrow arrow)
    {
      this.arrow = arrow;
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
      return
        $"ConnectionLineArrow. Bounds={Bounds}; Name={Name}; ParentName={(Parent != null ? Parent.Name : "")}";
    }
  }
}
