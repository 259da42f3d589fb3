/*
 * Builds the program editor's context-menu items for connections, external input hubs, filter
 * instances, macrofilter input/output blocks and start-port properties. The public
 * Get…ContextMenuItems methods are lazy iterators, so their checks, lookups and argument
 * exceptions run only as the caller enumerates them, not when they are called. Most click handlers
 * only forward the edit to the shared programModifier; the debug helpers instead open modal
 * windows with port and array synchronization diagnostics. Items whose Enabled flag is false are
 * disposed rather than yielded where the code drops them.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using ZENLEVIO.Common;
using System.Collections;
using WelreVio.Program;
using WelreVio.ProgramAnalysis;
using WelreVio.ProgramAnalysis.Repo;
using WelreVio.Repository;
using HMI.Design;
using static ZENLEVIO.Common.Translator;

namespace WelreVio.Controls.ProgramEditor
{
	public partial class ContextMenuBuilder : IEqualityComparer<ToolStripItem>, IComparer<ToolStripItem>
	{


		/// <summary>
		/// Fills menuItem with one checkable entry per virtual output of the port's data type.
		/// Checking or unchecking an entry asks programModifier to add or remove that start-port
		/// property. When the port is itself a property, the entries are built against its base
		/// port, with the property name passed as the path prefix.
		/// </summary>
		private void PopulateMacrofilterStartPortPropertyToolStrip(VariantStartPort port, ToolStripMenuItem menuItem)
		{
			VariantStartPort basePort;
			// Stays Empty for a plain port; only a property port supplies a real property name.
			PortPropertyName propertyName = PortPropertyName.Empty;
			PinDataType pinDataType;

			MacrofilterVariantStartPortProperty macroEndProperty = port as MacrofilterVariantStartPortProperty;
			if (macroEndProperty != null)
			{
				basePort = macroEndProperty.BasePort;
				pinDataType = basePort.DataType;
				propertyName = macroEndProperty.Property;
			}
			else
			{
				pinDataType = port.DataType;
				basePort = port;
			}


			// The callback receives the display member and the full property path. The existing
			// property is found by joining the base port name and path with a dot, so port "Image"
			// and path "Width" look up "Image.Width".
			this.PopulateVirtualOutputsMenu(menuItem, pinDataType, propertyName.ToString(), true, (member, fullProperty) =>
			{
				var startProperty = basePort.ParentMacro.FindStartPortProperty(basePort.Name + "." + fullProperty);
				var property_item = new ToolStripMenuItem(startProperty != null && startProperty.HasLabel ? startProperty.DataSourceLabel : member,
					basePort.IsDiagnostic ? Resources.ProgramEditor.port_diag : Resources.ProgramEditor.port_out, (sender, args) =>
				{
					ToolStripMenuItem t = sender as ToolStripMenuItem;
					if (t != null)
					{
						// CheckOnClick has already flipped Checked before Click fires, so
						// t.Checked is the state the user just chose.
						this.programModifier.ManageMacrofilterStartPort(basePort.Parent, (PortPropertyName)fullProperty, t.Checked);
					}
				})
				{
					// Statistics and status members stay visible but cannot be toggled.
					Checked = startProperty != null,
					CheckOnClick = true,
					Enabled = !StructOutputAnalyzer.IsStatisticsName(fullProperty) && !StructOutputAnalyzer.IsStatusName(fullProperty)
				};
				// A labelled property shows its label instead of the member name, so it is
				// custom-painted as a data source and the full path moves to the tooltip.
				if (startProperty != null && startProperty.HasLabel)
				{
					property_item.Paint += (s, e) => PaintDataSource(property_item, startProperty, e.Graphics);
					property_item.ToolTipText = fullProperty;
				}
				return property_item;
			});
		}

		/// <summary>
		/// Labelling needs both ends inside a macrofilter; if either ParentMacro is null the label
		/// items are not offered.
		/// </summary>
		private bool CanHideConnection(Connection connection)
		{
			return connection.DestinationPort.ParentMacro != null && connection.SourcePort.ParentMacro != null;
		}

		/// <summary>
		/// Returns the un-label item for a labelled connection, otherwise the label item. The
		/// ellipsis is appended only when a label source exists and has no label yet.
		/// </summary>
		private ToolStripItem GetHideConnectionContextMenu(Connection connection, Macrofilter macrofilter)
		{
			if (connection.IsUsingLabel)
			{
				return new ToolStripMenuItem(Tr("Un-label Connection"), Properties.Resources.fiche, (sender, args) => programModifier.UnhideConnection(connection));
			}

			string label = "";
			var source = DataSourceHelper.GetLabelSource(connection.SourcePort);
			if (source != null && !source.HasLabel)
			{
				label = "...";
			}
			return new ToolStripMenuItem(Tr("Label Connection") + label, Properties.Resources.fiche, (s, e) => programModifier.HideConnection(connection, macrofilter));
		}

		/// <summary>
		/// Yields the label or un-label item only when both ends have a parent macro, then always
		/// the remove item.
		/// </summary>
		public IEnumerable<ToolStripItem> GetConnectionContextMenuItems(Connection connection)
		{
			// A null result here never reaches HideConnection, because CanHideConnection fails
			// whenever either end lacks a parent macro.
			var macrofilter = connection.SourcePort.ParentMacro ?? connection.DestinationPort.ParentMacro;
			if (this.CanHideConnection(connection))
			{
				yield return GetHideConnectionContextMenu(connection, macrofilter);
			}
			// The destination is tested first, so a connection with HMI ports at both ends gets
			// the To convention.
			ConnectionLineNameConvention lineConvention = ConnectionLineNameConvention.None;
			if (HMIRoutines.IsHMIPort(connection.DestinationPort))
			{
				lineConvention = ConnectionLineNameConvention.To;
			}
			else if (HMIRoutines.IsHMIPort(connection.SourcePort))
			{
				lineConvention = ConnectionLineNameConvention.From;
			}
			yield return RemoveConnection(connection, lineConvention);
		}

		/// <summary>
		/// Only the first connection determines the macrofilter. An empty collection, or a first
		/// connection with no parent macro, throws, but only on the first MoveNext because this is
		/// an iterator.
		/// </summary>
		public IEnumerable<ToolStripItem> GetConnectionsContextMenuItems(ICollection<Connection> connections)
		{
			Macrofilter macrofilter = connections.Select(c => c.SourcePort.ParentMacro ?? c.DestinationPort.ParentMacro).FirstOrDefault();
			if (macrofilter == null)
			{
				throw new ArgumentException("Cannot find parent macrofilter for given connection collection");
			}

			if (connections.Count == 1)
			{
				foreach (ToolStripItem item in this.GetConnectionContextMenuItems(connections.First()))
				{
					yield return item;
				}
			}
			else if (connections.Count > 1)
			{
				// Offered when at least one connection can be labelled and is not yet labelled;
				// the click passes every hideable connection, including ones that are already
				// labelled.
				if (connections.Any(c => this.CanHideConnection(c) && !c.IsUsingLabel))
				{
					yield return new ToolStripMenuItem(Tr("Label All Connections") + "...", Properties.Resources.fiche, (s, e) => this.programModifier.HideConnections(connections.Where(c => this.CanHideConnection(c)), macrofilter));
				}
				if (connections.Any(c => c.IsUsingLabel))
				{
					yield return new ToolStripMenuItem(Tr("Un-label All Connections"), Properties.Resources.fiche, (s, e) => this.programModifier.UnhideConnections(connections));
				}

				// The Tag puts this item in the CopyPaste group.
				yield return new ToolStripMenuItem(Tr("Remove All Connections"), Properties.Resources.delete, (s, e) => this.programModifier.RemoveConnections(connections)) { Tag = ToolStripItemGroup.CopyPaste };
			}
		}

		/// <summary>
		/// "Remove All" appears only for two or more connections. Each connection then contributes
		/// its own items, so two connections yield two sets. Renaming the HMI destination port is
		/// offered only for exactly one connection.
		/// </summary>
		public IEnumerable<ToolStripItem> GetExternalInputHubContextMenuItems(IList<ExternalInputPort> externalInputs)
		{
			List<Connection> externalConnections = externalInputs.Select(ei => ei.Connection).ToList();
			if (externalConnections.Count > 1)
			{
				yield return new ToolStripMenuItem(Tr("Remove All Connections"), Properties.Resources.delete, (s, e) => this.programModifier.RemoveConnections(externalConnections)) { Tag = ToolStripItemGroup.CopyPaste };
			}
			foreach (ToolStripItem item in externalConnections.SelectMany(c => GetConnectionContextMenuItems(c)))
			{
				yield return item;
			}

			if (externalConnections.Count == 1 && HMIRoutines.IsHMIPort(externalConnections.First().DestinationPort))
			{
				var port = externalConnections.First().DestinationPort;
				yield return this.ChangeDestinationHmiPortName(port);
			}
		}

		private void DisplayArraysSynchronizationDebugInfo(ProgramModel model)
		{
			// The form is modal and wrapped in using, so it is disposed once the dialog closes.
			string description =
				ProgramMetadataAnalysis.GetArraysSynchronizationsDescription(model);

			using (Form descriptionWindow = new Form())
			{
				RichTextBox textBox = new RichTextBox();
				textBox.Text = description;
				textBox.Dock = DockStyle.Fill;
				textBox.AcceptsTab = false;
				// A monospace font with wrapping off keeps the text's column alignment intact.
				textBox.Font = new Font(FontFamily.GenericMonospace, SystemFonts.DefaultFont.Size + 2);
				textBox.ScrollBars = RichTextBoxScrollBars.Both;
				textBox.WordWrap = false;

				descriptionWindow.Controls.Add(textBox);
				descriptionWindow.Text = "Array Synchronization Information";
				descriptionWindow.WindowState = FormWindowState.Maximized;

				descriptionWindow.ShowDialog();
			}
		}

		private void DisplaySynchronizedPortsDebugInfo(FilterInstance filterInstance)
		{
			// Each set's port names are joined by spaces and sets are separated by a blank line.
			// For sets {A, B} and {C} the text is "A B", an empty line, then "C"; a null or empty
			// result prints NONE.
			StringBuilder descBuilder = new StringBuilder();

			descBuilder.AppendLine(String.Format(Tr("Synchronized Ports of {0}:"), filterInstance.FilterType.Name));
			descBuilder.AppendLine();
			var portsSynchroSets =
				ProgramMetadataAnalysis.GetSynchonizedPortsSets(filterInstance, false);
			if (portsSynchroSets != null && portsSynchroSets.Count > 0)
			{
				for (int i = 0; i < portsSynchroSets.Count; i++)
				{
					var portsSet = portsSynchroSets[i];
					for (int j = 0; j < portsSet.Ports.Length; j++)
					{
						var port = portsSet.Ports[j];
						descBuilder.Append(port.Name);
						if (j < portsSet.Ports.Length - 1)
						{
							descBuilder.Append(" ");
						}
					}
					if (i < portsSynchroSets.Count - 1)
					{
						descBuilder.AppendLine();
						descBuilder.AppendLine();
					}
				}
			}
			else
			{
				descBuilder.Append("NONE");
			}

			string desc = descBuilder.ToString();
			// The message box is owned by the top-level form of the editor's parent control.
			ZENLEVIO.Forms.MessageBox.Show(this.OnParentControlRequested().TopLevelControl as Form, "",
				Tr("Synchronized Ports"), desc, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		/// <summary>
		/// Yields a single item tagged into the Debug group.
		/// </summary>
		public IEnumerable<ToolStripItem> GetFilterInstanceDebugContextMenuItems(FilterInstance filterInstance)
		{
			yield return new ToolStripMenuItem("DEBUG: Show Information about Ports Synchronization of Filter",
				null, (s, e) => DisplaySynchronizedPortsDebugInfo(filterInstance)) { Tag = ToolStripItemGroup.Debug };
		}


		private static readonly string[] KnownPrefixes = new[] { "in", "diag", "out", "prev", "next" };

		public IEnumerable<ToolStripItem> GetFilterInstanceContextMenuItems(FilterInstance filterInstance, MacrofilterInstance macrofilterInstance)
		{
			// Parameter access blocks get only the remove and edit items; yield break ends the
			// enumeration here.
			if (filterInstance.FilterType.FilterKind == FilterKind.ParameterAccessBlock)
			{
				yield return RemoveInstance(filterInstance);
				yield return this.Edit(filterInstance, macrofilterInstance);
				yield break;
			}

			if (filterInstance.FilterType.FilterKind == FilterKind.MacroFilter)
			{
				var macrofilter = filterInstance.FilterType as Macrofilter;
				yield return this.Open(filterInstance);
				yield return this.EditProperties(filterInstance);
				yield return this.AddMacrofilterInput(macrofilter);
				yield return this.AddMacrofilterOutput(macrofilter);
			}
			else if (filterInstance.FilterType.FilterKind == FilterKind.ExpressionsFilter)
			{
				yield return this.AddFormulaInput(filterInstance);
				yield return this.AddFormulaOutput(filterInstance);
			}
			else if (filterInstance.FilterType.FilterKind == FilterKind.ParameterAccessBlock)
			{
				if (filterInstance.FilterType is GlobalParameterAccessRepoItem accessRepoItem)
				{
					if (accessRepoItem.IsWriteBlock)
					{
						yield return this.AddParameterWriteInput(filterInstance);
					}
					if (accessRepoItem.IsReadBlock)
					{
						yield return this.AddParameterReadOutput(filterInstance);
					}
				}
			}
			else if (filterInstance.FilterType.FilterKind == FilterKind.NativeFilter)
			{
				if (filterInstance.FilterType is NativeFilterRepoItem native && native.HasDefaultEditor)
				{
					// The item text and the last Edit argument depend on whether the filter's data
					// can be edited here; the alternate text says the data is already set through
					// the connection.
					bool canEditData = OnCanEditFilterRequested(filterInstance);
					string text = canEditData ? Tr("Edit the main filter data at input {0}.", native.DefaultEditor) : Tr("Main filter data at input {0} already set through the connection.", native.DefaultEditor);
					yield return this.Edit(filterInstance, macrofilterInstance, text, !canEditData);
				}
			}
			// Template filters can change their instantiation type.
			if (filterInstance.FilterType.IsTemplate)
			{
				yield return ChangeInstantationType(filterInstance);
			}
			// The variant switcher needs both the filter-grouping option to be on and the filter
			// to have an assigned group.
			if (AVSSettings.Instance.Options.FilterCatalogSettings.FilterGroupingEnabled
				&& filterInstance.FilterType.Group.Assigned)
			{
				yield return this.ChangeFilterVariant(filterInstance);
			}

			// The label item covers only non-virtual outputs and may be null.
			var item = this.LabelDataSource(filterInstance.Outputs.Where(output => !output.IsVirtual));
			if (item != null)
			{
				yield return item;
			}

			// A filter without a comment gets "add"; one with a comment gets "edit" and "remove"
			// instead.
			if (string.IsNullOrEmpty(filterInstance.Comment))
			{
				yield return this.AddComment(filterInstance);
			}
			else
			{
				yield return this.EditComment(filterInstance);
				yield return this.RemoveComment(filterInstance);
			}

			yield return this.RemoveInstance(filterInstance);
			
			// The visibility item is built before its state is known; a disabled one is never
			// handed to the caller, so it is disposed here.
			var v = this.PortVisibility(filterInstance);
			if (v.Enabled)
			{
				yield return v;
			}
			else
			{
				v.Dispose();
			}

			// The breakpoint targets this instance inside the given macrofilter instance and
			// triggers after the step executes.
			yield return this.ToggleBreakPoint(new BreakpointMarker(ModelElementHostProvider.ToElementHost(filterInstance, macrofilterInstance), ExecutionBreakPointLocation.AfterStepExecution));
		}

		/// <summary>
		/// macrofilterBlockType is tested as flags, so one call can add items for several block
		/// kinds.
		/// </summary>
		public IEnumerable<ToolStripItem> GetMacrofilterBlockContextMenuItems(MacrofilterVariant macrofilterVariant, MacrofilterBlockType macrofilterBlockType, MacrofilterInstance macrofilterInstance)
        {
            if ((macrofilterBlockType & MacrofilterBlockType.Inputs) == MacrofilterBlockType.Inputs)
            {
                yield return this.AddMacrofilterInput(macrofilterVariant);

                var item = this.LabelDataSource(macrofilterVariant.VariantStartPorts.Where(p => !(p is MacrofilterVariantStartPortProperty)));
                // A null or disabled label item is dropped, and a disabled one is disposed.
                if (item != null && item.Enabled)
                {
                    yield return item;
                }
				else
				{
					item?.Dispose();
				}

                yield return this.AddMacrofilterRegister(macrofilterVariant);
            }
            if ((macrofilterBlockType & MacrofilterBlockType.Outputs) == MacrofilterBlockType.Outputs)
            {
                yield return this.AddMacrofilterOutput(macrofilterVariant);
                yield return this.AddMacrofilterOutput(macrofilterVariant, true);
            }
            if ((macrofilterBlockType & MacrofilterBlockType.PrevRegisters) == MacrofilterBlockType.PrevRegisters
                || (macrofilterBlockType & MacrofilterBlockType.NextRegisters) == MacrofilterBlockType.NextRegisters)
            {
                yield return this.AddMacrofilterRegister(macrofilterVariant);
            }

            // This uses exact equality with Outputs rather than a flag test, so a combined block
            // type gets neither this submenu nor the breakpoint items below.
            if (macrofilterVariant.ParentMacro.Structure == MacroStructure.VariantStep && macrofilterBlockType == MacrofilterBlockType.Outputs)
            {
                ToolStripMenuItem m = new ToolStripMenuItem(Tr("Register Availability in This Variant")) { Tag = ToolStripItemGroup.Port };
                if (macrofilterVariant.ParentMacro.Registers.Count > 0)
                {
                    foreach (var endPort in macrofilterVariant.RegisterEndPorts)
                    {
                        ToolStripMenuItem regAvail = new ToolStripMenuItem(endPort.Name, null,
                            (s, e) => this.programModifier.ChangePortVisibility(endPort, endPort.IsHidden));
                        regAvail.Checked = !endPort.IsHidden;
                        regAvail.CheckOnClick = true;
                        m.DropDownItems.Add(regAvail);
                    }
                }
                else
                {
                    // A disabled placeholder keeps the submenu from being empty when the
                    // macrofilter has no registers.
                    var noRegisters = new ToolStripMenuItem(Tr("No Registers in Macrofilter")) { Enabled = false };
                    m.DropDownItems.Add(noRegisters);
                }
                yield return m;
            }
            if (macrofilterBlockType == MacrofilterBlockType.Outputs)
            {
                // One element host is shared by the breakpoint item and the run-until-here item.
                var outputsElement = ModelElementHost.CreateMacrofilterOutputs(macrofilterVariant, macrofilterInstance);
                yield return this.ToggleBreakPoint(new BreakpointMarker(outputsElement,
                    ExecutionBreakPointLocation.AfterStepExecution));
                yield return this.RunUntilHere(outputsElement);
            }
        }
	}
}
