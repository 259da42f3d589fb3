using WelreVio.Program;
using WelreVio.Repository;
using ZENLEVIO.Common;
using static ZENLEVIO.Common.Translator;
using ZENLEVIO.Forms;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WelreVio.Dialogs
{
    partial class AddMacrofilterForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddMacrofilterForm));
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.moduleComboBox = new System.Windows.Forms.ComboBox();
            this.accessLabel = new System.Windows.Forms.Label();
            this.moduleLabel = new System.Windows.Forms.Label();
            this.accessComboBox = new System.Windows.Forms.ComboBox();
            this.advancedButton = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.acceptButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.macrofilterNameLabel = new System.Windows.Forms.Label();
            this.macroNameTextBox = new System.Windows.Forms.TextBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tipText = new System.Windows.Forms.TextBox();
            this.infoText = new System.Windows.Forms.Label();
            this.tooltipLabel = new System.Windows.Forms.Label();
            this.releaseDataLabel = new System.Windows.Forms.Label();
            this.releaseMemoryCheckBox = new System.Windows.Forms.CheckBox();
            this.structuresListView = new WelreVio.Dialogs.StructuresListView();
            this.panel1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // columnHeader1
            // 
            this.columnHeader1.Width = 400;
            // 
            // moduleComboBox
            // 
            this.moduleComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.moduleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.moduleComboBox.FormattingEnabled = true;
            this.moduleComboBox.Location = new System.Drawing.Point(124, 314);
            this.moduleComboBox.Margin = new System.Windows.Forms.Padding(3, 3, 4, 3);
            this.moduleComboBox.Name = "moduleComboBox";
            this.moduleComboBox.Size = new System.Drawing.Size(157, 21);
            this.moduleComboBox.TabIndex = 8;
            // 
            // accessLabel
            // 
            this.accessLabel.AutoSize = true;
            this.accessLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.accessLabel.Location = new System.Drawing.Point(3, 338);
            this.accessLabel.MinimumSize = new System.Drawing.Size(85, 27);
            this.accessLabel.Name = "accessLabel";
            this.accessLabel.Size = new System.Drawing.Size(115, 27);
            this.accessLabel.TabIndex = 9;
            this.accessLabel.Text = "Access:";
            this.accessLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // moduleLabel
            // 
            this.moduleLabel.AutoSize = true;
            this.moduleLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.moduleLabel.Location = new System.Drawing.Point(3, 311);
            this.moduleLabel.MinimumSize = new System.Drawing.Size(85, 27);
            this.moduleLabel.Name = "moduleLabel";
            this.moduleLabel.Size = new System.Drawing.Size(115, 27);
            this.moduleLabel.TabIndex = 7;
            this.moduleLabel.Text = "Module";
            this.moduleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // accessComboBox
            // 
            this.accessComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.accessComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.accessComboBox.FormattingEnabled = true;
            this.accessComboBox.Location = new System.Drawing.Point(124, 341);
            this.accessComboBox.Margin = new System.Windows.Forms.Padding(3, 3, 4, 3);
            this.accessComboBox.Name = "accessComboBox";
            this.accessComboBox.Size = new System.Drawing.Size(157, 21);
            this.accessComboBox.TabIndex = 10;
            // 
            // advancedButton
            // 
            this.advancedButton.AutoSize = true;
            this.advancedButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.advancedButton.Dock = System.Windows.Forms.DockStyle.Left;
            this.advancedButton.Location = new System.Drawing.Point(124, 259);
            this.advancedButton.Name = "advancedButton";
            this.advancedButton.Size = new System.Drawing.Size(118, 23);
            this.advancedButton.TabIndex = 4;
            this.advancedButton.Text = "Advanced options >>";
            this.advancedButton.UseVisualStyleBackColor = true;
            this.advancedButton.Click += new System.EventHandler(this.advancedButton_Click);
            // 
            // panel1
            // 
            this.panel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel1.BackColor = System.Drawing.SystemColors.ControlDark;
            this.tableLayoutPanel1.SetColumnSpan(this.panel1, 3);
            this.panel1.Controls.Add(this.acceptButton);
            this.panel1.Controls.Add(this.cancelButton);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 390);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.MinimumSize = new System.Drawing.Size(100, 35);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(500, 42);
            this.panel1.TabIndex = 13;
            // 
            // acceptButton
            // 
            this.acceptButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.acceptButton.BackColor = System.Drawing.SystemColors.Control;
            this.acceptButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.acceptButton.Location = new System.Drawing.Point(334, 13);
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
            this.cancelButton.Location = new System.Drawing.Point(415, 13);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = false;
            // 
            // macrofilterNameLabel
            // 
            this.macrofilterNameLabel.AutoSize = true;
            this.macrofilterNameLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.macrofilterNameLabel.Location = new System.Drawing.Point(3, 230);
            this.macrofilterNameLabel.Name = "macrofilterNameLabel";
            this.macrofilterNameLabel.Size = new System.Drawing.Size(115, 26);
            this.macrofilterNameLabel.TabIndex = 2;
            this.macrofilterNameLabel.Text = "Macrofilter name";
            this.macrofilterNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // macroNameTextBox
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.macroNameTextBox, 2);
            this.macroNameTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.macroNameTextBox.Location = new System.Drawing.Point(124, 233);
            this.macroNameTextBox.Margin = new System.Windows.Forms.Padding(3, 3, 8, 3);
            this.macroNameTextBox.Name = "macroNameTextBox";
            this.macroNameTextBox.Size = new System.Drawing.Size(368, 20);
            this.macroNameTextBox.TabIndex = 3;
            this.macroNameTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.macroNameTextBox_KeyDown);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 121F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 164F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 215F));
            this.tableLayoutPanel1.Controls.Add(this.tipText, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.accessComboBox, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this.accessLabel, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.structuresListView, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.macroNameTextBox, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.macrofilterNameLabel, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 7);
            this.tableLayoutPanel1.Controls.Add(this.advancedButton, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.moduleLabel, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.moduleComboBox, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.infoText, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.tooltipLabel, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.releaseDataLabel, 0, 6);
            this.tableLayoutPanel1.Controls.Add(this.releaseMemoryCheckBox, 1, 6);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 8;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 230F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(500, 373);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // tipText
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.tipText, 2);
            this.tipText.Location = new System.Drawing.Point(124, 288);
            this.tipText.Name = "tipText";
            this.tipText.Size = new System.Drawing.Size(368, 20);
            this.tipText.TabIndex = 6;
            // 
            // infoText
            // 
            this.infoText.AutoSize = true;
            this.infoText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.infoText.Location = new System.Drawing.Point(293, 8);
            this.infoText.Margin = new System.Windows.Forms.Padding(8);
            this.infoText.Name = "infoText";
            this.infoText.Size = new System.Drawing.Size(199, 214);
            this.infoText.TabIndex = 14;
            // 
            // tooltipLabel
            // 
            this.tooltipLabel.AutoSize = true;
            this.tooltipLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tooltipLabel.Location = new System.Drawing.Point(3, 285);
            this.tooltipLabel.Name = "tooltipLabel";
            this.tooltipLabel.Size = new System.Drawing.Size(115, 26);
            this.tooltipLabel.TabIndex = 5;
            this.tooltipLabel.Text = "Tip";
            this.tooltipLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // releaseDataLabel
            // 
            this.releaseDataLabel.AutoSize = true;
            this.releaseDataLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.releaseDataLabel.Location = new System.Drawing.Point(3, 365);
            this.releaseDataLabel.Name = "releaseDataLabel";
            this.releaseDataLabel.Size = new System.Drawing.Size(115, 25);
            this.releaseDataLabel.TabIndex = 11;
            this.releaseDataLabel.Text = "Optimize Memory:";
            this.releaseDataLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // releaseMemoryCheckBox
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.releaseMemoryCheckBox, 2);
            this.releaseMemoryCheckBox.Location = new System.Drawing.Point(124, 368);
            this.releaseMemoryCheckBox.Name = "releaseMemoryCheckBox";
            this.releaseMemoryCheckBox.Size = new System.Drawing.Size(368, 19);
            this.releaseMemoryCheckBox.TabIndex = 12;
            this.releaseMemoryCheckBox.Text = "(if checked, filters\' output data are released after last iteration)";
            this.releaseMemoryCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.releaseMemoryCheckBox.UseVisualStyleBackColor = true;
            // 
            // structuresListView
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.structuresListView, 2);
            this.structuresListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.structuresListView.Location = new System.Drawing.Point(8, 8);
            this.structuresListView.Margin = new System.Windows.Forms.Padding(8, 8, 4, 8);
            this.structuresListView.Name = "structuresListView";
            this.structuresListView.Size = new System.Drawing.Size(273, 214);
            this.structuresListView.TabIndex = 0;
            this.structuresListView.DoubleClick += new System.EventHandler(this.structuresListView_DoubleClick);
            this.structuresListView.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.structuresListView_KeyPress);
            // 
            // AddMacrofilterForm
            // 
            this.AcceptButton = this.acceptButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(500, 373);
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.HelpButton = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddMacrofilterForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Add Macrofilter";
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.AddMacrofilterForm_HelpRequested);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AddMacrofilterForm_FormClosing);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.AddMacrofilterForm_HelpRequested);
            this.panel1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private ColumnHeader columnHeader1;
        private TableLayoutPanel tableLayoutPanel1;
        private ComboBox accessComboBox;
        private Label accessLabel;
        private StructuresListView structuresListView;
        private TextBox macroNameTextBox;
        private Label macrofilterNameLabel;
        private Panel panel1;
        private Button acceptButton;
        private Button cancelButton;
        private Button advancedButton;
        private Label moduleLabel;
        private ComboBox moduleComboBox;
        private Label infoText;
        private Label tooltipLabel;
        private Label releaseDataLabel;
        private CheckBox releaseMemoryCheckBox;
        private TextBox tipText;
    }
}
