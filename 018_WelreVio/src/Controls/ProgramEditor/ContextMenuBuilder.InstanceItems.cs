namespace WelreVio.Controls.ProgramEditor
{
    using WelreVio.Program;
    using WelreVio.Properties;
    using WelreVio.Repository;
    using ZENLEVIO.Common;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using static ZENLEVIO.Common.Translator;
    using EditorResources = WelreVio.Resources.ProgramEditor;

    /// <summary>
    /// The items the other pieces of the builder call but do not hold: filter instance items,
    /// the per-element dispatch of the context menu and the small queries behind them.
    /// </summary>
    public partial class ContextMenuBuilder : IEqualityComparer<ToolStripItem>, IComparer<ToolStripItem>
    {
        #region Element dispatch

        /// <summary>
        /// Items of a macrofilter's own port definition (input, output or register), as shown
        /// in the macrofilter's port list.
        /// </summary>
        private IEnumerable<ToolStripItem> GetMacrosPortMenuItems(ModelElementHost element)
        {
            switch (element.Type)
            {
                case ProgramElementType.MacrofilterInput:
                    yield return EditMacrofilterInput(element.MacrofilterInput, true);
                    yield return Move(element.MacrofilterInput);
                    yield return RemoveMacrofilterInput(element.MacrofilterInput);
                    break;
                case ProgramElementType.MacrofilterOutput:
                    yield return EditMacrofilterOutput(element.MacrofilterOutput, true);
                    yield return Move(element.MacrofilterOutput);
                    yield return RemoveMacrofilterOutput(element.MacrofilterOutput);
                    break;
                case ProgramElementType.MacrofilterRegister:
                    yield return EditMacrofilterRegister(element.MacrofilterRegister);
                    yield return RemoveMacrofilterRegister(element.MacrofilterRegister);
                    break;
            }
        }

        /// <summary>
        /// Items of an element on the program canvas, chosen by the element's kind.
        /// </summary>
        private IEnumerable<ToolStripItem> GetProgramEditorMenuItems(ModelElementHost element, MacrofilterVariant macrofilterVariant, MacrofilterInstance macrofilterInstance)
        {
            switch (element.Type)
            {
                case ProgramElementType.FilterInstance:
                    return GetFilterInstanceContextMenuItems(element.FilterInstance, macrofilterInstance);
                case ProgramElementType.CommentBlock:
                    return new[] { EditComment(element.CommentInstance), RemoveInstance(element.CommentInstance) };
                case ProgramElementType.ConnectionArrow:
                case ProgramElementType.ConnectionLine:
                case ProgramElementType.ConnectionLabel:
                case ProgramElementType.ParameterPortal:
                    return GetConnectionContextMenuItems(element.Connection);
                case ProgramElementType.ConnectionsRoot:
                    return new[] { RemoveConnections(element.ConnectionSourcePort, macrofilterVariant) };
                case ProgramElementType.MacrofilterInputs:
                    return GetMacrofilterBlockContextMenuItems(macrofilterVariant, MacrofilterBlockType.Inputs, macrofilterInstance);
                case ProgramElementType.MacrofilterOutputs:
                    return GetMacrofilterBlockContextMenuItems(macrofilterVariant, MacrofilterBlockType.Outputs, macrofilterInstance);
            }
            if (element.IsPort)
            {
                return GetPortContextMenuItems(element.Port, macrofilterVariant);
            }
            return Enumerable.Empty<ToolStripItem>();
        }

        /// <summary>
        /// Items of a single port: editing, labelling, properties, visibility and removal.
        /// An invalid filter port offers only its removal.
        /// </summary>
        private IEnumerable<ToolStripItem> GetPortContextMenuItems(Port port, MacrofilterVariant macrofilterVariant)
        {
            if (port is IFilterInstancePort instancePort && !port.IsValid)
            {
                yield return RemoveInvalidPort(instancePort);
                yield break;
            }

            if (port is FilterInstanceInput input)
            {
                if (input.ParentFilter.FilterType.FilterKind == FilterKind.ExpressionsFilter)
                {
                    yield return EditExpressionInput(input);
                    yield return RemoveInput(input);
                }
                if (input.IsExpanded)
                    yield return UnexpandStructure(input);
                else
                    yield return ExpandStructure(input);
            }
            else if (port is FilterInstanceOutput output)
            {
                if (output.ParentFilter.FilterType.FilterKind == FilterKind.ExpressionsFilter)
                {
                    yield return EditOutput(output);
                    yield return RemoveOutput(output);
                }
                if (output.HasLabel)
                {
                    yield return RenameLabel(output, false);
                    yield return RemoveLabel(output);
                }
                else
                {
                    yield return LabelDataSource(output);
                }
                yield return PropertyOutputs(output);
                if (output.IsVirtual)
                    yield return RemoveProperty(output);
                if (output.IsConnected)
                    yield return RemoveConnections(output, macrofilterVariant);
            }
            else if (port is OutputPort outputPort && outputPort.IsConnected)
            {
                yield return RemoveConnections(outputPort, macrofilterVariant);
            }

            if (port is IHideablePort hideable)
            {
                yield return hideable.IsHidden ? ShowPort(hideable) : HidePort(hideable);
            }
        }

        #endregion

        #region Filter instance items

        private ToolStripItem Edit(FilterInstance filterInstance, MacrofilterInstance macrofilterInstance)
        {
            return Edit(filterInstance, macrofilterInstance, Tr("Edit"), false);
        }

        /// <summary>
        /// A read-only edit item shows its text but cannot be clicked.
        /// </summary>
        private ToolStripItem Edit(FilterInstance filterInstance, MacrofilterInstance macrofilterInstance, string text, bool readOnly)
        {
            return CreateItem(text, Resources.edit_label, (s, e) => OnEditFilterRequested(filterInstance, macrofilterInstance),
                new EditorToolStripItemDescription { Group = ToolStripItemGroup.Edit, Default = true, DialogCaller = true, Disabled = readOnly });
        }

        private ToolStripItem Open(FilterInstance filterInstance)
        {
            return CreateItem(Tr("Open Macrofilter"), EditorResources.arrow_filter, (s, e) => OnRequestedMacroNavigation(filterInstance),
                new EditorToolStripItemDescription { Group = ToolStripItemGroup.Edit, Default = true });
        }

        private ToolStripItem EditProperties(FilterInstance filterInstance)
        {
            var macrofilter = (Macrofilter)filterInstance.FilterType;
            return CreateItem(Tr("Macrofilter Properties"), Resources.properties_button, (s, e) => programModifier.EditMacrofilterProperties(macrofilter),
                new EditorToolStripItemDescription { Group = ToolStripItemGroup.EditClass, DialogCaller = true, Disabled = !OnIsEditableRequested(macrofilter) });
        }

        private ToolStripItem AddFormulaInput(FilterInstance filterInstance)
        {
            return CreateItem(Tr("Add Input"), EditorResources.port_in,
                (s, e) => programModifier.AddExpressionInput(filterInstance, ProgramModifier.GetDefaultPortName(filterInstance.FilterType, "in", "Name")),
                new EditorToolStripItemDescription { Group = ToolStripItemGroup.Port });
        }

        private ToolStripItem AddFormulaOutput(FilterInstance filterInstance)
        {
            return CreateItem(Tr("Add Output"), EditorResources.port_out,
                async (s, e) => await programModifier.AddExpressionOutput(filterInstance, ProgramModifier.GetDefaultPortName(filterInstance.FilterType, "out", "Name"), true),
                new EditorToolStripItemDescription { Group = ToolStripItemGroup.Port });
        }

        private ToolStripItem AddParameterWriteInput(FilterInstance filterInstance)
        {
            return AddParameterAccessPort(filterInstance, Tr("Add Write Input"), EditorResources.port_in);
        }

        private ToolStripItem AddParameterReadOutput(FilterInstance filterInstance)
        {
            return AddParameterAccessPort(filterInstance, Tr("Add Read Output"), EditorResources.port_out);
        }

        /// <summary>
        /// Lists the global parameters the access block can take; clicking one adds a port for it.
        /// </summary>
        private ToolStripItem AddParameterAccessPort(FilterInstance filterInstance, string text, Image image)
        {
            var item = CreateItem(text, image, null, new EditorToolStripItemDescription { Group = ToolStripItemGroup.Port });
            item.DropDownItems.AddRange(GetSelectableGlobalParameterItems(filterInstance).ToArray());
            item.Enabled = item.DropDownItems.Count > 0;
            return item;
        }

        /// <summary>
        /// One item per global parameter the access block can still take, grouped by module;
        /// clicking one adds a write input (write block) or a read output (read block) for it.
        /// </summary>
        public IEnumerable<ToolStripItem> GetSelectableGlobalParameterItems(FilterInstance filterInstance)
        {
            var accessItem = (GlobalParameterAccessRepoItem)filterInstance.FilterType;
            var parameters = filterInstance.ParentProgram.AllGlobalParameters.Where(parameter => accessItem.CanAddGlobalParameter(parameter, out _));
            return GetGlobalParameterItems(parameters, parameter => parameter, null, tag =>
            {
                var parameter = (GlobalParameterPort)tag;
                if (accessItem.IsWriteBlock)
                    accessItem.AddInput(parameter);
                else
                    accessItem.AddOutput(parameter);
            }).Where(item => item.Tag is GlobalParameterPort);
        }

        private ToolStripItem ChangeFilterVariant(FilterInstance filterInstance)
        {
            return CreateItem(Tr("Change Filter Variant"), Resources.variant, (s, e) => programModifier.ChangeFilterTypeOfGroup(filterInstance),
                new EditorToolStripItemDescription { Group = ToolStripItemGroup.EditClass, DialogCaller = true });
        }

        private ToolStripItem ChangeInstantationType(FilterInstance filterInstance)
        {
            return CreateItem(Tr("Change Type"), null, (s, e) => programModifier.ChangeFilterInstantiationType(filterInstance),
                new EditorToolStripItemDescription { Group = ToolStripItemGroup.EditClass, DialogCaller = true });
        }

        private ToolStripItem AddComment(FilterInstance filterInstance)
        {
            return CreateItem(Tr("Add Comment"), Resources.add_comment, (s, e) => EditFilterCommentRequested?.Invoke(filterInstance),
                new EditorToolStripItemDescription { Group = ToolStripItemGroup.Edit });
        }

        private ToolStripItem EditComment(FilterInstance filterInstance)
        {
            return CreateItem(Tr("Edit Comment"), Resources.add_comment, (s, e) => EditFilterCommentRequested?.Invoke(filterInstance),
                new EditorToolStripItemDescription { Group = ToolStripItemGroup.Edit });
        }

        private ToolStripItem RemoveComment(FilterInstance filterInstance)
        {
            return CreateItem(Tr("Remove Comment"), Resources.item_remove, (s, e) => filterInstance.Comment = string.Empty,
                new EditorToolStripItemDescription { Group = ToolStripItemGroup.Edit });
        }

        private ToolStripItem RemoveInstance(FilterInstance filterInstance)
        {
            return CreateItem(Tr("Remove"), Resources.delete, (s, e) => programModifier.RemoveFilterInstance(filterInstance),
                new EditorToolStripItemDescription { Group = ToolStripItemGroup.CopyPaste, ShortcutKeys = Keys.Delete });
        }

        /// <summary>
        /// Removes every selected block and connection at once.
        /// </summary>
        private ToolStripItem RemoveSelected(ModelElementHost[] elements)
        {
            return CreateItem(Tr("Remove"), Resources.delete, (s, e) =>
                {
                    // Both removals refuse an empty list, so each runs only when it has elements.
                    var connections = elements.Where(el => el.IsConnection).Select(el => el.Connection)
                        .Concat(elements.Where(el => el.Type == ProgramElementType.ConnectionsRoot).SelectMany(el => el.Connections ?? new List<Connection>()))
                        .Distinct().ToList();
                    var instances = elements.Where(el => el.IsAnyOf(ProgramElementType.FilterInstance, ProgramElementType.CommentBlock)).Select(el => el.FilterInstance).ToList();
                    if (connections.Count > 0)
                        programModifier.RemoveConnections(connections);
                    if (instances.Count > 0)
                        programModifier.RemoveFilterInstances(instances);
                },
                new EditorToolStripItemDescription { Group = ToolStripItemGroup.CopyPaste, ShortcutKeys = Keys.Delete });
        }

        private ToolStripItem SelectAllInstances(IEnumerable<FilterInstance> instances, MacrofilterInstance macrofilterInstance)
        {
            return CreateItem(Tr("Select All"), Resources.select_all_instances, (s, e) =>
                {
                    selectionService.Clear();
                    selectionService.Select(instances.Select(instance => ModelElementHost.CreateFilterInstance(instance, macrofilterInstance)));
                },
                new EditorToolStripItemDescription { Group = ToolStripItemGroup.CopyPaste, ShortcutKeys = Keys.A | Keys.Control });
        }

        /// <summary>
        /// The "Port Visibility" item with the filter's ports as checkable children; disabled when
        /// the filter has no port that can be listed.
        /// </summary>
        private ToolStripMenuItem PortVisibility(FilterInstance filterInstance)
        {
            var item = CreateItem(Tr("Port Visibility"), EditorResources.visible, null, new EditorToolStripItemDescription { Group = ToolStripItemGroup.Port });
            item.DropDownItems.AddRange(GetHideablePortMenuItemTree(filterInstance.Ports.Where(p => p is IHideablePort)).ToArray());
            item.DropDown.Closing += DropDown_Closing;
            item.Enabled = item.DropDownItems.Count > 0;
            return item;
        }

        #endregion

        #region Queries

        /// <summary>
        /// An invalid parameter shows the zombie icon; otherwise the icon tells written from
        /// read-only parameters and private from public ones.
        /// </summary>
        public Image GetParameterMenuItemImage(GlobalParameterPort parameter)
        {
            if (!parameter.IsValid)
                return Resources.globalparameter_zombie;
            bool isPrivate = parameter.Access == GlobalParameterAccess.Private;
            if (parameter.HasWrites)
                return isPrivate ? Resources.global_writeable_parameter_private : Resources.global_writeable_parameter;
            return isPrivate ? Resources.globalparameter_private : Resources.globalparameter;
        }

        /// <summary>
        /// The label items of the given outputs; ports of a type that cannot be labelled are left out.
        /// </summary>
        public IEnumerable<ToolStripItem> GetLabelableOutputItems(IEnumerable<Port> ports)
        {
            return GetLabelableOutputItemTree(ports.Where(port => port.DataType.IsLabelable()));
        }

        /// <summary>
        /// A port that has issues cannot be hidden, so its hide item is disabled.
        /// </summary>
        private static bool IsHideMenuItemDisabled(IHideablePort port)
        {
            return port is Port p && p.HasIssues();
        }

        private static bool IsInputConnected(FilterInstanceInput input)
        {
            return input.IsConnected;
        }

        private static bool IsRegisterStartPortConnected(RegisterVariantStartPort port)
        {
            return port.IsConnected;
        }

        /// <summary>
        /// The port itself followed by every property output expanded from it, so a connection
        /// from a property still leads back to its base port.
        /// </summary>
        private static IEnumerable<Port> GetConnectedOutputWithChildren(OutputPort port)
        {
            yield return port;
            if (port is VariantStartPort startPort)
            {
                foreach (var property in startPort.ParentMacroVariant.StartPortProperties.OfType<MacrofilterVariantStartPortProperty>().Where(p => p.BasePort == startPort))
                    yield return property;
            }
        }

        #endregion
    }
}
