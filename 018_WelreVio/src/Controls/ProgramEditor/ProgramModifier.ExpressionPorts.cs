/*
 * Builds the pick-a-port menu shown when a connection drag ends on a filter instance, and creates
 * new ports on expression, macrofilter and global parameter access blocks. ChooseExistingPortAsync
 * collects menu items whose Tag holds a delegate returning a port: entries that create a port come
 * first, then the block's existing ports, and Choose runs the delegate of the picked item. Whether
 * a global parameter entry is enabled is tested on a clone of the program from
 * CreateModelDeepCopy, with trial ports added to the clone's sibling of the access item.
 * AddExpressionPort derives a type and default name from the drag start through
 * GetStartElementDataType and GetStartElementName, then calls AddExpressionInput or
 * AddExpressionOutput. GetParameterAccessPort and AddGlobalParameterAccessPort add ports to access
 * blocks; the first creates a global parameter when it is given none.
 */
using TallaRo.Controls;
using WelreVio.Controls.ProgramEditor.ConnectionLines;
using WelreVio.Controls.ProgramEditor.Dialogs;
using WelreVio.Expressions;
using WelreVio.Program;
using WelreVio.Repository;
using Garmetra;
using ZENLEVIO.Common;
using ZENLEVIO.Forms;
using HMI.Design;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace WelreVio.Controls.ProgramEditor
{
	public partial class ProgramModifier
	{
		/// <summary>
		/// Returns the port from the delegate of the picked entry, or null when there is nothing to
		/// offer. num counts the creation entries placed at the front of the list, and Choose
		/// receives the entries after them through Skip(num).
		/// </summary>
		private async Task<Port> ChooseExistingPortAsync(IConnectionMaker connectionMaker, MacrofilterVariant variant)
		{
			List<ToolStripItem> items = new List<ToolStripItem>();
			int num = 0;
			ProgramModel clone = null;
			// The clone is built on every call, although only the parameter access branch reads
			// it.
			clone = variant.ParentProgram.CreateModelDeepCopy();
			clone.CreateMacroDefaultInstances();
			if (connectionMaker.EndElement.Type == ProgramElementType.FilterInstance && connectionMaker.EndElement.FilterInstance.FilterType.FilterKind == FilterKind.MacroFilter)
			{
				// Dragging from an output offers a new input, otherwise a new output. The delegate
				// ignores its argument and wraps the synchronous AddMacrofilterPort result in a
				// finished task.
				items.Add(new ToolStripMenuItem(connectionMaker.IsRootAnOutput ? (Translator.Tr("New Macrofilter Input") + "...") : (Translator.Tr("New Macrofilter Output") + "..."), connectionMaker.IsRootAnOutput ? Properties.Resources.add_macrofilterInput : Properties.Resources.add_macrofilterOutput)
				{
					Tag = (Func<ToolStripItem, Task<Port>>)((ToolStripItem _) => Task.FromResult(AddMacrofilterPort(connectionMaker, variant)))
				});
				num++;
			}
			else if (connectionMaker.EndElement.Type == ProgramElementType.FilterInstance && connectionMaker.EndElement.FilterInstance.FilterType.FilterKind == FilterKind.ExpressionsFilter)
			{
				items.Add(new ToolStripMenuItem(connectionMaker.IsRootAnOutput ? (Translator.Tr("New Input") + "...") : (Translator.Tr("New Output") + "..."))
				{
					// AddExpressionPort is already asynchronous, so its task is returned directly
					// instead of being wrapped.
					Tag = (Func<ToolStripItem, Task<Port>>)((ToolStripItem _) => AddExpressionPort(connectionMaker, variant))
				});
				num++;
			}
			else if (connectionMaker.EndElement.Type == ProgramElementType.FilterInstance && connectionMaker.EndElement.FilterInstance.FilterType.FilterKind == FilterKind.ParameterAccessBlock)
			{
				if (connectionMaker.EndElement.FilterInstance.FilterType is GlobalParameterAccessRepoItem globalParameterAccessRepoItem)
				{
					// Keeps only parameters that CanAddGlobalParameter accepts, discarding its
					// reason text, and sorts them by name for the menu.
					IOrderedEnumerable<GlobalParameterPort> source = from _parameter in variant.ParentProgram.AllGlobalParameters
																	 where globalParameterAccessRepoItem.CanAddGlobalParameter(_parameter, out _)
																	 orderby _parameter.Name
																	 select _parameter;
					GlobalParameterAccessRepoItem siblingAccessItem = globalParameterAccessRepoItem.FindSibling(clone);
					FilterInstance siblingInstance = connectionMaker.EndElement.FilterInstance.FindSibling(clone);
					if (globalParameterAccessRepoItem.IsWriteBlock)
					{
						foreach (GlobalParameterPort parameter2 in source)
						{
							// Parameters that already have an input on this access block get no
							// entry.
							if (globalParameterAccessRepoItem.FindInput(parameter2) == null)
							{
								GlobalParameterPort siblingParameter = parameter2.FindSibling(clone) as GlobalParameterPort;
								// The trial input lives on the clone's sibling access item.
								// Enabled then needs at least one dragged output, and every one of
								// them, mapped into the clone, must be able to connect to that
								// trial input on the sibling instance.
								var siblingInput = siblingAccessItem.AddInput(siblingParameter);
								items.Add(new ToolStripMenuItem(parameter2.Name, ProgramView.ViewController.ContextMenuBuilder.GetParameterMenuItemImage(parameter2))
								{
									Tag = (Func<ToolStripItem, Task<Port>>)((ToolStripItem _) => Task.FromResult<Port>(GetParameterAccessPort(connectionMaker, parameter2))),
									Enabled = connectionMaker.Outputs.Any() && connectionMaker.Outputs.All((OutputPort _output) => clone.CanConnectPorts(_output.FindSibling(clone), siblingInstance.FindInput(siblingInput)))
								});
							}
						}
					}
					else
					{
						foreach (GlobalParameterPort parameter3 in source)
						{
							// Same as the write branch, mirrored: parameters that already have an
							// output get no entry, and every dragged input must accept the clone's
							// trial output.
							if (globalParameterAccessRepoItem.FindOutput(parameter3) == null)
							{
								GlobalParameterPort siblingParameter = parameter3.FindSibling(clone) as GlobalParameterPort;
								var siblingOutput = siblingAccessItem.AddOutput(siblingParameter);
								items.Add(new ToolStripMenuItem(parameter3.Name, ProgramView.ViewController.ContextMenuBuilder.GetParameterMenuItemImage(parameter3))
								{
									Tag = (Func<ToolStripItem, Task<Port>>)((ToolStripItem _) => Task.FromResult<Port>(GetParameterAccessPort(connectionMaker, parameter3))),
									Enabled = connectionMaker.Inputs.Any() && connectionMaker.Inputs.All((InputPort _input) => clone.CanConnectPorts(siblingInstance.FindOutput(siblingOutput), _input.FindSibling(clone)))
								});
							}
						}
					}
					// The separator goes in only when parameter entries exist. The creation entry
					// is then inserted at index 0 above it, giving the order New Global Parameter,
					// separator, parameters.
					if (items.Any())
					{
						items.Insert(0, new ToolStripSeparator());
					}
					items.Insert(0, new ToolStripMenuItem(Translator.Tr("New Global Parameter") + "...", Properties.Resources.add_globalparameter)
					{
						Tag = (Func<ToolStripItem, Task<Port>>)((ToolStripItem _) => Task.FromResult<Port>(GetParameterAccessPort(connectionMaker, null)))
					});
					num++;
				}
			}
			// Separates the creation and parameter entries from the existing-port entries that
			// follow.
			if (items.Any())
			{
				items.Add(new ToolStripSeparator());
			}
			if (connectionMaker.IsRootAnOutput)
			{
				// Dragging from an output lists the block's non-internal inputs, each enabled only
				// if the drag can connect to it. ToList takes a snapshot before items are built.
				foreach (FilterInstanceInput input in (from _input in connectionMaker.EndElement.FilterInstance.Inputs
													   where !_input.IsInternal
													   select _input).ToList())
				{
					items.Add(new ToolStripMenuItem(input.Name, Resources.ProgramEditor.port_in)
					{
						Tag = (Func<ToolStripItem, Task<Port>>)((ToolStripItem item) => Task.FromResult<Port>(input)),
						Enabled = connectionMaker.CanConnectWith(input)
					});
				}
			}
			else
			{
				foreach (FilterInstanceOutput output in (from ot in connectionMaker.EndElement.FilterInstance.Outputs
														 where !ot.IsVirtual
														 select ot).ToList())
				{
					// An output entry also carries a submenu filled by AddConnectionElements. It
					// stays enabled if any direct submenu item is enabled, even when the output
					// itself cannot take the connection.
					ToolStripMenuItem localSubmenu = new ToolStripMenuItem(output.Name, Resources.ProgramEditor.port_out)
					{
						Tag = (Func<ToolStripItem, Task<Port>>)((ToolStripItem item) => Task.FromResult<Port>(output))
					};
					AddConnectionElements(output, PortPropertyName.Empty, localSubmenu);
					localSubmenu.Enabled = ((localSubmenu.DropDownItems.Count > 0 && localSubmenu.DropDownItems.OfType<ToolStripMenuItem>().Any((ToolStripMenuItem si) => si.Enabled)) || connectionMaker.CanConnectWith(output));
					items.Add(localSubmenu);
				}
			}
			// Drops a trailing separator. For example, an expression block with no listed ports
			// would otherwise end with the separator added above. It is disposed because it is
			// never shown.
			if (items.LastOrDefault() is ToolStripSeparator toolStripSeparator)
			{
				items.Remove(toolStripSeparator);
				toolStripSeparator.Dispose();
			}
			if (items.Any())
			{
				// The selector runs the Tag delegate of the picked item; items without such a Tag,
				// like separators, give null through the null-conditional call.
				return await Choose<Port>(connectionMaker.ProbeLocation, items, (ToolStripItem item) => (item.Tag as Func<ToolStripItem, Task<Port>>)?.Invoke(item), items.Skip(num));
			}
			return null;
		}

		/// <summary>
		/// Offers global parameters the access item lacks, limited to public ones or those of the
		/// viewed macrofilter's module. In an encrypted module only that module's own parameters
		/// qualify. The creation entry calls CreateGlobalParameter with a null name, and the menu
		/// opens at the element's bottom-left corner.
		/// </summary>
		private async Task<GlobalParameterPort> SelectGlobalParameter(IHotActionElement element, GlobalParameterAccessRepoItem accessItem)
		{
			List<ToolStripItem> items = ProgramView.ViewController.ContextMenuBuilder.GetGlobalParameterItems(from _parameter in ProgramView.ViewSource.Macrofilter.ParentProgram.AllGlobalParameters
																											  where !ProgramView.ViewSource.Macrofilter.ParentModule.IsEncrypted || _parameter.ParentModule == ProgramView.ViewSource.Macrofilter.ParentModule
																											  where _parameter.Access == GlobalParameterAccess.Public || _parameter.ParentModule == ProgramView.ViewSource.Macrofilter.ParentModule
																											  where !accessItem.HasParameter(_parameter)
																											  select _parameter, (GlobalParameterPort _parameter) => (Func<ToolStripItem, Task<GlobalParameterPort>>)((ToolStripItem _) => Task.FromResult(_parameter)), () => (Func<ToolStripItem, Task<GlobalParameterPort>>)((ToolStripItem _) => Task.FromResult(CreateGlobalParameter(ProgramView.MacrofilterVariant.ParentModule, null))), null);
			return await Choose<GlobalParameterPort>(new Point(element.Bounds.X, element.Bounds.Y + element.Bounds.Height), items, (ToolStripItem item) => (item.Tag as Func<ToolStripItem, Task<GlobalParameterPort>>)?.Invoke(item), items.Skip(1));
		}

		private PinDataType GetStartElementDataType(IConnectionMaker connectionMaker, bool effectiveType)
		{
			// With effectiveType set and a FilterInstanceOutput as start port, that output's
			// DataType replaces StartElementType.
			PinDataType result = (effectiveType && connectionMaker.StartElement.IsPort && connectionMaker.StartElement.Port is FilterInstanceOutput filterInstanceOutput) ? filterInstanceOutput.DataType : connectionMaker.StartElementType;
			// Because of the else-if, an HMI output with UnknownType takes the connector's type
			// and skips the user-type branch. A user-type start element otherwise always yields a
			// PinDataType named after that user type.
			if (result == PinDataType.UnknownType && connectionMaker.StartElement.IsHmiOutput)
			{
				result = ((HMIOutputConnector)connectionMaker.StartElement.HmiOutput).GetDataType();
			}
			else if (connectionMaker.StartElement.Type == ProgramElementType.UserType)
			{
				result = new PinDataType(connectionMaker.StartElement.UserType.Name);
			}
			return result;
		}

		/// <summary>
		/// Picks the name used to build default port names. StartElementName is the base, but the
		/// user-type name or a labelled output's DataSourceLabel replace it even when it is
		/// non-empty. Only the HMI name fills in for an empty one.
		/// </summary>
		private string GetStartElementName(IConnectionMaker connectionMaker)
		{
			string text = connectionMaker.StartElementName;
			if (string.IsNullOrEmpty(text) && connectionMaker.StartElement.IsHmiOutput)
			{
				text = connectionMaker.StartElement.HmiOutput.GetName();
			}
			else if (connectionMaker.StartElement.Type == ProgramElementType.UserType)
			{
				text = connectionMaker.StartElement.UserType.Name;
			}
			else if (connectionMaker.StartElement.IsOutputPort)
			{
				ILabelablePort labelSource = connectionMaker.StartElement.Port.GetLabelSource();
				if (labelSource != null && labelSource.HasLabel)
				{
					text = labelSource.DataSourceLabel;
				}
			}
			return text;
		}

		/// <summary>
		/// Returns the instance-side port of the new expression port, or null when nothing was
		/// added, for example when the module is not editable or a dialog is cancelled.
		/// </summary>
		public async Task<Port> AddExpressionPort(IConnectionMaker connectionMaker, MacrofilterVariant variant)
		{
			bool isRootAnOutput = connectionMaker.IsRootAnOutput;
			// globalParameterTypeDefined is true only when the drag started from a global parameter access whose
			// effective type is defined. The null PinDataType relies on IsDefined being callable
			// on null, which is an extension call.
			bool globalParameterTypeDefined = ((connectionMaker.StartElement.Type != ProgramElementType.GlobalParameter) ? null : connectionMaker.StartElement.Port.DataType).IsDefined();
			// applyPinDataType decides whether the chosen pinDataType is written onto the new port after
			// creation.
			bool applyPinDataType = true;
			if (isRootAnOutput)
			{
				// Generic types are dropped and ranged types reduced with GetNonRangedType. After
				// the check below, only an array type is still applied to the new output.
				PinDataType pinDataType = GetStartElementDataType(connectionMaker, true);
				if (pinDataType != null && pinDataType.IsGeneric)
				{
					pinDataType = null;
				}
				if (pinDataType != null)
				{
					pinDataType = pinDataType.GetNonRangedType();
				}
				// Non-array types are not forced on a new output. It becomes the parameter's
				// effective type or UnknownType, and applyPinDataType is cleared so DataType is not
				// overwritten afterwards.
				if (pinDataType != null && !pinDataType.IsArray)
				{
					pinDataType = ((!globalParameterTypeDefined) ? PinDataType.UnknownType : connectionMaker.StartElement.Port.DataType);
					applyPinDataType = false;
				}
				PinDataType dataType = pinDataType;
				// openEditor is false, so the output is added directly. Its default name is built
				// from "out" and the start element's name.
				ExpressionOutput expressionOutput = await AddExpressionOutput(connectionMaker.EndElement.FilterInstance, GetDefaultPortName((ExpressionRepoItem)connectionMaker.EndElement.FilterInstance.FilterType, "out", GetStartElementName(connectionMaker)), false, dataType);
				if (expressionOutput != null)
				{
					// The repository output is mapped to the filter instance's port, which is what
					// callers connect to.
					FilterInstanceOutput filterInstanceOutput = connectionMaker.EndElement.FilterInstance.FindOutput(expressionOutput);
					if (applyPinDataType)
					{
						expressionOutput.Type = pinDataType;
					}
					return filterInstanceOutput;
				}
			}
			else
			{
				// Inputs use StartElementType as is, without the effective output type.
				PinDataType pinDataType = GetStartElementDataType(connectionMaker, false);
				if (pinDataType != null && pinDataType.IsGeneric)
				{
					pinDataType = null;
				}
				// A generic or missing start type falls back to the parameter's type for the
				// dialog only, since applyPinDataType is cleared.
				if (pinDataType == null && globalParameterTypeDefined)
				{
					pinDataType = connectionMaker.StartElement.Port.DataType;
					applyPinDataType = false;
				}
				if (((FilterInstanceInput)connectionMaker.StartElement.Port).DataType == PinDataType.UnknownType)
				{
					applyPinDataType = false;
				}
				// The parameter's type goes in as fullDataType so the dialog can preselect from
				// both types.
				ExpressionInput expressionInput = AddExpressionInput(connectionMaker.EndElement.FilterInstance, GetDefaultPortName((ExpressionRepoItem)connectionMaker.EndElement.FilterInstance.FilterType, "in", GetStartElementName(connectionMaker)), pinDataType, globalParameterTypeDefined ? connectionMaker.StartElement.Port.DataType : null);
				if (expressionInput != null)
				{
					FilterInstanceInput filterInstanceInput = connectionMaker.EndElement.FilterInstance.FindInput(expressionInput);
					// With a typed global parameter start and no applied type, the input is reset
					// to UnknownType, whatever the dialog chose.
					if (!applyPinDataType && globalParameterTypeDefined)
					{
						expressionInput.Type = PinDataType.UnknownType;
					}
					if (applyPinDataType)
					{
						expressionInput.Type = pinDataType;
					}
					return filterInstanceInput;
				}
			}
			return null;
		}

		/// <summary>
		/// Shows the modal input dialog and returns its ExpressionInput only on OK. It returns null
		/// when the module is not editable or the dialog is cancelled, and throws for
		/// non-expression instances.
		/// </summary>
		public ExpressionInput AddExpressionInput(FilterInstance expressionInstance, string name, PinDataType dataType = null, PinDataType fullDataType = null)
		{
			if (expressionInstance.FilterType.FilterKind != FilterKind.ExpressionsFilter)
			{
				throw new ArgumentException("Cannot add expression input to filter instance that is not an expression");
			}
			if (!IsEditable(expressionInstance.ParentModule))
			{
				return null;
			}
			ExpressionInputForm expressionInputForm = new ExpressionInputForm(expressionInstance.FilterType as ExpressionRepoItem, expressionInstance.ParentProgram.GetUsedTypeNames(true), PinDataTypesHelper.GetPossiblePortTypeNames(false), UserTypeRepository.GetUserTypeNames(), ProblemVisualiser, null, name);
			// A non-generic full type lets the form set up its selection from both types.
			// Otherwise only a non-generic dataType is preset, else none.
			if (fullDataType != null && !fullDataType.IsGeneric)
			{
				expressionInputForm.InitTypeSelection(dataType, fullDataType);
			}
			else
			{
				expressionInputForm.DataType = ((dataType != null && !dataType.IsGeneric) ? dataType : null);
			}
			if (expressionInputForm.ShowDialog() == DialogResult.OK)
			{
				return expressionInputForm.ExpressionInput;
			}
			return null;
		}

		/// <summary>
		/// Without openEditor the output is added at once with UnknownType when no type is given.
		/// With openEditor a line "name[: type] = " is appended in the expression editor and the
		/// method waits for the editor to close.
		/// </summary>
		public async Task<ExpressionOutput> AddExpressionOutput(FilterInstance expressionInstance, string name, bool openEditor, PinDataType dataType = null)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentNullException("name");
			}
			if (expressionInstance == null)
			{
				throw new ArgumentNullException("expressionInstance");
			}
			if (!(expressionInstance.FilterType is ExpressionRepoItem expressionRepoItem))
			{
				throw new ArgumentException("Cannot add expression output to filter instance that is not an expression", "expressionInstance");
			}
			if (!IsEditable(expressionInstance.ParentModule))
			{
				return null;
			}
			if (openEditor)
			{
				// The semaphore starts empty with a maximum of 1, and the Closed handler releases
				// it. WaitAsync below therefore resumes only after the session ends. If
				// EditElement gives no string value session, null is returned without waiting.
				using (SemaphoreSlim semaphoreSlim = new SemaphoreSlim(0, 1))
				{
					if (ProgramView.EditElement(ModelElementHostProvider.ToElementHost(expressionRepoItem)) is IValueSession<string> valueSession)
					{
						valueSession.Closed += delegate
						{
							semaphoreSlim.Release();
						};
						if (valueSession.Control is ITextControl textControl)
						{
							StringBuilder stringBuilder = new StringBuilder(textControl.Text);
							if (stringBuilder.Length > 0)
							{
								stringBuilder.AppendLine();
							}
							// selectionStart marks where the new line starts, so the selection can cover the
							// inserted name. For example, text "a = 1" plus a newline gives selectionStart 7
							// on Windows; with "outX" the selection starts at 10 and has length 1,
							// covering only "X".
							int selectionStart = stringBuilder.Length;
							if (ProgramView.Canvas.Settings.EditorViewType == EditorViewType.Compact)
							{
								// In compact view the name becomes a unique label built from its
								// text after the first three characters.
								name = DataSourceHelper.CreateUniqueLabelName(ProgramView.ViewSource.Macrofilter.Variants, name.Substring("out".Length));
							}
							stringBuilder.Append(name);
							if (dataType != null)
							{
								stringBuilder.AppendFormat(": {0}", dataType.GetTypeName());
							}
							stringBuilder.Append(" = ");
							textControl.Text = stringBuilder.ToString();
							int selectionLength = name.Length;
							// The "out" prefix is left unselected, so only the part after it is
							// selected for typing over.
							if (name.StartsWith("out"))
							{
								int length = "out".Length;
								selectionStart += length;
								selectionLength -= length;
							}
							ProgramView.Canvas.GetControl().Refresh();
							textControl.TextBox.Refresh();
							textControl.TextBox.Select();
							textControl.SelectText(selectionStart, selectionLength);
							textControl.Intellisense?.Colorize(textControl.TextBox);
						}
						await semaphoreSlim.WaitAsync();
						// The result is read after the editor closes: the instance's last output,
						// as an ExpressionOutput, or null if there is none or it is another kind.
						return expressionInstance.Outputs.LastOrDefault()?.OutputType as ExpressionOutput;
					}
					return null;
				}
			}
			return expressionRepoItem.AddOutput(name, dataType ?? PinDataType.UnknownType);
		}

		/// <summary>
		/// Adds a port for the parameter to the end element's access block and returns the
		/// instance-side port. It returns null for other block types, when no parameter results, or
		/// when the added port is neither input nor output.
		/// </summary>
		public Port GetParameterAccessPort(IConnectionMaker connectionMaker, GlobalParameterPort parameter)
		{
			if (!(connectionMaker.EndElement.FilterInstance.FilterType is GlobalParameterAccessRepoItem globalParameterAccessRepoItem))
			{
				return null;
			}
			if (parameter == null && IsEditable(ProgramView.ViewSource.Macrofilter.ParentModule))
			{
				try
				{
					PinDataType pinDataType = GetStartElementDataType(connectionMaker, true);
					if (pinDataType != null && pinDataType.IsGeneric)
					{
						pinDataType = null;
					}
					if (pinDataType != null)
					{
						pinDataType = pinDataType.GetNonRangedType();
					}
					// The array flag comes from StartElementType, not from the effective type
					// computed above.
					bool defaultAsArray = connectionMaker.StartElementType != null && connectionMaker.StartElementType.IsArray;
					string startElementName = GetStartElementName(connectionMaker);
					string defaultName = GetDefaultPortName(globalParameterAccessRepoItem, "Global", ProgramModel.CreatePortName(startElementName, defaultAsArray, true));
					// The parameter's initial value is new data of the derived type, or null when
					// no type could be derived.
					Garmetra.Data data = pinDataType?.ToGarmetraType().NewData();
					parameter = CreateGlobalParameter(connectionMaker.EndElement.FilterInstance.ParentModule, defaultName, pinDataType, data);
					// A parameter outside the end element's module that is private is refused with
					// a message and not used.
					if (parameter != null && parameter.ParentModule != connectionMaker.EndElement.ParentMacrofilter.ParentModule && parameter.Access == GlobalParameterAccess.Private)
					{
						ZENLEVIO.Forms.MessageBox.Show(parentControl, "", Translator.Tr("Inaccessible Global Parameter"), Translator.Tr("Use of Global Parameters private in other modules is forbidden."), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						parameter = null;
					}
				}
				catch (Exception ex)
				{
					ZENLEVIO.Forms.MessageBox.Show(parentControl, "", Translator.Tr("Unable to create Global Parameter"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
			if (parameter != null)
			{
				bool isWriteBlock = globalParameterAccessRepoItem.IsWriteBlock;
				// A write block gets an input for the parameter, a read block an output.
				IRepoPort repoPort = isWriteBlock ? globalParameterAccessRepoItem.AddInput(parameter) : globalParameterAccessRepoItem.AddOutput(parameter);
				if (repoPort is IRepoInput repoInput)
				{
					return connectionMaker.EndElement.FilterInstance.FindInput(repoInput);
				}
				if (repoPort is IRepoOutput repoOutput)
				{
					return connectionMaker.EndElement.FilterInstance.FindOutput(repoOutput);
				}
			}
			return null;
		}

		/// <summary>
		/// async void, so callers cannot await it or observe its exceptions. It does nothing when
		/// the module is not editable or no parameter is chosen.
		/// </summary>
		public async void AddGlobalParameterAccessPort(IHotActionElement senderLink, GlobalParameterAccessRepoItem accessItem)
		{
			if (IsEditable(ProgramView.ViewSource.Macrofilter.ParentModule))
			{
				GlobalParameterPort parameter = await SelectGlobalParameter(senderLink, accessItem);
				if (!(parameter == null))
				{
					// The refusal reason from CanAddGlobalParameter is shown instead of adding the
					// port; exceptions from adding are shown the same way.
					if (!accessItem.CanAddGlobalParameter(parameter, out string message))
					{
						ZENLEVIO.Forms.MessageBox.Show(Translator.Tr("Cannot add a new port"), message, MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
					else
					{
						try
						{
							if (accessItem.IsWriteBlock)
							{
								accessItem.AddInput(parameter);
							}
							else
							{
								accessItem.AddOutput(parameter);
							}
						}
						catch (Exception ex)
						{
							ZENLEVIO.Forms.MessageBox.Show(Translator.Tr("Cannot add a new port"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Hand);
						}
					}
				}
			}
		}
	}
}
