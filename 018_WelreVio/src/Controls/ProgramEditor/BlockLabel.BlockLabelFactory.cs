/*
 * Builds the part lists for filter instance names, macrofilter input/output block titles and port
 * definitions, and wraps each list in a BlockLabel. For an instance name, parts are appended in a
 * fixed order, and the name or group parts are inserted afterwards just past the optional index
 * prefix. The name therefore always comes before the type argument, queue name and execution
 * markers. Clickable parts hold callbacks that change the program through the controller's
 * ProgramModifier, and the queue part opens a chooser menu. Problem levels from the instance and
 * its ports select a squiggle Indication, whose tooltip document is rebuilt from a delegate each
 * time the tooltip is measured or drawn.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Controls;
using TallaRo.Controls.Drawing;
using TallaRo.Drawing;
using WelreVio.Data.GarmetraLinq;
using WelreVio.Drawing.Linq;
using WelreVio.Program;
using WelreVio.Program.Problems;
using WelreVio.Repository;
using ZENLEVIO.Common;

namespace WelreVio.Controls.ProgramEditor
{
    partial class BlockLabel
    {
        /// <summary>
        /// Stateless; one instance is shared through BlockLabel.Factory.
        /// </summary>
        private class BlockLabelFactory : IBlockLabelFactory
        {
            public BlockLabelFactory()
            {
            }

            /// <summary>
            /// Example in a non-minimal view: "3. " index, then "Threshold", "&lt;", "Int", "&gt;",
            /// then the markers. The name is placed at index 1, after the index part and before the
            /// template parts.
            /// </summary>
            public BlockLabel CreateInstanceNameLabel(FilterInstance instance, IProgramView view, bool allowIndicators)
            {
                var parts = new System.Collections.Generic.List<ILabelPart>();

                parts.Clear();
                // Counts the parts that must stay in front of the name: 1 when an index prefix was
                // added, otherwise 0.
                int index = 0;
                // Indices are hidden in the Minimal view even when the setting is on.
                if (view.Canvas.Settings.ShowInstanceIndices
                && view.Canvas.Settings.EditorViewType != EditorViewType.Minimal)
                {
                    parts.Add(new TextLabelPart(instance.FindInstanceIndex() + ". ", LabelProperties.None));
                    index++;
                }

                // Template filters show their type argument between angle brackets. Clicking it
                // asks the modifier to change the instantiation type.
                if (instance.FilterType.IsTemplate)
                {
                    parts.Add(new TextLabelPart("<", LabelProperties.None));
                    var he = new HotLabelPart(instance.TypeParam.GetTypeName(), LabelProperties.Ellipseable, (sender, location, controller, method) =>
                    {
                        controller.ProgramModifier.ChangeFilterInstantiationType(instance);
                    });
                    // An invalid type argument gets the error colour and an error icon with a
                    // tooltip, instead of the link colour.
                    if (!instance.TypeParam.IsValid)
                    {
                        he.ForeColor = EditorColors.BlockErrorType;
                    }
                    else
                    {
                        he.ForeColor = view.GetBlockLabelLinkColor(instance);
                    }
                    parts.Add(he);
                    if (!instance.TypeParam.IsValid)
                    {
                        parts.Add(new ImageLabelPart(
                            WelreVio.Resources.ProgramEditor.error_16px,
                            "error_16px",
                            Translator.Tr("Invalid Type"),
                            Translator.Tr("The type is either invalid or missing from current type system.")));
                    }
                    parts.Add(new TextLabelPart(">", LabelProperties.None));
                }

                // Queue access blocks show the selected queue name in parentheses. It is a hot
                // part that opens the queue chooser on click.
                if (instance.FilterType.FilterKind == FilterKind.QueueAccessBlock)
                {
                    parts.Add(new TextLabelPart("(", LabelProperties.None));
                    var queueAccess = instance.FilterType as QueueAccessRepoItem;
                    // The cast is not null-checked. The FilterKind test above is the only guard
                    // that FilterType is a QueueAccessRepoItem.
                    TextLabelPart queueLabel = new HotLabelPart(queueAccess.QueueName, LabelProperties.None, (sender, location, controller, method) => SelectQueue(sender, controller, method, instance)); ;

                    if (queueAccess.IsValid)
                    {
                        queueLabel.ForeColor = view.GetBlockLabelLinkColor(instance);
                    }
                    else
                    {
                        queueLabel.ForeColor = EditorColors.BlockErrorType;
                    }

                    parts.Add(queueLabel);
                    parts.Add(new TextLabelPart(")", LabelProperties.None));
                }

                // Stays null when indicators are off or there are no issues at Question level or
                // higher. The Indication then carries no tooltip.
                Func<ToolTipDocument> indicatorTipDocument;

                if (allowIndicators
                && (instance.GetIssues(ProgramProblemLevel.Question.AndHigher()).Any()
                || instance.Ports.Where(p => p.HasIssues(ProgramProblemLevel.Question.AndHigher())).Any()))
                {
                    // The delegate is run each time the tooltip is needed, so it lists the issues
                    // current at that moment, not those present when the label was built.
                    indicatorTipDocument = () =>
                    {
                        var document = new ToolTipDocument();
                        int i = 0;

                        // Instance issues and port issues are merged and shown highest level
                        // first.
                        foreach (var issue in instance.GetIssues(ProgramProblemLevel.Question.AndHigher()).Concat(instance.Ports.SelectMany(p => p.GetIssues(ProgramProblemLevel.Question.AndHigher()))).OrderByDescending(x => x.Level))
                        {
                            // Puts a line break between issues but not before the first one.
                            if (i++ > 0)
                                document.FeedLine();
                            // Port issues are prefixed with the port's data source label when it
                            // has one, or otherwise with the port name in bold.
                            if (issue is PortProblem portProblem)
                            {
                                var dataSource = portProblem.Port.GetLabelSource();
                                ToolTipDocument.Span scope =
                                    dataSource != null && dataSource.HasLabel
                                    ? ToolTipDocument.Span.CreateDataSource(dataSource)
                                    : ToolTipDocument.Span.CreateText(portProblem.Port.Name, FontStyle.Bold);
                                document.AddProgramProblem(issue, scope);
                            }
                            else
                            {
                                document.AddProgramProblem(issue);
                            }
                        }

                        return document;
                    };
                }
                else
                {
                    indicatorTipDocument = null;
                }

                // The levels are tested from most to least severe, so the first match wins: any
                // error gives the invalid colour even when warnings also exist.
                Indication indication = Indication.Empty;

                if (allowIndicators)
                {
                    // Error.Single() matches errors only, while the later branches use
                    // AndHigher(). The order of the branches makes them mean "warning" and
                    // "question".
                    if (instance.Ports.Where(p => p.HasIssues(ProgramProblemLevel.Error.Single())).Any()
                    || instance.GetIssues(ProgramProblemLevel.Error.Single()).Any())
                    {
                        indication = Indication.CreateInvalid(indicatorTipDocument, ToolTipRenderer.GetLabelResources(instance.Outputs, view.DataSourceColorProvider));
                    }
                    else if (instance.Ports.Where(p => p.HasIssues(ProgramProblemLevel.Warning.AndHigher())).Any()
                    || instance.GetIssues(ProgramProblemLevel.Warning.AndHigher()).Any())
                    {
                        indication = Indication.CreateWarning(indicatorTipDocument, ToolTipRenderer.GetLabelResources(instance.Outputs, view.DataSourceColorProvider));
                    }
                    else if (instance.Ports.Where(p => p.HasIssues(ProgramProblemLevel.Question.AndHigher())).Any()
                    || instance.GetIssues(ProgramProblemLevel.Question.AndHigher()).Any())
                    {
                        indication = Indication.CreateQuestion(indicatorTipDocument, ToolTipRenderer.GetLabelResources(instance.Outputs, view.DataSourceColorProvider));
                    }
                }

                // With grouping enabled and a group assigned, the name becomes "Group: Option",
                // and only the option can be clicked to switch to another filter of the group.
                // Otherwise the filter's own name is shown.
                if (AVSSettings.Instance.Options.FilterCatalogSettings.FilterGroupingEnabled && instance.FilterType.Group.Assigned)
                {
                    int finalIndex = index;
                    string name;
                    string optionName;
                    // The Minimal view uses the group's short names, but only when the group
                    // defines them.
                    if (view.Canvas.Settings.EditorViewType == EditorViewType.Minimal && instance.FilterType.Group.HasShortAlternative)
                    {
                        name = instance.FilterType.Group.ShortName;
                        optionName = instance.FilterType.Group.ShortOption;
                    }
                    else
                    {
                        name = instance.FilterType.Group.Name;
                        optionName = instance.FilterType.Group.Option;
                    }

                    // The three group parts are inserted at consecutive positions starting after
                    // the index prefix. The problem indication goes on the group name part.
                    parts.Insert(finalIndex, new TextLabelPart(name, LabelProperties.Ellipseable) { Indication = indication });
                    string colon = ":";
                    // The Minimal view drops the space after the colon to save width.
                    if (view.Canvas.Settings.EditorViewType != EditorViewType.Minimal)
                        colon += " ";

                    parts.Insert(finalIndex + 1, new TextLabelPart(colon, LabelProperties.None));
                    parts.Insert(finalIndex + 2,
                        new HotLabelPart(optionName, LabelProperties.Ellipseable, (sender, location, controller, method) =>
                            {
                                // Grouping state is checked again at click time because it may
                                // have changed since the label was built.
                                if (instance.FilterType.Group.Assigned && AVSSettings.Instance.Options.FilterCatalogSettings.FilterGroupingEnabled)
                                        controller.ProgramModifier.ChangeFilterTypeOfGroup(instance);
                            })
                        {
                            ForeColor = view.GetBlockLabelLinkColor(instance)
                        }
                    );
                }
                else
                {
                    // Without grouping, the single name part goes to the same position and carries
                    // the indication.
                    int finalIndex = index;

                    string name;

                    // A native filter's short name is used only in the Minimal view and only when
                    // it is not blank.
                    if (view.Canvas.Settings.EditorViewType == EditorViewType.Minimal
                    && instance.FilterType is NativeFilterRepoItem native && !string.IsNullOrWhiteSpace(native.ShortName))
                        name = native.ShortName;
                    else
                        name = instance.FilterType.Name;

                    parts.Insert(finalIndex, new TextLabelPart(name, LabelProperties.Ellipseable) { Indication = indication });
                }

                // Markers are added only for a valid instance mode. For array modes the element
                // marker comes before the execution count, and the instance's own marker comes
                // after it. Example: an optional array with conditional elements reads "?[n]*".
                if (instance.InstanceMode.IsValid)
                {
                    if (instance.InstanceMode.IsAnyArray || instance.InstanceMode.IsConditionalOrOptional)
                    {
                        if (instance.InstanceMode.IsAnyArray)
                        {
                            // "?" marks arrays with conditional elements and "*" marks arrays with
                            // optional elements. Neither is added for a plain array.
                            if (instance.InstanceMode.IsArrayWithConditionals)
                            {
                                parts.Add(new TextLabelPart("?", LabelProperties.ExecutionMarker));
                            }
                            else if (instance.InstanceMode.IsArrayWithOptionals)
                            {
                                parts.Add(new TextLabelPart("*", LabelProperties.ExecutionMarker));
                            }

                            // The count part is filled from the current results and later
                            // refreshed through BlockLabel.UpdateExecutionResults.
                            parts.Add(new ArrayExecutionPart(ResultsProvider.GetFilterInstanceResults(instance, view.ViewSource)));
                        }

                        // Conditional takes precedence over optional, so at most one of "?" and
                        // "*" is added here.
                        if (instance.InstanceMode.IsConditional)
                        {
                            parts.Add(new TextLabelPart("?", LabelProperties.ExecutionMarker));
                        }
                        else if (instance.InstanceMode.IsOptional)
                        {
                            parts.Add(new TextLabelPart("*", LabelProperties.ExecutionMarker));
                        }
                    }
                }

                // Only these three filter types get an icon. Every other type adds nothing.
                switch (instance.FilterType.FilterType)
                {
                    case FilterType.IOFunction:
                    case FilterType.LoopGenerator:
                    case FilterType.IOLoopGenerator:
                        parts.Add(new FilterImageLabelPart(instance.FilterType.FilterType));
                        break;
                }

                // The diagnostic-mode icon is shown only for valid instances.
                if (instance.IsValid)
                {
                    if (instance.InstanceMode.IsDiagnostic)
                    {
                        parts.Add(new ImageLabelPart(
                            WelreVio.Resources.ProgramEditor.mode_diagnostics_16px,
                            "mode_diagnostics_16px",
                            Translator.Tr("Diagnostic Filter"),
                            Translator.Tr("This filter is executed in diagnostic mode only.")));
                    }
                }

                // Any text part whose colour was not set above (still default(Color)) gets the
                // ordinary block label colour. Link and error colours stay as they were.
                foreach (var part in parts.OfType<TextLabelPart>().Where(p => p.ForeColor == default(Color)))
                    part.ForeColor = view.GetBlockLabelColor(instance);

                // The font is read through a delegate each time, so a later change to
                // EditorFonts.BlockType is picked up.
                return new BlockLabel(parts, System.Windows.Forms.HorizontalAlignment.Center, () => EditorFonts.BlockType);
            }

            /// <summary>
            /// Runs from the queue part's click callback. It is async void, so the caller does not
            /// wait for the menu and exceptions are not returned to it.
            /// </summary>
            private async void SelectQueue(IHotActionElement element, IViewController controller, HotElementActivationMethod method, FilterInstance instance)
            {
                // Only a single click opens the menu. The menu is placed under the part, so a
                // HotLabelPart is required.
                if (method != HotElementActivationMethod.Click)
                    return;
                if (!(element is HotLabelPart queueLabel))
                    return;
                if (!(instance.FilterType is QueueAccessRepoItem queueAccess))
                    return;

                // Builds one menu section per module, with modules ordered by name. A section
                // lists the queues visible from the current module, meaning public ones plus every
                // queue of the same module, ordered by name.
                var commands =
                    controller.View.ViewSource.Macrofilter.ParentProgram.AllQueues
                    .ToLookup(queue => queue.ParentModule)
                    .OrderBy(moduleQueues => moduleQueues.Key.Name)
                    .SelectMany(moduleQueues =>
                    {
                        var items = moduleQueues
                            .Where(queue =>
                                queue.Access == GlobalParameterAccess.Public
                                || queue.ParentModule == controller.View.ViewSource.Macrofilter.ParentModule
                            )
                            .OrderBy(queue => queue.Name)
                            .Select(queue =>
                                new ToolStripMenuItem(queue.Name, queue.Access == GlobalParameterAccess.Private ? Properties.Resources.queue_private_16px : Properties.Resources.queue_16px)
                                {
                                    Tag = new Func<ToolStripItem, System.Threading.Tasks.Task<QueuePort>>(_ =>
                                    {
                                        return System.Threading.Tasks.Task.FromResult(queue);
                                    })
                                }
                            )
                            .Cast<ToolStripItem>()
                            .ToList();

                        // A separator goes before each non-empty section. Modules with no visible
                        // queues add nothing.
                        if (items.Any())
                        {
                            items.Insert(0, new ToolStripSeparator());
                        }

                        return items;
                    })
                    .ToList();
                
                // "New Queue..." is inserted first, so it is always the top entry. Every entry's
                // Tag is a delegate that produces the QueuePort to assign.
                commands.Insert(
                    0,
                    new ToolStripMenuItem(
                        Translator.Tr("New Queue") + "...",
                        Properties.Resources.queue_add_16px)
                    {
                        Tag = new Func<ToolStripItem, System.Threading.Tasks.Task<QueuePort>>(_ =>
                        {
                            // Creates a queue only when the current module is editable. Otherwise
                            // it yields null, which the check below treats as "no choice".
                            return
                                controller.ProgramModifier.IsEditable(controller.View.ViewSource.Macrofilter.ParentModule)
                                ? System.Threading.Tasks.Task.FromResult(controller.ProgramModifier.CreateQueue(controller.View.MacrofilterVariant.ParentModule, null))
                                : System.Threading.Tasks.Task.FromResult<QueuePort>(null);
                        })
                    }
                );

                // The menu opens just below the queue part. Each chosen item's Tag delegate is
                // invoked to turn the selection into a QueuePort.
                var result = await controller.ProgramModifier.Choose(
                    new Point(queueLabel.Location.X, queueLabel.Location.Y + queueLabel.Size.Height),
                    commands,
                    item => (item.Tag as Func<ToolStripItem, System.Threading.Tasks.Task<QueuePort>>)?.Invoke(item),
                    commands.Skip(1)
                );

                // A cancelled menu or a null result leaves the current queue unchanged.
                if (!(result is QueuePort chosenQueue))
                    return;

                // Editability is checked again after the await, because the menu stayed open while
                // the program could change.
                if (!controller.ProgramModifier.IsEditable(controller.View.ViewSource.Macrofilter.ParentModule))
                    return;

                queueAccess.SetQueue(chosenQueue);
            }

            /// <summary>
            /// Returns a single-part title for the macrofilter's input/output blocks. Inputs and
            /// start ports share one title, and outputs and end ports share another.
            /// </summary>
            public BlockLabel CreateMacrofilterIOBlockName(MacrofilterBlockType blockType, IProgramView view)
            {
                ILabelPart[] parts;
                // In the Minimal view the title text is upper-cased once, when the label is built.
                string T(string name)
                {
                    return (view.Canvas.Settings.EditorViewType == EditorViewType.Minimal) ? name.ToUpperInvariant() : name;
                }
                // Read through the font delegate at every use, so the font follows the current
                // view type while the text stays as built.
                Font GetFont()
                {
                    return (view.Canvas.Settings.EditorViewType == EditorViewType.Minimal) ? EditorFonts.RegionTitle : EditorFonts.BlockType;
                }
                switch (blockType)
                {
                    case MacrofilterBlockType.Inputs:
                    case MacrofilterBlockType.StartPorts:
                        parts = new ILabelPart[]
                        {
                            new TextLabelPart(T(Translator.Tr("Macrofilter Inputs")), LabelProperties.None) { ForeColor = EditorColors.BlockTypeName },
                        };
                        break;
                    case MacrofilterBlockType.Outputs:
                    case MacrofilterBlockType.EndPorts:
                        parts = new ILabelPart[]
                        {
                            new TextLabelPart(T(Translator.Tr("Macrofilter Outputs")), LabelProperties.None) { ForeColor = EditorColors.BlockTypeName },
                        };
                        break;
                    case MacrofilterBlockType.NextRegisters:
                        parts = new ILabelPart[]
                        {
                            new TextLabelPart(T(Translator.Tr("Register Outputs")), LabelProperties.None ) { ForeColor = EditorColors.BlockTypeName },
                        };
                        break;
                    case MacrofilterBlockType.PrevRegisters:
                        parts = new ILabelPart[]
                        {
                            new TextLabelPart(T(Translator.Tr("Register Inputs")), LabelProperties.None) { ForeColor = EditorColors.BlockTypeName },
                        };
                        break;
                    default:
                        // Any other block type has no title and is rejected.
                        throw new ArgumentException("Unknown block type");
                }
                return new BlockLabel(parts, System.Windows.Forms.HorizontalAlignment.Center, () => GetFont());
            }

            /// <summary>
            /// Builds ": Type" and then, depending on the port, appends a default value ("= value")
            /// and puts "as" plus the port's data source label in front. Example: an input labelled
            /// A with default 5 gives "as [A] : Int = 5".
            /// </summary>
            public BlockLabel CreatePortDefinitionLabel(Port port, IProgramView view, System.Collections.Generic.IEnumerable<IProgramProblem> issues)
            {
                Padding padding = HighDPIHelper.Rescale(new Padding(3, 2, 3, 2));

                var parts = new System.Collections.Generic.List<ILabelPart>()
                {
                    new TextLabelPart(":", LabelProperties.None)
                    {
                        Padding = padding
                    },
                    new TextLabelPart(port.DataType.GetTypeName(), LabelProperties.None)
                    {
                        Padding = padding
                    }
                };

                // Only variant start ports get defaults or labels. Any other port shows only ":
                // Type".
                if (port is VariantStartPort variantStartPort)
                {
                    if (variantStartPort.Parent is MacrofilterInput macrofilterInput)
                    {
                        // The default value is appended before the label is inserted at the front,
                        // so the label always leads.
                        InsertData(macrofilterInput.DefaultData);
                        InsertLabelable(macrofilterInput);
                    }
                    else if (variantStartPort.Parent is MacrofilterStartPortProperty macrofilterStartPortProperty)
                    {
                        InsertLabelable(macrofilterStartPortProperty);
                    }
                    else if (variantStartPort.Parent is RegisterVariantableStartPort registerStartPort)
                    {
                        // A register start port with a source input shows that input instead of
                        // default data, as its label when it has one and otherwise its name.
                        if (registerStartPort.Parent.DefaultSourceInput != null)
                        {
                            parts.Add(new TextLabelPart("= ", LabelProperties.None) { Padding = padding });
                            // An empty issue array is passed, so the source's label part is never
                            // marked with problems.
                            if (registerStartPort.Parent.DefaultSourceInput.Port.HasLabel(out var labelableSourcePort))
                            {
                                parts.Add(new DataSourceLabelPart(labelableSourcePort, view.DataSourceColorProvider, new IProgramProblem[0]) { Padding = padding });
                                parts.Add(new TextLabelPart(" ", LabelProperties.None) { Padding = padding });
                            }
                            else
                            {
                                parts.Add(new TextLabelPart(registerStartPort.Parent.DefaultSourceInput.Name, LabelProperties.None) { Padding = padding });
                            }
                        }
                        else if (registerStartPort.Parent.DefaultData != null)
                        {
                            InsertData(registerStartPort.Parent.DefaultData);
                        }
                        // The register's own label is added whichever default branch ran.
                        InsertLabelable(registerStartPort.Parent);
                    }
                }

                return new BlockLabel(parts, HorizontalAlignment.Left, () => EditorFonts.BlockPort);

                // Local helpers close over parts and padding, so they change the list that was
                // already returned to the BlockLabel constructor only through these earlier calls.
                void InsertData(Garmetra.Data data)
                {
                    if (DoesDataRequireLabel(data))
                    {
                        parts.Add(new TextLabelPart("=", LabelProperties.None) { Padding = padding });
                        parts.Add(new TextLabelPart(data.GetDisplayText(GarmetraDisplaySettings.None), LabelProperties.Ellipseable) { Padding = padding });
                    }
                }

                // Inserts at positions 0 and 1 so "as" and the label come before everything added
                // so far. Only unused-label and invalid-label-name problems are passed to the
                // label part.
                void InsertLabelable(ILabelablePort labelable)
                {
                    if (labelable.HasLabel)
                    {
                        parts.Insert(0, new TextLabelPart(Translator.Tr("as"), LabelProperties.None) { Padding = HighDPIHelper.Rescale(new Padding(5, 1, 5, 1)) });
                        parts.Insert(1, new DataSourceLabelPart(labelable, view.DataSourceColorProvider, issues.Where(i => i is DataSourceLabelNotUsed || i is InvalidDataSourceLabelNameProblem)) { Padding = HighDPIHelper.Rescale(new Padding(2, 1, 2, 1)) });
                    }
                }
            }

            /// <summary>
            /// Null data, or data whose type kind is NULL, gets no "= value" part. Anything else
            /// does.
            /// </summary>
            internal static bool DoesDataRequireLabel(Garmetra.Data data)
            {
                if (data == null || data.Type.Kind == Garmetra.TypeKind.NULL)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Describes the underline drawn under a text part for problems: its style, colour and the
        /// tooltip content that comes with it.
        /// </summary>
        private struct Indication : IEquatable<Indication>
        {
            /// <summary>
            /// The default struct: Type None and an empty Color. IsEmpty compares against it.
            /// </summary>
            public static Indication Empty { get; }

            /// <summary>
            /// Errors use the invalid colour. All three factory methods draw a squiggle.
            /// </summary>
            public static Indication CreateInvalid(Func<ToolTipDocument> tipDocument = null, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, ToolTipRenderer.DrawImageSpan>> resources = null)
            {
                return new Indication(IndicationType.Squiggle, EditorColors.Invalid, tipDocument, resources);
            }

            public static Indication CreateWarning(Func<ToolTipDocument> tipDocument = null, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, ToolTipRenderer.DrawImageSpan>> resources = null)
            {
                return new Indication(IndicationType.Squiggle, EditorColors.Warning, tipDocument, resources);
            }

            /// <summary>
            /// Questions use the same warning colour as warnings. Because Equals compares only Type
            /// and Color, a question indication equals a warning indication.
            /// </summary>
            public static Indication CreateQuestion(Func<ToolTipDocument> tipDocument = null, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, ToolTipRenderer.DrawImageSpan>> resources = null)
            {
                return new Indication(IndicationType.Squiggle, EditorColors.Warning, tipDocument, resources);
            }

            /// <summary>
            /// True only for Type None with an empty Color, whatever the tip delegate or resources
            /// are.
            /// </summary>
            public bool IsEmpty { get { return Equals(Empty); } }

            public IndicationType Type { get; }
            public Color Color { get; }
            public Func<ToolTipDocument> TipDocument { get; }
            public System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, ToolTipRenderer.DrawImageSpan>> Resources { get; }

            public Indication(IndicationType type, Color color, Func<ToolTipDocument> tipDocument, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, ToolTipRenderer.DrawImageSpan>> resources)
            {
                Type = type;
                Color = color;
                TipDocument = tipDocument;
                // Null resources become an empty array, so callers can enumerate Resources without
                // a null check.
                Resources = resources ?? new System.Collections.Generic.KeyValuePair<string, ToolTipRenderer.DrawImageSpan>[0];
            }

            public override bool Equals(object obj)
            {
                return obj is Indication && Equals((Indication)obj);
            }

            /// <summary>
            /// TipDocument and Resources are ignored, so two indications with different tooltips
            /// compare equal.
            /// </summary>
            public bool Equals(Indication other)
            {
                return Type == other.Type && Color == other.Color;
            }

            public override int GetHashCode()
            {
                return -542127 ^ Type.GetHashCode() ^ Color.GetHashCode();
            }
        }
    }
}
