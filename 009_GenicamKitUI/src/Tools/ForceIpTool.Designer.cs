using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GenicamKit.UI.Tools
{
    partial class ForceIpTool
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TextBox textMAC;
        private System.Windows.Forms.TextBox textGateway;
        private System.Windows.Forms.TextBox textMask;
        private System.Windows.Forms.TextBox textIP;
        private System.Windows.Forms.Button btClose;
        private System.Windows.Forms.Button btSend;
        private System.Windows.Forms.GroupBox groupDeviceMac;
        private System.Windows.Forms.Label lbMac;
        private System.Windows.Forms.GroupBox groupNewAddress;
        private System.Windows.Forms.Label lbGateway;
        private System.Windows.Forms.Label lbMask;
        private System.Windows.Forms.Label lbIP;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupDeviceMac = new System.Windows.Forms.GroupBox();
            this.textMAC = new System.Windows.Forms.TextBox();
            this.lbMac = new System.Windows.Forms.Label();
            this.groupNewAddress = new System.Windows.Forms.GroupBox();
            this.textGateway = new System.Windows.Forms.TextBox();
            this.lbGateway = new System.Windows.Forms.Label();
            this.textMask = new System.Windows.Forms.TextBox();
            this.lbMask = new System.Windows.Forms.Label();
            this.textIP = new System.Windows.Forms.TextBox();
            this.lbIP = new System.Windows.Forms.Label();
            this.btClose = new System.Windows.Forms.Button();
            this.btSend = new System.Windows.Forms.Button();
            this.groupDeviceMac.SuspendLayout();
            this.groupNewAddress.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupDeviceMac
            // 
            this.groupDeviceMac.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupDeviceMac.Controls.Add(this.textMAC);
            this.groupDeviceMac.Controls.Add(this.lbMac);
            this.groupDeviceMac.Location = new System.Drawing.Point(16, 15);
            this.groupDeviceMac.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.groupDeviceMac.Name = "groupDeviceMac";
            this.groupDeviceMac.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.groupDeviceMac.Size = new System.Drawing.Size(405, 102);
            this.groupDeviceMac.TabIndex = 0;
            this.groupDeviceMac.TabStop = false;
            this.groupDeviceMac.Text = "#";
            // 
            // textMAC
            // 
            this.textMAC.Location = new System.Drawing.Point(36, 49);
            this.textMAC.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.textMAC.Name = "textMAC";
            this.textMAC.Size = new System.Drawing.Size(352, 22);
            this.textMAC.TabIndex = 1;
            // 
            // lbMac
            // 
            this.lbMac.AutoSize = true;
            this.lbMac.Location = new System.Drawing.Point(8, 30);
            this.lbMac.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbMac.Name = "lbMac";
            this.lbMac.Size = new System.Drawing.Size(16, 17);
            this.lbMac.TabIndex = 0;
            this.lbMac.Text = "#";
            // 
            // groupNewAddress
            // 
            this.groupNewAddress.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupNewAddress.Controls.Add(this.textGateway);
            this.groupNewAddress.Controls.Add(this.lbGateway);
            this.groupNewAddress.Controls.Add(this.textMask);
            this.groupNewAddress.Controls.Add(this.lbMask);
            this.groupNewAddress.Controls.Add(this.textIP);
            this.groupNewAddress.Controls.Add(this.lbIP);
            this.groupNewAddress.Location = new System.Drawing.Point(16, 124);
            this.groupNewAddress.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.groupNewAddress.Name = "groupNewAddress";
            this.groupNewAddress.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.groupNewAddress.Size = new System.Drawing.Size(405, 160);
            this.groupNewAddress.TabIndex = 1;
            this.groupNewAddress.TabStop = false;
            this.groupNewAddress.Text = "#";
            // 
            // textGateway
            // 
            this.textGateway.Location = new System.Drawing.Point(155, 97);
            this.textGateway.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.textGateway.Name = "textGateway";
            this.textGateway.Size = new System.Drawing.Size(233, 22);
            this.textGateway.TabIndex = 5;
            // 
            // lbGateway
            // 
            this.lbGateway.Location = new System.Drawing.Point(8, 101);
            this.lbGateway.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbGateway.Name = "lbGateway";
            this.lbGateway.Size = new System.Drawing.Size(139, 16);
            this.lbGateway.TabIndex = 4;
            this.lbGateway.Text = "#";
            this.lbGateway.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // textMask
            // 
            this.textMask.Location = new System.Drawing.Point(155, 65);
            this.textMask.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.textMask.Name = "textMask";
            this.textMask.Size = new System.Drawing.Size(233, 22);
            this.textMask.TabIndex = 3;
            // 
            // lbMask
            // 
            this.lbMask.Location = new System.Drawing.Point(8, 69);
            this.lbMask.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbMask.Name = "lbMask";
            this.lbMask.Size = new System.Drawing.Size(139, 16);
            this.lbMask.TabIndex = 2;
            this.lbMask.Text = "#";
            this.lbMask.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // textIP
            // 
            this.textIP.Location = new System.Drawing.Point(155, 33);
            this.textIP.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.textIP.Name = "textIP";
            this.textIP.Size = new System.Drawing.Size(233, 22);
            this.textIP.TabIndex = 1;
            // 
            // lbIP
            // 
            this.lbIP.Location = new System.Drawing.Point(8, 37);
            this.lbIP.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbIP.Name = "lbIP";
            this.lbIP.Size = new System.Drawing.Size(139, 16);
            this.lbIP.TabIndex = 0;
            this.lbIP.Text = "#";
            this.lbIP.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // btClose
            // 
            this.btClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btClose.Location = new System.Drawing.Point(301, 292);
            this.btClose.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.btClose.Name = "btClose";
            this.btClose.Size = new System.Drawing.Size(120, 32);
            this.btClose.TabIndex = 3;
            this.btClose.Text = "#";
            this.btClose.UseVisualStyleBackColor = true;
            this.btClose.Click += new System.EventHandler(this.btClose_Click);
            // 
            // btSend
            // 
            this.btSend.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btSend.Location = new System.Drawing.Point(173, 292);
            this.btSend.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.btSend.Name = "btSend";
            this.btSend.Size = new System.Drawing.Size(120, 32);
            this.btSend.TabIndex = 2;
            this.btSend.Text = "#";
            this.btSend.UseVisualStyleBackColor = true;
            this.btSend.Click += new System.EventHandler(this.btSend_Click);
            // 
            // ForceIpTool
            // 
            this.AcceptButton = this.btSend;
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btClose;
            this.ClientSize = new System.Drawing.Size(434, 337);
            this.Controls.Add(this.btSend);
            this.Controls.Add(this.btClose);
            this.Controls.Add(this.groupNewAddress);
            this.Controls.Add(this.groupDeviceMac);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ForceIpTool";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "#";
            this.groupDeviceMac.ResumeLayout(false);
            this.groupDeviceMac.PerformLayout();
            this.groupNewAddress.ResumeLayout(false);
            this.groupNewAddress.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
