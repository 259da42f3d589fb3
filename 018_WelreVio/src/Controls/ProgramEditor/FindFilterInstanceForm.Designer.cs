namespace WelreVio.Controls.ProgramEditor
{
    partial class FindFilterInstanceForm
    {
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.clientPanel = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.checkBoxUseRegex = new System.Windows.Forms.CheckBox();
            this.checkBoxSearchInFilterVariantName = new System.Windows.Forms.CheckBox();
            this.checkBoxMatchWholeNames = new System.Windows.Forms.CheckBox();
            this.checkBoxMatchCase = new System.Windows.Forms.CheckBox();
            this.counterLabel = new System.Windows.Forms.Label();
            this.filterNameTextBox = new System.Windows.Forms.TextBox();
            this.captionLabel = new System.Windows.Forms.Label();
            this.nextButton = new System.Windows.Forms.Button();
            this.previousButton = new System.Windows.Forms.Button();
            this.clientPanel.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // clientPanel
            // 
            this.clientPanel.Controls.Add(this.groupBox1);
            this.clientPanel.Controls.Add(this.counterLabel);
            this.clientPanel.Controls.Add(this.filterNameTextBox);
            this.clientPanel.Controls.Add(this.captionLabel);
            this.clientPanel.Controls.Add(this.nextButton);
            this.clientPanel.Controls.Add(this.previousButton);
            this.clientPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.clientPanel.Location = new System.Drawing.Point(0, 0);
            this.clientPanel.Name = "clientPanel";
            this.clientPanel.Size = new System.Drawing.Size(305, 214);
            this.clientPanel.TabIndex = 1;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.checkBoxUseRegex);
            this.groupBox1.Controls.Add(this.checkBoxSearchInFilterVariantName);
            this.groupBox1.Controls.Add(this.checkBoxMatchWholeNames);
            this.groupBox1.Controls.Add(this.checkBoxMatchCase);
            this.groupBox1.Location = new System.Drawing.Point(11, 93);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(282, 113);
            this.groupBox1.TabIndex = 11;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Find options";
            // 
            // checkBoxUseRegex
            // 
            this.checkBoxUseRegex.AutoSize = true;
            this.checkBoxUseRegex.Location = new System.Drawing.Point(6, 88);
            this.checkBoxUseRegex.Name = "checkBoxUseRegex";
            this.checkBoxUseRegex.Size = new System.Drawing.Size(168, 17);
            this.checkBoxUseRegex.TabIndex = 12;
            this.checkBoxUseRegex.Text = "Use regular expression (regex)";
            this.checkBoxUseRegex.UseVisualStyleBackColor = true;
            this.checkBoxUseRegex.CheckedChanged += new System.EventHandler(this.checkBoxUseRegex_CheckedChanged);
            // 
            // checkBoxSearchInFilterVariantName
            // 
            this.checkBoxSearchInFilterVariantName.AutoSize = true;
            this.checkBoxSearchInFilterVariantName.Checked = true;
            this.checkBoxSearchInFilterVariantName.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxSearchInFilterVariantName.Location = new System.Drawing.Point(6, 65);
            this.checkBoxSearchInFilterVariantName.Name = "checkBoxSearchInFilterVariantName";
            this.checkBoxSearchInFilterVariantName.Size = new System.Drawing.Size(191, 17);
            this.checkBoxSearchInFilterVariantName.TabIndex = 11;
            this.checkBoxSearchInFilterVariantName.Text = "Search also in filter variants' names";
            this.checkBoxSearchInFilterVariantName.UseVisualStyleBackColor = true;
            this.checkBoxSearchInFilterVariantName.CheckedChanged += new System.EventHandler(this.checkBoxSearchInFilterVariantNames_CheckedChanged);
            // 
            // checkBoxMatchWholeNames
            // 
            this.checkBoxMatchWholeNames.AutoSize = true;
            this.checkBoxMatchWholeNames.Location = new System.Drawing.Point(6, 19);
            this.checkBoxMatchWholeNames.Name = "checkBoxMatchWholeNames";
            this.checkBoxMatchWholeNames.Size = new System.Drawing.Size(121, 17);
            this.checkBoxMatchWholeNames.TabIndex = 9;
            this.checkBoxMatchWholeNames.Text = "Match whole names";
            this.checkBoxMatchWholeNames.UseVisualStyleBackColor = true;
            this.checkBoxMatchWholeNames.CheckedChanged += new System.EventHandler(this.checkBoxMatchWholeNames_CheckedChanged);
            // 
            // checkBoxMatchCase
            // 
            this.checkBoxMatchCase.AutoSize = true;
            this.checkBoxMatchCase.Location = new System.Drawing.Point(6, 42);
            this.checkBoxMatchCase.Name = "checkBoxMatchCase";
            this.checkBoxMatchCase.Size = new System.Drawing.Size(82, 17);
            this.checkBoxMatchCase.TabIndex = 10;
            this.checkBoxMatchCase.Text = "Match case";
            this.checkBoxMatchCase.UseVisualStyleBackColor = true;
            this.checkBoxMatchCase.CheckedChanged += new System.EventHandler(this.checkBoxMatchCase_CheckedChanged);
            // 
            // counterLabel
            // 
            this.counterLabel.AutoSize = true;
            this.counterLabel.BackColor = System.Drawing.Color.Transparent;
            this.counterLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.counterLabel.Location = new System.Drawing.Point(133, 67);
            this.counterLabel.Name = "counterLabel";
            this.counterLabel.Size = new System.Drawing.Size(30, 15);
            this.counterLabel.TabIndex = 8;
            this.counterLabel.Text = "0 / 0";
            // 
            // filterNameTextBox
            // 
            this.filterNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.filterNameTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.filterNameTextBox.Location = new System.Drawing.Point(11, 34);
            this.filterNameTextBox.Margin = new System.Windows.Forms.Padding(8, 10, 3, 3);
            this.filterNameTextBox.Name = "filterNameTextBox";
            this.filterNameTextBox.Size = new System.Drawing.Size(282, 20);
            this.filterNameTextBox.TabIndex = 0;
            this.filterNameTextBox.TextChanged += new System.EventHandler(this.filterNameTextBox_TextChanged);
            this.filterNameTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.filterNameTextBox_KeyPress);
            // 
            // captionLabel
            // 
            this.captionLabel.AutoSize = true;
            this.captionLabel.BackColor = System.Drawing.Color.Transparent;
            this.captionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.captionLabel.Location = new System.Drawing.Point(12, 9);
            this.captionLabel.Name = "captionLabel";
            this.captionLabel.Size = new System.Drawing.Size(110, 15);
            this.captionLabel.TabIndex = 6;
            this.captionLabel.Text = "Enter name of filter";
            // 
            // nextButton
            // 
            this.nextButton.BackColor = System.Drawing.SystemColors.Control;
            this.nextButton.Enabled = false;
            this.nextButton.Location = new System.Drawing.Point(193, 64);
            this.nextButton.MinimumSize = new System.Drawing.Size(30, 15);
            this.nextButton.Name = "nextButton";
            this.nextButton.Size = new System.Drawing.Size(100, 23);
            this.nextButton.TabIndex = 1;
            this.nextButton.Text = "Next >>";
            this.nextButton.UseVisualStyleBackColor = false;
            this.nextButton.Click += new System.EventHandler(this.nextButton_Click);
            // 
            // previousButton
            // 
            this.previousButton.BackColor = System.Drawing.SystemColors.Control;
            this.previousButton.Enabled = false;
            this.previousButton.Location = new System.Drawing.Point(11, 64);
            this.previousButton.MinimumSize = new System.Drawing.Size(30, 15);
            this.previousButton.Name = "previousButton";
            this.previousButton.Size = new System.Drawing.Size(100, 23);
            this.previousButton.TabIndex = 2;
            this.previousButton.Text = "<< Previous";
            this.previousButton.UseVisualStyleBackColor = false;
            this.previousButton.Click += new System.EventHandler(this.previousButton_Click);
            // 
            // FindFilterInstanceForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(305, 214);
            this.Controls.Add(this.clientPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FindFilterInstanceForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Find Filter Instance";
            this.clientPanel.ResumeLayout(false);
            this.clientPanel.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel clientPanel;
        private System.Windows.Forms.Button previousButton;
        private System.Windows.Forms.Button nextButton;
        private System.Windows.Forms.Label captionLabel;
        private System.Windows.Forms.TextBox filterNameTextBox;
        private System.Windows.Forms.Label counterLabel;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox checkBoxMatchWholeNames;
        private System.Windows.Forms.CheckBox checkBoxMatchCase;
        private System.Windows.Forms.CheckBox checkBoxSearchInFilterVariantName;
        private System.Windows.Forms.CheckBox checkBoxUseRegex;
    }
}
