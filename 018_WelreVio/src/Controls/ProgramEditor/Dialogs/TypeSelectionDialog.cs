/*
 * Modal dialog that asks the user for the concrete data type to use with a repository item that
 * has generic ports. The constructor fills the type combo box from used, port and user type names.
 * It also passes a callback that accepts a type name only if no generic input or output port of
 * the item fails TryConcretize for it. OK stays disabled until the combo box reports a type. Enter
 * or accepting in the combo box clicks OK, Escape cancels, and Ctrl+L returns Ignore when
 * choose-later is shown. Callers read DataType once the dialog has closed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using WelreVio.Controls;
using WelreVio.Program;
using WelreVio.Repository;
using ZENLEVIO.Common;

namespace WelreVio.Controls.ProgramEditor.Dialogs
{
	public class TypeSelectionDialog : Form
	{
		internal PinDataType DataType {
			get {
				return this.typeComboBox.Type;
			}
			set {
				// Setting writes the type's name into the combo box text, or null for none;
				// reading returns whatever Type the combo box reports.
				this.typeComboBox.Text = ( value == null ? null : value.GetTypeName() );
			}
		}

		public TypeSelectionDialog( IRepoItem repoItem, ProgramModel model, bool showChooseLaterButton )
		{
			this.InitializeComponent();
			// The static switch overrides the caller: when it is false the button stays hidden and
			// Ctrl+L is not honored.
			if (!TypeSelectionDialog.ChooseLaterEnabled)
			{
				showChooseLaterButton = false;
			}
			this.repoItem = repoItem;
			this.typeComboBoxWarning1.TargetName = string.Format(Translator.Tr("the {0} filter"), repoItem.Name);
			this.showChooseLaterButton = showChooseLaterButton;
			this.chooseLaterButton.Visible = showChooseLaterButton;
			// Non-generic ports are ignored; inputs are checked before outputs. For example, a
			// single generic input whose TryConcretize returns null rejects the name without
			// looking at the outputs.
			this.typeComboBox.PopulateTypes(model.GetUsedTypeNames(true), PinDataTypesHelper.GetPossiblePortTypeNames(false), UserTypeRepository.GetUserTypeNames(), delegate( string typeName )
			{
				PinDataType dataType = new PinDataType( typeName );
				IEnumerable<IRepoInput> inputs = repoItem.Inputs;
				Func<IRepoInput, bool> predicate = delegate( IRepoInput input )
				{
					IRepoPort port = input;
					return port.Type.IsGeneric && port.Type.TryConcretize( dataType ) == null;
				};
				if ( !inputs.Any(predicate) )
				{
					IEnumerable<IRepoOutput> outputs = repoItem.Outputs;
					Func<IRepoOutput, bool> predicate2 = delegate( IRepoOutput output )
					{
						IRepoPort port = output;
						return port.Type.IsGeneric && port.Type.TryConcretize( dataType ) == null;
					};
					return !outputs.Any(predicate2);
				}
				return false;
			} );
			this.Retranslate();
		}

		protected override bool ProcessCmdKey( ref Message msg, Keys keyData )
		{
			Keys keys = keyData;
			if (keys != Keys.Return)
			{
				if (keys != Keys.Escape)
				{
					// Setting DialogResult on a modal form closes it, so no explicit Close is
					// needed here.
					if (keyData == (Keys.L | Keys.Control) && this.showChooseLaterButton)
					{
						base.DialogResult = DialogResult.Ignore;
						return true;
					}
				}
				else
				{
					base.DialogResult = DialogResult.Cancel;
					base.Close();
					return true;
				}
			}
			else
			{
				this.acceptButton.PerformClick();
				return true;
			}
			// Other keys, including Ctrl+L while the button is hidden, get the default handling.
			return base.ProcessCmdKey( ref msg, keyData );
		}

		private void TypeComboBox_TypeAccepted( object sender, EventArgs e )
		{
			this.acceptButton.PerformClick();
		}

		private void TypeComboBox_TypeChanged( object sender, EventArgs e )
		{
			// OK starts disabled in InitializeComponent and is enabled only while the combo box
			// holds a type.
			this.acceptButton.Enabled = ( this.typeComboBox.Type != null );
		}
		public void Retranslate()
		{
			this.Text = Translator.Tr("Generic Filter");
			this.acceptButton.Text = Translator.Tr("OK");
			this.cancelButton.Text = Translator.Tr("Cancel");
			this.chooseLaterButton.Text = Translator.Tr("Choose later");
			this.headerLabel.Text = Translator.Tr("Choose data type");
			// The array wording is used if any input or output port of the item has an array type.
			bool usesArrays = this.repoItem.Inputs.Any((IRepoInput input) => input.Type.IsArray) || this.repoItem.Outputs.Any((IRepoOutput output) => output.Type.IsArray);
			if (usesArrays)
			{
				this.messageLabel.Text = Translator.Tr("Choose the type of array elements that will be processed by this filter.");
			}
			else
			{
				this.messageLabel.Text = Translator.Tr("Choose the type of objects that will be processed by this filter.");
			}
		}

		protected override void Dispose( bool disposing )
		{
			if ( disposing && this.components != null )
			{
				this.components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.panel2 = new System.Windows.Forms.Panel();
			this.chooseLaterButton = new System.Windows.Forms.Button();
			this.acceptButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.headPanel = new System.Windows.Forms.Panel();
			this.messageLabel = new System.Windows.Forms.Label();
			this.headerLabel = new System.Windows.Forms.Label();
			this.typeComboBox = new WelreVio.Controls.TypeComboBox();
			this.typeComboBoxWarning1 = new WelreVio.Controls.TypeComboBoxWarning();
			this.panel2.SuspendLayout();
			this.headPanel.SuspendLayout();
			this.SuspendLayout();
			this.panel2.AutoSize = true;
			this.panel2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.panel2.BackColor = SystemColors.ControlDark;
			this.panel2.Controls.Add(this.chooseLaterButton);
			this.panel2.Controls.Add(this.acceptButton);
			this.panel2.Controls.Add(this.cancelButton);
			this.panel2.Dock = DockStyle.Bottom;
			this.panel2.Location = new Point(0, 160);
			this.panel2.Name = "panel2";
			this.panel2.Size = new Size(422, 46);
			this.panel2.TabIndex = 1;
			this.chooseLaterButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
			this.chooseLaterButton.BackColor = SystemColors.Control;
			this.chooseLaterButton.DialogResult = DialogResult.Ignore;
			this.chooseLaterButton.Location = new Point(22, 11);
			this.chooseLaterButton.Name = "chooseLaterButton";
			this.chooseLaterButton.Size = new Size(136, 23);
			this.chooseLaterButton.TabIndex = 2;
			this.chooseLaterButton.Text = "Choose later";
			this.chooseLaterButton.UseVisualStyleBackColor = false;
			this.acceptButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.acceptButton.BackColor = SystemColors.Control;
			this.acceptButton.DialogResult = DialogResult.OK;
			this.acceptButton.Enabled = false;
			this.acceptButton.Location = new Point(260, 11);
			this.acceptButton.Name = "acceptButton";
			this.acceptButton.Size = new Size(75, 23);
			this.acceptButton.TabIndex = 0;
			this.acceptButton.Text = "OK";
			this.acceptButton.UseVisualStyleBackColor = false;
			this.cancelButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.cancelButton.BackColor = SystemColors.Control;
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.Location = new Point(341, 11);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new Size(75, 23);
			this.cancelButton.TabIndex = 1;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = false;
			this.headPanel.BackColor = Color.White;
			this.headPanel.Controls.Add(this.messageLabel);
			this.headPanel.Controls.Add(this.headerLabel);
			this.headPanel.Dock = DockStyle.Top;
			this.headPanel.Location = new Point(0, 0);
			this.headPanel.Name = "headPanel";
			this.headPanel.Size = new Size(422, 85);
			this.headPanel.TabIndex = 6;
			this.messageLabel.BackColor = Color.Transparent;
			this.messageLabel.Dock = DockStyle.Fill;
			this.messageLabel.Font = new Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.messageLabel.ForeColor = Color.DimGray;
			this.messageLabel.Location = new Point(0, 51);
			this.messageLabel.Margin = new Padding(3);
			this.messageLabel.Name = "messageLabel";
			this.messageLabel.Padding = new Padding(20, 0, 20, 0);
			this.messageLabel.Size = new Size(422, 34);
			this.messageLabel.TabIndex = 2;
			this.messageLabel.Text = "[message]";
			this.headerLabel.BackColor = Color.Transparent;
			this.headerLabel.Dock = DockStyle.Top;
			this.headerLabel.Font = new Font("Microsoft Sans Serif", 12f, FontStyle.Bold, GraphicsUnit.Point, 238);
			this.headerLabel.ForeColor = Color.Gray;
			this.headerLabel.Location = new Point(0, 0);
			this.headerLabel.Name = "headerLabel";
			this.headerLabel.Padding = new Padding(20, 0, 0, 0);
			this.headerLabel.Size = new Size(422, 51);
			this.headerLabel.TabIndex = 3;
			this.headerLabel.Text = "[header]";
			this.headerLabel.TextAlign = ContentAlignment.MiddleLeft;
			this.typeComboBox.AllowDrop = true;
			this.typeComboBox.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
			this.typeComboBox.BackColor = SystemColors.Window;
			this.typeComboBox.Cursor = Cursors.IBeam;
			this.typeComboBoxWarning1.SetHasWarningIcon(this.typeComboBox, true);
			this.typeComboBox.Location = new Point(25, 113);
			this.typeComboBox.Name = "typeComboBox";
			this.typeComboBox.Padding = new Padding(2);
			this.typeComboBox.Size = new Size(356, 21);
			this.typeComboBox.TabIndex = 0;
			this.typeComboBox.TypeChanged += new EventHandler(this.TypeComboBox_TypeChanged);
			this.typeComboBox.TypeAccepted += new EventHandler(this.TypeComboBox_TypeAccepted);
			this.typeComboBoxWarning1.Location = new Point(387, 111);
			this.typeComboBoxWarning1.Name = "typeComboBoxWarning1";
			this.typeComboBoxWarning1.Size = new Size(23, 23);
			this.typeComboBoxWarning1.TabIndex = 8;
			this.typeComboBoxWarning1.TargetName = null;
			this.typeComboBoxWarning1.Text = "typeComboBoxWarning1";
			this.typeComboBoxWarning1.Visible = false;
			base.AcceptButton = this.acceptButton;
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.CancelButton = this.cancelButton;
			base.ClientSize = new Size(422, 206);
			base.Controls.Add(this.typeComboBoxWarning1);
			base.Controls.Add(this.headPanel);
			base.Controls.Add(this.panel2);
			base.Controls.Add(this.typeComboBox);
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "TypeSelectionDialog";
			base.ShowInTaskbar = false;
			base.StartPosition = FormStartPosition.CenterParent;
			this.Text = "";
			this.panel2.ResumeLayout(false);
			this.headPanel.ResumeLayout(false);
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		private readonly IRepoItem repoItem;
		/// <summary>
		/// Holds the constructor argument after ChooseLaterEnabled has been applied, and gates
		/// Ctrl+L.
		/// </summary>
		private readonly bool showChooseLaterButton;

		private IContainer components;

		private TypeComboBox typeComboBox;

		private Panel panel2;

		private Button acceptButton;

		private Button cancelButton;

		private Panel headPanel;

		private Label messageLabel;

		private Label headerLabel;

		private TypeComboBoxWarning typeComboBoxWarning1;

		private Button chooseLaterButton;

		/// <summary>
		/// Read by each constructor; while it is false, no dialog shows the choose-later button.
		/// </summary>
		private static bool ChooseLaterEnabled = true;
	}
}
