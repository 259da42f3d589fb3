using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WelreVio.Properties;

namespace WelreVio.Controls.ProgramEditor
{
    internal partial class CreateLabelNameForm
    {
        private IContainer components;
        private Button btnOk;
        private Button btnCancel;
        private TextBox labelNameEditBox;
        private FlowLayoutPanel buttonsLayoutPanel;
        private RadioButton useOutputNameRadio;
        private RadioButton createLabelRadio;
        private FlowLayoutPanel panel2;
        private TableLayoutPanel headPanel;
        private PictureBox pictureBox1;
        private Label titleLabel;
        private FlowLayoutPanel flowLayoutPanel1;
        private Label messageLabel;
        private Label outputNameLabel;
        private Label nameLabel;
        private PictureBox warningIcon;
        private Label warningLabel;
        private FlowLayoutPanel warningPanel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.useOutputNameRadio = new RadioButton();
            this.labelNameEditBox = new TextBox();
            this.createLabelRadio = new RadioButton();
            this.buttonsLayoutPanel = new FlowLayoutPanel();
            this.panel2 = new FlowLayoutPanel();
            this.nameLabel = new Label();
            this.warningIcon = new PictureBox();
            this.warningLabel = new Label();
            this.headPanel = new TableLayoutPanel();
            this.pictureBox1 = new PictureBox();
            this.titleLabel = new Label();
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.messageLabel = new Label();
            this.outputNameLabel = new Label();
            this.warningPanel = new FlowLayoutPanel();
            this.buttonsLayoutPanel.SuspendLayout();
            this.panel2.SuspendLayout();
            ((ISupportInitialize)this.warningIcon).BeginInit();
            this.headPanel.SuspendLayout();
            ((ISupportInitialize)this.pictureBox1).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            this.warningPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Dock = DockStyle.Right;
            this.btnOk.Location = new Point(292, 9);
            this.btnOk.MaximumSize = new Size(84, 23);
            this.btnOk.MinimumSize = new Size(84, 23);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(84, 23);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Dock = DockStyle.Right;
            this.btnCancel.Location = new Point(382, 9);
            this.btnCancel.MaximumSize = new Size(84, 23);
            this.btnCancel.MinimumSize = new Size(84, 23);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(84, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // useOutputNameRadio
            // 
            this.useOutputNameRadio.AutoSize = true;
            this.panel2.SetFlowBreak(this.useOutputNameRadio, true);
            this.useOutputNameRadio.Location = new Point(83, 51);
            this.useOutputNameRadio.Name = "useOutputNameRadio";
            this.useOutputNameRadio.Size = new Size(106, 17);
            this.useOutputNameRadio.TabIndex = 12;
            this.useOutputNameRadio.Text = "Use output name without label";
            this.useOutputNameRadio.UseVisualStyleBackColor = true;
            // 
            // labelNameEditBox
            // 
            this.labelNameEditBox.Dock = DockStyle.Left;
            this.panel2.SetFlowBreak(this.labelNameEditBox, true);
            this.labelNameEditBox.Location = new Point(241, 26);
            this.labelNameEditBox.MaxLength = 200;
            this.labelNameEditBox.Name = "labelNameEditBox";
            this.labelNameEditBox.Size = new Size(174, 20);
            this.labelNameEditBox.TabIndex = 9;
            this.labelNameEditBox.Text = "test";
            // 
            // createLabelRadio
            // 
            this.createLabelRadio.AutoSize = true;
            this.createLabelRadio.Checked = true;
            this.createLabelRadio.Dock = DockStyle.Left;
            this.createLabelRadio.Location = new Point(83, 26);
            this.createLabelRadio.Name = "createLabelRadio";
            this.createLabelRadio.Size = new Size(81, 19);
            this.createLabelRadio.TabIndex = 11;
            this.createLabelRadio.TabStop = true;
            this.createLabelRadio.Text = "Create label";
            this.createLabelRadio.UseVisualStyleBackColor = true;
            this.createLabelRadio.CheckedChanged += new System.EventHandler(this.labelRadio_CheckedChanged);
            // 
            // buttonsLayoutPanel
            // 
            this.buttonsLayoutPanel.AutoSize = true;
            this.buttonsLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.buttonsLayoutPanel.BackColor = SystemColors.ControlDark;
            this.buttonsLayoutPanel.Controls.Add(this.btnCancel);
            this.buttonsLayoutPanel.Controls.Add(this.btnOk);
            this.buttonsLayoutPanel.Dock = DockStyle.Bottom;
            this.buttonsLayoutPanel.FlowDirection = FlowDirection.RightToLeft;
            this.buttonsLayoutPanel.Location = new Point(0, 276);
            this.buttonsLayoutPanel.Margin = new Padding(0);
            this.buttonsLayoutPanel.Name = "buttonsLayoutPanel";
            this.buttonsLayoutPanel.Padding = new Padding(3, 6, 3, 6);
            this.buttonsLayoutPanel.Size = new Size(475, 41);
            this.buttonsLayoutPanel.TabIndex = 13;
            // 
            // panel2
            // 
            this.panel2.AutoSize = true;
            this.panel2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.panel2.Controls.Add(this.createLabelRadio);
            this.panel2.Controls.Add(this.nameLabel);
            this.panel2.Controls.Add(this.labelNameEditBox);
            this.panel2.Controls.Add(this.useOutputNameRadio);
            this.panel2.Dock = DockStyle.Fill;
            this.panel2.Location = new Point(0, 65);
            this.panel2.Name = "panel2";
            this.panel2.Padding = new Padding(80, 23, 40, 23);
            this.panel2.Size = new Size(475, 177);
            this.panel2.TabIndex = 15;
            // 
            // nameLabel
            // 
            this.nameLabel.AutoSize = true;
            this.nameLabel.Dock = DockStyle.Left;
            this.nameLabel.Location = new Point(170, 26);
            this.nameLabel.Margin = new Padding(3);
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.Padding = new Padding(0, 3, 3, 3);
            this.nameLabel.Size = new Size(65, 19);
            this.nameLabel.TabIndex = 13;
            this.nameLabel.Text = "Label name";
            this.nameLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // warningIcon
            // 
            this.warningIcon.Image = Properties.Resources.warningTransparent;
            this.warningIcon.Location = new Point(9, 9);
            this.warningIcon.Name = "warningIcon";
            this.warningIcon.Size = new Size(16, 16);
            this.warningIcon.TabIndex = 14;
            this.warningIcon.TabStop = false;
            // 
            // warningLabel
            // 
            this.warningLabel.AutoSize = true;
            this.warningLabel.Dock = DockStyle.Fill;
            this.warningLabel.Location = new Point(31, 9);
            this.warningLabel.Margin = new Padding(3);
            this.warningLabel.MaximumSize = new Size(450, 0);
            this.warningLabel.Name = "warningLabel";
            this.warningLabel.Size = new Size(383, 16);
            this.warningLabel.TabIndex = 15;
            this.warningLabel.Text = "Diagnostic Mode is turned off. This labeled output will not be immediately visible.";
            this.warningLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // headPanel
            // 
            this.headPanel.AutoSize = true;
            this.headPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.headPanel.BackColor = Color.White;
            this.headPanel.ColumnCount = 2;
            this.headPanel.ColumnStyles.Add(new ColumnStyle());
            this.headPanel.ColumnStyles.Add(new ColumnStyle());
            this.headPanel.Controls.Add(this.pictureBox1, 0, 0);
            this.headPanel.Controls.Add(this.titleLabel, 1, 0);
            this.headPanel.Controls.Add(this.flowLayoutPanel1, 1, 1);
            this.headPanel.Dock = DockStyle.Top;
            this.headPanel.Location = new Point(0, 0);
            this.headPanel.Margin = new Padding(0);
            this.headPanel.Name = "headPanel";
            this.headPanel.Padding = new Padding(10);
            this.headPanel.RowCount = 2;
            this.headPanel.RowStyles.Add(new RowStyle());
            this.headPanel.RowStyles.Add(new RowStyle());
            this.headPanel.Size = new Size(475, 65);
            this.headPanel.TabIndex = 9;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = DockStyle.Top;
            this.pictureBox1.Image = Properties.Resources.dialog_fiche;
            this.pictureBox1.Location = new Point(22, 10);
            this.pictureBox1.Margin = new Padding(12, 0, 12, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.headPanel.SetRowSpan(this.pictureBox1, 2);
            this.pictureBox1.Size = new Size(45, 45);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 7;
            this.pictureBox1.TabStop = false;
            // 
            // titleLabel
            // 
            this.titleLabel.AutoSize = true;
            this.titleLabel.Dock = DockStyle.Fill;
            this.titleLabel.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.titleLabel.ForeColor = Color.Gray;
            this.titleLabel.Location = new Point(82, 13);
            this.titleLabel.Margin = new Padding(3);
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.Size = new Size(380, 20);
            this.titleLabel.TabIndex = 6;
            this.titleLabel.Text = "Data Source Label";
            this.titleLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.Controls.Add(this.messageLabel);
            this.flowLayoutPanel1.Controls.Add(this.outputNameLabel);
            this.flowLayoutPanel1.Location = new Point(82, 39);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new Size(183, 13);
            this.flowLayoutPanel1.TabIndex = 7;
            // 
            // messageLabel
            // 
            this.messageLabel.AutoSize = true;
            this.messageLabel.Location = new Point(3, 0);
            this.messageLabel.Margin = new Padding(3, 0, 0, 0);
            this.messageLabel.Name = "messageLabel";
            this.messageLabel.Size = new Size(152, 13);
            this.messageLabel.TabIndex = 0;
            this.messageLabel.Text = "Choose the label for the output";
            this.messageLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // outputNameLabel
            // 
            this.outputNameLabel.AutoEllipsis = true;
            this.outputNameLabel.AutoSize = true;
            this.outputNameLabel.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.outputNameLabel.Location = new Point(155, 0);
            this.outputNameLabel.Margin = new Padding(0);
            this.outputNameLabel.MaximumSize = new Size(300, 0);
            this.outputNameLabel.Name = "outputNameLabel";
            this.outputNameLabel.RightToLeft = RightToLeft.No;
            this.outputNameLabel.Size = new Size(28, 13);
            this.outputNameLabel.TabIndex = 5;
            this.outputNameLabel.Text = "test";
            this.outputNameLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // warningPanel
            // 
            this.warningPanel.AutoSize = true;
            this.warningPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.warningPanel.Controls.Add(this.warningIcon);
            this.warningPanel.Controls.Add(this.warningLabel);
            this.warningPanel.Dock = DockStyle.Bottom;
            this.warningPanel.Location = new Point(0, 242);
            this.warningPanel.Name = "warningPanel";
            this.warningPanel.Padding = new Padding(6);
            this.warningPanel.Size = new Size(475, 34);
            this.warningPanel.TabIndex = 16;
            this.warningPanel.Visible = false;
            // 
            // CreateLabelNameForm
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(475, 317);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.warningPanel);
            this.Controls.Add(this.headPanel);
            this.Controls.Add(this.buttonsLayoutPanel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(450, 39);
            this.Name = "CreateLabelNameForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "WelreVio";
            this.buttonsLayoutPanel.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((ISupportInitialize)this.warningIcon).EndInit();
            this.headPanel.ResumeLayout(false);
            this.headPanel.PerformLayout();
            ((ISupportInitialize)this.pictureBox1).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.warningPanel.ResumeLayout(false);
            this.warningPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
