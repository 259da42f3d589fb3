/*
 * Builds the editing items of the program editor's context menus: adding formulas, comments,
 * macrofilters and filters at an insertion slot, enabling or disabling instances, extracting
 * instances into a new macrofilter, making a port a fork, removing invalid ports, and opening
 * editors for inputs, outputs and global parameters. Most items are made by CreateItem with an
 * EditorToolStripItemDescription that sets menu group, shortcut, default, disabled and dialog
 * flags. Click handlers pass the work to the shared programModifier, and insertion items then hand
 * the new element to selectionService. Each lambda captures the slot, instances or port given when
 * the menu is built and acts on them when clicked.
 */
using WelreVio.Program;
using WelreVio.Repository;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ZENLEVIO.Common;
using WelreVio.Properties;
using ZENLEVIO.Forms;
using static ZENLEVIO.Common.Translator;

namespace WelreVio.Controls.ProgramEditor
{
    using Resources = WelreVio.Properties.Resources;

    public partial class ContextMenuBuilder : IEqualityComparer<ToolStripItem>, IComparer<ToolStripItem>
    {
        /// <summary>
        /// Returns a flat item list rather than a menu: a "New Global Parameter..." item first,
        /// then one block per parent module, each opened by a separator. Modules are sorted by
        /// name, and parameters by name within each module. For ports A.x, B.y and A.w the result
        /// is [New..., separator, w, x, separator, y]. Every callback is optional: with no tag
        /// functions the tags are null, and with no clickHandler a click does nothing.
        /// </summary>
        public List<ToolStripItem> GetGlobalParameterItems(IEnumerable<GlobalParameterPort> ports, Func<GlobalParameterPort, object> parameterTag = null, Func<object> creatorItemTag = null, Action<object> clickHandler = null)
        {
            // ToLookup groups ports by the ParentModule object, so two modules with equal names
            // stay separate blocks, kept in the order OrderBy gives them.
            var menu = ports
                .ToLookup(parameter => parameter.ParentModule)
                .OrderBy(moduleParameters => moduleParameters.Key.Name)
                .SelectMany(moduleParameters =>
                {
                    var _parameters = moduleParameters
                        .OrderBy(parameter => parameter.Name)
                        .Select(parameter =>
                        {
                            // The tag is computed once per parameter while the list is built. The
                            // same object is stored in Tag and passed to clickHandler on click, so
                            // callers can find the item by its tag or react to the click.
                            var tag = parameterTag?.Invoke(parameter);
                            return new ToolStripMenuItem(parameter.Name, GetParameterMenuItemImage(parameter), (s, e) => clickHandler?.Invoke(tag)) { Tag = tag };
                        })
                        .Cast<ToolStripItem>()
                        .ToList();

                    // The separator goes at the head of each module's block, dividing it from the
                    // block before it or from the creator item inserted later at index 0.
                    if (_parameters.Any())
                    {
                        _parameters.Insert(0, new ToolStripSeparator());
                    }
                    return _parameters;
                })
                .ToList();

            // The creator tag is also computed at build time. With an empty ports sequence, the
            // result holds only this creator item.
            var creatorTag = creatorItemTag?.Invoke();
            menu.Insert(0,
                new ToolStripMenuItem($"{Tr("New Global Parameter")}...", Resources.add_globalparameter, (s, e) => clickHandler?.Invoke(creatorTag)) { Tag = creatorTag });

            return menu;
        }
        #region MENUS

        /// <summary>
        /// Inserts a formula filter at the slot and at once gives it an expression output named
        /// "outName". A null result from AddFormula skips the output step. The handler is async, so
        /// the output is added after the click event has already returned.
        /// </summary>
        private ToolStripItem AddFormula(FilterInsertionSlot slot) =>
            CreateItem(Tr("Add Formula Here"), Resources.create_formula, async (s, a) =>
            {
                var formula = programModifier.AddFormula(slot);
                if (formula != null)
                {
                    await programModifier.AddExpressionOutput(formula, "outName", true);
                }
            },
            new EditorToolStripItemDescription()
            {
                Group = ToolStripItemGroup.Insertion,
                ShortcutKeys = Keys.E | Keys.Shift | Keys.Control,
            });


        /// <summary>
        /// Inserts a comment at the slot, selects it within the given macrofilter instance and
        /// raises the edit request so its text can be typed right away. Nothing follows if
        /// AddComment returns null.
        /// </summary>
        private ToolStripItem AddComment(FilterInsertionSlot slot, MacrofilterInstance macrofilterInstance) =>
            CreateItem(Tr("Add Comment Here"), Resources.add_comment, (s, a) =>
            {
                var comment = programModifier.AddComment(slot);
                if (comment != null)
                {
                    selectionService.Select(comment, macrofilterInstance);
                    OnEditFilterRequested(comment, macrofilterInstance);
                }
            },
            new EditorToolStripItemDescription()
            {
                Group = ToolStripItemGroup.Insertion,
                ShortcutKeys = Keys.K | Keys.Shift | Keys.Control,
            });

        /// <summary>
        /// Shared builder for the step, variant step and task items. The switch picks the label,
        /// icon and Ctrl+Shift shortcut (S, V or T). Any other structure throws
        /// NotSupportedException while the menu is built, not on click. DialogCaller is set because
        /// creating the macrofilter can open a dialog.
        /// </summary>
        private ToolStripItem AddNewMacrofilter(MacroStructure structure,
            FilterInsertionSlot slot, MacrofilterInstance macrofilterInstance)
        {
            string name;
            Image image;
            Keys shortcut;
            switch (structure)
            {
                case MacroStructure.Step:
                    name = Tr("Add New Step Here");
                    image = Resources.macro_step_16px;
                    shortcut = Keys.S | Keys.Shift | Keys.Control;
                    break;
                case MacroStructure.VariantStep:
                    name = Tr("Add New Variant Step Here");
                    image = Resources.macro_variant_16px;
                    shortcut = Keys.V | Keys.Shift | Keys.Control;
                    break;
                case MacroStructure.Task:
                    name = Tr("Add New Task Here");
                    image = Resources.macro_task_16px;
                    shortcut = Keys.T | Keys.Shift | Keys.Control;
                    break;
                default:
                    throw new NotSupportedException($"{structure} macrofilter is not supported");
            }
            return CreateItem(name, image, (s, a) =>
            {
                // The new macrofilter is created for the slot's section. A null result ends the
                // handler, so no instance is added.
                Macrofilter macro = programModifier.CreateNewMacrofilter(slot.Section, structure);
                if (macro != null)
                {
                    // An instance of the new macrofilter is placed at the slot's section and
                    // index, then selected in the macrofilter instance the menu was opened for.
                    FilterInstance newInstance = programModifier.AddFilterInstance(macro, slot.Section, slot.Index);
                    selectionService.Select(newInstance, macrofilterInstance);
                }
            },
            new EditorToolStripItemDescription()
            {
                Group = ToolStripItemGroup.Insertion,
                ShortcutKeys = shortcut,
                DialogCaller = true,
            });
        }

        private ToolStripItem AddNewStep(FilterInsertionSlot slot, MacrofilterInstance macrofilterInstance)
            => AddNewMacrofilter(MacroStructure.Step, slot, macrofilterInstance);

        private ToolStripItem AddNewVariantStep(FilterInsertionSlot slot, MacrofilterInstance macrofilterInstance)
            => AddNewMacrofilter(MacroStructure.VariantStep, slot, macrofilterInstance);

        private ToolStripItem AddNewTask(FilterInsertionSlot slot, MacrofilterInstance macrofilterInstance)
            => AddNewMacrofilter(MacroStructure.Task, slot, macrofilterInstance);

        /// <summary>
        /// Does not insert anything itself. It raises the filter insertion request with the slot,
        /// and whatever handles that event chooses the filter.
        /// </summary>
        private ToolStripItem AddNewFilter(FilterInsertionSlot slot) =>
            CreateItem(Tr("Add New Filter Here"), Resources.filter, (s, a) => OnFilterInsertionRequested(slot),
                new EditorToolStripItemDescription()
                {
                    Group = ToolStripItemGroup.Insertion,
                    ShortcutKeys = Keys.Space | Keys.Control,
                    DialogCaller = true,
                });

        /// <summary>
        /// Inserts the native CopyObject filter, looked up by name in NativeFiltersRepository, at
        /// the slot and selects it. The item sits in the Debug group, and unlike the other labels
        /// its text is not passed through Tr.
        /// </summary>
        private ToolStripItem AddCopyObject(FilterInsertionSlot slot, MacrofilterInstance macrofilterInstance)
        {
            return CreateItem("Add CopyObject Here", Resources.filter, (s, a) =>
            {
                var instance = programModifier.AddFilterInstance(NativeFiltersRepository.Instance.FindItem("CopyObject"), slot.Section, slot.Index);
                selectionService.Select(instance, macrofilterInstance);
            },
                new EditorToolStripItemDescription()
                {
                    Group = ToolStripItemGroup.Debug,
                    ShortcutKeys = Keys.Space | Keys.Shift | Keys.Control,
                    DialogCaller = true,
                });
        }

        /// <summary>
        /// Label wording depends on the instance count: plural above one. Ctrl+L goes to only one
        /// of the pair, the one that fits the selection. Enable gets it when at least one instance
        /// is manually disabled; Disable gets it when none is. For a mix of one disabled and two
        /// enabled instances, Ctrl+L enables. The sequence is enumerated several times, here and
        /// again on click, so a lazy query is evaluated each time.
        /// </summary>
        private ToolStripItem ChangeInstanceEnabled(bool enable, IEnumerable<FilterInstance> instances)
        {
            string name;
            Keys shortcutKeys = Keys.None;
            Image image;
            if (enable)
            {
                // Two selected instances give "Enable Selected Instances"; one or zero gives the
                // singular text.
                name = instances.Count() > 1 ? Tr("Enable Selected Instances") : Tr("Enable Selected Instance");
                if (instances.Where(instance => instance.IsManuallyDisabled).Any())
                {
                    shortcutKeys = Keys.L | Keys.Control;
                }
                image = Resources.enable_instance;
            }
            else
            {
                name = instances.Count() > 1 ? Tr("Disable Selected Instances") : Tr("Disable Selected Instance");
                // All gives true for an empty sequence, so with no instances the Disable item
                // holds the shortcut.
                if (instances.All(instance => !instance.IsManuallyDisabled))
                {
                    shortcutKeys = Keys.L | Keys.Control;
                }
                image = Resources.disable_instance;
            }
            return CreateItem(name, image,
                (s, a) => programModifier.ChangeFiltersEnabled(instances, enable),
                new EditorToolStripItemDescription()
                {
                    Group = ToolStripItemGroup.Execution,
                    ShortcutKeys = shortcutKeys
                });
        }

        private ToolStripItem EnableInstances(IEnumerable<FilterInstance> instances) =>
            ChangeInstanceEnabled(true, instances);

        private ToolStripItem DisableInstances(IEnumerable<FilterInstance> instances) =>
            ChangeInstanceEnabled(false, instances);

        /// <summary>
        /// Shared builder for the extract items. Only Step gets a shortcut (Ctrl+E). ifVariant
        /// changes the label only for VariantStep, but it is always passed on to
        /// ExtractStraightMacrofilter. The item is disabled when no instances are given or any of
        /// them is invalid. The params array is copied to a list at click time.
        /// </summary>
        private ToolStripItem ExtractMacrofilter(MacroStructure structure, MacrofilterVariant macrofilterVariant, MacrofilterInstance macrofilterInstance, bool ifVariant = false, params FilterInstance[] instances)
        {
            string name;
            Image image;
            Keys shortcutKeys = Keys.None;
            switch (structure)
            {
                case MacroStructure.Step:
                    {
                        name = Tr("Extract Step");
                        image = Resources.macro_step_16px;
                        shortcutKeys = Keys.E | Keys.Control;
                        break;
                    }
                case MacroStructure.VariantStep:
                    {
                        name = ifVariant ? Tr("Extract Variant Step (if)") : Tr("Extract Variant Step (switch)");
                        image = Resources.macro_variant_16px;
                        break;
                    }
                case MacroStructure.Task:
                    {
                        name = Tr("Extract Task (loop)");
                        image = Resources.macro_task_16px;
                        break;
                    }
                default:
                    throw new NotSupportedException($"{structure} macrofilter is not supported");
            }
            return CreateItem(name, image,
                (s, a) => programModifier.ExtractStraightMacrofilter(macrofilterVariant, macrofilterInstance, instances.ToList(), structure, ifVariant),
                new EditorToolStripItemDescription()
                {
                    Disabled = instances.Any(f => !f.IsValid) || !instances.Any(),
                    Group = ToolStripItemGroup.Conversion,
                    ShortcutKeys = shortcutKeys,
                    DialogCaller = true
                });
        }

        /// <summary>
        /// The four wrappers below fix the structure and the ifVariant flag; only the "(if)"
        /// variant step passes true.
        /// </summary>
        private ToolStripItem ExtractStep(MacrofilterVariant variant, MacrofilterInstance macrofilterInstance, params FilterInstance[] instances)
            => ExtractMacrofilter(MacroStructure.Step, variant, macrofilterInstance, false, instances);

        private ToolStripItem ExtractVariantStepIf(MacrofilterVariant variant, MacrofilterInstance macrofilterInstance, params FilterInstance[] instances)
            => ExtractMacrofilter(MacroStructure.VariantStep, variant, macrofilterInstance, true, instances);

        private ToolStripItem ExtractVariantStepSwitch(MacrofilterVariant variant, MacrofilterInstance macrofilterInstance, params FilterInstance[] instances)
            => ExtractMacrofilter(MacroStructure.VariantStep, variant, macrofilterInstance, false, instances);

        private ToolStripItem ExtractTask(MacrofilterVariant variant, MacrofilterInstance macrofilterInstance, params FilterInstance[] instances)
            => ExtractMacrofilter(MacroStructure.Task, variant, macrofilterInstance, false, instances);

        /// <summary>
        /// Turns the port into a fork on click, but only after checking that the port's macrofilter
        /// is editable, and otherwise returns quietly. If the port's data type is not valid for a
        /// fork in its parent macro, a message box explains why instead.
        /// </summary>
        private ToolStripItem MakeFork(IForkablePort port)
        {
            // The explanation is chosen by port kind. Registers are tested before inputs, and
            // every other port gets the general wording.
            var toolTipMessage =
                port is MacrofilterRegister ? Tr("Not Nillable macrofilter register is not a valid fork port if Variant Step contains a Nil variant.") :
                port is MacrofilterInput ? Tr("Not Nillable macrofilter input is not a valid fork port if Variant Step contains a Nil variant.") :
                Tr("Not Nillable port is not a valid fork port if Variant Step contains a Nil variant.");

            var forkMenuItem = CreateItem(Tr("Make a Fork"), WelreVio.Resources.ProgramEditor.fork, (sender, args) =>
            {
                if (!OnIsEditableRequested(port.ParentMacro))
                    return;

                if (DataHelper.IsForkDataTypeValid(port.DataType, port.ParentMacro))
                {
                    programModifier.MakePortAFork(port);
                }
                else
                {
                    ZENLEVIO.Forms.MessageBox.Show(
                        Tr("Could not make port a fork port"),
                        toolTipMessage,
                        MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }, new EditorToolStripItemDescription() { Group = ToolStripItemGroup.EditClass });
            // Image scaling is switched off so the fork icon is drawn at its own size, not
            // stretched to the menu's image size.
            forkMenuItem.ImageScaling = ToolStripItemImageScaling.None;
            return forkMenuItem;
        }

        /// <summary>
        /// Builds the removal item for an invalid port. A port that is neither a filter instance
        /// input nor output gets a disabled placeholder. Confirmation is asked only when the port
        /// is connected; an unconnected invalid port is removed at once.
        /// </summary>
        public ToolStripItem RemoveInvalidPort(IFilterInstancePort port)
        {
            var output = port as FilterInstanceOutput;
            var input = port as FilterInstanceInput;
            if (output == null && input == null)
            {
                return CreateDisabledItem(Tr("Remove Invalid Port"), ToolStripItemGroup.InvalidElement);
            }
            string itemName = input != null ? Tr("Remove Invalid Input") : Tr("Remove Invalid Output");
            var itemImage = Resources.delete;
            EventHandler clickHandler =
                (sender, args) =>
                {
                    var parameters = new MessageBoxParameters() {
                    CustomOKText = Tr("&Remove and disconnect"),
                        Buttons = MessageBoxButtons.OKCancel,
                        Icon = MessageBoxIcon.Exclamation,
                    };
                    // Input is checked first, so the wording tells whether one input connection or
                    // all output connections will be lost.
                    if (input != null && input.IsConnected)
                    {
                        parameters.Header = Tr("Are you sure to remove the invalid input?");
                        parameters.Message = Tr("Removing this input will remove the connection with the input.");
                    }
                    else if (output != null && output.IsConnected)
                    {
                        parameters.Header = Tr("Are you sure to remove the invalid output?");
                        parameters.Message = Tr("Removing this output will remove all connections with the output.");
                    }
                    else
                    {
                        // A null parameters object means no dialog is shown and removal goes ahead
                        // directly.
                        parameters = null;
                    }

                    // Any answer other than OK, including closing the dialog, aborts the removal.
                    if (parameters != null && ZENLEVIO.Forms.MessageBox.ShowCustom(parameters) != DialogResult.OK)
                        return;

                    if (input != null)
                        programModifier.RemoveInvalidInput(input);
                    else if (output != null)
                        programModifier.RemoveInvalidOutput(output);
                };
            // Disabled when the port is defined in its repository item. The input's flag is used
            // when there is an input, else the output's; comparing to true treats a null result as
            // not disabled.
            return CreateItem(itemName, itemImage, clickHandler,
                new EditorToolStripItemDescription()
                {
                    Group = ToolStripItemGroup.InvalidElement,
                    Disabled = (input?.IsDefinedInRepoItem ?? output?.IsDefinedInRepoItem) == true
                }
            );
        }

        /// <summary>
        /// Only a GlobalParameterPort gets a working "Edit" item, marked as the default action. Any
        /// other global parameter kind gets a disabled "Edit Output..." placeholder in the Edit
        /// group.
        /// </summary>
        private ToolStripItem EditOutput(GlobalParameterBase parameter)
        {
            if (parameter is GlobalParameterPort port)
            {
                string name = Tr("Edit");
                EventHandler handler = (s, e) => programModifier.EditGlobalParameter(port);
                return CreateItem(name, null, handler,
                    new EditorToolStripItemDescription()
                    {
                        DialogCaller = true,
                        Group = ToolStripItemGroup.EditClass,
                        Default = true
                    });
            }
            return CreateDisabledItem($"{Tr("Edit Output")}...", ToolStripItemGroup.Edit);
        }
        /// <summary>
        /// Chooses the editor by the parent filter's kind. Expression filters get
        /// EditExpressionInput, which ignores isDefault. Non-virtual inputs of macrofilters get
        /// EditMacrofilterInput with the input type cast by as. All other inputs get a disabled
        /// placeholder.
        /// </summary>
        public ToolStripItem EditInput(FilterInstanceInput input, bool isDefault)
        {
            if (input.ParentFilter.FilterType.FilterKind == FilterKind.ExpressionsFilter)
            {
                return EditExpressionInput(input);
            }
            else if (input.ParentFilter.FilterType.FilterKind == FilterKind.MacroFilter && !input.IsVirtual)
            {
                return EditMacrofilterInput(input.InputType as MacrofilterInput, isDefault);
            }
            return CreateDisabledItem(Tr("Edit Input"), ToolStripItemGroup.Port);
        }

        /// <summary>
        /// Same dispatch as EditInput, for outputs. The expression branch builds its item inline,
        /// and the macrofilter branch never makes its item the default.
        /// </summary>
        public ToolStripItem EditOutput(FilterInstanceOutput output)
        {
            if (output.ParentFilter.FilterType.FilterKind == FilterKind.ExpressionsFilter)
            {
                string name = Tr("Edit Output");
                EventHandler handler = (s, a) => programModifier.EditExpressionOutput(output);
                return CreateItem(name, null, handler,
                    new EditorToolStripItemDescription()
                    {
                        Group = ToolStripItemGroup.EditClass,
                        Default = false,
                        DialogCaller = true
                    });
            }
            else if (output.ParentFilter.FilterType.FilterKind == FilterKind.MacroFilter && !output.IsVirtual)
            {
                return EditMacrofilterOutput(output.OutputType as MacrofilterOutput, false);
            }
            return CreateDisabledItem(Tr("Edit Output"), ToolStripItemGroup.Port);
        }

        /// <summary>
        /// Disabled while the output's parent module is locked, so locked modules cannot have their
        /// outputs edited from the menu.
        /// </summary>
        public ToolStripItem EditMacrofilterOutput(MacrofilterOutput output, bool isDefault)
        {
            string name = Tr("Edit Macrofilter Output");
            EventHandler handler = (s, a) => programModifier.EditMacrofilterOutput(output);
            return CreateItem(name, null, handler,
                new EditorToolStripItemDescription()
                {
                    Group = ToolStripItemGroup.EditClass,
                    Default = isDefault,
                    DialogCaller = true,
                    Disabled = output.ParentModule.IsLocked
                });
        }

        /// <summary>
        /// The Disabled test repeats the kind check from EditInput. It has effect only when this
        /// method is called directly for an input of another filter kind.
        /// </summary>
        public ToolStripItem EditExpressionInput(FilterInstanceInput input)
        {
            string name = Tr("Edit Input");
            EventHandler handler = (s, a) => programModifier.EditExpressionInput(input.InputType as Expressions.ExpressionInput);
            return CreateItem(name, null, handler,
                new EditorToolStripItemDescription()
                {
                    Group = ToolStripItemGroup.EditClass,
                    Default = false,
                    DialogCaller = true,
                    Disabled = !(input.ParentFilter.FilterType.FilterKind == FilterKind.ExpressionsFilter)
                });
        }

        /// <summary>
        /// Generates "edit value" context menu item for an input.
        /// </summary>
        /// <param name="input">Input.</param>
        /// <param name="macrofilterInstance">Effective macrofilter.</param>
        public ToolStripItem EditInputValue(FilterInstanceInput input, MacrofilterInstance macrofilterInstance)
        {
            string name = Tr("Edit Value");
            EventHandler handler = (s, e) => OnEditFilterInputRequested(input, macrofilterInstance);
            // A connected input takes its value from the connection, so the item is disabled. It
            // is also disabled when the can-edit request, raised once here while the menu is
            // built, says no.
            return CreateItem(name, null, handler,
                new EditorToolStripItemDescription()
                {
                    Group = ToolStripItemGroup.Edit,
                    Default = true,
                    DialogCaller = true,
                    Disabled = (input.IsConnected || !OnCanEditFilterInputRequested(input))
                });
        }

        /// <summary>
        /// Enabled only for inputs of macrofilters whose UseType is Normal and whose parent module
        /// is not locked.
        /// </summary>
        public ToolStripItem EditMacrofilterInput(MacrofilterInput input, bool isDefault)
        {
            string name = Tr("Edit Macrofilter Input");
            EventHandler handler = (s, a) => programModifier.EditMacrofilterInput(input);
            return CreateItem(name, null, handler,
                new EditorToolStripItemDescription()
                {
                    Group = ToolStripItemGroup.EditClass,
                    Default = isDefault,
                    DialogCaller = true,
                    Disabled = input.ParentMacro.UseType != MacroUseType.Normal || input.ParentModule.IsLocked
                });
        }
    }

    #endregion
}
