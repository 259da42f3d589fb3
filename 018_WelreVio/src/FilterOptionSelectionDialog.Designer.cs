namespace WelreVio
{
	partial class FilterOptionSelectionDialog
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilterOptionSelectionDialog));
			this.panel2 = new System.Windows.Forms.Panel();
			this.checkBoxCloseAfterInsertion = new System.Windows.Forms.CheckBox();
			this.acceptButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.filterList = new WelreVio.Toolbox.FilterOptionListView();
			this.filterPorts = new WelreVio.FilterOptionSelectionDialog.FilterPortsBox();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.panel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel2
			// 
			this.panel2.AutoSize = true;
			this.panel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.panel2.BackColor = System.Drawing.SystemColors.ControlDark;
			this.panel2.Controls.Add(this.checkBoxCloseAfterInsertion);
			this.panel2.Controls.Add(this.acceptButton);
			this.panel2.Controls.Add(this.cancelButton);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel2.Location = new System.Drawing.Point(0, 470);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(753, 46);
			this.panel2.TabIndex = 1;
			// 
			// checkBoxCloseAfterInsertion
			// 
			this.checkBoxCloseAfterInsertion.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.checkBoxCloseAfterInsertion.AutoSize = true;
			this.checkBoxCloseAfterInsertion.Location = new System.Drawing.Point(460, 15);
			this.checkBoxCloseAfterInsertion.Name = "checkBoxCloseAfterInsertion";
			this.checkBoxCloseAfterInsertion.Size = new System.Drawing.Size(118, 17);
			this.checkBoxCloseAfterInsertion.TabIndex = 2;
			this.checkBoxCloseAfterInsertion.Text = "Close after insertion";
			this.checkBoxCloseAfterInsertion.UseVisualStyleBackColor = true;
			this.checkBoxCloseAfterInsertion.CheckedChanged += new System.EventHandler(this.checkBoxCloseAfterInsertion_CheckedChanged);
			// 
			// acceptButton
			// 
			this.acceptButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.acceptButton.BackColor = System.Drawing.SystemColors.Control;
			this.acceptButton.Location = new System.Drawing.Point(584, 11);
			this.acceptButton.Name = "acceptButton";
			this.acceptButton.Size = new System.Drawing.Size(75, 23);
			this.acceptButton.TabIndex = 0;
			this.acceptButton.Text = "Insert";
			this.acceptButton.UseVisualStyleBackColor = false;
			this.acceptButton.Click += new System.EventHandler(this.acceptButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton.BackColor = System.Drawing.SystemColors.Control;
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(665, 11);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 1;
			this.cancelButton.Text = "Close";
			this.cancelButton.UseVisualStyleBackColor = false;
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// splitContainer1
			// 
			this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.splitContainer1.Location = new System.Drawing.Point(0, 0);
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.filterList);
			this.splitContainer1.Panel1MinSize = 408;
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.filterPorts);
			this.splitContainer1.Size = new System.Drawing.Size(753, 467);
			this.splitContainer1.SplitterDistance = 410;
			this.splitContainer1.TabIndex = 12;
			// 
			// filterList
			// 
			this.filterList.AlwaysVisibleScrollBar = false;
			this.filterList.AutoScroll = true;
			this.filterList.BackColor = System.Drawing.SystemColors.Window;
			this.filterList.Cursor = System.Windows.Forms.Cursors.Arrow;
			this.filterList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.filterList.ElementsOffset = 10;
			this.filterList.FixedIconSizes = true;
			this.filterList.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.filterList.Location = new System.Drawing.Point(0, 0);
			this.filterList.Name = "filterList";
			this.filterList.ShowTooltips = false;
			this.filterList.Size = new System.Drawing.Size(410, 467);
			this.filterList.TabIndex = 8;
			this.filterList.MouseEnter += new System.EventHandler(this.filterList_MouseEnter);
			this.filterList.MouseUp += new System.Windows.Forms.MouseEventHandler(this.filterList_MouseUp);
			this.filterList.LocalHelpRequested += new WelreVio.Toolbox.ListView.LocalHelpRequestedEventHandler(this.LocalHelpRequested);
			// 
			// filterPorts
			// 
			this.filterPorts.AutoScroll = true;
			this.filterPorts.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.filterPorts.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.filterPorts.Dock = System.Windows.Forms.DockStyle.Fill;
			this.filterPorts.LabelInfo = null;
			this.filterPorts.Location = new System.Drawing.Point(0, 0);
			this.filterPorts.MissingFilterIcon = null;
			this.filterPorts.Name = "filterPorts";
			this.filterPorts.Size = new System.Drawing.Size(339, 467);
			this.filterPorts.TabIndex = 9;
			// 
			// FilterOptionSelectionDialog
			// 
			this.AcceptButton = this.acceptButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(753, 516);
			this.Controls.Add(this.splitContainer1);
			this.Controls.Add(this.panel2);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(550, 350);
			this.Name = "FilterOptionSelectionDialog";
			this.ShowInTaskbar = false;
			this.Text = "WelreVio";
			this.Load += new System.EventHandler(this.FilterOptionSelectionDialog_Load);
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
			this.splitContainer1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Button acceptButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private WelreVio.Toolbox.FilterOptionListView filterList;
		private WelreVio.FilterOptionSelectionDialog.FilterPortsBox filterPorts;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.CheckBox checkBoxCloseAfterInsertion;
	}
}
