using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using ZENLEVIO.Common;

namespace WelreVio
{
  public static class TallaRoHelp
  {
    private const string HelpServerExeName = "SysaLor.exe";

    /// <summary>
    /// Launches the help server next to the application and passes the URI as one quoted argument.
    /// Any failure is shown as an error box rather than thrown.
    /// </summary>
    public static void Show(string documentUri)
    {
      try
      {
        string exePath = Path.GetFullPath(Path.Combine(Application.StartupPath, HelpServerExeName));
        if (!File.Exists(exePath)) throw new FileNotFoundException(Translator.Tr("File \"{0}\" is missing.", HelpServerExeName), HelpServerExeName);

        using (Process.Start(new ProcessStartInfo
        {
          FileName = exePath,
          WorkingDirectory = Application.StartupPath,
          Arguments = string.Format("\"{0}\"", (documentUri ?? string.Empty).Replace("\"", "%22")), 
        })){}
      }
      catch (Exception ex)
      {
        ZENLEVIO.Forms.MessageBox.Show(Translator.Tr("Help unavailable"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    public static void Show()
    {
      Show(string.Empty);
    }
  }
}
