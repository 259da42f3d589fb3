/*
 * Builds the program editor's context-menu entries for filter ports, macrofilter ports and
 * registers, and connections. Each method returns one ToolStripItem from CreateItem, passing a
 * label, an icon, a click handler and an EditorToolStripItemDescription. The click handler
 * forwards to programModifier, HMIRoutines or a view-request event. The description's group,
 * default, dialog and disabled flags are computed when the item is built, so they reflect port and
 * module state at the moment the menu is made, not when it is clicked. Several handlers first ask
 * OnIsEditableRequested about the parent macro and return without changes if it refuses.
 * CanExportPortValue and CanViewPort hold the enabling rules that more than one item shares.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using WelreVio.Data;
using WelreVio.Program;
using WelreVio.Repository;
using ZENLEVIO.Common;
using HMI.Design;
using static ZENLEVIO.Common.Translator;
using Common = ZENLEVIO.Common;

namespace WelreVio.Controls.ProgramEditor
{
    public partial class ContextMenuBuilder : IEqualityComparer<ToolStripItem>, IComparer<ToolStripItem>
    {
        #region Menus

        /// <summary>
        /// Marked as the default entry of its menu and as opening a dialog; it is disabled while
        /// the register's parent module is locked.
        /// </summary>
        public ToolStripItem EditMacrofilterRegister(MacrofilterRegister register)
        {
            return CreateItem
            (
                Tr("Edit Macrofilter Register"),
                null,
                (s, a) => programModifier.EditMacrofilterRegister(register),
                new EditorToolStripItemDescription{Group = ToolStripItemGroup.EditClass, Default = true, DialogCaller = true, Disabled = register.ParentModule.IsLocked}
            );
        }

        public ToolStripItem RemoveInput(FilterInstanceInput input)
        {
            // Picks the removal path by the kind of filter that owns the input. Native filters
            // remove an expression input, macrofilters go through RemoveMacrofilterInput, and
            // parameter access blocks remove a global parameter write input. Any other kind gets a
            // disabled item, placed in the Port group rather than EditClass.
            switch (input.ParentFilter.FilterType.FilterKind)
            {
                case FilterKind.NativeFilter:
                    return CreateItem
                    (
                        Tr("Remove Input"),
                        Properties.Resources.delete,
                        (s, a) =>
                        {
                            // The editability check runs when the item is clicked, not when it is
                            // built, so a macro that stopped being editable after the menu opened
                            // is left unchanged.
                            if (!OnIsEditableRequested(input.ParentMacro))
                                return;
                            // The cast to GarmetraTypedInput assumes every filter input reaching here
                            // is typed. Inputs that are not expression inputs are silently
                            // ignored.
                            var expressionInput = input.InputType as Expressions.ExpressionInput;
                            expressionInput?.Remove();
                        },
                        new EditorToolStripItemDescription{Group = ToolStripItemGroup.EditClass, Disabled = input.ParentModule.IsLocked}
                    );
                case FilterKind.MacroFilter:
                    // Delegating here lets macrofilter inputs pick up RemoveMacrofilterInput's
                    // fork check and hint.
                    return RemoveMacrofilterInput(input.InputType as MacrofilterInput);
                case FilterKind.ParameterAccessBlock:
                    return CreateItem
                    (
                        Tr("Remove Input"),
                        Properties.Resources.delete,
                        (s, a) =>
                        {
                            if (!OnIsEditableRequested(input.ParentMacro))
                                return;
                            // The null-conditional call below makes the click do nothing when the
                            // input is not a global parameter write input.
                            var globalParameterInput = input.InputType as GlobalParameterWriteInput;
                            globalParameterInput?.Remove();
                        },
                        new EditorToolStripItemDescription{Group = ToolStripItemGroup.EditClass, Disabled = input.ParentModule.IsLocked}
                    );
                default:
                    return CreateDisabledItem(Tr("Remove Input"), ToolStripItemGroup.Port);
            }
        }

        public ToolStripItem RemoveOutput(FilterInstanceOutput output)
        {
            // Uses the same dispatch by filter kind as RemoveInput, applied to outputs.
            switch (output.ParentFilter.FilterType.FilterKind)
            {
                case FilterKind.NativeFilter:
                    return CreateItem
                    (
                        Tr("Remove Output"),
                        Properties.Resources.delete,
                        (s, a) =>
                        {
                            if (!OnIsEditableRequested(output.ParentMacro))
                                return;
                            // An expression output is removed outright. Any other output is only
                            // disconnected, and only when it is both invalid and still connected.
                            // A valid non-expression output is left untouched.
                            var outputType = output.OutputType as Expressions.ExpressionOutput;
                            if (outputType != null)
                            {
                                outputType.Remove();
                            }
                            else if (!output.OutputType.IsValid && output.IsConnected)
                            {
                                output.DisconnectAll();
                            }
                        },
                        new EditorToolStripItemDescription{Group = ToolStripItemGroup.EditClass, Disabled = output.ParentModule.IsLocked}
                    );
                case FilterKind.MacroFilter:
                    // Delegating here lets macrofilter outputs share RemoveMacrofilterOutput's
                    // lock rule.
                    return RemoveMacrofilterOutput(output.OutputType as MacrofilterOutput);
                case FilterKind.ParameterAccessBlock:
                    return CreateItem
                    (
                        Tr("Remove Output"),
                        Properties.Resources.delete,
                        (s, a) =>
                        {
                            if (!OnIsEditableRequested(output.ParentMacro))
                                return;
                            // Same two-branch rule as the native case, but the removable type is a
                            // global parameter read output.
                            var outputType = output.OutputType as GlobalParameterReadOutput;
                            if (outputType != null)
                            {
                                outputType.Remove();
                            }
                            else if (!output.OutputType.IsValid && output.IsConnected)
                            {
                                output.DisconnectAll();
                            }
                        },
                        new EditorToolStripItemDescription {Group = ToolStripItemGroup.EditClass, Disabled = output.ParentModule.IsLocked}
                    );
                default:
                    return CreateDisabledItem(Tr("Remove Output"), ToolStripItemGroup.Port);
            }
        }

        public ToolStripItem RemoveMacrofilterInput(MacrofilterInput input)
        {
            // A fork input is disabled and the Hint text explains why. A locked module also
            // disables the item but sets no hint.
            return CreateItem
            (
                Tr("Remove Macrofilter Input"),
                Properties.Resources.delete,
                (s, a) => programModifier.RemoveMacrofilterInput(input),
	            new EditorToolStripItemDescription
	            {
	                Group = ToolStripItemGroup.EditClass,
	                Disabled = input.IsFork || input.ParentModule.IsLocked,
	                Hint = input.IsFork ? Tr("Cannot remove a fork macrofilter input.") : null
	            }
            );
        }

        public ToolStripItem RemoveMacrofilterOutput(MacrofilterOutput output)
        {
            // Unlike inputs and registers, outputs have no fork rule here; only the module lock
            // disables the item.
            return CreateItem
            (
                Tr("Remove Macrofilter Output"),
                Properties.Resources.delete,
                (s, a) => programModifier.RemoveMacrofilterOutput(output),
                new EditorToolStripItemDescription{Group = ToolStripItemGroup.EditClass, Disabled = output.ParentModule.IsLocked}
            );
        }

        public ToolStripItem RemoveMacrofilterRegister(MacrofilterRegister register)
        {
            // Mirrors RemoveMacrofilterInput: fork registers are disabled with an explanatory
            // hint, and a locked module disables the item silently.
            return CreateItem
            (
                Tr("Remove Macrofilter Register"),
                Properties.Resources.delete,
                (s, a) => programModifier.RemoveMacrofilterRegister(register),
	            new EditorToolStripItemDescription
	            {
	                Group = ToolStripItemGroup.EditClass,
                    Disabled = register.ParentModule.IsLocked || register.IsFork,
	                Hint = register.IsFork ? Tr("Cannot remove a fork macrofilter register.") : null
	            }
            );
        }

        public ToolStripItem RemoveConnection(Connection connection, ConnectionLineNameConvention convention = ConnectionLineNameConvention.None)
        {
            string removeConnectionText;
            // The convention only changes the label. For example, From yields "Remove Connection
            // From " followed by the source port's short location, passed through EllipsisString,
            // and To uses the destination port instead. None, the default, falls to the plain
            // label.
            switch (convention)
            {
                case ConnectionLineNameConvention.From:
                    removeConnectionText = string.Format(Tr("Remove Connection From {0}"), EllipsisString(connection.SourcePort.ShortLocationDescription));
                    break;
                case ConnectionLineNameConvention.To:
                    removeConnectionText = string.Format(Tr("Remove Connection To {0}"), EllipsisString(connection.DestinationPort.ShortLocationDescription));
                    break;
                case ConnectionLineNameConvention.Short:
                    removeConnectionText = string.Format(Tr("Remove {0}"), EllipsisString(connection.ShortLocationDescription));
                    break;
                case ConnectionLineNameConvention.Full:
                    removeConnectionText = string.Format(Tr("Remove {0}"), EllipsisString(connection.FullLocationDescription));
                    break;
                default:
                    removeConnectionText = Tr("Remove Connection");
                    break;
            }

            return CreateItem
            (
                removeConnectionText,
                Properties.Resources.delete,
                (s, e) => programModifier.RemoveConnection(connection),
                new EditorToolStripItemDescription {Group = ToolStripItemGroup.Port}
            );
        }

        private ToolStripItem ChangeDestinationHmiPortName(Port port)
        {
            // Uses the same HMIRoutines call as ChangeSourceHmiPortName; only the label differs,
            // so callers pick the wording by which end of the connection the port is.
            return CreateItem
            (
                Tr("Change Destination HMI Port Name"),
                null,
                (s, e) => HMIRoutines.EditHMIPortUserName(port),
                new EditorToolStripItemDescription {Group = ToolStripItemGroup.Port, DialogCaller = true}
            );
        }

        private ToolStripItem ChangeSourceHmiPortName(Port port)
        {
            return CreateItem
            (
                Tr("Change Source HMI Port Name"),
                null,
                (s, e) => HMIRoutines.EditHMIPortUserName(port),
                new EditorToolStripItemDescription {Group = ToolStripItemGroup.Port, DialogCaller = true}
            );
        }

        private ToolStripItem EditLink(LinkParameterPort port)
        {
            // Marked as the default entry, so the link item is the menu's primary action for link
            // parameter ports.
            return CreateItem
            (
                Tr("&Edit Link"),
                null,
                (s, a) => programModifier.EditLink(port),
                new EditorToolStripItemDescription {Group = ToolStripItemGroup.Port, DialogCaller = true, Default = true}
            );
        }

        public ToolStripItem CopyValue(InstancedPort instancedPort)
        {
            // hasData stays false unless every check below passes, which keeps the item disabled
            // for null ports, generic types, link-fed inputs, empty or unavailable data and BOOL
            // values.
            bool hasData = false;

            if (instancedPort != null && !instancedPort.DataType.IsGeneric)
            {
                var input = instancedPort.OriginalPort as FilterInstanceInput;
                // An input fed by a LinkParameterPort is skipped before any lock is tried. For
                // example, an input connected to a link parameter leaves hasData false without
                // touching the data stream.
                var connectedInput = input != null && input.IsConnected && input.Connection.SourcePort is LinkParameterPort;
                if (!connectedInput)
                {
                    // The lock is taken with a 150 argument and released by the using block as
                    // soon as the check ends. The null test below covers a lock that yields no
                    // data, and using accepts a null resource.
                    using (var data = instancedPort.LockDataStream(150))
                    {
                        hasData = data != null && !data.IsEmpty && data.Type.Kind != Garmetra.TypeKind.BOOL;
                    }
                }
            }

            // The click handler captures instancedPort as it is, but the item is disabled whenever
            // it is null, because hasData is then false.
            return CreateItem
            (
                Tr("Copy Value"),
                Properties.Resources.copy,
                (s, a) => programModifier.CopyValue(instancedPort),
                new EditorToolStripItemDescription {Disabled = !hasData, Group = ToolStripItemGroup.IO}
            );
        }

        public ToolStripItem PasteValue(GarmetraTypedInput input)
        {
            return CreateItem
            (
                Tr("Paste Value"),
                Properties.Resources.paste,
                (s, a) => programModifier.InsertCopiedValue(input),
                new EditorToolStripItemDescription {Disabled = input == null || input.IsExpanded || input.IsConnected || input.DataType.IsGeneric || !CopyHelper.CanPasteValue(input), Group = ToolStripItemGroup.IO}
            );
        }

        /// <summary>
        /// Unlike import, this accepts any InputPort. The expanded check applies only when the port
        /// is an GarmetraTypedInput.
        /// </summary>
        public ToolStripItem LinkFromAvdata(InputPort input)
        {
            return CreateItem
            (
                Tr("Link from AVDATA File"),
                Properties.Resources.link_avdataToFile,
                (sender, args) => programModifier.LinkToAFile(input),
                new EditorToolStripItemDescription {Group = ToolStripItemGroup.IO, DialogCaller = true,
                    Disabled = input == null || input.IsConnected || input.DataType.IsGeneric || !input.IsValid || input is GarmetraTypedInput && ((GarmetraTypedInput)input).IsExpanded
                }
            );
        }

        public ToolStripItem ImportFromAvdata(GarmetraTypedInput input)
        {
            // Stricter than LinkFromAvdata: it takes only GarmetraTypedInput and also rejects
            // expanded inputs.
            return CreateItem
            (
                Tr("Import from AVDATA File"),
                Properties.Resources.load_avdataFromFile,
                (sender, args) => programModifier.LoadFromFile(input),
                new EditorToolStripItemDescription {
                    Disabled = input == null || input.IsExpanded || input.IsConnected || input.DataType.IsGeneric || !input.IsValid,
                    Group = ToolStripItemGroup.IO,
                    DialogCaller = true
                }
            );
        }

        private bool IsConnectedToLinkParameter(FilterInstanceInput input)
        {
            // A null input yields false, which CanExportPortValue relies on when the as-cast there
            // produces null.
            return input != null && input.IsConnected && input.Connection.SourcePort is LinkParameterPort;
        }

        /// <summary>
        /// Decides whether a port's value can be exported or extracted. First it works out whether
        /// the owning block or filter has executed in this instance; ghost instances always count
        /// as not executed. Generic data types are rejected. Outputs and variant end ports then
        /// need execution, a typed input needs execution only while connected, other inputs are
        /// allowed unless fed by a link parameter, and anything else is allowed.
        /// </summary>
        private bool CanExportPortValue(InstancedPort instancePort)
        {
            if (instancePort == null)
                return false;

            bool executed = false;

            if (!instancePort.ParentInstance.IsGhostInstance)
            {
                if (instancePort.OriginalPort is VariantStartPort)
                {
                    // A variant start port reads the instance's single inputs-block result.
                    executed = instancePort.ParentInstance.InputsBlockExecutionResults.Executed;
                }
                else if (instancePort.OriginalPort is VariantEndPort)
                {
                    InstanceExecutionResult blockExecutionResults;

                    // End-port results are looked up by the variant's label. A missing entry
                    // leaves executed false, so the port counts as not executed.
                    if (instancePort.ParentInstance.OutputsBlockExecutionResults.TryGetValue(instancePort.OriginalPort.ParentMacroVariant.Label, out blockExecutionResults))
                    {
                        executed = blockExecutionResults.Executed;
                    }
                }
                else if (instancePort.OriginalPort is IFilterInstancePort)
                {
                    var filter = ((IFilterInstancePort) instancePort.OriginalPort).ParentFilter;
                    // A filter with no static item in this instance leaves executed false.
                    StaticRepoItem filterInstanceExecutionResult = instancePort.ParentInstance.GetFilterStaticItem(filter, false);

                    if (filterInstanceExecutionResult != null)
                    {
                        executed = filterInstanceExecutionResult.Executed;
                    }
                }
            }

            if (instancePort.DataType.IsGeneric)
                return false;

            var originalPort = instancePort.OriginalPort;
            // For example, the output of a filter that has not run yields false. A typed input
            // with no connection yields true even before execution, since its value does not come
            // from upstream.
            if (originalPort is OutputPort || originalPort is VariantEndPort)
                return executed;
            // The typed-input test comes before the general InputPort test, so a typed input never
            // reaches the link-parameter rule below.
            if (originalPort is GarmetraTypedInput typedInput)
                return !typedInput.IsConnected || executed;
            // The as-cast yields null for inputs that are not filter instance inputs, and the
            // helper returns false for null, so those inputs are exportable.
            if (originalPort is InputPort)
                return !IsConnectedToLinkParameter(originalPort as FilterInstanceInput);
            return true;
        }

        public ToolStripItem ExportToAvdata(InstancedPort instancePort)
        {
            return CreateItem
            (
                Tr("Export to AVDATA File"),
                Properties.Resources.save_avdataToFile,
                (s, a) => programModifier.ExportToAvdataFile(instancePort),
                new EditorToolStripItemDescription {DialogCaller = true, Disabled = !CanExportPortValue(instancePort), Group = ToolStripItemGroup.IO}
            );
        }

        public ToolStripItem ExtractGlobalParameter(InstancedPort instancePort)
        {
            // Shares CanExportPortValue with ExportToAvdata, so extraction is offered under
            // exactly the same conditions as export.
            return CreateItem
            (
                Tr("Extract Global Parameter"),
                Properties.Resources.extractToGlobalParameter,
                (s, a) => programModifier.ExtractToGlobalParameter(instancePort),
                new EditorToolStripItemDescription {DialogCaller = true, Disabled = !CanExportPortValue(instancePort), Group = ToolStripItemGroup.IO}
            );
        }


        private bool CanViewPort(InstancedPort port)
        {
            // The null tests on the port and its parent instance come before any member reads.
            // Ghost instances, generic types and invalid ports cannot be shown.
            return port != null && port.ParentInstance != null && !port.ParentInstance.IsGhostInstance && !port.DataType.IsGeneric && port.IsValid;
        }

        private void PopulatePortViewerToolStrip(ToolStripMenuItem item, InstancedPort port)
        {
            if (item == null || port == null)
                return;

            // With more than one possible view, the item becomes a submenu. With zero or one, the
            // item's own click opens a new view without naming a handler type.
            var supportedViews = DataHandlerManager.Instance.GetPossiblePortViews(port.OriginalPort);
            if (supportedViews.Count > 1)
            {
                // Views whose support level is Main are listed first, followed by a separator only
                // if at least one Main view exists, and then every view whose level is neither
                // Main nor None. For example, views at levels Main, Main and None give two entries
                // and a separator, and the third view is omitted.
                foreach (var description in supportedViews.Where(desc => (desc.GetPortSupportLevel(port.OriginalPort) == PortSupportType.Main)))
                {
                    // Copying into a local gives each click lambda its own description to capture.
                    var foreachDescription = description;
                    item.DropDownItems.Add(new ToolStripMenuItem(Tr("as {0}", foreachDescription.Name), null, (s, e) => OnPortShowInNewViewReuqested(port.OriginalPort, port.ParentInstance, foreachDescription.HandlerType)));
                }
                if (supportedViews.Any(desc => (desc.GetPortSupportLevel(port.OriginalPort) == PortSupportType.Main)))
                {
                    item.DropDownItems.Add(new ToolStripSeparator());
                }
                foreach (var description in supportedViews.Where(desc =>
                {
                    var level = desc.GetPortSupportLevel(port.OriginalPort);
                    return level != PortSupportType.Main && level != PortSupportType.None;
                }))
                {
                    var foreachDescription = description;
                    item.DropDownItems.Add(new ToolStripMenuItem(Tr("as {0}", foreachDescription.Name), null, (s, e) => OnPortShowInNewViewReuqested(port.OriginalPort, port.ParentInstance, foreachDescription.HandlerType)));
                }
            }
            else
            {
                // This branch attaches a Click handler instead of adding entries, so a single-view
                // item opens that view directly.
                item.Click += (s, e) => OnPortShowInNewViewReuqested(port.OriginalPort, port.ParentInstance);
            }
        }

        public ToolStripItem ShowInCurrentView(InstancedPort port)
        {
            return CreateItem
            (
                Tr("Show in Current View"),
                Properties.Resources.View_Normal_16px,
                (sender, args) => OnPortShowInCurrentViewReuqested(port),
                new EditorToolStripItemDescription {Disabled = !CanViewPort(port), Group = ToolStripItemGroup.View}
            );
        }

        public ToolStripItem ShowInNewView(InstancedPort port)
        {
            // The item is created with no click handler because PopulatePortViewerToolStrip
            // supplies the behaviour, either as submenu entries or as a Click handler.
            var item = CreateItem(Tr("Show in New View"), Properties.Resources.View_Normal_new_16px, null, new EditorToolStripItemDescription { Disabled = !CanViewPort(port), Group = ToolStripItemGroup.View });
            PopulatePortViewerToolStrip(item, port);
            // Enabled is set directly from CanViewPort again after the item is populated.
            item.Enabled = CanViewPort(port);
            return item;
        }

        public ToolStripItem CreateFormulaForOutput(OutputPort output, MacrofilterVariant macrofilterVariant)
        {
            string text;
            EventHandler click;
            // Type patterns are tested in order and the first match wins. Each macrofilter-side
            // case connects the new formula to the macro port within the given variant, while the
            // default case connects it to a filter instance output.
            switch (output)
            {
                case MacrofilterVariantStartPortProperty _:
                    text = Tr("Create Formula for This Macrofilter Input Property");
                    click = (s, e) => programModifier.CreateFormulaConnectedToMacroPort(output, macrofilterVariant);
                    break;
                case MacrofilterVariantInput macrofilterVariantInput:
                {
                    text = Tr("Create Formula for This Macrofilter Input");
                    click = (s, e) => programModifier.CreateFormulaConnectedToMacroPort(macrofilterVariantInput, macrofilterVariant);
                    break;
                }
                case RegisterVariantStartPort registerVariantStartPort:
                {
                    text = Tr("Create Formula for This Register...");
                    click = (s, e) => programModifier.CreateFormulaConnectedToMacroPort(registerVariantStartPort, macrofilterVariant);
                    break;
                }
                default:
                    text = Tr("Create Formula for This Output");
                    if (output is FilterInstanceOutput instanceOutput)
                    {
                        click = (s, e) => programModifier.CreateFormulaConnectedToPort(instanceOutput);
                    }
                    else
                    {
                        // An output that matches no case and is not a filter instance output gets
                        // a null handler, although its item still carries the output's label.
                        click = null;
                    }
                    break;
            }

            return CreateItem
            (
                text,
                Properties.Resources.create_formula,
                click,
                new EditorToolStripItemDescription {DialogCaller = true, Group = ToolStripItemGroup.Insertion, Disabled = !output.IsValid}
            );
        }

        public ToolStripItem CheckResults(FilterInstanceOutput output)
        {
            return CreateItem
            (
                Tr("Check Results"),
                WelreVio.Resources.ProgramEditor._checked,
                (s, e) =>
                {
                    // Editability is checked at click time, before the flag is flipped.
                    if (!OnIsEditableRequested(output.ParentMacro))
                        return;
                    // Toggles the output's check flag. The item's Checked state below mirrors the
                    // value when the menu was built, so the next menu shows the flipped state.
                    output.IsChecked = !output.IsChecked;
                },
                new EditorToolStripItemDescription {Group = ToolStripItemGroup.Port, Checked = output.IsChecked, Disabled = !output.IsValid}
            );
        }
        #endregion
    }
}
