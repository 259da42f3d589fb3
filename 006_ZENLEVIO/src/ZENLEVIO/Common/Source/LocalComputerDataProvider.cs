using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ZENLEVIO.Common.Source
{
    /// <summary>
    /// Runs every operation synchronously on the local file system. The queue flag is ignored.
    /// </summary>
    public class LocalComputerDataProvider : DataProviderBase
    {
        #region DataProviderBase

        public override void RequestFileList(string directory, string[] extensions, bool queue)
        {
            directory = DirNameToValidPath(directory, null);
            var data = ListItems(directory, extensions);
            OnFileListReceived(data);
        }

        /// <summary>
        /// Any error string returned by RemoveFiles is dropped here, and FilesRemoved is not
        /// raised.
        /// </summary>
        public override void RemoveFileList(string baseDirectory, IEnumerable<string> files, bool queue)
        {
            RemoveFiles(baseDirectory, files);
        }

        /// <summary>
        /// The error from UploadSingleFile is likewise dropped, and FileUpdated is not raised.
        /// </summary>
        public override void UploadFile(string destinationDirectory, MyFileInfo fileInfo, byte[] fileData, bool queue)
        {
            UploadSingleFile(destinationDirectory, fileInfo, new ArraySegment<byte>(fileData));
        }

        #endregion

        #region Custom functions
        /// <summary>
        /// Returns an empty string on success or the first exception message. Files after the
        /// failing one are not processed.
        /// </summary>
        public static string RemoveFiles(string baseDirectory, IEnumerable<string> files)
        {
            var error = string.Empty;
            try
            {
                foreach (var file in files)
                {
                    // Throws for names that resolve outside baseDirectory, which ends the whole
                    // loop with that message.
                    var entityToRemove = CombineInsideDirectory(baseDirectory, file);
                    if (File.Exists(entityToRemove))
                    {
                        var dir = Path.GetDirectoryName(entityToRemove);
                        if (!string.IsNullOrEmpty(dir))
                        {
                            File.Delete(entityToRemove);
                        }
                    }
                    else if (Directory.Exists(entityToRemove))
                    {
                        // Deletes recursively, including everything beneath the directory.
                        Directory.Delete(entityToRemove, true);
                    }
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }

            return error;
        }

        /// <summary>
        /// Maps placeholder names to real paths. An empty result means the drive list. Any other
        /// name is returned unchanged.
        /// </summary>
        public static string DirNameToValidPath(string directory, String avExecutorWorkingDirectory)
        {
            var output = directory;
            try
            {
                if (string.IsNullOrEmpty(directory) || directory == "{Computer}")
                {
                    output = string.Empty;
                }
                // This is not an else-if, but "{Computer}" never equals the later keys, so only
                // one branch changes output.
                if (directory == "{Desktop}")
                {
                    output = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                }
                else if (directory == "{Executor}")
                {
                    if (string.IsNullOrEmpty(avExecutorWorkingDirectory))
                    {
                        output = string.Empty;
                    }
                    else
                    {
                        output = avExecutorWorkingDirectory;
                        if (!Directory.Exists(avExecutorWorkingDirectory))
                        {
                            // The executor folder is created on demand, so listing it never fails
                            // just because it is missing.
                            Directory.CreateDirectory(avExecutorWorkingDirectory);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Catch invalid logical disks.
            }

            return output;
        }


        /// <summary>
        /// Writes a file, overwriting any existing one, or creates a directory when the type is not
        /// File. Returns an error message or an empty string.
        /// </summary>
        public static string UploadSingleFile(string destinationDirectory,
                                               MyFileInfo fileInfo,
                                               ArraySegment<byte> fileData)
        {
            var error = string.Empty;
            try
            {
                var filePath = CombineInsideDirectory(destinationDirectory, fileInfo.FileName);
                if (fileInfo.FileType == FileType.File)
                {
                    using (var fs = new FileStream(filePath, FileMode.Create))
                    {
                        fs.Write(fileData.Array, fileData.Offset, fileData.Count);
                    }
                }
                else
                {
                    Directory.CreateDirectory(filePath);
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }

            return error;
        }

        /// <summary>
        /// An empty directory name or "{Computer}" lists the drives. Otherwise the list starts with
        /// a ".." parent entry, then subdirectories, then files matching the extension filters.
        /// </summary>
        public static DirectoryFileList ListItems(string directory, string[] extensions)
        {
            var output = new DirectoryFileList
            {
                Directory = directory,
                ErrorMessage = string.Empty,
                Files = new List<MyFileInfo>()
            };

            if (string.IsNullOrEmpty(directory) || directory == "{Computer}")
                directory = string.Empty;

            if (directory == "{Desktop}")
                directory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);

            if (string.IsNullOrEmpty(directory))
            {
                output.Files = GetRootDirectory();
                return output;
            }

            output.Files = new List<MyFileInfo>
            {
                new MyFileInfo {FileName = "..", FileType = FileType.Parent}
            };

            try
            {
                var dirInfo = new DirectoryInfo(directory);
                var directoryList = dirInfo.GetDirectories();
                output.Files.AddRange(directoryList.Select(dir => new MyFileInfo
                {
                    FileType = FileType.Directory,
                    FileName = dir.Name,
                    LastAccessTime = dir.LastAccessTime
                }).ToList());
                var listOfAllFiles = new List<FileInfo>();
                // Files matching several filters appear once per matching filter.
                foreach (var filter in extensions)
                {
                    listOfAllFiles.AddRange(dirInfo.GetFiles(filter));
                }
                output.Files.AddRange(listOfAllFiles.Select(f => new MyFileInfo
                {
                    FileType = FileType.File,
                    FileName = f.Name,
                    LastAccessTime = f.LastAccessTime,
                    Size = (int)Math.Ceiling(f.Length / 1024.0)
                }));
                return output;
            }
            catch (Exception ex)
            {
                output.ErrorMessage = ex.Message;
            }
            return output;
        }

        /// <summary>
        /// Resolves name against the base and rejects results outside it, so ".." or rooted names
        /// cannot escape. The comparison ignores case to match Windows paths.
        /// </summary>
        private static string CombineInsideDirectory(string baseDirectory, string name)
        {
            var basePath = Path.GetFullPath(string.IsNullOrEmpty(baseDirectory) ? "." : baseDirectory);
            var fullPath = Path.GetFullPath(Path.Combine(basePath, name));
            // The trailing separator stops "C:\data" from also matching "C:\database".
            var prefix = basePath.EndsWith(Path.DirectorySeparatorChar.ToString())
                ? basePath
                : basePath + Path.DirectorySeparatorChar;
            if (!fullPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            {
                throw new UnauthorizedAccessException("Path is outside of the target directory: " + name);
            }
            return fullPath;
        }

        private static List<MyFileInfo> GetRootDirectory()
        {
            var result = new List<MyFileInfo>();

            foreach (var drive in DriveInfo.GetDrives())
            {
                var item = drive.RootDirectory;
                var toAdd = new MyFileInfo { FileName = item.Name, FileType = FileType.Disk };
                // if the drive is ready calc LastAccessTime 
                if (drive.IsReady) toAdd.LastAccessTime = drive.RootDirectory.LastAccessTime;
                result.Add(toAdd);
            }
            return result;
        }

        #endregion
    }
}
