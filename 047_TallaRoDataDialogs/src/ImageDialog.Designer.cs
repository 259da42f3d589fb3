namespace TallaRo.Data.Dialogs
{
    partial class ImageDialog
    {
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

        private void InitializeComponent()
        {
            this.lbClearImage = new System.Windows.Forms.Button();
            this.lbLoadImage = new System.Windows.Forms.Button();
            this.lbImageInfo = new System.Windows.Forms.Label();
            this.picturePreview = new System.Windows.Forms.PictureBox();
            this.btCancel = new System.Windows.Forms.Button();
            this.btOk = new System.Windows.Forms.Button();
            this.lbSaveImage = new System.Windows.Forms.Button();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.groupImage = new System.Windows.Forms.GroupBox();
            this.groupPreview = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.picturePreview)).BeginInit();
            this.groupImage.SuspendLayout();
            this.groupPreview.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbClearImage
            // 
            this.lbClearImage.Location = new System.Drawing.Point(3, 71);
            this.lbClearImage.Name = "lbClearImage";
            this.lbClearImage.Size = new System.Drawing.Size(180, 28);
            this.lbClearImage.TabIndex = 2;
            this.lbClearImage.Text = "Cl&ear";
            this.lbClearImage.UseVisualStyleBackColor = true;
            this.lbClearImage.Click += new System.EventHandler(this.lbClearImage_Click);
            // 
            // lbLoadImage
            // 
            this.lbLoadImage.Dock = System.Windows.Forms.DockStyle.Top;
            this.lbLoadImage.Location = new System.Drawing.Point(3, 3);
            this.lbLoadImage.Name = "lbLoadImage";
            this.lbLoadImage.Size = new System.Drawing.Size(180, 28);
            this.lbLoadImage.TabIndex = 1;
            this.lbLoadImage.Text = "&Load from file...";
            this.lbLoadImage.UseVisualStyleBackColor = true;
            this.lbLoadImage.Click += new System.EventHandler(this.lbLoadImage_Click);
            // 
            // lbImageInfo
            // 
            this.lbImageInfo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lbImageInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.lbImageInfo.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lbImageInfo.Location = new System.Drawing.Point(3, 16);
            this.lbImageInfo.Name = "lbImageInfo";
            this.lbImageInfo.Padding = new System.Windows.Forms.Padding(5);
            this.lbImageInfo.Size = new System.Drawing.Size(186, 61);
            this.lbImageInfo.TabIndex = 0;
            // 
            // picturePreview
            // 
            this.picturePreview.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.picturePreview.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.picturePreview.Location = new System.Drawing.Point(6, 19);
            this.picturePreview.Name = "picturePreview";
            this.picturePreview.Size = new System.Drawing.Size(323, 269);
            this.picturePreview.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.picturePreview.TabIndex = 0;
            this.picturePreview.TabStop = false;
            this.picturePreview.Resize += new System.EventHandler(this.picturePreview_Resize);
            // 
            // btCancel
            // 
            this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Location = new System.Drawing.Point(450, 320);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(95, 25);
            this.btCancel.TabIndex = 3;
            this.btCancel.Text = "&Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // btOk
            // 
            this.btOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btOk.Location = new System.Drawing.Point(349, 320);
            this.btOk.Name = "btOk";
            this.btOk.Size = new System.Drawing.Size(95, 25);
            this.btOk.TabIndex = 2;
            this.btOk.Text = "&OK";
            this.btOk.UseVisualStyleBackColor = true;
            this.btOk.Click += new System.EventHandler(this.btOk_Click);
            // 
            // lbSaveImage
            // 
            this.lbSaveImage.Enabled = false;
            this.lbSaveImage.Location = new System.Drawing.Point(3, 37);
            this.lbSaveImage.Name = "lbSaveImage";
            this.lbSaveImage.Size = new System.Drawing.Size(180, 28);
            this.lbSaveImage.TabIndex = 3;
            this.lbSaveImage.Text = "&Save image to file..";
            this.lbSaveImage.UseVisualStyleBackColor = true;
            this.lbSaveImage.Click += new System.EventHandler(this.lbSaveImage_Click);
            // 
            // groupImage
            // 
            this.groupImage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.groupImage.Controls.Add(this.flowLayoutPanel1);
            this.groupImage.Controls.Add(this.lbImageInfo);
            this.groupImage.Location = new System.Drawing.Point(12, 12);
            this.groupImage.Name = "groupImage";
            this.groupImage.Size = new System.Drawing.Size(192, 302);
            this.groupImage.TabIndex = 0;
            this.groupImage.TabStop = false;
            this.groupImage.Text = "Image";
            // 
            // groupPreview
            // 
            this.groupPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupPreview.Controls.Add(this.picturePreview);
            this.groupPreview.Location = new System.Drawing.Point(210, 12);
            this.groupPreview.Name = "groupPreview";
            this.groupPreview.Size = new System.Drawing.Size(335, 302);
            this.groupPreview.TabIndex = 1;
            this.groupPreview.TabStop = false;
            this.groupPreview.Text = "Preview";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.lbLoadImage);
            this.flowLayoutPanel1.Controls.Add(this.lbSaveImage);
            this.flowLayoutPanel1.Controls.Add(this.lbClearImage);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(3, 77);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(186, 102);
            this.flowLayoutPanel1.TabIndex = 4;
            // 
            // ImageDialog
            // 
            this.AcceptButton = this.btOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(557, 357);
            this.Controls.Add(this.btOk);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.groupPreview);
            this.Controls.Add(this.groupImage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MinimumSize = new System.Drawing.Size(340, 260);
            this.Name = "ImageDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Image";
            ((System.ComponentModel.ISupportInitialize)(this.picturePreview)).EndInit();
            this.groupImage.ResumeLayout(false);
            this.groupImage.PerformLayout();
            this.groupPreview.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button lbClearImage;
        private System.Windows.Forms.Button lbLoadImage;
        private System.Windows.Forms.Label lbImageInfo;
        private System.Windows.Forms.PictureBox picturePreview;
        private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.Button btOk;
        private System.Windows.Forms.Button lbSaveImage;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.GroupBox groupImage;
        private System.Windows.Forms.GroupBox groupPreview;
    }
}
