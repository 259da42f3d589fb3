/*
 * Runs the program editor's port operations, from a user request to a change in the program model.
 * Many methods first check that the port's module is editable, then ask the user through dialogs
 * or confirmation boxes, and change the model only after approval. Global parameter and file-link
 * dialogs are shown again until the input is valid or the user cancels. File import and export go
 * through DataHelper and report recently logged errors on failure. AddPortAsync picks a strategy
 * from the end element's type, and Choose turns a popup menu click into an awaited result.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using WelreVio.Controls.ProgramEditor.ConnectionLines;
using WelreVio.Data;
using WelreVio.Program;
using WelreVio.Repository;
using WelreVio.Source.Executor;
using ZENLEVIO.Common;
using ZENLEVIO.Forms;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Threading.Tasks;
using System.Threading;
using MessageBox = ZENLEVIO.Forms.MessageBox;

namespace WelreVio.Controls.ProgramEditor
{
	public partial class ProgramModifier
	{
		/// <summary>
		/// Shows the same definition dialog in a loop: Cancel returns null, while an invalid name,
		/// an invalid type or an exception during creation shows a message and reopens the dialog.
		/// </summary>
		public GlobalParameterPort CreateGlobalParameter(ProgramModule programModule, string name = null, PinDataType type = null, Garmetra.Data defaultData = null, IPortAttributesContainer attributes = null)
		{
			using (var dlg = new GlobalParameterDefinitionDlg(programModule.ParentProgram, programModule, ImageProvider, attributes, name, type, defaultData))
			{
				while (true)
				{
					GC.Collect();
					if (dlg.ShowDialog() != DialogResult.OK)
						return null;

					string tooltip;
					if (!programModule.ParentProgram.IsValidGlobalIdentifier(dlg.GlobalParameterName, out tooltip))
						MessageBox.Show(Translator.Tr("Invalid global parameter name"), tooltip, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					else if (!dlg.CurrentDataType.IsValid)
						MessageBox.Show(Translator.Tr("Invalid parameter type"), Translator.Tr("Please select valid type."), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					else
					{
						try
						{
							// The parameter is added to the program before its attributes are
							// applied; if AddGlobalParameter throws, this port is dropped and the
							// loop runs again.
							var globalParameter = new GlobalParameterPort(dlg.Module, dlg.GlobalParameterName, dlg.CurrentDataType, dlg.DefaultData, dlg.Access);
							programModule.ParentProgram.AddGlobalParameter(globalParameter);
							dlg.ApplyAttributes(globalParameter);
							return globalParameter;
						}
						catch (Exception e)
						{
							MessageBox.Show(Translator.Tr("Invalid global parameter definition"), e.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
					}
				}
			}
		}


		/// <summary>
		/// Does nothing if the module is not editable or the user cancels the link dialog.
		/// </summary>
		public void LinkToAFile(InputPort input)
		{
			if (!IsEditable(input.ParentModule))
				return;
			SelectingLinkForm form = null;
			try
			{
				form = new SelectingLinkForm(input, null);
				// The validator receives this method as a callback; whenever it returns false, the
				// dialog is shown again.
				do
				{
					if (form.ShowDialog() != DialogResult.OK)
						return;
				}
				while (!UserActionValidator.ValidateAction<InputPort>(ProblemVisualiser, parentControl, input, i => LinkToAFile(i), Translator.Tr("Linking from file with data of this type will cause the invalidation of the connections listed below.")));

				// Creating the link parameter and connecting it share one change transaction;
				// EndTransaction in finally closes it even if a step throws, and the exception is
				// shown to the user rather than rethrown.
				input.ParentProgram.ChangeService.BeginTransaction("Link From File");
				try
				{
					var link = input.ParentProgram.CreateLinkParameter(input.ParentModule, form.FileName, form.DataType);
					input.ParentProgram.ConnectPorts(link, input);
				}
				catch (Exception e)
				{
					MessageBox.Show(Translator.Tr("Could not link to file"), e.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				finally
				{
					input.ParentProgram.ChangeService.EndTransaction();
				}
			}
			finally
			{
				// Disposes the form on every exit path, including cancel and early return.
				if (form != null)
					form.Dispose();
			}
		}

		/// <summary>
		/// Throws on a null input, and replaces DefaultData only when loading returns data.
		/// </summary>
		public void LoadFromFile(GarmetraTypedInput input)
		{
			if (input == null)
				throw new ArgumentNullException("input");
			var dlg = new OpenFileDialog
			{
				Filter = Translator.Tr("AVDATA Files (*.avdata)|*.avdata|All Files (*.*)|*.*")
			};
			if (dlg.ShowDialog() != DialogResult.OK)
				return;
			// The time just before loading is passed to GetRecentErrors so the message lists
			// errors logged from this attempt.
			var startDate = DateTime.Now;
			var data = DataHelper.LoadFromFile(dlg.FileName, input.DataType.ToGarmetraType());
			if (data == null)
			{
				MessageBox.Show(Translator.Tr("Could not load data from file"), Log.Instance.GetRecentErrors(startDate), MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			input.DefaultData = data;
		}

		public void ExportToAvdataFile(InstancedPort port)
		{
			if (port == null)
				return;
			// Returns silently if the port's stream lock is not obtained or the locked data is
			// empty.
			using (var wait = new PortStreamLockWait("Export to AVDATA File"))
			{
				if (!wait.WaitForLock(port, parentControl))
					return;
				if (wait.Data.IsEmpty)
					return;
				using (var dlg = new SaveFileDialog { Filter = Translator.Tr("AVDATA Files(*.avdata)|*.avdata") })
				{
					if (dlg.ShowDialog(parentControl) == DialogResult.OK)
					{
						var startDate = DateTime.Now;
						// The compression level comes from the project binary file options and is
						// cast to int for DataHelper.
						int compressionLevel = (int)AVSSettings.Instance.Options.ProjectBinaryFilesSettings.BinaryFilesCompressionLevel;
						if (!DataHelper.ExportToAvdataFile(dlg.FileName, wait.Data.GarmetraData, wait.Data.Type, compressionLevel))
							MessageBox.Show(Translator.Tr("Could not save data to file"), Log.Instance.GetRecentErrors(startDate), MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
			}
		}

		/// <summary>
		/// Adding succeeds when AddVirtualOutput returns a port. Removing looks up the output named
		/// "{port}.{member}", for example port "image" with member Width gives "image.Width"; if no
		/// output is found, RemoveVirtualOutputPort gets null and returns false.
		/// </summary>
		public bool ManageVirtualOutputPort(FilterInstanceOutput port, PortPropertyName member, bool add)
		{
			if (add)
				return port.ParentFilter.AddVirtualOutput(port, member) != null;
			var virtualOutput = port.ParentFilter.FindOutput(string.Format("{0}.{1}", port.Name, member));
			return RemoveVirtualOutputPort(virtualOutput);
		}

		/// <summary>
		/// An unconnected port is approved without a prompt; a connected one needs OK in the
		/// warning, and the module is also checked for editability after the prompt.
		/// </summary>
		private bool IsHidingApproved(IHideablePort port)
		{
			if (port.IsConnected)
			{
				if (MessageBox.ShowCustom(new MessageBoxParameters
				{
					Header = Translator.Tr("Are you sure to hide the port?"),
					Message = Translator.Tr("Hiding this port will remove all connections with the port."),
					CustomOKText = Translator.Tr("&Hide and disconnect"),
					Buttons = MessageBoxButtons.OKCancel,
					Icon = MessageBoxIcon.Warning
				}) != DialogResult.OK || !IsEditable((port as Port).ParentModule))
					return false;
			}
			return true;
		}
		/// <summary>
		/// Showing a port needs no confirmation; hiding one needs IsHidingApproved; IsHidden is set
		/// to the inverse of visible.
		/// </summary>
		public void ChangePortVisibility(IHideablePort port, bool visible)
		{
			if (!IsEditable((port as Port).ParentModule))
				return;
			if (!visible && !IsHidingApproved(port))
				return;
			port.IsHidden = !visible;
		}
		/// <summary>
		/// Returns false for a null or non-virtual port, a non-editable module, or a declined
		/// prompt; the prompt appears only when the output has connections.
		/// </summary>
		public bool RemoveVirtualOutputPort(FilterInstanceOutput port)
		{
			if (port == null || !port.IsVirtual)
				return false;
			if (!IsEditable(port.ParentModule))
				return false;
			if (port.Connections.Any())
			{
				if (MessageBox.ShowCustom(new MessageBoxParameters
				{
					Header = Translator.Tr("Are you sure to remove the property output?"),
					Message = Translator.Tr("Removing this property output will remove all connections with the output."),
					CustomOKText = Translator.Tr("&Remove and disconnect"),
					Buttons = MessageBoxButtons.OKCancel,
					Icon = MessageBoxIcon.Warning
				}) != DialogResult.OK)
					return false;
			}
			port.ParentFilter.RemoveOutput(port);
			return true;
		}

		/// <summary>
		/// Confirmation is asked only when the input is connected, since expanding removes that
		/// connection.
		/// </summary>
		public void ExpandInputFields(FilterInstanceInput input)
		{
			if (!IsEditable(input.ParentModule))
				return;
			if (input.IsConnected)
			{
				if (MessageBox.ShowCustom(new MessageBoxParameters
				{
					Header = Translator.Tr("Are you sure to expand the input?"),
					Message = Translator.Tr("Expanding this input will remove connection with this input."),
					Buttons = MessageBoxButtons.OKCancel,
					Icon = MessageBoxIcon.Warning,
					CustomOKText = Translator.Tr("&Expand and disconnect")
				}) != DialogResult.OK)
					return;
			}

			input.ParentFilter.Expand(input);
		}

		public void UnexpandFieldInput(FilterInstanceInput lambdaInput)
		{
			if (!IsEditable(lambdaInput.ParentModule))
				return;
			// ORs over every expanded port, so one connected port is enough to require
			// confirmation.
			bool isConnected = false;
			foreach (var expanded in lambdaInput.ParentFilter.ExpandedPorts(lambdaInput))
				isConnected |= expanded.IsConnected;
			if (isConnected)
			{
				if (MessageBox.ShowCustom(new MessageBoxParameters
				{
					Header = Translator.Tr("Are you sure to un-expand the inputs?"),
					Message = Translator.Tr("Removing these expanded inputs will remove all connections with these inputs."),
					Buttons = MessageBoxButtons.OKCancel,
					Icon = MessageBoxIcon.Warning,
					CustomOKText = Translator.Tr("&Un-expand and disconnect")
				}) != DialogResult.OK)
					return;
			}
			lambdaInput.ParentFilter.Collapse(lambdaInput);
		}

		/// <summary>
		/// Throws for a null or valid input before the editability check, so callers must pass only
		/// invalid inputs.
		/// </summary>
		public void RemoveInvalidInput(FilterInstanceInput input)
		{
			if (input == null || input.IsValid)
				throw new ArgumentException("Only invalid inputs can be removed");

			if (!IsEditable(input.ParentModule))
				return;
			input.ParentFilter.RemoveInvalidInput(input);
		}

		public void RemoveInvalidOutput(FilterInstanceOutput output)
		{
			if (output == null || output.IsValid)
				throw new ArgumentException("Only invalid outputs can be removed");

			if (!IsEditable(output.ParentModule))
				return;
			output.ParentFilter.RemoveOutput(output);
		}

		/// <summary>
		/// For a filter instance, an existing port is chosen when the filter is native or already
		/// has ports on the needed side: inputs when the root is an output, outputs otherwise.
		/// Otherwise the filter kind decides how a port is created. Register and macrofilter input
		/// or output elements add a macrofilter port; other element types and unhandled filter
		/// kinds yield null.
		/// </summary>
		public async Task<Port> AddPortAsync(IConnectionMaker connectionMaker, MacrofilterVariant variant)
		{
			var endElement = connectionMaker.EndElement;
			switch (endElement.Type)
			{
				case ProgramElementType.FilterInstance:
					if ((connectionMaker.EndElement.FilterInstance.FilterType.FilterKind == FilterKind.NativeFilter) ||
						(connectionMaker.IsRootAnOutput && connectionMaker.EndElement.FilterInstance.Inputs.Any()) ||
						(!connectionMaker.IsRootAnOutput && connectionMaker.EndElement.FilterInstance.Outputs.Any()))
						return await ChooseExistingPortAsync(connectionMaker, variant);
					if (connectionMaker.EndElement.FilterInstance.FilterType.FilterKind == FilterKind.ExpressionsFilter)
						return await AddExpressionPort(connectionMaker, variant);
					if (connectionMaker.EndElement.FilterInstance.FilterType.FilterKind == FilterKind.MacroFilter)
						return AddMacrofilterPort(connectionMaker, variant);
					if (connectionMaker.EndElement.FilterInstance.FilterType.FilterKind == FilterKind.ParameterAccessBlock)
					{
						// If a global parameter in the same module or a public one exists, the
						// user picks from them; otherwise a parameter access port is requested
						// with null.
						if (variant.ParentProgram.AllGlobalParameters.Where(p => p.ParentModule == variant.ParentModule || p.Access == GlobalParameterAccess.Public).Any())
							return await ChooseExistingPortAsync(connectionMaker, variant);
						return GetParameterAccessPort(connectionMaker, null);
					}
					return null;
				case ProgramElementType.AcquisitionRegister:
				case ProgramElementType.MacrofilterInputs:
				case ProgramElementType.MacrofilterOutputs:
				case ProgramElementType.ProcessingRegister:
					return AddMacrofilterPort(connectionMaker, variant);
				default:
					return null;
			}
		}

		/// <summary>
		/// Shows the items as a popup at menuLocation and waits until it closes. A click on any
		/// item, including nested dropdown items, stores the task from taskCreator, which is
		/// awaited after closing. Returns default(T) when nothing was clicked or the list is empty.
		/// </summary>
		public async Task<T> Choose<T>(Point menuLocation, IEnumerable<ToolStripItem> items, Func<ToolStripItem, Task<T>> taskCreator, IEnumerable<ToolStripItem> filtrableItems = null)
		{
			Task<T> selected = null;
			var itemsList = items.ToList();
			// Starts at zero with a maximum of one, so WaitAsync waits until the Closed handler
			// releases it once.
			using (var semaphoreSlim = new SemaphoreSlim(0, 1))
			{
				void onMenuClosed(object _, EventArgs e)
				{
					try
					{
						// ObjectDisposedException is swallowed so a Closed event raised after the
						// semaphore is disposed does not throw.
						semaphoreSlim.Release();
					}
					catch (ObjectDisposedException)
					{
					}
				}
				void onItemActivated(object o, EventArgs e)
				{
					// Each click overwrites the stored task, so after several clicks only the last
					// task is awaited.
					selected = taskCreator((ToolStripItem)o);
				}

				void subscribeItemActivation(ToolStripItem item)
				{
					item.Click += onItemActivated;
					if (item is ToolStripDropDownItem dropdownItem)
					{
						if (dropdownItem.DropDownItems.Count > 0)
							foreach (var subitem in dropdownItem.DropDownItems.Cast<ToolStripItem>())
								subscribeItemActivation(subitem);
					}
				}
				foreach (var i in itemsList)
					subscribeItemActivation(i);

				if (itemsList.Any())
				{
					// A filtering item is placed at the top only for more than four filtrable
					// items; it is inserted after subscription, so it gets no click handler.
					if (filtrableItems != null && filtrableItems.Count() > 4)
					{
						var filtrableItem = ProgramView.ViewController.ContextMenuBuilder.GetFiltrationItem(filtrableItems);
						itemsList.Insert(0, filtrableItem);
					}

					var strip = ProgramView.ViewController.ShowToolStrip(itemsList, menuLocation, false);
					strip.Closed += onMenuClosed;
					try
					{
						await semaphoreSlim.WaitAsync();
						strip.Close();
					}
					finally
					{
						// Unsubscribes even if the wait throws, so a later close of this strip
						// does not release a disposed semaphore.
						strip.Closed -= onMenuClosed;
					}
				}
			}

			// The chosen task is awaited only after the menu has closed and the semaphore is
			// disposed.
			if (selected != null)
				return await selected;

			return default(T);
		}
	}
}
