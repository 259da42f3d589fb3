/*
 * Keeps the property and event descriptor lists that an editor shows for the designer's current
 * selection. The constructor subscribes to selection, component-change, transaction and
 * controls-service notifications. A selection change reorders the selection with the primary
 * component first, then builds property descriptors for the whole selection, keeping only those
 * every selected component shares. It then builds event descriptors for a single non-root control.
 * Writes go through SetComponentsProperty, ResetComponentProperty, SetEventData and
 * ResetEventData, which raise supressPropertyChangeEvent so that the editor's own changes do not
 * re-enter the change handlers. Outside changes made during a designer transaction are deferred
 * through propertyChangePending until the transaction closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using HMI.Controls;
using HMI.Data;

namespace HMI.Design.Data
{
  /// <summary>
  /// GARMETRA properties editor. Replacement of <see cref="PropertyGrid"/>
  /// </summary>
  public class GarmetraPropertyEditor
  {
    /// <summary>
    /// Properties offered for non-root components when no HMIBrowsableAttribute decides, matched by
    /// exact name in IsPropertyNameWhitelisted.
    /// </summary>
    private static readonly string[] editableProperties = { "Name", "Appearance", "AutoSize", "Size", "Location", "Dock", "Anchor", "Font",
      "BackColor", "ForeColor", "BorderStyle", "FlatStyle", "FlatAppearance", "Visible", "Enabled", "Text", "MaxLength", "Multiline", "TextAlign", "Image",
      "ImageAlign", "TextImageRelation", "BackgroundImage", "BackgroundImageLayout", "Checked", "Maximum", "Minimum", "Value", "Increment", "DecimalPlaces",
      "SmallChange", "LargeChange", "TickStyle", "Orientation", "SizeMode"};

    /// <summary>
    /// Used only for the designer root component, where it replaces both the browsable check and
    /// editableProperties; a root property absent here is never listed.
    /// </summary>
    private static readonly string[] rootControlEditableProperties = { "Size", "Font", "BackColor", "ForeColor", "WindowTitle",
    "WindowIcon", "WindowMode", "ToolbarVisible", "ProgramControllerVisible", "ConsoleEnabled", "PreventWindowClose",
    "BackgroundImage", "BackgroundImageLayout", "ScaleControlsOnDifferentDPI" };

    private ISelectionService selectionService;
    private IComponentChangeService changeService;
    private IDesignerHost designerHost;
    private HMIControlsService controlsService;

    /// <summary>
    /// Current selection, with the primary selection at index 0; GetComponentName, GetComponentType
    /// and InitPropertiesForComponents treat index 0 as the reference component.
    /// </summary>
    private List<object> components = new List<object>();
    private List<HMIPropertyDescriptor> properties = new List<HMIPropertyDescriptor>();
    private List<HMIEventDescriptor> events = new List<HMIEventDescriptor>();

    /// <summary>
    /// Read-only wrappers created once over properties and events, so callers see later Clear and
    /// AddRange changes through the same objects but cannot modify the lists.
    /// </summary>
    private readonly IList<HMIPropertyDescriptor> propertiesProxy;
    private readonly IList<HMIEventDescriptor> eventsProxy;

    /// <summary>
    /// True while this editor writes to components, so ComponentPropertyChange,
    /// DesignerHost_TransactionClosed and ControlsService_EventHandlersChanged ignore the
    /// notifications those writes cause.
    /// </summary>
    private bool supressPropertyChangeEvent = false;
    /// <summary>
    /// Records that a selected component changed while a designer transaction was open, so the
    /// values are reread once when it closes instead of after every change.
    /// </summary>
    private bool propertyChangePending = false;

    /// <summary>
    /// Event triggering before selection change.
    /// </summary>
    public event EventHandler BeforeSelectionChange;
    /// <summary>
    /// Event triggering after selection change.
    /// </summary>
    public event EventHandler SelectionChanged;
    /// <summary>
    /// Event triggering after property change.
    /// </summary>
    public event EventHandler PropertyChanged;
    /// <summary>
    /// Event triggering after event change.
    /// </summary>
    public event EventHandler EventChanged;


    /// <summary>
    /// The provider must supply all four services, because each one is subscribed to right away.
    /// </summary>
    internal GarmetraPropertyEditor(IServiceProvider serviceProvider)
    {
      propertiesProxy = properties.AsReadOnly();
      eventsProxy = events.AsReadOnly();

      selectionService = (ISelectionService)serviceProvider.GetService(typeof(ISelectionService));
      changeService = (IComponentChangeService)serviceProvider.GetService(typeof(IComponentChangeService));
      designerHost = (IDesignerHost)serviceProvider.GetService(typeof(IDesignerHost));
      controlsService = (HMIControlsService)serviceProvider.GetService(typeof(HMIControlsService));

      selectionService.SelectionChanged += new EventHandler(this.ComponentSelectionChanged);
      changeService.ComponentChanged += new ComponentChangedEventHandler(this.ComponentPropertyChange);
      changeService.ComponentRemoving += new ComponentEventHandler(ChangeService_ComponentRemoving);
      designerHost.TransactionClosed += new DesignerTransactionCloseEventHandler(DesignerHost_TransactionClosed);
      controlsService.EventHandlersChanged += new EventHandler(ControlsService_EventHandlersChanged);
      controlsService.PortsVisibilityChanged += ControlsService_PortsVisibilityChanged;
    }


    /// <summary>
    /// The static none and add texts are refreshed first so that each descriptor's rebuilt dropdown
    /// picks up the new strings.
    /// </summary>
    public void Retranslate()
    {
      HMIEventDescriptor.Retranslate();

      foreach (HMIEventDescriptor item in events)
      {
        item.UpdateList();
      }
    }


    private void ChangeService_ComponentRemoving(object sender, ComponentEventArgs e)
    {
      // Removing an unselected component leaves everything as is; removing any selected one
      // empties the whole editor rather than dropping just that component.
      if (!components.Contains(e.Component)) return;

      // Events are cleared here too, so event descriptors of a removed control do not remain.
      components.Clear();
      properties.Clear();
      events.Clear();
      propertyChangePending = false;
    }

    private void ComponentPropertyChange(object sender, ComponentChangedEventArgs e)
    {
      if (supressPropertyChangeEvent) return;

      if (components.Contains(e.Component))
      {
        // Several changes can arrive within one transaction, so only the flag is set here and
        // DesignerHost_TransactionClosed does a single reread.
        if (designerHost.InTransaction)
        {
          // Delay updating
          propertyChangePending = true;
          return;
        }

        propertyChangePending = false;
        UpdatePropertiesFromComponents();

        if (PropertyChanged != null) PropertyChanged(this, EventArgs.Empty);
      }
    }

    private void DesignerHost_TransactionClosed(object sender, DesignerTransactionCloseEventArgs e)
    {
      // Nothing is reread if no selected component changed during the transaction or if the editor
      // itself made the change.
      if (supressPropertyChangeEvent || !propertyChangePending) return;

      propertyChangePending = false;
      UpdatePropertiesFromComponents();

      if (PropertyChanged != null) PropertyChanged(this, EventArgs.Empty);
    }

    private void ComponentSelectionChanged(object sender, EventArgs e)
    {
      //make sure primary component is on top of list
      ICollection collection = selectionService.GetSelectedComponents();
      object[] array = new object[collection.Count];
      collection.CopyTo(array, 0);
      if (selectionService.PrimarySelection != null)
      {
        int i = Array.IndexOf(array, selectionService.PrimarySelection);
        // i is -1 when the primary selection is not among the selected components and 0 when it is
        // already first; both leave the order unchanged. Example: [A, B, C] with primary C gives i
        // = 2, and the swap yields [C, B, A].
        if (i > 0)
        {
          object o = array[0];
          array[0] = array[i];
          array[i] = o;
        }
      }

      // The same components in the same order, compared by reference, need no rebuild, so neither
      // BeforeSelectionChange nor SelectionChanged is raised.
      if (array.Length == components.Count)
      {
        bool changed = false;
        for (int i = 0; i < array.Length; i++)
        {
          if (array[i] != components[i]) { changed = true; break; }
        }

        if (!changed) return;
      }

      if (BeforeSelectionChange != null) BeforeSelectionChange(this, EventArgs.Empty);
      components.Clear();
      components.AddRange(array);
      // A pending reread belonged to the old selection and is discarded.
      propertyChangePending = false;
      //create new descriptors
      InitPropertiesForComponents();
      InitEventsForComponents();

      if (SelectionChanged != null) SelectionChanged(this, EventArgs.Empty);
    }


    /// <summary>
    /// Gets a value indicating whether Property Editor is empty.
    /// </summary>
    public bool IsEmpty
    {
      get
      {
        return components.Count == 0;
      }
    }

    /// <summary>
    /// Gets read only list of <see cref="HMIPropertyDescriptor"/>
    /// </summary>
    public IList<HMIPropertyDescriptor> Properties
    {
      get
      {
        return propertiesProxy;
      }
    }

    /// <summary>
    /// Gets read only list of <see cref="HMIEventDescriptor"/>
    /// </summary>
    public IList<HMIEventDescriptor> Events
    {
      get
      {
        return eventsProxy;
      }
    }

    /// <summary>
    /// Gets component name.
    /// </summary>
    /// <returns>Name of the component</returns>
    public string GetComponentName()
    {
      if (components.Count != 1) return null;
      IComponent component = components[0] as IComponent;
      if (component == null || component.Site == null) return null;

      return component.Site.Name;
    }

    /// <summary>
    /// Gets type of component.
    /// </summary>
    /// <returns> Type of the component</returns>
    public Type GetComponentType()
    {
      // Returns null for an empty selection or when the selected components differ in exact
      // runtime type; a derived type counts as different.
      if (components.Count == 0) return null;
      Type type = components[0].GetType();
      for (int i = 1; i < components.Count; i++)
      {
        if (type != components[i].GetType()) return null;
      }

      return type;
    }

    /// <summary>
    /// Gets the selection hash.
    /// </summary>
    /// <returns>Returns the selection hash.</returns>
    public int GetSelectionHash()
    {
      // XOR does not depend on order, so the same components selected in another order give the
      // same hash; an empty selection gives 0.
      int value = 0;
      foreach (object component in components)
      {
        value ^= component.GetHashCode();
      }

      return value;
    }

    /// <summary>
    /// Determines if the property is supported by the editor
    /// </summary>
    /// <param name="name">Property name</param>
    /// <returns>True if the property is to be supported</returns>
    public static bool IsPropertyNameWhitelisted(string name)
    {
      return Array.IndexOf(editableProperties, name) >= 0;
    }

    /// <summary>
    /// Determines if the property descriptor is editable by the editor
    /// </summary>
    /// <param name="property">PropertyDescriptor</param>
    /// <returns>True if the property is editable</returns>
    private bool IsPropertyBrowsable(PropertyDescriptor property)
    {
      // A read-only property is kept only when its type is a class, for example FlatAppearance,
      // whose inner values can still be set through the returned object.
      if (property.IsReadOnly && !property.PropertyType.IsClass) return false;
      HMIBrowsableAttribute hinfo = property.Attributes[typeof(HMIBrowsableAttribute)] as HMIBrowsableAttribute;
      // An HMIBrowsableAttribute overrides both the browsable flag and the name whitelist, in
      // either direction.
      if (hinfo != null) return hinfo.Value;
      return property.IsBrowsable && IsPropertyNameWhitelisted(property.Name);
    }

    /// <summary>
    /// Creates <see cref="HMIPropertyDescriptor"/> collection for given component.
    /// </summary>
    /// <param name="component">Component object</param>
    /// <returns>Properties of components defined by user.</returns>
    private List<HMIPropertyDescriptor> GetComponentEditableProperties(object component)
    {
      PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(component);
      // The capacity of half the property count is only an allocation estimate.
      List<HMIPropertyDescriptor> result = new List<HMIPropertyDescriptor>(properties.Count / 2);

      if (component == designerHost.RootComponent)
      {
        //use only white-listed properties of root component
        foreach (PropertyDescriptor property in properties)
        {
          if (Array.IndexOf(rootControlEditableProperties, property.Name) >= 0)
          {
            // Create may return null, and such a property is skipped.
            var descriptor = HMIPropertyDescriptor.Create(property, component);
            if (descriptor != null)
            {
              result.Add(descriptor);
            }
          }
        }
      }
      else
      {
        foreach (PropertyDescriptor property in properties)
        {
          if (IsPropertyBrowsable(property))
          {
            var descriptor = HMIPropertyDescriptor.Create(property, component);
            if (descriptor != null)
            {
              result.Add(descriptor);
            }
          }
        }
      }

      return result;
    }

    /// <summary>
    /// For given component or collection of components collect their setters.
    /// </summary>
    private void InitPropertiesForComponents()
    {
      properties.Clear();
      events.Clear();

      if (components.Count == 0) return;

      // The result is an intersection across the selection. It starts from the first component's
      // descriptors, and each further component keeps only the entries that have an equivalent on
      // it and merge successfully. For example, with a Button and a Label selected, FlatAppearance
      // drops out on the second pass because the Label has no such property.
      List<HMIPropertyDescriptor> tempProps = GetComponentEditableProperties(components[0]);

      if (components.Count > 1)
      {
        List<HMIPropertyDescriptor> testProperties = new List<HMIPropertyDescriptor>();
        for (int i = 1; i < components.Count; i++)
        {
          testProperties.Clear();
          foreach (HMIPropertyDescriptor property in GetComponentEditableProperties(components[i]))
          {
            HMIPropertyDescriptor propertyToMergeWith = tempProps.Find(p => p.IsEquivalentWith(property));
            // The surviving entry is the descriptor created for components[0], merged with the
            // others, so the final list holds those objects.
            if (propertyToMergeWith != null && propertyToMergeWith.MergeWith(property))
            {
              testProperties.Add(propertyToMergeWith);
            }
          }

          // swap lists to avoid allocating new list for each iteration
          List<HMIPropertyDescriptor> swap = tempProps;
          tempProps = testProperties;
          testProperties = swap;
        }
      }

      // Sorting by display name gives the editor a fixed order, whatever order TypeDescriptor
      // returned.
      tempProps.Sort((a, b) => PortDisplayNameComparison.CompareNames(a.Name, b.Name));

      properties.AddRange(tempProps);

      // Merged descriptors are reread from every selected component; a single component's
      // descriptors are used as Create returned them.
      if (components.Count > 1)
      {
        UpdatePropertiesFromComponents();
      }
    }


    /// <summary>
    /// Each descriptor refreshes its value from the whole current selection; nothing happens when
    /// nothing is selected.
    /// </summary>
    public void UpdatePropertiesFromComponents()
    {
      if (components.Count == 0) return;
      for (int i = 0; i < properties.Count; i++)
      {
        properties[i].ReadFromComponents(components);
      }
    }


    /// <summary>
    /// Example: "Change", component "button1" and property "Text" give "Change button1.Text"; with
    /// several components selected GetComponentName returns null and the name becomes "Change
    /// Text".
    /// </summary>
    private string MakeTransactionName(string operationName, string propertyName)
    {
      string componentName = GetComponentName();
      if (string.IsNullOrEmpty(componentName))
      {
        return string.Format("{0} {1}", operationName, propertyName);
      }

      return string.Format("{0} {1}.{2}", operationName, componentName, propertyName);
    }


    /// <summary>
    /// Make changes ready for serialization
    /// </summary>
    /// <param name="desc">an HMIPropertyDescriptor to include in SerializationStore; must exist on list for this selection</param>
    /// <param name="propertyData">New value of the property</param>
    public void SetComponentsProperty(HMIPropertyDescriptor desc, Garmetra.Data propertyData)
    {
      // Only descriptors in the current list are accepted, so one kept from an earlier selection
      // is ignored.
      if (desc == null || !properties.Contains(desc)) return;

      supressPropertyChangeEvent = true;

      try
      {
        // Several components, or a descriptor with read-only properties, are written within one
        // designer transaction so the whole change undoes as a single step.
        if (components.Count > 1 || desc.HasReadOnlyProperties)
        {
          //designer transactions need to have full UI undo support - even
          //when property goes to other value and back later

          //called only when one property changes (so no need to create nice name - for now I guess :-) )
          using (DesignerTransaction transaction = designerHost.CreateTransaction(MakeTransactionName("Change", desc.Name)))
          {
            desc.WriteToComponents(propertyData, components);
            transaction.Commit();
          }
        }
        else
        {
          desc.WriteToComponents(propertyData, components);
        }
      }
      finally
      {
        // The flag is cleared before the reread so later outside changes are handled again, and
        // the reread runs even when the write throws, so the shown values match the components.
        supressPropertyChangeEvent = false;
		//MANTIS 73044 - Changing property values of multiple selection in HMI editor messed up
        UpdatePropertiesFromComponents();
      }
    }

    /// <summary>
    /// The descriptor decides against the whole current selection whether a reset is possible.
    /// </summary>
    public bool CanResetComponentProperty(HMIPropertyDescriptor desc)
    {
      return desc.CanResetValue(components);
    }

    public void ResetComponentProperty(HMIPropertyDescriptor desc)
    {
      if (desc == null || !properties.Contains(desc)) return;

      supressPropertyChangeEvent = true;

      try
      {
        // Unlike SetComponentsProperty, only a multiple selection opens a transaction here;
        // HasReadOnlyProperties is not considered.
        if (components.Count > 1)
        {
          //called only when one property changes (so no need to create nice name - for now I guess :-) )
          using (DesignerTransaction transaction = designerHost.CreateTransaction(MakeTransactionName("Reset", desc.Name)))
          {
            desc.ResetValue(components);
            transaction.Commit();
          }
        }
        else
        {
          desc.ResetValue(components);
        }
      }
      finally
      {
        supressPropertyChangeEvent = false;
        UpdatePropertiesFromComponents();
      }
    }

    private void InitEventsForComponents()
    {
      events.Clear();
      // Events are listed only for exactly one selected component that is not the root and has an
      // HMIControl; otherwise the list stays empty.
      if (components.Count != 1) return;

      IComponent component = components[0] as IComponent;
      if (component == null) return;
      if (component == designerHost.RootComponent) return;

      HMIControl control = controlsService.FindControl(component);
      if (control == null) return;

      foreach (EventDescriptor e in TypeDescriptor.GetEvents(control.Component))
      {
        // Events whose argument type cannot be determined, or that have no event converter, are
        // left out.
        Type eventArgsType = EventTypeInfo.GetEventArgsType(e);
        if (eventArgsType == null) continue;

        IGarmetraEventConverter converter = GarmetraConverterFactory.GetEventConverter(eventArgsType);
        if (converter == null) continue;

        ControlEvent controlEvent = control.FindEvent(e.Name);
        // An event that already has a ControlEvent is listed even when GetEventVisibility hides
        // it, so existing bindings stay visible and editable.
        if (controlEvent != null || control.GetEventVisibility(e))
        {
          events.Add(new HMIEventDescriptor(e, converter, control, controlEvent));
        }
      }

      events.Sort((a, b) => PortDisplayNameComparison.CompareNames(a.Name, b.Name));
    }

    /// <summary>
    /// True when the control holds a ControlEvent that has no descriptor in the list, for example
    /// one bound to an event that was hidden and unbound when the list was built; this needs a full
    /// rebuild rather than refreshed dropdowns.
    /// </summary>
    private bool HasMissingEvents()
    {
      if (components.Count != 1) return false;

      IComponent component = components[0] as IComponent;
      if (component == null) return false;
      if (component == designerHost.RootComponent) return false;

      HMIControl control = controlsService.FindControl(component);
      if (control == null) return false;

      foreach (ControlEvent e in control.Events)
      {
        if (!events.Exists(i => i.Name == e.Name))
          return true;
      }

      return false;
    }

    private void ControlsService_EventHandlersChanged(object sender, EventArgs e)
    {
      if (supressPropertyChangeEvent) return;
      if (IsEmpty) return;

      // A missing descriptor means the set of listed events must change, so the list is rebuilt;
      // otherwise each existing dropdown is only refreshed from the program's macrofilters.
      if (HasMissingEvents())
      {
        InitEventsForComponents();
      }
      else
      {
        // With no descriptors and none missing, nothing the editor shows has changed, so
        // EventChanged is not raised.
        if (events.Count == 0) return;

        foreach (HMIEventDescriptor item in events)
        {
          item.UpdateList();
        }
      }

      if (EventChanged != null) EventChanged(this, EventArgs.Empty);
    }

    /// <summary>
    /// Visibility decides which events InitEventsForComponents lists, so the list is rebuilt for
    /// any non-empty selection; this handler ignores supressPropertyChangeEvent.
    /// </summary>
    private void ControlsService_PortsVisibilityChanged(object sender, EventArgs e)
    {
      if (IsEmpty) return;
      InitEventsForComponents();

      if (EventChanged != null) EventChanged(this, EventArgs.Empty);
    }

    /// <summary>
    /// No designer transaction is opened here; the flag keeps any EventHandlersChanged or
    /// ComponentChanged raised while SetValue rebinds the handler from rebuilding the descriptors
    /// during the edit.
    /// </summary>
    public void SetEventData(HMIEventDescriptor desc, Garmetra.Enum data)
    {
      if (desc == null || !events.Contains(desc)) return;

      supressPropertyChangeEvent = true;

      try
      {
        desc.SetValue(data);
      }
      finally
      {
        supressPropertyChangeEvent = false;
      }

    }

    /// <summary>
    /// Same guards as SetEventData; the descriptor switches back to its none entry and disconnects
    /// the handler.
    /// </summary>
    public void ResetEventData(HMIEventDescriptor desc)
    {
      if (desc == null || !events.Contains(desc)) return;

      supressPropertyChangeEvent = true;

      try
      {
        desc.ResetValue();
      }
      finally
      {
        supressPropertyChangeEvent = false;
      }
    }

  }
}
