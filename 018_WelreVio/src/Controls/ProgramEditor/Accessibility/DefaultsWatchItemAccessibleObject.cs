/*
 * Presents one entry of the defaults watch as static text tied to a block input port, with the
 * port's formatted default value as its text. Its row spans the watch's width at the port's
 * vertical position. PortAccessibleObject links the entry back to the matching port object of the
 * owning block.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace WelreVio.Controls.ProgramEditor.Accessibility
{
  internal class DefaultsWatchItemAccessibleObject : BlockPortAccessibleObject
  {
    private DefaultsWatch watch;

    public override string Name
    {
      // Named by block index and port name, for example #3.Input for port Input on block 3.
      get { return $"#{BlockPortConnector.ParentContainer.FindBlockIndex()}.{BlockPortConnector.Name}"; }
      set { }
    }

    /// <summary>
    /// X and width come from the watch, and Y and height from the connector, so the row lines up
    /// with its port.
    /// </summary>
    public override Rectangle Bounds => EditorPanel.RectangleToScreen(new Rectangle(watch.Location.X, Connector.Location.Y,
      watch.Width, Connector.Size.Height), true);

    public override AccessibleRole Role => AccessibleRole.StaticText;

    public override AccessibleStates State
    {
      get
      {
        // Becomes Unavailable once the port is connected or when the view is not PreviewedCompact.
        if (Connector.IsConnected || EditorPanel.Settings.EditorViewType != EditorViewType.PreviewedCompact)
          return AccessibleStates.Unavailable;
        return AccessibleStates.Default;
      }
    }

    public override string Text => (Connector as BlockInputConnector).FormattedDefaultValue;

    public BlockPortAccessibleObject PortAccessibleObject => ((BlockPortConnector.ParentContainer.AccessibleObject as BlockAccessibleObject)
        .PortAccessibleObjects)
      .FirstOrDefault(ao => ao.Connector == Connector);

    private ProgramCanvas EditorPanel => Control as ProgramCanvas;

    public DefaultsWatchItemAccessibleObject(DefaultsWatch watch, BlockPortConnector connector, ProgramCanvas ownerControl)
      : base(connector, ownerControl)
    {
      this.watch = watch;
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
        $"DefaultsWatchItemAccessibleObject. Bounds={Bounds}; Name={Name}; ParentName={(Parent != null ? Parent.Name : "")}";
    }
  }
}
