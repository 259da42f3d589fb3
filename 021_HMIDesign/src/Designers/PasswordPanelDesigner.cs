/*
 * Designer for PasswordPanel: it runs the panel's non-public design-mode setup, draws a dashed
 * outline when the panel has no border, and offers an Edit Credentials verb. The verb resolves
 * CredentialsFileName against the working directory and opens it in EditUsersForm. It then stores
 * any newly loaded file back, relative to the working directory when the file lies inside it.
 */
namespace HMI.Design.Designers
{
	using System;
	using System.Windows.Forms.Design;
	using System.Windows.Forms;
	using System.Drawing;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Reflection;
	using System.IO;

	using ZENLEVIO.Common;

	using HMI.Controls;
	using HMI.Security;

	class PasswordPanelDesigner: ScrollableControlDesigner
	{
		public override void Initialize(IComponent component)
		{
			// Looked up by reflection and skipped when PasswordPanel has no such instance method;
			// it is called before base initialization.
			MethodInfo init_design = typeof(PasswordPanel).GetMethod("InitializeDesignMode", BindingFlags.Instance | BindingFlags.NonPublic);

			if(init_design != null)
			{
				init_design.Invoke(component, null);
			}

			base.Initialize(component);
		}

		protected override void OnPaintAdornments(PaintEventArgs pe)
		{
			PasswordPanel panel = this.Component as PasswordPanel;
			// Gives a borderless panel a visible outline on the design surface, drawn one pixel
			// inside the client area.
			if(panel != null && panel.Visible && panel.BorderStyle == BorderStyle.None)
			{
				using(Pen pen = new Pen(SystemColors.ControlText))
				{
					pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
					Rectangle r = this.Control.ClientRectangle;
					pe.Graphics.DrawRectangle(pen, r.X, r.Y, r.Width - 1, r.Height - 1);
				}
			}

			base.OnPaintAdornments(pe);
		}

		/// <summary>
		/// Returns the current directory, or null when it equals the application's startup folder
		/// ignoring case; relative names are then neither joined to it nor stripped of it.
		/// </summary>
		private string GetWorkingDir()
		{
			string workDir = Directory.GetCurrentDirectory().TrimEnd(Path.DirectorySeparatorChar);
			string gmiDir = System.Windows.Forms.Application.StartupPath.TrimEnd(Path.DirectorySeparatorChar);

			if(string.Equals(workDir, gmiDir, StringComparison.InvariantCultureIgnoreCase))
			{
				workDir = null;
			}

			return workDir;
		}

		private void EditCredentials(object sender, EventArgs e)
		{
			PasswordPanel panel = this.Component as PasswordPanel;
			if(panel == null)
				return;

			string credentialsFile;
			// Any failure resolving the name, or a missing file, opens the editor empty.
			try
			{
				credentialsFile = panel.CredentialsFileName;
				if(!string.IsNullOrEmpty(credentialsFile))
				{
					if(!Path.IsPathRooted(credentialsFile))
					{
						var workDir = GetWorkingDir();
						if(!string.IsNullOrEmpty(workDir))
						{
							credentialsFile = Path.Combine(workDir, credentialsFile);
						}
					}
					credentialsFile = Path.GetFullPath(credentialsFile);
					if(!File.Exists(credentialsFile))
					{
						credentialsFile = null;
					}
				}
				else
				{
					credentialsFile = null;
				}
			}
			catch
			{
				credentialsFile = null;
			}

			using(EditUsersForm form = new EditUsersForm())
			{
				form.ShowInTaskbar = false;
				form.MinimizeBox = false;
				form.StartPosition = FormStartPosition.CenterParent;

				if(!string.IsNullOrEmpty(credentialsFile))
				{
					form.Open(credentialsFile);
				}

				form.ShowDialog();

				if(!string.IsNullOrEmpty(form.LoadedFileName) && form.LoadedFileName != credentialsFile)
				{
					credentialsFile = form.LoadedFileName;

					var workDir = GetWorkingDir();
					if(!string.IsNullOrEmpty(workDir) && credentialsFile.StartsWith(workDir, StringComparison.InvariantCultureIgnoreCase))
					{
						credentialsFile = credentialsFile.Substring(workDir.Length).TrimStart(Path.DirectorySeparatorChar);
					}

					// Set through its PropertyDescriptor so the designer sees the change.
					TypeDescriptor.GetProperties(panel)["CredentialsFileName"].SetValue(panel, credentialsFile);
				}
			}
		}

		public PasswordPanelDesigner()
		{
			AutoResizeHandles = true;
		}

		public override DesignerVerbCollection Verbs
		{
			get
			{
				return new DesignerVerbCollection(new[] {
					new DesignerVerb(Translator.Tr("Edit Credentials..."), EditCredentials),
				});
			}
		}
	}
}
