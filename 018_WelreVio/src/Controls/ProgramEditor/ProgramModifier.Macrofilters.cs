/*
 * Partial ProgramModifier members that carry out editor actions on macrofilters: building
 * connections between ports, toggling section visibility, creating macrofilters through name and
 * fork dialogs, managing start and end port properties, editing macrofilter properties, removing
 * inputs, registers and variants, and creating global parameters. Most methods first call
 * IsEditable on the owning module and return without change when it fails. Dialogs from MessageBox
 * or a form come before the model is changed, so a cancel at those points returns early.
 * AddConnectionAsync is the only method that wraps its model changes in both a change-service
 * transaction and an undo transaction, and it reloads the view when the edited variant is not the
 * one shown.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using WelreVio.Controls.ProgramEditor.ConnectionLines;
using WelreVio.Program;
using WelreVio.Repository;
using WelreVio.Source.Executor;
using ZENLEVIO.Common;
using ZENLEVIO.Forms;
using MessageBox = ZENLEVIO.Forms.MessageBox;

namespace WelreVio.Controls.ProgramEditor
{
	public partial class ProgramModifier
	{
		/// <summary>
		/// Validates the drag, creates a missing target port if needed, checks compatibility, asks
		/// for confirmations, and only then connects inside transactions; returns silently on any
		/// failure or cancel.
		/// </summary>
		public async System.Threading.Tasks.Task AddConnectionAsync(IConnectionMaker connectionMaker, MacrofilterVariant variant)
		{
			// don't continue if connection is not valid or if it already exists
			if (connectionMaker.IsAlreadyConnected || !connectionMaker.IsValid)
				return;

			// Copied into lists because a newly created port, and possibly a pass-through output,
			// are appended below without touching the connection maker's own sequences.
			List<InputPort> inputs = connectionMaker.Inputs.ToList();
			List<OutputPort> outputs = connectionMaker.Outputs.ToList();

			InputPort newInput;
			// Dragging from an output with no input under it: a new input is created through
			// AddPortAsync, and if the result is not an InputPort the whole operation is
			// abandoned.
			if (connectionMaker.IsRootAnOutput && connectionMaker.Inputs.Any() == false)
			{
				if ((newInput = await AddPortAsync(connectionMaker, variant) as InputPort) != null)
				{
					inputs.Add(newInput);
				}
				else
					return;
			}
			else if (!connectionMaker.IsRootAnOutput && connectionMaker.Outputs.Any() == false)
			{
				// Reverse case, where the root is an input and there is no output target; the
				// method also returns here when the maker has no inputs at all.
				Port port = await AddPortAsync(connectionMaker, variant);
				OutputPort newOutput = port as OutputPort;
				if (newOutput == null || connectionMaker.Inputs.Any() == false)//no port has been created, e.g. user has canceled 
					return;

				outputs.Add(newOutput);

				// Special case when connecting from Variant output - add a pass-through wire as well.
				if (newOutput is VariantStartPort)
				{
					// For each input, the output matching it from the new variant start port is
					// looked up, and the first result that differs from newOutput is connected as
					// an additional output.
					OutputPort passThroughOutput =
						inputs.Select(input => Connection.FindOutputVariant(newOutput, input))
							.Where(output => output != newOutput)
							.FirstOrDefault();

					if (passThroughOutput != null)
						outputs.Add(passThroughOutput);
				}
			}

			// Any stops at the first port that fails CanConnectWith, so message holds that port's
			// reason when the dialog is shown.
			string message = String.Empty;
			if ((connectionMaker.IsRootAnOutput && inputs.Any(_input => !connectionMaker.CanConnectWith(_input, out message))) ||
				(!connectionMaker.IsRootAnOutput && outputs.Any(output => !connectionMaker.CanConnectWith(output, out message))))
			{
				MessageBox.Show(Translator.Tr("Could not connect ports"), message, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}

			// Stays null unless a reconnection below fills it; CanConnect is called with null for
			// global parameter starts.
			List<Connection> connectionsToRemoveBecauseOfReconnecting = null;

			// check output on temp global prams
			if (connectionMaker.StartElement.Type == ProgramElementType.GlobalParameter)
			{
				if (inputs.Count > 0)
				{
					PinDataType inputType = connectionMaker.GetResultingDataType(inputs[0]);
					if (inputType != null)
					{
						// A temporary port named "tmp_" plus a hyphen-free GUID stands for a
						// global parameter with the data type resulting from the first input; it
						// is only used to ask CanConnect whether the inputs accept it.
						TempGlobalParameterPort tempGlobalByOutput = new TempGlobalParameterPort(variant.ParentModule, "tmp_" + Guid.NewGuid().ToString("N"), inputType);
						if (!CanConnect(tempGlobalByOutput, inputs, connectionsToRemoveBecauseOfReconnecting)) return;
					}
				}
			}

			// Reconnecting from a connections root replaces the current connection of every input;
			// reconnecting from a single line replaces only that line; other start types replace
			// nothing.
			if (connectionMaker.Reconnecting)
			{
				if (connectionMaker.StartElement.Type == ProgramElementType.ConnectionsRoot)
				{
					connectionsToRemoveBecauseOfReconnecting =
						inputs
						.Select(input => input.Connection)
						.ToList();
				}
				else if (connectionMaker.StartElement.Type == ProgramElementType.ConnectionLine)
				{
					connectionsToRemoveBecauseOfReconnecting = new List<Connection> { connectionMaker.StartElement.Connection };
				}
			}

			if (outputs.Any())
			{
				// Every output must be connectable to all inputs, given the connections about to
				// be replaced; one failure aborts.
				if (outputs.Any(output => CanConnect(output, inputs, connectionsToRemoveBecauseOfReconnecting) == false))
					return;
			}

			// The diagnostic warning is shown only if at least one target input is not diagnostic
			// and the canvas setting enables it.
			if (outputs.Any(output => output.IsDiagnostic))
			{
				if (inputs.Any(_input => !_input.IsDiagnostic) &&
					ProgramView.Canvas.Settings.ShowConnectingDiagnosticOutputsWarning == true)
				{
					MessageBoxParameters args = new MessageBoxParameters
					{
						Header = Translator.Tr("Do you want to connect with a diagnostic output?"),
						Message = Translator.Tr("Data from diagnostic output is available only in Diagnostic mode of execution."),
						Buttons = MessageBoxButtons.OKCancel,
						Icon = MessageBoxIcon.Exclamation,
						CustomOKText = Translator.Tr("C&onnect"),
					};

					if (MessageBox.ShowCustom(args) != DialogResult.OK)
					{
						return;
					}
				}
			}

			// Warns only when some input is already connected: always for a new connection, never
			// for a root reconnection, and for a line reconnection only when some input's current
			// source port is not among the outputs.
			if (AVSSettings.Instance.Options.DisabledDialogsSettings.ShowReconnectingWarning)
			{
				if (inputs.Any(_input => _input.IsConnected))
				{
					bool showMessageBoxForReconnecting = false;
					if (connectionMaker.Reconnecting)
					{
						if (connectionMaker.StartElement.Type == ProgramElementType.ConnectionLine)
						{
							if (inputs.Any(_input => !outputs.Contains(_input.Connection.SourcePort)))
								showMessageBoxForReconnecting = true;
						}
					}
					else
					{
						showMessageBoxForReconnecting = true;
					}

					if (showMessageBoxForReconnecting)
					{
						MessageBoxParameters args = new MessageBoxParameters
						{
							Header = Translator.Tr("Do you want to reconnect input?"),
							Message = Translator.Tr("Existing connection will be replaced."),
							CheckboxText = Translator.Tr("Do not show this warning again"),
							Buttons = MessageBoxButtons.OKCancel,
							Icon = MessageBoxIcon.Exclamation,
							CustomOKText = Translator.Tr("&Reconnect"),
						};

						DialogResult result = MessageBox.ShowCustom(args);

						// The "do not show again" choice is saved even when the user then cancels.
						if (args.CheckboxChecked)
							AVSSettings.Instance.Options.DisabledDialogsSettings.ShowReconnectingWarning = false;
						if (result != DialogResult.OK)
							return;
					}
				}
			}

			// Checked after the dialogs, so the user can get through them and still have nothing
			// change.
			if (!IsEditable(variant.ParentModule))
				return;

			// Both transactions are opened together and closed together in the finally block; the
			// change transaction gets a name only when reconnecting.
			variant.ChangeService.BeginTransaction(connectionMaker.Reconnecting ? "Change connection" : null);
			variant.ChangeService.UndoEngine.BeginTransaction();

			try
			{
				// When the root is an input, old connections are removed before the new ones are
				// made; when the root is an output, they are removed afterwards, below.
				if (connectionMaker.Reconnecting && connectionMaker.IsRootAnOutput == false && 
					connectionsToRemoveBecauseOfReconnecting != null && 
					connectionsToRemoveBecauseOfReconnecting.Count > 0)
				{
					foreach (var item in connectionsToRemoveBecauseOfReconnecting)
					{
						item.Remove();
					}
				}

				if (connectionMaker.IsRootAnOutput)
				{
					foreach (var input in inputs)
					{
						// Read before ConnectWith because that call replaces input.Connection; the
						// new connection keeps a label if the old one used one or if the starting
						// connection did.
						bool alreadyUsesLabel = input.IsConnected && input.Connection.IsUsingLabel;
						connectionMaker.ConnectWith(input);

						if (alreadyUsesLabel || (connectionMaker.StartElement.IsConnection && 
								connectionMaker.StartElement.Connection.IsUsingLabel == true))
						{
							input.Connection.UseLabel();
						}
					}
				}
				else
				{
					foreach (var output in outputs)
					{
						connectionMaker.ConnectWith(output);
					}
				}

				if (connectionMaker.Reconnecting && connectionMaker.IsRootAnOutput &&
					connectionsToRemoveBecauseOfReconnecting != null &&
					connectionsToRemoveBecauseOfReconnecting.Count > 0)
				{
					foreach (var item in connectionsToRemoveBecauseOfReconnecting)
					{
						item.Remove();
					}
				}
			}
			finally // this is done to make sure transaction will be ended
			{
				variant.ChangeService.EndTransaction();
				variant.ChangeService.UndoEngine.EndTransaction();
				// The view is reloaded only when the edited variant is not the one currently
				// shown.
				if (ProgramView.MacrofilterVariant != variant)
				{
					ProgramView.Reload();
				}
			}
		}

		/// <summary>
		/// Flips between Visible and Hidden; hiding is refused with a message when CanHideSections
		/// is false, while showing is always allowed.
		/// </summary>
		internal void ToggleSectionsVisibility(Macrofilter macro)
		{
			if (macro.SectionsVisibility == SectionsVisibility.Visible && !macro.CanHideSections())
			{
				MessageBoxParameters args = new MessageBoxParameters
				{
					Header = Translator.Tr("Unable to hide sections with filters"),
					Message = Translator.Tr("To hide sections please remove filters from Initialization and Finalization sections."),
					Buttons = MessageBoxButtons.OK,
					Icon = MessageBoxIcon.Exclamation
				};

				MessageBox.ShowCustom(args);
				return;
			}

			if (macro.SectionsVisibility == SectionsVisibility.Visible)
			{
				macro.SectionsVisibility = SectionsVisibility.Hidden;
			}
			else
			{
				macro.SectionsVisibility = SectionsVisibility.Visible;
			}
		}

		/// <summary>
		/// Returns the new macrofilter, or null when the module is not editable, the user cancels,
		/// or the structure is none of Step, Task or VariantStep.
		/// </summary>
		public Macrofilter CreateNewMacrofilter(MacrofilterVariantSection section, MacroStructure structure, string macroName = null)
		{
			string description;

			if (IsEditable(section.ParentModule) == false)
				return null;

			// A supplied name skips the dialog only on the first pass; if it fails validation, the
			// dialog opens with that name filled in.
			bool skipInput = !string.IsNullOrEmpty(macroName);
			if (String.IsNullOrEmpty(macroName))
				macroName = section.ParentProgram.GetNewUniqueMacroName(structure);

			// Preform changes if the user clicks Create.

			string title = "";
			string header = "";

			// For other structures the title and header stay empty.
			switch (structure)
			{
			case MacroStructure.Step:
				title = Translator.Tr("Creating a new Step macrofilter");
				break;
			case MacroStructure.Task:
				title = Translator.Tr("Creating a new Task macrofilter");
				break;
			case MacroStructure.VariantStep:
				title = Translator.Tr("Creating a new Variant Step macrofilter");
				break;
			default:
				break;
			}

			switch (structure)
			{
			case MacroStructure.Step:
				header = Translator.Tr("Enter macrofilter name");
				break;
			case MacroStructure.Task:
				header = Translator.Tr("Enter macrofilter name");
				break;
			case MacroStructure.VariantStep:
				header = Translator.Tr("Page 1/2: Enter macrofilter name");
				break;
			default:
				break;
			}

			// Repeats until a valid name is entered or Cancel is pressed; each invalid name shows
			// the validator's description.
			while (true)
			{
				if (!skipInput)
				{
					MessageBoxParameters args = new MessageBoxParameters
					{
						Title = title,
						Header = header,
						AdditionalDetails = Translator.Tr("Use a name that briefly, but efficiently summarizes what the macrofilter does.\n\nPrefer the standard form of verb + noun, like in the built-in filters: SmoothImage, RecognizeCharacters etc."),
						InputText = macroName,
						Buttons = MessageBoxButtons.OKCancel,
						Icon = MessageBoxIcon.Question,
						CustomOKText = structure == MacroStructure.VariantStep ? Translator.Tr("&Next") : Translator.Tr("C&reate")
					};

					DialogResult result = MessageBox.ShowCustom(args);
					macroName = args.InputText;
					if (result == DialogResult.Cancel)
						return null;
				}
				skipInput = false;
				if (MacrofilterHelper.IsMacrofilterNameValid(section.ParentProgram, macroName, out description))
					break;

				MessageBox.Show(Translator.Tr("Invalid macrofilter name"), description, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}

			ProgramModel parentProgram = section.ParentProgram;
			ProgramModule parentModule = section.ParentModule;
			Macrofilter result_item = null;

			switch (structure)
			{
			case MacroStructure.Step:
				result_item = parentProgram.AddEmptyStepMacrofilter(macroName, parentModule, MacroAccess.Public, "");
				break;
			case MacroStructure.Task:
				result_item = parentProgram.AddEmptyTaskMacrofilter(macroName, parentModule, MacroAccess.Public, false, "");
				break;
			case MacroStructure.VariantStep:
				// Second page of the Variant Step flow: if the fork form is dismissed without OK,
				// result_item stays null and nothing is created, even though the name was
				// accepted. An exception shows an error and reopens the form.
				while (true)
				{
					try
					{
						using (var forkSelectionForm = new ForkSelectionForm(parentProgram))
						{
							forkSelectionForm.Header = Translator.Tr("Page 2/2: Define forking port");
							forkSelectionForm.Text = Translator.Tr("Creating a new Variant Step macrofilter");


							if (forkSelectionForm.ShowDialog() == DialogResult.OK)
							{
								// The initial variants are derived from the chosen fork data type.
								result_item = parentProgram.AddEmptyVariantMacrofilter(macroName, parentModule, forkSelectionForm.NewPortName, forkSelectionForm.NewPortDataType, MacroAccess.Public, DataHelper.GetDefaultVariants(forkSelectionForm.NewPortDataType), "");
							}
						}
						break;
					}
					catch (Exception ex)
					{
						MessageBox.Show(Translator.Tr("Invalid macrofilter definition"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
				break;
			default:
				break;
			}

			return result_item;
		}

		/// <summary>
		/// Adds a start port property, or removes the one whose name is the port name and member
		/// joined by a dot; a missing property is ignored.
		/// </summary>
		public void ManageMacrofilterStartPort(VariantableStartPort port, PortPropertyName member, bool add)
		{
			if (IsEditable(port.ParentModule) == false)
				return;

			if (add)
			{
				port.ParentMacro.AddStartPortProperty(port, member);
			}
			else
			{
				MacrofilterStartPortProperty mrsd = port.ParentMacro.FindStartPortProperty(string.Format("{0}.{1}", port.Name, member));
				if (mrsd != null)
					mrsd.Remove();
			}
		}

		/// <summary>
		/// Asks for confirmation only when the port is connected, because expanding removes that
		/// connection.
		/// </summary>
		public void ExpandMacrofilterEndPort(VariantEndPort port)
		{
			if (IsEditable(port.ParentModule) == false)
				return;

			if (port.IsConnected)
			{
				MessageBoxParameters args = new MessageBoxParameters
				{
					Header = Translator.Tr("Are you sure to expand the port?"),
					Message = Translator.Tr("Expanding this port will remove connection with this port."),
					Buttons = MessageBoxButtons.OKCancel,
					Icon = MessageBoxIcon.Exclamation,
					CustomOKText = Translator.Tr("&Expand and disconnect")
				};
				if (MessageBox.ShowCustom(args) != DialogResult.OK)
				{
					return;
				}
			}
			port.ParentMacroVariant.ExpandEndPort(port);
		}

		/// <summary>
		/// Asks for confirmation only when at least one variant property of the port is connected.
		/// </summary>
		public void UnexpandMacrofilterEndPort(VariantEndPort port)
		{
			if (IsEditable(port.ParentModule) == false)
				return;

			if (port.VariantProperties.Any(item => item.IsConnected))
			{
				MessageBoxParameters args = new MessageBoxParameters
				{
					Header = Translator.Tr("Are you sure to un-expand the ports?"),
					Message = Translator.Tr("Removing these expanded ports will remove all connections with these ports."),
					Buttons = MessageBoxButtons.OKCancel,
					Icon = MessageBoxIcon.Exclamation,
					CustomOKText = Translator.Tr("&Un-expand and disconnect")
				};
				if (MessageBox.ShowCustom(args) != DialogResult.OK)
				{
					return;
				}
			}

			port.ParentMacroVariant.UnExpandEndPort(port);
		}

		/// <summary>
		/// Only macrofilters in the program's main module can be edited here; for others the method
		/// returns without showing the dialog.
		/// </summary>
		public void EditMacrofilterProperties(Macrofilter item)
		{
			if (IsEditable(item.ParentModule) == false)
				return;

			ProgramModel program = item.ParentProgram;
			if (item.ParentModule != program.MainModule)
				return;

			using (MacrofilterDlg form = new MacrofilterDlg(item, ProblemVisualiser))
			{
				if (form.ShowDialog() != DialogResult.OK)
					return;

				program.ChangeService.BeginTransaction();
				try
				{
					item.SetName(form.MacroName);
					item.SetIcon(form.MacroIcon);
					item.Help = form.MacroTip;
					// When the macrofilter becomes private, its module is set before its access;
					// otherwise access is set first.
					if (form.MacroAccess == MacroAccess.Private)
					{
						item.SetModule(form.ProgramModule);
						item.SetAccess(form.MacroAccess);
					}
					else
					{
						item.SetAccess(form.MacroAccess);
						item.SetModule(form.ProgramModule);
					}
					if (item.Structure == MacroStructure.VariantStep)
						item.SetFork(form.ForkPort);
					if (item.Structure == MacroStructure.Task)
						item.SetReleaseMemory(form.ReleaseMemory);
				}
				catch (Exception ex)
				{
					MessageBox.Show(Translator.Tr("Invalid macrofilter definition"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				finally
				{
					program.ChangeService.EndTransaction();
				}

			}
		}

		public void RemoveMacrofilterOutput(MacrofilterOutput output)
		{
			if (IsEditable(output.ParentModule) == false)
				return;

			output.Remove();
		}

		/// <summary>
		/// Inputs of event handler macrofilters cannot be removed. Because of the short-circuit ||,
		/// the confirmation appears only when some variant has start port properties based on this
		/// input.
		/// </summary>
		public void RemoveMacrofilterInput(MacrofilterInput input)
		{
			if (input.ParentMacro.UseType == MacroUseType.EventHandler)
				return;

			if (IsEditable(input.ParentModule) == false)
				return;

			bool canRemove = !input.ParentMacro.Variants
					.SelectMany(variant => variant.StartPortProperties)
					.Where(property => property.Parent.BasePort == input)
					.Any() ||
					MessageBox.ShowCustom(new MessageBoxParameters()
					{
						Buttons = MessageBoxButtons.OKCancel,
						CustomOKText = Translator.Tr("Remove"),
						Header = Translator.Tr("Are you sure you want to remove the input and its properties?"),
						Icon = MessageBoxIcon.Warning,
						Message = input.ParentMacro.IsMultiVariant && input.ParentMacro.Variants.Count > 1 ?
							Translator.Tr("Removing a macrofilter input will also remove all its property ports across all macrofilter variants.") :
							Translator.Tr("Removing a macrofilter input will also remove all its property ports.")
					}) == DialogResult.OK;

			if (canRemove)
			{
				input.Remove();
				OnBlockPortModified();
			}
		}

		/// <summary>
		/// Same flow as input removal, except that properties are matched against the register's
		/// start port and event handlers are not excluded.
		/// </summary>
		public void RemoveMacrofilterRegister(MacrofilterRegister register)
		{
			if (IsEditable(register.ParentModule) == false)
				return;

			bool canRemove = !register.ParentMacro.Variants
					.SelectMany(variant => variant.StartPortProperties)
					.Where(property => property.Parent.BasePort == register.StartPort)
					.Any() ||
					(MessageBox.ShowCustom(new MessageBoxParameters()
					{
						Buttons = MessageBoxButtons.OKCancel,
						CustomOKText = Translator.Tr("Remove"),
						Icon = MessageBoxIcon.Warning,
						Header = Translator.Tr("Are you sure you want to remove the register and its properties?"),
						Message = register.ParentMacro.IsMultiVariant && register.ParentMacro.Variants.Count > 1 ?
							Translator.Tr("Removing a macrofilter register will also remove all its property ports across all macrofilter variants.") :
							Translator.Tr("Removing a macrofilter register will also remove all its property ports.")
					})) == DialogResult.OK;

			if (canRemove)
			{
				register.Remove();
				OnBlockPortModified();
			}
		}

		public void RemoveMacrofilterStartPortProperty(MacrofilterStartPortProperty port)
		{
			if (IsEditable(port.ParentModule) == false)
				return;

			port.Remove();
		}

		/// <summary>
		/// The variant is removed only when UserActionValidator approves; the lambda it receives
		/// removes sibling elements it reports, and the message covers removal of a Nil variant.
		/// </summary>
		public void RemoveMacrofilterVariant(MacrofilterVariant variant)
		{
			if (IsEditable(variant.ParentModule) == false)
				return;

			if (UserActionValidator.ValidateAction(ProblemVisualiser, parentControl, variant, sibling =>
			{
				sibling.Remove();
			}, Translator.Tr("Removing Nil variant will cause that non-Nil variants will not have Nil-safe fork and will cause the invalidation of the connections listed below.")))
			{
				variant.Remove();
			}
		}

		/// <summary>
		/// Creates a global parameter named after the port in the port's module, with the same data
		/// type and the port's current data if there is any.
		/// </summary>
		public void ExtractToGlobalParameter(InstancedPort port)
		{
			if (port == null) return;
			Macrofilter macro = port.ParentMacro;
			if (macro == null) return;

			// create new unique global name
			string newNameBase = ProgramModel.CreatePortName(port.Name, port.DataType.IsArray, true);
			string newName = macro.ParentProgram.GetNewUniqueGlobalParameterName(false, newNameBase, "");

			Garmetra.Data data = null;

			// check if port has data
			using (PortStreamLockWait lockWait = new PortStreamLockWait("Extract Global Parameter"))
			{
				// If the port lock cannot be obtained, nothing is created.
				if (!lockWait.WaitForLock(port, parentControl)) return;

				if (!lockWait.Data.IsEmpty)
				{
					// A deep clone is taken while the lock is held, so the new parameter does not
					// share data with the port; empty data leaves data null.
					data = lockWait.Data.GarmetraData.CloneDepth();
				}
			}

			CreateGlobalParameter(macro.ParentModule, newName, port.DataType, data, port.OriginalPort as IPortAttributesContainer);
		}

		/// <summary>
		/// Uses the program and module of the variant currently shown in the view; without a name,
		/// a unique name based on "GlobalParameter" is generated.
		/// </summary>
		public GlobalParameterPort CreateNewGlobalParameter(string name = null, PinDataType type = null)
		{
			name = name ?? ProgramView.MacrofilterVariant.ParentProgram.GetNewUniqueGlobalParameterName(true, "", "GlobalParameter");

			// Default data is built from the type only when a type is given; otherwise no data is passed.
			return CreateGlobalParameter(ProgramView.MacrofilterVariant.ParentModule, name, type, type?.ToGarmetraType().NewData(), null);
		}
	}
}
