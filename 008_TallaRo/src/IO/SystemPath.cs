using System;
using System.Collections.Generic;
using System.IO;

namespace TallaRo.IO
{
    /// <summary>
    /// A file-system path kept as written; both '\' and '/' separate its segments. The default
    /// value is the empty path.
    /// </summary>
    public struct SystemPath
    {
        private static readonly char[] Separators = { '\\', '/' };

        public static readonly SystemPath Empty = new SystemPath();

        private readonly string path;

        private SystemPath(string path)
        {
            this.path = path;
        }

        public bool IsEmpty => string.IsNullOrEmpty(path);

        public IEnumerable<string> Segments =>
            IsEmpty ? new string[0] : path.Split(Separators, StringSplitOptions.RemoveEmptyEntries);

        /// <summary>
        /// Throws ArgumentException for a blank text or one holding characters not allowed in a path.
        /// </summary>
        public static SystemPath Parse(string text)
        {
            if (!TryParse(text, out var result))
                throw new ArgumentException("Invalid path: \"" + text + "\".", nameof(text));
            return result;
        }

        public static bool TryParse(string text, out SystemPath result)
        {
            result = Empty;
            if (string.IsNullOrWhiteSpace(text) || text.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
                return false;
            result = new SystemPath(text);
            return true;
        }

        /// <summary>
        /// The path without its last segment; a root ("C:\", "/") stays itself, a single segment
        /// gives the empty path.
        /// </summary>
        public SystemPath GetParentPath()
        {
            if (IsEmpty)
                return Empty;
            string trimmed = path.TrimEnd(Separators);
            int index = trimmed.LastIndexOfAny(Separators);
            if (index < 0)
                return trimmed.EndsWith(":") ? new SystemPath(path) : Empty;
            string parent = trimmed.Substring(0, index);
            if (parent.Length == 0 || parent.EndsWith(":"))
                parent = trimmed.Substring(0, index + 1);
            return new SystemPath(parent);
        }

        public static implicit operator string(SystemPath systemPath) => systemPath.path ?? string.Empty;

        public override string ToString() => path ?? string.Empty;
    }
}
