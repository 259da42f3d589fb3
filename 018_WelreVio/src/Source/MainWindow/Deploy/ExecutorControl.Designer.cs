namespace WelreVio.Source.MainWindow.Deploy
{
    partial class ExecutorControl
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExecutorControl));
            this.btnClose = new System.Windows.Forms.Button();
            this.labelPath = new System.Windows.Forms.TextBox();
            this.lblCurrProgram = new System.Windows.Forms.Label();
            this.labelStatus = new System.Windows.Forms.Label();
            this.lblProgramStatus = new System.Windows.Forms.Label();
            this.btnFilesManager = new System.Windows.Forms.Button();
            this.btnSelectProgram = new System.Windows.Forms.Button();
            this.btnStop = new System.Windows.Forms.Button();
            this.btnIterate = new System.Windows.Forms.Button();
            this.btnRun = new System.Windows.Forms.Button();
            this.btnStream = new System.Windows.Forms.Button();
            this.btnLog = new System.Windows.Forms.Button();
            this.btnScreenshot = new System.Windows.Forms.Button();
            this.mainPanel = new System.Windows.Forms.Panel();
            this.labelIP = new System.Windows.Forms.Label();
            this.lblRemoteIP = new System.Windows.Forms.Label();
            this.mainPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(412, 167);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 0;
            this.btnClose.Text = "&Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // labelPath
            // 
            this.labelPath.Location = new System.Drawing.Point(103, 87);
            this.labelPath.Name = "labelPath";
            this.labelPath.ReadOnly = true;
            this.labelPath.Size = new System.Drawing.Size(350, 20);
            this.labelPath.TabIndex = 4;
            // 
            // lblCurrProgram
            // 
            this.lblCurrProgram.AutoSize = true;
            this.lblCurrProgram.Location = new System.Drawing.Point(9, 90);
            this.lblCurrProgram.Name = "lblCurrProgram";
            this.lblCurrProgram.Size = new System.Drawing.Size(85, 13);
            this.lblCurrProgram.TabIndex = 3;
            this.lblCurrProgram.Text = "Current program:";
            // 
            // labelStatus
            // 
            this.labelStatus.AutoSize = true;
            this.labelStatus.Location = new System.Drawing.Point(100, 71);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new System.Drawing.Size(37, 13);
            this.labelStatus.TabIndex = 2;
            this.labelStatus.Text = "Status";
            // 
            // lblProgramStatus
            // 
            this.lblProgramStatus.AutoSize = true;
            this.lblProgramStatus.Location = new System.Drawing.Point(9, 71);
            this.lblProgramStatus.Name = "lblProgramStatus";
            this.lblProgramStatus.Size = new System.Drawing.Size(80, 13);
            this.lblProgramStatus.TabIndex = 1;
            this.lblProgramStatus.Text = "Program status:";
            // 
            // btnFilesManager
            // 
            this.btnFilesManager.Image = global::WelreVio.Properties.Resources.project_explorer;
            this.btnFilesManager.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnFilesManager.Location = new System.Drawing.Point(9, 12);
            this.btnFilesManager.Name = "btnFilesManager";
            this.btnFilesManager.Size = new System.Drawing.Size(115, 28);
            this.btnFilesManager.TabIndex = 0;
            this.btnFilesManager.Text = "&Upload Files";
            this.btnFilesManager.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnFilesManager.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnFilesManager.UseVisualStyleBackColor = true;
            this.btnFilesManager.Click += new System.EventHandler(this.btnFilesManager_Click);
            // 
            // btnSelectProgram
            // 
            this.btnSelectProgram.Enabled = false;
            this.btnSelectProgram.Image = global::WelreVio.Properties.Resources.file_open_16px;
            this.btnSelectProgram.Location = new System.Drawing.Point(459, 85);
            this.btnSelectProgram.Name = "btnSelectProgram";
            this.btnSelectProgram.Size = new System.Drawing.Size(28, 23);
            this.btnSelectProgram.TabIndex = 5;
            this.btnSelectProgram.UseVisualStyleBackColor = true;
            this.btnSelectProgram.Click += new System.EventHandler(this.btnSelectProgram_Click);
            // 
            // btnStop
            // 
            this.btnStop.Image = global::WelreVio.Properties.Resources.program_stop_22px;
            this.btnStop.Location = new System.Drawing.Point(179, 113);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(32, 32);
            this.btnStop.TabIndex = 9;
            this.btnStop.UseVisualStyleBackColor = true;
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // btnIterate
            // 
            this.btnIterate.Image = global::WelreVio.Properties.Resources.program_iterateProgram_22px;
            this.btnIterate.Location = new System.Drawing.Point(141, 113);
            this.btnIterate.Name = "btnIterate";
            this.btnIterate.Size = new System.Drawing.Size(32, 32);
            this.btnIterate.TabIndex = 7;
            this.btnIterate.UseVisualStyleBackColor = true;
            this.btnIterate.Click += new System.EventHandler(this.btnIterate_Click);
            // 
            // btnRun
            // 
            this.btnRun.Image = global::WelreVio.Properties.Resources.program_run_22px;
            this.btnRun.Location = new System.Drawing.Point(103, 113);
            this.btnRun.Name = "btnRun";
            this.btnRun.Size = new System.Drawing.Size(32, 32);
            this.btnRun.TabIndex = 6;
            this.btnRun.UseVisualStyleBackColor = true;
            this.btnRun.Click += new System.EventHandler(this.btnRun_Click);
            // 
            // btnStream
            // 
            this.btnStream.Image = ((System.Drawing.Image)(resources.GetObject("btnStream.Image")));
            this.btnStream.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnStream.Location = new System.Drawing.Point(372, 12);
            this.btnStream.Name = "btnStream";
            this.btnStream.Size = new System.Drawing.Size(115, 28);
            this.btnStream.TabIndex = 3;
            this.btnStream.Text = "Get St&ream";
            this.btnStream.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnStream.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnStream.UseVisualStyleBackColor = true;
            this.btnStream.Click += new System.EventHandler(this.btnGetStream_Click);
            // 
            // btnLog
            // 
            this.btnLog.Image = global::WelreVio.Properties.Resources.console;
            this.btnLog.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnLog.Location = new System.Drawing.Point(130, 12);
            this.btnLog.Name = "btnLog";
            this.btnLog.Size = new System.Drawing.Size(115, 28);
            this.btnLog.TabIndex = 1;
            this.btnLog.Text = "Get &Log";
            this.btnLog.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnLog.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnLog.UseVisualStyleBackColor = true;
            this.btnLog.Click += new System.EventHandler(this.btnLog_Click);
            // 
            // btnScreenshot
            // 
            this.btnScreenshot.Image = ((System.Drawing.Image)(resources.GetObject("btnScreenshot.Image")));
            this.btnScreenshot.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnScreenshot.Location = new System.Drawing.Point(251, 12);
            this.btnScreenshot.Name = "btnScreenshot";
            this.btnScreenshot.Size = new System.Drawing.Size(115, 28);
            this.btnScreenshot.TabIndex = 2;
            this.btnScreenshot.Text = "Get &Screenshot";
            this.btnScreenshot.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnScreenshot.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnScreenshot.UseVisualStyleBackColor = true;
            this.btnScreenshot.Click += new System.EventHandler(this.btnScreenshot_Click);
            // 
            // mainPanel
            // 
            this.mainPanel.Controls.Add(this.labelIP);
            this.mainPanel.Controls.Add(this.btnLog);
            this.mainPanel.Controls.Add(this.lblRemoteIP);
            this.mainPanel.Controls.Add(this.lblProgramStatus);
            this.mainPanel.Controls.Add(this.btnFilesManager);
            this.mainPanel.Controls.Add(this.labelStatus);
            this.mainPanel.Controls.Add(this.btnStream);
            this.mainPanel.Controls.Add(this.btnSelectProgram);
            this.mainPanel.Controls.Add(this.btnScreenshot);
            this.mainPanel.Controls.Add(this.lblCurrProgram);
            this.mainPanel.Controls.Add(this.labelPath);
            this.mainPanel.Controls.Add(this.btnIterate);
            this.mainPanel.Controls.Add(this.btnRun);
            this.mainPanel.Controls.Add(this.btnStop);
            this.mainPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.mainPanel.Location = new System.Drawing.Point(0, 0);
            this.mainPanel.Name = "mainPanel";
            this.mainPanel.Size = new System.Drawing.Size(499, 158);
            this.mainPanel.TabIndex = 7;
            // 
            // labelIP
            // 
            this.labelIP.AutoSize = true;
            this.labelIP.Location = new System.Drawing.Point(100, 52);
            this.labelIP.Name = "labelIP";
            this.labelIP.Size = new System.Drawing.Size(10, 13);
            this.labelIP.TabIndex = 8;
            this.labelIP.Text = ".";
            // 
            // lblRemoteIP
            // 
            this.lblRemoteIP.AutoSize = true;
            this.lblRemoteIP.Location = new System.Drawing.Point(9, 52);
            this.lblRemoteIP.Name = "lblRemoteIP";
            this.lblRemoteIP.Size = new System.Drawing.Size(60, 13);
            this.lblRemoteIP.TabIndex = 7;
            this.lblRemoteIP.Text = "Remote IP:";
            // 
            // ExecutorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(499, 202);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.mainPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.HelpButton = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExecutorControl";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Remote Executor";
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.ExecutorControl_HelpButtonClicked);
            this.Shown += new System.EventHandler(this.ExecutorControl_Shown);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ExecutorControl_HelpRequested);
            this.mainPanel.ResumeLayout(false);
            this.mainPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Label lblProgramStatus;
        private System.Windows.Forms.Label labelStatus;
        private System.Windows.Forms.Label lblCurrProgram;
        private System.Windows.Forms.TextBox labelPath;
        private System.Windows.Forms.Button btnLog;
        private System.Windows.Forms.Button btnScreenshot;
        private System.Windows.Forms.Button btnStop;
        private System.Windows.Forms.Button btnIterate;
        private System.Windows.Forms.Button btnRun;
        private System.Windows.Forms.Button btnStream;
        private System.Windows.Forms.Button btnSelectProgram;
        private System.Windows.Forms.Button btnFilesManager;
        private System.Windows.Forms.Panel mainPanel;
        private System.Windows.Forms.Label lblRemoteIP;
        private System.Windows.Forms.Label labelIP;
    }
}
