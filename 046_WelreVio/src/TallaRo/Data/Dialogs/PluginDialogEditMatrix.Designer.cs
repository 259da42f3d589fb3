namespace TallaRo.Data.Dialogs
{
    partial class PluginDialogEditMatrix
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.colCountNUD = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.rowCountNUD = new System.Windows.Forms.NumericUpDown();
            this.garmetraGridView = new WelreVio.Controls.Grid();
            this.panel1 = new System.Windows.Forms.Panel();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.colCountNUD)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rowCountNUD)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.label1);
            this.flowLayoutPanel1.Controls.Add(this.colCountNUD);
            this.flowLayoutPanel1.Controls.Add(this.label2);
            this.flowLayoutPanel1.Controls.Add(this.rowCountNUD);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(5, 5);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(518, 27);
            this.flowLayoutPanel1.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(74, 23);
            this.label1.TabIndex = 1;
            this.label1.Text = "Column count";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // colCountNUD
            // 
            this.colCountNUD.Location = new System.Drawing.Point(83, 3);
            this.colCountNUD.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.colCountNUD.Name = "colCountNUD";
            this.colCountNUD.Size = new System.Drawing.Size(56, 20);
            this.colCountNUD.TabIndex = 0;
            this.colCountNUD.ValueChanged += new System.EventHandler(this.nud_ValueChanged);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(145, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(72, 23);
            this.label2.TabIndex = 2;
            this.label2.Text = "Row count";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // rowCountNUD
            // 
            this.rowCountNUD.Location = new System.Drawing.Point(223, 3);
            this.rowCountNUD.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.rowCountNUD.Name = "rowCountNUD";
            this.rowCountNUD.Size = new System.Drawing.Size(56, 20);
            this.rowCountNUD.TabIndex = 3;
            this.rowCountNUD.ValueChanged += new System.EventHandler(this.nud_ValueChanged);
            // 
            // garmetraGridView
            // 
            this.garmetraGridView.BackColor = System.Drawing.SystemColors.Window;
            this.garmetraGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.garmetraGridView.Location = new System.Drawing.Point(0, 0);
            this.garmetraGridView.Name = "garmetraGridView";
            this.garmetraGridView.Size = new System.Drawing.Size(514, 370);
            this.garmetraGridView.TabIndex = 2;
            this.garmetraGridView.Text = "grid1";
            this.garmetraGridView.CellValueNeeded += new WelreVio.Controls.GetCellValueHandler(this.garmetraGridView_CellValueNeeded);
            this.garmetraGridView.SelectedCellsValueChanged += new WelreVio.Controls.SelectedCellsValueChangedHandler(this.garmetraGridView_SelectedCellsValueChanged);
            this.garmetraGridView.ValidationNeeded += new WelreVio.Controls.ValidationNeededHandler(this.garmetraGridView_ValidationNeeded);
            this.garmetraGridView.EmptyValueNeeded += new WelreVio.Controls.GetEmptyValueHandler(this.garmetraGridView_EmptyValueNeeded);
            this.garmetraGridView.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.garmetraGridView_KeyPress);
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Controls.Add(this.garmetraGridView);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(5, 32);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(518, 374);
            this.panel1.TabIndex = 3;
            // 
            // PluginDialogEditMatrix
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "PluginDialogEditMatrix";
            this.Padding = new System.Windows.Forms.Padding(5);
            this.Size = new System.Drawing.Size(528, 411);
            this.flowLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.colCountNUD)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rowCountNUD)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region Controls
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown colCountNUD;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown rowCountNUD;
        private WelreVio.Controls.Grid garmetraGridView;
        private System.Windows.Forms.Panel panel1; 
        #endregion
    }
}
