/*
 * Adds and edits macrofilter structure in the program editor: inputs, outputs and registers
 * created through a port definition dialog, formula and comment blocks, moved or copied instances,
 * enabled and diagnostic flags, breakpoints, and a filter's type parameter or variant.
 * AddMacrofilterPort looks at the element a drag-connection ended on and hands off to
 * AddMacrofilterInput, AddMacrofilterOutput or AddMacrofilterRegister. Each of those checks
 * IsEditable, shows a modal dialog in a retry loop, and returns null when the user cancels. Model
 * changes are grouped between ChangeService.BeginTransaction and EndTransaction, with the end in a
 * finally block so every begin is closed. Changes that also reach other copies of a macrofilter or
 * filter first go through UserActionValidator.ValidateAction with a lambda that applies the same
 * change to a sibling; a false result reopens the dialog.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using TallaRo.ProgramEditor.Drawing;
using WelreVio.Controls.ProgramEditor.ConnectionLines;
using WelreVio.Controls.ProgramEditor.Dialogs;
using WelreVio.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ZENLEVIO.Forms;
using WelreVio.Program;
using ZENLEVIO.Common;
using WelreVio.Repository;
using WelreVio.Expressions;
using MessageBox = ZENLEVIO.Forms.MessageBox;

namespace WelreVio.Controls.ProgramEditor
{
    public partial class ProgramModifier
    {
        /// <summary>
        /// Creates a port on the element where a drag-connection ended, names it after the start
        /// element, and returns the port the drag should connect to. Returns null when the module
        /// is not editable, the dialog is cancelled, the end element matches no branch, or the
        /// start element is a comment block. The comment block check runs after the branches, so a
        /// port may already have been added by then.
        /// </summary>
        public Port AddMacrofilterPort(IConnectionMaker connectionMaker, MacrofilterVariant variant)
        {
                if (!IsEditable(variant.ParentModule))
                  return null;

                // Always true here and passed as isAddingAStepInBiggerUserAction, so outputs added
                // by a drag are validated as one step of a larger user action.
                var fixType = true;

                Port result = null;
                var dataType = GetStartElementDataType(connectionMaker, false);
                var startName = GetStartElementName(connectionMaker);
                // Only controls how CreatePortName builds the default name; the port type itself
                // comes from dataType.
                var isArray = dataType != null && dataType.IsArray;
                // On a filter instance the port is added to the macrofilter definition the
                // instance uses, then looked up again on the instance by its final name, because
                // the dialog may have changed that name.
                if(connectionMaker.EndElement.Type == ProgramElementType.FilterInstance)
                {
                    PinDataType dataTypeToReturn;

                    // When the drag carries outputs, the type reported to the dialog as effective
                    // comes from the first output's variant in the end element's section.
                    // Otherwise it is the start element's own type.
                    if (connectionMaker.Outputs.Any())
                        dataTypeToReturn = Connection.FindOutputVariant(connectionMaker.Outputs.First(), connectionMaker.EndElement.ParentMacrofilterSection, variant).DataType;
                    else
                        dataTypeToReturn = dataType;

                    // The range is removed only after dataTypeToReturn was captured. The declared
                    // port type is therefore unranged, while the no-outputs case still passes the
                    // original ranged type as the effective type.
                    dataType = dataType?.GetNonRangedType();

                    if (connectionMaker.EndElement.FilterInstance.FilterType.FilterKind == FilterKind.MacroFilter)
                    {
                        var macro = connectionMaker.EndElement.FilterInstance.FilterType as Macrofilter;
                        if (macro != null)
                        {
                            // A drag that began on an output needs an input on the target
                            // macrofilter; any other drag adds an output.
                            if (connectionMaker.IsRootAnOutput)
                            {
                                var port = AddMacrofilterInput(macro, GetDefaultPortName(macro, "in", ProgramModel.CreatePortName(startName, isArray, true)), dataType, dataTypeToReturn);
                                if(port != null)
                                    result = connectionMaker.EndElement.FilterInstance.FindInput(port.Name);
                            }
                            else
                            {
                                // Unlike the MacrofilterOutputs branch, diagnostic is passed as
                                // false here, so an output added through a filter instance is
                                // always a regular output.
                                var port = AddMacrofilterOutput(macro, GetDefaultPortName(macro, "out", ProgramModel.CreatePortName(startName, isArray, true)), dataType, false, fixType);
                                if (port != null)
                                    result = connectionMaker.EndElement.FilterInstance.FindOutput(port.Name);
                            }
                        }
                    }
                }
                else if (connectionMaker.EndElement.Type == ProgramElementType.MacrofilterInputs)
                {
                    // Dropping on a macrofilter's input block adds an input to the parent
                    // macrofilter. No effective type is passed, so the dialog only preselects
                    // dataType when that type is concrete.
                    var mInput = AddMacrofilterInput(connectionMaker.EndElement.ParentMacrofilter, GetDefaultPortName(connectionMaker.EndElement.ParentMacrofilter, 
                        "in", ProgramModel.CreatePortName(startName, isArray, true)), dataType);
                    if (mInput != null)
                        result = mInput.Port;
                }
                else if (connectionMaker.EndElement.Type == ProgramElementType.MacrofilterOutputs)
                {
                    // A diagnostic root switches the default prefix to "diag" and makes
                    // AddMacrofilterOutput open the dialog for a diagnostic output.
                    var outputDiagnostic = connectionMaker.IsRootDiagnostic;
                    var mOutput = AddMacrofilterOutput(connectionMaker.EndElement.ParentMacrofilter,
                        GetDefaultPortName(connectionMaker.EndElement.ParentMacrofilter, outputDiagnostic ? "diag" : "out",
                        ProgramModel.CreatePortName(startName, isArray, true)), dataType, outputDiagnostic, fixType);
                    // An output exists per variant, so the port returned is the one belonging to
                    // the variant currently shown.
                    if (mOutput != null)
                        result = mOutput.GetVariantPort(connectionMaker.EndElement.ParentMacrofilterVariant);
                }
                else if (connectionMaker.EndElement.IsAnyOf(ProgramElementType.AcquisitionRegister, ProgramElementType.ProcessingRegister))
                {
                    // A null dataType leaves the register type empty on this branch.
                    var outputRegisterModif = AddMacrofilterRegister(connectionMaker.EndElement.ParentMacrofilter,
                        GetDefaultPortName(connectionMaker.EndElement.ParentMacrofilter, "reg", ProgramModel.CreatePortName(startName, isArray, true)), dataType?.GetTypeName() ?? string.Empty);
                    // A processing register is connected through its end port in the current
                    // variant, and an acquisition register through its start port.
                    if (outputRegisterModif != null)
                        result = (connectionMaker.EndElement.Type == ProgramElementType.ProcessingRegister) ?
                            outputRegisterModif.EndPort.GetVariantPort(connectionMaker.EndElement.ParentMacrofilterVariant) :
                            outputRegisterModif.StartPort.Port;
                }

                if (connectionMaker.StartElement.Type == ProgramElementType.CommentBlock)
                    return null;

                return result;
        }

        /// <summary>
        /// Returns null without a dialog when the module is not editable or the macrofilter is the
        /// root. For a startup macrofilter it first shows a warning and then returns null.
        /// </summary>
        public MacrofilterInput AddMacrofilterInput(Macrofilter macrofilter, string name, PinDataType dataType = null, PinDataType effectiveDataType = null)
        {
            if (!IsEditable(macrofilter.ParentModule))
                return null;

            if (macrofilter.IsStart)
            {
                MessageBox.Show(ZENLEVIO.Common.Translator.Tr("Cannot add port to startup macrofilter"), "",
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return null;
            }

            if (macrofilter.IsRoot)
            {
                return null;
            }

            // ReSharper disable once DataFlowIssue
            var movePortDlg = new MacrofilterPortDefinitionDlg(this, macrofilter.ParentProgram.GetUsedTypeNames(true),
                 PinDataTypesHelper.GetPossiblePortTypeNames(false), UserTypeRepository.GetUserTypeNames(),
                    ZENLEVIO.Common.Translator.Tr("Add Macrofilter Input"), macrofilter, PortType.Input, ImageProvider, name, ProblemVisualiser);

            // If both types are concrete the dialog gets both the declared and the effective type.
            // If only dataType is concrete it gets just its type name. Null or generic types leave
            // the dialog's own default.
            if (dataType != null && !dataType.IsGeneric && effectiveDataType != null && !effectiveDataType.IsGeneric)
                movePortDlg.InitSelectedType(dataType, effectiveDataType);
            else if(dataType != null && !dataType.IsGeneric)
                movePortDlg.SelectedType = dataType.GetTypeName();

            // The same dialog instance is shown again whenever AddInput or ApplyAttributestoPort
            // throws. The exception message is displayed first. Cancelling the dialog falls
            // through to break.
            while (true)
            {
                try
                {
                    if (movePortDlg.ShowDialog() == DialogResult.OK)
                    {
                        var input = macrofilter.AddInput(movePortDlg.PortName, movePortDlg.DataType, movePortDlg.Tooltip, movePortDlg.DefaultValue);

                        movePortDlg.ApplyAttributestoPort(input);

                        // On success the dialog is disposed before returning; the cancel path
                        // disposes it after the loop.
                        movePortDlg?.Dispose();
                        // Raised only after the input and its attributes were applied.
                        OnBlockPortModified();

                        return input;
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ZENLEVIO.Common.Translator.Tr("Invalid input definition"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    continue;
                }
                break;
            }

            movePortDlg?.Dispose();
            return null;
        }

        /// <summary>
        /// The diagnostic flag selects both the dialog title and PortType.DiagnosticOutput.
        /// isAddingAStepInBiggerUserAction is forwarded unchanged to ValidateAction.
        /// </summary>
        public MacrofilterOutput AddMacrofilterOutput(Macrofilter macrofilter, string name,
            PinDataType type, bool diagnosticOutputOrRegularOutputInDiagnosticMode = false, bool isAddingAStepInBiggerUserAction = false)
        {
            if (!IsEditable(macrofilter.ParentModule))
                return null;

            if (macrofilter.IsStart)
            {
                MessageBox.Show(ZENLEVIO.Common.Translator.Tr("Cannot add port to startup macrofilter"), "",
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return null;
            }

            if (macrofilter.IsRoot)
            {
                return null;
            }

            MacrofilterOutput output = null;

            // ReSharper disable once DataFlowIssue
            var dialog = new MacrofilterPortDefinitionDlg(this, macrofilter.ParentProgram.GetUsedTypeNames(true),
                 PinDataTypesHelper.GetPossiblePortTypeNames(false), UserTypeRepository.GetUserTypeNames(),
                    diagnosticOutputOrRegularOutputInDiagnosticMode ? ZENLEVIO.Common.Translator.Tr("Add Macrofilter Diagnostic Output") : ZENLEVIO.Common.Translator.Tr("Add Macrofilter Output"),
                    macrofilter, (diagnosticOutputOrRegularOutputInDiagnosticMode ? PortType.DiagnosticOutput : PortType.Output),
                    ImageProvider, name, ProblemVisualiser);

            // A type is preselected only when it is concrete and valid; otherwise the selection is
            // cleared so the user must pick one.
            if (type != null && !type.IsGeneric && type.IsValid)
                dialog.SelectedType = type.GetTypeName();
            else
                dialog.SelectedType = string.Empty;

            while (true)
            {
                try
                {
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        // The lambda adds the same output to a sibling macrofilter. The default
                        // source input is remapped to the sibling's program with FindSibling, and
                        // an InvalidPortOperationException from one sibling is swallowed inside
                        // the lambda.
                        var performActionOnExternalSiblings = UserActionValidator.ValidateAction(ProblemVisualiser,parentControl, macrofilter, 
                            sibling =>
                            {
                                VariantableStartPort defaultInput = null;
                                if (dialog.DefaultSourceInput != null)
                                    defaultInput = dialog.DefaultSourceInput.FindSibling(sibling.ParentProgram);

                                try
                                {
                                    sibling.AddOutput(dialog.PortName, dialog.DataType, dialog.Tooltip, dialog.DefaultValue, defaultInput);
                                }
                                catch (InvalidPortOperationException)
                                {
                                }
                            },
                        ZENLEVIO.Common.Translator.Tr("Adding macrofilter output will cause the invalidation of the connections listed below."), false, null, isAddingAStepInBiggerUserAction);

                        // A false result reopens the dialog instead of adding the output.
                        if (!performActionOnExternalSiblings)
                            continue;

                        // AddOutput and ApplyAttributestoPort share one transaction, so the port
                        // and its attributes are recorded as a single change.
                        macrofilter.ParentProgram.ChangeService.BeginTransaction();
                        try
                        {
                            output = macrofilter.AddOutput(dialog.PortName, dialog.DataType, dialog.Tooltip, dialog.DefaultValue,
                                dialog.DefaultSourceInput);

                            dialog.ApplyAttributestoPort(output);
                        }
                        finally
                        {
                            macrofilter.ParentProgram.ChangeService.EndTransaction();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from validation or from adding the output shows its message
                    // and reopens the dialog.
                    MessageBox.Show(ZENLEVIO.Common.Translator.Tr("Invalid output definition"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    continue;
                }
                break;
            }

            dialog?.Dispose();
            return output;
        }

        /// <summary>
        /// Unlike inputs and outputs, a register has no startup or root check. typeName is
        /// preselected exactly as given, so an empty string leaves no type selected.
        /// </summary>
        public MacrofilterRegister AddMacrofilterRegister(Macrofilter macrofilter, string name, string typeName)
        {
            if (!IsEditable(macrofilter.ParentModule))
                return null;

            // ReSharper disable once DataFlowIssue
            var dialog = new MacrofilterPortDefinitionDlg(this, macrofilter.ParentProgram.GetUsedTypeNames(true),
                 PinDataTypesHelper.GetPossiblePortTypeNames(false), UserTypeRepository.GetUserTypeNames(),
                    ZENLEVIO.Common.Translator.Tr("Add Macrofilter Register"), macrofilter, PortType.Register, ImageProvider, name, ProblemVisualiser);

            dialog.SelectedType = typeName;

            while (true)
            {
                try
                {
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        macrofilter.ParentProgram.ChangeService.BeginTransaction();
                        try
                        {
                            IList<MacrofilterVariant> usedVariants;

                            // In a VariantStep macrofilter only the variants ticked in the dialog
                            // get the register; any other structure puts it in all of the
                            // macrofilter's variants.
                            if (macrofilter.Structure == MacroStructure.VariantStep)
                                usedVariants = dialog.VariantsModifingRegister.ToList();
                            else
                                usedVariants = macrofilter.Variants;

                            var output = macrofilter.AddRegister(dialog.PortName,
                                                                 dialog.DataType,
                                                                 dialog.Tooltip,
                                                                 dialog.DefaultValue,
                                                                 dialog.DefaultSourceInput,
                                                                 usedVariants);
                            dialog.ApplyAttributestoPort(output);
                            // Returning from inside try still runs the finally block, so the
                            // transaction is closed before the caller receives the register.
                            return output;
                        }
                        finally
                        {
                            macrofilter.ParentProgram.ChangeService.EndTransaction();
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ZENLEVIO.Common.Translator.Tr("Invalid register definition"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    continue;
                }
                break;
            }

            // Reached only after the dialog was cancelled.
            return null;
        }

        /// <summary>
        /// A copy is done as Copy followed by Paste at the given index within one transaction, so
        /// it counts as one change. A move is handed to the current variant's MoveInstancesBlock.
        /// </summary>
        internal void MoveInstances(IEnumerable<FilterInstance> instances, int index, MacrofilterVariantSection section, bool copy)
        {
            if (!IsEditable(section.ParentModule))
                return;

            if (copy)
            {
                section.ChangeService.BeginTransaction();
                try
                {
                    Copy(instances);
                    Paste(section, ProgramView.MacrofilterInstance, index);
                }
                finally
                {
                    section.ChangeService.EndTransaction();
                }
            }
            else
            {
                ProgramView.MacrofilterVariant.MoveInstancesBlock(instances, ProgramView.MacrofilterVariant, section, index);
            }
        }

        /// <summary>
        /// Inserts an empty expression block at the slot's section and index.
        /// </summary>
        internal FilterInstance AddFormula(FilterInsertionSlot slot)
        {
            var repoItem = new ExpressionRepoItem();
            return AddFilterInstance(repoItem, slot.Section, slot.Index);
        }

        /// <summary>
        /// Inserts a comment block at the slot's section and index, the same way AddFormula inserts
        /// a formula.
        /// </summary>
        internal FilterInstance AddComment(FilterInsertionSlot slot)
        {
            var repoItem = new CommentBlockRepoItem();
            return AddFilterInstance(repoItem, slot.Section, slot.Index);
        }

        /// <summary>
        /// Creates a formula block at the top of the port's section, adds an input typed like the
        /// port, and connects the port to it when the program allows that connection. Returns null
        /// if the port is invalid, the module is not editable, or no input is created.
        /// </summary>
        public FilterInstance CreateFormulaConnectedToMacroPort(OutputPort port, MacrofilterVariant variant)
        {
            if (!port.IsValid || !IsEditable(port.ParentModule))
                return null;

            // A leading "prev" is replaced by "in"; any other name loses its first two characters.
            // For example "prevCount" becomes "inCount" and "ioCount" becomes "inCount". Dots
            // become underscores. The name must be at least two characters long.
            var attributedPortName = "in" + port.Name.Substring(port.Name.StartsWith("prev") ? 4 : 2);
            attributedPortName = attributedPortName.Replace('.', '_');
            var portDataType = port.DataType.GetNonRangedType();

            port.ParentProgram.ChangeService.BeginTransaction();
            try
            {
                var repoItem = new ExpressionRepoItem();
                var section = port.ParentMacroSection;
                // A port with no macro section falls back to the first visible section of the
                // variant.
                if (section == null)
                {
                    section = variant.AvailableSections.Where(s => s.Visible).FirstOrDefault();
                }
                var fi = AddFilterInstance(repoItem, section, 0);

                var input = AddExpressionInput(fi, attributedPortName, portDataType, portDataType);
                // When no input is created, the new block is removed again so no empty formula is
                // left in the section.
                if (input == null)
                {
                    RemoveFilterInstance(fi);
                    return null;
                }

                // If the connection is not allowed, the formula is kept and returned unconnected.
                if (port.ParentProgram.CanConnectPorts(port, fi.Inputs[0]))
                {
                    port.ParentProgram.ConnectPorts(port, fi.Inputs[0]);
                }

                return fi;
            }
            finally
            {
                port.ParentProgram.ChangeService.EndTransaction();
            }
        }
        
        /// <summary>
        /// Inserts a formula block directly after the port's filter, gives it an input named and
        /// typed after the port, connects the two, and keeps a label if the port uses one.
        /// </summary>
        public FilterInstance CreateFormulaConnectedToPort(FilterInstanceOutput port)
        {
            if (!IsEditable(port.ParentModule))
                return null;

            // For example a port "image" gives "in" plus CreatePortName's result. Dots become
            // underscores so the name is usable as an expression input.
            var attributedPortName = "in" + ProgramModel.CreatePortName(port.Name, port.DataType.IsArray, true);
            attributedPortName = attributedPortName.Replace('.', '_');
            var portDataType = port.OutputType.Type.GetNonRangedType();

            // A template filter with a generic output but a concrete type parameter has its output
            // type concretized. A filter whose type parameter is, for example, a concrete numeric
            // type yields that concrete type here.
            if(port.ParentFilter.FilterType.IsTemplate && port.OutputType.Type.IsGeneric && !port.ParentFilter.TypeParam.IsGeneric)
            {
                portDataType = portDataType.Concretize(port.ParentFilter.TypeParam);
            }
            // A type that is still generic is dropped, so the expression input is not given a
            // generic declared type.
            if (portDataType.IsGeneric)
                portDataType = null;

            // The undo engine transaction encloses the change transaction, and they are closed in
            // reverse order in the finally block.
            port.ParentProgram.ChangeService.UndoEngine.BeginTransaction();
            port.ParentProgram.ChangeService.BeginTransaction();
            try
            {
                var repoItem = new ExpressionRepoItem();
                var fi = AddFilterInstance(repoItem, port.ParentFilter.ParentSection, port.ParentFilter.FindSectionScopeIndex() + 1);

                // The declared type is the unranged, possibly concretized type, while the port's
                // original DataType is passed as the effective type.
                var input = AddExpressionInput(fi, attributedPortName, portDataType, port.DataType);
                if (input == null)
                {
                    RemoveFilterInstance(fi);
                    return null;
                }

                if (port.ParentProgram.CanConnectPorts(port, fi.Inputs[0]))
                {
                    port.ParentProgram.ConnectPorts(port, fi.Inputs[0]);

                    // A port that shows a label makes the new connection use a label too.
                    if (port.HasLabel)
                    {
                        fi.Inputs[0].Connection.UseLabel();
                    }
                }

                return fi;
            }
            finally
            {
                port.ParentProgram.ChangeService.EndTransaction();
                port.ParentProgram.ChangeService.UndoEngine.EndTransaction();
            }
        }
        
        /// <summary>
        /// Throws if the collection or any element is null. An empty collection, or a first
        /// instance whose module is not editable, changes nothing. Only the first instance's module
        /// and program are checked.
        /// </summary>
        public void ChangeFiltersEnabled(IEnumerable<FilterInstance> instances, bool enabled)
        {
            if (instances == null || instances.Any(instance => instance == null))
                throw new ArgumentNullException(nameof(instances));

            if (!instances.Any() || !IsEditable(instances.First().ParentModule))
                return;

            var changeService = instances.First().ParentProgram.ChangeService;
            changeService.BeginTransaction();
            try
            {
                // An item is changed only when IsManuallyDisabled equals enabled, which means its
                // state differs from the target. For example, with enabled true a disabled
                // instance matches and is enabled, while an enabled one is skipped. ToList fixes
                // the set before any instance is modified.
                foreach (var item in instances.ToList())
                    if (item.IsManuallyDisabled == enabled)
                    {
                        ChangeFilterEnabled(item, enabled);
                    }
            }
            finally
            {
                changeService.EndTransaction();
            }
        }

        public void ChangeFilterEnabled(FilterInstance filterInstance, bool enabled)
        {
            if (!IsEditable(filterInstance.ParentModule))
                return;
            // The stored flag is the inverse of the requested state.
            filterInstance.IsManuallyDisabled = !enabled;
        }

        /// <summary>
        /// Works like ChangeFiltersEnabled, with the same null, empty and editability rules, but
        /// skips instances already in the requested diagnostic state.
        /// </summary>
        public void ChangeDiagnosticExecution(ICollection<FilterInstance> instances, bool markedAsDiagnostic)
        {
            if (instances == null || instances.Any(fi => fi == null))
                throw new ArgumentNullException(nameof(instances));

            if (!instances.Any() || !IsEditable(instances.First().ParentModule))
                return;

            var changeService = instances.First().ParentProgram.ChangeService;
            try
            {
                changeService.BeginTransaction();
                foreach (var fi in instances)
                    if (fi.IsMarkedAsDiagnostic != markedAsDiagnostic)
                        SetMarkedAsDiagnostic(fi, markedAsDiagnostic);
            }
            finally
            {
                changeService.EndTransaction();
            }
        }

        /// <summary>
        /// Sets the flag on one instance if its module is editable; ChangeDiagnosticExecution calls
        /// it inside its transaction.
        /// </summary>
        public void SetMarkedAsDiagnostic(FilterInstance filterInstance, bool markedAsDiagnostic)
        {
            if (!IsEditable(filterInstance.ParentModule))
                return;
            filterInstance.IsMarkedAsDiagnostic = markedAsDiagnostic;
        }

        /// <summary>
        /// Toggles the marker's location bit on a filter instance or on the outputs block of a
        /// macrofilter variant; an empty marker or any other element type changes nothing. For
        /// example, a mask holding two locations with the marker on one of them ends up holding
        /// only the other.
        /// </summary>
        public void ToggleBreakpoint(BreakpointMarker marker)
        {
            if (marker.IsEmpty)
                return;

            var elementHost = marker.Element;

            switch(elementHost.Type)
            {
                case ProgramElementType.FilterInstance:
                    elementHost = marker.Element;
                    if (elementHost.FilterInstance.ExecutionBreakPointLocation.HasFlag(marker.Location))
                    {
                        elementHost = marker.Element;
                        elementHost.FilterInstance.ExecutionBreakPointLocation &= ~marker.Location;
                    }
                    else
                    {
                        elementHost = marker.Element;
                        elementHost.FilterInstance.ExecutionBreakPointLocation |= marker.Location;
                    }
                    break;

                case ProgramElementType.MacrofilterOutputs:
                    elementHost = marker.Element;
                    if (elementHost.ParentMacrofilterVariant.OutputsExecutionBreakpointLocation.HasFlag(marker.Location))
                    {
                        elementHost = marker.Element;
                        elementHost.ParentMacrofilterVariant.OutputsExecutionBreakpointLocation &= ~marker.Location;
                    }
                    else
                    {
                        elementHost = marker.Element;
                        elementHost.ParentMacrofilterVariant.OutputsExecutionBreakpointLocation |= marker.Location;
                    }
                    break;
            }
        }
        
        /// <summary>
        /// Lets the user pick a new type parameter and retries until it is accepted. Cancelling, or
        /// choosing the current type, returns without a change. An invalid type or an
        /// InvalidActionException from validation shows the error and reopens the dialog, and a
        /// false validation result reopens it without a message.
        /// </summary>
        public void ChangeFilterInstantiationType(FilterInstance filterInstance)
        {
            if (!IsEditable(filterInstance.ParentModule))
                return;

            using (var dialog = new TypeSelectionDialog(filterInstance.FilterType, filterInstance.ParentProgram, false))
            {
                PinDataType chosenType;
                string errorMessage = null;
                while (true)
                {
                    // The dialog is reset to the instance's current type parameter each time it is
                    // shown.
                    dialog.DataType = filterInstance.TypeParam;
                    if (dialog.ShowDialog() != DialogResult.OK)
                        return;

                    if (dialog.DataType == filterInstance.TypeParam)
                        return;

                    chosenType = dialog.DataType;

                    var validInstantiationType =
                        filterInstance.FilterType.IsValidTypeParam(chosenType, out errorMessage);

                    if (validInstantiationType)
                    {
                        try
                        {
                            // The lambda applies the new type to siblings. Array-sync checks
                            // follow the canvas setting.
                            var performActionOnExternalFilters= UserActionValidator.ValidateAction(ProblemVisualiser, parentControl, filterInstance, sibling =>
                                sibling.ChangeFilterTypeParam(chosenType), ZENLEVIO.Common.Translator.Tr("Changing instantiation type of the filter will cause the invalidation of the connections listed below."),
                                 ProgramView.Canvas.Settings.CheckArraySyncProblemsDuringEdition, ZENLEVIO.Common.Translator.Tr("After changing instantiation type of the filter, array elements on the inputs listed below may not correspond to each other, while corresponding elements are required:"));

                            if (!performActionOnExternalFilters)
                                continue;
                        }
                        catch (InvalidActionException ex)
                        {
                            errorMessage = ex.Message;
                            validInstantiationType = false;
                        }
                    }

                    if (validInstantiationType)
                        break;

                    MessageBox.Show(ZENLEVIO.Common.Translator.Tr("Could not change instantiation type"), errorMessage, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                // Reached only after a valid type passed validation; the instance itself is
                // changed here, outside the validator.
                filterInstance.ChangeFilterTypeParam(chosenType);
            }
        }

        /// <summary>
        /// Lets the user pick another filter of the group and applies it with the current type
        /// parameter. Cancelling ends the loop, and a false validation result reopens the dialog.
        /// </summary>
        public void ChangeFilterTypeOfGroup(FilterInstance filterInstance)
        {
            if (!IsEditable(filterInstance.ParentModule))
                return;
            // The visibility level is read once, before the dialog, and used for both siblings and
            // the instance.
            var level = GetEditorVisibilityLevel();

            using (var dialog =
                new FilterOptionSelectionDialog(filterInstance.FilterType, filterInstance.ParentProgram.Repository, true))
            {
                while (dialog.ShowDialog() == DialogResult.OK)
                {
                    var performActionOnExternalFilters = UserActionValidator.ValidateAction(ProblemVisualiser, parentControl, filterInstance, sibling =>
                        sibling.ChangeFilterVariant(dialog.SelectedFilter, filterInstance.TypeParam,level), ZENLEVIO.Common.Translator.Tr("Changing instantiation type of the filter will cause the invalidation of the connections listed below."),
                        ProgramView.Canvas.Settings.CheckArraySyncProblemsDuringEdition, ZENLEVIO.Common.Translator.Tr("After changing instantiation type of the filter, array elements on the inputs listed below may not correspond to each other, while corresponding elements are required:"));

                    if (!performActionOnExternalFilters)
                        continue;

                    filterInstance.ChangeFilterVariant(dialog.SelectedFilter, filterInstance.TypeParam, level);
                    break;
                }
            }
        }

        /// <summary>
        /// Maps the editor view setting to a port visibility level: PreviewedCompact gives Compact,
        /// Full gives Full, and any other value gives Minimal.
        /// </summary>
        public static PortVisibilityLevel GetEditorVisibilityLevel()
        {
            var viewType = AVSSettings.Instance.Options.ProgramEditorSettings.EditorViewType;
            PortVisibilityLevel result = PortVisibilityLevel.Minimal;
            if (viewType == EditorViewType.PreviewedCompact)
            {
                result = PortVisibilityLevel.Compact;
            }
            else if (viewType == EditorViewType.Full)
            {
                result = PortVisibilityLevel.Full;
            }
            return result;
        }
    }
}
