/*
 * Describes one project file by its caption, relative path and kind.
 */
using System;

namespace WelreVio.BackwardCompatibility
{
	struct ProjectFile
	{
		public string Caption;
		public string RelativePath;
		public FileType Type;
	}

	enum FileType
	{
		Code,
		HMI,
		View,
		Data,
		Config,
		Unknown
	};
}
