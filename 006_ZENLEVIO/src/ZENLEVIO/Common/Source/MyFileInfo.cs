using System;
using System.Collections.Generic;

namespace ZENLEVIO.Common.Source
{
    public enum FileType
    {
        File = 0,
        Directory = 1,
        Parent = 2,
        Disk = 3
    }

    /// <summary>
    /// One entry of a directory listing; Size is in kilobytes.
    /// </summary>
    public class MyFileInfo
    {
        public string FileName { get; set; }
        public FileType FileType { get; set; }
        public long Size { get; set; }
        public DateTime LastAccessTime { get; set; }
    }

    /// <summary>
    /// Listing of one directory, or its error message.
    /// </summary>
    public class DirectoryFileList
    {
        public string Directory { get; set; }
        public string ErrorMessage { get; set; }
        public List<MyFileInfo> Files { get; set; }
    }

    public delegate void FileListReceivedDelegate(DirectoryFileList directoryData);

    public delegate void FilesRemovedDelegate(string errorMessage);

    public delegate void FileUpdatedDelegate(string errorMessage);
}
