namespace TallaRo.Data.Dialogs.DeepLearning
{
    partial class ClassesEditorView
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ClassesEditorView));
            this.okButton = new System.Windows.Forms.Button();
            this.addButton = new System.Windows.Forms.Button();
            this.removeButton = new System.Windows.Forms.Button();
            this.classesLabel = new System.Windows.Forms.Label();
            this.renameButton = new System.Windows.Forms.Button();
            this.changeColorButton = new System.Windows.Forms.Button();
            this.tipLabel = new System.Windows.Forms.Label();
            this.warningLabel = new System.Windows.Forms.Label();
            this.classesList = new ListBoxWithColors();
            this.SuspendLayout();
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.okButton.Location = new System.Drawing.Point(244, 138);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(105, 21);
            this.okButton.TabIndex = 0;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            // 
            // addButton
            // 
            this.addButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.addButton.Location = new System.Drawing.Point(244, 30);
            this.addButton.Name = "addButton";
            this.addButton.Size = new System.Drawing.Size(105, 21);
            this.addButton.TabIndex = 2;
            this.addButton.Text = "Add";
            this.addButton.UseVisualStyleBackColor = true;
            this.addButton.Click += new System.EventHandler(this.new_Click);
            // 
            // removeButton
            // 
            this.removeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.removeButton.Enabled = false;
            this.removeButton.Location = new System.Drawing.Point(244, 57);
            this.removeButton.Name = "removeButton";
            this.removeButton.Size = new System.Drawing.Size(105, 21);
            this.removeButton.TabIndex = 3;
            this.removeButton.Text = "Remove";
            this.removeButton.UseVisualStyleBackColor = true;
            this.removeButton.Click += new System.EventHandler(this.remove_Click);
            // 
            // classesLabel
            // 
            this.classesLabel.AutoSize = true;
            this.classesLabel.Location = new System.Drawing.Point(13, 8);
            this.classesLabel.Name = "classesLabel";
            this.classesLabel.Size = new System.Drawing.Size(46, 13);
            this.classesLabel.TabIndex = 6;
            this.classesLabel.Text = "Classes:";
            // 
            // renameButton
            // 
            this.renameButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.renameButton.Enabled = false;
            this.renameButton.Location = new System.Drawing.Point(244, 84);
            this.renameButton.Name = "renameButton";
            this.renameButton.Size = new System.Drawing.Size(105, 21);
            this.renameButton.TabIndex = 4;
            this.renameButton.Text = "Rename";
            this.renameButton.UseVisualStyleBackColor = true;
            this.renameButton.Click += new System.EventHandler(this.renameButton_Click);
            // 
            // changeColorButton
            // 
            this.changeColorButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.changeColorButton.Enabled = false;
            this.changeColorButton.Location = new System.Drawing.Point(244, 111);
            this.changeColorButton.Name = "changeColorButton";
            this.changeColorButton.Size = new System.Drawing.Size(105, 21);
            this.changeColorButton.TabIndex = 5;
            this.changeColorButton.Text = "Change color...";
            this.changeColorButton.UseVisualStyleBackColor = true;
            this.changeColorButton.Click += new System.EventHandler(this.colorButton_Click);
            // 
            // tipLabel
            // 
            this.tipLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.tipLabel.AutoSize = true;
            this.tipLabel.Location = new System.Drawing.Point(11, 176);
            this.tipLabel.Name = "tipLabel";
            this.tipLabel.Size = new System.Drawing.Size(244, 13);
            this.tipLabel.TabIndex = 7;
            this.tipLabel.Text = "Tip: Use  keys 0-9 to switch between classes.";
            // 
            // warningLabel
            // 
            this.warningLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.warningLabel.AutoSize = true;
            this.warningLabel.Location = new System.Drawing.Point(11, 190);
            this.warningLabel.Name = "warningLabel";
            this.warningLabel.Size = new System.Drawing.Size(244, 13);
            this.warningLabel.TabIndex = 7;
            this.warningLabel.Text = "This configuration does not allow to add more classes.";
            this.warningLabel.Visible = false;
            // 
            // classesList
            // 
            this.classesList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.classesList.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.classesList.DrawShortcutsIcons = true;
            this.classesList.FormattingEnabled = true;
            this.classesList.IndexColumnVisible = false;
            this.classesList.Location = new System.Drawing.Point(12, 24);
            this.classesList.Name = "classesList";
            this.classesList.Size = new System.Drawing.Size(225, 147);
            this.classesList.TabIndex = 1;
            this.classesList.SelectedIndexChanged += new System.EventHandler(this.elementListBox_SelectedIndexChanged);
            this.classesList.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.elements_MouseDoubleClick);
            // 
            // ClassesEditorView
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(361, 210);
            this.ControlBox = false;
            this.Controls.Add(this.tipLabel);
            this.Controls.Add(this.warningLabel);
            this.Controls.Add(this.changeColorButton);
            this.Controls.Add(this.renameButton);
            this.Controls.Add(this.classesLabel);
            this.Controls.Add(this.classesList);
            this.Controls.Add(this.removeButton);
            this.Controls.Add(this.addButton);
            this.Controls.Add(this.okButton);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(280, 200);
            this.Name = "ClassesEditorView";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Class Editor";
            this.Load += new System.EventHandler(this.ClassesEditor_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button addButton;
        private System.Windows.Forms.Button removeButton;
        private ListBoxWithColors classesList;
        private System.Windows.Forms.Label classesLabel;
        private System.Windows.Forms.Button renameButton;
        private System.Windows.Forms.Button changeColorButton;
        private System.Windows.Forms.Label tipLabel;
        private System.Windows.Forms.Label warningLabel;
    }
}
