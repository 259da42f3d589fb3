using ZENLEVIO.Common.Source;
using System.Collections.Generic;

namespace ZENLEVIO.Common.Source
{
    /// <summary>
    /// File-management operations whose results come back through events rather than return values,
    /// so remote and local providers share one interface.
    /// </summary>
    public abstract class DataProviderBase
    {
        public abstract void RequestFileList(string directory, string[] extensions, bool queue);
        public abstract void RemoveFileList(string baseDirectory, IEnumerable<string> fileList, bool queue);
        public abstract void UploadFile(string destinationDirectory, MyFileInfo fileInfo, byte[] fileData, bool queue);

        public event FileListReceivedDelegate FileListReceived;
        public event FilesRemovedDelegate FilesRemoved;
        public event FileUpdatedDelegate FileUpdated;

        /// <summary>
        /// Public so that derived providers can raise results once they become available.
        /// </summary>
        public void OnFileListReceived(DirectoryFileList directoryData)
        {
            FileListReceived?.Invoke(directoryData);
        }

        public void OnFilesRemoved(string errorMessage)
        {
            FilesRemoved?.Invoke(errorMessage);
        }

        public void OnFileUpdated(string errorMessage)
        {
            FileUpdated?.Invoke(errorMessage);
        }
    }
}
