/*
 * Builds the program editor's context menu items and raises requests to the host through events
 * and delegates. Build takes items either from the clicked element (GetItems) or from a
 * multi-selection, removes duplicates, groups them by their Tag, keeps one bold item on top and
 * puts separators between groups. The private On… helpers forward clicks and queries to the host,
 * each with a fallback for when no handler is attached. The rest create specific items:
 * array-synchronization debug tools, manual sync marking, connection removal, and a recursive
 * submenu for showing or hiding struct member outputs.
 */
#region using directives

using TallaRo;
using TallaRo.Colors;
using TallaRo.ProgramEditor.Drawing;
using WelreVio.Program;
using WelreVio.Program.Linq;
using WelreVio.ProgramAnalysis;
using WelreVio.Properties;
using WelreVio.Repository;
using ZENLEVIO.Common;
using ZENLEVIO.Forms;
using ZENLEVIO.Controls;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;

#endregion

namespace WelreVio.Controls.ProgramEditor
{
	public partial class ContextMenuBuilder : IEqualityComparer<ToolStripItem>, IComparer<ToolStripItem>
	{
		public ToolStripItem[] Build(MacrofilterInstance macrofilterInstance, MacrofilterVariant macrofilterVariant, ModelElementHost contextedElement, FilterInsertionSlot? slot = null)
		{
			// Distinct uses this class's own ToolStripItem equality comparer, and ToList is what
			// runs the lazy collection. GroupBy orders groups by where each Tag first appears and
			// keeps the original order within a group, so items with the same Tag end up next to
			// each other.
			var items = BuildContextMenuItemCollection(macrofilterInstance, macrofilterVariant, contextedElement, slot)
				.Distinct(this)
				.GroupBy(item => item.Tag)
				.SelectMany(group => group)
				.ToList();

			// set MenuFont instead of bold font:

			var boldItemFound = false;
			ToolStripItem boldItem = null;

			// Only the first bold item keeps its font, and its dropdown children are set to
			// MenuFont. Any later bold item is switched to DefaultFont, so at most one item is
			// left bold.
			foreach (var item in items)
			{
				if (item.Font.Bold)
				{
					if (!boldItemFound)
					{
						boldItemFound = true;
						boldItem = item;
						if (item is ToolStripMenuItem)
						{
							foreach (var i in ((ToolStripMenuItem)item).DropDownItems.OfType<ToolStripItem>())
								i.Font = SystemFonts.MenuFont;
						}
					}
					else
					{
						item.Font = SystemFonts.DefaultFont;
					}
				}
			}

			//move first bold item to the top of the list:
			if (boldItem != null)
			{
				// Moving the bold item to the top can split its group in two. The separator pass
				// below handles this because it compares only neighbouring Tags.
				items.Remove(boldItem);
				items.Insert(0, boldItem);
			}

			//insert separator between item groups
			object lastGroup = null;
			for (int i = 0; i < items.Count; i++)
			{
				// A separator goes wherever the Tag differs from the previous item's Tag, and two
				// null Tags count as equal. Tags [A, A, B, null, null] give A, A, |, B, |, null,
				// null. Insert(i++) puts the separator at i, and i then points back at the
				// original item, whose Tag becomes lastGroup. Index 0 is skipped, so the menu
				// never starts with a separator.
				if (i > 0 && (lastGroup != null ? !lastGroup.Equals(items[i].Tag) : items[i].Tag != null))
					items.Insert(i++, new ToolStripSeparator());
				lastGroup = items[i].Tag;
			}

			return items.ToArray();
		}


		private IEnumerable<ToolStripItem> BuildContextMenuItemCollection(MacrofilterInstance macrofilterInstance, MacrofilterVariant macrofilterVariant, ModelElementHost contextedElement, FilterInsertionSlot? slot = null)
		{
			// The selection type is a flag set. BlockConnector and DataSourceConnector match when
			// they are any part of it, but Connections and ConnectionLabels match only when they
			// are the whole selection.
			var elementsType = selectionService.GetSelectionType();

			if (selectionService.Size <= 1
				|| elementsType == SelectionType.Connections
				|| (elementsType & SelectionType.BlockConnector) == SelectionType.BlockConnector
				|| elementsType == SelectionType.ConnectionLabels
				|| (elementsType & SelectionType.DataSourceConnector) == SelectionType.DataSourceConnector)
			{
				foreach (var item in GetItems(contextedElement, macrofilterInstance, macrofilterVariant, slot))
					yield return item;
			}
			else
			{
				if (selectionService.GetSelectedFilterInstances().Any())
				{
					foreach (var defaultItem in GetDefaultMenuItems(macrofilterVariant, macrofilterInstance, slot))
						yield return defaultItem;
				}
				// The single removal item gets a snapshot array of every selected element, not
				// only the connections and filters that made it appear.
				if (selectionService.GetSelectedConnections().Any() || selectionService.GetSelectedFilterInstances().Any())
					yield return RemoveSelected(selectionService.SelectedElements.ToArray());
			}
		}


		private void OnPortNavigationRequested(Port port, MacrofilterInstance macrofilterInstance)
		{
			// These On… helpers call the host's delegate and do nothing when none is attached.
			// Some of them first throw ArgumentNullException for missing arguments, so null never
			// reaches the handler.
			PortNavigationRequested?.Invoke(this, new PortEventArgs(port, macrofilterInstance));
		}


		private void OnPortShowInNewViewReuqested(Port port, MacrofilterInstance instance, Type viewType = null)
		{
			if (instance is null)
				throw new ArgumentNullException(nameof(instance));

			PortShowInNewViewReuqested?.Invoke(this, new PortViewEventArgs(port, instance, viewType));
		}


		private void OnPortShowInCurrentViewReuqested(InstancedPort port)
		{
			if (port is null)
				throw new ArgumentNullException(nameof(port));

			PortShowInCurrentViewReuqested?.Invoke(this, new PortEventArgs(port.OriginalPort, port.ParentInstance));
		}


		private void OnRequestedMacroNavigation(FilterInstance filterInstance)
		{
			RequestedMacroNavigation?.Invoke(filterInstance);
		}


		private void OnHelpActionRequested(IRepoItem repoItem)
		{
			HelpActionRequested?.Invoke(repoItem);
		}


		private bool OnCanEditFilterRequested(FilterInstance filterInstance)
		{
			// The comparison to true turns "no handler" into false, so editing is refused when
			// nobody answers.
			return CanEditFilterRequested?.Invoke(filterInstance) == true;
		}


		private bool OnCanEditFilterInputRequested(FilterInstanceInput filterInstanceInput)
		{
			return CanEditFilterInputRequested?.Invoke(filterInstanceInput) == true;
		}


		private void OnEditFilterRequested(FilterInstance filterInstance, MacrofilterInstance macrofilterInstance)
		{
			if (filterInstance is null)
				throw new ArgumentNullException(nameof(filterInstance));
			if (macrofilterInstance is null)
				throw new ArgumentNullException(nameof(macrofilterInstance));

			EditFilterRequested?.Invoke(filterInstance, macrofilterInstance);
		}


		private void OnEditFilterInputRequested(WelreVio.Program.FilterInstanceInput filterInstanceInput, WelreVio.Program.MacrofilterInstance macrofilterInstance)
		{
			if (filterInstanceInput is null)
				throw new ArgumentNullException(nameof(filterInstanceInput));
			if (macrofilterInstance is null)
				throw new ArgumentNullException(nameof(macrofilterInstance));

			EditFilterInputRequested?.Invoke(filterInstanceInput, macrofilterInstance);
		}


		private void OnFilterInsertionRequested(FilterInsertionSlot slot)
		{
			FilterInsertionRequested?.Invoke(slot);
		}


		private IEnumerable<FilterInsertionSlot> OnSlotsRequested()
		{
			// Falls back to an empty array when there is no handler or the handler returns null.
			return SlotsRequested?.Invoke() ?? new FilterInsertionSlot[0];
		}


		private bool OnIsEditableRequested(Macrofilter macrofilter)
		{
			// Unlike the can-edit queries, this defaults to true, so a macrofilter counts as
			// editable when no handler is attached.
			return IsEditableRequested?.Invoke(macrofilter) ?? true;
		}


		private bool OnCanRunRequested()
		{
			return CanRunRequested?.Invoke() == true;
		}


		private void OnRunUntilElementRequested(ModelElementHost element)
		{
			RunUntilElementRequested?.Invoke(element);
		}


		private Control OnParentControlRequested()
		{
			return ParentControlRequested?.Invoke();
		}


		/// <summary>
		/// The debug items follow a two-step flow kept in the shared
		/// ProgramMetadataAnalysis.PortForArraysSynchronizationChecking. With nothing marked, the
		/// menu offers to mark this port. Once a port is marked, it offers a check against the
		/// marked port, plus a reset. Nothing is yielded for ports that cannot be checked.
		/// </summary>
		private IEnumerable<ToolStripItem> GetPortDebugContextMenuItems(Port port, MacrofilterInstance macrofilterInstance)
		{
			if (!ProgramMetadataAnalysis.CanCheckArraySynchronization(port))
				yield break;

			if (ProgramMetadataAnalysis.PortForArraysSynchronizationChecking == null)
			{
				yield return new ToolStripMenuItem("DEBUG: Mark Port for Checking Arrays Synchronization", null, (s, e) =>
				{
					ProgramMetadataAnalysis.PortForArraysSynchronizationChecking = macrofilterInstance.GetInstancePort(port);
				})
				{ Tag = ToolStripItemGroup.Debug };
			}
			else
			{
				if (ProgramMetadataAnalysis.CanCheckArraySynchronization(port))
				{
					yield return new ToolStripMenuItem("DEBUG: Check Arrays Synchronization with: " + ProgramMetadataAnalysis.PortForArraysSynchronizationChecking.Name, null, (s, e) =>
					{
						var instance = macrofilterInstance.GetInstancePort(port);

						var sync = ProgramMetadataAnalysis.CheckArraysSynchronization(ProgramMetadataAnalysis.PortForArraysSynchronizationChecking, instance, true);
						// The mark is cleared after each check, so the next menu again starts with
						// the "Mark" step.
						ProgramMetadataAnalysis.PortForArraysSynchronizationChecking = null;
						ZENLEVIO.Forms.MessageBox.Show("Port synchronization result:", sync.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Information);
					})
					{ Tag = ToolStripItemGroup.Debug };
				}
				yield return new ToolStripMenuItem("DEBUG: Reset Arrays Synchronization Checking", null, (s, e) =>
				{
					ProgramMetadataAnalysis.PortForArraysSynchronizationChecking = null;
				})
				{ Tag = ToolStripItemGroup.Debug };
			}

			if (ProgramMetadataAnalysis.CanCheckArraySynchronization(port))
			{
				yield return new ToolStripMenuItem("DEBUG: Show Arrays Synchronization Source of Port", null, (s, e) =>
				{
					var instance = macrofilterInstance.GetInstancePort(port);
					string sourceDesc;
					try
					{
						sourceDesc = ProgramMetadataAnalysis.GetArraySynchronizationSourceDescription(instance);
					}
					catch (Exception exc)
					{
						// Any failure is shown as text in the message box, so the exception does
						// not escape the click handler.
						sourceDesc = "ERROR: " + exc.Message;
					}
					ZENLEVIO.Forms.MessageBox.Show("Array Synchronization Source of Port", sourceDesc, MessageBoxButtons.OK, MessageBoxIcon.Information);
				})
				{ Tag = ToolStripItemGroup.Debug };
			}
		}

		/// <summary>
		/// Returns null unless the input is connected, a macrofilter instance is given, the editor
		/// setting is on and sync applies to the input. It also returns null when the group is
		/// already Synchronized, so callers must allow for a null item.
		/// </summary>
		public ToolStripItem MarkAsSynchronized(InputPort input, MacrofilterInstance macrofilterInstance)
		{
			if (input.IsConnected
				&& macrofilterInstance != null
				&& EditorSettings.ShowArraySynchronizationInProgramEditor
				&& input.IsArraySyncApplicable())
			{
				ArraySyncGroupVisualization arraySync;
				string problemDesc = string.Empty;
				try
				{
					// A missing manager or any exception from the lookup leaves arraySync null.
					// That still produces an item, but a disabled one.
					arraySync = arraySyncManager?.GetVisualizationForPort(input, null, macrofilterInstance);
				}
				catch
				{
					arraySync = null;
				}

				if (arraySync == null || (arraySync.Problem != null && arraySync.Problem.SynchronizationState != ArraysSynchronization.Synchronized))
				{
					return MarkAsSynchronized(arraySync, input.ParentMacro, problemDesc);
				}
			}

			return null;
		}

		private ToolStripItem MarkAsSynchronized(ArraySyncGroupVisualization arraySync, Macrofilter macrofilter, string toolTip)
		{
			// The caller only passes a non-null arraySync whose Problem is not null. When
			// arraySync is null, the ?. result is null and differs from
			// ManuallyMarkedAsSynchronized, so doMark is true and the item reads "Mark".
			bool doMark = arraySync?.Problem.SynchronizationState != ArraysSynchronization.ManuallyMarkedAsSynchronized;
			return CreateItem(doMark ? Translator.Tr("Mark Arrays as Synchronized") : Translator.Tr("Unmark Arrays as Synchronized"),
				WelreVio.Properties.Resources.array_sync,
				(s, e) =>
				{
					if (OnIsEditableRequested(macrofilter))
					{
						// The undo transaction is named after the clicked item's text.
						// EndTransaction runs in finally, so the transaction is closed even if
						// setting a flag throws.
						macrofilter.ParentProgram.ChangeService.BeginTransaction(((ToolStripMenuItem)s).Text);
						try
						{
							// Only these two input kinds get the flag, and both get the same
							// doMark value. Other entries in Inputs are left as they are.
							foreach (var property in arraySync.Problem.Inputs.OfType<WelreVio.Program.MacrofilterVariantEndPortProperty>())
								property.ArraysSynchronizedMarkedManually = doMark;
							foreach (var property in arraySync.Problem.Inputs.OfType<WelreVio.Program.FilterInstanceInput>())
								property.ArraysSynchronizedMarkedManually = doMark;
						}
						finally
						{
							macrofilter.ParentProgram.ChangeService.EndTransaction();
						}
					}
				},
				new EditorToolStripItemDescription() { Disabled = arraySync == null, Group = ToolStripItemGroup.ArraySync, Hint = toolTip });
		}

		/// <summary>
		/// There are three outcomes. With several connections, a submenu lists one removal item per
		/// connection, then "Remove All", which disconnects the whole output. With exactly one
		/// connection, a direct item is returned. With a null or unconnected output, a disabled
		/// item is returned.
		/// </summary>
		private ToolStripItem RemoveConnections(OutputPort output, MacrofilterVariant macrofilterVariant)
		{
			if (output != null && output.IsConnected)
			{
				if (output.Connections.Count > 1)
				{
					var removeAllConnectionItem = new ToolStripMenuItem(Translator.Tr("Remove All"), WelreVio.Properties.Resources.remove_all_connections, (sender, args) => programModifier.DisconnectOutput(output, macrofilterVariant))
					{ Tag = ToolStripItemGroup.Port };
					var removeConnectionItem = new ToolStripMenuItem(Translator.Tr("Remove Connection To"), WelreVio.Properties.Resources.delete)
					{ Tag = ToolStripItemGroup.Port };
					// Only connections whose destination lies outside any variant or inside the
					// current variant get their own item. "Remove All" goes through
					// DisconnectOutput instead.
					foreach (var c in output.Connections.Where(c => c.DestinationPort.ParentMacroVariant == null || c.DestinationPort.ParentMacroVariant == macrofilterVariant))
					{
						var foreachConnection = c;
						// Each click handler captures its own connection, so every item removes
						// the connection it names.
						var item = new ToolStripMenuItem(foreachConnection.DestinationPort.ShortLocationDescription, WelreVio.Properties.Resources.delete, (sender, args) => programModifier.RemoveConnection(foreachConnection));
						removeConnectionItem.DropDownItems.Add(item);
					}

					removeConnectionItem.DropDownItems.Add(new ToolStripSeparator());
					removeConnectionItem.DropDownItems.Add(removeAllConnectionItem);
					return removeConnectionItem;
				}

				{
					// This block runs only when there is exactly one connection, because the case
					// with more than one has already returned.
					var foreachConnection = output.Connections.First();
					return new ToolStripMenuItem(Translator.Tr("Remove Connection to") + " " + foreachConnection.DestinationPort.ShortLocationDescription, WelreVio.Properties.Resources.delete, (sender, args) => programModifier.RemoveConnection(foreachConnection))
					{ Tag = ToolStripItemGroup.Port };
				}
			}

			return CreateDisabledItem(Translator.Tr("Remove Connections"), ToolStripItemGroup.Port);
		}

		/// <summary>
		/// Builds the dotted path "Name.property" and looks it up on the owning filter or
		/// macrofilter start ports. For example, "Result" and "Width" give "Result.Width". Any
		/// other kind of port yields null.
		/// </summary>
		private Port FindPropertyOutput(Port port, string propertyName)
		{
			if (port is FilterInstanceOutput)
			{
				return (port as FilterInstanceOutput).ParentFilter.FindOutput(port.Name + "." + propertyName);
			}

			if (port is VariantStartPort)
			{
				var output = port as VariantStartPort;
				return output.ParentMacro.FindStartPort(output.Name + "." + propertyName);
			}

			return null;
		}

		private void PaintDataSource(ToolStripItem portItem, ILabelablePort lport, Graphics graphics)
		{
			var textSize = TextRenderer.MeasureText(graphics, lport.DataSourceLabel, portItem.Font);
			// The label colour is blended halfway towards white. The using block disposes the pen
			// after painting.
			var color = RGBColor.Blend(programModifier.ProgramView.DataSourceColorProvider.GetLabelColor(lport), Color.White, 0.5f);
			// The label starts one and a half item heights to the right, past the image, minus 2
			// pixels rescaled for DPI. It is centred vertically, so with Height 22 it starts 33 −
			// 2 scaled pixels after ContentRectangle.X.
			var position = new Rectangle(portItem.ContentRectangle.X + portItem.Height + portItem.Height / 2 - TallaRo.Controls.HighDPIHelper.Rescale(2),
				portItem.ContentRectangle.Y + (portItem.ContentRectangle.Height - textSize.Height) / 2,
				textSize.Width, textSize.Height);
			using (var pen = new Pen(color))
			{
				PortPainter.PaintPortDataSource(graphics, lport.DataSourceLabel, portItem.Font, position, pen, portItem.ForeColor, color);
			}
		}


		private void PopulateVirtualOutputToolStrip(IEnumerable<ProgramAnalysis.OutputProperty> members, PinDataType dataType,
			ToolStripMenuItem menuItem, string property, bool skipStatusOutputs, Func<string, string, ToolStripMenuItem> createMenuItem)
		{
			foreach (var filterInstanceOutput in members)
			{
				// The full path joins the parent prefix and the member name: prefix "Box" with
				// member "Origin" gives "Box.Origin", and an empty prefix gives just "Origin".
				var fullProperty = string.IsNullOrEmpty(property) ? filterInstanceOutput.Name : property + "." + filterInstanceOutput.Name;
				var item = createMenuItem.Invoke(filterInstanceOutput.Name, fullProperty);
				// Enabled items recurse with the longer path as prefix, which builds the nested
				// submenus. Disabled items are disposed and never added, so their members are
				// never listed.
				if (item.Enabled)
				{
					PopulateVirtualOutputsMenu(item, dataType, fullProperty, skipStatusOutputs, createMenuItem);
					menuItem.DropDownItems.Add(item);
				}
				else
				{
					item.Dispose();
				}
			}
		}


		private void PopulateVirtualOutputsMenu(ToolStripMenuItem parentMenuItem, PinDataType dataType, string property, bool skipStatusOutputs, Func<string, string, ToolStripMenuItem> createMenuItem)
		{
			if (dataType == null || !dataType.IsValid)
				return;
			// Starts from all property families and removes the Status family when
			// skipStatusOutputs is set. Hidden properties are dropped as well.
			const ProgramAnalysis.OutputPropertyFamily filterOutputPropertyFamilyMask = ProgramAnalysis.OutputPropertyFamily.All;
			var properties = WelreVio.ProgramAnalysis.StructOutputAnalyzer.EnumerateProperties(
					dataType, skipStatusOutputs ? (filterOutputPropertyFamilyMask & ~ProgramAnalysis.OutputPropertyFamily.Status) : filterOutputPropertyFamilyMask, property, false)
				.Where(p => !p.IsHidden);
			// The Closing handler is attached only to enabled parents that actually have members
			// to list.
			if (parentMenuItem.Enabled && properties.Any())
				parentMenuItem.DropDown.Closing += DropDown_Closing;

			PopulateVirtualOutputToolStrip(properties, dataType, parentMenuItem, property, skipStatusOutputs, createMenuItem);
		}


		public void PopulateVirtualOutputsStripItem(FilterInstanceOutput port, ToolStripMenuItem menuItem, bool skipStatusOutputs)
		{
			// Generic ports get no submenu.
			if (port.DataType.IsGeneric)
				return;

			FilterInstanceOutput basePort;
			PortPropertyName propertyPrefix = PortPropertyName.Empty;
			PinDataType type;
			// For a virtual output, the type comes from its base output and the port's own
			// property becomes the prefix. The submenu then lists only the members below that
			// property.
			if (port.IsVirtual)
			{
				basePort = port.ParentFilter.FindOutput(port.PropertyBaseName);
				type = StructAnalyzer.GetBasePortType(basePort.OutputType.Type, basePort.ParentFilter.TypeParam);
				propertyPrefix = port.Property;
			}
			else
			{
				basePort = port;
				type = StructAnalyzer.GetBasePortType(port.OutputType.Type, port.ParentFilter.TypeParam);
			}

			PopulateVirtualOutputsMenu(menuItem, type, propertyPrefix.ToString(), skipStatusOutputs, (member, fullProperty) =>
			{
				// A null propertyPort means no output exists yet for this path.
				var propertyPort = basePort.ParentFilter.FindOutput(basePort.Name + "." + fullProperty);

				var outputItem = new ToolStripMenuItem(propertyPort?.HasLabel == true ? propertyPort.DataSourceLabel : member,
					basePort.IsDiagnostic ? WelreVio.Resources.ProgramEditor.port_diag : WelreVio.Resources.ProgramEditor.port_out,
					(sender, args) =>
					{
						var selectedMenuItem = sender as ToolStripMenuItem;
						if (selectedMenuItem != null)
						{
							// Ordinary members (neither status nor statistics), and existing
							// invalid ports, are added or removed through ManageVirtualOutputPort
							// according to the new checked state. Existing status or statistics
							// ports only have their visibility toggled.
							if ((!StructOutputAnalyzer.IsStatusName(fullProperty) &&
							     !StructOutputAnalyzer.IsStatisticsName(fullProperty)) ||
							    (propertyPort != null && !propertyPort.IsValid))
								programModifier.ManageVirtualOutputPort(basePort, (PortPropertyName)fullProperty, selectedMenuItem.Checked);
							else if (propertyPort != null)
								programModifier.ChangePortVisibility(propertyPort, selectedMenuItem.Checked);
						}
						// When an item is unchecked, its status-named children are removed, and
						// its dropdown is hidden once it is empty.
						if (!selectedMenuItem.Checked)
						{
							foreach (var item in selectedMenuItem.DropDownItems.OfType<ToolStripMenuItem>().Where(item => StructOutputAnalyzer.IsStatusName(item.Text)).ToArray())
							{
								selectedMenuItem.DropDownItems.Remove(item);
							}
							if (!selectedMenuItem.HasDropDownItems && selectedMenuItem.HasDropDown)
								selectedMenuItem.DropDown.Hide();
						}
					})
				{
					// An item is checked when its output exists and is either an ordinary member
					// or not hidden. Ordinary members are always enabled. Status and statistics
					// members are enabled only when they are not being skipped and their port
					// already exists.
					Checked = propertyPort != null &&
					          ((!StructOutputAnalyzer.IsStatusName(fullProperty) && !StructOutputAnalyzer.IsStatisticsName(fullProperty))
					           || !propertyPort.IsHidden),
					CheckOnClick = true,
					Enabled = ((StructOutputAnalyzer.IsStatusName(fullProperty) || StructOutputAnalyzer.IsStatisticsName(fullProperty)) && (!skipStatusOutputs && propertyPort != null))
					          || (!StructOutputAnalyzer.IsStatusName(fullProperty) && !StructOutputAnalyzer.IsStatisticsName(fullProperty)),
				};

				// Labeled ports draw their data-source label over the item and show the full path
				// as a tooltip.
				if (propertyPort != null && propertyPort.HasLabel)
				{
					outputItem.Paint += (s, e) => PaintDataSource(outputItem, propertyPort, e.Graphics);
					outputItem.ToolTipText = fullProperty;
				}

				return outputItem;
			});
		}
	}
}
