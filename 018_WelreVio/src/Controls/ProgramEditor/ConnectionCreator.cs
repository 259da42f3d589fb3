/*
 * Runs one interactive connection gesture in the program editor. The gesture starts from a port, a
 * connection line or bunch, or an HMI element. As the pointer or an OLE drag moves, it finds the
 * connectable element under the pointer and assigns it to EndElement. That setter re-highlights
 * and runs Validate, which picks the first matching rule from the nested ConnectionDisposition
 * table and takes from it the highlight, the validity flag and the tooltip text. In Connection
 * mode the renderer draws the rubber line while the pointer is inside the canvas; leaving the
 * canvas hands the gesture over to DoDragDrop. Finish runs at most once: it adds the connection
 * inside a change transaction, clears highlights, selection and tooltip, and raises Finished. The
 * constructor subscribes to FrameChanged, so Dispose must be called to unsubscribe.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Drawing;
using TallaRo.Drawing;
using WelreVio.Controls.ProgramEditor.ConnectionLines;
using WelreVio.Program;
using WelreVio.Repository;
using static ZENLEVIO.Common.Translator;

namespace WelreVio.Controls.ProgramEditor
{
	/// <summary>
	/// Single-use state object for one gesture. The canvas feeds it mouse, key and drag-drop
	/// events, and the connection renderer queries it through IConnectionMaker. After Finish it
	/// should be dropped, because isFinished is never reset.
	/// </summary>
	internal class ConnectionCreator : IViewInputInterpreter, ConnectionLines.IConnectionMaker, IDragDropHandler, IImageToolTipProvider, IToolTipProvider, IDisposable
	{
		/// <summary>
		/// Selects which event source drives the gesture. In Connection mode the creator captures
		/// the mouse and paints its own line; in the two drag-drop modes the events come from
		/// Windows Forms drag-drop instead.
		/// </summary>
		public enum CreatorMode
		{
			Connection,			// create a new connection
			DragDropHandler,	// you are dragging a port and handling drag-drop events here
			DragDropInitiator	// you are initiator of a drag-drop operation here
		}
		#region Connection disposition magic

		/// <summary>
		/// One rule of the validation table: a predicate over (start element, end element, variant)
		/// plus functions that give the highlight and the tooltip text. A default instance has all
		/// delegates null, so IsEmpty is true, CanApply is false, the highlight is None and the
		/// info is null; Validate uses this to mean "no rule matched".
		/// </summary>
		private struct ConnectionDisposition : IEquatable<ConnectionDisposition>
		{
			/// <summary>
			/// Besides deciding whether the rule applies, this delegate is the rule's identity for
			/// Equals and GetHashCode.
			/// </summary>
			private readonly Func<ModelElementHost, ModelElementHost, MacrofilterVariant, bool> appliesExtractor;
			private readonly Func<ModelElementHost, ModelElementHost, MacrofilterVariant, HighlightType> highlightExtractor;
			private readonly Func<ModelElementHost, ModelElementHost, MacrofilterVariant, string> infoExtractor;

			public bool IsEmpty
			{
				get { return appliesExtractor == null; }
			}

			/// <summary>
			/// Rule with a fixed highlight and a null info; a null info means Validate shows no
			/// tooltip for this rule.
			/// </summary>
			public ConnectionDisposition(Func<ModelElementHost, ModelElementHost, MacrofilterVariant, bool> applies, HighlightType highlight) :
				this(applies, (e1, e2, v) => highlight, (string)null)
			{
			}

			public ConnectionDisposition(Func<ModelElementHost, ModelElementHost, MacrofilterVariant, bool> applies, HighlightType highlight, string info) :
				this(applies, (e1, e2, v) => highlight, (e1, e2, v) => info)
			{
			}

			public ConnectionDisposition(Func<ModelElementHost, ModelElementHost, MacrofilterVariant, bool> applies, Func<ModelElementHost, ModelElementHost, MacrofilterVariant, HighlightType> highlight, string info) :
				this(applies, highlight, (e1, e2, v) => info)
			{
			}

			public ConnectionDisposition(Func<ModelElementHost, ModelElementHost, MacrofilterVariant, bool> applies, Func<ModelElementHost, ModelElementHost, MacrofilterVariant, HighlightType> highlight, Func<ModelElementHost, ModelElementHost, MacrofilterVariant, string> info)
			{
				this.appliesExtractor = applies;
				this.highlightExtractor = highlight;
				this.infoExtractor = info;
			}

			public bool CanApply(ModelElementHost element1, ModelElementHost element2, MacrofilterVariant variant)
			{
				// The null-conditional makes a default (empty) disposition never apply instead of
				// throwing.
				return appliesExtractor?.Invoke(element1, element2, variant) ?? false;
			}

			public HighlightType GetHighlight(ModelElementHost element1, ModelElementHost element2, MacrofilterVariant variant)
			{
				return highlightExtractor?.Invoke(element1, element2, variant) ?? HighlightType.None;
			}

			public string GetInfo(ModelElementHost element1, ModelElementHost element2, MacrofilterVariant variant)
			{
				return infoExtractor?.Invoke(element1, element2, variant);
			}

			public override bool Equals(object obj)
			{
				if (obj is ConnectionDisposition)
				{
					ConnectionDisposition other = (ConnectionDisposition)obj;
					return Equals(other);
				}
				return false;
			}

			public bool Equals(ConnectionDisposition other)
			{
				// Compares only the applies delegates using delegate equality (same target and
				// method); highlight and info are ignored.
				return this.appliesExtractor == other.appliesExtractor;
			}

			public override int GetHashCode()
			{
				return appliesExtractor?.GetHashCode() ?? 0;
			}

			public override string ToString()
			{
				return "ConnectionDisposition";
			}

			/// <summary>
			/// Returns the element itself when it is an input port. For a ConnectionsRoot (a bunch
			/// of lines) it returns the destination ports that belong to no variant or to the given
			/// variant. Any other element yields nothing. Evaluation is lazy, so each caller
			/// re-runs it.
			/// </summary>
			private static IEnumerable<InputPort> FindInputs(ModelElementHost element, MacrofilterVariant variant)
			{
				if (element.IsInputPort)
				{
					yield return element.Port as InputPort;
				}
				else if (element.Type == ProgramElementType.ConnectionsRoot)
				{
					foreach (InputPort port in element.Connections.Where(c => c.DestinationPort != null).Where(c => c.DestinationPort.ParentMacroVariant == null || c.DestinationPort.ParentMacroVariant == variant).Select(c => c.DestinationPort))
					{
						yield return port;
					}
				}
			}

			/// <summary>
			/// Resolves the output side of an element: a connection line, arrow or label gives its
			/// connection's source port, an output port gives itself, and anything else gives null.
			/// The port is then remapped for fork nullability when a macrofilter variant can be
			/// determined.
			/// </summary>
			public static OutputPort FindOutput(ModelElementHost element, InputPort input)
			{
				OutputPort output;
				switch (element.Type)
				{
					case ProgramElementType.ConnectionLine:
					case ProgramElementType.ConnectionArrow:
					case ProgramElementType.ConnectionLabel:
						output = element.Connection.SourcePort;
						break;
					default:
						if (element.IsOutputPort)
						{
							output = element.Port as OutputPort;
						}
						else
						{
							return null;
						}
						break;
				}
				// The variant is searched for in this order: the element's own variant, then the
				// variant owning the input's section, then the input itself when it is a
				// VariantEndPort. With no input (null) only the element's variant can be found.
				MacrofilterVariant variant = element.ParentMacrofilterVariant;
				if (variant == null)
				{
					if (input?.ParentMacroSection != null && input.ParentMacroSection.HasParentVariant)
					{
						variant = input.ParentMacroSection.ParentVariant;
					}
				}
				if (variant == null)
				{
					if (input is VariantEndPort vep)
					{
						variant = vep.ParentMacroVariant;
					}
				}
				// Remapping applies only when the variant allows dropping fork nullability and the
				// output is the macro's fork, matched by name. Outside the Acquire section (or
				// with no section) the fork is swapped for ForkWithDroppedNullability. Inside
				// Acquire, a DroppedNullabilityInputPort is mapped back to the port that
				// GetParentFromFork returns.
				if (input != null && output != null && variant != null && variant.CanDropForkNillability)
				{
					if (string.Equals(variant.ParentMacro.Fork.Name, output.Name))
					{
						if (input.ParentMacroSection == null || input.ParentMacroSection.SectionType != MacrofilterVariantSectionType.Acquire)
						{
							output = variant.ParentMacro.ForkWithDroppedNullability;
						}
						else if (output is DroppedNullabilityInputPort)
						{
							output = DroppedNullabilityInputPort.GetParentFromFork(output.ParentMacro.Fork).Port;
						}
					}
				}
				return output;
			}

			/// <summary>
			/// Pairs outputs with inputs for a drop of e1 on e2. Each input found in e1 and then in
			/// e2 is paired with the output from e1, or else from e2; that output may be null. Only
			/// when no input exists at all does it yield up to two pairs with a null input: e1's
			/// output translated into e2's variant, then e2's output translated into e1's variant.
			/// Example: an output port dropped on a filter body gives no inputs, e2 gives no
			/// output, so one pair results (translated output, null).
			/// </summary>
			public static IEnumerable<Tuple<OutputPort, InputPort>> MapPorts(ModelElementHost e1, ModelElementHost e2, MacrofilterVariant variant)
			{
				bool found = false;
				foreach (InputPort input in FindInputs(e1, e2, variant))
				{
					OutputPort output = FindOutput(e1, input) ?? FindOutput(e2, input);
					yield return Tuple.Create(output, input);
					found = true;
				}
				if (!found)
				{
					OutputPort output1;
					if ((output1 = FindOutput(e1, null)) != null)
					{
						yield return Tuple.Create(GetTargetVariantOutput(output1, e2), (InputPort)null);
					}
					OutputPort output2;
					if ((output2 = FindOutput(e2, null)) != null)
					{
						yield return Tuple.Create(GetTargetVariantOutput(output2, e1), (InputPort)null);
					}
				}
			}

			/// <summary>
			/// Picks the form of the output that fits the destination's section and variant, so a
			/// variant start port links to the matching variant.
			/// </summary>
			internal static OutputPort GetTargetVariantOutput(OutputPort output, ModelElementHost destinationHost)
			{
				return Connection.FindOutputVariant(output, destinationHost.ParentMacrofilterSection, destinationHost.ParentMacrofilterVariant);
			}

			/// <summary>
			/// Concatenates the inputs of both ends, e1 first; MapPorts depends on this order when
			/// pairing.
			/// </summary>
			public static IEnumerable<InputPort> FindInputs(ModelElementHost e1, ModelElementHost e2, MacrofilterVariant variant)
			{
				foreach (InputPort input in FindInputs(e1, variant))
				{
					yield return input;
				}
				foreach (InputPort input in FindInputs(e2, variant))
				{
					yield return input;
				}
			}

			/// <summary>
			/// Runs a combined extractor, which computes both highlight and text, and keeps only
			/// the highlight; ExtractInfo keeps only the text. As a result, the body of each rule
			/// built this way runs twice per validation.
			/// </summary>
			private static HighlightType ExtractHighlight(InfoExtractor extractor, ModelElementHost element1, ModelElementHost element2, MacrofilterVariant variant)
			{
				if (extractor == null)
				{
					throw new ArgumentNullException("extractor");
				}
				HighlightType highlight;
				string info;
				extractor(element1, element2, variant, out highlight, out info);
				return highlight;
			}

			private static string ExtractInfo(InfoExtractor extractor, ModelElementHost element1, ModelElementHost element2, MacrofilterVariant variant)
			{
				if (extractor == null)
				{
					throw new ArgumentNullException("extractor");
				}
				string info;
				HighlightType highlight;
				extractor(element1, element2, variant, out highlight, out info);
				return info;
			}

			/// <summary>
			/// Holds the lazy iterator rather than a list, so every enumeration, including each
			/// FirstOrDefault in Validate, runs GetKnownDispositions again (and calls Tr again) up
			/// to the first match.
			/// </summary>
			public static IEnumerable<ConnectionDisposition> KnownDispositions
			{
				get;
			} = GetKnownDispositions();

			/// <summary>
			/// Rule order is significant: Validate takes the first rule whose predicate is true.
			/// The order is: invalid cases first, then "create or add port" cases per block kind,
			/// then "already connected", and last the generic port-to-port check through
			/// CanConnectPorts. Example: output onto output is caught by the second rule before any
			/// add-port rule can offer a port.
			/// </summary>
			private static IEnumerable<ConnectionDisposition> GetKnownDispositions()
			{
				string connectionDirectionWarning = Tr("Connections directed upwards are not allowed");
				string connectionPortsWarning = Tr("Connections must go from an output to an input");
				// A Queue may only be dropped on a Queue access block; any other target, including
				// other filter kinds, is invalid.
				yield return new ConnectionDisposition(
					(e1, e2, v) => e1.Type == ProgramElementType.Queue && (e2.Type != ProgramElementType.FilterInstance || !(e2.FilterInstance.FilterType.FilterKind == FilterKind.QueueAccessBlock)),
					HighlightType.Invalid, Tr("Queues can only be dropped on Queue access blocks"));
				// Both ends provide inputs, or both provide outputs (a connection line counts as
				// an output through its source port), so no direction can be formed.
				yield return new ConnectionDisposition(
					(e1, e2, v) => FindInputs(e1, v).Any() && FindInputs(e2, v).Any() || FindOutput(e1, null) != null && FindOutput(e2, null) != null,
					HighlightType.Invalid, connectionPortsWarning);
				// An invalid port may not start a connection or a new port.
				yield return new ConnectionDisposition(
					(e1, e2, v) => e1.IsPort && !e1.Port.IsValid, HighlightType.Invalid, Tr("Cannot use an invalid port to create another port"));
				// The same restriction for a line or bunch whose connection is invalid.
				yield return new ConnectionDisposition(
					(e1, e2, v) => (e1.Type == ProgramElementType.ConnectionLine || e1.Type == ProgramElementType.ConnectionsRoot) && !e1.Connection.IsValid, HighlightType.Invalid, Tr("Cannot use a connection from an invalid port to create another port"));
				// Dropping a filter's output on a filter placed earlier in execution order is
				// rejected. Example: an output of the filter at index 5 dropped on the filter at
				// index 2 gives 2 < 5, so the drop is invalid.
				yield return new ConnectionDisposition(
					(e1, e2, v) => (
						(e2.Type == ProgramElementType.FilterInstance && e1.IsAnyOf(ProgramElementType.FilterInstanceOutput, ProgramElementType.ExpressionInstanceOutput) && e2.FilterInstance.FindInstanceIndex() < e1.FilterInstanceOutput.ParentFilter.FindInstanceIndex())),
					HighlightType.Invalid, connectionDirectionWarning);
				// The same ordering check when the start is a data connection source that belongs
				// to a filter instance.
				yield return new ConnectionDisposition(
					(e1, e2, v) => e2.Type == ProgramElementType.FilterInstance && e1.Type == ProgramElementType.DataConnectionSource &&
							e1.DataSource is IFilterInstancePort && e2.FilterInstance.FindInstanceIndex() < (e1.DataSource as IFilterInstancePort).ParentFilter.FindInstanceIndex(),
					HighlightType.Invalid, connectionDirectionWarning);
				// The same ordering check when dragging a connection label: it compares against
				// the filter that owns the label's source port, and non-filter sources pass.
				yield return new ConnectionDisposition(
					(e1, e2, v) =>
					{
						if (e2.Type == ProgramElementType.FilterInstance && e1.Type == ProgramElementType.ConnectionLabel)
						{
							IFilterInstancePort filterPort = e1.Connection.SourcePort as IFilterInstancePort;
							if (filterPort != null)
							{
								return e2.FilterInstance.FindInstanceIndex() < filterPort.ParentFilter.FindInstanceIndex();
							}
						}
						return false;
					},
					HighlightType.Invalid, connectionDirectionWarning);
				// Output ports cannot go into the macrofilter inputs block, and input ports cannot
				// go into the outputs block.
				yield return new ConnectionDisposition(
					(e1, e2, v) => e2.Type == ProgramElementType.MacrofilterInputs && e1.IsOutputPort || e2.Type == ProgramElementType.MacrofilterOutputs && e1.IsInputPort,
					HighlightType.Invalid, connectionDirectionWarning);
				// Dragging a filter input onto a later filter is rejected. Example: an input of
				// filter 3 dropped on filter 7 gives 7 > 3, so the drop is invalid.
				yield return new ConnectionDisposition(
					(e1, e2, v) =>
					{
						if (e2.Type == ProgramElementType.FilterInstance)
						{
							if (e1.Type == ProgramElementType.FilterInstanceInput || e1.Type == ProgramElementType.ExpressionInstanceInput)
							{
								return (e2.FilterInstance.FindInstanceIndex()) > e1.FilterInstanceInput.ParentFilter.FindInstanceIndex();
							}
						}
						return false;
					},
					HighlightType.Invalid, connectionDirectionWarning);
				// For a bunch, the check uses the earliest destination filter index. When no
				// destination is a filter input, DefaultIfEmpty substitutes the target's own
				// index, so the comparison is false and the rule does not apply.
				yield return new ConnectionDisposition(
					(e1, e2, v) => e2.Type == ProgramElementType.FilterInstance && e1.Type == ProgramElementType.ConnectionsRoot && e2.FilterInstance.FindInstanceIndex() > e1.Connections.Select(c => c.DestinationPort).OfType<FilterInstanceInput>().Select(fii => fii.ParentFilter.FindInstanceIndex()).DefaultIfEmpty(e2.FilterInstance.FindInstanceIndex()).Min(),
					HighlightType.Invalid, connectionDirectionWarning);
				// The ordering check for a line or arrow whose source is a filter output.
				yield return new ConnectionDisposition(
					(e1, e2, v) => e2.Type == ProgramElementType.FilterInstance && e1.IsAnyOf(ProgramElementType.ConnectionLine, ProgramElementType.ConnectionArrow) && (e1.ConnectionSourcePort is FilterInstanceOutput) &&
								e2.FilterInstance.FindInstanceIndex() < (e1.ConnectionSourcePort as FilterInstanceOutput).ParentFilter.FindInstanceIndex(),
					HighlightType.Invalid, connectionDirectionWarning);
				// The generic ordering check over every mapped pair of a filter output and a
				// filter input.
				yield return new ConnectionDisposition(
					(e1, e2, v) => MapPorts(e1, e2, v).Any(map => map.Item1 is FilterInstanceOutput output && map.Item2 is FilterInstanceInput input && input.ParentFilter.FindInstanceIndex() < output.ParentFilter.FindInstanceIndex()),
					HighlightType.Invalid, connectionDirectionWarning);
				// A global parameter from another module cannot feed a block whose module is
				// encrypted.
				yield return new ConnectionDisposition(
					(e1, e2, v) => e2.IsBlockKind && e1.Type == ProgramElementType.GlobalParameter &&
					e1.GlobalParameter.ParentModule != e2.ParentMacrofilter.ParentModule && e2.ParentMacrofilter.ParentModule.IsEncrypted,
					HighlightType.Invalid, Tr("Filters in encrypted modules cannot use Global Parameters from other modules"));
				// An HMI output can never be linked to an output port.
				yield return new ConnectionDisposition(
					(e1, e2, v) => e1.Type == ProgramElementType.HmiOutput && e2.IsOutputPort,
					HighlightType.Invalid, connectionPortsWarning);
				// For an HMI output onto a block port, the HMI element decides. On success the
				// info is empty, so Validate shows no tooltip.
				yield return new ConnectionDisposition(
					(e1, e2, v) => e1.Type == ProgramElementType.HmiOutput && e2.IsBlockPort,
					(e1, e2, v) =>
					{
						string error;
						return (e1.HmiOutput.CanConnectWith(e2.Port, out error) ? HighlightType.Valid : HighlightType.Invalid);
					},
					(e1, e2, v) =>
					{
						string error;
						return (e1.HmiOutput.CanConnectWith(e2.Port, out error) ? string.Empty : error);
					});
				// A private global parameter cannot cross module boundaries, either into filters
				// or into macrofilter outputs; the message depends on the target kind.
				yield return new ConnectionDisposition(
					(e1,e2,v) => e2.IsAnyOf(ProgramElementType.FilterInstance, ProgramElementType.MacrofilterOutputs) && e1.Type == ProgramElementType.GlobalParameter &&
						e1.GlobalParameter?.Access == GlobalParameterAccess.Private && e1.GlobalParameter?.ParentModule != e2.ParentMacrofilter.ParentModule,
					(e1,e2,v) => HighlightType.Invalid,
					(e1,e2,v) => e2.Type == ProgramElementType.FilterInstance ? Tr("Cannot connect private global parameter to filter in another module") : Tr("Cannot connect private global parameter to macrofilter outputs in another module"));
				// A start with inputs dropped on a filter body that is an expressions filter or
				// has outputs is offered as AddInput.
				yield return new ConnectionDisposition(
					(e1, e2, v) => e2.Type == ProgramElementType.FilterInstance && FindInputs(e1, v).Any() && (e2.FilterInstance.FilterType.FilterKind == FilterKind.ExpressionsFilter || e2.FilterInstance.Outputs.Any()),
					HighlightType.AddInput, Tr("Connect with") + "...");
				// A start that maps to any ports (but is not a Queue) dropped on a filter with
				// inputs, or on an expressions filter, is offered as AddOutput.
				yield return new ConnectionDisposition(
					(e1, e2, v) => e2.Type == ProgramElementType.FilterInstance && MapPorts(e1, e2, v).Any() && e1.Type != ProgramElementType.Queue && (e2.FilterInstance.FilterType.FilterKind == FilterKind.ExpressionsFilter || e2.FilterInstance.Inputs.Any()),
					HighlightType.AddOutput, Tr("Connect with") + "...");
				// An HMI output dropped on a filter with inputs, or on an expressions filter, is
				// offered as AddOutput.
				yield return new ConnectionDisposition(
					(e1, e2, v) => e2.Type == ProgramElementType.FilterInstance && e1.IsHmiOutput && (e2.FilterInstance.FilterType.FilterKind == FilterKind.ExpressionsFilter || e2.FilterInstance.Inputs.Any()),
					HighlightType.AddOutput, Tr("Connect with") + "...");
				// A Port element dropped on a parameter access block is reached only if no earlier
				// rule matched. A read block gives AddOutput and a write block gives AddInput; any
				// other repository type leaves None with null info.
				yield return new ConnectionDisposition(
					(e1, e2, v) => e1.Type == ProgramElementType.Port && e2.Type == ProgramElementType.FilterInstance && e2.FilterInstance.FilterType.FilterKind == FilterKind.ParameterAccessBlock,
					(e1, e2, v) => ExtractHighlight((ModelElementHost e1g, ModelElementHost e2g, MacrofilterVariant vg, out HighlightType off, out string oif) =>
					{
						off = HighlightType.None;
						oif = null;
						GlobalParameterAccessRepoItem g;
						if ((g = e2g.FilterInstance.FilterType as GlobalParameterAccessRepoItem) != null)
						{
							if (g.IsReadBlock)
							{
								off = HighlightType.AddOutput;
								oif = Tr("Add Global Parameter Output");
							}
							else if (g.IsWriteBlock)
							{
								off = HighlightType.AddInput;
								oif = Tr("Add Global Parameter Input");
							}
						}
					}, e1, e2, v),
					(e1, e2, v) => ExtractInfo((ModelElementHost e1g, ModelElementHost e2g, MacrofilterVariant vg, out HighlightType off, out string oif) =>
					{
						off = HighlightType.None;
						oif = null;
						GlobalParameterAccessRepoItem g;
						if ((g = e2g.FilterInstance.FilterType as GlobalParameterAccessRepoItem) != null)
						{
							if (g.IsReadBlock)
							{
								off = HighlightType.AddOutput;
								oif = Tr("Add Global Parameter Output");
							}
							else if (g.IsWriteBlock)
							{
								off = HighlightType.AddInput;
								oif = Tr("Add Global Parameter Input");
							}
						}
					}, e1, e2, v));
				// Any other start dropped on a parameter access block is decided by a table over
				// block type and start side. An input-side start gives AddOutput on a read block
				// and Invalid otherwise. An output-side start (a mapped output, a global parameter
				// or an HMI output) is rejected by a read block unless it is a global parameter.
				// An HMI output with no mapped ports is handled by the last branch. Example: an
				// input port onto a write block gives Invalid with the "Cannot add output" text.
				yield return new ConnectionDisposition(
					delegate(ModelElementHost e1, ModelElementHost e2, MacrofilterVariant v)
					{
						if (e2.Type == ProgramElementType.FilterInstance)
						{
							if (e2.FilterInstance.FilterType.FilterKind == FilterKind.ParameterAccessBlock)
							{
								return true;
							}
						}
						return false;
					}, (e1, e2, v) => ExtractHighlight((ModelElementHost e1g, ModelElementHost e2g, MacrofilterVariant vg, out HighlightType off, out string oif) =>
					{
						off = HighlightType.None;
						oif = null;
						GlobalParameterAccessRepoItem g;
						if ((g = e2g.FilterInstance.FilterType as GlobalParameterAccessRepoItem) != null)
						{
							if (FindInputs(e1g, vg).FirstOrDefault() != null)
							{
								if (g.IsReadBlock)
								{
									off = HighlightType.AddOutput;
									oif = Tr("Add Global Parameter Output");
								}
								else
								{
									off = HighlightType.Invalid;
									oif = Tr("Cannot add output to WriteParameter filter");
								}
							}
							else if (MapPorts(e1g, e2g, vg).Where(map => map.Item1 != null || e1g.Type == ProgramElementType.GlobalParameter || e1g.Type == ProgramElementType.HmiOutput).Any())
							{
								if (g.IsReadBlock)
								{
									if (e1g.Type != ProgramElementType.GlobalParameter)
									{
										off = HighlightType.Invalid;
										oif = Tr("Cannot add input to ReadParameter filter");
									}
									else
									{
										off = HighlightType.AddOutput;
										oif = Tr("Add Global Parameter Output");
									}
								}
								else if (g.IsWriteBlock)
								{
									off = HighlightType.AddOutput;
									oif = Tr("Add Global Parameter Input");
								}
							}
							else if (e1g.Type == ProgramElementType.HmiOutput)
							{

								if (g.IsReadBlock)
								{
									off = HighlightType.Invalid;
									oif = Tr("Cannot add input to ReadParameter filter");
								}
								else if (g.IsWriteBlock)
								{
									off = HighlightType.AddOutput;
									oif = Tr("Add Global Parameter Input");
								}
							}
						}
					}, e1, e2, v),
					(e1, e2, v) => ExtractInfo((ModelElementHost e1g, ModelElementHost e2g, MacrofilterVariant vg, out HighlightType off, out string oif) =>
					{
						off = HighlightType.None;
						oif = null;
						GlobalParameterAccessRepoItem g;
						if ((g = e2g.FilterInstance.FilterType as GlobalParameterAccessRepoItem) != null)
						{
							if (FindInputs(e1g, vg).FirstOrDefault() != null)
							{
								if (g.IsReadBlock)
								{
									off = HighlightType.AddOutput;
									oif = Tr("Add Global Parameter Output");
								}
								else
								{
									off = HighlightType.Invalid;
									oif = Tr("Cannot add output to WriteParameter filter");
								}
							}
							else if (MapPorts(e1g, e2g, vg).Where(map => map.Item1 != null || e1g.Type == ProgramElementType.GlobalParameter || e1g.Type == ProgramElementType.HmiOutput).Any())
							{
								if (g.IsReadBlock)
								{
									if (e1g.Type != ProgramElementType.GlobalParameter)
									{
										off = HighlightType.Invalid;
										oif = Tr("Cannot add input to ReadParameter filter");
									}
									else
									{
										off = HighlightType.AddOutput;
										oif = Tr("Add Global Parameter Output");
									}
								}
								else if (g.IsWriteBlock)
								{
									off = HighlightType.AddOutput;
									oif = Tr("Add Global Parameter Input");
								}
							}
							else if (e1g.Type == ProgramElementType.HmiOutput)
							{
								if (g.IsReadBlock)
								{
									off = HighlightType.Invalid;
									oif = Tr("Cannot add input to ReadParameter filter");
								}
								else if (g.IsWriteBlock)
								{
									off = HighlightType.AddOutput;
									oif = Tr("Add Global Parameter Input");
								}
							}
						}
					}, e1, e2, v));
				// A Port element dropped on an expressions filter always offers creating a port.
				yield return new ConnectionDisposition(
					(e1, e2, v) => e1.Type == ProgramElementType.Port && e2.Type == ProgramElementType.FilterInstance && e2.FilterInstance.FilterType.FilterKind == FilterKind.ExpressionsFilter,
					HighlightType.AddOutput, Tr("Create Input/Output"));
				// For an expressions filter: a start with inputs gives AddInput with "Create
				// Output"; a non-Queue start that provides an output, global parameter or HMI
				// output gives AddOutput with "Create Input". Otherwise the result stays None with
				// null info, which Validate treats as valid but leaves unhighlighted.
				yield return new ConnectionDisposition(
					(e1, e2, v) => e2.Type == ProgramElementType.FilterInstance && e2.FilterInstance.FilterType.FilterKind == FilterKind.ExpressionsFilter,
					(e1, e2, v) => ExtractHighlight((ModelElementHost e1g, ModelElementHost e2g, MacrofilterVariant vg, out HighlightType off, out string oif) =>
					{
						off = HighlightType.None;
						oif = null;
						if (FindInputs(e1g, vg).FirstOrDefault() != null)
						{
							off = HighlightType.AddInput;
							oif = Tr("Create Output");
						}
						else if ((e1g.Type == ProgramElementType.GlobalParameter || e1g.Type == ProgramElementType.HmiOutput || FindOutput(e1g, null) != null) && e1g.Type != ProgramElementType.Queue)
						{
							off = HighlightType.AddOutput;
							oif = Tr("Create Input");
						}
					}, e1, e2, v),
					(e1, e2, v) => ExtractInfo((ModelElementHost e1g, ModelElementHost e2g, MacrofilterVariant vg, out HighlightType off, out string oif) =>
					{
						off = HighlightType.None;
						oif = null;
						if (FindInputs(e1g, vg).FirstOrDefault() != null)
						{
							off = HighlightType.AddInput;
							oif = Tr("Create Output");
						}
						else if ((e1g.Type == ProgramElementType.GlobalParameter || e1g.Type == ProgramElementType.HmiOutput || FindOutput(e1g, null) != null) && e1g.Type != ProgramElementType.Queue)
						{
							off = HighlightType.AddOutput;
							oif = Tr("Create Input");
						}
					}, e1, e2, v));
				yield return new ConnectionDisposition(
					(e1, e2, v) => e1.Type == ProgramElementType.Port && e2.Type == ProgramElementType.FilterInstance && e2.FilterInstance.FilterType.FilterKind == FilterKind.MacroFilter,
					HighlightType.AddOutput, Tr("Create Macrofilter Input/Output"));
				// A macrofilter instance follows the expressions-filter logic, but each offer is
				// gated by Macrofilter.CanAddPorts, and a refusal turns into Invalid with the
				// reason it returns shown as the tooltip.
				yield return new ConnectionDisposition(
					(e1, e2, v) => e2.Type == ProgramElementType.FilterInstance && e2.FilterInstance.FilterType.FilterKind == FilterKind.MacroFilter,
					(e1, e2, v) => ExtractHighlight((ModelElementHost e1g, ModelElementHost e2g, MacrofilterVariant vg, out HighlightType off, out string oif) =>
					{
						off = HighlightType.None;
						oif = null;
						Macrofilter m = e2g.FilterInstance.FilterType as Macrofilter;
						if (FindInputs(e1g, vg).FirstOrDefault() != null)
						{
							string noneCanBeCreatedReason;
							if (m.CanAddPorts(out noneCanBeCreatedReason))
							{
								off = HighlightType.AddInput;
								oif = Tr("Create Macrofilter Output");
							}
							else
							{
								off = HighlightType.Invalid;
								oif = noneCanBeCreatedReason;
							}
						}
						else if (FindOutput(e1g, null) != null && e1g.Type != ProgramElementType.Queue)
						{
							string noneCanBeCreatedReason;
							if (m.CanAddPorts(out noneCanBeCreatedReason))
							{
								off = HighlightType.AddOutput;
								oif = Tr("Create Macrofilter Input");
							}
							else
							{
								off = HighlightType.Invalid;
								oif = noneCanBeCreatedReason;
							}
						}
					}, e1, e2, v),
					(e1, e2, v) => ExtractInfo((ModelElementHost e1g, ModelElementHost e2g, MacrofilterVariant vg, out HighlightType off, out string oif) =>
					{
						off = HighlightType.None;
						oif = null;
						Macrofilter m = e2g.FilterInstance.FilterType as Macrofilter;
						if (FindInputs(e1g, vg).FirstOrDefault() != null)
						{
							string noneCanBeCreatedReason;
							if (m.CanAddPorts(out noneCanBeCreatedReason))
							{
								off = HighlightType.AddInput;
								oif = Tr("Create Macrofilter Output");
							}
							else
							{
								off = HighlightType.Invalid;
								oif = noneCanBeCreatedReason;
							}
						}
						else if (FindOutput(e1g, null) != null && e1g.Type != ProgramElementType.Queue)
						{
							string noneCanBeCreatedReason;
							if (m.CanAddPorts(out noneCanBeCreatedReason))
							{
								off = HighlightType.AddOutput;
								oif = Tr("Create Macrofilter Input");
							}
							else
							{
								off = HighlightType.Invalid;
								oif = noneCanBeCreatedReason;
							}
						}
					}, e1, e2, v));
				// Adding a port through the macrofilter inputs block needs a start with inputs
				// (HMI inputs excluded) and a macrofilter of Normal use type; special use types
				// are shown as Invalid.
				yield return new ConnectionDisposition(
					(e1, e2, v) => e2.Type == ProgramElementType.MacrofilterInputs && e1.Type != ProgramElementType.HmiInput && FindInputs(e1, v).Any(),
					(e1, e2, v) => e2.ParentMacrofilter.UseType == MacroUseType.Normal ? HighlightType.AddOutput : HighlightType.Invalid,
					(e1, e2, v) => e2.ParentMacrofilter.UseType == MacroUseType.Normal ? Tr("Add Macrofilter Input") : Tr("Cannot add input to special use macrofilter"));
				// The same rule for the outputs block, which needs a start providing an output
				// (HMI outputs and Queues excluded).
				yield return new ConnectionDisposition(
					(e1, e2, v) => e2.Type == ProgramElementType.MacrofilterOutputs && e1.Type != ProgramElementType.HmiOutput && e1.Type != ProgramElementType.Queue && FindOutput(e1, null) != null,
					(e1, e2, v) => e2.ParentMacrofilter.UseType == MacroUseType.Normal ? HighlightType.AddInput : HighlightType.Invalid,
					(e1, e2, v) => e2.ParentMacrofilter.UseType == MacroUseType.Normal ? Tr("Add Macrofilter Output") : Tr("Cannot add output to special use macrofilter"));
				// Acquisition registers accept starts with inputs; processing registers, in the
				// next rule, accept starts with outputs. Both require a Normal macrofilter.
				yield return new ConnectionDisposition(
					(e1, e2, v) => e2.Type == ProgramElementType.AcquisitionRegister && e1.Type != ProgramElementType.HmiInput && FindInputs(e1, v).Any(),
					(e1, e2, v) => e2.ParentMacrofilter.UseType == MacroUseType.Normal ? HighlightType.AddOutput : HighlightType.Invalid,
					(e1, e2, v) => e2.ParentMacrofilter.UseType == MacroUseType.Normal ? Tr("Add Macrofilter Register") : Tr("Cannot add input to special use macrofilter"));
				yield return new ConnectionDisposition(
					(e1, e2, v) => e2.Type == ProgramElementType.ProcessingRegister && e1.Type != ProgramElementType.HmiInput && FindOutput(e1, null) != null,
					(e1, e2, v) => e2.ParentMacrofilter.UseType == MacroUseType.Normal ? HighlightType.AddOutput : HighlightType.Invalid,
					(e1, e2, v) => e2.ParentMacrofilter.UseType == MacroUseType.Normal ? Tr("Add Macrofilter Register") : Tr("Cannot add input to special use macrofilter"));
				// A pair whose input is already fed by exactly that output is shown as Valid with
				// no tooltip; Validate then sets isAlreadyConnected.
				yield return new ConnectionDisposition(
					(e1, e2, v) => MapPorts(e1, e2, v)
						.Any(map => map.Item2 != null && map.Item2.IsConnected && map.Item2.Connection.SourcePort == map.Item1),
					HighlightType.Valid);
				// Fallback for drops on a port when every mapped pair is complete. Each pair is
				// checked through its program's CanConnectPorts. All stops at the first failure,
				// so the error text comes from the failing pair, or is empty when all pass. Note
				// that All is also true when MapPorts yields nothing.
				yield return new ConnectionDisposition(
					(e1, e2, v) => e2.IsPort && MapPorts(e1, e2, v).All(m => m.Item1 != null && m.Item2 != null),
					(e1, e2, v) => ExtractHighlight((ModelElementHost e1g, ModelElementHost e2g, MacrofilterVariant vg, out HighlightType off, out string oif) =>
					{
						string error = string.Empty;
						if (MapPorts(e1g, e2g, vg).All(map => map.Item2.ParentProgram.CanConnectPorts(map.Item1, map.Item2, out error)))
						{
							off = HighlightType.Valid;
						}
						else
						{
							off = HighlightType.Invalid;
						}

						oif = error;
					}, e1, e2, v),
					(e1, e2, v) => ExtractInfo((ModelElementHost e1g, ModelElementHost e2g, MacrofilterVariant vg, out HighlightType off, out string oif) =>
					{
						string error = string.Empty;
						if (MapPorts(e1g, e2g, vg).All(map => map.Item2.ParentProgram.CanConnectPorts(map.Item1, map.Item2, out error)))
						{
							off = HighlightType.Valid;
						}
						else
						{
							off = HighlightType.Invalid;
						}

						oif = error;
					}, e1, e2, v));
			}

			/// <summary>
			/// Computes highlight and info together so the two values of one rule come from a
			/// single decision body.
			/// </summary>
			private delegate void InfoExtractor(ModelElementHost start, ModelElementHost end, MacrofilterVariant variant, out HighlightType highlight, out string info);

			#endregion
		}

		/// <summary>
		/// The gesture's origin. It is fixed by the constructor and only replaced by Empty after a
		/// Delete key.
		/// </summary>
		private ModelElementHost startElement;
		/// <summary>
		/// The current candidate target; it changes only through the EndElement setter so that
		/// validation stays in step.
		/// </summary>
		private ModelElementHost endElement;
		private readonly IConnectionRenderer connectionRenderer;
		private Point currentLocation;
		/// <summary>
		/// The following four fields hold the result of the last Validate, read by the renderer
		/// through IConnectionMaker, by Finish, and by the tooltip.
		/// </summary>
		private bool isValid;
		private bool isAlreadyConnected;
		/// <summary>
		/// True while the pointer is inside the canvas control. It is false during an OLE drag
		/// outside, which stops PaintForeground and is reported as IDragDropHandler.IsDropping.
		/// </summary>
		private bool isMouseOverControl;
		/// <summary>
		/// Latch that makes Finish run its body at most once.
		/// </summary>
		private bool isFinished;
		private HighlightType currentHighlight;
		private string currentInfo;
		/// <summary>
		/// Set once DragDropInitiator mode has started its drag, so the drag starts only once.
		/// </summary>
		private bool isDragging;
		/// <summary>
		/// Input ports of the gesture. They are cached from the start element by the constructor
		/// and recomputed by Validate from the start, or else from the end; null means none.
		/// </summary>
		private List<InputPort> inputs;

		/// <summary>
		/// Both interface events use empty accessors, so subscribers are never stored or called.
		/// </summary>
		event EventHandler<CursorChangeRequestEventArgs> IViewInputInterpreter.CursorChangeRequested
		{
			add { }
			remove { }
		}

		event InvalidateEventHandler IViewInputInterpreter.Changed
		{
			add { }
			remove { }
		}

		public IViewController ViewController
		{
			get;
		}

		private IProgramHighlightService HighlightService
		{
			get;
		}

		private IProgramSelectionService SelectionService
		{
			get;
		}

		public ModelElementHost StartElement
		{
			get { return startElement; }
		}

		/// <summary>
		/// Repaints only when the location actually changes; nothing is revalidated here.
		/// </summary>
		public Point ProbeLocation
		{
			get
			{
				return this.currentLocation;
			}
			set
			{
				if (this.currentLocation != value)
				{
					this.currentLocation = value;
					OnCurrentLocationChanged();
				}
			}
		}

		public ModelElementHost EndElement
		{
			get { return this.endElement; }
			// Re-highlighting and validation run only on a real change, so hovering over the same
			// element does not repeat the rule search.
			set
			{
				if (this.endElement != value)
				{
					this.endElement = value;
					OnEndElementChanged();
				}
			}
		}

		/// <summary>
		/// Enumerates the cached inputs, or nothing when the cache is null.
		/// </summary>
		public IEnumerable<InputPort> Inputs
		{
			get
			{
				if (inputs != null)
				{
					foreach (InputPort input in inputs)
					{
						yield return input;
					}
				}
			}
		}

		/// <summary>
		/// The distinct non-null outputs that MapPorts finds for the current start and end pair.
		/// </summary>
		public IEnumerable<OutputPort> Outputs
		{
			get
			{
				return ConnectionDisposition.MapPorts(StartElement, EndElement, View.MacrofilterVariant).Select(map => map.Item1).Where(output => output != null).Distinct();
			}
		}

		/// <summary>
		/// Finds the output to pair with a given input. If the input can be wrapped as an element
		/// of the current macrofilter instance, the output side is whichever end is not an input
		/// port; otherwise start and end are assigned by which one is an input port. The output
		/// side is passed first to MapPorts.
		/// </summary>
		public OutputPort GetOutput(InputPort input)
		{
			ModelElementHost input2, output2;
			if (ModelElementHost.TryCreateFromInput(input, View.MacrofilterInstance, out input2))
			{
				output2 = StartElement.IsInputPort ? EndElement : StartElement;
			}
			else if (this.StartElement.IsInputPort)
			{
				input2 = this.StartElement;
				output2 = this.EndElement;
			}
			else
			{
				input2 = this.EndElement;
				output2 = this.StartElement;
			}

			// Before a target exists, EndElement is empty and there is nothing to pair with.
			if (input2.IsEmpty || output2.IsEmpty)
			{
				return null;
			}
			List<OutputPort> outputs = ConnectionDisposition.MapPorts(output2, input2, this.View.MacrofilterVariant).Select(m => m.Item1).Where(output => output != null).ToList();

			if (!outputs.Any())
			{
				return null;
			}
			// With several candidates, outside the Acquire section the dropped-nullability form is
			// preferred; inside Acquire the first candidate is taken.
			if (outputs.Count == 1)
			{
				return outputs.First();
			}

			var section = input.ParentMacroSection;
			if (section?.SectionType != MacrofilterVariantSectionType.Acquire)
			{
				return outputs.FirstOrDefault(output => output is DroppedNullabilityInputPort) ?? outputs.FirstOrDefault();
			}
			return outputs.FirstOrDefault();
		}

		private IProgramView View
		{
			get { return ViewController.View; }
		}

		private IProgramCanvas ProgramCanvas
		{
			get { return ViewController.ProgramCanvas; }
		}

		/// <summary>
		/// Name of the port behind the start element, or empty when the start has no port.
		/// </summary>
		string IConnectionMaker.StartElementName
		{
			get
			{
				Port port = this.FindPort(StartElement);
				if (port != null)
				{
					return port.Name;
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Data type shown for the line. A variant start port takes its type from the variant that
		/// matches the end's section. The macrofilter output and variant end targets listed below
		/// use the port's declared type. A filter output with a generic type on a non-generic
		/// filter is concretized with the filter's type parameter. Otherwise the port type is used,
		/// and UnknownType when there is no port.
		/// </summary>
		PinDataType IConnectionMaker.StartElementType
		{
			get
			{
				Port port = FindPort(StartElement);
				if (port != null)
				{
					VariantStartPort vstart;
					if ((vstart = port as VariantStartPort) != null)
					{
						return Connection.FindOutputVariant(vstart, EndElement.ParentMacrofilterSection, View.MacrofilterVariant).DataType;
					}
					switch (EndElement.Type)
					{
						case ProgramElementType.MacrofilterOutputs:
						case ProgramElementType.MacrofilterVariantOutput:
						case ProgramElementType.MacrofilterVariantEndPortProperty:
						case ProgramElementType.RegisterVariantEndPort:
							return port.DataType;
					}
					FilterInstanceOutput instancedPort;
					if ((instancedPort = port as FilterInstanceOutput) != null)
					{
						if (instancedPort.OutputType.Type.IsGeneric && !instancedPort.ParentFilter.TypeParam.IsGeneric)
						{
							return instancedPort.OutputType.Type.Concretize(instancedPort.ParentFilter.TypeParam);
						}
						return instancedPort.OutputType.Type;
					}
					return port.DataType;
				}
				return PinDataType.UnknownType;
			}
		}

		/// <summary>
		/// Uses the local FindOutput, which does no nullability remapping; HMI outputs also count
		/// as output roots.
		/// </summary>
		bool ConnectionLines.IConnectionMaker.IsRootAnOutput
		{
			get
			{
				return FindOutput(StartElement) != null || StartElement.Type == ProgramElementType.HmiOutput;
			}
		}

		/// <summary>
		/// The line counts as diagnostic when any mapped output is diagnostic or belongs to a
		/// filter marked as diagnostic.
		/// </summary>
		bool IConnectionMaker.IsRootDiagnostic
		{
			get
			{
				return this.Outputs.Any(output => output.IsDiagnostic || output is IFilterInstancePort ifip && ifip.ParentFilter.IsMarkedAsDiagnostic);
			}
		}

		bool ConnectionLines.IConnectionMaker.IsValid
		{
			get
			{
				return isValid;
			}
		}

		/// <summary>
		/// True when the gesture re-routes an existing line or bunch instead of starting a new one.
		/// </summary>
		public bool Reconnecting
		{
			get
			{
				return StartElement.Type == ProgramElementType.ConnectionLine || StartElement.Type == ProgramElementType.ConnectionsRoot;
			}
		}

		public CreatorMode Mode
		{
			get;
		}

		bool ConnectionLines.IConnectionMaker.IsAlreadyConnected
		{
			get
			{
				return this.isAlreadyConnected;
			}
		}

		/// <summary>
		/// HMI starts keep the default cursor, existing lines show a closed hand, and anything else
		/// shows an open hand.
		/// </summary>
		public Cursor DefaultCursor
		{
			get
			{
				if ((startElement.Type == ProgramElementType.HmiInput) ||
					(startElement.Type == ProgramElementType.HmiOutput))
				{
					return Cursors.Default;
				}
				else if (startElement.Type == ProgramElementType.ConnectionLine ||
						 startElement.Type == ProgramElementType.ConnectionsRoot)
				{
					return TallaRo.Studio.Cursors.ClosedHand;
				}
				else
				{
					return TallaRo.Studio.Cursors.OpenedHand;
				}
			}
		}

		/// <summary>
		/// Throws ArgumentNullException for a missing view controller, highlight service or
		/// selection service; the renderer may be null. In Connection mode with a renderer:
		/// existing lines enter reconnection, an arrow marks its line as Prolonging, inputs are
		/// cached, and the mouse is captured so moves outside the control keep arriving.
		/// </summary>
		public ConnectionCreator(ModelElementHost startElement, IConnectionRenderer connectionRenderer, IProgramHighlightService highlightService, IProgramSelectionService selectionService, IViewController viewController, CreatorMode mode)
		{
			ViewController = viewController ?? throw new ArgumentNullException("viewController");
			HighlightService = highlightService ?? throw new ArgumentNullException("highlightService");
			SelectionService = selectionService ?? throw new ArgumentNullException("selectionService");

			this.startElement = startElement;
			this.connectionRenderer = connectionRenderer;
			this.Mode = mode;
			this.isMouseOverControl = true;

			if (mode == CreatorMode.Connection && connectionRenderer != null)
			{
				if (startElement.Type == ProgramElementType.ConnectionLine ||
					startElement.Type == ProgramElementType.ConnectionsRoot)
				{
					connectionRenderer.BeginReconnection(this);
				}
				else if (startElement.Type == ProgramElementType.ConnectionArrow)
				{
					ConnectionLine line = View.GetViewElement(startElement) as ConnectionLine;
					if (line != null)
					{
						line.State = ConnectionState.Prolonging;
					}
				}
				this.inputs = FindInputs(startElement)?.ToList();
				ProgramCanvas.GetControl().Capture = true;
			}
			// Subscribed in every mode; Dispose removes this handler.
			this.ProgramCanvas.FrameChanged += new EventHandler(this.ProgramCanvas_FrameChanged);
			this.ResetHighlight();
		}
		
		/// <summary>
		/// Scrolling or zooming changes the set of visible connectors, so the compatible-port
		/// highlight is recomputed and the view repainted.
		/// </summary>
		private void ProgramCanvas_FrameChanged(object sender, EventArgs e)
		{
			this.ResetHighlight();
			View.Invalidate();
		}
		
		/// <summary>
		/// Within one highlight transaction, clears all highlights, marks the start port as Source
		/// and, when the editor option is on, also marks every visible connector the start could
		/// connect to. Output roots scan input connectors and other roots scan output connectors,
		/// limited to the current canvas frame.
		/// </summary>
		private void ResetHighlight()
		{
			using (new ServiceTransaction(HighlightService))
			{
				HighlightService.Clear();
				HighlightService.Highlight(FindPort(StartElement), View.MacrofilterInstance, HighlightType.Source);
				if (AVSSettings.Instance.Options.ProgramEditorSettings.HighlightCompatiblePorts)
				{
					ConnectionLines.IConnectionMaker maker = this;
					IEnumerable<Port> ports;
					if (maker.IsRootAnOutput)
					{
						ports = View.VisitElements<BlockInputConnector>(View.Canvas.Frame).Where(connector => maker.CanConnectWith(connector.Port)).Select(connector => connector.Port);
					}
					else
					{
						ports = View.VisitElements<BlockOutputConnector>(View.Canvas.Frame).Where(connector => maker.CanConnectWith(connector.Port)).Select(connector => connector.Port);
					}
					this.HighlightService.Highlight(ports, this.View.MacrofilterInstance, HighlightType.Source);
				}
			}
		}

		/// <summary>
		/// Instance version of the input search. It skips internal filter inputs, uses the view's
		/// current variant, and returns null instead of an empty list when no input exists; an
		/// internal input falls through to the bunch check and then gives null.
		/// </summary>
		private List<InputPort> FindInputs(ModelElementHost element)
		{
			if (element.IsInputPort)
			{
				if (!(element.Type == ProgramElementType.FilterInstanceInput && element.FilterInstanceInput.IsInternal))
				{
					return new List<InputPort> { element.Port as InputPort };
				}
			}
			if (element.Type == ProgramElementType.ConnectionsRoot)
			{
				return element.Connections.Where(c => c.DestinationPort != null).Where(c => c.DestinationPort.ParentMacroVariant == null || c.DestinationPort.ParentMacroVariant == View.MacrofilterVariant).Select(c => c.DestinationPort).ToList();
			}
			return null;
		}

		/// <summary>
		/// Output of a port or connection element without the fork nullability remapping done by
		/// ConnectionDisposition.FindOutput.
		/// </summary>
		private OutputPort FindOutput(ModelElementHost element)
		{
			if (element.IsOutputPort)
			{
				return element.Port as OutputPort;
			}
			switch (element.Type)
			{
				case ProgramElementType.ConnectionLine:
				case ProgramElementType.ConnectionArrow:
				case ProgramElementType.ConnectionLabel:
					return element.Connection.SourcePort;
				default:
					return null;
			}
		}

		/// <summary>
		/// The port the gesture is anchored on: the port itself, a connection's source, or, for a
		/// bunch, the destination of its first connection; other elements give null.
		/// </summary>
		private Port FindPort(ModelElementHost element)
		{
			if (element.IsPort)
			{
				return element.Port;
			}
			switch (element.Type)
			{
				case ProgramElementType.ConnectionLine:
				case ProgramElementType.ConnectionArrow:
				case ProgramElementType.ConnectionLabel:
					return element.Connection.SourcePort;
				case ProgramElementType.ConnectionsRoot:
					return element.Connections.First().DestinationPort;
				default:
					return null;
			}
		}

		/// <summary>
		/// Recomputes validity, highlight and info for dropping e1 on e2. It first resets
		/// everything, then returns early for cases that must stay neutral: no target, the same
		/// element, a comment block, ports of one filter, a drop back onto the element's own
		/// filter, variant ports onto their own blocks, and unknown filters. Every early return
		/// leaves isValid false and the highlight None.
		/// </summary>
		private void Validate(ModelElementHost e1, ModelElementHost e2)
		{
			this.isValid = false;
			this.isAlreadyConnected = false;
			this.currentHighlight = HighlightType.None;
			this.currentInfo = null;
			try
			{
				if (e2.IsEmpty)
				{
					return;
				}
				if (e1 == e2)
				{
					return;
				}
				// Refreshed before the early returns, so Inputs follows the target. Example:
				// dragging an output onto an input port leaves the start with no inputs, so the
				// end's input is cached and ConnectWith links to it.
				inputs = FindInputs(e1)?.ToList() ?? FindInputs(e2)?.ToList();
				if (e2.Type == ProgramElementType.CommentBlock)
				{
					return;
				}
				if (e1.IsBlockPort && e2.IsBlockPort && e1.Port is IFilterInstancePort && e2.Port is IFilterInstancePort &&
					e1.FilterInstancePort.ParentFilter == e2.FilterInstancePort.ParentFilter)
				{
					return;
				}
				if (e1.IsBlockPort || e1.Type == ProgramElementType.DataConnectionSource)
				{
					if (e1.Port is IFilterInstancePort && e2.Type == ProgramElementType.FilterInstance && (e1.Port as IFilterInstancePort).ParentFilter == e2.FilterInstance)
					{
						return;
					}
				}
				if (e1.Type == ProgramElementType.ConnectionLabel)
				{
					IFilterInstancePort filterPort = e1.Connection.SourcePort as IFilterInstancePort;
					if (filterPort != null)
					{
						if (e2.Type == ProgramElementType.FilterInstance && filterPort.ParentFilter == e2.FilterInstance)
						{
							return;
						}
					}
				}
				if (e1.Type == ProgramElementType.MacrofilterVariantInput && e2.IsAnyOf(ProgramElementType.MacrofilterInputs, ProgramElementType.MacrofilterVariantInput))
				{
					return;
				}
				if (e1.Type == ProgramElementType.MacrofilterVariantOutput && e2.IsAnyOf(ProgramElementType.MacrofilterOutputs, ProgramElementType.MacrofilterVariantOutput))
				{
					return;
				}
				if (e1.Type == ProgramElementType.RegisterVariantStartPort && e2.IsAnyOf(ProgramElementType.AcquisitionRegister, ProgramElementType.RegisterVariantStartPort))
				{
					return;
				}
				if (e1.Type == ProgramElementType.RegisterVariantEndPort && e2.IsAnyOf(ProgramElementType.ProcessingRegister, ProgramElementType.RegisterVariantEndPort))
				{
					return;
				}
				if (e2.Type == ProgramElementType.FilterInstance && e2.FilterInstance.FilterType.FilterKind == FilterKind.UnknownFilter)
				{
					return;
				}
				if (e1.Type == ProgramElementType.ConnectionLine && e2.Type == ProgramElementType.FilterInstance &&
					e1.Connection.SourcePort is IFilterInstancePort && (e1.Connection.SourcePort as IFilterInstancePort).ParentFilter == e2.FilterInstance)
				{
					return;
				}
				if (e1.Type == ProgramElementType.ConnectionsRoot && e2.Type == ProgramElementType.FilterInstance &&
					e1.Connections.Any(c => c.DestinationPort is IFilterInstancePort && (c.DestinationPort as IFilterInstancePort).ParentFilter == e2.FilterInstance))
				{
					return;
				}
				// FirstOrDefault on this struct yields the empty default when no rule matches,
				// which leaves isValid false and shows nothing.
				ConnectionDisposition disposition = ConnectionDisposition.KnownDispositions.FirstOrDefault(d => d.CanApply(e1, e2, this.View.MacrofilterVariant));
				if (!disposition.IsEmpty)
				{
					currentHighlight = disposition.GetHighlight(e1, e2, this.View.MacrofilterVariant);
					currentInfo = disposition.GetInfo(e1, e2, this.View.MacrofilterVariant);
					// Only Invalid blocks the connection; a None result from an add-port rule
					// still counts as valid.
					isValid = (currentHighlight != HighlightType.Invalid);
					if (currentHighlight != HighlightType.None)
					{
						HighlightService.Highlight(e2, currentHighlight);
					}
					// The already-connected flag is set only for Valid results, where the renderer
					// can draw the existing link differently.
					if (currentHighlight == HighlightType.Valid)
					{
						if (ConnectionDisposition.MapPorts(e1, e2, this.View.MacrofilterVariant).Any(map => map.Item1 != null && map.Item2 != null &&
								 map.Item2.IsConnected && map.Item2.Connection.SourcePort == map.Item1))
						{
							isAlreadyConnected = true;
						}
					}
				}
			}
			finally
			{
				// Runs on every path, including early returns: a non-empty info shows a tooltip
				// below the target's view element, and everything else clears any tooltip.
				if (!string.IsNullOrEmpty(currentInfo))
				{
					IProgramViewElement toolTipElement;
					if ((toolTipElement = View.GetViewElement(e2)) != null)
					{
						View.Canvas.SetToolTipElement(this, new Point(toolTipElement.Location.X, toolTipElement.Location.Y + toolTipElement.Size.Height), true);
					}
					else View.Canvas.ClearToolTip();
				}
				else View.Canvas.ClearToolTip();
			}
		}

		/// <summary>
		/// Moving the probe only repaints the frame; validation happens when the element under the
		/// pointer changes.
		/// </summary>
		private void OnCurrentLocationChanged()
		{
			View.Invalidate(this.ProgramCanvas.Frame);
		}

		/// <summary>
		/// Highlight reset must come before Validate, because Validate adds the target highlight on
		/// top.
		/// </summary>
		private void OnEndElementChanged()
		{
			this.ResetHighlight();
			this.Validate(startElement, endElement);
			View.Invalidate(this.ProgramCanvas.Frame);
		}

		/// <summary>
		/// Starts an OLE drag-drop carrying the start port. The origin connector is the start's
		/// view element, a line's source connector, or the destination connector of a bunch's first
		/// line. Only a valid port starts a drag. The data also carries the instanced port when the
		/// view has a non-ghost source and the port belongs to a macro. DoDragDrop blocks until the
		/// drag ends, and it runs inside a selection transaction.
		/// </summary>
		private void DoPortDragDrop()
		{
			this.HighlightService.Clear();
			IProgramViewElement startElementView = View.GetViewElement(StartElement);
			IConnectableOrigin connectorFromView = startElementView as IConnectableOrigin;
			if (connectorFromView == null && startElementView is ConnectionLine)
			{
				connectorFromView = (startElementView as ConnectionLine).SourcePortConnector as IConnectableOrigin;
			}
			else if (connectorFromView == null && startElementView is ConnectionLinesBunch)
			{
				connectorFromView = (startElementView as ConnectionLinesBunch).ConnectionLines.First().DestinationPortConnector as IConnectableOrigin;
			}
			if (connectorFromView != null && connectorFromView.Port != null && connectorFromView.Port.IsValid)
			{
				HighlightService.Highlight(connectorFromView.Port, View.MacrofilterInstance, HighlightType.Source);
				// Clearing this flag stops the rubber line from painting while the system drag is
				// in progress.
				isMouseOverControl = false;
				DataObject obj = new DataObject();
				obj.SetData(typeof(Port), connectorFromView.Port);

				if (!View.ViewSource.IsEmpty)
				{
					if (!View.ViewSource.IsGhost && connectorFromView.Port.ParentMacro != null)
					{
						obj.SetData(typeof(InstancedPort),
							View.MacrofilterInstance.GetInstancePort(connectorFromView.Port));
					}
				}
				View.Invalidate(this.ProgramCanvas.Frame);
				using (this.SelectionService.BeginTransaction(this.ViewController.ProgramCanvas.GetControl()))
				{
					this.ProgramCanvas.GetControl().DoDragDrop(obj, DragDropEffects.Link);
				}
			}
		}
		
		/// <summary>
		/// Tests a control-relative point against the control's size only. Example: for an 800 by
		/// 600 control, x = 800 is already outside.
		/// </summary>
		private bool DoesControlContainLocation(Point location)
		{
			Rectangle rect = this.ProgramCanvas.GetControl().Bounds;
			rect.Location = Point.Empty;
			return location.X >= 0 && location.X < rect.Width && location.Y >= 0 && location.Y < rect.Height;
		}
		#region IViewInputInterpreter and related
		/// <summary>
		/// Returns false while another canvas session is active so that session gets the event. The
		/// location is shifted by the frame offset into control coordinates for the boundary test,
		/// while probing uses the raw view location.
		/// </summary>
		public bool MouseMove(MouseEventArgs e)
		{
			if (this.ProgramCanvas.CurrentSession != null)
			{
				return false;
			}
			Point location = e.Location;
			location.X -= this.ProgramCanvas.Frame.X;
			location.Y -= this.ProgramCanvas.Frame.Y;
			if (this.Mode == CreatorMode.DragDropInitiator)
			{
				if (!this.isDragging)
				{
					// NOTE: happens only once
					DoPortDragDrop();
					this.isDragging = true;
				}
			}
			else if (this.Mode == CreatorMode.Connection && this.isMouseOverControl != this.DoesControlContainLocation(location))
			{
				this.isMouseOverControl = !this.isMouseOverControl;
				if (!this.isMouseOverControl)
				{
					// NOTE: ending in later stage of frame evaluation is awkward in the
					//       context of potential operation of drag-drop
					this.EndElement = ModelElementHost.Empty;
					View.Invalidate(this.ProgramCanvas.Frame);
					DoPortDragDrop();
					if (!this.isFinished)
					{
						this.ProgramCanvas.GetControl().Capture = true;
					}
				}
			}
			else
			{
				// the probe location is in relation to the view...
				this.ProbeLocation = e.Location;
				this.EndElement = this.FindConnectableElement(e.Location);
			}
			return true;
		}
		
		/// <summary>
		/// Delete cancels the gesture, then removes the connection or bunch being dragged; for
		/// other start types it only cancels. The start is emptied because the removed connection
		/// no longer exists.
		/// </summary>
		public void KeyDown(KeyEventArgs e)
		{
			if (e.KeyData == Keys.Delete)
			{
				this.Finish(true);
				switch (StartElement.Type)
				{
					case ProgramElementType.ConnectionLine:
						this.ViewController.ProgramModifier.RemoveConnection(StartElement.Connection);
						break;

					case ProgramElementType.ConnectionsRoot:
						this.ViewController.ProgramModifier.RemoveConnections(StartElement.Connections);
						break;
				}
				this.startElement = ModelElementHost.Empty;
				e.Handled = true;
			}
		}

		/// <summary>
		/// Finish is async void, so this returns once Finish reaches its first await; the
		/// connection may be added later.
		/// </summary>
		public bool MouseUp(MouseEventArgs e)
		{
			this.Finish(false);
			return true;
		}
		
		void IViewInputInterpreter.KeyUp(KeyEventArgs e)
		{
		}
	
		void IViewInputInterpreter.MouseLeave()
		{
		}
	
		bool IViewInputInterpreter.MouseDown(MouseEventArgs e)
		{
			return false;
		}

		bool IViewInputInterpreter.MouseWheel(MouseEventArgs e)
		{
			return false;
		}
	
		bool IViewInputInterpreter.MouseDoubleClick(MouseEventArgs e)
		{
			return false;
		}

		public event EventHandler Finished;
		
		/// <summary>
		/// Skipped when already finished or when the view is empty (the latter does not set the
		/// latch). The add runs only for a valid pair with both ends set, inside a change
		/// transaction that stays open across the await. Clean-up and the Finished event come after
		/// the add completes; connections and block ports are deselected only when no canvas
		/// session is active.
		/// </summary>
		public async void Finish(bool cancel)
		{
			if (this.isFinished || View.Empty) return;
			this.isFinished = true;
			connectionRenderer?.CancelReconnection(this);
			View.MacrofilterVariant.ParentProgram.ChangeService.BeginTransaction();
			try
			{
				if (!cancel)
				{
					if (!StartElement.IsEmpty && !EndElement.IsEmpty && isValid)
					{
						await this.ViewController.ProgramModifier.AddConnectionAsync(this, View.MacrofilterVariant);
					}
				}
			}
			finally
			{
				View.MacrofilterVariant.ParentProgram.ChangeService.EndTransaction();
			}
			this.HighlightService.Clear();
			if (this.View.Canvas.CurrentSession == null)
			{
				SelectionService.Clear(element => element.IsConnection || element.IsBlockPort);
			}
			View.Canvas.ClearToolTip();
			this.Finished?.Invoke(this, EventArgs.Empty);
		}
		
		/// <summary>
		/// Only Connection mode paints the rubber line, and only while the pointer is inside the
		/// control.
		/// </summary>
		public void PaintForeground(PaintEventArgs e)
		{
			if (this.isMouseOverControl && this.Mode == CreatorMode.Connection)
			{
				this.connectionRenderer?.DrawConnection(e, this);
			}
		}

		void IViewInputInterpreter.PaintBackground(PaintEventArgs e)
		{
		}
		#endregion
		/// <summary>
		/// Overload used where the reason is not needed, for example by ResetHighlight's
		/// compatible-port scan.
		/// </summary>
		bool ConnectionLines.IConnectionMaker.CanConnectWith(Port port)
		{
			string reason;
			return ((ConnectionLines.IConnectionMaker)this).CanConnectWith(port, out reason);
		}

		/// <summary>
		/// Checks a candidate port against the gesture. An input port is paired through GetOutput.
		/// An output port must be accepted by every cached input. HMI outputs and HMI inputs ask
		/// their own checks. Anything else is false.
		/// </summary>
		bool ConnectionLines.IConnectionMaker.CanConnectWith(Port port, out string message)
		{
			message = string.Empty;
			InputPort inputPort;
			if ((inputPort = port as InputPort) != null)
			{
				OutputPort outputPort;
				if ((outputPort = GetOutput(inputPort)) != null)
				{
					return View.MacrofilterVariant.ParentProgram.CanConnectPorts(outputPort, inputPort, out message);
				}
			}
			if (Inputs.Any() && port is OutputPort)
			{
				// The out argument inside the lambda writes the captured local, so after All the
				// message is from the last call evaluated: the first refusal, or the last input
				// when all accept.
				string lambdaMessage = message;
				bool canConnect = Inputs.All(_in => View.MacrofilterVariant.ParentProgram.CanConnectPorts(port, _in, out lambdaMessage));
				message = lambdaMessage;
				return canConnect;
			}
			if (StartElement.Type == ProgramElementType.HmiOutput && port is InputPort)
			{
				return StartElement.HmiOutput.CanConnectWith(port, out message);
			}
			if (StartElement.Type == ProgramElementType.HmiInput)
			{
				OutputPort outputPort;
				if ((outputPort = port as OutputPort) != null)
				{
					return View.MacrofilterVariant.ParentProgram.CanConnectPorts(outputPort, StartElement.HmiInput, out message);
				}
			}
			return false;
		}

		/// <summary>
		/// Performs the link that CanConnectWith approved, in the same order of cases. Links to
		/// several cached inputs happen in one change transaction; the return inside try still
		/// closes it in finally.
		/// </summary>
		void ConnectionLines.IConnectionMaker.ConnectWith(Port port)
		{
			InputPort inputPort;
			if ((inputPort = port as InputPort) != null)
			{
				OutputPort outputPort;
				if ((outputPort = GetOutput(inputPort)) != null)
				{
					// No need for forks here, the nillability target is generated automatically by the DataAccess functions
					outputPort = Connection.FindOutputVariant(outputPort, inputPort);
					View.MacrofilterVariant.ParentProgram.ConnectPorts(outputPort, inputPort);
					return;
				}
			}
			if (Inputs.Any())
			{
				OutputPort outputPort;
				if ((outputPort = port as OutputPort) != null)
				{
					var cs = this.View.MacrofilterVariant.ParentProgram.ChangeService;
					cs.BeginTransaction();
					try
					{
						foreach (InputPort _in in Inputs)
						{
							// No need for forks here, the nillability target is generated automatically by the DataAccess functions
							outputPort = Connection.FindOutputVariant(outputPort, _in);
							View.MacrofilterVariant.ParentProgram.ConnectPorts(outputPort, _in);
						}
						return;
					}
					finally
					{
						cs.EndTransaction();
					}
				}
			}
			if (StartElement.Type == ProgramElementType.HmiOutput)
			{
				StartElement.HmiOutput.ConnectWith(port);
			}
		}

		/// <summary>
		/// HMI outputs decide the resulting type; any other start uses the line's start type.
		/// </summary>
		PinDataType IConnectionMaker.GetResultingDataType(Port port)
		{
			if (StartElement.Type == ProgramElementType.HmiOutput)
			{
				return StartElement.HmiOutput.GetResultingDataType(port);
			}
			return (this as ConnectionLines.IConnectionMaker).StartElementType;
		}
		
		#region LocationProbing
		/// <summary>
		/// Searches a 20 by 20 square centred on the point for connectables that accept the exact
		/// point, takes the last one visited, and maps it back to a model element through
		/// GetProgramElement.
		/// </summary>
		private ModelElementHost FindConnectableElement(Point location)
		{
			IProgramViewElement view = View.VisitElements<IConnectable>(new Rectangle(location.X - 10, location.Y - 10, 20, 20))
				.Where((IConnectable connectable) => connectable.CanReceive(location))
				.OfType<IProgramViewElement>()
				.LastOrDefault<IProgramViewElement>();
			return View.GetProgramElement(view, location);
		}
		#endregion
		#region IDragDropHandler and related
		bool IDragDropHandler.IsDropping
		{
			get
			{
				// Reports whether the pointer is inside the canvas, that is, whether a drop here
				// is being handled.
				return isMouseOverControl;
			}
		}
		
		/// <summary>
		/// Handles only the listed data formats. The screen point is converted to client and then
		/// program coordinates. Hot elements under it are activated or cooled, and the probe and
		/// target are updated, which revalidates. The drop effect is Link only when the last
		/// validation was valid.
		/// </summary>
		bool IDragDropHandler.DragOver(DragEventArgs drgevent)
		{
			if (drgevent.Data.GetDataPresent(typeof(GlobalParameterBase)) ||
				drgevent.Data.GetDataPresent(typeof(QueuePort)) ||
				drgevent.Data.GetDataPresent(typeof(IGlobalParameterConnector)) ||
				drgevent.Data.GetDataPresent(typeof(ExternalInputPort)) ||
				drgevent.Data.GetDataPresent(typeof(UserType)) ||
				drgevent.Data.GetDataPresent(typeof(RegisterVariantStartPort)) ||
				drgevent.Data.GetDataPresent(typeof(Port)))
			{
				Point controlLocation = this.ProgramCanvas.GetControl().PointToClient(new Point(drgevent.X, drgevent.Y));
				Point modelLocation = this.ProgramCanvas.ControlToProgram(controlLocation);
				
				IHotElement hotElement = View.GetHotElementAtLocation(modelLocation);
				if (hotElement != null)
				{
					ViewController.ActivateHotElement(hotElement, modelLocation, HotElementActivationMethod.DragOver);
				}
				else ViewController.CoolHotElementsDown(HotElementActivationMethod.DragOver);

				this.ProbeLocation = modelLocation;
				this.EndElement = FindConnectableElement(modelLocation);
				drgevent.Effect = this.isValid ? DragDropEffects.Link : DragDropEffects.None;
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// The handler mode only seeds the probe with the frame-shifted entry point. The initiator
		/// mode ignores entry. Connection mode records whether the drag re-entered the control and
		/// moves the probe there, or to the empty point when outside.
		/// </summary>
		bool IDragDropHandler.DragEnter(DragEventArgs drgevent)
		{
			Point clientLocation = this.ProgramCanvas.GetControl().PointToClient(new Point(drgevent.X, drgevent.Y));
			if (this.Mode == CreatorMode.DragDropHandler)
			{
				// using DoDragDrop as a working thread - we need to probe not only a helper location, but also the initial ones
				this.ProbeLocation = new Point(clientLocation.X + ProgramCanvas.Frame.X, clientLocation.Y + ProgramCanvas.Frame.Y);
				return true;
			}
			if (this.Mode == CreatorMode.DragDropInitiator)
			{
				// NOTE: this event will be fired once as a matter of fact (reflection in .NET sources)
				return true;
			}
			
			isMouseOverControl = DoesControlContainLocation(clientLocation);
			if (isMouseOverControl)
			{
				// using DoDragDrop as a working thread - we need to probe not only a helper location, but also the initial ones
				ProbeLocation = new Point(clientLocation.X + ProgramCanvas.Frame.X, clientLocation.Y + ProgramCanvas.Frame.Y);
			}
			else
			{
				ProbeLocation = Point.Empty;
			}
			return true;
		}

		/// <summary>
		/// Leaving clears the target. The drag-drop modes end the gesture as cancelled; Connection
		/// mode stays alive so it can resume when the pointer returns.
		/// </summary>
		bool IDragDropHandler.DragLeave(EventArgs e)
		{
			EndElement = ModelElementHost.Empty;
			if (this.Mode != CreatorMode.Connection)
			{
				this.Finish(true);
			}
			return false;
		}

		/// <summary>
		/// On a supported drop, finishes (adding the connection if valid) and then selects the
		/// start element. Finish continues asynchronously, so the selection may happen before the
		/// add completes.
		/// </summary>
		Task<bool> IDragDropHandler.DragDrop(DragEventArgs drgevent)
		{
			if (drgevent.Data.GetDataPresent(typeof(IGlobalParameterConnector)) ||
			    drgevent.Data.GetDataPresent(typeof(GlobalParameterBase)) ||
				drgevent.Data.GetDataPresent(typeof(QueuePort)) ||
				drgevent.Data.GetDataPresent(typeof(ExternalInputPort)) ||
				drgevent.Data.GetDataPresent(typeof(UserType)) ||
				drgevent.Data.GetDataPresent(typeof(RegisterVariantStartPort)) ||
				drgevent.Data.GetDataPresent(typeof(Port)))
			{
				Finish(false);
				HighlightService.Clear();
				SelectionService.Select(StartElement);
				return Task.FromResult(true);
			}
			return Task.FromResult(false);
		}
		
		/// <summary>
		/// In modes other than the handler, a pointer back over the control cancels the system
		/// drag, so Connection mode can resume its own mouse tracking without finishing. A drop, or
		/// a cancel while outside the control, ends the gesture.
		/// </summary>
		bool IDragDropHandler.QueryContinueDrag(QueryContinueDragEventArgs qcdevent)
		{
			if (this.isMouseOverControl && this.Mode != CreatorMode.DragDropHandler)
			{
				qcdevent.Action = DragAction.Cancel;
			}
			if ((qcdevent.Action == DragAction.Drop) ||
				(qcdevent.Action == DragAction.Cancel && !this.isMouseOverControl))
			{
				Finish(false);
			}
			return true;
		}
		
		/// <summary>
		/// Returns false for GiveFeedback, which leaves drag feedback at its default.
		/// </summary>
		bool IDragDropHandler.GiveFeedback(GiveFeedbackEventArgs gfbevent)
		{
			return false;
		}
		#endregion
		#region IToolTipProvider and related
		bool IToolTipProvider.IsToolTipStatic
		{
			get
			{
				// The tooltip follows the target, so it is not static.
				return false;
			}
		}

		/// <summary>
		/// Builds the tooltip: an error icon for Invalid, a plus icon for add-port highlights, a
		/// space only when an icon was added, then the current info text.
		/// </summary>
		private ToolTipDocument GetTipDocument()
		{
			ToolTipDocument document = new ToolTipDocument();

			switch (this.currentHighlight)
			{
				case HighlightType.Invalid:
					document.AddImage("error_16px");
					break;

				case HighlightType.AddPrimaryPort:
				case HighlightType.AddInput:
				case HighlightType.AddSecondaryPort:
				case HighlightType.AddOutput:
					document.AddImage("add_16px");
					break;
			}

			if (document.Spans.Any())
			{
				document.AddText(" ");
			}
			document.AddText(currentInfo);

			return document;
		}

		/// <summary>
		/// Measures against a screen graphics context with a width limit of 600 rescaled for DPI.
		/// </summary>
		Size IImageToolTipProvider.GetSize(Point location)
		{
			using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
			{
				return ToolTipRenderer.Measure(graphics, GetTipDocument(), TallaRo.Controls.Drawing.EditorFonts.ToolTip, TallaRo.Controls.HighDPIHelper.Rescale(600));
			}
		}

		void IImageToolTipProvider.Draw(Point location, DrawToolTipEventArgs args)
		{
			ToolTipRenderer.DrawDocument(args, GetTipDocument());
		}

		/// <summary>
		/// The plain-text alternative is the text of every span joined together. The tip is placed
		/// below the target's view element, or at the empty point when the target has none.
		/// </summary>
		void IImageToolTipProvider.GetTip(Point location, out string imageAlternative, out Point tipLocation)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			foreach (ToolTipDocument.Span span in GetTipDocument().Spans)
			{
				sb.Append(span.Text);
			}
			imageAlternative = sb.ToString();
			IProgramViewElement viewElement;
			if ((viewElement = View.GetViewElement(this.EndElement)) != null)
			{
				tipLocation = new Point(viewElement.Location.X, viewElement.Location.Y + viewElement.Size.Height);
			}
			else tipLocation = Point.Empty;
		}

		/// <summary>
		/// A tip exists only when a highlight is shown and there is text to show.
		/// </summary>
		bool IToolTipProvider.HasTip(Point location)
		{
			return currentHighlight != HighlightType.None && !string.IsNullOrEmpty(currentInfo);
		}
		#endregion

		/// <summary>
		/// Removes the FrameChanged handler added by the constructor; without it the canvas keeps
		/// this creator reachable and keeps resetting its highlights.
		/// </summary>
		public void Dispose()
		{
			this.ProgramCanvas.FrameChanged -= this.ProgramCanvas_FrameChanged;
		}
	}
}
