/*
 * Builds the context-menu entries for a graphical program editor, one factory method per command,
 * each returning a ToolStripItem. Every entry goes through the CreateItem overloads, which fix its
 * translated text, icon, font, group tag, shortcut, hint and enabled state. Click handlers either
 * send the edit to the shared ProgramModifier or raise one of the events so the owning editor can
 * navigate, run or answer a question. Enabled and disabled states are computed once, from the
 * model's state at the moment the item is built, so a menu should be rebuilt each time it is
 * shown. A few items, such as HidePort, update their own state after being clicked.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
namespace WelreVio.Controls.ProgramEditor
{
    using TallaRo.Controls.Drawing;
    using TallaRo.ProgramEditor.Drawing;
    using WelreVio.ProgramAnalysis;
    using WelreVio.Program;
    using WelreVio.Properties;
    using WelreVio.Repository;
    using ZENLEVIO.Common;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Linq;
    using System.Windows.Forms;
    using EditorResources = WelreVio.Resources.ProgramEditor;
    using ToolStripMenuItem = WelreVio.Controls.ToolStripMenuItem;

    public partial class ContextMenuBuilder : IEqualityComparer<ToolStripItem>, IComparer<ToolStripItem>
    {
        /// <summary>
        /// Receives every model edit triggered from these items: labels, port visibility, property
        /// outputs, structure expansion, execution mode, breakpoints and clipboard work all go
        /// through this one instance.
        /// </summary>
        private readonly ProgramModifier programModifier;
        private readonly IProgramSelectionService selectionService;
        private readonly ArraySyncVisualizationManager arraySyncManager;
        private const int characterLimit = 100;

        /// <summary>Occurs when the user requests navigation to pointed port in new view.</summary>
        public event EventHandler<PortViewEventArgs> PortShowInNewViewReuqested;

        /// <summary>Occurs when the user requests navigation to pointed port in a current view.</summary>
        public event EventHandler<PortEventArgs> PortShowInCurrentViewReuqested;

        /// <summary>Occurs when the user requests navigation to some program port.</summary>
        public event EventHandler<PortEventArgs> PortNavigationRequested;

        /// <summary>Occurs when the user requested navigation to macro filter.</summary>
        public event Action<FilterInstance> RequestedMacroNavigation;

        /// <summary>Occurs when the user requested a help for the given repository item.</summary>
        public event Action<IRepoItem> HelpActionRequested;

        /// <summary>Occurs when the user wants to know if it is possible to edit filter.</summary>
        public event Func<FilterInstance, bool> CanEditFilterRequested;

        /// <summary>Occurs when the user wants to know if it is possible to edit filter input.</summary>
        public event Func<FilterInstanceInput, bool> CanEditFilterInputRequested;

        /// <summary>Occurs when the user wants to edit filter.</summary>
        public event Action<FilterInstance, MacrofilterInstance> EditFilterRequested;

        /// <summary>Occurs when the user wants to edit filter input.</summary>
        public event Action<FilterInstanceInput, MacrofilterInstance> EditFilterInputRequested;

        /// <summary>Occurs when the user wants edit the comment of given filter.</summary>
        public event Action<FilterInstance> EditFilterCommentRequested;

        /// <summary>Occurs when the user requested an insert filter event.</summary>
        public event Action<FilterInsertionSlot> FilterInsertionRequested;

        /// <summary>Occurs when the user requested a for possible insertion slots.</summary>
        public event Func<IEnumerable<FilterInsertionSlot>> SlotsRequested;

        /// <summary>
        /// Because this event has a Func type, raising it returns only the last subscribed
        /// handler's result when several handlers are attached.
        /// </summary>
        public event Func<Macrofilter, bool> IsEditableRequested;

        /// <summary>Occurs when the user requested a check if run is possible.</summary>
        public event Func<bool> CanRunRequested;

        /// <summary>Occurs when the user requested a running program until the given element.</summary>
        public event Action<ModelElementHost> RunUntilElementRequested;

        /// <summary>
        /// Like the other Func-typed events, this returns the Control supplied by the last
        /// subscribed handler when raised.
        /// </summary>
        public event Func<Control> ParentControlRequested;

        /// <summary>
        /// Turns an EditorToolStripItemDescription into item settings. The initializer runs after
        /// the base overload has set Enabled, so its rule wins: the item is enabled when it is not
        /// marked Disabled and has a click handler, or when it has at least one subitem. For
        /// example, a submenu header with a null onClick and two subitems ends up enabled.
        /// </summary>
        private static ToolStripMenuItem CreateItem(string text, Image image, EventHandler onClick, EditorToolStripItemDescription description, IEnumerable<ToolStripItem> subitems = null)
        {
            return CreateItem(text, image, description.DialogCaller, description.Default, description.Group, onClick, item =>
            {
                item.ToolTipText = description.Hint;
                // Because && binds tighter than ||, a non-empty submenu enables the item even when
                // the description sets Disabled.
                item.Enabled = !description.Disabled && onClick != null || subitems != null && subitems.Any();
                item.ShortcutKeys = description.ShortcutKeys;
                item.Checked = description.Checked;

                // The subitems are copied into an array here, so later changes to the source
                // sequence do not affect the menu.
                if (subitems != null)
                    item.DropDownItems.AddRange(subitems.ToArray());
            });
        }

        /// <summary>
        /// Common constructor for all menu items; the other overloads and factory methods end up
        /// here.
        /// </summary>
        private static ToolStripMenuItem CreateItem(string text, Image image, bool dialogCaller, bool isDefault, ToolStripItemGroup group, EventHandler onClick, Action<ToolStripMenuItem> itemInitializer = null)
        {
            if (text == null)
                throw new ArgumentNullException("text");

            // Items that open a dialog get a trailing ellipsis, added only once, so "Rename Label"
            // becomes "Rename Label..." and text already ending in "..." stays unchanged.
            if (dialogCaller)
            {
                if (!text.EndsWith("..."))
                    text = text + "...";
            }
            // The group is kept in Tag, so an item's group can be read back from the item itself.
            // Enabled is only a default here and may be overridden by the initializer.
            var item = new ToolStripMenuItem(text, image, onClick)
            {
                Font = isDefault ? EditorFonts.DefaultMenu : EditorFonts.Menu,
                Tag = group,
                Enabled = onClick != null,
            };

            // The initializer runs last, so anything it sets overrides the defaults above.
            if (itemInitializer != null)
                itemInitializer(item);

            return item;
        }

        /// <summary>
        /// Single-port version: a dialog-calling item in the Port group that labels that port
        /// directly, with no submenu.
        /// </summary>
        public ToolStripItem LabelDataSource(Port port)
        {
            return LabelDataSource(false, ToolStripItemGroup.Port, false, port);
        }

        /// <summary>
        /// Multi-port version: builds a submenu in the Edit group rather than acting on one port
        /// directly.
        /// </summary>
        private ToolStripItem LabelDataSource(IEnumerable<Port> ports)
        {
            return LabelDataSource(false, ToolStripItemGroup.Edit, true, ports.ToArray());
        }

        /// <summary>
        /// The item is created with no click handler, so CreateItem leaves it disabled; each branch
        /// then sets its own handler and enabled state. DialogCaller is the opposite of
        /// createSubmenu, so only the direct single-action form gets the ellipsis.
        /// </summary>
        private ToolStripItem LabelDataSource(bool isDefault, ToolStripItemGroup group, bool createSubmenu, params Port[] ports)
        {
            var toolStripItem = CreateItem(Translator.Tr("Label Data Source"), Resources.edit_label, null, new EditorToolStripItemDescription { Group = group, Default = isDefault, DialogCaller = !createSubmenu });
            // The submenu holds whatever GetLabelableOutputItems returns for the ports, and an
            // empty result leaves the header disabled.
            if (createSubmenu)
            {
                toolStripItem.DropDownItems.AddRange(GetLabelableOutputItems(ports).ToArray());
                toolStripItem.Enabled = toolStripItem.DropDownItems.Count > 0;
            }
            else
            {
                // Only the first port is labelled, even when several are passed.
                toolStripItem.Click += (s, e) =>
                {
                    this.programModifier.SetDataSourceLabel(ports.First());
                };

                // This runs after CreateItem, so it replaces the disabled default: the item is
                // enabled only if every port is valid.
                toolStripItem.Enabled = ports.All(p => p.IsValid);
            }
            return toolStripItem;
        }      

        /// <summary>
        /// Always enabled, because it has a handler and no Disabled flag.
        /// </summary>
        public ToolStripItem RemoveLabel(ILabelablePort port)
        {
            return CreateItem(
                 Translator.Tr("Remove Label"),
                 Resources.edit_label,
                 (sender, args) =>
                 {
                     this.programModifier.RemoveDataSource(port);
                 }, new EditorToolStripItemDescription { Group = ToolStripItemGroup.Port });
        }

        /// <summary>
        /// Opens the rename through the modifier. isDefault selects the default menu font, and
        /// DialogCaller adds the ellipsis.
        /// </summary>
        public ToolStripItem RenameLabel(ILabelablePort port, bool isDefault)
        {
            return CreateItem(
                     Translator.Tr("Rename Label"),
                     Resources.edit_label,
                     (sender, args) =>
                     {
                         this.programModifier.RenameConnectionLabels(port);
                     }, new EditorToolStripItemDescription { Group = ToolStripItemGroup.Port, DialogCaller = true, Default = isDefault });
        }

        /// <summary>
        /// Toggles a port's visibility for the current variant. The current IsHidden value is
        /// passed as the new visibility: a hidden port (true) is made visible, and a visible one
        /// (false) is hidden, which matches the chosen text.
        /// </summary>
        private ToolStripItem DisablePortInVariant(RegisterVariantEndPort port)
        {
            var text = port.IsHidden ? Translator.Tr("Enable Port in this Variant") : Translator.Tr("Disable Port in this Variant");

            EventHandler onClick = (sender, args) =>
            {
                this.programModifier.ChangePortVisibility(port, port.IsHidden);
            };

            return CreateItem(text, null, onClick, new EditorToolStripItemDescription { Group = ToolStripItemGroup.Port });
        }

        /// <summary>
        /// IsHideMenuItemDisabled is checked when the item is built, for its enabled state and
        /// hint, and again after each click.
        /// </summary>
        public ToolStripItem HidePort(IHideablePort port)
        {
            return CreateItem(
                port is InputPort ? Translator.Tr("Hide Input") : Translator.Tr("Hide Output"),
                EditorResources.visible,
                    (sender, args) =>
                    {
                        // After hiding the port, the clicked item re-checks the port, so it turns
                        // itself off if the port can no longer be hidden.
                        this.programModifier.ChangePortVisibility(port, false);
                        (sender as ToolStripItem).Enabled = IsHideMenuItemDisabled(port) == false;
                    },
                    new EditorToolStripItemDescription { Group = ToolStripItemGroup.Port, Disabled = IsHideMenuItemDisabled(port), Hint = IsHideMenuItemDisabled(port) ? Translator.Tr("Cannot hide ports that contain issues.") : string.Empty });
        }

        /// <summary>
        /// Always enabled; it makes the port visible again through the same ChangePortVisibility
        /// call that HidePort uses.
        /// </summary>
        public ToolStripItem ShowPort(IHideablePort port)
        {
            return CreateItem(
                port is InputPort ? Translator.Tr("Show Input") : Translator.Tr("Show Output"),
                EditorResources.visible,
                    (sender, args) =>
                    {
                        this.programModifier.ChangePortVisibility(port, true);
                    },
                    new EditorToolStripItemDescription { Group = ToolStripItemGroup.Port });
        }

        /// <summary>
        /// Only virtual outputs that are neither status nor statistics ports can be removed here.
        /// The hint explains the two excluded kinds and is empty in every other case, including a
        /// non-virtual output.
        /// </summary>
        public ToolStripItem RemoveProperty(FilterInstanceOutput output)
        {
            return CreateItem(
                Translator.Tr("Remove Property Output"),
                Resources.delete,
                    (s, e) =>
                    {
                        this.programModifier.RemoveVirtualOutputPort(output);
                    },
                    new EditorToolStripItemDescription
                    {
                        Group = ToolStripItemGroup.Port,
                        Disabled = !output.IsVirtual || output.IsStatusPort || output.IsStatisticsPort,
                        Hint = output.IsStatusPort ? Translator.Tr("Status can only be removed from results control by unchecking the 'Checked' column.") :
                            output.IsStatisticsPort ? Translator.Tr("Statistics can only be removed from results control by unchecking the 'Monitored' column.") : String.Empty
                    });
        }

        /// <summary>
        /// Unlike the FilterInstanceOutput overload, this applies no disabling condition and passes
        /// the group directly instead of a description.
        /// </summary>
        public ToolStripItem RemoveProperty(MacrofilterStartPortProperty property)
        {
            return CreateItem(
                           Translator.Tr("Remove Property Output"),
                           Resources.delete,
                           (s, e) =>
                           {
                               this.programModifier.RemoveMacrofilterStartPortProperty(property);
                           },
                           ToolStripItemGroup.Port);
        }

        /// <summary>
        /// A submenu header with no handler. It is enabled only if population produced at least one
        /// entry and the start port's data type is valid. DropDown_Closing is attached to the
        /// dropdown's Closing event.
        /// </summary>
        public ToolStripItem PropertyOutputs(VariantStartPort startPort)
        {
            var item = CreateItem(Translator.Tr("Property Outputs"), EditorResources.member_output, null, ToolStripItemGroup.Port);
            PopulateMacrofilterStartPortPropertyToolStrip(startPort, item);
            item.Enabled = item.DropDownItems.Count > 0 && startPort.DataType.IsValid;
            item.DropDown.Closing += DropDown_Closing;
            return item;
        }

        /// <summary>
        /// Same as the start-port version, but it also requires the output itself to be valid and
        /// its data type not to be generic.
        /// </summary>
        public ToolStripItem PropertyOutputs(FilterInstanceOutput output)
        {
            var item = CreateItem(Translator.Tr("Property Outputs"), EditorResources.member_output, null, ToolStripItemGroup.Port);
            PopulateVirtualOutputsStripItem(output, item, false);
            item.Enabled = output.IsValid && item.DropDownItems.Count > 0 && output.DataType.IsValid && !output.DataType.IsGeneric;
            item.DropDown.Closing += DropDown_Closing;
            return item;
        }

        /// <summary>
        /// Disabled whenever StructInputAnalyzer reports that no field ports can be created for
        /// this input.
        /// </summary>
        public ToolStripItem ExpandStructure(FilterInstanceInput input)
        {
            return CreateItem(
                Translator.Tr("Expand Structure Fields"),
                EditorResources.expand_structure,
                    (sender, args) =>
                    {
                        programModifier.ExpandInputFields(input);
                    },
                    new EditorToolStripItemDescription { Group = ToolStripItemGroup.Port, Disabled = StructInputAnalyzer.IsPortCreatable(input) == false });
        }

        /// <summary>
        /// Availability depends on the parent of the end port being expandable, not on the port
        /// itself.
        /// </summary>
        public ToolStripItem ExpandStructure(VariantEndPort endPort)
        {
            return CreateItem(
                Translator.Tr("Expand Structure Fields"),
                EditorResources.expand_structure,
                    (sender, args) =>
                    {
                        programModifier.ExpandMacrofilterEndPort(endPort);
                    },
                    new EditorToolStripItemDescription { Group = ToolStripItemGroup.Port, Disabled = !endPort.Parent.IsExpandable });
        }

        /// <summary>
        /// When the clicked input is a virtual field port, the text names its base property, and
        /// the click un-expands the base input found by PropertyBaseName on the parent filter. So
        /// clicking any one field port collapses the whole structure it came from.
        /// </summary>
        public ToolStripItem UnexpandStructure(FilterInstanceInput input)
        {
            return CreateItem(
                input.IsVirtual ? Translator.Tr("Un-expand Structure Fields of {0}", input.PropertyBaseName) : Translator.Tr("Un-expand Structure Fields"),
                EditorResources.unexpand_structure,
                 (sender, args) =>
                 {
                     this.programModifier.UnexpandFieldInput(input.IsVirtual ? input.ParentFilter.FindInput(input.PropertyBaseName) : input);
                 }, ToolStripItemGroup.Port);
        }

        /// <summary>
        /// Works like the input version: if the end port is a macrofilter property port, its
        /// BaseVariantPort is named in the text and is the one un-expanded. Any other end port is
        /// un-expanded as it is.
        /// </summary>
        public ToolStripItem UnexpandStructure(VariantEndPort endPort)
        {
            var macrofilterEndPort = endPort as MacrofilterVariantEndPortProperty;
            return CreateItem(
                 macrofilterEndPort != null ? Translator.Tr("Un-expand Structure Fields of {0}", macrofilterEndPort.BaseVariantPort.Name) : Translator.Tr("Un-expand Structure Fields"),
                 EditorResources.unexpand_structure,
                      (sender, args) =>
                      {
                          this.programModifier.UnexpandMacrofilterEndPort(macrofilterEndPort != null ? macrofilterEndPort.BaseVariantPort : endPort);
                      }, ToolStripItemGroup.Port);
        }

        /// <summary>
        /// The filter sequence is only enumerated (ToArray) when the item is clicked, while the
        /// disabled check enumerates it when the item is built. A single filter with an invalid
        /// type disables the item.
        /// </summary>
        public ToolStripItem RunInDiagnosticMode(IEnumerable<FilterInstance> filterInstances)
        {
            return CreateItem(
                Translator.Tr("Run only in Diagnostic Mode"),
                Resources.mode_diagnostics_16px,
                (sender, args) => this.programModifier.ChangeDiagnosticExecution(filterInstances.ToArray(), true),
                new EditorToolStripItemDescription { Group = ToolStripItemGroup.Execution, Disabled = filterInstances.Any(instance => instance.FilterType.IsValid == false) });
        }

        /// <summary>
        /// Mirror of RunInDiagnosticMode; passing false switches the same filters back to optimized
        /// execution.
        /// </summary>
        public ToolStripItem RunInOptimizedMode(IEnumerable<FilterInstance> filterInstances)
        {
            return CreateItem(
                Translator.Tr("Run in Optimized Mode"),
                Resources.optimized_16px,
                (sender, args) => this.programModifier.ChangeDiagnosticExecution(filterInstances.ToArray(), false),
                new EditorToolStripItemDescription { Group = ToolStripItemGroup.Execution, Disabled = filterInstances.Any(instance => instance.FilterType.IsValid == false) });
        }

        /// <summary>
        /// Raises RunUntilElementRequested rather than acting directly, so the owner performs the
        /// run.
        /// </summary>
        public ToolStripItem RunUntilHere(ModelElementHost element)
        {
            return CreateItem(
                Translator.Tr("Run Until Here"),
                EditorResources.run_until_here,
                (s, e) =>
                {
                    this.OnRunUntilElementRequested(element);
                },
                new EditorToolStripItemDescription
                {
                    Group = ToolStripItemGroup.Execution,
                    Disabled =
                        element.IsEmpty || OnCanRunRequested() == false || element.MacrofilterInstance == null ||
                        element.MacrofilterInstance.IsGhostInstance || !element.MacrofilterInstance.StartingMacrofilter.IsStartable ||
                        element.MacrofilterInstance.StartingMacrofilter.WorkerTaskDisabled && !element.MacrofilterInstance.StartingMacrofilter.IsStart ||
                        (element.Type == ProgramElementType.FilterInstance && (element.FilterInstance.IsManuallyDisabled || element.FilterInstance.IsEffectivelyDisabled ||
                        element.FilterInstance.IsMarkedAsDiagnostic && !AVSSettings.Instance.Options.ExecutionInDiagnosticsMode)),
                    ShortcutKeys = Keys.F9 | Keys.Control
                });
        }

        /// <summary>
        /// Always enabled; F9 is shown as its shortcut, while Ctrl+F9 belongs to Run Until Here.
        /// </summary>
        public ToolStripItem ToggleBreakPoint(BreakpointMarker marker)
        {
            return CreateItem(
                Translator.Tr("Toggle Breakpoint"),
                Resources.breakpoint_16px,
                (s, e) =>
                {
                    this.programModifier.ToggleBreakpoint(marker);
                },
                new EditorToolStripItemDescription { Group = ToolStripItemGroup.Execution, ShortcutKeys = Keys.F9 });
        }

        /// <summary>
        /// Only filter instances and comment blocks can be copied; for both kinds the
        /// FilterInstance is what is copied. The query is lazy and is evaluated again both for the
        /// check and at click time.
        /// </summary>
        private ToolStripItem Copy(params ModelElementHost[] elements)
        {
            var instances = elements.Where(el => el.IsAnyOf(ProgramElementType.FilterInstance, ProgramElementType.CommentBlock)).
                Select(el => el.FilterInstance);

            return CreateItem(
                Translator.Tr("&Copy"),
                Resources.copy,
                (s, a) =>
                {
                    this.programModifier.Copy(instances);
                },
                new EditorToolStripItemDescription
                {
                    Disabled = elements.Length != instances.Count() || instances.Any() == false || instances.Any(ins => ins.IsValid == false),
                    ShortcutKeys = Keys.C | Keys.Control,
                    Group = ToolStripItemGroup.CopyPaste
                });
        }

        /// <summary>
        /// Same selection rules as Copy, with the same lazy query of filter instances.
        /// </summary>
        private ToolStripItem Cut(params ModelElementHost[] elements)
        {
            var instances = elements.Where(el => el.IsAnyOf(ProgramElementType.FilterInstance, ProgramElementType.CommentBlock)).
                                     Select(el => el.FilterInstance);

            return CreateItem(
                    Translator.Tr("&Cut"),
                    Resources.cut,
                    (s, a) =>
                    {
                        // Copying has to come before removal so the clipboard holds the instances
                        // before they leave the program.
                        this.programModifier.Copy(instances);
                        this.programModifier.RemoveFilterInstances(instances);
                    },
                    new EditorToolStripItemDescription
                    {
                        Disabled = elements.Length != instances.Count() || instances.Any() == false || instances.Any(ins => ins.IsValid == false),
                        ShortcutKeys = Keys.X | Keys.Control,
                        Group = ToolStripItemGroup.CopyPaste
                    }
                    );
        }

        /// <summary>
        /// Inserts the clipboard contents into the slot's section at the slot's index inside the
        /// given macrofilter instance. It is disabled for an empty slot or when CopyHelper reports
        /// nothing pastable.
        /// </summary>
        public ToolStripItem Paste(FilterInsertionSlot slot, MacrofilterInstance macrofilterInstance)
        {
            return CreateItem(
                    Translator.Tr("&Paste"),
                    Resources.paste,
                    (s, a) =>
                    {
                        this.programModifier.Paste(slot.Section, macrofilterInstance, slot.Index);
                    },
                    new EditorToolStripItemDescription
                    {
                        Disabled = slot.IsEmpty || CopyHelper.CanPaste() == false,
                        Group = ToolStripItemGroup.CopyPaste,
                        ShortcutKeys = Keys.V | Keys.Control
                    });
        }

        /// <summary>
        /// With no handler, Disabled set and no subitems, the enabling rule in CreateItem always
        /// yields a disabled item; it shows a text only.
        /// </summary>
        private ToolStripItem CreateDisabledItem(string text, ToolStripItemGroup group)
        {
            return CreateItem(text, null, null, new EditorToolStripItemDescription
                {
                    Group = group,
                    Disabled = true
                });
        }
    }
}
