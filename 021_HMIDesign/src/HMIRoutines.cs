/*
 * Helpers the HMI designer calls to edit ports and event handlers. They test whether a port is an
 * HMI port, rename a control port through a modal dialog, and create an event-handler macrofilter.
 * Renaming a global parameter renames its parent output instead. Creating a handler first picks a
 * unique name and lets the user confirm it, then builds and binds the macrofilter inside one
 * change transaction.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using WelreVio;
using WelreVio.Program;
using WelreVio.Repository;
using Garmetra;
using ZENLEVIO.Common;
using HMI.Data;
using HMI.Design.Data;
using HMI.Design.Properties;
using MessageBox = ZENLEVIO.Forms.MessageBox;

namespace HMI.Design
{
	public static class HMIRoutines
	{
		public static bool IsHMIPort(Port port)
		{
			return port is ControlGlobalParameter || port is ControlInput;
		}

		/// <summary>
		/// Shows the name dialog filled with the current user name. The port is renamed only when
		/// the dialog closes with OK, so Cancel leaves it untouched.
		/// </summary>
		internal static void EditPortUserName(IControlPort port)
		{
			using (var nameEdit = new NameEditDialog())
			{
				nameEdit.Text = Translator.Tr("Changing port name");
				nameEdit.Prompt = Translator.Tr("Name") + ":";
				nameEdit.Value = port.UserName;
				if (nameEdit.ShowDialog() == DialogResult.OK)
					port.SetUserName(nameEdit.Value);
			}
		}

		/// <summary>
		/// Ports that are control ports are renamed directly. A global parameter renames its parent
		/// output instead, and any other port is ignored.
		/// </summary>
		public static void EditHMIPortUserName(Port port)
		{
			var cPort = port as IControlPort;
			if (cPort != null)
			{
				EditPortUserName(cPort);
				return;
			}
			var gPort = port as ControlGlobalParameter;
			if (gPort != null)
				EditPortUserName(gPort.ParentOutput);
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Catches all, displays a message box to the user.")]
		public static Macrofilter AddNewEventHandler(HMIEventDescriptor eventDesc)
		{
			ProgramModel program = eventDesc.ParentService.ProgramModel;

			string nameCandidate = string.Format("{0}_{1}", eventDesc.ParentControlName, eventDesc.Name);
			bool createParameters = eventDesc.Converter.ParametersDescription.Count > 0;
			int n = 1;
			string expectedName = nameCandidate;
			bool shallCreateParameters = createParameters;
			// Tries the base name first, then suffixes starting at 2. If "Button1_Click" is taken,
			// the next candidates are "Button1_Click_2", "Button1_Click_3" and so on.
			while (!program.IsMacroNameUnique(expectedName))
			{
				expectedName = string.Format("{0}_{1}", nameCandidate, ++n);
			}

			using (var dialog = new NewEventHandlerDialog(program, expectedName, createParameters))
			{
				if (dialog.ShowDialog() != DialogResult.OK)
					return null;
				expectedName = dialog.MacrofilterName;
				// Parameters are created only when the converter describes some and the user kept
				// that option, so no inputs are added for an event that has none.
				shallCreateParameters = createParameters && dialog.CreateParameters;
			}

			// EndTransaction sits in finally, so the transaction is closed after success, after a
			// caught error and after the return inside try.
			program.ChangeService.BeginTransaction("Add New HMI Event Handler");
			try
			{
				Macrofilter macrofilter = program.AddEmptyMacrofilter(expectedName,
				                                                      program.MainModule,
				                                                      MacroStructure.Step,
				                                                      MacroAccess.Private,
				                                                      MacroUseType.EventHandler,
				                                                      string.Empty,
				                                                      false);

				if (shallCreateParameters)
				{
					foreach (var parameter in eventDesc.Converter.ParametersDescription)
					{
						// Each described parameter becomes a macrofilter input with the prefix
						// "in"; for example, a parameter named Value becomes the input inValue.
						macrofilter.AddInput("in" + parameter.Name, PinDataType.FromGarmetra(parameter.Type), parameter.Tip, null);
					}
				}

				eventDesc.SetControlHandler(macrofilter);
				return macrofilter;
			}
			catch (Exception ex)
			{
				// Any failure is shown in a message box and yields null, the same result as a
				// cancelled dialog, so callers cannot tell the two apart.
				MessageBox.Show(Translator.Tr("Unable to add new macrofilter handler"),
				                ex.Message,
				                MessageBoxButtons.OK, MessageBoxIcon.Error);
				return null;
			}
			finally
			{
				program.ChangeService.EndTransaction();
			}
		}
	}
}
