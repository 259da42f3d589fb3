/*
 * Provides a dialog that picks the label for a macrofilter variant: Default, Nil, or a value-based
 * label. The constructor tries to swap the label text box for an inline editor that fits the
 * fork's data type. It then enables each choice only if no other variant already uses it. Every
 * radio, text or editor change runs validateForm, which gates the OK button. Label turns the final
 * choice into a VariantLabel.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using WelreVio.Data;
using WelreVio.Program;
using TallaRo.Data;
using TallaRo.Data.InlineEditors;

using Garmetra;
using System.Drawing;


namespace WelreVio
{
	public class VariantLabelForm : Form
	{
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button acceptButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.RadioButton defaultVariantRB;
		private System.Windows.Forms.RadioButton nilVariantRB;
		private System.Windows.Forms.RadioButton labelledVariantRB;
		private System.Windows.Forms.TextBox labelTextBox;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Holds the warning shown on infoBox1 when an existing label can't be converted to the
		/// fork type.
		/// </summary>
		private readonly ToolTip tip = new ToolTip();
		private readonly Macrofilter parentMacro;
		/// <summary>
		/// Stays null when no inline editor exists for the type; pluginControl is null when the
		/// editor is not a Control.
		/// </summary>
		private readonly IEditPlugin plugin;
		private readonly Control pluginControl;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.PictureBox infoBox1;

		/// <summary>Label</summary>
		public VariantLabel Label
		{
			// The labelled case builds its value from the same source that validateForm checks:
			// the editor's data if there is one, otherwise the text box.
			get
			{
				if (defaultVariantRB.Checked)
					return VariantLabel.Default;
				if (nilVariantRB.Checked)
					return VariantLabel.Nil;
				else
					if (plugin != null)
						return new VariantLabel(plugin.GetData(), this.parentMacro.ForkDataType);
					else
						return new VariantLabel(labelTextBox.Text, this.parentMacro.ForkDataType);
			}
		}
		/// <summary>
		/// Runs again after both constructors have finished, so the title matches the strategy set
		/// by the one-argument constructor.
		/// </summary>
		protected override void OnShown(EventArgs e)
		{
			Translate();
		}

		public enum WindowStrategy
		{
			CreateNew,
			Edit
		}
		WindowStrategy strategy;
		MacrofilterVariant variant;

		/// <summary>
		/// Constructor for new variant
		/// </summary>
		public VariantLabelForm(Macrofilter parentMacro):this(null, parentMacro)
		{
			// The chained constructor ends by setting Edit, so this assignment has to come after
			// it to mark a new variant.
			strategy = WindowStrategy.CreateNew;
		}
		/// <summary>
		/// Constructor for variant edition
		/// </summary>
		public VariantLabelForm(MacrofilterVariant variant, Macrofilter parentMacro)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			{
				Garmetra.Data enumValue;
				// For an existing labelled variant, the label is converted to fork-type data. If
				// conversion fails, a warning icon appears and enumValue stays null, which keeps
				// the plain text box. A new variant or a Default or Nil variant starts from fresh
				// data of the type.
				PinDataType pinDataType = parentMacro.Fork.DataType.GetBasicType();

				Garmetra.Type macroInnerType = pinDataType.ToGarmetraType();
				if (variant != null)
				{
					if (!variant.Label.IsDefault && !variant.Label.IsNil)
					{
						try
						{
							Garmetra.Data enumInnerValue = variant.Label.ToGarmetra(pinDataType);
							enumValue = DataHelper.CreateDefaultFromRValue(pinDataType, enumInnerValue.asStruct());
						}
						catch (Exception)
						{
							enumValue = null;
							infoBox1.Visible = true;
							tip.SetToolTip(infoBox1, string.Format(ZENLEVIO.Common.Translator.Tr("Value '{0}' is invalid for label of type {1}"), variant.Label, pinDataType));
						}
					}
					else
						enumValue = macroInnerType.NewData();
				}
				else
					enumValue = macroInnerType.NewData();

				if (enumValue != null && !enumValue.IsNil)
				{
					// Enum-rooted types share the "Enum" editor; every other type is looked up by
					// its own name. The editor takes the text box's place and size, and its
					// changes trigger revalidation.
					plugin = DataHandlerManager.Instance.GetInlineEditor(macroInnerType.GetRootType().Kind == TypeKind.ENUM ? "Enum" : macroInnerType.Name);
					pluginControl = plugin as Control;
					if (plugin is IAttributeContainer)
					{
						(plugin as IAttributeContainer).SetAttribute("UpdateEachChange", "true", null);

					}
					if (plugin != null && pluginControl != null)
					{
						Controls.Add(pluginControl);
						pluginControl.Visible = true;
						pluginControl.Location = labelTextBox.Location;
						pluginControl.Size = labelTextBox.Size;
						plugin.SetData(enumValue);
						plugin.EditChange += new EditPluginChangeEvent(plugin_EditChange);
						pluginControl.Select();
						labelTextBox.Visible = false;
						labelTextBox.Enabled = false;
					}
				}
			}

			this.parentMacro = parentMacro;
			if (parentMacro == null) throw new ArgumentException("Parent macrofilter cannot be null");
			// Only variant-step macrofilters can hold variants.
			if (parentMacro.Structure!=MacroStructure.VariantStep) throw new ArgumentException("Cannot add variants to non variant macrofilter");
			// Nil can be chosen only for an optional or conditional fork, and only if no other
			// variant already uses Nil. Default follows the same "free or ours" rule.
			nilVariantRB.Enabled =
				(parentMacro.Fork.DataType.IsOptional || parentMacro.Fork.DataType.IsConditional)
				&& (!parentMacro.HasVariant(VariantLabel.Nil) || parentMacro.FindVariant(VariantLabel.Nil)==variant);
			defaultVariantRB.Enabled = 
				!parentMacro.HasDefaultVariant || parentMacro.DefaultVariant==variant;
			labelledVariantRB.Enabled = labelTextBox.Enabled = DataHelper.IsForkLabellable(parentMacro.Fork.DataType);
			if (pluginControl != null)
				pluginControl.Enabled = DataHelper.IsForkLabellable(parentMacro.Fork.DataType);
			// An edited variant reselects its own kind. A new variant starts on Default when the
			// macro has none yet, otherwise on Label if the fork can be labelled, otherwise on
			// Nil.
			if (variant!=null)
			{
				if (variant.Label.IsDefault)
					defaultVariantRB.Checked = true;
				else
					if (variant.Label.IsNil)
						nilVariantRB.Checked = true;
					else
					{
						labelledVariantRB.Checked = true;
						labelTextBox.Text = variant.Label.Value;
					}
				
			}
			else
				if (!parentMacro.HasDefaultVariant && parentMacro.DefaultVariant==variant)
					defaultVariantRB.Checked = true;
				else
					if (labelledVariantRB.Enabled)
						labelledVariantRB.Checked = true;
					else
						nilVariantRB.Checked = true;
			// The text box gets focus only when it is the visible editor.
			if (labelledVariantRB.Checked && pluginControl == null)
			{
				labelTextBox.Select();
			}
			strategy = WindowStrategy.Edit;
			this.variant = variant;
			validateForm();
			Translate();
		}

		/// <summary>
		/// Changes in the inline editor revalidate the form, just as typing in the text box does.
		/// </summary>
		private void plugin_EditChange(object sender, EventArgs e)
		{
			validateForm();
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.panel1 = new System.Windows.Forms.Panel();
			this.acceptButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.defaultVariantRB = new System.Windows.Forms.RadioButton();
			this.nilVariantRB = new System.Windows.Forms.RadioButton();
			this.labelledVariantRB = new System.Windows.Forms.RadioButton();
			this.labelTextBox = new System.Windows.Forms.TextBox();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.infoBox1 = new System.Windows.Forms.PictureBox();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.infoBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.SystemColors.Control;
			this.panel1.Controls.Add(this.acceptButton);
			this.panel1.Controls.Add(this.cancelButton);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.Location = new System.Drawing.Point(0, 100);
			this.panel1.Margin = new System.Windows.Forms.Padding(0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(317, 46);
			this.panel1.TabIndex = 5;
			// 
			// acceptButton
			// 
			this.acceptButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.acceptButton.BackColor = System.Drawing.SystemColors.Control;
			this.acceptButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.acceptButton.Enabled = false;
			this.acceptButton.Location = new System.Drawing.Point(155, 11);
			this.acceptButton.Name = "acceptButton";
			this.acceptButton.Size = new System.Drawing.Size(75, 23);
			this.acceptButton.TabIndex = 0;
			this.acceptButton.Text = "OK";
			this.acceptButton.UseVisualStyleBackColor = false;
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton.BackColor = System.Drawing.SystemColors.Control;
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(236, 11);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 1;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = false;
			// 
			// defaultVariantRB
			// 
			this.defaultVariantRB.AutoSize = true;
			this.defaultVariantRB.Location = new System.Drawing.Point(18, 76);
			this.defaultVariantRB.Name = "defaultVariantRB";
			this.defaultVariantRB.Size = new System.Drawing.Size(59, 17);
			this.defaultVariantRB.TabIndex = 6;
			this.defaultVariantRB.TabStop = true;
			this.defaultVariantRB.Text = "Default";
			this.toolTip1.SetToolTip(this.defaultVariantRB, "Chosen when no other label matches");
			this.defaultVariantRB.UseVisualStyleBackColor = true;
			this.defaultVariantRB.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
			// 
			// nilVariantRB
			// 
			this.nilVariantRB.AutoSize = true;
			this.nilVariantRB.Location = new System.Drawing.Point(18, 53);
			this.nilVariantRB.Name = "nilVariantRB";
			this.nilVariantRB.Size = new System.Drawing.Size(37, 17);
			this.nilVariantRB.TabIndex = 7;
			this.nilVariantRB.TabStop = true;
			this.nilVariantRB.Text = "Nil";
			this.nilVariantRB.UseVisualStyleBackColor = true;
			this.nilVariantRB.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
			// 
			// labelledVariantRB
			// 
			this.labelledVariantRB.AutoSize = true;
			this.labelledVariantRB.Location = new System.Drawing.Point(18, 30);
			this.labelledVariantRB.Name = "labelledVariantRB";
			this.labelledVariantRB.Size = new System.Drawing.Size(54, 17);
			this.labelledVariantRB.TabIndex = 8;
			this.labelledVariantRB.TabStop = true;
			this.labelledVariantRB.Text = "Label:";
			this.labelledVariantRB.UseVisualStyleBackColor = true;
			this.labelledVariantRB.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
			// 
			// labelTextBox
			// 
			this.labelTextBox.Location = new System.Drawing.Point(91, 30);
			this.labelTextBox.Name = "labelTextBox";
			this.labelTextBox.Size = new System.Drawing.Size(199, 20);
			this.labelTextBox.TabIndex = 9;
			this.labelTextBox.TextChanged += new System.EventHandler(this.labelTextBox_TextChanged);
			this.labelTextBox.Enter += new System.EventHandler(this.labelTextBox_Enter);
			this.labelTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.labelTextBox_KeyDown);
			// 
			// infoBox1
			// 
			this.infoBox1.Image = global::WelreVio.Properties.Resources.warning_16px;
			this.infoBox1.Location = new System.Drawing.Point(294, 32);
			this.infoBox1.Name = "infoBox1";
			this.infoBox1.Size = new System.Drawing.Size(16, 16);
			this.infoBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.infoBox1.TabIndex = 83;
			this.infoBox1.TabStop = false;
			this.infoBox1.Visible = false;
			// 
			// VariantLabelForm
			// 
			this.AcceptButton = this.acceptButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(317, 146);
			this.Controls.Add(this.infoBox1);
			this.Controls.Add(this.labelTextBox);
			this.Controls.Add(this.labelledVariantRB);
			this.Controls.Add(this.nilVariantRB);
			this.Controls.Add(this.defaultVariantRB);
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "VariantLabelForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Variant Label";
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.infoBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void radioButton_CheckedChanged(object sender, System.EventArgs e)
		{
			validateForm();
			// Keeps whichever label editor is in use enabled only while Label is selected.
			labelTextBox.Enabled = labelledVariantRB.Checked;
			if (pluginControl != null)
				pluginControl.Enabled = labelledVariantRB.Checked;
		}

		private void labelTextBox_TextChanged(object sender, System.EventArgs e)
		{
			validateForm();
		}

		private void labelTextBox_Enter(object sender, System.EventArgs e)
		{
			// Focusing the text box switches the choice to Label.
			labelledVariantRB.Checked = true;
		}

		/// <summary>
		/// Default and Nil are accepted while their radio buttons are enabled, as they are disabled
		/// when already in use. A typed label is accepted only if it converts to the fork type and is
		/// free, or equals the label being edited.
		/// </summary>
		private void validateForm()
		{
			// Example: Nil checked while its button is disabled gives false. Any other case starts
			// as true, and the labelled check below overrides it.
			acceptButton.Enabled = !nilVariantRB.Checked || nilVariantRB.Enabled;
			if (labelledVariantRB.Checked)
			{
				acceptButton.Enabled = true;
				try
				{
					VariantLabel variantLabel;
					if (plugin == null)
						variantLabel = new VariantLabel(labelTextBox.Text, parentMacro.Fork.DataType);
					else
						variantLabel = new VariantLabel(plugin.GetData(), parentMacro.Fork.DataType);
					// An unchanged label on the variant being edited stays acceptable, even though
					// HasVariant would report it as taken.
					if (variant!=null && variantLabel == variant.Label)
						acceptButton.Enabled = true;
					else
						acceptButton.Enabled = 
							acceptButton.Enabled && !parentMacro.HasVariant(variantLabel);
				}
				catch
				{
					// A label that can't be built for the fork type disables OK.
					acceptButton.Enabled = false;
				}
			}
		}

		private void labelTextBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Return submits only when OK is enabled, the same as the form's AcceptButton.
			if (e.KeyData == Keys.Return && acceptButton.Enabled)
				acceptButton.PerformClick();
		}

		private void Translate()
		{
			labelledVariantRB.Text = ZENLEVIO.Common.Translator.TrContext("Label:", "naglowek wyboru wariantu");
			nilVariantRB.Text = ZENLEVIO.Common.Translator.TrContext("Nil", "wariant nil");
			defaultVariantRB.Text = ZENLEVIO.Common.Translator.TrContext("Default", "wariant domyslny");
			acceptButton.Text = ZENLEVIO.Common.Translator.Tr("OK");
			cancelButton.Text = ZENLEVIO.Common.Translator.Tr("Cancel");
			// Needs parentMacro to be set, which the constructor does before calling this; the
			// title depends on the current strategy.
			if (strategy == VariantLabelForm.WindowStrategy.CreateNew)
				this.Text = ZENLEVIO.Common.Translator.Tr("Create New Variant of ") + this.parentMacro.Name;
			else
				this.Text = ZENLEVIO.Common.Translator.Tr("Edit Variant of ") + this.parentMacro.Name;
			// Replaces the designer's tooltip with its translated version.
			toolTip1.SetToolTip(defaultVariantRB, ZENLEVIO.Common.Translator.Tr("Chosen when no other label matches"));
		}
	}
}
