/*
 * Builds the program editor's context-menu entries: submenus that move a port up or down among its
 * siblings, items that add macrofilter inputs, outputs and registers, a text box that filters a
 * menu's items, items for an insertion slot or the current selection, and checkable items that
 * show or hide ports. Each action is wired to the shared programModifier, and the selection
 * service decides which selection-dependent items are yielded. Submenus that should stay open
 * after a click attach DropDown_Closing. The class also serves as the equality comparer and sort
 * comparer for the port items it builds.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using TallaRo;
using WelreVio.Expressions;
using WelreVio.Program;
using WelreVio.Properties;
using WelreVio.Repository;
using ZENLEVIO.Common;

namespace WelreVio.Controls.ProgramEditor
{
    public partial class ContextMenuBuilder : IEqualityComparer<ToolStripItem>, IComparer<ToolStripItem>
    {
        /// <summary>
        /// Finds the ordered sibling list the port belongs to, then builds a parent item with
        /// Upwards and Downwards children. Port types that match none of the sibling-list branches
        /// leave repoPorts null, which disables the item.
        /// </summary>
        public ToolStripItem Move(IMoveableItem port)
        {
            string toolStripMenuItemName;
            RegisterVariantableStartPort registerVariantableStartPort;
            RegisterVariantableEndPort registerVariantableEndPort;
            VariantableStartPort variantableStartPort;
            VariantableEndPort variantableEndPort;
            ExpressionInput expressionInput;
            ExpressionOutput expressionOutput;
            GlobalParameterWriteInput globalParameterWriteInput;
            GlobalParameterReadOutput globalParameterReadOutput;
            IEnumerable<IRepoPort> repoPorts = null;
            // Register ports are ordered by the parent macro's register list, using start or end
            // ports so the port can be found among them by reference.
            if ((registerVariantableStartPort = port as RegisterVariantableStartPort) != null)
            {
                repoPorts = (
                    from r in registerVariantableStartPort.Parent.ParentMacro.Registers
                    select r.StartPort);
            }
            else if ((registerVariantableEndPort = port as RegisterVariantableEndPort) != null)
            {
                repoPorts = (
                    from r in registerVariantableEndPort.Parent.ParentMacro.Registers
                    select r.EndPort);
            }
            else if ((variantableStartPort = port as VariantableStartPort) != null)
            {
                // The OfType queries are deferred, so they read the parent's current collection
                // each time they are enumerated, including when a click handler runs later.
                repoPorts = variantableStartPort.ParentMacro.Inputs.OfType<IRepoPort>();
            }
            else if ((variantableEndPort = port as VariantableEndPort) != null)
            {
                repoPorts = variantableEndPort.ParentMacro.Outputs.OfType<IRepoPort>();
            }
            else if ((expressionInput = port as ExpressionInput) != null)
            {
                repoPorts = expressionInput.Parent.Inputs.OfType<IRepoPort>();
            }
            else if ((expressionOutput = port as ExpressionOutput) != null)
            {
                repoPorts = expressionOutput.Parent.Outputs.OfType<IRepoPort>();
            }
            else if ((globalParameterWriteInput = port as GlobalParameterWriteInput) != null)
            {
                repoPorts = globalParameterWriteInput.Parent.Inputs.OfType<IRepoPort>();
            }
            else if ((globalParameterReadOutput = port as GlobalParameterReadOutput) != null)
            {
                repoPorts = globalParameterReadOutput.Parent.Outputs.OfType<IRepoPort>();
            }
            // The label is chosen separately from the sibling list, so a port can get a specific
            // label while its sibling list stays null.
            IMoveableItem moveableItem = port;
            if (moveableItem is MacrofilterInput)
            {
                toolStripMenuItemName = Translator.Tr("Move Macrofilter Input");
            }
            else if (moveableItem is MacrofilterOutput)
            {
                toolStripMenuItemName = Translator.Tr("Move Macrofilter Output");
            }
            else if (moveableItem is RegisterVariantableStartPort)
            {
                toolStripMenuItemName = Translator.Tr("Move Macrofilter Register");
            }
            else if (moveableItem is RegisterVariantableEndPort)
            {
                toolStripMenuItemName = Translator.Tr("Move Macrofilter Register");
            }
            else if (moveableItem is MacrofilterStartPortProperty)
            {
                toolStripMenuItemName = Translator.Tr("Move Macrofilter Start Port Property");
            }
            else if (moveableItem is MacrofilterEndPortProperty)
            {
                toolStripMenuItemName = Translator.Tr("Move Macrofilter End Port Property");
            }
            else if (moveableItem is ExpressionInput)
            {
                toolStripMenuItemName = Translator.Tr("Move Input");
            }
            else if (moveableItem is ExpressionOutput)
            {
                toolStripMenuItemName = Translator.Tr("Move Output");
            }
            else if (moveableItem is GlobalParameterWriteInput)
            {
                toolStripMenuItemName = Translator.Tr("Move Input");
            }
            else if (moveableItem is GlobalParameterReadOutput)
            {
                toolStripMenuItemName = Translator.Tr("Move Output");
            }
            else
            {
                toolStripMenuItemName = Translator.Tr("Move Port");
            }
            // Disabled is set from repoPorts here, and parentItem.Enabled is set again below from
            // the two directions.
            var parentItem = CreateItem(toolStripMenuItemName, null, null, new EditorToolStripItemDescription()
            {
                Disabled = repoPorts == null,
                Group = ToolStripItemGroup.EditClass,
            });
            // Keeps the submenu open after Upwards or Downwards is clicked, so the port can be
            // moved several steps in a row.
            parentItem.DropDown.Closing += DropDown_Closing;
            // Up is possible when some port comes before this one. For [a, b, c] with port b,
            // TakeWhile yields [a], so Up is enabled.
            bool CanMoveUp() => repoPorts != null && repoPorts.TakeWhile(p => p != port).Any();
            // Down is possible when some port comes after this one. For [a, b, c] with port c,
            // SkipWhile yields [c] and Skip(1) yields nothing, so Down is disabled.
            bool CanMoveDown() => repoPorts != null && repoPorts.SkipWhile(p => p != port).Skip(1).Any();
            var moveUpItem = new ToolStripMenuItem(Translator.Tr("Upwards"))
            {
                Enabled = CanMoveUp()
            };
            var moveDownItem = new ToolStripMenuItem(Translator.Tr("Downwards"))
            {
                Enabled = CanMoveDown()
            };
            // Both handlers pass the deferred query, so ProgramModifier works on the sibling order
            // as it is at click time. The Enabled flags are computed once, when the menu is built.
            moveDownItem.Click += (sender, args) => programModifier.MoveDown(port, repoPorts);
            moveUpItem.Click += (sender, args) => programModifier.MoveUp(port, repoPorts);
            // The parent is enabled only when at least one direction is possible, so a lone port
            // gets a disabled Move item.
            parentItem.Enabled = moveUpItem.Enabled || moveDownItem.Enabled;
            parentItem.DropDownItems.Add(moveUpItem);
            parentItem.DropDownItems.Add(moveDownItem);
            return parentItem;
        }

        /// <summary>
        /// Entry point when no variant is known; the variant then plays no part in the disabled
        /// rule.
        /// </summary>
        private ToolStripItem AddMacrofilterInput(Macrofilter macrofilter)
        {
            if (macrofilter == null)
            {
                throw new ArgumentNullException("macrofilter");
            }
            return AddMacrofilterInput(macrofilter, null);
        }

        /// <summary>
        /// Resolves the owning macrofilter from the variant. A null variant already fails the first
        /// check because of the null-conditional access.
        /// </summary>
        private ToolStripItem AddMacrofilterInput(MacrofilterVariant variant)
        {
            Macrofilter parentMacro = variant?.ParentMacro;
            if (parentMacro == null)
            {
                throw new ArgumentNullException("variant");
            }
            if (variant == null)
            {
                throw new ArgumentNullException("variant");
            }
            return AddMacrofilterInput(parentMacro, variant);
        }

        private ToolStripItem AddMacrofilterInput(Macrofilter macrofilter, MacrofilterVariant variant)
        {
            // The click always adds the port to the macrofilter, with a default name built from
            // the "in" prefix. The variant is used only for the disabled rule: && binds before ||,
            // so the item is disabled when a given variant cannot assign outputs, or when the
            // macrofilter is a start or root macrofilter or is not browsable.
            return CreateItem(Translator.Tr("Add Macrofilter Input"), Properties.Resources.add_macrofilterInput,
                (sender, args) => programModifier.AddMacrofilterInput(
                    macrofilter,
                    ProgramModifier.GetDefaultPortName(macrofilter, "in", "Name"),
                    null,
                    null),
                new EditorToolStripItemDescription()
                {
                    DialogCaller = true,
                    Group = ToolStripItemGroup.EditClass,
                    Disabled = variant != null && !variant.CanAssignOutputs || (macrofilter.IsStart || macrofilter.IsRoot || !macrofilter.IsBrowsable)
                });
        }

        /// <summary>
        /// Forwards the variant's parent macrofilter together with the variant, so the variant's
        /// CanAssignOutputs is included in the disabled rule.
        /// </summary>
        private ToolStripItem AddMacrofilterOutput(MacrofilterVariant variant, bool diagnostic = false)
        {
            return AddMacrofilterOutput(variant.ParentMacro, variant ?? throw new ArgumentNullException("variant"), diagnostic);
        }

        /// <summary>
        /// Rejects null, then passes no variant, so only the macrofilter's own flags decide whether
        /// the item is disabled.
        /// </summary>
        private ToolStripItem AddMacrofilterOutput(Macrofilter macrofilter, bool diagnostic = false)
        {
            if (macrofilter == null) throw new ArgumentNullException("macrofilter");
            return AddMacrofilterOutput(macrofilter, null, diagnostic);
        }

        /// <summary>
        /// The diagnostic flag selects the label, the icon, the default-name prefix ("diag" or
        /// "out") and the flag passed to ProgramModifier. The disabled rule is the same as for
        /// inputs.
        /// </summary>
        private ToolStripItem AddMacrofilterOutput(Macrofilter macrofilter, MacrofilterVariant variant ,bool diagnostic)
        {
            return CreateItem(diagnostic ? Translator.Tr("Add Macrofilter Diagnostic Output") : Translator.Tr("Add Macrofilter Output"),
                diagnostic ? Properties.Resources.add_macrofilterDiagnosticOutput : Properties.Resources.add_macrofilterOutput,
                (sender, args) => programModifier.AddMacrofilterOutput(
                    macrofilter, 
                    ProgramModifier.GetDefaultPortName(macrofilter, diagnostic ? "diag" : "out", "Name"), 
                    null, 
                    diagnostic,
                    false),
                new EditorToolStripItemDescription()
                    { 
                        DialogCaller = true, 
                        Group = ToolStripItemGroup.EditClass,
                        Disabled = variant != null && !variant.CanAssignOutputs || (macrofilter.IsStart || macrofilter.IsRoot || !macrofilter.IsBrowsable)
                    });
        }

        /// <summary>
        /// Adds a register to the variant's parent macrofilter using the "reg" name prefix. The
        /// item is disabled only when the variant cannot assign outputs.
        /// </summary>
        private ToolStripItem AddMacrofilterRegister(MacrofilterVariant macrofilterVariant)
        {
            return CreateItem(Translator.Tr("Add Macrofilter Register"), Properties.Resources.add_macrofilterRegister,
                (sender, args) => programModifier.AddMacrofilterRegister(
                    macrofilterVariant.ParentMacro,  
                    ProgramModifier.GetDefaultPortName(macrofilterVariant.ParentMacro, "reg", "Name"), 
                    null),
                new EditorToolStripItemDescription()
                { 
                    DialogCaller = true, 
                    Group = ToolStripItemGroup.EditClass,
                    Disabled = !macrofilterVariant.CanAssignOutputs
                });
        }

        /// <summary>
        /// Read when building port visibility items: in the Minimal view, input ports are left out
        /// of that list.
        /// </summary>
        public ProgramEditorSettings EditorSettings { get; set; }

        /// <summary>
        /// Returns a tool strip host holding a "Filter:" label and a text box. Typing in the box
        /// hides every item in filtrableItems whose text does not contain the typed text, ignoring
        /// case.
        /// </summary>
        public ToolStripItem GetFiltrationItem(IEnumerable<ToolStripItem> filtrableItems)
        {
            Panel filterPanel = new Panel()
            {
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                BackColor = Color.Transparent,
                Padding = new Padding(2)
            };
            // The minimum width comes from characterLimit, the same limit EllipsisString uses to
            // shorten text.
            var filterTextBox = new TextBox()
            {
                MinimumSize = new Size(characterLimit, 0),
                Dock = DockStyle.Fill
            };
            filterPanel.Controls.Add(filterTextBox);
            filterPanel.Controls.Add(new Label
            {
                Text = Translator.Tr("Filter") + ":",
                Dock = DockStyle.Left,
                TextAlign = ContentAlignment.MiddleLeft,
                AutoSize = true,
                MinimumSize = new Size(0, filterTextBox.Height)
            });
            // Caps the panel height at one text-box row plus its margins, so auto-sizing cannot
            // make the host taller.
            filterPanel.MaximumSize = new Size(int.MaxValue, filterTextBox.Height + filterTextBox.Margin.Vertical);
            // AutoSize is off, so the host keeps the panel's width as measured at this point.
            var filterItem = new ToolStripControlHost(filterPanel)
            {
                Width = filterPanel.Width,
                AutoSize = false
            };
            // Reads the item's current parent, so the host must already be placed on a tool strip
            // when the text changes.
            filterTextBox.TextChanged += (s, e) =>
            {
                ToolStripSeparator lastSeparator = null;
                // Layout is suspended while visibility changes and resumed once at the end, so the
                // menu is not laid out again for every item.
                filterItem.GetCurrentParent().SuspendLayout();
                foreach (var item in filtrableItems)
                {
                    // Each separator is hidden at first and shown only when a later item stays
                    // visible. For [sep1, "Copy", sep2, "Paste"] filtered by "pa", only sep2 and
                    // Paste are shown, and trailing separators stay hidden.
                    if (item is ToolStripSeparator t)
                    {
                        lastSeparator = t;
                        lastSeparator.Visible = false;
                    }
                    else
                    {
                        // The filter host itself is kept visible even when it appears in
                        // filtrableItems, so the box cannot hide itself.
                        item.Visible = item == filterItem || (item.Text.Contains(filterTextBox.Text, StringComparison.OrdinalIgnoreCase));
                        // Only the most recent pending separator is shown, so of several
                        // separators in a row only the last one can reappear.
                        if (lastSeparator != null && item.Visible)
                        {
                            lastSeparator.Visible = true;
                            lastSeparator = null;
                        }
                    }
                }
                filterItem.GetCurrentParent().ResumeLayout(true);
            };
            return filterItem;
        }
        /// <summary>
        /// Cancels closing only when the reason is an item click, so clicks inside a submenu leave
        /// it open. Other reasons, such as clicking outside, still close it.
        /// </summary>
        private static void DropDown_Closing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            if (e.CloseReason == ToolStripDropDownCloseReason.ItemClicked)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Stores the collaborators used by every builder method. arraySyncManager is not used in
        /// the methods here.
        /// </summary>
        public ContextMenuBuilder(ProgramModifier programModifier,
            IProgramSelectionService selectionService,
            ArraySyncVisualizationManager arraySyncManager,
            ProgramEditorSettings editorSettings)
        {
            this.programModifier = programModifier;
            this.selectionService = selectionService;
            this.arraySyncManager = arraySyncManager;
            this.EditorSettings = editorSettings;
        }


        /// <summary>
        /// Items for inserting at a slot, in a fixed order. Because this is an iterator, the user
        /// level and breakpoint marker are read only when the sequence is enumerated.
        /// </summary>
        public IEnumerable<ToolStripItem> GetInsertionItems(FilterInsertionSlot insertionSlot, MacrofilterInstance macrofilterInstance)
        {
            // An empty slot gives an empty sequence, with not even a breakpoint toggle.
            if (insertionSlot.IsEmpty)
            {
                yield break;
            }
            yield return AddNewFilter(insertionSlot);
            yield return AddFormula(insertionSlot);
            yield return AddComment(insertionSlot, macrofilterInstance);
            yield return AddNewStep(insertionSlot, macrofilterInstance);
            yield return AddNewVariantStep(insertionSlot, macrofilterInstance);
            // Creating tasks is offered only above the Basic user level.
            if (AVSSettings.Instance.UserLevel > UserLevel.Basic)
            {
                yield return AddNewTask(insertionSlot, macrofilterInstance);
            }
            // The breakpoint toggle appears only when the slot maps to a non-empty marker.
            var marker = BreakpointMarker.FromInsertionSlot(insertionSlot);
            if (!marker.IsEmpty)
            {
                yield return ToggleBreakPoint(marker);
            }
        }

        
        /// <summary>
        /// Items for the current selection and slot. It reads slot.Value for Paste, so it must be
        /// called with a slot; GetItems only calls it when one is present.
        /// </summary>
        private IEnumerable<ToolStripItem> GetDefaultMenuItems(MacrofilterVariant macrofilterVariant, MacrofilterInstance macrofilterInstance, FilterInsertionSlot? slot = null)
        {
            // Insertion items are offered only when nothing is selected, so they do not mix with
            // selection actions.
            if (selectionService.Empty && slot.HasValue)
            {
                foreach (var item in GetInsertionItems(slot.Value, macrofilterInstance))
                {
                    yield return item;
                }
            }

            // Comment blocks are excluded from the instances that the enable, disable, mode and
            // run actions act on. This query is deferred and asks the selection service again each
            // time it is enumerated.
            var executableInstances = selectionService.GetSelectedFilterInstances()
                .Where(instance => instance.FilterType.FilterKind != FilterKind.CommentBlock);

            if (executableInstances.Any() && selectionService.GetSelectionType() == SelectionType.InstanceBlocks)
            {
                // The four checks below look at every selected instance, comment blocks included.
                // Both items of a pair can appear when the selection is mixed, for example some
                // instances disabled and some enabled.
                if (selectionService.GetSelectedFilterInstances().Any(fi => fi.IsManuallyDisabled))
                {
                    yield return EnableInstances(executableInstances);
                }

                if (selectionService.GetSelectedFilterInstances().Any(fi => !fi.IsManuallyDisabled))
                {
                    yield return DisableInstances(executableInstances);
                }

                if (selectionService.GetSelectedFilterInstances().Any(fi => !fi.IsMarkedAsDiagnostic))
                {
                    yield return RunInDiagnosticMode(executableInstances);
                }

                if (selectionService.GetSelectedFilterInstances().Any(fi => fi.IsMarkedAsDiagnostic))
                {
                    yield return RunInOptimizedMode(executableInstances);
                }

                // Run-until-here needs exactly one executable instance; two or more selected
                // instances give no such item.
                if (executableInstances.Count() == 1)
                {
                    yield return RunUntilHere(ModelElementHost.CreateFilterInstance(executableInstances.First(), macrofilterInstance));
                }
            }

            // Copy, Paste and Cut are always yielded. The element arrays are taken when the
            // sequence is enumerated.
            yield return Copy(selectionService.SelectedElements.ToArray());
            yield return Paste(slot.Value, macrofilterInstance);
            yield return Cut(selectionService.SelectedElements.ToArray());

            yield return SelectAllInstances(macrofilterVariant.Instances, macrofilterInstance);
            // Extraction into a step, a variant step or a task applies only to instance-block
            // selections, and task extraction also requires a user level above Basic.
            if (selectionService.GetSelectionType() == SelectionType.InstanceBlocks)
            {
                yield return ExtractStep(macrofilterVariant, macrofilterInstance, selectionService.GetSelectedFilterInstances().ToArray());
                yield return ExtractVariantStepIf(macrofilterVariant, macrofilterInstance, selectionService.GetSelectedFilterInstances().ToArray());
                yield return ExtractVariantStepSwitch(macrofilterVariant, macrofilterInstance, selectionService.GetSelectedFilterInstances().ToArray());
                if (AVSSettings.Instance.UserLevel > UserLevel.Basic)
                {
                    yield return ExtractTask(macrofilterVariant, macrofilterInstance, selectionService.GetSelectedFilterInstances().ToArray());
                }
            }
        }

        /// <summary>
        /// Text longer than characterLimit + 3 is cut to characterLimit characters plus "...".
        /// Shorter text is returned unchanged, since cutting it would not make it shorter. With a
        /// limit of 20, 23 characters stay as they are and 24 become 20 + "..." (23).
        /// </summary>
        private string EllipsisString(string text)
        {
            if (text.Length > characterLimit + 3)
            {
                return text.Substring(0, characterLimit) + "...";
            }
            return text;
        }

        /// <summary>
        /// Builds one checkable item per valid top-level port, checked when the port is visible,
        /// and returns them sorted by this class's comparer. Every listed port is cast to
        /// IHideablePort and read below, so every port must implement it.
        /// </summary>
        public IEnumerable<ToolStripItem> GetHideablePortMenuItemTree(IEnumerable<Port> topLevelPorts)
        {
            List<ToolStripMenuItem> list = new List<ToolStripMenuItem>();
            // An empty Property marks a top-level port. Virtual sub-ports appear only in the
            // submenus built further down.
            foreach (Port port in topLevelPorts.Where(p => p.IsValid && p.Property.IsEmpty))
            {
                if (port is InputPort && EditorSettings.EditorViewType == EditorViewType.Minimal)
                {
                    continue;
                }
                var lambdaPort = port;
                // A port fed from a labelled data source is shown under that label and
                // custom-painted, and its real name goes in the tooltip.
                var sourcedPort = DataSourceHelper.GetLabelSource(port);
                var item = new ToolStripMenuItem(port is InputPort ? Resources.ProgramEditor.port_in : (lambdaPort.IsDiagnostic ? Resources.ProgramEditor.port_diag : Resources.ProgramEditor.port_out))
                {
                    Text = sourcedPort != null && sourcedPort.HasLabel ? sourcedPort.DataSourceLabel : lambdaPort.Name,
                };
                if(sourcedPort != null && sourcedPort.HasLabel)
                {
                    item.Paint += delegate (object s, PaintEventArgs e) {
                        PaintDataSource(item, sourcedPort, e.Graphics);
                    };
                    item.ToolTipText = port.Name;
                }
                // The click handler passes the port's current hidden state to
                // ChangePortVisibility, then re-checks whether the item must now be disabled.
                item.Click += delegate (object s, EventArgs args)
                {
                    if (lambdaPort is IHideablePort portToToggle)
                    {
                        programModifier.ChangePortVisibility(lambdaPort as IHideablePort, (lambdaPort as IHideablePort).IsHidden);
                        (s as ToolStripItem).Enabled = !IsHideMenuItemDisabled(portToToggle);
                    }
                };
                // Ports whose visibility cannot be changed get a disabled item and a tooltip
                // explaining why, while still showing their current visibility.
                if (lambdaPort is IHideablePort hideablePort && IsHideMenuItemDisabled(hideablePort))
                {
                    item.Enabled = false;
                    item.Checked = !hideablePort.IsHidden;
                    item.ToolTipText = Translator.Tr("Cannot hide ports that contain issues.");
                }
                // Output ports get a submenu of virtual outputs, and the submenu stays open across
                // clicks.
                if (lambdaPort is FilterInstanceOutput outputPort)
                {
                    PopulateVirtualOutputsStripItem(outputPort, item, false);
                    item.DropDown.Closing += DropDown_Closing;
                }
                else if (lambdaPort is FilterInstanceInput instanceInput && instanceInput.IsExpanded)
                {
                    // Expanded inputs list, in a submenu, the virtual inputs of the same filter
                    // that share this input's property base name. Each entry toggles that input's
                    // visibility.
                    foreach (var virtualInput in instanceInput.ParentFilter.Inputs
                        .Where(input => input.IsVirtual && input.PropertyBaseName == instanceInput.PropertyBaseName))
                    {
                        var lambdaVirtualInput = virtualInput;
                        if (lambdaVirtualInput is IHideablePort hideableInput)
                        {
                            item.DropDown.Items.Add(new ToolStripMenuItem(
                                lambdaVirtualInput.Property.ToString(),
                                Resources.ProgramEditor.port_in,
                                (s, e) =>
                                {
                                    programModifier.ChangePortVisibility(hideableInput, hideableInput.IsHidden);
                                })
                            { Checked = !hideableInput.IsHidden, CheckOnClick = true });
                        }
                    }
                    // The submenu stays open, so several virtual inputs can be toggled one after
                    // another.
                    item.DropDown.Closing += DropDown_Closing;
                }
                // CheckOnClick flips the check mark on each click, so it stays in step with the
                // visibility change made in the click handler.
                item.Checked = !(lambdaPort as IHideablePort).IsHidden;
                item.CheckOnClick = true;
                // The comparer reads the port from Tag, so labelled items sort by their real port
                // name and not by the label shown.
                item.Tag = port;
                list.Add(item);
            }
            // The comparer throws ArgumentException for any name without a known prefix.
            list.Sort(this);
            return list;
        }
        
        /// <summary>
        /// Passes no slot, so port menus never include the insertion, clipboard or selection items.
        /// </summary>
        public IEnumerable<ToolStripItem> GetPortItems(ModelElementHost element, 
            MacrofilterVariant macrofilterVariant, MacrofilterInstance macrofilterInstance)
        {
            return GetItems(element, macrofilterInstance, macrofilterVariant);
        }

        /// <summary>
        /// Yields the items for the clicked element, then the selection and slot items when a slot
        /// is given.
        /// </summary>
        private IEnumerable<ToolStripItem> GetItems(ModelElementHost element, 
            MacrofilterInstance macrofilterInstance, MacrofilterVariant macrofilterVariant, 
            FilterInsertionSlot? slot = null)
        {
            // Macrofilter inputs, outputs and registers get their own item set. Every other
            // element gets the general program editor items.
            if (element.IsAnyOf(ProgramElementType.MacrofilterInput, ProgramElementType.MacrofilterOutput, ProgramElementType.MacrofilterRegister))
            {
                foreach (var item in GetMacrosPortMenuItems(element))
                {
                    yield return item;
                }
            }
            else
            {
                foreach (var item in GetProgramEditorMenuItems(element, macrofilterVariant, macrofilterInstance))
                {
                    yield return item;
                }
            }

            int maxToolstripInstancesToShowWholeMenu = 100;
            // The default items belong to an insertion slot; with more than 100 selected elements
            // they are skipped.
            if (slot.HasValue && selectionService.SelectedElements.Count() <= maxToolstripInstancesToShowWholeMenu)
            {
                foreach (var item in GetDefaultMenuItems(macrofilterVariant, macrofilterInstance, slot))
                {
                    yield return item;
                }
            }

            yield break;
        }


        /// <summary>
        /// Two items are equal when their texts are equal, and two null items are also equal.
        /// </summary>
        bool IEqualityComparer<ToolStripItem>.Equals(ToolStripItem x, ToolStripItem y) => string.Equals(x?.Text, y?.Text);

        /// <summary>
        /// Equal texts give equal hash codes, which keeps hashing in step with Equals. A null item
        /// hashes to 0.
        /// </summary>
        int IEqualityComparer<ToolStripItem>.GetHashCode(ToolStripItem obj) => obj == null ? 0 : obj.Text.GetHashCode();

        /// <summary>
        /// Returns the index of the first entry in KnownPrefixes that the name starts with, so the
        /// array's order sets the group order. A name matching no prefix throws.
        /// </summary>
        private static int GetNameCategoryIndex(string name)
        {
            for (int i = 0; i < KnownPrefixes.Length; i++)
            {
                if (name.StartsWith(KnownPrefixes[i]))
                {
                    return i;
                }
            }
            throw new ArgumentException("Not a port name");
        }

        /// <summary>
        /// Orders items by prefix group first, then by name within a group. For example, a name in
        /// group 0 sorts before any name in group 1, whatever the letters.
        /// </summary>
        int IComparer<ToolStripItem>.Compare(ToolStripItem x, ToolStripItem y)
        {
            // Uses the port name from Tag when Tag holds a Port, and otherwise the item's text.
            var name1 = (x.Tag as Port)?.Name ?? x.Text;
            var name2 = (y.Tag as Port)?.Name ?? y.Text;
            var cat1 = GetNameCategoryIndex(name1);
            var cat2 = GetNameCategoryIndex(name2);
            // Within one group, String.CompareTo compares names using the current culture.
            if (cat1 == cat2)
            {
                return name1.CompareTo(name2);
            }
            return cat1.CompareTo(cat2);
        }
    }
}
