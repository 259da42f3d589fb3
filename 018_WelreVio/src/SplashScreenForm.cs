/*
 * Shows a borderless splash window that holds one SplashControl and passes text to it. The
 * constructor sizes the window to the control's base size, rescaled for the screen's DPI, and then
 * sets the version and edition details. ProgressText and RegistrationInfo hand their values
 * straight to the control and repaint at once.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WelreVio
{
	public class SplashScreenForm : Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private ZENLEVIO.Controls.SplashControl splashControl;
		public string ProgressText
		{
			get { return splashControl.ProgressText; }
			set 
			{
				splashControl.ProgressText = value;
				// Refresh repaints right away instead of waiting for the message loop, so the new
				// text shows even if the caller keeps the thread busy.
				Refresh();
			}
		}
		public string RegistrationInfo
		{
			get { return splashControl.RegistrationText; }
			set { splashControl.RegistrationText = value; Refresh(); }
		}
		public SplashScreenForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// This replaces the designer's fixed 640x468 size, and the control is then stretched
			// to fill the form.
			this.ClientSize = TallaRo.Controls.HighDPIHelper.Rescale(splashControl.BaseSplashSize);
			splashControl.Size = ClientSize;
			{
				ZENLEVIO.Controls.SplashControl.EditionType editionType;
				editionType = ZENLEVIO.Controls.SplashControl.EditionType.Vision;
				splashControl.SetVersionInfo("Studio", "5.1", editionType, false, true);
				// The text is the translated word "Version", the product version, and x64 or x86
				// depending on whether the process runs as 64-bit.
				splashControl.VersionText = string.Format(ZENLEVIO.Common.Translator.Tr("Version") + ": {0} ({1})", Application.ProductVersion, Environment.Is64BitProcess ? "x64" : "x86");
				splashControl.DrawBorder = true;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.splashControl = new ZENLEVIO.Controls.SplashControl();
			this.SuspendLayout();
			// 
			// splashControl
			// 
			this.splashControl.Location = new System.Drawing.Point(0, 0);
			this.splashControl.Name = "splashControl";
			this.splashControl.Size = new System.Drawing.Size(640, 468);
			// 
			// SplashScreenForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(640, 468);
			this.Controls.Add(this.splashControl);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = global::WelreVio.Properties.Resources.avs_icon;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SplashScreenForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "WelreVio";
			this.ResumeLayout(false);

		}
		#endregion

	}
}
