/*
 * Opens Windows Explorer at a path: a folder is opened directly, and an existing file is shown
 * selected in its folder.
 */
#region Using directives

using System.Diagnostics;
using System.IO;

#endregion

namespace TallaRo
{
    public static class ExplorerHelper
    {
        public static void NavigateTo(string fullPath)
        {
            string arguments;
            if (Directory.Exists(fullPath))
            {
                arguments = "\"" + fullPath + "\"";
            }
            else
            {
                if (File.Exists(fullPath))
                {
                    arguments = "/select,\"" + fullPath + "\"";
                }
                else
                {
                    // For a path that does not exist, Explorer opens the parent of its directory;
                    // for example, C:\a\b\c.txt opens C:\a.
                    arguments = string.Format("\"{0}\"", Directory.GetParent(Path.GetDirectoryName(fullPath)));
                }
            }

            Process.Start(new ProcessStartInfo("Explorer.exe", arguments));
        }
    }
}
