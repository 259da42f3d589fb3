/*
 * Presents a fiche connector as a port accessible object and resolves what lies at the other end
 * of its connection. For an input, that is the source port of its single connection line. For an
 * output, it is the topmost destination of its bunch. Tip text, colour and the list of
 * connection-line objects are read from the connector on each access.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace WelreVio.Controls.ProgramEditor.Accessibility
{
    internal class FicheAccessibleObject : PortAccessibleObject
    {
        public override string Text
        {
          get
          {
            Rectangle r = (Connector as FicheConnector).Rect;
            // The tip is taken at the centre of the fiche rectangle: a rectangle at (10, 20) sized
            // 40x16 probes (30, 28).
            Connector.GetTip(new Point(r.X + r.Width / 2, r.Y + r.Height / 2), out var tip, out Point _);
            return tip;
          }
        }

        public Color Color
        {
          get
          {
            PortConnector portConnector = Connector;
            // Labeled portals report their own background colour; other fiches fall back to
            // LightBlue.
            if (portConnector is LabeledConnectionPortal labeledConnectionPortal)
              return labeledConnectionPortal.BackgroundColor;
            return Color.LightBlue;
          }
        }

        public int ConnectedBlockIndex
        {
          get
          {
            if (Connector is IInputConnector)
              return ((Connector as IInputConnector).ConnectionLine.SourcePortConnector as BlockPortConnector)
                .ParentContainer.FindBlockIndex();
            // An output can feed several lines, so the destination with the smallest Y is chosen.
            // ConnectedPortName applies the same rule, so both describe the same port. A connector
            // that is neither input nor output gives -1.
            if (Connector is IOutputConnector)
              return
                ((Connector as IOutputConnector).ConnectionLinesBunch.DestinationPortConnectors.OrderBy(c =>
                  c.Location.Y).First() as BlockPortConnector).ParentContainer.FindBlockIndex();
            return -1;
          }
        }

        public string ConnectedPortName
        {
          get
          {
            if (Connector is IInputConnector)
              return ((Connector as IInputConnector).ConnectionLine.SourcePortConnector as BlockPortConnector).Name;
            if (Connector is IOutputConnector)
              return
                ((Connector as IOutputConnector).ConnectionLinesBunch.DestinationPortConnectors.OrderBy(c =>
                  c.Location.Y).First() as BlockPortConnector).Name;
            return string.Empty;
          }
        }

        public ReadOnlyCollection<AccessibleObject> ConnectionLines
        {
          get
          {
            if (Connector is IInputConnector)
              return new List<AccessibleObject>()
              {
                (Connector as IInputConnector).ConnectionLine.AccessibleObject
              }.AsReadOnly();
            // An output returns one accessible object per line of its bunch; a connector that is
            // neither input nor output yields null rather than an empty list.
            if (Connector is IOutputConnector)
              return (Connector as IOutputConnector).ConnectionLinesBunch.ConnectionLines
                .Select(line => line.AccessibleObject).ToList().AsReadOnly();
            return null;
          }
        }

        public FicheAccessibleObject(FicheConnector connector, Control control) : base(connector, control)
        {
        }

        public override string ToString()
        {
          return
            $"FicheAccessibleObject. Bounds={Bounds}; Name={Name}; ParentName={(Parent != null ? Parent.Name : "")}";
        }
    }
}
