namespace WelreVio
{
    partial class MacrofiltersPreviewGeneratorDlg
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.closeButton = new System.Windows.Forms.Button();
            this.generateButton = new System.Windows.Forms.Button();
            this.labelMacrofilters = new System.Windows.Forms.Label();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.checkBoxUseTransparentBackground = new System.Windows.Forms.CheckBox();
            this.checkBoxSortByUsage = new System.Windows.Forms.CheckBox();
            this.checkBoxUsePreferredMaxWidth = new System.Windows.Forms.CheckBox();
            this.numericUpDownMaxWidth = new System.Windows.Forms.NumericUpDown();
            this.checkBoxAllBlocksActive = new System.Windows.Forms.CheckBox();
            this.panelSettings = new System.Windows.Forms.Panel();
            this.labelSelectionMode = new System.Windows.Forms.Label();
            this.comboBoxSelect = new System.Windows.Forms.ComboBox();
            this.checkListBoxMacrofilters = new WelreVio.Controls.ModulesMacrofiltersCheckListBox();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaxWidth)).BeginInit();
            this.panelSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // closeButton
            // 
            this.closeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.closeButton.Location = new System.Drawing.Point(397, 518);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new System.Drawing.Size(75, 23);
            this.closeButton.TabIndex = 2;
            this.closeButton.Text = "Close";
            this.closeButton.UseVisualStyleBackColor = true;
            // 
            // generateButton
            // 
            this.generateButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.generateButton.Enabled = false;
            this.generateButton.Location = new System.Drawing.Point(251, 518);
            this.generateButton.Name = "generateButton";
            this.generateButton.Size = new System.Drawing.Size(140, 23);
            this.generateButton.TabIndex = 1;
            this.generateButton.Text = "Generate Preview";
            this.generateButton.UseVisualStyleBackColor = true;
            this.generateButton.Click += new System.EventHandler(this.generateButton_Click);
            // 
            // labelMacrofilters
            // 
            this.labelMacrofilters.AutoSize = true;
            this.labelMacrofilters.BackColor = System.Drawing.Color.Transparent;
            this.labelMacrofilters.Location = new System.Drawing.Point(3, 6);
            this.labelMacrofilters.Name = "labelMacrofilters";
            this.labelMacrofilters.Size = new System.Drawing.Size(204, 13);
            this.labelMacrofilters.TabIndex = 0;
            this.labelMacrofilters.Text = "Select macrofilters for preview generation.";
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.Filter = "Image files (*.png)(*.jpg)|*.png;*.jpg";
            // 
            // checkBoxUseTransparentBackground
            // 
            this.checkBoxUseTransparentBackground.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBoxUseTransparentBackground.AutoSize = true;
            this.checkBoxUseTransparentBackground.Location = new System.Drawing.Point(6, 420);
            this.checkBoxUseTransparentBackground.Name = "checkBoxUseTransparentBackground";
            this.checkBoxUseTransparentBackground.Size = new System.Drawing.Size(161, 17);
            this.checkBoxUseTransparentBackground.TabIndex = 5;
            this.checkBoxUseTransparentBackground.Text = "Use transparent background";
            this.checkBoxUseTransparentBackground.UseVisualStyleBackColor = true;
            // 
            // checkBoxSortByUsage
            // 
            this.checkBoxSortByUsage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBoxSortByUsage.AutoSize = true;
            this.checkBoxSortByUsage.Checked = true;
            this.checkBoxSortByUsage.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxSortByUsage.Location = new System.Drawing.Point(6, 443);
            this.checkBoxSortByUsage.Name = "checkBoxSortByUsage";
            this.checkBoxSortByUsage.Size = new System.Drawing.Size(199, 17);
            this.checkBoxSortByUsage.TabIndex = 6;
            this.checkBoxSortByUsage.Text = "Sort macrofilters using dependencies";
            this.checkBoxSortByUsage.UseVisualStyleBackColor = true;
            // 
            // checkBoxUsePreferredMaxWidth
            // 
            this.checkBoxUsePreferredMaxWidth.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBoxUsePreferredMaxWidth.AutoSize = true;
            this.checkBoxUsePreferredMaxWidth.Location = new System.Drawing.Point(6, 466);
            this.checkBoxUsePreferredMaxWidth.Name = "checkBoxUsePreferredMaxWidth";
            this.checkBoxUsePreferredMaxWidth.Size = new System.Drawing.Size(243, 17);
            this.checkBoxUsePreferredMaxWidth.TabIndex = 7;
            this.checkBoxUsePreferredMaxWidth.Text = "Use preferred maximum width of output image:";
            this.checkBoxUsePreferredMaxWidth.UseVisualStyleBackColor = true;
            this.checkBoxUsePreferredMaxWidth.CheckedChanged += new System.EventHandler(this.checkBoxUsePreferredMaxWidth_CheckedChanged);
            // 
            // numericUpDownMaxWidth
            // 
            this.numericUpDownMaxWidth.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.numericUpDownMaxWidth.Enabled = false;
            this.numericUpDownMaxWidth.Increment = new decimal(new int[] { 10, 0, 0, 0 });
            this.numericUpDownMaxWidth.Location = new System.Drawing.Point(337, 465);
            this.numericUpDownMaxWidth.Maximum = new decimal(new int[] { 32768, 0, 0, 0 });
            this.numericUpDownMaxWidth.Minimum = new decimal(new int[] { 100, 0, 0, 0 });
            this.numericUpDownMaxWidth.Name = "numericUpDownMaxWidth";
            this.numericUpDownMaxWidth.Size = new System.Drawing.Size(120, 20);
            this.numericUpDownMaxWidth.TabIndex = 8;
            this.numericUpDownMaxWidth.Value = new decimal(new int[] { 1500, 0, 0, 0 });
            // 
            // checkBoxAllBlocksActive
            // 
            this.checkBoxAllBlocksActive.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBoxAllBlocksActive.AutoSize = true;
            this.checkBoxAllBlocksActive.Checked = true;
            this.checkBoxAllBlocksActive.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxAllBlocksActive.Location = new System.Drawing.Point(6, 397);
            this.checkBoxAllBlocksActive.Name = "checkBoxAllBlocksActive";
            this.checkBoxAllBlocksActive.Size = new System.Drawing.Size(159, 17);
            this.checkBoxAllBlocksActive.TabIndex = 4;
            this.checkBoxAllBlocksActive.Text = "Draw all blocks as executed";
            this.checkBoxAllBlocksActive.UseVisualStyleBackColor = true;
            // 
            // panelSettings
            // 
            this.panelSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelSettings.BackColor = System.Drawing.Color.Transparent;
            this.panelSettings.Controls.Add(this.labelSelectionMode);
            this.panelSettings.Controls.Add(this.comboBoxSelect);
            this.panelSettings.Controls.Add(this.labelMacrofilters);
            this.panelSettings.Controls.Add(this.checkBoxAllBlocksActive);
            this.panelSettings.Controls.Add(this.numericUpDownMaxWidth);
            this.panelSettings.Controls.Add(this.checkListBoxMacrofilters);
            this.panelSettings.Controls.Add(this.checkBoxUsePreferredMaxWidth);
            this.panelSettings.Controls.Add(this.checkBoxSortByUsage);
            this.panelSettings.Controls.Add(this.checkBoxUseTransparentBackground);
            this.panelSettings.Location = new System.Drawing.Point(12, 12);
            this.panelSettings.Name = "panelSettings";
            this.panelSettings.Size = new System.Drawing.Size(460, 493);
            this.panelSettings.TabIndex = 0;
            // 
            // labelSelectionMode
            // 
            this.labelSelectionMode.AutoSize = true;
            this.labelSelectionMode.BackColor = System.Drawing.Color.Transparent;
            this.labelSelectionMode.Location = new System.Drawing.Point(3, 41);
            this.labelSelectionMode.Name = "labelSelectionMode";
            this.labelSelectionMode.Size = new System.Drawing.Size(83, 13);
            this.labelSelectionMode.TabIndex = 1;
            this.labelSelectionMode.Text = "Selection mode:";
            // 
            // comboBoxSelect
            // 
            this.comboBoxSelect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSelect.FormattingEnabled = true;
            this.comboBoxSelect.Items.AddRange(new object[] {
            "Macrofilters selected manually",
            "Macrofilters used in current program",
            "Macrofilters used in current macrofilter"});
            this.comboBoxSelect.Location = new System.Drawing.Point(103, 38);
            this.comboBoxSelect.Name = "comboBoxSelect";
            this.comboBoxSelect.Size = new System.Drawing.Size(354, 21);
            this.comboBoxSelect.TabIndex = 2;
            this.comboBoxSelect.SelectedIndexChanged += new System.EventHandler(this.comboBoxSelect_SelectedIndexChanged);
            // 
            // checkListBoxMacrofilters
            // 
            this.checkListBoxMacrofilters.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkListBoxMacrofilters.Border = System.Windows.Forms.Border3DStyle.Sunken;
            this.checkListBoxMacrofilters.Location = new System.Drawing.Point(6, 64);
            this.checkListBoxMacrofilters.Name = "checkListBoxMacrofilters";
            this.checkListBoxMacrofilters.Size = new System.Drawing.Size(451, 316);
            this.checkListBoxMacrofilters.TabIndex = 3;
            this.checkListBoxMacrofilters.Text = "checkListBox1";
            this.checkListBoxMacrofilters.CheckStateChanged += new System.Action<object, System.Windows.Forms.VisualStyles.CheckBoxState>(this.checkListBoxMacrofilters_CheckStateChanged);
            // 
            // MacrofiltersPreviewGeneratorDlg
            // 
            this.AcceptButton = this.generateButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.closeButton;
            this.ClientSize = new System.Drawing.Size(484, 553);
            this.Controls.Add(this.panelSettings);
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.generateButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MacrofiltersPreviewGeneratorDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Macrofilter Preview Generator";
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaxWidth)).EndInit();
            this.panelSettings.ResumeLayout(false);
            this.panelSettings.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button closeButton;
        private System.Windows.Forms.Button generateButton;
        private System.Windows.Forms.Label labelMacrofilters;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.CheckBox checkBoxUseTransparentBackground;
        private System.Windows.Forms.CheckBox checkBoxSortByUsage;
        private System.Windows.Forms.CheckBox checkBoxUsePreferredMaxWidth;
        private System.Windows.Forms.NumericUpDown numericUpDownMaxWidth;
        private System.Windows.Forms.CheckBox checkBoxAllBlocksActive;
        private WelreVio.Controls.ModulesMacrofiltersCheckListBox checkListBoxMacrofilters;
        private System.Windows.Forms.Panel panelSettings;
        private System.Windows.Forms.ComboBox comboBoxSelect;
        private System.Windows.Forms.Label labelSelectionMode;
    }
}
