/*
 * Carries out user edits in the program editor: editing macrofilter registers, global parameters
 * and expression ports, extracting selected filter instances into a new macrofilter, and checking
 * or removing connections. Most edits follow one pattern: a modal dialog reopens in a loop until
 * the input is accepted or the user cancels, and any error is shown in a message box before the
 * dialog returns. Register edits and connection removal are applied between BeginTransaction and
 * EndTransaction of the program's ChangeService. Extraction runs in stages: validate the
 * instances, ask for a name, optionally pick an input type transform, define a fork port for
 * variant steps, then extract and select the new instance.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
#region Using directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using WelreVio.Data;
using WelreVio.Controls.ProgramEditor.Dialogs;
using WelreVio.Expressions;
using WelreVio.Program;
using WelreVio.Repository;

using Garmetra;

using ZENLEVIO.Forms;

using static ZENLEVIO.Common.Translator;

#endregion

namespace WelreVio.Controls.ProgramEditor
{
	public partial class ProgramModifier
	{
		/// <summary>
		/// Opens the port definition dialog preloaded with the register and loops until the user
		/// cancels or the new properties apply without an exception.
		/// </summary>
		public  void EditMacrofilterRegister(MacrofilterRegister register)
		{
			if (!IsEditable(register.ParentModule))
				return;

			string tempName = register.Name;
			MacrofilterPortDefinitionDlg dlg = new MacrofilterPortDefinitionDlg(this,
				register.ParentProgram.GetUsedTypeNames(true),
				PinDataTypesHelper.GetPossiblePortTypeNames(false), UserTypeRepository.GetUserTypeNames(),
				Tr("Edit Macrofilter Register"), register.ParentMacro, PortType.Register, ImageProvider, tempName, ProblemVisualiser, register);

			dlg.SelectedType = register.DataType.GetTypeName();
			dlg.Tooltip = register.Tip;

			// A default source input takes precedence over a default data value. A value that is
			// null or a Null instance counts as no default.
			if (register.DefaultSourceInput != null)
				dlg.DefaultSourceInput = register.DefaultSourceInput;
			else
				if (register.DefaultData != null && !(register.DefaultData is Null))
				dlg.DefaultValue = register.DefaultData;
			else
				dlg.SetNoDefaultValue();

			// Each OK press is one attempt. A successful apply breaks out of the loop, while an
			// exception falls through to the next ShowDialog with the user's entries still in the
			// dialog.
			while (dlg.ShowDialog() == DialogResult.OK)
			{
				// The continue skips the transaction entirely, so a type the validator rejects
				// changes nothing in the program.
				if (!ValidateRegisterDataType(register, dlg.DataType, true))
					continue;

				// The transaction groups SetProperties, the variant list and the attributes into
				// one change. The finally block runs EndTransaction on break and on exception
				// alike, which keeps Begin and End balanced.
				register.ParentProgram.ChangeService.BeginTransaction();
				try
				{
					register.SetProperties(
						dlg.PortName,
						dlg.DataType,
						dlg.Tooltip,
						dlg.DefaultValue,
						dlg.DefaultSourceInput);

					// Only variant-step macros let the user choose which variants modify the
					// register. Every other structure assigns all of the parent macro's variants.
					if (register.ParentMacro.Structure == MacroStructure.VariantStep)
						register.VariantsModifingRegister = dlg.VariantsModifingRegister.ToList();
					else
						register.VariantsModifingRegister = register.ParentMacro.Variants;

					dlg.ApplyAttributestoPort(register);

					break;
				}
				catch (Exception e)
				{
					ZENLEVIO.Forms.MessageBox.Show(Tr("Invalid register definition"), e.Message, MessageBoxButtons.OK,
						MessageBoxIcon.Error);
					// An Garmetra.Error is treated as a bad default value, so the dialog marks that
					// field as invalid when it reopens.
					if (e is Garmetra.Error)
						dlg.InvalidDefaultValue = true;
				}
				finally
				{
					register.ParentProgram.ChangeService.EndTransaction();
				}
			}

			dlg?.Dispose();
		}



		/// <summary>
		/// Locked or uneditable modules leave the parameter untouched. Otherwise the dialog reopens
		/// after each rejected attempt until the user cancels or the edit applies.
		/// </summary>
		public void EditGlobalParameter(GlobalParameterPort parameter)
		{
			if (parameter.ParentModule.IsLocked) return;
			if (!IsEditable(parameter.ParentModule))
				return;

			var model = parameter.ParentProgram;
			string error;
			using (var dialog = new GlobalParameterDefinitionDlg(
				model, parameter.ParentModule, parameter, parameter, ImageProvider,
				1, EditMode.GlobalParameter, null))
			{

				while(true)
				{
					if (dialog.ShowDialog() != DialogResult.OK)
						break;

					try
					{
						// The name is checked only when it changes, so keeping the current name
						// never fails here. The error is rethrown so the catch shows it and the
						// loop reopens the dialog.
						if (dialog.GlobalParameterName != parameter.Name &&
							!model.IsValidGlobalIdentifier(dialog.GlobalParameterName, out error))
							throw new Exception(error);

						// A type change first goes through UserActionValidator. Its lambda gives
						// each sibling parameter the new type and default but keeps that sibling's
						// own name, module and access. A false result reopens the dialog without
						// applying anything.
						if (parameter.DataType != dialog.CurrentDataType)
						{
							if (!UserActionValidator.ValidateAction<OutputPort>(ProblemVisualiser, parentControl, parameter,
								(sibling) =>
								{
									var sibParam = (GlobalParameterPort)sibling;
									sibParam.SetProperties(sibParam.Name, sibParam.ParentModule, sibParam.Access,
										dialog.CurrentDataType, dialog.DefaultData);
								},
								Tr("Changing type of the global parameter will cause the invalidation of the connections listed below."),
								AVSSettings.Instance.Options.ProgramEditorSettings.
									CheckArraySyncProblemsDuringEdition,
								Tr( "After changing type of the global parameter, array elements on the inputs listed below may not correspond to each other, while corresponding elements are required."),false))
								continue;
						}


						// Reached only after the name and type checks pass. Unlike the register
						// edit, this is not wrapped in a transaction here.
						parameter.SetProperties(
							dialog.GlobalParameterName,
							dialog.Module,
							dialog.Access,
							dialog.CurrentDataType,
							dialog.DefaultData);

						dialog.ApplyAttributes(parameter);

						break;
					}
					catch(Exception e)
					{
						// Shown as a warning, after which the loop reopens the dialog.
						ZENLEVIO.Forms.MessageBox.Show(Tr("Invalid global parameter definition"), e.Message, MessageBoxButtons.OK,
							MessageBoxIcon.Warning);
					}
				}
			}
		}


		/// <summary>
		/// The dialog applies its own changes, so its result is ignored here.
		/// </summary>
		public void EditExpressionInput(ExpressionInput input)
		{
			if (!IsEditable(input.Parent.Instance.ParentModule))
				return;

			using (var dlg = new ExpressionInputForm(input.Parent,
				input.ParentProgram.GetUsedTypeNames(true),
				PinDataTypesHelper.GetPossiblePortTypeNames(false), UserTypeRepository.GetUserTypeNames(),
				ProblemVisualiser,input, ""))
			{
				dlg.ShowDialog();
			}
		}

		public void EditExpressionOutput(FilterInstanceOutput output)
		{
			var filter = output.ParentFilter;

			// A non-expression filter throws before the editability check, so a wrong argument is
			// reported whatever the module's lock state.
			if (!(filter.FilterType is ExpressionRepoItem expression))
				throw new ArgumentException("Invalid filter instance output type. Expected expression filter instance output");

			if (output.IsVirtual)
				expression.Outputs.First(o => o.Name.Equals(output.PropertyBaseName));

			if(!IsEditable(output.ParentModule))
				return;

			// The output is edited inline on the canvas rather than in a dialog.
			ProgramView.EditPortInline(output);
		}


		/// <summary>
		/// Does nothing for an empty instance list or an uneditable module. Cancelling any of the
		/// dialogs returns without changing the program.
		/// </summary>
		public void ExtractStraightMacrofilter(
			MacrofilterVariant macrofilterVariant,
			MacrofilterInstance macrofilterInstance,
			List<FilterInstance> instances,
			MacroStructure structure,
			bool isVariantIf = false)
		{
			if (!IsEditable(macrofilterVariant.ParentModule) || instances.Count == 0)
				return;

			// A single invalid instance, uninstantiated generic filter, invalid connection or
			// invalid source port or type aborts the whole extraction with a warning before any
			// dialog opens.
			foreach (var filter in instances)
			{
				if (!filter.IsValid)
				{
					ZENLEVIO.Forms.MessageBox.Show(Tr("Cannot extract macrofilter"),
						Tr("Conversion is not supported for invalid filter instance."),
						MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}

				if (filter.IsUninstantiatedGenericFilter)
				{
					ZENLEVIO.Forms.MessageBox.Show(Tr("Cannot extract macrofilter"),
						Tr("Conversion is not supported for uninstantiated generic filters."),
						MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}

				foreach (var input in filter.Inputs)
					if (input.IsConnected)
					{
						if (!input.Connection.IsValid)
						{
							ZENLEVIO.Forms.MessageBox.Show(Tr("Cannot extract macrofilter"),
								Tr("Conversion is not supported for instances with invalid connections."),
								MessageBoxButtons.OK, MessageBoxIcon.Warning);
							return;
						}

						if (!input.Connection.SourcePort.IsValid ||
							!input.Connection.SourcePort.DataType.IsValid)
						{
							ZENLEVIO.Forms.MessageBox.Show(Tr("Cannot extract macrofilter"),
								Tr("Conversion is not supported for instances with connection to invalid port."),
								MessageBoxButtons.OK, MessageBoxIcon.Warning);
							return;
						}
					}
			}

			// Structures other than these three leave the title and header empty. A variant step
			// that is not a variant-if is a two-page wizard, hence the "Page 1/2" header here and
			// the Next button below.
			string messageTitle = "";
			string messageText = "";
			switch (structure)
			{
				case MacroStructure.Step:
					messageTitle = Tr("Extracting Step macrofilter");
					break;
				case MacroStructure.Task:
					messageTitle = Tr("Extracting Task macrofilter");
					break;
				case MacroStructure.VariantStep:
					messageTitle = Tr("Extracting Variant Step macrofilter");
					break;
			}

			switch (structure)
			{
				case MacroStructure.Step:
					messageText = Tr("Enter macrofilter name");
					break;
				case MacroStructure.Task:
					messageText = Tr("Enter macrofilter name");
					break;
				case MacroStructure.VariantStep:
					messageText = isVariantIf ? Tr("Enter macrofilter name") : Tr("Page 1/2: Enter macrofilter name");
					break;
			}

			// The proposed name is unique for the structure. Because the typed text is read back
			// before the result is checked, an invalid name is shown again for correction.
			var name = macrofilterVariant.ParentProgram.GetNewUniqueMacroName(structure);
			string error;

			while (true)
			{
				var parameters = new MessageBoxParameters
				{
					Title = messageTitle,
					Header = messageText,
					AdditionalDetails = Tr("Use a name that briefly, but efficiently summarizes what the macrofilter does.\n\nPrefer the standard form of verb + noun, like in the built-in filters: SmoothImage, RecognizeCharacters etc."),
					InputText = name
				};
				parameters.Links = new List<ZENLEVIO.Forms.MessageBox.Link>{
					new ZENLEVIO.Forms.MessageBox.Link
					{
						Text = Tr("Extracting Macrofilters"),
						Handler = (s, e) => TallaRoHelp.Show("user_interface/CreatingMacrofilters.html#ExtractStep")
					}
				};
				parameters.Buttons = MessageBoxButtons.OKCancel;
				parameters.Icon = MessageBoxIcon.Question;
				parameters.CustomOKText = structure == MacroStructure.VariantStep && !isVariantIf ? Tr("&Next") : Tr("&Extract");


				DialogResult result = ZENLEVIO.Forms.MessageBox.ShowCustom(parameters);
				name = parameters.InputText;
				if (result != DialogResult.OK)
					return;

				if (MacrofilterHelper.IsMacrofilterNameValid(macrofilterVariant.ParentProgram, name, out error))
					break;

				ZENLEVIO.Forms.MessageBox.Show(Tr("Invalid macrofilter name"), error,
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}

			// Any exception from analysis, the dialogs or the extraction itself is shown as an
			// error and ends the method without the info message.
			try
			{
				var transform = MacroExtractDescriptor.TransformType.NoChange;
				IDictionary<OutputPort, PinDataType> transformedMappings = null;
				VariantMacroExtractDescriptor variantsMacroDesc = null;

				// If analysis returns null or offers only NoChange, the transform stays NoChange
				// and the mappings passed to ExtractStraightMacro stay null.
				var macroExtractDesc = macrofilterVariant.AnalyzeMacroExtraction(instances);
				
				if (macroExtractDesc != null && macroExtractDesc.AvailableTransforms != MacroExtractDescriptor.TransformType.NoChange)
				{
					using (var extractMacroInputTypesDialog = new ExtractMacroInputTypesDialog())
					{
						extractMacroInputTypesDialog.LoadMappings(macroExtractDesc);

						if (extractMacroInputTypesDialog.ShowDialog() != DialogResult.OK)
							return;
						
						transform = extractMacroInputTypesDialog.GetSelectedOption();
					}

					// Mappings are computed only when the user chose a transform other than
					// NoChange.
					if (transform != MacroExtractDescriptor.TransformType.NoChange)
						transformedMappings = macroExtractDesc.GetTransformedMappings(transform);
				}

				if (structure == MacroStructure.VariantStep)
				{
					if (!isVariantIf)
					{
						// Candidate existing fork ports are temporary macro inputs built from
						// mappings whose transformed type is a valid fork type. The list stays
						// null when no mapping qualifies.
						List<IForkablePort> tempForkablePorts = null;
						if (macroExtractDesc != null)
						{
							foreach (var mapping in macroExtractDesc.Inputs)
							{
								if (DataHelper.IsForkDataTypeValid(mapping.GetTransformedType(transform)))
								{
									if (tempForkablePorts == null)
										tempForkablePorts = new List<IForkablePort>();
									tempForkablePorts.Add(macroExtractDesc.CreateTempMacrofilterInput(mapping, transform));
								}
							}
						}
						while (true)
						{
							using (var dialog = new ForkSelectionForm(macrofilterVariant.ParentProgram, tempForkablePorts))
							{
								dialog.PortUsage = ForkSelectionForm.ForkPortUsage.New;
								dialog.Header = Tr("Page 2/2: Define forking port");
								dialog.Text = Tr("Extracting Variant Step macrofilter");
								if (dialog.ShowDialog() != DialogResult.OK)
									return;

								// A new fork port name must not clash with the inputs of the new
								// macrofilter, so a clash reopens the fork dialog.
								if (dialog.PortUsage == ForkSelectionForm.ForkPortUsage.New &&
									macroExtractDesc != null &&
									macroExtractDesc.Inputs.Any(input => input.Name == dialog.NewPortName))
								{
									ZENLEVIO.Forms.MessageBox.Show(Tr("Port name already in use"),
										Tr("Specified fork port name is already in use in new macrofilter."),
										MessageBoxButtons.OK, MessageBoxIcon.Warning);
									continue;
								}

								if (dialog.PortUsage == ForkSelectionForm.ForkPortUsage.New)
								{
									variantsMacroDesc = new VariantMacroExtractDescriptor
									{
										ForkName = dialog.NewPortName,
										ForkDataType = dialog.NewPortDataType
									};
								}
								else
								{
									// If an existing port was chosen but is null, the descriptor
									// stays null and the loop reopens the dialog.
									var forkPort = dialog.ExistingForkPort;
									if (forkPort != null)
									{
										variantsMacroDesc = new VariantMacroExtractDescriptor
										{
											ForkName = forkPort.Name,
											ForkDataType = forkPort.DataType
										};
									}
								}

								if (variantsMacroDesc != null)
									break;
							}
						}
					}
					else
					{
						// A variant-if has no second page and always forks on a Bool. For example,
						// if the inputs contain inCondition and inCondition2, the loop tries
						// inCondition2 (i becomes 3), then inCondition3, and stops there.
						var forkName = "inCondition";
						if (macroExtractDesc != null)
						{
							int i = 2;
							while (macroExtractDesc.Inputs.Any(inputMapping => inputMapping.Name == forkName))
								forkName = string.Format("inCondition{0}", i++);
						}
						variantsMacroDesc = new VariantMacroExtractDescriptor
						{
							ForkName = forkName,
							ForkDataType = new PinDataType("Bool")
						};
					}
				}
					
				// The last argument is the negated canvas setting for preserving previews. The new
				// instance is found by matching its FilterType to the returned macro and is then
				// selected.
				var macro = macrofilterVariant.ExtractStraightMacro(name, instances, transformedMappings, structure, variantsMacroDesc, !ProgramView.Canvas.Settings.PreservePreviewsOnMacroExtraction);
				if (macro != null)
				{
					FilterInstance instance = macrofilterVariant.Instances.Where(inst => inst.FilterType == macro).FirstOrDefault();
					if (instance != null)
						selectionService.Select(instance, macrofilterInstance, false);
				}
			}
			catch (Exception e)
			{
				ZENLEVIO.Forms.MessageBox.Show(Tr("Could not extract macrofilter"), e.Message,
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			// Shown only after a successful extraction, unless disabled. Ticking the checkbox
			// turns the setting off for later extractions.
			if (AVSSettings.Instance.Options.DisabledDialogsSettings.ShowMessageAfterExtractingMacro)
			{
				var messageParams = new MessageBoxParameters
				{
					Header = Tr("Macrofilter created"),
					Message =
						Tr("Selected filters have been moved into a new macrofilter. Revise the names of the automatically created inputs and outputs. Consider adding more outputs manually."),
					CheckboxText = Tr("Do not show this message again.")
				};
				messageParams.Links = new List<ZENLEVIO.Forms.MessageBox.Link>
				{
					new ZENLEVIO.Forms.MessageBox.Link
					{
						Text = Tr("Creating Macrofilters"),
						Handler = (_s, _e) => TallaRoHelp.Show("user_interface/CreatingMacrofilters.html")
					}
				};
				ZENLEVIO.Forms.MessageBox.ShowCustom(messageParams);
				if (messageParams.CheckboxChecked)
				{
					AVSSettings.Instance.Options.DisabledDialogsSettings.ShowMessageAfterExtractingMacro = false;
				}
			}
		}

		/// <summary>
		/// Validates connecting the output to all given inputs. The lambda replays the action in
		/// each sibling program: it connects the sibling output to each input's sibling and removes
		/// a sibling connection slated for removal only if its source matches the sibling of the
		/// original source. Missing sibling connections are skipped. An InvalidActionException
		/// yields a message and false, while other exceptions propagate.
		/// </summary>
		private bool CanConnect(OutputPort output, IEnumerable<InputPort> inputs, IEnumerable<Connection> connectionsToRemoveBecauseOfReconnecting)
		{
			try
			{
				return UserActionValidator.ValidateAction<OutputPort>(ProblemVisualiser, parentControl, output, (sibling) =>
				{
					foreach (var input in inputs)
					{
						InputPort sibIn = (InputPort)input.FindSibling(sibling.ParentProgram);
						sibling.ParentProgram.ConnectPorts(sibling, sibIn);
						if (connectionsToRemoveBecauseOfReconnecting != null)
						{
							foreach (var con in connectionsToRemoveBecauseOfReconnecting)
							{
								var sibCon = con.FindSibling(sibling.ParentProgram);
								if (sibCon == null) continue;
								if (con.SourcePort.FindSibling(sibling.ParentProgram) == sibCon.SourcePort)
									sibCon.Remove();

							}
						}
					}
						
				},
				Tr("After creating this connection, some connections will become invalid."),
				this.ProgramView.Canvas.Settings.CheckArraySyncProblemsDuringEdition,
				Tr("After creating this connection, array elements on the inputs listed below may not correspond to each other, while corresponding elements are required."), false);
			}
			catch (InvalidActionException e)
			{
				ZENLEVIO.Forms.MessageBox.Show(Tr("Could not connect ports"), e.Message,
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		}

		public void RemoveConnections(IEnumerable<Connection> connections)
		{
			// A null sequence or any null element throws before anything changes.
			if (connections == null || connections.Any(c => c == null))
				throw new ArgumentNullException("connections");

			// Editability is decided by the first connection alone, using its source module or,
			// when that is null, its destination module.
			if (!IsEditable(connections.First().SourcePort.ParentModule ?? connections.First().DestinationPort.ParentModule))
				return;

			var sync = connections.First().ParentProgram.ChangeService;
			try
			{
				// All label and connection removals form one transaction, closed in the finally
				// block even if a removal throws. The loop iterates over a copy of the sequence.
				sync.BeginTransaction();

				foreach (var connection in connections.ToList())
				{
					connection.RemoveLabel();
					connection.Remove();
				}
			}
			finally
			{
				sync.EndTransaction();
			}
		}

		public void RemoveConnection(Connection connection)
		{
			// Uses the same module fallback as RemoveConnections but removes a single connection
			// without a transaction or label removal.
			if (!IsEditable(connection.SourcePort.ParentModule ?? connection.DestinationPort.ParentModule))
				return;

			connection.Remove();
		}
	}
}
