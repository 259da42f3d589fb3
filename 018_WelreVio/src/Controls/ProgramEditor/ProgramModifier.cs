/*
 * Handles edits to a program's ports and filter instances from the editor: it decides whether
 * editing is allowed, moves port values and filter instances through the clipboard, and runs the
 * dialogs that redefine links, macrofilter inputs and outputs. Most edit entry points call
 * IsEditable first; that may close an open inline editor, refuse locked or non-main modules, or
 * ask subscribers of ProgramStopRequested to stop a running program. Type and name changes go
 * through UserActionValidator, which tries the change on each sibling element and reports
 * connections it would invalidate through ProblemVisualiser before the real element is changed.
 * Pasted filters become the new selection in selectionService.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WelreVio.Data;
using WelreVio.Expressions;
using WelreVio.Program;
using WelreVio.Repository;
using ZENLEVIO.Common;
using ZENLEVIO.Forms;
using Garmetra;
using WelreVio.Source.Executor;
using static ZENLEVIO.Common.Translator;
using MessageBox = ZENLEVIO.Forms.MessageBox;

namespace WelreVio.Controls.ProgramEditor
{
	public partial class ProgramModifier
	{
		#region private fields

		private readonly IProgramHighlightService highlightService;
		private readonly IProgramSelectionService selectionService;
		/// <summary>
		/// Owner control passed to the port lock wait and to UserActionValidator for their dialogs.
		/// </summary>
		private readonly Control parentControl;

		#endregion

		#region events

		/// <summary>
		/// Raised by IsEditable only while Readonly is set; a handler that sets Cancel to true
		/// keeps the program read-only and blocks the edit.
		/// </summary>
		public event ProgramStopRequestEventHandler ProgramStopRequested;
		/// <summary>
		/// Raised by EditMacrofilterInput after the new definition has been applied without an
		/// exception.
		/// </summary>
		public event EventHandler BlockPortModified;

		private void OnBlockPortModified()
		{
			if (BlockPortModified != null)
				BlockPortModified(this, EventArgs.Empty);
		}

		#endregion

		#region public properties

		public IEditorResourcesProvider ImageProvider { get; set; }
		public IProgramView ProgramView { get; set; }

		public IProgramProblemVisualizer ProblemVisualiser { get; private set; }

		public bool Readonly { get; set; }

		/// <summary>
		/// The checks run in a fixed order, and the first that fails returns false. An inline
		/// editor that refuses to close blocks the edit. A locked module blocks it. A non-main
		/// module blocks it and shows a warning, even when Readonly is false. Only then is Readonly
		/// considered.
		/// </summary>
		public bool IsEditable(ProgramModule module)
		{
			if (module == null)
				throw new ArgumentNullException("module");

			// Any pending inline edit is abandoned before a structural change, so the two cannot
			// conflict; if the canvas refuses to close it, nothing is edited.
			if (ProgramView != null && !ProgramView.Canvas.EndEditSession(InlineEditorCloseReason.Abandoned, EventArgs.Empty))
			{
				return false;
			}

			if (module.IsLocked)
			{
				return false;
			}

			var editable = !Readonly;
			string editionName = "OpenCV";

			if(module.IsMain == false)
			{
				MessageBox.Show(Tr("Not supported in {0} edition", editionName),
					Tr("Editing macrofilters in modules is disabled in {0} edition. \nTo use this feature, sign for WelreVio Professional.", editionName),
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}


			// When Readonly is set and nothing subscribes, editable stays false; a subscriber that
			// leaves Cancel false makes the method return true.
			if (Readonly && ProgramStopRequested != null)
			{
				var args = new ProgramStopRequestEventArgs { Cancel = false };
				ProgramStopRequested(this, args);
				editable = !args.Cancel;
			}

			return editable;
		}

		#endregion

		#region constructors

		public ProgramModifier(IProgramProblemVisualizer problemVisualiser, Control parentControl, IProgramSelectionService selectionService,
			IProgramHighlightService highlightService)
		{
			ProblemVisualiser = problemVisualiser;
			this.parentControl = parentControl;
			this.highlightService = highlightService;
			this.selectionService = selectionService;
		}

		#endregion

		#region public static methods

		/// <summary>
		/// Builds a port name that is free on the given item. Example: prefix "in", root "Image" on
		/// a Macrofilter gives "inImage"; if that name is taken, "{1}" is appended and the
		/// numbering starts at 2, giving "inImage2", then "inImage3", and so on. For a
		/// GlobalParameterAccessRepoItem the prefix is dropped and the suffix is "_{1}", giving
		/// "Image_2". Item types with no name check get the first candidate unchanged.
		/// </summary>
		public static string GetDefaultPortName(IRepoItem repoItem, string prefix, string root = null)
		{
			int i = 1;

			string formatString;

			if (string.IsNullOrEmpty(prefix))
			{
				formatString = "{0}";
			}
			else if (repoItem is GlobalParameterAccessRepoItem)
			{
				formatString = "{0}";
			}
			else
			{
				formatString = prefix + "{0}";
			}

			// The first candidate never has a number, because the format has no "{1}" placeholder
			// until the first collision.
			string newName = string.Format(formatString, root, i);

			// check if used
			Func<string, bool> checkNameUse = null;

			if (repoItem is Macrofilter)
			{
				checkNameUse = ((Macrofilter)repoItem).IsMacroPortNameInUse;
			}
			else if (repoItem is ExpressionRepoItem)
			{
				checkNameUse = ((ExpressionRepoItem)repoItem).IsPortNameInUse;
			}
			else if (repoItem is GlobalParameterAccessRepoItem)
			{
				checkNameUse = ((GlobalParameterAccessRepoItem)repoItem).IsGlobalParameterInUse;
			}

			if (null != checkNameUse)
			{
				while (checkNameUse(newName))
				{
					if (i == 1)
					{
						// ToLower makes the "global" test case-insensitive, so a root such as
						// "GlobalCount" also gets the underscore form "GlobalCount_2".
						if (repoItem is GlobalParameterAccessRepoItem
							|| root.ToLower().StartsWith("global"))
						{
							formatString += "_{1}";
						} else
						{
							formatString += "{1}";
						}
					}

					++i;
					newName = string.Format(formatString, root, i);
				}
			}

			return newName;
		}

		#endregion

		#region public methods

		/// <summary>
		/// Waits for the port's data stream lock and returns without copying if the wait fails. A
		/// conditional or optional value is unwrapped one level, so the clipboard gets the inner
		/// value. CopyHelper converts it using the port's declared type. A null result leaves the
		/// clipboard as it was, and any exception is shown to the user instead of propagating.
		/// </summary>
		public void CopyValue(InstancedPort port)
		{
			if (port == null)
			{
				return;
			}

			using (var waitForLock = new PortStreamLockWait("Copy Value"))
			{
				if (!waitForLock.WaitForLock(port, parentControl))
					return;

				var valueToCopy = waitForLock.Data.GarmetraData;

				if (valueToCopy != null && !valueToCopy.IsNil)
				{
					if (valueToCopy.TypeKind == TypeKind.CONDITIONAL)
					{
						valueToCopy = valueToCopy.asConditional().Value;
					}
					else if (valueToCopy.TypeKind == TypeKind.OPTIONAL)
					{
						valueToCopy = valueToCopy.asOptional().Value;
					}
				}

				try
				{
					var data = CopyHelper.CopyValue(valueToCopy, port.DataType.ToGarmetraType());
					if (data != null)
					{
						Clipboard.SetDataObject(data);
					}
				}
				catch (Exception ex)
				{
					MessageBox.Show(Tr("Cannot copy value"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}
		/// <summary>
		/// A clipboard read failure is reported and ends the call. The pasted value is converted to
		/// the input's type and replaces DefaultData only when the conversion gives a non-null
		/// result. Only Garmetra Error and ApplicationException become a message box; any other
		/// exception is rethrown.
		/// </summary>
		public void InsertCopiedValue(GarmetraTypedInput input)
		{
			IDataObject data;
			try
			{
				data = Clipboard.GetDataObject();
			}
			catch (Exception ex)
			{
				MessageBox.Show(Tr("Clipboard operation failed"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			try
			{
				var garmetraData = CopyHelper.PasteValue(data, input.DataType.ToGarmetraType());
				if (garmetraData != null)
				{
					input.DefaultData = garmetraData;
				}
			}
			catch (Exception ex)
			{
				if (ex is Error || ex is ApplicationException)
				{
					MessageBox.Show(Tr("Cannot paste value"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				else
					throw;
			}
		}

		public void Copy(IEnumerable<FilterInstance> instances)
		{
			// CopyFilters runs outside the try, so exceptions from serialising the filters reach
			// the caller; only clipboard failures are reported here.
			var data = CopyHelper.CopyFilters(instances);
			try
			{
				Clipboard.SetDataObject(data);
			}
			catch (Exception ex)
			{
				MessageBox.Show(Tr("Clipboard operation failed"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		public void Cut(ICollection<FilterInstance> instances)
		{
			// Copy reports clipboard failures itself and returns normally, so the removal below
			// follows in either case.
			Copy(instances);
			RemoveFilterInstances(instances);
		}

		/// <summary>
		/// Chooses the insertion index from the current selection. With macrofilter IO blocks
		/// selected, the index is the end of the section when the last selected block is the
		/// outputs, and 0 otherwise. With instance blocks selected, it is just after the last
		/// selected instance. In any other case it is the end of the section.
		/// </summary>
		public void Paste(MacrofilterVariantSection section, MacrofilterInstance macrofilterInstance, Point? location = null)
		{
			if (selectionService.GetSelectionType() == SelectionType.MacrofilterIOBlocks)
			{
				if (selectionService.SelectedElements.Last().Type == ProgramElementType.MacrofilterOutputs)
				{
					Paste(section, macrofilterInstance, section.Instances.Count);
				}
				else
				{
					Paste(section, macrofilterInstance, 0);
				}
			}
			else if ((selectionService.GetSelectionType() & SelectionType.InstanceBlocks) == SelectionType.InstanceBlocks)
			{
				Paste(section, macrofilterInstance, selectionService.GetSelectedFilterInstances().Last().FindSectionScopeIndex() + 1);
			}
			else
			{
				Paste(section, macrofilterInstance, section.Instances.Count);
			}
		}

		/// <summary>
		/// Does nothing when the destination module is not editable or CopyHelper reports nothing
		/// to paste. A clipboard read failure and any insertion failure are each shown in a message
		/// box.
		/// </summary>
		public void Paste(MacrofilterVariantSection destinationSection, MacrofilterInstance macrofilterInstance, int index)
		{
			if (destinationSection == null)
				throw new ArgumentNullException("destinationSection");
			if (macrofilterInstance == null)
				throw new ArgumentNullException("macrofilterInstance");

			if (!IsEditable(destinationSection.ParentModule))
				return;

			if (CopyHelper.CanPaste())
			{
				IDataObject data;
				try
				{
					data = Clipboard.GetDataObject();
				}
				catch (Exception ex)
				{
					MessageBox.Show(Tr("Clipboard operation failed"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}

				try
				{
					var copiedFilters = CopyHelper.InsertCopiedFilters(data, destinationSection, index);
					if (copiedFilters != null)
					{
						// Replaces the selection with the inserted filters inside one transaction
						// on the active canvas. FindActiveEditor returns null when no form is
						// active.
						using (selectionService.BeginTransaction(FindActiveEditor()))
						{
							selectionService.Clear();

							foreach (var copiedFilter in copiedFilters)
							{
								selectionService.Select(copiedFilter, macrofilterInstance, true);
							}
						}
					}
				}
				catch (Exception ex)
				{
					MessageBox.Show(Tr("Cannot paste value"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		public void Paste(FilterInsertionSlot slot, MacrofilterInstance macrofilterInstance)
		{
			Paste(slot.Section, macrofilterInstance, slot.Index);
		}

		ProgramCanvas FindActiveEditor()
		{
			var form = Form.ActiveForm;
			if (form == null)
				return null;

			return FindActiveEditor(form.Controls);
		}

		/// <summary>
		/// Searches depth-first, but each level's direct children are checked before recursing, so
		/// a canvas at a shallower level is found before a deeper one.
		/// </summary>
		ProgramCanvas FindActiveEditor(Control.ControlCollection controls)
		{
			var control = controls.OfType<ProgramCanvas>().FirstOrDefault();
			if (control != null)
				return control;

			foreach (Control inner in controls)
			{
				control = FindActiveEditor(inner.Controls);
				if (control != null)
					return control;
			}

			return null;
		}

		/// <summary>
		/// Unconnected ports are ignored. The macro whose module must be editable is taken from the
		/// first connection's destination. The dialog reopens while the validator rejects the new
		/// file or type. Once validation accepts, the properties are applied and the loop ends,
		/// even if applying them threw and was reported.
		/// </summary>
		public void EditLink(LinkParameterPort port)
		{
			if (!port.IsConnected)
				return;
			InputPort inputPort = port.Connections[0].DestinationPort;
			Macrofilter macro = inputPort.ParentMacro;

			if (!IsEditable(macro.ParentModule))
				return;
			using (SelectingLinkForm linkForm = new SelectingLinkForm(inputPort, port.Path))
			{
				while (linkForm.ShowDialog() == DialogResult.OK)
				{
					if (UserActionValidator.ValidateAction(ProblemVisualiser, parentControl, port, delegate(LinkParameterPort sibling)
					{
						sibling.SetProperties(linkForm.FileName, linkForm.DataType);
					}, Tr("Changing linked file data type will cause the invalidation of the connections listed below.")))
					{
						try
						{
							port.SetProperties(linkForm.FileName, linkForm.DataType);
						}
						catch (Exception ex)
						{
							MessageBox.Show(Tr("Could not modify link"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
						}

						break;
					}
				}
			}
		}

		/// <summary>
		/// When the output has no parent macro, the first connected destination's macro decides
		/// editability; when neither exists, the connections are removed without that check. Only
		/// connections whose destination has no variant, or belongs to the given variant, are
		/// removed.
		/// </summary>
		public void DisconnectOutput(OutputPort output, MacrofilterVariant macrofilterVariant)
		{
			if (output == null)
				throw new ArgumentNullException("output");

			if (!output.IsConnected)
				return;

			Macrofilter macrofilter = output.ParentMacro;

			if (macrofilter == null)
			{
				macrofilter = output.Connections.Select(c => c.DestinationPort.ParentMacro).Where(m => m != null).FirstOrDefault();
			}

			if (macrofilter == null || IsEditable(macrofilter.ParentModule))
			{
				// ToList builds the list first, so Connections is not read while
				// DisconnectConnections changes it.
				output.DisconnectConnections(output.Connections.Where(c =>
						(c.DestinationPort.ParentMacroVariant == null) || (c.DestinationPort.ParentMacroVariant == macrofilterVariant)).ToList());
			}
		}

		/// <summary>
		/// Only VariantStep macrofilters can have a fork. Each sibling macro gets the matching port
		/// from its own program, found through FindSibling, before the port's own macro is changed.
		/// </summary>
		public void MakePortAFork(IForkablePort newFork)
		{
			if (newFork == null)
				throw new ArgumentNullException("newFork");
			if (newFork.ParentMacro.Structure != MacroStructure.VariantStep)
				throw new ApplicationException("Can't set a fork for non-variant macrofilter.");

			if (UserActionValidator.ValidateAction(ProblemVisualiser, parentControl, newFork.ParentMacro, delegate(Macrofilter sibling)
			{
				sibling.SetFork(newFork.FindSibling(sibling.ParentProgram));
			}, Tr("Making port a fork will cause the invalidation of the connections listed below.")))
			{
				newFork.ParentMacro.SetFork(newFork);
			}
		}

		public void EditMacrofilterOutput(MacrofilterOutput output)
		{
			if (!IsEditable(output.ParentModule))
				return;

			using (var portDefDlg = new Dialogs.MacrofilterPortDefinitionDlg(this, output.ParentProgram.GetUsedTypeNames(true), PinDataTypesHelper.GetPossiblePortTypeNames(),
				UserTypeRepository.GetUserTypeNames(), Tr("Edit Macrofilter Output"), output.ParentMacro, Dialogs.PortType.Output, ImageProvider, output.Name, ProblemVisualiser, output))
			{
				portDefDlg.SelectedType = output.DataType.GetTypeName();

				if (null != output.DefaultSourceInput)
				{
					portDefDlg.DefaultSourceInput = output.DefaultSourceInput;
				}
				else if (null != output.DefaultData &&
						 !(output.DefaultData is Null))
				{
					portDefDlg.DefaultValue = output.DefaultData;
				}
				else
				{
					portDefDlg.SetNoDefaultValue();
				}
				portDefDlg.Tooltip = output.Tip;

				// A failed SetProperties reopens the dialog with the same values. An Garmetra.Error
				// also marks the default value invalid, so the user can correct it.
				while (portDefDlg.ShowDialog() == DialogResult.OK)
				{
					// If validation rejects the type, the loop shows the dialog again with the
					// user's entries.
					if (ValidateMacrofilterOutputDataType(output, portDefDlg.DataType))
					{
						try
						{
							output.SetProperties(portDefDlg.PortName, portDefDlg.DataType, portDefDlg.Tooltip, portDefDlg.DefaultValue, portDefDlg.DefaultSourceInput);
							portDefDlg.ApplyAttributestoPort(output);
						}
						catch (Exception ex)
						{
							MessageBox.Show(Tr("Invalid output definition"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
							if (ex is Garmetra.Error)
								portDefDlg.InvalidDefaultValue = true;
							continue;
						}

						break;
					}
				}
			}
		}

		/// <summary>
		/// Each validator runs the rename on every sibling element through UserActionValidator and
		/// returns its verdict; the element itself is not renamed here.
		/// </summary>
		internal bool ValidateExpressionInputName(ExpressionInput input, string name)
		{
			return UserActionValidator.ValidateAction<ExpressionInput>(Tr("Formula Input Name"), input, delegate(ExpressionInput sibling)
			{
				sibling.Name = name;
			}, parentControl);
		}

		internal bool ValidateExpressionOutputName(ExpressionOutput output, string name)
		{
			return UserActionValidator.ValidateAction<ExpressionOutput>(Tr("Formula Input Name"), output, delegate(ExpressionOutput sibling)
			{
				sibling.Name = name;
			}, parentControl);
		}

		/// <summary>
		/// Every property except the name is passed back unchanged, so only the name is tested.
		/// </summary>
		internal bool ValidateMacrofilterOutputName(MacrofilterOutput output, string name)
		{
			return UserActionValidator.ValidateAction<MacrofilterOutput>(Tr("Macrofilter Output Name"), output, delegate(MacrofilterOutput sibling)
			{
				sibling.SetProperties(name, sibling.DataType, sibling.Tip, sibling.DefaultData, sibling.DefaultSourceInput);
			}, parentControl);
		}

		public bool ValidateMacrofilterInputName(MacrofilterInput input, string name)
		{
			return UserActionValidator.ValidateAction<MacrofilterInput>(Tr("Macrofilter Input Name"), input, delegate(MacrofilterInput sibling)
			{
				sibling.SetProperties(name, sibling.DataType, sibling.Tip, sibling.DefaultData);
			}, parentControl);
		}

		/// <summary>
		/// The sibling change clears the default data, since the old default may not fit the new
		/// type. Passing false for visualizeProblem gives the validator no problem visualiser.
		/// ProgramView must be set, because its canvas settings decide whether array
		/// synchronisation problems are checked.
		/// </summary>
		public bool ValidateMacrofilterInputDataType(MacrofilterInput input, PinDataType dataType, bool visualizeProblem = true)
		{
			return UserActionValidator.ValidateAction<MacrofilterInput>(visualizeProblem ? ProblemVisualiser : null, parentControl, input, (MacrofilterInput sibling) =>
				{
					sibling.SetProperties(sibling.Name, dataType, sibling.Tip, null);
				},
				Tr("Changing type of the input will cause the invalidation of the connections listed below."), ProgramView.Canvas.Settings.CheckArraySyncProblemsDuringEdition,
				Tr("After changing type of the input, array elements on the inputs listed below may not correspond to each other, while corresponding elements are required."));
		}

		public bool ValidateMacrofilterOutputDataType(MacrofilterOutput output, PinDataType dataType, bool visualizeProblem = true)
		{
			return UserActionValidator.ValidateAction<MacrofilterOutput>(visualizeProblem ? ProblemVisualiser : null, parentControl, output, (MacrofilterOutput sibling) =>
				{
					sibling.SetProperties(sibling.Name, dataType, sibling.Tip, null, null);
				},
				Tr("Changing type of the output will cause the invalidation of the connections listed below."), ProgramView.Canvas.Settings.CheckArraySyncProblemsDuringEdition,
				Tr("After changing type of the output, array elements on the inputs listed below may not correspond to each other, while corresponding elements are required."));
		}

		public void EditMacrofilterInput(MacrofilterInput input)
		{
			// Only macrofilters of Normal use type in an editable module have inputs that can be
			// edited.
			if (input.ParentMacro.UseType != MacroUseType.Normal || !IsEditable(input.ParentModule))
				return;

			using (var portDefDlg = new Dialogs.MacrofilterPortDefinitionDlg(this, input.ParentProgram.GetUsedTypeNames(true),
				PinDataTypesHelper.GetPossiblePortTypeNames(input.IsFork), UserTypeRepository.GetUserTypeNames(),
				Tr("Edit Macrofilter Input"), input.ParentMacro, Dialogs.PortType.Input, ImageProvider, input.Name, ProblemVisualiser, input)
			)
			{
				portDefDlg.InitSelectedType(input.DataType);
				portDefDlg.Tooltip = input.Tip;

				portDefDlg.DefaultValue = input.DefaultData;

				while (portDefDlg.ShowDialog() == DialogResult.OK)
				{
					if (ValidateMacrofilterInputDataType(input, portDefDlg.DataType))
					{
						try
						{
							input.SetProperties(portDefDlg.PortName, portDefDlg.DataType, portDefDlg.Tooltip, portDefDlg.DefaultValue);

							portDefDlg.ApplyAttributestoPort(input);

						}
						catch (Exception ex)
						{
							MessageBox.Show(Tr("Invalid input definition"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
							if (ex is Garmetra.Error)
								portDefDlg.InvalidDefaultValue = true;
							continue;
						}
						OnBlockPortModified();
						break;
					}
				}
			}
		}

		/// <summary>
		/// A sibling that rejects the change with InvalidPortOperationException is skipped, and
		/// validation continues. The tip is cleared and the default values are set to null for the
		/// test. Without a ProgramView, the array synchronisation check is off.
		/// </summary>
		public bool ValidateRegisterDataType(MacrofilterRegister register, PinDataType type, bool visualizeProblem = true)
		{
			return UserActionValidator.ValidateAction<MacrofilterRegister>(visualizeProblem ? ProblemVisualiser : null, parentControl, register, (MacrofilterRegister sibling) =>
			{
				try
				{
					sibling.SetProperties(sibling.Name, type, string.Empty, null, null);
				}
				catch (InvalidPortOperationException)
				{ }
			}, Tr("Changing type of the register will cause the invalidation of the connections listed below."),
			ProgramView?.Canvas.Settings.CheckArraySyncProblemsDuringEdition ?? false,
				Tr("After changing type of the register, array elements on the inputs listed below may not correspond to each other, while corresponding elements are required."));
		}
		#endregion
	}
}
