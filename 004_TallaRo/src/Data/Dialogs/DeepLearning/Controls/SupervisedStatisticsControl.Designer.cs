namespace TallaRo.Data.Dialogs.DeepLearning.Controls
{
    partial class SupervisedStatisticsControl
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
            this.components = new System.ComponentModel.Container();
            this.panel1 = new System.Windows.Forms.Panel();
            this.rocGraph1 = new ROCGraph();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.column3Label = new System.Windows.Forms.Label();
            this.trainingPrec = new System.Windows.Forms.Label();
            this.trainingRecall = new System.Windows.Forms.Label();
            this.trainingF1 = new System.Windows.Forms.Label();
            this.trainingFPR = new System.Windows.Forms.Label();
            this.setF1 = new System.Windows.Forms.Label();
            this.currentF1 = new System.Windows.Forms.Label();
            this.setRecall = new System.Windows.Forms.Label();
            this.currentRecal = new System.Windows.Forms.Label();
            this.currentFPR = new System.Windows.Forms.Label();
            this.setPrec = new System.Windows.Forms.Label();
            this.setFPR = new System.Windows.Forms.Label();
            this.column1Label = new System.Windows.Forms.Label();
            this.column2Label = new System.Windows.Forms.Label();
            this.precLabel = new System.Windows.Forms.Label();
            this.recallLabel = new System.Windows.Forms.Label();
            this.f1Label = new System.Windows.Forms.Label();
            this.fprLabel = new System.Windows.Forms.Label();
            this.currentPrec = new System.Windows.Forms.Label();
            this.thresholdSelector = new System.Windows.Forms.TrackBar();
            this.toleranceSelector = new System.Windows.Forms.TrackBar();
            this.thresholdLabel = new System.Windows.Forms.Label();
            this.toleranceLabel = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.restoreLink = new WelreVio.Controls.LinkLabel();
            this.restoreLink2 = new WelreVio.Controls.LinkLabel();
            this.panel1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.thresholdSelector)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.toleranceSelector)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.rocGraph1);
            this.panel1.Location = new System.Drawing.Point(6, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(297, 280);
            this.panel1.TabIndex = 0;
            // 
            // rocGraph1
            // 
            this.rocGraph1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rocGraph1.Location = new System.Drawing.Point(0, 0);
            this.rocGraph1.Mode = ROCGraph.ROCMode.TPR_Precision;
            this.rocGraph1.Name = "rocGraph1";
            this.rocGraph1.Size = new System.Drawing.Size(290, 275);
            this.rocGraph1.TabIndex = 0;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.BackColor = System.Drawing.SystemColors.ControlLight;
            this.tableLayoutPanel1.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Single;
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.Controls.Add(this.column3Label, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.trainingPrec, 3, 1);
            this.tableLayoutPanel1.Controls.Add(this.trainingRecall, 3, 2);
            this.tableLayoutPanel1.Controls.Add(this.trainingF1, 3, 4);
            this.tableLayoutPanel1.Controls.Add(this.trainingFPR, 3, 3);
            this.tableLayoutPanel1.Controls.Add(this.setF1, 2, 4);
            this.tableLayoutPanel1.Controls.Add(this.currentF1, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.setRecall, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.currentRecal, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.currentFPR, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.setPrec, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.setFPR, 2, 3);
            this.tableLayoutPanel1.Controls.Add(this.column1Label, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.column2Label, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.precLabel, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.recallLabel, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.f1Label, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.fprLabel, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.currentPrec, 1, 1);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(7, 289);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 5;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(297, 126);
            this.tableLayoutPanel1.TabIndex = 2;
            // 
            // column3Label
            // 
            this.column3Label.Dock = System.Windows.Forms.DockStyle.Fill;
            this.column3Label.Location = new System.Drawing.Point(218, 1);
            this.column3Label.Margin = new System.Windows.Forms.Padding(0);
            this.column3Label.Name = "column3Label";
            this.column3Label.Size = new System.Drawing.Size(78, 40);
            this.column3Label.TabIndex = 15;
            this.column3Label.Text = "Whole set";
            this.column3Label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // trainingPrec
            // 
            this.trainingPrec.BackColor = System.Drawing.Color.White;
            this.trainingPrec.Dock = System.Windows.Forms.DockStyle.Fill;
            this.trainingPrec.Location = new System.Drawing.Point(218, 42);
            this.trainingPrec.Margin = new System.Windows.Forms.Padding(0);
            this.trainingPrec.Name = "trainingPrec";
            this.trainingPrec.Size = new System.Drawing.Size(78, 20);
            this.trainingPrec.TabIndex = 14;
            this.trainingPrec.Text = "-";
            this.trainingPrec.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // trainingRecall
            // 
            this.trainingRecall.BackColor = System.Drawing.Color.White;
            this.trainingRecall.Dock = System.Windows.Forms.DockStyle.Fill;
            this.trainingRecall.Location = new System.Drawing.Point(218, 63);
            this.trainingRecall.Margin = new System.Windows.Forms.Padding(0);
            this.trainingRecall.Name = "trainingRecall";
            this.trainingRecall.Size = new System.Drawing.Size(78, 20);
            this.trainingRecall.TabIndex = 13;
            this.trainingRecall.Text = "-";
            this.trainingRecall.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // trainingF1
            // 
            this.trainingF1.BackColor = System.Drawing.Color.White;
            this.trainingF1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.trainingF1.Location = new System.Drawing.Point(218, 105);
            this.trainingF1.Margin = new System.Windows.Forms.Padding(0);
            this.trainingF1.Name = "trainingF1";
            this.trainingF1.Size = new System.Drawing.Size(78, 20);
            this.trainingF1.TabIndex = 12;
            this.trainingF1.Text = "-";
            this.trainingF1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // trainingFPR
            // 
            this.trainingFPR.BackColor = System.Drawing.Color.White;
            this.trainingFPR.Dock = System.Windows.Forms.DockStyle.Fill;
            this.trainingFPR.Location = new System.Drawing.Point(218, 84);
            this.trainingFPR.Margin = new System.Windows.Forms.Padding(0);
            this.trainingFPR.Name = "trainingFPR";
            this.trainingFPR.Size = new System.Drawing.Size(78, 20);
            this.trainingFPR.TabIndex = 12;
            this.trainingFPR.Text = "-";
            this.trainingFPR.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // setF1
            // 
            this.setF1.BackColor = System.Drawing.Color.White;
            this.setF1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.setF1.Location = new System.Drawing.Point(140, 105);
            this.setF1.Margin = new System.Windows.Forms.Padding(0);
            this.setF1.Name = "setF1";
            this.setF1.Size = new System.Drawing.Size(77, 20);
            this.setF1.TabIndex = 11;
            this.setF1.Text = "-";
            this.setF1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // currentF1
            // 
            this.currentF1.BackColor = System.Drawing.Color.White;
            this.currentF1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.currentF1.Location = new System.Drawing.Point(62, 105);
            this.currentF1.Margin = new System.Windows.Forms.Padding(0);
            this.currentF1.Name = "currentF1";
            this.currentF1.Size = new System.Drawing.Size(77, 20);
            this.currentF1.TabIndex = 10;
            this.currentF1.Text = "-";
            this.currentF1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // setRecall
            // 
            this.setRecall.BackColor = System.Drawing.Color.White;
            this.setRecall.Dock = System.Windows.Forms.DockStyle.Fill;
            this.setRecall.Location = new System.Drawing.Point(140, 63);
            this.setRecall.Margin = new System.Windows.Forms.Padding(0);
            this.setRecall.Name = "setRecall";
            this.setRecall.Size = new System.Drawing.Size(77, 20);
            this.setRecall.TabIndex = 9;
            this.setRecall.Text = "-";
            this.setRecall.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // currentRecal
            // 
            this.currentRecal.BackColor = System.Drawing.Color.White;
            this.currentRecal.Dock = System.Windows.Forms.DockStyle.Fill;
            this.currentRecal.Location = new System.Drawing.Point(62, 63);
            this.currentRecal.Margin = new System.Windows.Forms.Padding(0);
            this.currentRecal.Name = "currentRecal";
            this.currentRecal.Size = new System.Drawing.Size(77, 20);
            this.currentRecal.TabIndex = 8;
            this.currentRecal.Text = "-";
            this.currentRecal.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // currentFPR
            // 
            this.currentFPR.BackColor = System.Drawing.Color.White;
            this.currentFPR.Dock = System.Windows.Forms.DockStyle.Fill;
            this.currentFPR.Location = new System.Drawing.Point(62, 84);
            this.currentFPR.Margin = new System.Windows.Forms.Padding(0);
            this.currentFPR.Name = "currentFPR";
            this.currentFPR.Size = new System.Drawing.Size(77, 20);
            this.currentFPR.TabIndex = 8;
            this.currentFPR.Text = "-";
            this.currentFPR.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // setPrec
            // 
            this.setPrec.BackColor = System.Drawing.Color.White;
            this.setPrec.Dock = System.Windows.Forms.DockStyle.Fill;
            this.setPrec.Location = new System.Drawing.Point(140, 42);
            this.setPrec.Margin = new System.Windows.Forms.Padding(0);
            this.setPrec.Name = "setPrec";
            this.setPrec.Size = new System.Drawing.Size(77, 20);
            this.setPrec.TabIndex = 7;
            this.setPrec.Text = "-";
            this.setPrec.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // setFPR
            // 
            this.setFPR.BackColor = System.Drawing.Color.White;
            this.setFPR.Dock = System.Windows.Forms.DockStyle.Fill;
            this.setFPR.Location = new System.Drawing.Point(140, 84);
            this.setFPR.Margin = new System.Windows.Forms.Padding(0);
            this.setFPR.Name = "setFPR";
            this.setFPR.Size = new System.Drawing.Size(77, 20);
            this.setFPR.TabIndex = 7;
            this.setFPR.Text = "-";
            this.setFPR.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // column1Label
            // 
            this.column1Label.Dock = System.Windows.Forms.DockStyle.Fill;
            this.column1Label.Location = new System.Drawing.Point(62, 1);
            this.column1Label.Margin = new System.Windows.Forms.Padding(0);
            this.column1Label.Name = "column1Label";
            this.column1Label.Size = new System.Drawing.Size(77, 40);
            this.column1Label.TabIndex = 0;
            this.column1Label.Text = "Current";
            this.column1Label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // column2Label
            // 
            this.column2Label.Dock = System.Windows.Forms.DockStyle.Fill;
            this.column2Label.Location = new System.Drawing.Point(140, 1);
            this.column2Label.Margin = new System.Windows.Forms.Padding(0);
            this.column2Label.Name = "column2Label";
            this.column2Label.Size = new System.Drawing.Size(77, 40);
            this.column2Label.TabIndex = 1;
            this.column2Label.Text = "Whole set";
            this.column2Label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // precLabel
            // 
            this.precLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.precLabel.Location = new System.Drawing.Point(1, 42);
            this.precLabel.Margin = new System.Windows.Forms.Padding(0);
            this.precLabel.Name = "precLabel";
            this.precLabel.Size = new System.Drawing.Size(60, 20);
            this.precLabel.TabIndex = 2;
            this.precLabel.Text = "Precision";
            this.precLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // recallLabel
            // 
            this.recallLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.recallLabel.Location = new System.Drawing.Point(1, 63);
            this.recallLabel.Margin = new System.Windows.Forms.Padding(0);
            this.recallLabel.Name = "recallLabel";
            this.recallLabel.Size = new System.Drawing.Size(60, 20);
            this.recallLabel.TabIndex = 3;
            this.recallLabel.Text = "Recall";
            this.recallLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // f1Label
            // 
            this.f1Label.Dock = System.Windows.Forms.DockStyle.Fill;
            this.f1Label.Location = new System.Drawing.Point(1, 105);
            this.f1Label.Margin = new System.Windows.Forms.Padding(0);
            this.f1Label.Name = "f1Label";
            this.f1Label.Size = new System.Drawing.Size(60, 20);
            this.f1Label.TabIndex = 4;
            this.f1Label.Text = "F1";
            this.f1Label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // fprLabel
            // 
            this.fprLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fprLabel.Location = new System.Drawing.Point(1, 84);
            this.fprLabel.Margin = new System.Windows.Forms.Padding(0);
            this.fprLabel.Name = "fprLabel";
            this.fprLabel.Size = new System.Drawing.Size(60, 20);
            this.fprLabel.TabIndex = 4;
            this.fprLabel.Text = "FPR";
            this.fprLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // currentPrec
            // 
            this.currentPrec.BackColor = System.Drawing.Color.White;
            this.currentPrec.Dock = System.Windows.Forms.DockStyle.Fill;
            this.currentPrec.Location = new System.Drawing.Point(62, 42);
            this.currentPrec.Margin = new System.Windows.Forms.Padding(0);
            this.currentPrec.Name = "currentPrec";
            this.currentPrec.Size = new System.Drawing.Size(77, 20);
            this.currentPrec.TabIndex = 5;
            this.currentPrec.Text = "-";
            this.currentPrec.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // thresholdSelector
            // 
            this.thresholdSelector.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.thresholdSelector.Location = new System.Drawing.Point(7, 440);
            this.thresholdSelector.Maximum = 255;
            this.thresholdSelector.Minimum = 1;
            this.thresholdSelector.Name = "thresholdSelector";
            this.thresholdSelector.Size = new System.Drawing.Size(296, 45);
            this.thresholdSelector.TabIndex = 4;
            this.thresholdSelector.Value = 128;
            this.thresholdSelector.ValueChanged += new System.EventHandler(this.thresholdSelector_ValueChanged);
            // 
            // toleranceSelector
            // 
            this.toleranceSelector.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.toleranceSelector.LargeChange = 1;
            this.toleranceSelector.Location = new System.Drawing.Point(7, 565);
            this.toleranceSelector.Maximum = 4;
            this.toleranceSelector.Name = "toleranceSelector";
            this.toleranceSelector.Size = new System.Drawing.Size(296, 45);
            this.toleranceSelector.TabIndex = 4;
            this.toleranceSelector.ValueChanged += new System.EventHandler(this.toleranceSelector_ValueChanged);
            // 
            // thresholdLabel
            // 
            this.thresholdLabel.AutoSize = true;
            this.thresholdLabel.Location = new System.Drawing.Point(8, 423);
            this.thresholdLabel.Name = "thresholdLabel";
            this.thresholdLabel.Size = new System.Drawing.Size(66, 13);
            this.thresholdLabel.TabIndex = 5;
            this.thresholdLabel.Text = "Threshold: 1";
            // 
            // toleranceLabel
            // 
            this.toleranceLabel.AutoSize = true;
            this.toleranceLabel.Location = new System.Drawing.Point(8, 550);
            this.toleranceLabel.Name = "toleranceLabel";
            this.toleranceLabel.Size = new System.Drawing.Size(67, 13);
            this.toleranceLabel.TabIndex = 5;
            this.toleranceLabel.Text = "Tolerance: 0";
            // 
            // restoreLink
            // 
            this.restoreLink.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.restoreLink.BackColor = System.Drawing.Color.Transparent;
            this.restoreLink.Location = new System.Drawing.Point(7, 488);
            this.restoreLink.Name = "restoreLink";
            this.restoreLink.Size = new System.Drawing.Size(290, 17);
            this.restoreLink.TabIndex = 7;
            this.restoreLink.TabStop = true;
            this.restoreLink.Text = "Restore value";
            this.restoreLink.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.restoreLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.restoreLink_LinkClicked);
            // 
            // restoreLink2
            // 
            this.restoreLink2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.restoreLink2.BackColor = System.Drawing.Color.Transparent;
            this.restoreLink2.Location = new System.Drawing.Point(11, 517);
            this.restoreLink2.Name = "restoreLink2";
            this.restoreLink2.Size = new System.Drawing.Size(286, 17);
            this.restoreLink2.TabIndex = 7;
            this.restoreLink2.TabStop = true;
            this.restoreLink2.Text = "Restore value";
            this.restoreLink2.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.restoreLink2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.restoreLink2_LinkClicked);
            // 
            // SupervisedStatisticsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.restoreLink);
            this.Controls.Add(this.restoreLink2);
            this.Controls.Add(this.thresholdLabel);
            this.Controls.Add(this.toleranceLabel);
            this.Controls.Add(this.thresholdSelector);
            this.Controls.Add(this.toleranceSelector);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.panel1);
            this.Name = "SupervisedStatisticsControl";
            this.Size = new System.Drawing.Size(307, 621);
            this.panel1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.thresholdSelector)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.toleranceSelector)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label setPrec;
        private System.Windows.Forms.Label setRecall;
        private System.Windows.Forms.Label setF1;
        private System.Windows.Forms.Label setFPR;
        private System.Windows.Forms.Label currentPrec;
        private System.Windows.Forms.Label currentF1;
        private System.Windows.Forms.Label currentRecal;
        private System.Windows.Forms.Label currentFPR;
        private System.Windows.Forms.Label trainingPrec;
        private System.Windows.Forms.Label trainingRecall;
        private System.Windows.Forms.Label trainingF1;
        private System.Windows.Forms.Label trainingFPR;
        private System.Windows.Forms.Label column1Label;
        private System.Windows.Forms.Label column2Label;
        private System.Windows.Forms.Label precLabel;
        private System.Windows.Forms.Label recallLabel;
        private System.Windows.Forms.Label f1Label;
        private System.Windows.Forms.Label fprLabel;
        private System.Windows.Forms.TrackBar thresholdSelector;
        private System.Windows.Forms.TrackBar toleranceSelector;
        private System.Windows.Forms.Label thresholdLabel;
        private System.Windows.Forms.Label toleranceLabel;
        private ROCGraph rocGraph1;
        private System.Windows.Forms.Label column3Label;
        private WelreVio.Controls.LinkLabel restoreLink;
        private WelreVio.Controls.LinkLabel restoreLink2;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
