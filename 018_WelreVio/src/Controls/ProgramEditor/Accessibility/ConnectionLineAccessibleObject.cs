/*
 * Presents one connection line as an accessible object whose children are its drawn segments. The
 * constructor wraps each root, edge and arrow segment once, then registers itself on the line. The
 * segment objects reach their Parent and the owning canvas through that registration. Bounds,
 * state and the endpoint port objects are computed on demand from the live line.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WelreVio.Controls.ProgramEditor.ConnectionLines;

namespace WelreVio.Controls.ProgramEditor.Accessibility
{
  internal class ConnectionLineAccessibleObject : AccessibleObject
  {
    public ConnectionLine ConnectionLine { get; }

    private readonly List<AccessibleObject> segments;

    public override string Name
    {
      get { return ConnectionLine.Name; }
      set { }
    }

    public string Identifier
    {
      get
      {
        return
          $"[{ConnectionLine.SourcePortConnector.Port?.ShortLocationDescription}]->[{ConnectionLine.DestinationPortConnector.Port?.ShortLocationDescription}]";
      }
    }

    public override Rectangle Bounds
    {
      get
      {
        Rectangle firstSegmentBounds = Rectangle.Empty;
        foreach (AccessibleObject accessibleObject in segments)
        {
          // The first segment with a non-empty size seeds the union, so empty rectangles before it
          // are skipped; with no segments the result is Rectangle.Empty.
          if (firstSegmentBounds.Size.IsEmpty)
            firstSegmentBounds = accessibleObject.Bounds;
          else
            firstSegmentBounds = Rectangle.Union(firstSegmentBounds, accessibleObject.Bounds);
        }

        return firstSegmentBounds;
      }
    }

    public override AccessibleRole Role => AccessibleRole.None;

    public override AccessibleStates State
    {
      get
      {
        AccessibleStates states = AccessibleStates.None;

        // States combine as flags: for example a hidden line that is also selected reports
        // Invisible | Selected. A connection using a label is reported as Collapsed.
        if (ConnectionLine.Connection.IsUsingLabel)
          states |= AccessibleStates.Collapsed;
        if (!ConnectionLine.Visible)
          states |= AccessibleStates.Invisible;
        if (ConnectionLine.IsHot)
          states |= AccessibleStates.HotTracked;
        if (ConnectionLine.Selected)
          states |= AccessibleStates.Selected;

        // With no flag set, Default is reported instead of None.
        if (states == AccessibleStates.None)
          states = AccessibleStates.Default;

        return states;
      }
    }

    public string ConnectionType => ConnectionLine.Mode.ToString();

    public bool IsBroken => ConnectionLine.Connection.IsBroken;

    public PortAccessibleObject DestinationPortAccessibleObject
    {
      get
      {
        IInputConnector target = ConnectionLine.DestinationPortConnector;
        // A connector that hosts its own accessible object is used directly. A block port
        // connector is matched by identity among its parent block's port objects. Any other
        // connector yields null.
        if (target is IAccessibleHost)
          return (target as IAccessibleHost).AccessibleObject as PortAccessibleObject;
        if (target is BlockPortConnector)
        {
          return (((target as BlockPortConnector).ParentContainer.AccessibleObject as BlockAccessibleObject)
              .PortAccessibleObjects)
            .FirstOrDefault(c => c.Connector == target);
        }

        return null;
      }
    }

    public PortAccessibleObject SourcePortAccessibleObject
    {
      get
      {
        IOutputConnector source = ConnectionLine.SourcePortConnector;
        // A labeled portal stands in for the real source, so the lookup continues from the
        // portal's SourceConnector.
        if (source is LabeledConnectionPortal)
          source = (ConnectionLine.SourcePortConnector as LabeledConnectionPortal).SourceConnector;
        if (source is IAccessibleHost)
          return (source as IAccessibleHost).AccessibleObject as PortAccessibleObject;
        if (source is BlockPortConnector)
        {
          return (((source as BlockPortConnector).ParentContainer.AccessibleObject as BlockAccessibleObject)
              .PortAccessibleObjects)
            .FirstOrDefault(c => c.Connector == source);
        }

        return null;
      }
    }

    public ReadOnlyCollection<AccessibleObject> Segments => segments.AsReadOnly();

    public override AccessibleObject Parent => ConnectionLine.Parent.AccessibleObject;

    public Control OwnerControl { get; }

    public ConnectionLineAccessibleObject(ConnectionLine connectionLine, Control ownerControl)
    {
      OwnerControl = ownerControl;
      ConnectionLine = connectionLine;
      segments = new List<AccessibleObject>();
      // Only edges are numbered, so a root-edge-edge-arrow line gives its edges ids 0 and 1; each
      // edge object uses its id to pick its segment rectangle.
      int edgeIndex = 0;
      foreach (IProgramViewElement connectionLineSegment in connectionLine.Segments)
      {
        if (connectionLineSegment is ConnectionRoot)
          segments.Add(new ConnectionRootAccessibleObject(connectionLineSegment as ConnectionRoot));
        else if (connectionLineSegment is ConnectionEdge)
          segments.Add(
            new ConnectionLineEdgeAccessibleObject(connectionLineSegment as ConnectionEdge, edgeIndex++));
        else if (connectionLineSegment is ConnectionArrow)
          segments.Add(new ConnectionLineArrowAccessibleObject(connectionLineSegment as ConnectionArrow));
      }

      // Set only after the segment objects exist; their Parent and Bounds read it through
      // ParentLine.AccessibleObject.
      connectionLine.AccessibleObject = this;
    }

    public override int GetChildCount()
    {
      return segments.Count;
    }

    public override AccessibleObject GetChild(int index)
    {
      return segments[index];
    }

    public override string ToString()
    {
      return
        $"ConnectionLine. Bounds={Bounds}; Name={Name}; ParentName={(Parent != null ? Parent.Name : "")}";
    }
  }
}
