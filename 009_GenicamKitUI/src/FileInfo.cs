using System.IO;

namespace GenicamKit.UI
{
    /// <summary>
    /// Module for managing of any directories and files additionally created by the toolkit.
    /// </summary>
    static class FileInfo
    {
        const string GenicamDirectoryReadme = "This directory is intended for GenICam device description XML files.\r\n"
            + "\r\n"
            + "Please copy here description files provided by device manufacturer, without changing its name or content. You can also copy here updated by manufacturer files to force its loading over default ones, signaled by device.\r\n"
            + "\r\n"
            + "For example, a typical device description file can be named \"Acme_Titan_Version_1_0.xml\", when device name is \"Titan\" manufactured by \"Acme\".";

        /// <summary>
        /// Gets the directory where GenApi XMLs are placed by default.
        /// It also creates (the folder and) "readme.txt" having an explanation.
        /// </summary>
        public static string PrepareAndGetGenicamXmlPath()
        {
            // Any failure while asking for or creating the folder yields null, the same as when no
            // folder is configured.
            try
            {
                string path;
                using (GevService gev = GevService.CreateService())
                {
                    path = gev.GetGenApiXmlDir();
                }

                if (string.IsNullOrEmpty(path))
                    return null;

                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);

                // Create readme file
                string filePath = Path.Combine(path, "readme.txt");
                // An existing readme is left as is, so edits to it survive later calls.
                if (!File.Exists(filePath))
                    File.WriteAllText(filePath, GenicamDirectoryReadme);

                return path;
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Removes invalid file name characters from the given file name by replacing them with underscores.
        /// </summary>
        public static string EscapeFileName(string fileName)
        {
            char[] invalid = Path.GetInvalidFileNameChars();
            // Returns the same instance when nothing needs replacing, so the common case allocates
            // nothing.
            if (!(-1 != fileName.IndexOfAny(invalid)))
                return fileName;

            // Each invalid character maps to one underscore, so the length never changes; "a:b?c"
            // becomes "a_b_c".
            char[] n = fileName.ToCharArray();
            for (int r = 0; r < n.Length; r++)
                for (int s = 0; s < invalid.Length; s++)
                    if (n[r] == invalid[s])
                    {
                        n[r] = '_';
                        break;
                    }

            return new string(n);
        }
    }
}
