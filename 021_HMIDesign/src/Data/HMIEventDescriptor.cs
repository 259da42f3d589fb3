namespace HMI.Design.Data
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using WelreVio.Program;
  using HMI.Data;
  using Garmetra = Garmetra;
  using Trans = ZENLEVIO.Common.Translator;

  /// <summary>
  /// Garmetra event descriptor. Wrapper for TypeDescriptor EventDescriptor
  /// </summary>
  public class HMIEventDescriptor
  {
    /// <summary>
    /// Value of "none".
    /// </summary>
    public const int EventNoneId = -1;

    /// <summary>
    /// Value of "add".
    /// </summary>
    public const int EventAddId = -2;

    private EventDescriptor eventDescriptor;
    private IGarmetraEventConverter converter;

    private HMIControl parentControl;
    private ControlEvent controlEvent;

    private Garmetra.Enum value;

    /// <summary>
    /// Both texts are built once in the static constructor and again by Retranslate; descriptors
    /// already built keep their old texts until UpdateList runs.
    /// </summary>
    private static string noneText = null, addText = null;

    /// <summary>
    /// Static constructor.
    /// </summary>
    static HMIEventDescriptor()
    {
      Retranslate();
    }

    internal static void Retranslate()
    {
      noneText = String.Format("({0})", Trans.Tr("none"));
      addText = String.Format("<{0}>", Trans.Tr("add new..."));
    }

    internal HMIEventDescriptor(EventDescriptor eventDesc, IGarmetraEventConverter converter, HMIControl control, ControlEvent controlEvent)
    {
      if (eventDesc == null) throw new ArgumentNullException("eventDesc");
      if (control == null) throw new ArgumentNullException("control");
      if (converter == null) throw new ArgumentNullException("converter");

      this.eventDescriptor = eventDesc;
      this.converter = converter;

      this.parentControl = control;
      this.controlEvent = controlEvent;

      CreateDropdownListEnum();
    }


    /// <summary>
    /// Gets the name of the descriptor instance.
    /// </summary>
    public string Name
    {
      get { return this.eventDescriptor.Name; }
    }

    /// <summary>
    /// Gets the parent control name.
    /// </summary>
    public string ParentControlName
    {
      get { return this.parentControl.Name; }
    }

    /// <summary>
    /// Gets the service.
    /// </summary>
    public HMIControlsService ParentService
    {
      get { return this.parentControl.ParentService; }
    }

    /// <summary>
    /// Gets the converter.
    /// </summary>
    public IGarmetraEventConverter Converter
    {
      get { return converter; }
    }

    /// <summary>
    /// Gets an instance of the descriptor description text.
    /// </summary>
    public string Tip
    {
      get { return this.eventDescriptor.Description; }
    }

    /// <summary>
    /// Gets an instance of the descriptor category.
    /// </summary>
    public string Category
    {
      get { return this.eventDescriptor.Category ?? "Misc"; }
    }

    /// <summary>
    /// Gets the value.
    /// </summary>
    public Garmetra.Enum Value
    {
      get { return value; }
    }

    /// <summary>
    /// Gets a value indicating whether the Event has the default value.
    /// </summary>
    public bool IsDefault
    {
      get { return value.SelectedValue == EventNoneId; }
    }

    /// <summary>
    /// Gets the event descriptor.
    /// </summary>
    public EventDescriptor EventDescriptor
    {
      get { return eventDescriptor; }
    }


    private void CreateDropdownListEnum()
    {
      var newEnumDef = new Garmetra.EnumType();
      // The "none" entry always comes first, so index 0 is the fallback selection when no handler
      // is connected or the connected one is no longer listed.
      newEnumDef.AddItem(noneText, EventNoneId);

      var machroFilterNames = new List<string>();

      foreach (Macrofilter mf in parentControl.ParentService.ProgramModel.Macrofilters)
      {
        // Only valid, compatible procedures with no outputs are offered; SetControlHandler does
        // not check the output count, so a handler set from code may have outputs.
        if (ControlEvent.IsValidEventHandler(mf) && (mf.Outputs.Count == 0) && ControlEvent.IsEventHandlerCompatible(mf, converter))
        {
          machroFilterNames.Add(mf.Name);
        }
      }

      // Sorting happens before values are assigned, so each procedure's value is its position in
      // the sorted list, for example 0, 1, 2 for three entries, and it changes whenever the list
      // is rebuilt.
      machroFilterNames.Sort((a, b) => PortDisplayNameComparison.CompareNames(a, b));

      string currentlyConnectedMFName = null;
      if (controlEvent != null && controlEvent.Handler != null)
      {
        currentlyConnectedMFName = controlEvent.Handler.Name;
      }
      int selectedIndex = 0;
      for (int i = 0; i < machroFilterNames.Count; i++)
      {
        newEnumDef.AddItem(machroFilterNames[i], i);
        if (!string.IsNullOrEmpty(currentlyConnectedMFName) && currentlyConnectedMFName == machroFilterNames[i])
        {
          // The item count, not i, is used because "none" sits ahead of the procedures; the
          // procedure at i = 0 ends up at index 1.
          selectedIndex = newEnumDef.ItemCount - 1;
        }
      }

      // "Add new" is always last and has the value -2; SetValue ignores it, so picking it never
      // changes the binding.
      newEnumDef.AddItem(addText, EventAddId);

      value = new Garmetra.Enum(newEnumDef);
      value.Selected = selectedIndex;
    }

    internal void UpdateList()
    {
      // The event is looked up again because the handler may have been connected, changed or
      // removed since this descriptor was built.
      this.controlEvent = parentControl.FindEvent(eventDescriptor.Name);
      CreateDropdownListEnum();
    }

    /// <summary>
    /// Connects macro to control Event
    /// If object or macrofilter is null or macrofilter has wrong number of events or macrofilter is from different control, disconnects
    /// </summary>
    /// <param name="macro"> Macro to compare</param>
    public void SetControlHandler(Macrofilter macro)
    {
      if (macro != null)
      {
        // A procedure from another program, or one that no longer fits this event's arguments,
        // counts as null, so the event is disconnected rather than bound to it.
        if (macro.ParentProgram != ParentService.ProgramModel ||
            !ControlEvent.IsValidEventHandler(macro) ||
            !ControlEvent.IsEventHandlerCompatible(macro, converter))
        {
          macro = null;
        }
      }

      // Disconnecting removes the event entry entirely instead of leaving it with a null handler.
      if (macro == null && controlEvent != null)
      {
        controlEvent.Remove();
        controlEvent = null;
      }
      else if (macro != null && controlEvent == null)
      {
        controlEvent = parentControl.AddEvent(eventDescriptor.Name, macro);
      }
      else if (controlEvent != null && controlEvent.Handler != macro)
      {
        controlEvent.SetHandler(macro);
      }
    }

    internal void SetValue(Garmetra.Enum data)
    {
      if ((this.value == null) || (data == null) || (data.SelectedValue == EventAddId))
      {
        return;
      }

      // The selection is copied first; the procedure is then looked up by the selected item's
      // name, not by its number, because numbers change whenever the list is rebuilt.
      if (!this.value.TryAssignFrom(data))
      {
        return;
      }

      Macrofilter macro = null;
      if (this.value.SelectedValue != EventNoneId)
      {
        macro = parentControl.ParentService.ProgramModel.FindMacrofilter(this.value.SelectedIdent);
      }

      SetControlHandler(macro);
      // If binding failed, for example because the name was not found or the procedure was
      // rejected, the shown selection goes back to "none" so it matches the real state.
      if ((controlEvent == null) && (Value.SelectedValue != EventNoneId))
      {
        this.value.Selected = this.value.Type.asEnumType().IndexOf(EventNoneId);
      }
    }

    internal void ResetValue()
    {
      // This also runs when only the displayed value differs from "none", so the display and the
      // binding end up in step.
      if (controlEvent != null || Value.SelectedValue != EventNoneId)
      {
        this.value.Selected = this.value.Type.asEnumType().IndexOf(EventNoneId);
        SetControlHandler(null);
      }
    }
  }
}
