using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace WelreVio
{
    /// <summary>
    /// Stand-in for the support mail sender: packs the console text, the project, its extra files
    /// and the settings folder into one zip in the temporary folder, ready to be sent by hand.
    /// </summary>
    internal static class SupportMessaging
    {
        public static string SendMessage(string consoleText, string projectPath, IList<string> extraFiles, string settingsDirectory, IntPtr owner)
        {
            string zipPath = Path.Combine(Path.GetTempPath(), "SupportMessage_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".zip");
            using (ZipArchive zip = ZipFile.Open(zipPath, ZipArchiveMode.Create))
            {
                using (StreamWriter writer = new StreamWriter(zip.CreateEntry("console.txt").Open()))
                    writer.Write(consoleText ?? string.Empty);
                if (File.Exists(projectPath))
                    zip.CreateEntryFromFile(projectPath, "project/" + Path.GetFileName(projectPath));
                foreach (string file in extraFiles)
                    if (File.Exists(file))
                        zip.CreateEntryFromFile(file, "files/" + Path.GetFileName(file));
                if (Directory.Exists(settingsDirectory))
                    foreach (string file in Directory.GetFiles(settingsDirectory))
                        zip.CreateEntryFromFile(file, "settings/" + Path.GetFileName(file));
            }
            return zipPath;
        }
    }
}
