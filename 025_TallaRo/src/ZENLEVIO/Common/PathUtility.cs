using System;
using System.IO;

namespace ZENLEVIO.Common
{
    /// <summary>
    /// Converts paths between absolute and relative to a root directory.
    /// </summary>
    public static class PathUtility
    {
        /// <summary>
        /// <paramref name="path"/> taken relative to <paramref name="rootDirectory"/>, made full;
        /// a rooted path stays where it points.
        /// </summary>
        public static string ToAbsolute(string path, string rootDirectory)
        {
            return Path.GetFullPath(Path.Combine(rootDirectory, path));
        }

        /// <summary>
        /// The path from <paramref name="rootDirectory"/> to <paramref name="path"/>, with ".."
        /// for each level up; a path on another root comes back unchanged. For example C:\a\c\f.png
        /// from C:\a\b gives ..\c\f.png.
        /// </summary>
        public static string ToRelative(this string path, string rootDirectory)
        {
            string fullPath = Path.GetFullPath(Path.Combine(rootDirectory, path));
            string fullRoot = Path.GetFullPath(rootDirectory);
            if (!string.Equals(Path.GetPathRoot(fullPath), Path.GetPathRoot(fullRoot), StringComparison.OrdinalIgnoreCase))
            {
                return path;
            }

            char[] separators = { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
            string[] pathParts = fullPath.Split(separators, StringSplitOptions.RemoveEmptyEntries);
            string[] rootParts = fullRoot.Split(separators, StringSplitOptions.RemoveEmptyEntries);

            int common = 0;
            while (common < pathParts.Length && common < rootParts.Length && string.Equals(pathParts[common], rootParts[common], StringComparison.OrdinalIgnoreCase))
            {
                common++;
            }

            var parts = new System.Collections.Generic.List<string>();
            for (int i = common; i < rootParts.Length; i++)
            {
                parts.Add("..");
            }
            for (int i = common; i < pathParts.Length; i++)
            {
                parts.Add(pathParts[i]);
            }
            return string.Join(Path.DirectorySeparatorChar.ToString(), parts);
        }
    }
}
