/*
 * Presents the defaults watch panel of a program canvas and builds one child item per unconnected
 * secondary input port. Children are collected once in the constructor, and the object then
 * registers itself on the watch.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace WelreVio.Controls.ProgramEditor.Accessibility
{
  internal class DefaultsWatchAccessibleObject : AccessibleObject
  {
    private DefaultsWatch watch;
    private List<AccessibleObject> watchedItems;
    private ProgramCanvas control;

    public override string Name
    {
      get { return watch.Name; }
      set { }
    }

    public override Rectangle Bounds => control.RectangleToScreen(new Rectangle(watch.Location, watch.Size), true);

    public override AccessibleRole Role => AccessibleRole.None;

    public override AccessibleStates State
    {
      get
      {
        // The watch is reported as available only in the PreviewedCompact view; every other view
        // type gives Unavailable.
        if (control.Settings.EditorViewType != EditorViewType.PreviewedCompact)
          return AccessibleStates.Unavailable;
        return AccessibleStates.Default;
      }
    }

    public ReadOnlyCollection<AccessibleObject> PreviewObjects => watchedItems.AsReadOnly();

    public DefaultsWatchAccessibleObject(DefaultsWatch watch, ProgramCanvas control)
    {
      this.watch = watch;
      this.control = control;
      // Collects the secondary input connectors that are not connected, across all blocks in view
      // order. A block with two secondary inputs, one of them wired, contributes one item. Items
      // share this canvas, so their bounds use the same coordinates.
      watchedItems = watch.View.Blocks
        .SelectMany(block => block.Connectors.OfType<BlockInputConnector>()
          .Where(c => c.ConnectorType == Program.Linq.PortConnectorType.Secondary && !c.IsConnected))
        .Select(connector => new DefaultsWatchItemAccessibleObject(watch, connector, control))
        .OfType<AccessibleObject>().ToList();
      watch.AccessibleObject = this;
    }

    public override int GetChildCount()
    {
      return watchedItems.Count;
    }

    public override AccessibleObject GetChild(int index)
    {
      return watchedItems[index];
    }

    public override string ToString()
    {
      return
        $"DefaultsWatchAccessibleObject. Bounds={Bounds}; Name={Name}; ParentName={(Parent != null ? Parent.Name : "")}";
    }
  }
}
