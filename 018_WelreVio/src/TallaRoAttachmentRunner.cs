/*
 * Opens an attachment. Server pages open through TallaRoHelp, and every other attachment is
 * started through the shell by its file name or URL. Any failure is shown in an error box. The
 * working directory captured at entry is restored on both paths.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using ZENLEVIO.Common;
using ZENLEVIO.Forms;
using WelreVio.Program;

namespace WelreVio
{
	static class TallaRoAttachmentRunner
	{
		public static void Run(Attachment attachment)
		{
			string currentDir = Directory.GetCurrentDirectory();
			try
			{
				if (attachment.IsServerPage)
				{
					TallaRoHelp.Show(attachment.ServerPath);
				}
				else
				{
					string fn = attachment.FileName;
					if (attachment.Type == AttachmentType.Url)
						fn = attachment.GetUrl();
					// A null path is turned into an exception so it ends up in the same error
					// dialog.
					if (fn == null) throw new Exception("Invalid attachment path.");
					Process p = Process.Start(fn);
					if (p != null) p.Dispose();
				}
			}
			catch (Exception e_)
			{
				ZENLEVIO.Forms.MessageBox.Show(Translator.Tr("Unable to open attachment"), e_.Message,
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			Directory.SetCurrentDirectory(currentDir);
		}
	}
}
