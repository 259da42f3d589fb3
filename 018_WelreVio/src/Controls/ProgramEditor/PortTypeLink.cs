/*
 * Hot link that shows a port's data type and, when clicked, lets the user pick a new type in a
 * TypeSelectionDialog and applies it to the object that owns the port. A failed validation, a
 * module that can't be edited or an exception shows the dialog again. The loop ends when the
 * dialog is not confirmed or once the type switch finishes. The link is enabled only while the
 * port's Property is empty.
 */
using System;
using System.Windows.Forms;

namespace WelreVio.Controls.ProgramEditor
{
	using ZENLEVIO.Common;
	using ZENLEVIO.Forms;

	using WelreVio.Program;
	using WelreVio.Controls.ProgramEditor.Dialogs;
	using Garmetra;

	internal class PortTypeLink : HotLink
	{
		public Port Port { get; }
		
		public PortTypeLink(Port port) 
			: base((port.DataType).ToString(),
				(location, controller) =>
				{
					// The dialog needs this repository item as context; ports of other kinds leave
					// it null and the click does nothing.
					Repository.IRepoItem parentMacro = null;
					switch (port)
					{
						case VariantStartPort variantInputPort:
							parentMacro = variantInputPort.ParentMacro;
							break;
						case VariantEndPort variantOutputPort:
							parentMacro = variantOutputPort.ParentMacro;
							break;
						case IFilterInstancePort filterInstancePort:
							parentMacro = filterInstancePort.ParentFilter.FilterType;
							break;
					}
					if (parentMacro == null)
						return;
					using (var dialog = new TypeSelectionDialog(parentMacro, port.ParentProgram, false) { DataType = port.DataType })
					{
						while (dialog.ShowDialog() == DialogResult.OK)
						{
							try
							{
								switch (port)
								{
									case MacrofilterVariantInput variantInputPort:
									{
										// continue here jumps back to the dialog loop, so the
										// dialog is shown again.
										if (!controller.ProgramModifier
											.ValidateMacrofilterInputDataType(variantInputPort.Parent, dialog.DataType, true)
											|| !controller.ProgramModifier.IsEditable(variantInputPort.ParentModule))
											continue;

										variantInputPort.Parent.SetProperties(
											port.Name, dialog.DataType, port.Tip, variantInputPort.DefaultData
											);
										break;
									}
									case MacrofilterVariantOutput variantOutputPort:
									{
										if (!controller.ProgramModifier
											.ValidateMacrofilterOutputDataType(variantOutputPort.Parent, dialog.DataType, true)
											|| !controller.ProgramModifier.IsEditable(variantOutputPort.ParentModule))
											continue;

										// If applying the type with the existing default data and
										// default source input throws Error, it is applied again
										// with both set to null.
										try
										{
											variantOutputPort.Parent.SetProperties(
												port.Name, dialog.DataType, port.Tip, variantOutputPort.DefaultData, variantOutputPort.Parent.DefaultSourceInput
												);
										}
										catch (Error)
										{
											variantOutputPort.Parent.SetProperties(
												port.Name, dialog.DataType, port.Tip, null, null
												);
										}
										break;
									}
									case RegisterVariantStartPort variantInputPort:
									{
										// Start ports of this kind update their grandparent,
										// keeping its name, default data and default source input.
										var parent = variantInputPort.Parent.Parent;
										if (!controller.ProgramModifier.ValidateRegisterDataType(parent, dialog.DataType, true)
											|| !controller.ProgramModifier.IsEditable(parent.ParentModule))
											continue;

										parent.SetProperties(
											variantInputPort.Parent.Parent.Name, dialog.DataType, port.Tip, parent.DefaultData, parent.DefaultSourceInput); 
										break; 
									}
								}
								// Reached after any switch outcome that did not continue,
								// including a port that matches no case, and it ends the loop.
								return;
							}
							catch (Exception ex)
							{
								// After an exception the loop goes on and shows the dialog again.
								MessageBox.Show(Translator.Tr("Invalid port type"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
							}
						}
					}
				})
		{
			CanHide = false;
			Port = port;
			// A port with a non-empty Property gets a disabled link.
			Enabled = port.Property.IsEmpty;
		}
	}
}
