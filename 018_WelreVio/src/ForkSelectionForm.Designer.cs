namespace WelreVio
{
    partial class ForkSelectionForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.cancelButton = new System.Windows.Forms.Button();
            this.acceptButton = new System.Windows.Forms.Button();
            this.typeLabel = new System.Windows.Forms.Label();
            this.portNameTextBox = new System.Windows.Forms.TextBox();
            this.nameLabel = new System.Windows.Forms.Label();
            this.buttonsPanel = new System.Windows.Forms.Panel();
            this.registerRadioButton = new System.Windows.Forms.RadioButton();
            this.inputRadioButton = new System.Windows.Forms.RadioButton();
            this.messageLabel = new System.Windows.Forms.Label();
            this.headerLabel = new System.Windows.Forms.Label();
            this.dataTypeLabel = new System.Windows.Forms.Label();
            this.messagePanel = new System.Windows.Forms.Panel();
            this.headerPanel = new System.Windows.Forms.Panel();
            this.existingPortsPanel = new System.Windows.Forms.Panel();
            this.forkComboBox1 = new WelreVio.ForkComboBox();
            this.newPortRadioButton = new System.Windows.Forms.RadioButton();
            this.existingPortRadioButton = new System.Windows.Forms.RadioButton();
            this.newPortPanel = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.otherTypeRadioButton = new System.Windows.Forms.RadioButton();
            this.stringRadioButton = new System.Windows.Forms.RadioButton();
            this.integerRadioButton = new System.Windows.Forms.RadioButton();
            this.boolRadioButton = new System.Windows.Forms.RadioButton();
            this.boolTypeHintLabel = new System.Windows.Forms.Label();
            this.typeComboBoxWarning1 = new WelreVio.Controls.TypeComboBoxWarning();
            this.typeComboBox = new WelreVio.Controls.TypeComboBox();
            this.switchTypeHintLabel = new System.Windows.Forms.Label();
            this.flowPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.buttonsPanel.SuspendLayout();
            this.messagePanel.SuspendLayout();
            this.headerPanel.SuspendLayout();
            this.existingPortsPanel.SuspendLayout();
            this.newPortPanel.SuspendLayout();
            this.panel1.SuspendLayout();
            this.flowPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.cancelButton.BackColor = System.Drawing.SystemColors.Control;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point( 533, 11 );
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size( 75, 23 );
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = false;
            // 
            // acceptButton
            // 
            this.acceptButton.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.acceptButton.BackColor = System.Drawing.SystemColors.Control;
            this.acceptButton.Enabled = false;
            this.acceptButton.Location = new System.Drawing.Point( 452, 11 );
            this.acceptButton.Name = "acceptButton";
            this.acceptButton.Size = new System.Drawing.Size( 75, 23 );
            this.acceptButton.TabIndex = 0;
            this.acceptButton.Text = "OK";
            this.acceptButton.UseVisualStyleBackColor = false;
            this.acceptButton.Click += new System.EventHandler( this.acceptButton_Click );
            // 
            // typeLabel
            // 
            this.typeLabel.AutoSize = true;
            this.typeLabel.BackColor = System.Drawing.Color.Transparent;
            this.typeLabel.Location = new System.Drawing.Point( 43, 10 );
            this.typeLabel.Name = "typeLabel";
            this.typeLabel.Size = new System.Drawing.Size( 56, 13 );
            this.typeLabel.TabIndex = 5;
            this.typeLabel.Text = "Port Type:";
            this.typeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // portNameTextBox
            // 
            this.portNameTextBox.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.portNameTextBox.Location = new System.Drawing.Point( 116, 61 );
            this.portNameTextBox.Name = "portNameTextBox";
            this.portNameTextBox.Size = new System.Drawing.Size( 178, 20 );
            this.portNameTextBox.TabIndex = 1;
            this.portNameTextBox.Text = "inName";
            this.portNameTextBox.TextChanged += new System.EventHandler( this.portNameTextBox_TextChanged );
            this.portNameTextBox.Enter += new System.EventHandler( this.portNameTextBox_Enter );
            this.portNameTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler( this.portNameTextBox_KeyDown );
            this.portNameTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler( this.portNameTextBox_KeyPress );
            // 
            // nameLabel
            // 
            this.nameLabel.AutoSize = true;
            this.nameLabel.BackColor = System.Drawing.Color.Transparent;
            this.nameLabel.Location = new System.Drawing.Point( 60, 64 );
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.Size = new System.Drawing.Size( 38, 13 );
            this.nameLabel.TabIndex = 0;
            this.nameLabel.Text = "Name:";
            this.nameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // buttonsPanel
            // 
            this.buttonsPanel.AutoSize = true;
            this.buttonsPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.buttonsPanel.BackColor = System.Drawing.SystemColors.ControlDark;
            this.buttonsPanel.Controls.Add( this.acceptButton );
            this.buttonsPanel.Controls.Add( this.cancelButton );
            this.buttonsPanel.Location = new System.Drawing.Point( 0, 388 );
            this.buttonsPanel.Margin = new System.Windows.Forms.Padding( 0 );
            this.buttonsPanel.MinimumSize = new System.Drawing.Size( 404, 46 );
            this.buttonsPanel.Name = "buttonsPanel";
            this.buttonsPanel.Size = new System.Drawing.Size( 614, 46 );
            this.buttonsPanel.TabIndex = 2;
            // 
            // registerRadioButton
            // 
            this.registerRadioButton.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.registerRadioButton.AutoSize = true;
            this.registerRadioButton.BackColor = System.Drawing.Color.Transparent;
            this.registerRadioButton.Location = new System.Drawing.Point( 0, 27 );
            this.registerRadioButton.Name = "registerRadioButton";
            this.registerRadioButton.Padding = new System.Windows.Forms.Padding( 3 );
            this.registerRadioButton.Size = new System.Drawing.Size( 122, 23 );
            this.registerRadioButton.TabIndex = 0;
            this.registerRadioButton.Text = "Macrofilter Register";
            this.registerRadioButton.UseVisualStyleBackColor = false;
            this.registerRadioButton.CheckedChanged += new System.EventHandler( this.radioButton_CheckedChanged );
            // 
            // inputRadioButton
            // 
            this.inputRadioButton.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.inputRadioButton.AutoSize = true;
            this.inputRadioButton.BackColor = System.Drawing.Color.Transparent;
            this.inputRadioButton.Checked = true;
            this.inputRadioButton.Location = new System.Drawing.Point( 0, 0 );
            this.inputRadioButton.Margin = new System.Windows.Forms.Padding( 0 );
            this.inputRadioButton.Name = "inputRadioButton";
            this.inputRadioButton.Padding = new System.Windows.Forms.Padding( 3 );
            this.inputRadioButton.Size = new System.Drawing.Size( 107, 23 );
            this.inputRadioButton.TabIndex = 6;
            this.inputRadioButton.TabStop = true;
            this.inputRadioButton.Text = "Macrofilter Input";
            this.inputRadioButton.UseVisualStyleBackColor = false;
            this.inputRadioButton.CheckedChanged += new System.EventHandler( this.radioButton_CheckedChanged );
            // 
            // messageLabel
            // 
            this.messageLabel.BackColor = System.Drawing.Color.Transparent;
            this.messageLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.messageLabel.Font = new System.Drawing.Font( "Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( byte )( 0 ) ) );
            this.messageLabel.ForeColor = System.Drawing.Color.DimGray;
            this.messageLabel.Location = new System.Drawing.Point( 0, 0 );
            this.messageLabel.Margin = new System.Windows.Forms.Padding( 3 );
            this.messageLabel.Name = "messageLabel";
            this.messageLabel.Padding = new System.Windows.Forms.Padding( 20, 0, 20, 0 );
            this.messageLabel.Size = new System.Drawing.Size( 614, 50 );
            this.messageLabel.TabIndex = 0;
            this.messageLabel.Text = "[message]";
            this.messageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // headerLabel
            // 
            this.headerLabel.BackColor = System.Drawing.Color.Transparent;
            this.headerLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.headerLabel.Font = new System.Drawing.Font( "Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( ( byte )( 238 ) ) );
            this.headerLabel.ForeColor = System.Drawing.Color.DimGray;
            this.headerLabel.Location = new System.Drawing.Point( 0, 0 );
            this.headerLabel.Margin = new System.Windows.Forms.Padding( 3 );
            this.headerLabel.Name = "headerLabel";
            this.headerLabel.Padding = new System.Windows.Forms.Padding( 20, 0, 20, 0 );
            this.headerLabel.Size = new System.Drawing.Size( 614, 40 );
            this.headerLabel.TabIndex = 0;
            this.headerLabel.Text = "Define Fork Port";
            this.headerLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // dataTypeLabel
            // 
            this.dataTypeLabel.AutoSize = true;
            this.dataTypeLabel.BackColor = System.Drawing.Color.Transparent;
            this.dataTypeLabel.Location = new System.Drawing.Point( 39, 100 );
            this.dataTypeLabel.Name = "dataTypeLabel";
            this.dataTypeLabel.Size = new System.Drawing.Size( 60, 13 );
            this.dataTypeLabel.TabIndex = 2;
            this.dataTypeLabel.Text = "Data Type:";
            this.dataTypeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // messagePanel
            // 
            this.messagePanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.messagePanel.BackColor = System.Drawing.Color.White;
            this.messagePanel.Controls.Add( this.messageLabel );
            this.messagePanel.Location = new System.Drawing.Point( 0, 40 );
            this.messagePanel.Margin = new System.Windows.Forms.Padding( 0 );
            this.messagePanel.MinimumSize = new System.Drawing.Size( 404, 50 );
            this.messagePanel.Name = "messagePanel";
            this.messagePanel.Size = new System.Drawing.Size( 614, 50 );
            this.messagePanel.TabIndex = 3;
            // 
            // headerPanel
            // 
            this.headerPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.headerPanel.BackColor = System.Drawing.Color.White;
            this.headerPanel.Controls.Add( this.headerLabel );
            this.headerPanel.Location = new System.Drawing.Point( 0, 0 );
            this.headerPanel.Margin = new System.Windows.Forms.Padding( 0 );
            this.headerPanel.MinimumSize = new System.Drawing.Size( 404, 40 );
            this.headerPanel.Name = "headerPanel";
            this.headerPanel.Size = new System.Drawing.Size( 614, 40 );
            this.headerPanel.TabIndex = 3;
            this.headerPanel.Visible = false;
            // 
            // existingPortsPanel
            // 
            this.existingPortsPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.existingPortsPanel.Controls.Add( this.forkComboBox1 );
            this.existingPortsPanel.Controls.Add( this.newPortRadioButton );
            this.existingPortsPanel.Controls.Add( this.existingPortRadioButton );
            this.existingPortsPanel.Location = new System.Drawing.Point( 3, 93 );
            this.existingPortsPanel.MinimumSize = new System.Drawing.Size( 404, 80 );
            this.existingPortsPanel.Name = "existingPortsPanel";
            this.existingPortsPanel.Size = new System.Drawing.Size( 404, 92 );
            this.existingPortsPanel.TabIndex = 1;
            this.existingPortsPanel.Visible = false;
            // 
            // forkComboBox1
            // 
            this.forkComboBox1.Location = new System.Drawing.Point( 39, 40 );
            this.forkComboBox1.Name = "forkComboBox1";
            this.forkComboBox1.Size = new System.Drawing.Size( 239, 21 );
            this.forkComboBox1.TabIndex = 1;
            this.forkComboBox1.SelectedItemChanged += new System.EventHandler( this.forkComboBox1_SelectedItemChanged );
            // 
            // newPortRadioButton
            // 
            this.newPortRadioButton.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left ) ) );
            this.newPortRadioButton.Checked = true;
            this.newPortRadioButton.Location = new System.Drawing.Point( 13, 69 );
            this.newPortRadioButton.Name = "newPortRadioButton";
            this.newPortRadioButton.Size = new System.Drawing.Size( 103, 23 );
            this.newPortRadioButton.TabIndex = 2;
            this.newPortRadioButton.TabStop = true;
            this.newPortRadioButton.Text = "Create new port:";
            this.newPortRadioButton.UseVisualStyleBackColor = true;
            this.newPortRadioButton.CheckedChanged += new System.EventHandler( this.usageRadioCheckChanged );
            // 
            // existingPortRadioButton
            // 
            this.existingPortRadioButton.Location = new System.Drawing.Point( 13, 11 );
            this.existingPortRadioButton.Name = "existingPortRadioButton";
            this.existingPortRadioButton.Size = new System.Drawing.Size( 134, 24 );
            this.existingPortRadioButton.TabIndex = 0;
            this.existingPortRadioButton.TabStop = true;
            this.existingPortRadioButton.Text = "Select existing port:";
            this.existingPortRadioButton.UseVisualStyleBackColor = true;
            this.existingPortRadioButton.CheckedChanged += new System.EventHandler( this.usageRadioCheckChanged );
            // 
            // newPortPanel
            // 
            this.newPortPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.newPortPanel.Controls.Add( this.panel1 );
            this.newPortPanel.Controls.Add( this.otherTypeRadioButton );
            this.newPortPanel.Controls.Add( this.stringRadioButton );
            this.newPortPanel.Controls.Add( this.integerRadioButton );
            this.newPortPanel.Controls.Add( this.dataTypeLabel );
            this.newPortPanel.Controls.Add( this.boolRadioButton );
            this.newPortPanel.Controls.Add( this.portNameTextBox );
            this.newPortPanel.Controls.Add( this.boolTypeHintLabel );
            this.newPortPanel.Controls.Add( this.typeComboBoxWarning1 );
            this.newPortPanel.Controls.Add( this.typeLabel );
            this.newPortPanel.Controls.Add( this.switchTypeHintLabel );
            this.newPortPanel.Controls.Add( this.typeComboBox );
            this.newPortPanel.Controls.Add( this.nameLabel );
            this.newPortPanel.Location = new System.Drawing.Point( 0, 188 );
            this.newPortPanel.Margin = new System.Windows.Forms.Padding( 0 );
            this.newPortPanel.MinimumSize = new System.Drawing.Size( 404, 130 );
            this.newPortPanel.Name = "newPortPanel";
            this.newPortPanel.Padding = new System.Windows.Forms.Padding( 0, 0, 30, 0 );
            this.newPortPanel.Size = new System.Drawing.Size( 575, 200 );
            this.newPortPanel.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.Controls.Add( this.inputRadioButton );
            this.panel1.Controls.Add( this.registerRadioButton );
            this.panel1.Location = new System.Drawing.Point( 116, 3 );
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size( 178, 52 );
            this.panel1.TabIndex = 9;
            // 
            // otherTypeRadioButton
            // 
            this.otherTypeRadioButton.AutoSize = true;
            this.otherTypeRadioButton.Location = new System.Drawing.Point( 116, 167 );
            this.otherTypeRadioButton.Name = "otherTypeRadioButton";
            this.otherTypeRadioButton.Size = new System.Drawing.Size( 74, 17 );
            this.otherTypeRadioButton.TabIndex = 6;
            this.otherTypeRadioButton.TabStop = true;
            this.otherTypeRadioButton.Text = "Other type";
            this.otherTypeRadioButton.UseVisualStyleBackColor = true;
            this.otherTypeRadioButton.CheckedChanged += new System.EventHandler( this.typeRadioCheckChanged );
            // 
            // stringRadioButton
            // 
            this.stringRadioButton.AutoSize = true;
            this.stringRadioButton.Location = new System.Drawing.Point( 116, 144 );
            this.stringRadioButton.Name = "stringRadioButton";
            this.stringRadioButton.Size = new System.Drawing.Size( 52, 17 );
            this.stringRadioButton.TabIndex = 5;
            this.stringRadioButton.TabStop = true;
            this.stringRadioButton.Text = "String";
            this.stringRadioButton.UseVisualStyleBackColor = true;
            this.stringRadioButton.CheckedChanged += new System.EventHandler( this.typeRadioCheckChanged );
            // 
            // integerRadioButton
            // 
            this.integerRadioButton.AutoSize = true;
            this.integerRadioButton.Location = new System.Drawing.Point( 116, 121 );
            this.integerRadioButton.Name = "integerRadioButton";
            this.integerRadioButton.Size = new System.Drawing.Size( 58, 17 );
            this.integerRadioButton.TabIndex = 3;
            this.integerRadioButton.TabStop = true;
            this.integerRadioButton.Text = "Integer";
            this.integerRadioButton.UseVisualStyleBackColor = true;
            this.integerRadioButton.CheckedChanged += new System.EventHandler( this.typeRadioCheckChanged );
            // 
            // boolRadioButton
            // 
            this.boolRadioButton.AutoSize = true;
            this.boolRadioButton.Location = new System.Drawing.Point( 116, 98 );
            this.boolRadioButton.Name = "boolRadioButton";
            this.boolRadioButton.Size = new System.Drawing.Size( 46, 17 );
            this.boolRadioButton.TabIndex = 0;
            this.boolRadioButton.TabStop = true;
            this.boolRadioButton.Text = "Bool";
            this.boolRadioButton.UseVisualStyleBackColor = true;
            this.boolRadioButton.CheckedChanged += new System.EventHandler( this.typeRadioCheckChanged );
            // 
            // boolTypeHintLabel
            // 
            this.boolTypeHintLabel.AutoSize = true;
            this.boolTypeHintLabel.Location = new System.Drawing.Point( 195, 100 );
            this.boolTypeHintLabel.Name = "boolTypeHintLabel";
            this.boolTypeHintLabel.Size = new System.Drawing.Size( 204, 13 );
            this.boolTypeHintLabel.TabIndex = 1;
            this.boolTypeHintLabel.Text = "Used in 'if-then-else' conditional statement";
            // 
            // typeComboBoxWarning1
            // 
            this.typeComboBoxWarning1.Location = new System.Drawing.Point( 377, 167 );
            this.typeComboBoxWarning1.Name = "typeComboBoxWarning1";
            this.typeComboBoxWarning1.Size = new System.Drawing.Size( 23, 23 );
            this.typeComboBoxWarning1.TabIndex = 8;
            this.typeComboBoxWarning1.TargetName = null;
            this.typeComboBoxWarning1.Text = "typeComboBoxWarning1";
            this.typeComboBoxWarning1.Visible = false;
            // 
            // typeComboBox
            // 
            this.typeComboBox.AllowDrop = true;
            this.typeComboBox.AllowUnusedTypes = false;
            this.typeComboBox.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.typeComboBox.BackColor = System.Drawing.SystemColors.Window;
            this.typeComboBox.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.typeComboBoxWarning1.SetHasWarningIcon( this.typeComboBox, true );
            this.typeComboBox.Location = new System.Drawing.Point( 199, 167 );
            this.typeComboBox.Name = "typeComboBox";
            this.typeComboBox.Padding = new System.Windows.Forms.Padding( 2 );
            this.typeComboBox.Size = new System.Drawing.Size( 168, 21 );
            this.typeComboBox.TabIndex = 7;
            this.typeComboBox.TypeChanged += new System.EventHandler( this.typeComboBox_TypeChanged );
            this.typeComboBox.Enter += new System.EventHandler( this.typeComboBox_Enter );
            this.typeComboBox.KeyDown += new System.Windows.Forms.KeyEventHandler( this.typeComboBox_KeyDown );
            // 
            // switchTypeHintLabel
            // 
            this.switchTypeHintLabel.AutoSize = true;
            this.switchTypeHintLabel.Location = new System.Drawing.Point( 195, 121 );
            this.switchTypeHintLabel.Name = "switchTypeHintLabel";
            this.switchTypeHintLabel.Size = new System.Drawing.Size( 181, 13 );
            this.switchTypeHintLabel.TabIndex = 4;
            this.switchTypeHintLabel.Text = "Equivalent of 'switch-case' statement";
            // 
            // flowPanel
            // 
            this.flowPanel.AutoSize = true;
            this.flowPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowPanel.Controls.Add( this.headerPanel );
            this.flowPanel.Controls.Add( this.messagePanel );
            this.flowPanel.Controls.Add( this.existingPortsPanel );
            this.flowPanel.Controls.Add( this.newPortPanel );
            this.flowPanel.Controls.Add( this.buttonsPanel );
            this.flowPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowPanel.Location = new System.Drawing.Point( 0, 0 );
            this.flowPanel.Margin = new System.Windows.Forms.Padding( 0 );
            this.flowPanel.Name = "flowPanel";
            this.flowPanel.Size = new System.Drawing.Size( 612, 435 );
            this.flowPanel.TabIndex = 0;
            // 
            // ForkSelectionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size( 612, 435 );
            this.Controls.Add( this.flowPanel );
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size( 404, 30 );
            this.Name = "ForkSelectionForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Port Type Definition";
            this.buttonsPanel.ResumeLayout( false );
            this.messagePanel.ResumeLayout( false );
            this.headerPanel.ResumeLayout( false );
            this.existingPortsPanel.ResumeLayout( false );
            this.newPortPanel.ResumeLayout( false );
            this.newPortPanel.PerformLayout();
            this.panel1.ResumeLayout( false );
            this.panel1.PerformLayout();
            this.flowPanel.ResumeLayout( false );
            this.flowPanel.PerformLayout();
            this.ResumeLayout( false );
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button acceptButton;
        private WelreVio.Controls.TypeComboBox typeComboBox;
        private System.Windows.Forms.Label typeLabel;
        private System.Windows.Forms.TextBox portNameTextBox;
        private System.Windows.Forms.Label nameLabel;
        private System.Windows.Forms.Panel buttonsPanel;
        private System.Windows.Forms.RadioButton registerRadioButton;
        private System.Windows.Forms.RadioButton inputRadioButton;
        private System.Windows.Forms.Label dataTypeLabel;
        private System.Windows.Forms.Label messageLabel;
        private System.Windows.Forms.Label headerLabel;
        private System.Windows.Forms.Panel messagePanel;
        private System.Windows.Forms.Panel headerPanel;
        private System.Windows.Forms.Panel existingPortsPanel;
        private System.Windows.Forms.Panel newPortPanel;
        private ForkComboBox forkComboBox1;
        private System.Windows.Forms.RadioButton newPortRadioButton;
        private System.Windows.Forms.RadioButton existingPortRadioButton;
        private WelreVio.Controls.TypeComboBoxWarning typeComboBoxWarning1;
        private System.Windows.Forms.RadioButton otherTypeRadioButton;
        private System.Windows.Forms.RadioButton stringRadioButton;
        private System.Windows.Forms.RadioButton integerRadioButton;
        private System.Windows.Forms.RadioButton boolRadioButton;
        private System.Windows.Forms.Label boolTypeHintLabel;
        private System.Windows.Forms.Label switchTypeHintLabel;
        private System.Windows.Forms.FlowLayoutPanel flowPanel;
        private System.Windows.Forms.Panel panel1;
    }
}
