/*
 * Presents a hot element of a block as a childless link object named after the element's runtime
 * type name.
 */
using System.Drawing;
using System.Windows.Forms;

namespace WelreVio.Controls.ProgramEditor.Accessibility
{
  internal class HotElementAccessibleObject : AccessibleObject
  {
    private IHotElement element;
    private Control control;

    public override string Name
    {
      get { return element.GetType().Name; }
      set { }
    }

    private HotLink Link => element as HotLink;

    /// <summary>
    /// Requires the control to be a ProgramCanvas.
    /// </summary>
    public override Rectangle Bounds => (control as ProgramCanvas).RectangleToScreen(element.Bounds, true);

    public override AccessibleRole Role => AccessibleRole.Link;

    public override AccessibleStates State
    {
      get
      {
        // Only HotLink elements report visibility and enabled state. Those checks come first, so a
        // hidden link reads Invisible even while hot, and a disabled link reads ReadOnly.
        if (Link != null)
        {
          if (!Link.Visible)
            return AccessibleStates.Invisible;
          if (Link.Enabled == false)
            return AccessibleStates.ReadOnly;
        }

        if (element.IsHot == true)
          return AccessibleStates.HotTracked;

        return AccessibleStates.Default;
      }
    }

    public string Text => element.Text;

    public HotElementAccessibleObject(IHotElement element, Control control)
    {
      this.element = element;
      this.control = control;
    }

    public override int GetChildCount()
    {
      return 0;
    }
  }
}
