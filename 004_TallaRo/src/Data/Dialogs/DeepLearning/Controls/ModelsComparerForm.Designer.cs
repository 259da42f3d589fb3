using System.Drawing;

namespace TallaRo.Data.Dialogs.DeepLearning.Controls
{
    partial class ModelsComparerForm : IModelsComparerForm
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            boldFont?.Dispose();
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ModelsComparerForm));
            this.components = new System.ComponentModel.Container();
            this.reportPanel = new System.Windows.Forms.Panel();
            this.reportTable = new System.Windows.Forms.TableLayoutPanel();
            this.bottomPanel = new System.Windows.Forms.Panel();
            this.okButton = new System.Windows.Forms.Button();
            this.selectorTablePanel = new System.Windows.Forms.Panel();
            this.selectorTable = new System.Windows.Forms.TableLayoutPanel();
            this.selectorLabel = new System.Windows.Forms.Label();
            this.reportPanel.SuspendLayout();
            this.bottomPanel.SuspendLayout();
            this.selectorTablePanel.SuspendLayout();
            SuspendLayout();
            // 
            // reportPanel
            // 
            this.reportPanel.AutoScroll = true;
            this.reportPanel.Controls.Add(this.reportTable);
            this.reportPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.reportPanel.Location = new System.Drawing.Point(0, 0);
            this.reportPanel.Name = "reportPanel";
            this.reportPanel.Size = new System.Drawing.Size(712, 572);
            this.reportPanel.TabIndex = 0;
            // 
            // reportTable
            // 
            this.reportTable.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.reportTable.AutoSize = true;
            this.reportTable.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.reportTable.ColumnCount = 2;
            this.reportTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.reportTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.reportTable.Location = new System.Drawing.Point(0, 0);
            this.reportTable.Name = "reportTable";
            this.reportTable.RowCount = 2;
            this.reportTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.reportTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.reportTable.Size = new System.Drawing.Size(712, 566);
            this.reportTable.TabIndex = 0;
            // 
            // bottomPanel
            // 
            this.bottomPanel.BackColor = System.Drawing.SystemColors.ControlDark;
            this.bottomPanel.Controls.Add(this.okButton);
            this.bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.bottomPanel.Location = new System.Drawing.Point(0, 529);
            this.bottomPanel.Name = "bottomPanel";
            this.bottomPanel.Size = new System.Drawing.Size(712, 43);
            this.bottomPanel.TabIndex = 1;
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.Location = new System.Drawing.Point(625, 8);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 0;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += this.OkButton_Click;
            // 
            // selectorTablePanel
            // 
            this.selectorTablePanel.BackColor = System.Drawing.SystemColors.ControlDark;
            this.selectorTablePanel.Controls.Add(this.selectorTable);
            this.selectorTablePanel.Controls.Add(this.selectorLabel);
            this.selectorTablePanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.selectorTablePanel.Location = new System.Drawing.Point(0, 572);
            this.selectorTablePanel.Name = "selectorTablePanel";
            this.selectorTablePanel.Size = new System.Drawing.Size(712, 71);
            this.selectorTablePanel.TabIndex = 2;
            this.selectorTablePanel.Visible = false;
            // 
            // selectorTable
            // 
            this.selectorTable.ColumnCount = 2;
            this.selectorTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.selectorTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.selectorTable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.selectorTable.Location = new System.Drawing.Point(0, 20);
            this.selectorTable.Name = "selectorTable";
            this.selectorTable.RowCount = 2;
            this.selectorTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.selectorTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.selectorTable.Size = new System.Drawing.Size(712, 51);
            this.selectorTable.TabIndex = 0;
            // 
            // selectorLabel
            // 
            this.selectorLabel.AutoSize = true;
            this.selectorLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.selectorLabel.Location = new System.Drawing.Point(0, 0);
            this.selectorLabel.MinimumSize = new System.Drawing.Size(0, 20);
            this.selectorLabel.Name = "selectorLabel";
            this.selectorLabel.Size = new System.Drawing.Size(151, 20);
            this.selectorLabel.TabIndex = 0;
            this.selectorLabel.Text = "Select model for further usage:";
            this.selectorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ModelsComparerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(712, 643);
            this.Controls.Add(this.reportPanel);
            this.Controls.Add(this.bottomPanel);
            this.Controls.Add(this.selectorTablePanel);
            this.Icon = ((System.Drawing.Icon) (resources.GetObject("$this.Icon")));
            this.Name = "ModelsComparerForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Compare models..";
            this.reportPanel.ResumeLayout(false);
            this.bottomPanel.ResumeLayout(false);
            this.selectorTablePanel.ResumeLayout(false);
            this.selectorTablePanel.PerformLayout();
            ResumeLayout(false);
        }

        System.Windows.Forms.DialogResult IModelsComparerForm.ShowDialog(System.Windows.Forms.IWin32Window window)
        {
            return base.ShowDialog(window);
        }

        private System.Windows.Forms.Panel reportPanel;
        private System.Windows.Forms.TableLayoutPanel reportTable;
        private System.Windows.Forms.Panel bottomPanel;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Panel selectorTablePanel;
        private System.Windows.Forms.TableLayoutPanel selectorTable;
        private System.Windows.Forms.Label selectorLabel;
        internal string ValueIsBetter;
        internal string ValueIsWorse;
        internal string ValueIsEqual;
        internal string ValueIsDifferent;
    }
}
