using System.IO;

namespace ZENLEVIO.Common
{
	/// <summary>File system helpers shared by the studio, the project updater and the dialogs.</summary>
	public static class SystemTools
	{
		/// <summary>
		/// Path of <paramref name="path"/> relative to <paramref name="basePath"/> (see PathUtility.ToRelative).
		/// A base ending with a directory separator is a directory; otherwise it is a file and its
		/// directory is the base. Paths on different roots are returned unchanged (absolute).
		/// </summary>
		public static string GetRelativePath(string basePath, string path)
		{
			string fullBase = Path.GetFullPath(basePath);
			return PathUtility.ToRelative(path, Path.GetDirectoryName(fullBase) ?? fullBase);
		}
	}
}
