using TallaRo.Data.Dialogs.Properties;

using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.DeepLearning.Controls
{
    public sealed partial class ModelManagerControl
    {

        private System.Windows.Forms.Button manageButton;
        private System.Windows.Forms.Label nameLabel;
        private System.Windows.Forms.Label sizeLable;
        private System.Windows.Forms.Label titleLabel;

        private void InitializeComponent()
        {
            this.manageButton = new System.Windows.Forms.Button();
            this.nameLabel = new System.Windows.Forms.Label();
            this.sizeLable = new System.Windows.Forms.Label();
            this.titleLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // manageButton
            // 
            this.manageButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.manageButton.BackgroundImage = Resources.draw;
            this.manageButton.BackgroundImageLayout = ImageLayout.Zoom;
            this.manageButton.Location = new System.Drawing.Point(393, 26);
            this.manageButton.Name = "manageButton";
            this.manageButton.Size = new System.Drawing.Size(23, 23);
            this.manageButton.TabIndex = 4;
            this.manageButton.UseVisualStyleBackColor = true;
            this.manageButton.Click += new System.EventHandler(this.manageButton_Click);
            // 
            // nameLabel
            // 
            this.nameLabel.AutoSize = true;
            this.nameLabel.Location = new System.Drawing.Point(3, 31);
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.Size = new System.Drawing.Size(57, 13);
            this.nameLabel.TabIndex = 5;
            this.nameLabel.Text = "Version 10";
            // 
            // sizeLable
            // 
            this.sizeLable.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.sizeLable.Location = new System.Drawing.Point(246, 31);
            this.sizeLable.Name = "sizeLable";
            this.sizeLable.Size = new System.Drawing.Size(141, 13);
            this.sizeLable.TabIndex = 6;
            this.sizeLable.Text = "Models size: 10GB";
            this.sizeLable.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // titleLabel
            // 
            this.titleLabel.AutoSize = true;
            this.titleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.titleLabel.Location = new System.Drawing.Point(3, 6);
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.Size = new System.Drawing.Size(103, 15);
            this.titleLabel.TabIndex = 7;
            this.titleLabel.Text = "Model History";
            // 
            // ModelManagerControl
            // 
            this.Controls.Add(this.titleLabel);
            this.Controls.Add(this.sizeLable);
            this.Controls.Add(this.nameLabel);
            this.Controls.Add(this.manageButton);
            this.MinimumSize = new System.Drawing.Size(100, 20);
            this.Name = "ModelManagerControl";
            this.Size = new System.Drawing.Size(419, 52);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
