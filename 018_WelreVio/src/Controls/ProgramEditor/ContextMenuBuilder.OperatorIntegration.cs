/*
 * Builds context-menu entries for the program editor: choosing an output to label as a data
 * source, creating or removing formulas attached to filter and macro ports, and moving a port up
 * or down among its siblings. Each builder is an iterator, so its items are created only when the
 * caller enumerates the result. The formula and label handlers pass the real change to
 * programModifier, while the reorder entries call Move on the port itself. The reorder builder
 * works out offsets from two sibling predicates and works them out again after each move, so Move
 * Up and Move Down are enabled only while a move is possible.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using WelreVio.Program;
using ZENLEVIO.Forms;
using System.Drawing;
using WelreVio.Resources;
using System.IO;
using WelreVio.ProgramAnalysis;
using WelreVio.Controls.ProgramEditor;
using WelreVio.Expressions;
using WelreVio.Repository;
using WelreVio.Program.Linq;
using System.Diagnostics.CodeAnalysis;
using static ZENLEVIO.Common.Translator;

namespace WelreVio.Controls.ProgramEditor
{
    public partial class ContextMenuBuilder : IEqualityComparer<ToolStripItem>, IComparer<ToolStripItem>
    {
        #region M M M Context Menu

        /// <summary>
        /// Yields one menu item per labelable port; each item both sets the label when clicked and
        /// holds a submenu built for the port's resolved data type.
        /// </summary>
        private IEnumerable<ToolStripItem> GetLabelableOutputItemTree(IEnumerable<Port> labelablePorts)
        {
            // Diagnostic ports are skipped unless the execution-in-diagnostics-mode option is on;
            // every other port is listed.
            foreach (Port labelableOutput in labelablePorts.Where(p => !p.IsDiagnostic || AVSSettings.Instance.Options.ExecutionInDiagnosticsMode))
            {
                // The label may come from another port, so text and paint use this label source
                // while the click still targets the listed port.
                ILabelablePort lport = labelableOutput.GetLabelSource();
                ToolStripMenuItem portItem = new ToolStripMenuItem()
                {
                    Text = lport.HasLabel ? lport.DataSourceLabel : labelableOutput.Name,
                    Image = Resources.ProgramEditor.label,
                    Enabled = labelableOutput.IsValid,
                };
                // Clicking makes the listed port the data-source label through programModifier.
                portItem.Click += delegate
                {
                    MacrofilterVariant rootMacrofilterVariant = programModifier.ProgramView.MacrofilterVariant;
                    programModifier.SetDataSourceLabel(labelableOutput);
                };
                // When a label replaces the text, the port's own name moves to the tooltip so it
                // stays visible on hover.
                if (lport.HasLabel)
                {
                    portItem.ToolTipText = labelableOutput.Name;
                    portItem.Paint += (s, e) => PaintDataSource(portItem, lport, e.Graphics);
                }

                // Filter instance outputs take their type from OutputType; any other port falls
                // back to its DataType.
                PinDataType type = (labelableOutput as FilterInstanceOutput)?.OutputType.Type ?? labelableOutput.DataType;
                if (type.IsGeneric)
                {
                    if (labelableOutput is FilterInstanceOutput fos)
                    {
                        // A generic type is narrowed only when the parent filter has a type
                        // parameter that is set, concrete and valid; otherwise the generic type is
                        // kept for the submenu.
                        if (fos.ParentFilter.TypeParam != null && fos.ParentFilter.TypeParam.IsGeneric == false && fos.ParentFilter.TypeParam.IsValid)
                        {
                            type = type.TryConcretize(fos.ParentFilter.TypeParam);
                        }
                    }
                }
                // The submenu is filled eagerly with ToArray, so it is built while this item is
                // being yielded.
                portItem.DropDownItems.AddRange(GetLabelableOutputItemTree(labelableOutput, type, null).ToArray());
                yield return portItem;
            }
        }

        /// <summary>
        /// For a filter instance input or output, yields a separator and one entry: Configure
        /// formula when the port is valid, or a removal entry when programModifier reports invalid
        /// ports. Any other element yields nothing.
        /// </summary>
        private IEnumerable<ToolStripItem> GetOperatorIntegrationMenuItems(ModelElementHost element, MacrofilterVariant macrofilterVariant, MacrofilterInstance macrofilterInstance)
        {
            if (element.Object is FilterInstanceInput instanceInput)
            {
                yield return new ToolStripSeparator();
                // Configure formula is shown but disabled on an input that already has a
                // connection, since the new formula would be connected to it.
                if (!programModifier.HasInvalidPorts(instanceInput))
                {
                    ToolStripItem item = new ToolStripMenuItem(Tr("&Configure formula"), Properties.Resources.create_formula, delegate
                    {
                        programModifier.CreateFormulaConnectedToPort(instanceInput);
                    }) { Enabled = !instanceInput.IsConnected };
                    yield return item;
                }
                else
                {
                    yield return new ToolStripMenuItem(Tr("Remove invalid input"), Resources.ProgramEditor.formulaRemove, (sender, args) =>
                    {
                        var options = new MessageBoxParameters
                        {
                            CustomOKText = Tr("&Remove and disconnect"),
                            Buttons = MessageBoxButtons.OKCancel,
                            Icon = MessageBoxIcon.Exclamation
                        };

                        // A warning dialog is shown only when removing the input would also break
                        // a connection; an unconnected input is removed without asking.
                        if (instanceInput != null && instanceInput.IsConnected)
                        {
                            options.Header = Tr("Are you sure to remove the invalid input?");
                            options.Message = Tr("Removing this input will remove the connection with the input.");
                        }
                        else
                        {
                            // A null options value is the signal below to skip the dialog and
                            // remove at once.
                            options = null;
                        }

                        // Cancel or any result other than OK leaves the input in place.
                        if (options != null && ZENLEVIO.Forms.MessageBox.ShowCustom(options) != DialogResult.OK)
                            return;

                        programModifier.RemoveInvalidInput(instanceInput);
                    });
                }
            }
            else if (element.Object is FilterInstanceOutput output)
            {
                yield return new ToolStripSeparator();

                // Same pattern as for inputs: Configure formula when valid and unconnected,
                // otherwise a confirmed removal of the invalid output.
                if (!programModifier.HasInvalidPorts(output))
                {
                    ToolStripItem item = new ToolStripMenuItem(Tr("&Configure formula"), Properties.Resources.create_formula, delegate
                    {
                        programModifier.CreateFormulaConnectedToPort(output);
                    }) { Enabled = !output.IsConnected };
                    yield return item;
                }
                else
                {
                    // The confirmation text warns that all connections of the output go, since an
                    // output may feed several inputs.
                    yield return new ToolStripMenuItem(Tr("Remove invalid output"), Resources.ProgramEditor.formulaRemove, (sender, args) =>
                    {
                        var options = new MessageBoxParameters
                        {
                            CustomOKText = Tr("&Remove and disconnect"),
                            Buttons = MessageBoxButtons.OKCancel,
                            Icon = MessageBoxIcon.Exclamation
                        };

                        // As with inputs, only a connected output asks for confirmation before
                        // RemoveInvalidOutput runs.
                        if (output != null && output.IsConnected)
                        {
                            options.Header = Tr("Are you sure to remove the invalid output?");
                            options.Message = Tr("Removing this output will remove all connections with the output.");
                        }
                        else
                        {
                            options = null;
                        }

                        if (options != null && ZENLEVIO.Forms.MessageBox.ShowCustom(options) != DialogResult.OK)
                            return;

                        programModifier.RemoveInvalidOutput(output);
                    });
                }
            }
        }

        /// <summary>
        /// Offers formula entries only when the variant has candidate ports: macro variant inputs
        /// wired into its filters, or default source inputs of connected registers.
        /// </summary>
        private IEnumerable<ToolStripItem> GetOperatorIntegrationMenuItems(ModelElementHost element, MacrofilterVariant macrofilterVariant, MacrofilterInstance macrofilterInstance, FilterInsertionSlot? slot)
        {
            // Collects macro variant inputs that feed connected inputs of this variant's filters,
            // where the connection ends in this variant or in a port with no parent variant.
            IEnumerable<Port> connectedOutputsAndChildren =
                from FilterInstanceInput input in macrofilterVariant.Instances.SelectMany(filter => filter.Inputs).Where(IsInputConnected)
                let connection = input.Connection
                where connection.DestinationPort.ParentMacroVariant == null || connection.DestinationPort.ParentMacroVariant == macrofilterVariant
                from MacrofilterVariantInput connectedOutput in GetConnectedOutputWithChildren(connection.SourcePort).OfType<MacrofilterVariantInput>()
                where connectedOutput.ParentMacroVariant == macrofilterVariant
                select connectedOutput;
            // Only inputs of a type shown as primary are offered, ordered by name.
            connectedOutputsAndChildren = connectedOutputsAndChildren.Where(p => p.DataType.IsTypeDisplayedAsPrimary()).Distinct().OrderBy(p => p.Name);

            // Only the default source inputs of connected registers, without issues, are offered.
            IEnumerable<Port> preConnectedOutputs = from RegisterVariantStartPort registerStartPort in macrofilterVariant.RegisterStartPorts.Where(IsRegisterStartPortConnected)
                                                    where registerStartPort.DefaultSourceInputVariant != null && !registerStartPort.DefaultSourceInputVariant.HasIssues()
                                                    select registerStartPort.DefaultSourceInputVariant;

            // Both queries are deferred; ToArray runs them once here, yet preConnectedOutputs is
            // enumerated again in the loop below.
            Port[] usedPorts = connectedOutputsAndChildren.Concat(preConnectedOutputs).ToArray();
            // With no candidate ports nothing is yielded, not even a separator.
            if (usedPorts.Length > 0)
            {
                yield return new ToolStripSeparator();

                // At most one entry matching the clicked element's type is added: a modifier
                // formula for a macro input or register start port, or a plain formula for a
                // filter output.
                if (element.Object is MacrofilterVariantInput variantInput)
                {
                    yield return new ToolStripMenuItem(Tr("Use as modifier in formula"), Resources.ProgramEditor.formulaFX, delegate
                    {
                        programModifier.CreateFormulaConnectedToMacroPort(variantInput, macrofilterVariant);
                    });
                }
                else if (element.Object is RegisterVariantStartPort startPort)
                {
                    yield return new ToolStripMenuItem(Tr("Use as modifier in formula"), Resources.ProgramEditor.formulaFX, delegate
                    {
                        programModifier.CreateFormulaConnectedToMacroPort(startPort, macrofilterVariant);
                    });
                }
                else if (element.Object is FilterInstanceOutput instanceOutput)
                {
                    yield return new ToolStripMenuItem(Tr("Use in formula"), Resources.ProgramEditor.formulaFX, delegate
                    {
                        programModifier.CreateFormulaConnectedToPort(instanceOutput);
                    });
                }
                // The second separator is yielded whatever the element type, ahead of the
                // per-register entries.
                yield return new ToolStripSeparator();
                // One Insert formula as entry per register default source input; since C# 5 each
                // foreach iteration captures its own variable, so each handler gets its own port.
                foreach (OutputPort preConnectedOutput in preConnectedOutputs)
                {
                    string name = preConnectedOutput.Name;
                    yield return new ToolStripMenuItem(Tr("Insert formula as ") + name, Resources.ProgramEditor.formulaFX, delegate
                    {
                        programModifier.CreateFormulaConnectedToMacroPort(preConnectedOutput, macrofilterVariant);
                    });
                }
            }
        }

        /// <summary>
        /// Yields a Port Order submenu whose Move Up and Move Down entries shift the port by an
        /// offset that jumps over hidden siblings.
        /// </summary>
        private IEnumerable<ToolStripItem> GetParametersToReorder(IMoveableItem port, System.Collections.IEnumerable siblings)
        {
            var siblingPorts = siblings.OfType<Repository.IRepoPort>();
            // Decides whether a sibling can be passed over without stopping: only hidden,
            // issue-free expression ports of the same runtime type, never in the compact view, and
            // otherwise any sibling in the same primary-display category.
            Func<Repository.IRepoPort, bool> siblingFilter = (Repository.IRepoPort siblingPort) =>
            {
                if (siblingPort.GetType() != port.GetType())
                    return false;
                if (EditorSettings.EditorViewType == EditorViewType.Compact)
                    return false;
                // An expression port counts as passable only if the custom filter instance holds a
                // matching port that is hidden and has no issues; a missing match returns false.
                if (siblingPort is  ExpressionOutput exOut)
                {
                    FilterInstanceOutput foutConnected = (exOut.Parent as CustomFilterType)?.Instance.FindOutput(exOut);
                    FilterInstanceOutput fout = foutConnected;
                    if (fout != null && fout.IsHidden && !fout.HasIssues())
                        return true;
                    else
                        return false;

                }
                else if (siblingPort is ExpressionInput exIn)
                {
                    FilterInstanceInput finConnected = (exIn.Parent as CustomFilterType)?.Instance.FindInput(exIn);
                    FilterInstanceInput fin = finConnected;
                    if (fin != null && fin.IsHidden && !fin.HasIssues())
                        return true;
                    else
                        return false;
                }

                return siblingPort.Type.IsTypeDisplayedAsPrimary() == (port as Repository.IRepoPort).Type.IsTypeDisplayedAsPrimary();
            };

            // Decides whether a sibling can be the stopping point of a move: same runtime type,
            // and in the compact view or for expression outputs any such sibling qualifies.
            Func<Repository.IRepoPort, bool> siblingFilter2 = (Repository.IRepoPort siblingPort) =>
            {
                if (siblingPort.GetType() != port.GetType())
                    return false;
                if (EditorSettings.EditorViewType == EditorViewType.Compact)
                    return true;
                if (port is ExpressionOutput)
                    return true;

                return siblingPort.Type.IsTypeDisplayedAsPrimary() == (port as Repository.IRepoPort).Type.IsTypeDisplayedAsPrimary();
            };

            // Walks the siblings after the port, counting passable ones until a stopping point;
            // e.g. two hidden outputs followed by a visible one give 3, while reaching the end
            // with only hidden siblings gives 0.
            Func<IEnumerable<Repository.IRepoPort>, int> GroupPositionToOffset = siblings =>
             {
                 int counter = 0;
                 // The port is located by reference; if it is not among the siblings the sequence
                 // is empty and the offset is 0.
                 var siblingsAfterPort = siblings.SkipWhile(sib => sib != port).Skip(1);
                 var iterator = siblingsAfterPort.GetEnumerator();
                 bool jump = false;
                 while (iterator.MoveNext())
                 {
                     // A sibling passing the first predicate is counted and the walk goes on; one
                     // passing only the second ends the walk as a valid target.
                     if (siblingFilter(iterator.Current))
                     {
                         counter++;
                     }
                     else if (siblingFilter2(iterator.Current))
                     {
                         counter++;
                         jump = true;
                         break;
                     }
                     else
                     {
                         break;
                     }
                 }
                 // Without a stopping point the move would land among passable siblings only, so
                 // no move is offered.
                 if (!jump)
                     return 0;
                 return counter;
             };

            // Moving up runs the same walk over the reversed list and negates the result; OfType
            // is deferred, so each call reads the siblings as they are at that time.
            void MoveUp()
            {
                int upOffset = -GroupPositionToOffset(siblingPorts.Reverse());
                port.Move(upOffset);
            }

            void MoveDown()
            {
                int downOffset = GroupPositionToOffset(siblingPorts);
                port.Move(downOffset);
            }

            // A move is possible only when the walk in that direction found a target, i.e.
            // returned a positive offset.
            bool CanMoveUp()
            {
                int upOffset = GroupPositionToOffset(siblingPorts.Reverse());
                return upOffset > 0;
            }

            bool CanMoveDown()
            {
                int downOffset = GroupPositionToOffset(siblingPorts);
                return downOffset > 0;
            }

            // Declared first so each click handler can refer to both items; the handlers run only
            // after both are assigned.
            ToolStripMenuItem moveDownItem = null;
            ToolStripMenuItem moveUpItem = null;

            // After a move the port's neighbours differ, so both entries have their Enabled state
            // worked out again.
            moveDownItem = new ToolStripMenuItem(Tr("Move Down"), Resources.ProgramEditor.down, delegate (object sender, EventArgs e)
            {
                MoveDown();
                moveDownItem.Enabled = CanMoveDown();
                moveUpItem.Enabled = CanMoveUp();
            })
            { Enabled = CanMoveDown() };

            moveUpItem = new ToolStripMenuItem(Tr("Move Up"), Resources.ProgramEditor.up, delegate (object sender, EventArgs e)
            {
                MoveUp();
                moveDownItem.Enabled = CanMoveDown();
                moveUpItem.Enabled = CanMoveUp();
            })
            { Enabled = CanMoveUp() };

            // Both entries go under one Port Order parent, which is the only item this iterator
            // yields.
            var upDown = new ToolStripMenuItem(Tr("Port Order"), Resources.ProgramEditor.migrate)
            {
                DropDownItems = { moveUpItem, moveDownItem }
            };
            yield return upDown;

        }

        #endregion
    }
}
