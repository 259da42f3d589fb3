/*
 * Shows a modal dialog where the user picks which properties and events of a designer control are
 * offered as input ports, output ports and event entries. On construction it walks the component's
 * properties and events through TypeDescriptor, wraps each candidate in a descriptor object and
 * fills three checked lists from each descriptor's Hidden and Locked flags. Checking an item only
 * changes its descriptor; the control itself is changed when OK is pressed, which updates existing
 * ports, adds ports for newly shown members and records an undo action if the undo service is
 * active. Mouse movement over the lists drives a delayed, owner-drawn tooltip, with selectedItem
 * and selectedPortToolTipSize shared by the timer tick, Popup and Draw handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using ZENLEVIO.Common;

using HMI.Data;
using HMI.Design.Data;

namespace HMI.Design
{
  class PortsVisibilityDialog : Form
  {
    /// <summary>
    /// The control being edited: its Component is reflected over in InitLists, and its ports and
    /// event visibility are written in buttonOk_Click.
    /// </summary>
    private HMIControl      control;
    /// <summary>
    /// Item under the mouse whose tooltip is pending or shown, null when there is none; SetToolTip
    /// compares by reference so moving within one row does not restart the delay.
    /// </summary>
    private BaseDesc        selectedItem            = null;
    /// <summary>
    /// Filled by the timer tick; while it is Empty, toolTip_Popup cancels the popup.
    /// </summary>
    private Size            selectedPortToolTipSize = Size.Empty;

    /// <summary>
    /// Pixel gaps used both when measuring the tooltip and when drawing it, so both places must use
    /// the same values: padding on every side and spacing between the bold name and the tip text.
    /// </summary>
    const int padding = 7;
    const int spacing = 10;

    /// <summary>
    /// InitializeComponent must run first because the handler hookups, translation and list filling
    /// all use the designer-created fields.
    /// </summary>
    public PortsVisibilityDialog(HMIControl control)
    {
      this.control = control;
      InitializeComponent();
      // Wheel scrolling moves rows under a still mouse, so it is routed to the mouse-move handler
      // to retarget the tooltip.
      this.listInputs.MouseWheel  += list_MouseMove;
      this.listOutputs.MouseWheel += list_MouseMove;
      TranslateWindow();
      InitLists();
    }

    private void TranslateWindow()
    {
      this.Text             = string.Format(Translator.Tr("HMI Ports Visibility of '{0}'"), control.ShortLocationDescription);
      this.groupInputs.Text = Translator.Tr("Inputs");
      this.groupOutputs.Text= Translator.Tr("Outputs");
      this.buttonOk.Text    = Translator.Tr("OK");
      this.buttonCancel.Text= Translator.Tr("Cancel");
    }

    /// <summary>
    /// Splits the tab evenly between the two group boxes. With a client width of 570 and height
    /// 444: margins 2+1 and 1+2 leave 564, so halfWidth is 282 and height 440; inputs sit at (2,2),
    /// outputs at 284+1+1 = 286, ending at 568 plus its 2-pixel right margin.
    /// </summary>
    private void tabPorts_Layout(Object sender, LayoutEventArgs e)
    {
      int halfWidth = (this.tabPorts.ClientSize.Width - this.groupInputs.Margin.Horizontal - this.groupOutputs.Margin.Horizontal) / 2;
      int height = this.tabPorts.ClientSize.Height - this.groupInputs.Margin.Vertical;
      this.groupInputs.SuspendLayout();
      this.groupInputs.Size = new Size(halfWidth, height);
      this.groupInputs.Location = new Point(this.groupInputs.Margin.Left, this.groupInputs.Margin.Top);
      this.groupInputs.ResumeLayout();
      this.groupOutputs.SuspendLayout();
      this.groupOutputs.Size = new Size(halfWidth, height);
      this.groupOutputs.Location = new Point(this.groupInputs.Right + this.groupInputs.Margin.Right + this.groupOutputs.Margin.Left, this.groupInputs.Margin.Top);
      this.groupOutputs.ResumeLayout();
    }

    /// <summary>
    /// Nullable types are unwrapped first, then only string and non-enum value types pass; int?
    /// gives true, while an enum, class or array gives false.
    /// </summary>
    private bool IsTypeAccessible(Type type)
    {
      Type underlyingType = Nullable.GetUnderlyingType(type);
      if (underlyingType != null)
        type = underlyingType;

      if (type == typeof(String))
        return true;

      if (type.IsValueType && !type.IsEnum)
        return true;

      return false;
    }

    /// <summary>
    /// Precedence: a moved-port attribute always hides, an HMIBrowsable attribute decides outright,
    /// otherwise the rule below applies. Since &amp;&amp; binds tighter than ||, a name in
    /// accessibleProperties qualifies even when the property is not browsable.
    /// </summary>
    private bool IsPropertyBrowsable(PropertyDescriptor property)
    {
      if (property.Attributes[typeof(HMIPortMovedAttribute)] != null)
        return false;
      HMIBrowsableAttribute browsable = property.Attributes[typeof(HMIBrowsableAttribute)] as HMIBrowsableAttribute;
      if (browsable != null)
        return browsable.Value;
      return property.IsBrowsable && GarmetraPropertyEditor.IsPropertyNameWhitelisted(property.Name) ||
             Array.IndexOf(accessibleProperties, property.Name) >= 0;
    }

    /// <summary>
    /// An HMIBrowsable attribute decides outright; otherwise only browsable events qualify, either
    /// by name in accessibleEvents or as an "XChanged" event whose property X is browsable, a
    /// registered output, or marked as an output by its port attribute.
    /// </summary>
    private bool IsEventBrowsable(EventDescriptor e)
    {
      HMIBrowsableAttribute browsable = e.Attributes[typeof(HMIBrowsableAttribute)] as HMIBrowsableAttribute;
      if (browsable != null)
        return browsable.Value;
      if (e.IsBrowsable)
      {
        if (Array.IndexOf(accessibleEvents, e.Name) >= 0)
          return true;
        if (e.Name.EndsWith(eventChanged))
        {
          // Removes the suffix, so "TextChanged" gives "Text"; an event named just "Changed" gives
          // an empty name and is rejected.
          String propertyName = e.Name.Substring(0, e.Name.Length - eventChangedIdx);
          if (!String.IsNullOrEmpty(propertyName))
          {
            PropertyDescriptor property = TypeDescriptor.GetProperties(control.Component)[propertyName];
            if (property != null)
            {
              if (IsPropertyBrowsable(property) || ControlsManager.GetControlHasOutput(control.Component.GetType(), property.Name))
                return true;
              HMIPortPropertyAttribute portPropAttr = property.Attributes[typeof(HMIPortPropertyAttribute)] as HMIPortPropertyAttribute;
              if (portPropAttr != null && portPropAttr.IsOutput)
                return true;
            }
          }
        }
      }
      return false;
    }

    /// <summary>
    /// For each property the input and output decisions are made independently, so one member can
    /// appear in both lists. In each decision an existing port wins and keeps its hidden and
    /// connected state, then an explicit port attribute decides, then registration in
    /// ControlsManager or a browsable simple type; new candidates start hidden.
    /// </summary>
    private void InitLists()
    {
      List<InputDesc>   inputs  = new List<InputDesc>();
      List<OutputDesc>  outputs = new List<OutputDesc>();
      List<EventDesc>   events  = new List<EventDesc>();
      foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(control.Component))
      {
        if (property.Name == "Name")
          continue;
        Type portType = property.PropertyType;

        // Properties whose type has no converter are dropped from both lists.
        if (!GarmetraConverterFactory.HasConverter(portType))
          continue;

        HMIPortPropertyAttribute portAttr = property.Attributes[typeof(HMIPortPropertyAttribute)] as HMIPortPropertyAttribute;

        ControlInput  input    = control.FindInput(property.Name, property.GetProvider());
        if (input != null)
        {
          inputs.Add(new InputDesc(input));
        }
        else if (portAttr != null)
        {
          if (portAttr.IsInput)
          {
            InputDesc desc = new InputDesc(property);
            desc.Hidden = portAttr.IsInputHidden;
            inputs.Add(desc);
          }
        }
        else if (!property.IsReadOnly)
        {
          if (ControlsManager.GetControlHasInput(control.Component.GetType(), property.Name))
            inputs.Add(new InputDesc(property));
          else if (IsPropertyBrowsable(property) && IsTypeAccessible(portType))
            inputs.Add(new InputDesc(property));
        }

        ControlOutput output = control.FindOutput(property.Name, property.GetProvider());
        // An output found by name is reused only when it is bound to this same descriptor object;
        // otherwise the property is treated as a fresh candidate.
        if (output != null && output.ControlProperty == property)
        {
          outputs.Add(new OutputDesc(output));
        }
        else if (portAttr != null)
        {
          if (portAttr.IsOutput)
          {
            OutputDesc desc = new OutputDesc(property);
            desc.Hidden = portAttr.IsOutputHidden;
            outputs.Add(desc);
          }
        }
        else if (ControlsManager.GetControlHasOutput(control.Component.GetType(), property.Name))
          outputs.Add(new OutputDesc(property));
        else if (IsPropertyBrowsable(property) && IsTypeAccessible(portType))
          outputs.Add(new OutputDesc(property));
      }
      // Runs after the property loop so the "Changed" check below can look up outputs collected
      // from properties. An event can appear both as an output port and on the Events tab.
      foreach (EventDescriptor e in TypeDescriptor.GetEvents(control.Component))
      {
        Type eventArgsType = EventTypeInfo.GetEventArgsType(e);

        if (eventArgsType == null)
          continue;

        HMIPortPropertyAttribute portAttr = e.Attributes[typeof(HMIPortPropertyAttribute)] as HMIPortPropertyAttribute;

        ControlOutput  output  = control.FindOutput(e.Name, e.GetProvider());
        if (output != null && output.ControlProperty == e)
        {
          outputs.Add(new OutputDesc(output));
        }
        else if (portAttr != null)
        {
          if (portAttr.IsOutput)
          {
            OutputDesc desc = new OutputDesc(e);
            desc.Hidden = portAttr.IsOutputHidden;
            outputs.Add(desc);
          }
        }
        else if (ControlsManager.GetControlHasOutput(control.Component.GetType(), e.Name) || Array.IndexOf(accessiblePropertyEvents, e.Name) >= 0)
          outputs.Add(new OutputDesc(e));
        else if (e.Name.EndsWith(eventChanged))
        {
          String baseName = e.Name.Substring(0, e.Name.Length - eventChangedIdx);
          if (outputs.Find(delegate(OutputDesc o) { return o.Property.Name == baseName && o.Property.GetProvider() == null; }) != null)
            outputs.Add(new OutputDesc(e));
        }

        // Only events whose argument type has an event converter go to the Events tab; an existing
        // ControlEvent is listed locked, which shows it as indeterminate.
        if (GarmetraConverterFactory.GetEventConverter(eventArgsType) != null)
        {
          ControlEvent controlEvent = control.FindEvent(e.Name);
          if (controlEvent != null)
            events.Add(new EventDesc(controlEvent));
          else if (IsEventBrowsable(e))
          {
            EventDesc desc = new EventDesc(e);
            desc.Hidden = !control.GetEventVisibility(e);
            events.Add(desc);
          }
        }
      }

      // Sorted by SortingOrder first; members without a port attribute get int.MaxValue and so
      // fall after all ordered ones, then by name.
      PortDescComparer portComparer = new PortDescComparer();
      inputs.Sort(portComparer);
      outputs.Sort(portComparer);

      events.Sort(delegate(EventDesc a, EventDesc b) { return string.Compare(a.Name, b.Name); });

      // SetItemCheckState raises ItemCheck, so list_ItemCheck runs here too; because the state
      // comes from ToCheckState it writes back the same Hidden value.
      this.listInputs.BeginUpdate();
      this.listOutputs.BeginUpdate();
      this.listEvents.BeginUpdate();
      this.listInputs.Items.Clear();
      this.listOutputs.Items.Clear();
      this.listEvents.Items.Clear();
      foreach (InputDesc item in inputs)
      {
        int index = this.listInputs.Items.Add(item);
        this.listInputs.SetItemCheckState(index, item.ToCheckState());
      }
      foreach (OutputDesc item in outputs)
      {
        int index = this.listOutputs.Items.Add(item);
        this.listOutputs.SetItemCheckState(index, item.ToCheckState());
      }
      foreach (EventDesc item in events)
      {
        int index = this.listEvents.Items.Add(item);
        this.listEvents.SetItemCheckState(index, item.ToCheckState());
      }
      this.listInputs.EndUpdate();
      this.listOutputs.EndUpdate();
      this.listEvents.EndUpdate();
    }

    /// <summary>
    /// Locked items are forced back to indeterminate, so connected ports and existing events cannot
    /// be toggled. For others, Hidden becomes true for any state except Checked.
    /// </summary>
    private void list_ItemCheck(object sender, ItemCheckEventArgs e)
    {
      CheckedListBox list = (CheckedListBox) sender;
      BaseDesc item = list.Items[e.Index] as BaseDesc;
      if (item == null)
        return;

      if (item.Locked)
      {
        e.NewValue = CheckState.Indeterminate;
        return;
      }

      item.Hidden = e.NewValue != CheckState.Checked;
    }

    /// <summary>
    /// A new item hides any shown tooltip and starts the timer, 250 ms if a tooltip is already
    /// active and 600 ms otherwise. Clearing to null deactivates the tooltip, so the next hover
    /// waits the longer delay.
    /// </summary>
    void SetToolTip(BaseDesc item)
    {
      if (item == selectedItem)
        return;
      toolTipTimer.Stop();
      selectedItem = item;
      selectedPortToolTipSize = Size.Empty;
      if (selectedItem != null)
      {
        toolTip.Hide(this);
        toolTipTimer.Interval = toolTip.Active ? 250 : 600;
        toolTipTimer.Start();
      }
      else if (toolTip.Active)
      {
        toolTip.Hide(this);
        toolTip.Active = false;
      }
    }

    /// <summary>
    /// The timer is stopped at once, so each hover shows at most one tooltip. The wrap width is the
    /// smaller of 600 and 1.5 times the inputs list width, widened to the bold name's width if that
    /// is larger; e.g. a list 239 wide gives 358.
    /// </summary>
    private void toolTipTimer_Tick(object sender, EventArgs e)
    {
      toolTipTimer.Stop();
      if (selectedItem == null)
        return;

      int maxWidth = Math.Min(600, listInputs.Width * 3 / 2);
      using (Graphics g = this.CreateGraphics())
      using (Font nameFont = new Font(SystemFonts.StatusFont, FontStyle.Bold))
      {
        SizeF nameSize = g.MeasureString(selectedItem.Name, nameFont);
        SizeF tipSize = g.MeasureString(selectedItem.Tip, SystemFonts.StatusFont, (int) Math.Max(nameSize.Width, maxWidth));
        // Width is the wider of name and tip plus padding on both sides; height is name line plus
        // tip text plus top and bottom padding plus the gap between them.
        selectedPortToolTipSize = new Size((int) Math.Ceiling(Math.Max(nameSize.Width, tipSize.Width)) + 2*padding, nameFont.Height+(int) Math.Ceiling(tipSize.Height) + 2*padding + spacing);
      }

      // Default position is below and right of the cursor, offset by three quarters of the cursor
      // height.
      Point mousePos = Control.MousePosition;
      Point toolTipLocation = new Point(mousePos.X+2, mousePos.Y + DefaultCursor.Size.Height*3/4);
      // make sure the tooltip is fully visible
      Rectangle desktopArea = Screen.FromPoint(mousePos).WorkingArea;
      // On right overflow the tooltip moves left of the cursor only if it then fits; on bottom
      // overflow it moves above the cursor only if that fits; otherwise it is left overflowing.
      if (toolTipLocation.X + selectedPortToolTipSize.Width > desktopArea.Right)
      {
        int tmpValue = mousePos.X - 4 - selectedPortToolTipSize.Width;
        if (tmpValue >= desktopArea.Left)
          toolTipLocation = new Point(tmpValue, mousePos.Y + 2);
      }
      if (toolTipLocation.Y + selectedPortToolTipSize.Height > desktopArea.Bottom)
      {
        int tmpValue = mousePos.Y - selectedPortToolTipSize.Height;
        if (tmpValue >= desktopArea.Top)
          toolTipLocation.Y = tmpValue;
      }
      // Show takes a position relative to the form, so the screen point is offset by the form's
      // Left and Top.
      toolTipLocation.X -= this.Left;
      toolTipLocation.Y -= this.Top;

      toolTip.Active = true;
      toolTip.Show(selectedItem.Tip, this, toolTipLocation);
    }

    /// <summary>
    /// Cancels any popup raised before a size was measured; otherwise imposes the measured size so
    /// Draw gets matching bounds.
    /// </summary>
    private void toolTip_Popup(object sender, PopupEventArgs e)
    {
      if (selectedItem == null || selectedPortToolTipSize.IsEmpty)
      {
        e.Cancel = true;
        return;
      }
      e.ToolTipSize = selectedPortToolTipSize;
    }

    private void toolTip_Draw(object sender, DrawToolTipEventArgs e)
    {
      if (selectedItem == null)
        return;
      using (Brush backgroundBrush = new LinearGradientBrush(e.Bounds, Color.White, SystemColors.Info, LinearGradientMode.Vertical))
        e.Graphics.FillRectangle(backgroundBrush, e.Bounds);
      // Width and height minus one keep the right and bottom border lines inside the bounds.
      e.Graphics.DrawRectangle(Pens.Black, new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width - 1, e.Bounds.Height - 1));

      // Lays out name and tip exactly as the timer tick measured them: inset by padding, then the
      // tip starts one bold line plus spacing lower.
      Rectangle contentArea = e.Bounds;
      contentArea.Inflate(-padding, -padding);
      using (Font nameFont = new Font(SystemFonts.StatusFont, FontStyle.Bold))
      {
        e.Graphics.DrawString(selectedItem.Name, nameFont, Brushes.Black, contentArea);
        contentArea.Y += nameFont.Height + spacing;
      }
      e.Graphics.DrawString(selectedItem.Tip, SystemFonts.StatusFont, Brushes.Black, contentArea);
    }

    private void list_MouseMove(object sender, MouseEventArgs e)
    {
      CheckedListBox list = (CheckedListBox) sender;
      BaseDesc item = null;
      // IndexFromPoint returns -1 below the last row, which passes null and hides the tooltip.
      int index = list.IndexFromPoint(e.Location);
      if (index != -1)
        item = list.Items[index] as BaseDesc;
      SetToolTip(item);
    }

    private void list_MouseLeave(object sender, EventArgs e)
    {
      SetToolTip(null);
    }

    /// <summary>
    /// The undo action is created before any change is applied and registered after all of them,
    /// and only when the undo proxy exists and is active.
    /// </summary>
    private void buttonOk_Click(object sender, EventArgs e)
    {
      HMIUndoToDramevanProxy ahmiUndo = control.ParentService.GetService(typeof(UndoEngine)) as HMIUndoToDramevanProxy;
      HMIControlPortsVisibilityChangeUndoAction undoAction = null;
      if (ahmiUndo != null && ahmiUndo.IsActive)
        undoAction = new HMIControlPortsVisibilityChangeUndoAction(control);

      foreach (object item in this.listInputs.Items)
      {
        InputDesc desc = item as InputDesc;
        if (desc == null)
          continue;
        // An existing port only gets its hidden flag; a shown member without a port gets a new
        // one, kept on the descriptor. Hidden members without a port are left alone, so no port is
        // created for them.
        if (desc.Input != null)
          desc.Input.IsHidden = desc.Hidden;
        else if (!desc.Hidden)
          desc.Input = control.AddInput(desc.Property.Name, desc.Property.GetProvider());
      }
      foreach (object item in this.listOutputs.Items)
      {
        OutputDesc desc = item as OutputDesc;
        if (desc == null)
          continue;
        if (desc.Output != null)
          desc.Output.IsHidden = desc.Hidden;
        else if (!desc.Hidden)
          desc.Output = control.AddOutput(desc.Property.Name, desc.Property.GetProvider());
      }
      foreach (object item in this.listEvents.Items)
      {
        EventDesc desc = item as EventDesc;
        if (desc == null)
          continue;
        // Every listed event is written, including locked ones, which are always made visible.
        control.SetEventVisibility(desc.Event, !desc.Hidden);
      }
      if (undoAction != null && ahmiUndo != null && ahmiUndo.IsActive)
        ahmiUndo.AddUndoAction(undoAction);

      DialogResult = DialogResult.OK;
      Close();
    }

    /// <summary>
    /// Nothing on the control was changed while the dialog was open, so cancelling needs no
    /// rollback.
    /// </summary>
    private void buttonCancel_Click(object sender, EventArgs e)
    {
      DialogResult = DialogResult.Cancel;
      Close();
    }

    #region PortDescription

    /// <summary>
    /// Property names that IsPropertyBrowsable accepts regardless of browsability or whitelist.
    /// </summary>
    private static readonly string[] accessibleProperties = new string[] {
      "Bottom", "ContainsFocus", "Focused", "Left", "Right", "Top"
    };
    
    /// <summary>
    /// Events that InitLists always offers as output ports when no port attribute decides
    /// otherwise.
    /// </summary>
    private static readonly string[] accessiblePropertyEvents = new string[] {
      "Click", "DoubleClick", "GotFocus", "LostFocus", "MouseEnter", "MouseLeave"
    };

    const String eventChanged = "Changed";
    /// <summary>
    /// Must equal the length of eventChanged, since it is the number of characters stripped from
    /// event names.
    /// </summary>
    const int eventChangedIdx = 7;

    /// <summary>
    /// Event names that IsEventBrowsable accepts for the Events tab when the event itself is
    /// browsable.
    /// </summary>
    private static readonly string[] accessibleEvents = new string[] {
      "Click", "Deselected", "DoubleClick", "GotFocus", "ItemActivate", "ItemChecked", "KeyDown", "KeyPress",
      "KeyUp", "Layout", "LostFocus", "MouseClick", "MouseDoubleClick", "MouseDown", "MouseEnter", "MouseHover",
      "MouseLeave", "MouseMove", "MouseUp", "MouseWheel", "Move", "Resize", "Scroll", "Selected", "SplitterMoved"
    };

    /// <summary>
    /// State behind one list row; ToString supplies the row text. Locked maps to indeterminate
    /// regardless of Hidden.
    /// </summary>
    private abstract class BaseDesc
    {
      public string Name;
      public string Tip;
      public bool   Hidden;
      public bool   Locked;

      public override string ToString()
      {
        return Name;
      }

      public CheckState ToCheckState()
      {
        if (Locked)
          return CheckState.Indeterminate;
        return Hidden ? CheckState.Unchecked : CheckState.Checked;
      }
    }

    private abstract class PortDesc : BaseDesc
    {
      public MemberDescriptor Property;
      public int SortingOrder;

      protected void LoadSortingOrder(HMIPortPropertyAttribute attribute)
      {
        this.SortingOrder = (attribute != null) ? attribute.SortingOrder : int.MaxValue;
      }

      /// <summary>
      /// Members supplied by another sited component get that component's site name appended, e.g.
      /// "inValue (button1)"; otherwise the result is just prefix plus member name.
      /// </summary>
      protected static string CreatePortName(string prefix, MemberDescriptor property)
      {
        IComponent component = property.GetProvider();
        if (component != null && component.Site != null && !string.IsNullOrEmpty(component.Site.Name))
          return string.Format("{0}{1} ({2})", prefix, property.Name, component.Site.Name);
        return prefix + property.Name;
      }
    }

    /// <summary>
    /// Built either from a bare member, as a hidden and unlocked candidate with no input yet, or
    /// from an existing input, copying its hidden flag and locking it while connected.
    /// </summary>
    private class InputDesc : PortDesc
    {
      public ControlInput Input;

      public InputDesc(MemberDescriptor property)
      {
        Property  = property;
        Name      = CreatePortName("in", property);
        Tip       = property.Description;
        Hidden    = true;
        Locked    = false;
        Input     = null;
        LoadSortingOrder(property.Attributes[typeof(HMIPortPropertyAttribute)] as HMIPortPropertyAttribute);
      }

      public InputDesc(ControlInput input)
      {
        Property  = input.ControlProperty;
        Name      = CreatePortName("in", input.ControlProperty);
        Tip       = input.Tip;
        Hidden    = input.IsHidden;
        Locked    = input.IsConnected;
        Input     = input;
        LoadSortingOrder(input.PortAttribute);
      }
    }

    /// <summary>
    /// Same two construction paths as InputDesc, using the "out" prefix and an existing
    /// ControlOutput.
    /// </summary>
    private class OutputDesc : PortDesc
    {
      public ControlOutput Output;

      public OutputDesc(MemberDescriptor property)
      {
        Property  = property;
        Name      = CreatePortName("out", property);
        Tip       = property.Description;
        Hidden    = true;
        Locked    = false;
        Output    = null;
        LoadSortingOrder(property.Attributes[typeof(HMIPortPropertyAttribute)] as HMIPortPropertyAttribute);
      }

      public OutputDesc(ControlOutput output)
      {
        Property  = output.ControlProperty;
        Name      = CreatePortName("out", output.ControlProperty);
        Tip       = output.Tip;
        Hidden    = output.IsHidden;
        Locked    = output.IsConnected;
        Output    = output;
        LoadSortingOrder(output.PortAttribute);
      }
    }

    /// <summary>
    /// A bare event starts hidden until InitLists reads the control's stored visibility; an
    /// existing ControlEvent is visible and locked.
    /// </summary>
    private class EventDesc : BaseDesc
    {
      public EventDescriptor Event;

      public EventDesc(EventDescriptor e)
      {
        Event  = e;
        Name   = e.Name;
        Tip    = e.Description;
        Hidden = true;
        Locked = false;
      }

      public EventDesc(ControlEvent e)
      {
        Event  = e.Event;
        Name   = e.Event.Name;
        Tip    = e.Event.Description;
        Hidden = false;
        Locked = true;
      }
    }

    /// <summary>
    /// Orders by ascending SortingOrder and breaks ties with PortDisplayNameComparison on the
    /// display names.
    /// </summary>
    private class PortDescComparer : IComparer<PortDesc>
    {
      public int Compare(PortDesc x, PortDesc y)
      {
        if (x.SortingOrder < y.SortingOrder)
          return -1;
        if (x.SortingOrder > y.SortingOrder)
          return 1;
        return PortDisplayNameComparison.CompareNames(x.Name, y.Name);
      }
    }

    #endregion

    #region Designer

    /// <summary>
    /// components owns the tooltip and its timer, so disposing it releases both.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// The "#" texts are placeholders replaced by TranslateWindow. CheckOnClick lets a single click
    /// toggle an item, and OwnerDraw makes the tooltip rely on the Popup and Draw handlers for its
    /// size and painting.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.groupInputs = new System.Windows.Forms.GroupBox();
      this.listInputs = new System.Windows.Forms.CheckedListBox();
      this.groupOutputs = new System.Windows.Forms.GroupBox();
      this.listOutputs = new System.Windows.Forms.CheckedListBox();
      this.buttonOk = new System.Windows.Forms.Button();
      this.buttonCancel = new System.Windows.Forms.Button();
      this.toolTip = new System.Windows.Forms.ToolTip(this.components);
      this.toolTipTimer = new System.Windows.Forms.Timer(this.components);
      this.tabControl = new System.Windows.Forms.TabControl();
      this.tabPorts = new System.Windows.Forms.TabPage();
      this.tabEvents = new System.Windows.Forms.TabPage();
      this.listEvents = new System.Windows.Forms.CheckedListBox();
      this.groupInputs.SuspendLayout();
      this.groupOutputs.SuspendLayout();
      this.tabControl.SuspendLayout();
      this.tabPorts.SuspendLayout();
      this.tabEvents.SuspendLayout();
      this.SuspendLayout();
      // 
      // groupInputs
      // 
      this.groupInputs.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)));
      this.groupInputs.Controls.Add(this.listInputs);
      this.groupInputs.Location = new System.Drawing.Point(6, 6);
      this.groupInputs.Margin = new System.Windows.Forms.Padding(2, 2, 1, 2);
      this.groupInputs.Name = "groupInputs";
      this.groupInputs.Size = new System.Drawing.Size(255, 432);
      this.groupInputs.TabIndex = 0;
      this.groupInputs.TabStop = false;
      this.groupInputs.Text = "#";
      // 
      // listInputs
      // 
      this.listInputs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.listInputs.CheckOnClick = true;
      this.listInputs.Location = new System.Drawing.Point(8, 26);
      this.listInputs.Name = "listInputs";
      this.listInputs.Size = new System.Drawing.Size(239, 395);
      this.listInputs.TabIndex = 0;
      this.listInputs.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.list_ItemCheck);
      this.listInputs.MouseLeave += new System.EventHandler(this.list_MouseLeave);
      this.listInputs.MouseMove += new System.Windows.Forms.MouseEventHandler(this.list_MouseMove);
      // 
      // groupOutputs
      // 
      this.groupOutputs.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)));
      this.groupOutputs.Controls.Add(this.listOutputs);
      this.groupOutputs.Location = new System.Drawing.Point(263, 6);
      this.groupOutputs.Margin = new System.Windows.Forms.Padding(1, 2, 2, 2);
      this.groupOutputs.Name = "groupOutputs";
      this.groupOutputs.Size = new System.Drawing.Size(293, 432);
      this.groupOutputs.TabIndex = 1;
      this.groupOutputs.TabStop = false;
      this.groupOutputs.Text = "#";
      // 
      // listOutputs
      // 
      this.listOutputs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.listOutputs.CheckOnClick = true;
      this.listOutputs.Location = new System.Drawing.Point(8, 26);
      this.listOutputs.Name = "listOutputs";
      this.listOutputs.Size = new System.Drawing.Size(277, 395);
      this.listOutputs.TabIndex = 0;
      this.listOutputs.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.list_ItemCheck);
      this.listOutputs.MouseLeave += new System.EventHandler(this.list_MouseLeave);
      this.listOutputs.MouseMove += new System.Windows.Forms.MouseEventHandler(this.list_MouseMove);
      // 
      // buttonOk
      // 
      this.buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonOk.Location = new System.Drawing.Point(334, 491);
      this.buttonOk.Name = "buttonOk";
      this.buttonOk.Size = new System.Drawing.Size(120, 28);
      this.buttonOk.TabIndex = 1;
      this.buttonOk.Text = "#";
      this.buttonOk.UseVisualStyleBackColor = true;
      this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
      // 
      // buttonCancel
      // 
      this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.buttonCancel.Location = new System.Drawing.Point(460, 491);
      this.buttonCancel.Name = "buttonCancel";
      this.buttonCancel.Size = new System.Drawing.Size(120, 28);
      this.buttonCancel.TabIndex = 2;
      this.buttonCancel.Text = "#";
      this.buttonCancel.UseVisualStyleBackColor = true;
      this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
      // 
      // toolTip
      // 
      this.toolTip.Active = false;
      this.toolTip.OwnerDraw = true;
      this.toolTip.ShowAlways = true;
      this.toolTip.Draw += new System.Windows.Forms.DrawToolTipEventHandler(this.toolTip_Draw);
      this.toolTip.Popup += new System.Windows.Forms.PopupEventHandler(this.toolTip_Popup);
      // 
      // toolTipTimer
      // 
      this.toolTipTimer.Tick += new System.EventHandler(this.toolTipTimer_Tick);
      // 
      // tabControl
      // 
      this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.tabControl.Controls.Add(this.tabPorts);
      this.tabControl.Controls.Add(this.tabEvents);
      this.tabControl.Location = new System.Drawing.Point(8, 8);
      this.tabControl.Name = "tabControl";
      this.tabControl.SelectedIndex = 0;
      this.tabControl.Size = new System.Drawing.Size(578, 473);
      this.tabControl.TabIndex = 0;
      // 
      // tabPorts
      // 
      this.tabPorts.Controls.Add(this.groupInputs);
      this.tabPorts.Controls.Add(this.groupOutputs);
      this.tabPorts.Location = new System.Drawing.Point(4, 25);
      this.tabPorts.Name = "tabPorts";
      this.tabPorts.Padding = new System.Windows.Forms.Padding(3);
      this.tabPorts.Size = new System.Drawing.Size(570, 444);
      this.tabPorts.TabIndex = 0;
      this.tabPorts.Text = "Ports";
      this.tabPorts.UseVisualStyleBackColor = true;
      this.tabPorts.Layout += new System.Windows.Forms.LayoutEventHandler(this.tabPorts_Layout);
      // 
      // tabEvents
      // 
      this.tabEvents.Controls.Add(this.listEvents);
      this.tabEvents.Location = new System.Drawing.Point(4, 25);
      this.tabEvents.Name = "tabEvents";
      this.tabEvents.Padding = new System.Windows.Forms.Padding(3);
      this.tabEvents.Size = new System.Drawing.Size(570, 444);
      this.tabEvents.TabIndex = 1;
      this.tabEvents.Text = "Events";
      this.tabEvents.UseVisualStyleBackColor = true;
      // 
      // listEvents
      // 
      this.listEvents.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.listEvents.CheckOnClick = true;
      this.listEvents.FormattingEnabled = true;
      this.listEvents.Location = new System.Drawing.Point(10, 10);
      this.listEvents.Margin = new System.Windows.Forms.Padding(7);
      this.listEvents.Name = "listEvents";
      this.listEvents.Size = new System.Drawing.Size(550, 429);
      this.listEvents.TabIndex = 0;
      this.listEvents.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.list_ItemCheck);
      this.listEvents.MouseLeave += new System.EventHandler(this.list_MouseLeave);
      this.listEvents.MouseMove += new System.Windows.Forms.MouseEventHandler(this.list_MouseMove);
      // 
      // PortsVisibilityDialog
      // 
      this.AcceptButton = this.buttonOk;
      this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.buttonCancel;
      this.ClientSize = new System.Drawing.Size(592, 531);
      this.Controls.Add(this.tabControl);
      this.Controls.Add(this.buttonCancel);
      this.Controls.Add(this.buttonOk);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(350, 300);
      this.Name = "PortsVisibilityDialog";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "#";
      this.groupInputs.ResumeLayout(false);
      this.groupOutputs.ResumeLayout(false);
      this.tabControl.ResumeLayout(false);
      this.tabPorts.ResumeLayout(false);
      this.tabEvents.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.GroupBox groupInputs;
    private System.Windows.Forms.GroupBox groupOutputs;
    private System.Windows.Forms.Button buttonOk;
    private System.Windows.Forms.Button buttonCancel;
    private System.Windows.Forms.CheckedListBox listInputs;
    private System.Windows.Forms.CheckedListBox listOutputs;
    private System.Windows.Forms.ToolTip toolTip;
    private System.Windows.Forms.Timer toolTipTimer;
    private System.Windows.Forms.TabControl tabControl;
    private System.Windows.Forms.TabPage tabPorts;
    private System.Windows.Forms.TabPage tabEvents;
    private System.Windows.Forms.CheckedListBox listEvents;

    #endregion
  }
}
