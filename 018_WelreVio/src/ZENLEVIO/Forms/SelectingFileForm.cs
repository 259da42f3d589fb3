using System;
using System.IO;
using System.Windows.Forms;
using WelreVio;
using ZENLEVIO.Common;

namespace ZENLEVIO.Forms
{
    /// <summary>
    /// Form choosing a file for the program. Its path helpers are shared by the dialogs that hold
    /// a path with "make relative" / "make absolute" buttons; relative paths are relative to the
    /// program's directory, so they need a saved program.
    /// </summary>
    public class SelectingFileForm : Form
    {
        public enum OpenFileStrategy
        {
            Edit,
            SelectExisting,
            SelectOrCreateNew
        }

        public static ICurrentProgramFilePathProvider CurrentProgramPathProvider { get; set; }

        public static string ButtonsDisabledTip
        {
            get { return Translator.Tr("Save the program to make paths relative to its directory."); }
        }

        /// <summary>
        /// Only the button that changes the path is enabled: "relative" for a rooted path,
        /// "absolute" for a relative one; neither without a path or a program directory.
        /// </summary>
        public static void UpdateButtonsState(string path, Button makeRelative, Button makeAbsolute, string projectDirectory)
        {
            bool active = !string.IsNullOrEmpty(path) && !string.IsNullOrEmpty(projectDirectory);
            bool rooted = active && Path.IsPathRooted(path);
            makeRelative.Enabled = rooted;
            makeAbsolute.Enabled = active && !rooted;
        }

        public static string CreateAbsolutePath(string path, string projectDirectory)
        {
            if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(projectDirectory) || Path.IsPathRooted(path))
                return path;
            return Path.GetFullPath(Path.Combine(projectDirectory, path));
        }

        public static string CreateRelativePath(string path, bool programSaved, string projectDirectory)
        {
            if (!programSaved || string.IsNullOrEmpty(path) || !Path.IsPathRooted(path))
                return path;
            var baseUri = new Uri(projectDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar);
            var pathUri = new Uri(path);
            if (baseUri.Scheme != pathUri.Scheme)
                return path;
            return Uri.UnescapeDataString(baseUri.MakeRelativeUri(pathUri).ToString()).Replace('/', Path.DirectorySeparatorChar);
        }
    }
}
