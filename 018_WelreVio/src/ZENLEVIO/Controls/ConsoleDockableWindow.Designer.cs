namespace ZENLEVIO.Controls
{
	partial class ConsoleDockableWindow
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.ToolStripMenuItem tsmCopy;
		private System.Windows.Forms.ToolStripMenuItem tsmClearAll;
		private System.Windows.Forms.ToolStripMenuItem tsmSaveOutput;
		private WelreVio.Controls.ContextMenuStrip contextMenuConsole;
		private System.Windows.Forms.ToolStripComboBox tscSecurityLevel;
		private Console console;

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

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.console = new ZENLEVIO.Controls.Console();
            this.contextMenuConsole = new WelreVio.Controls.ContextMenuStrip(this.components);
            this.tsmCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmClearAll = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmSaveOutput = new System.Windows.Forms.ToolStripMenuItem();
            this.tscSecurityLevel = new System.Windows.Forms.ToolStripComboBox();
            this.contextMenuConsole.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuConsole
            // 
            this.contextMenuConsole.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmCopy,
            this.tsmClearAll,
            this.tsmSaveOutput,
            this.tscSecurityLevel});
            this.contextMenuConsole.Name = "contextMenuStrip1";
            this.contextMenuConsole.Size = new System.Drawing.Size(197, 73);
            // 
            // tsmCopy
            // 
            this.tsmCopy.Name = "tsmCopy";
            this.tsmCopy.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C;
            this.tsmCopy.Size = new System.Drawing.Size(196, 22);
            this.tsmCopy.Text = "Copy";
            this.tsmCopy.Click += new System.EventHandler(this.CopySelectedCellText);
            // 
            // tsmClearAll
            // 
            this.tsmClearAll.Name = "tsmClearAll";
            this.tsmClearAll.Size = new System.Drawing.Size(196, 22);
            this.tsmClearAll.Text = "Clear All";
            this.tsmClearAll.Click += new System.EventHandler(this.ClearConsoleOutput);
            // 
            // tsmSaveOutput
            // 
            this.tsmSaveOutput.Name = "tsmSaveOutput";
            this.tsmSaveOutput.Size = new System.Drawing.Size(196, 22);
            this.tsmSaveOutput.Text = "Save Output To File...";
            this.tsmSaveOutput.Click += new System.EventHandler(this.SaveConsoleOutput);
            // 
            // tscSecurityLevel
            // 
            this.tscSecurityLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tscSecurityLevel.Items.AddRange(new object[] {
            TallaRo.LogLevel.Warning,
            TallaRo.LogLevel.Info,
            TallaRo.LogLevel.Debug});
            this.tscSecurityLevel.Name = "tscSecurityLevel";
            this.tscSecurityLevel.Size = new System.Drawing.Size(121, 21);
            this.tscSecurityLevel.SelectedIndexChanged += new System.EventHandler(this.tscSecurityLevel_SelectedIndexChanged);
            // 
            // console
            // 
            this.console.BackColor = System.Drawing.SystemColors.Window;
            this.console.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.console.Dock = System.Windows.Forms.DockStyle.Fill;
            this.console.Font = new System.Drawing.Font("Consolas", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.console.ForeColor = System.Drawing.SystemColors.WindowText;
            this.console.Location = new System.Drawing.Point(1, 1);
            this.console.Name = "textBox";
            this.console.Size = new System.Drawing.Size(397, 433);
            this.console.TabIndex = 0;
            this.console.DebugModeChanged += new System.EventHandler<System.EventArgs>(this.textBox_DebugModeChanged);
            // 
            // ConsoleDockableWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = TD.SandDock.Rendering.BorderStyle.Flat;
            this.CloseAction = TD.SandDock.DockControlCloseAction.HideOnly;
            this.Controls.Add(this.console);
            this.Name = "ConsoleDockableWindow";
            this.Size = new System.Drawing.Size(399, 435);
            this.ContextMenuStrip = this.contextMenuConsole;
            this.contextMenuConsole.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
	}
}
