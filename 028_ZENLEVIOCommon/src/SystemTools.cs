using System;
using System.IO;

namespace ZENLEVIO.Common
{
	/// <summary>File system helpers shared by the studio, the project updater and the dialogs.</summary>
	public static class SystemTools
	{
		/// <summary>
		/// Path of <paramref name="path"/> relative to <paramref name="basePath"/>. A base ending with a
		/// directory separator is a directory; otherwise it is a file and its directory is the base.
		/// Paths on different roots are returned unchanged (absolute).
		/// </summary>
		public static string GetRelativePath(string basePath, string path)
		{
			var baseUri = new Uri(Path.GetFullPath(basePath));
			var pathUri = new Uri(Path.GetFullPath(path));
			if (baseUri.Scheme != pathUri.Scheme)
				return path;
			string relative = Uri.UnescapeDataString(baseUri.MakeRelativeUri(pathUri).ToString());
			return relative.Replace('/', Path.DirectorySeparatorChar);
		}
	}
}
