using ZENLEVIO.Common.Source;
using System.Collections.Generic;
using System.Linq;

namespace WelreVio.Source.MainWindow.Deploy
{
    /// <summary>
    /// Keeps at most one request outstanding at a time; responses are matched by message id and
    /// only then is the next queued request sent.
    /// </summary>
    public class RemoteFilesDataProvider : DataProviderBase
    {
        readonly private ExecutorControl _executorControl;
        private readonly List<System.Tuple<int, byte[]>> _commandsQueue = new List<System.Tuple<int, byte[]>>();

        /// <summary>
        /// Id of the request awaiting a reply; 0 means idle, which is why generated ids start at 1.
        /// </summary>
        private int _currentMsgId;

        public RemoteFilesDataProvider(ExecutorControl executorControl)
        {
            _executorControl = executorControl;
        }

        public void DirectoryDataReceived(Deserializer reader)
        {
            int msgId = reader.ReadInt32();
            // A reply whose id is not the outstanding one is dropped without touching state or the
            // queue.
            if (msgId != _currentMsgId)
                return;
            // Cleared before the callback so a request issued from the handler is sent at once
            // instead of being dropped or queued.
            _currentMsgId = 0;

            DirectoryFileList fileList = reader.ReaDirectoryFileList();
            OnFileListReceived(fileList);

            ProcessNextMessage();
        }

        public void FilesRemoveRespond(Deserializer reader)
        {
            int msgId = reader.ReadInt32();
            if (msgId != _currentMsgId)
                return;
            _currentMsgId = 0;

            string baseDirectory = reader.ReadString();
            OnFilesRemoved(baseDirectory);
            ProcessNextMessage();
        }

        public void FileUpdatedRespond(Deserializer reader)
        {
            int msgId = reader.ReadInt32();
            if (msgId != _currentMsgId)
                return;
            _currentMsgId = 0;

            string destinationFile = reader.ReadString();
            OnFileUpdated(destinationFile);
            ProcessNextMessage();
        }

        public override void RequestFileList(string directory, string[] extensions, bool queue)
        {
            // Random id in 1..int.MaxValue-1, never 0, so it cannot read as idle.
            int msgId = new System.Random().Next(1, int.MaxValue);
            byte[] data = Serializer.Serialize(new List<object> { ExecutorMessageId.RequestFileList, msgId, directory, extensions });
            ProcessCommand(msgId, data, queue);
        }

        public override void RemoveFileList(string baseDirectory, IEnumerable<string> fileList, bool queue)
        {
            int msgId = new System.Random().Next(1, int.MaxValue);
            byte[] data = Serializer.Serialize(new List<object> { ExecutorMessageId.DirectoryRemove, msgId, baseDirectory, fileList.ToArray() });
            ProcessCommand(msgId, data, queue);
        }

        public override void UploadFile(string destinationDirectory, MyFileInfo fileInfo, byte[] fileData, bool queue)
        {
            int msgId = new System.Random().Next(1, int.MaxValue);
            byte[] data = Serializer.Serialize(new List<object> { ExecutorMessageId.FileUpdate, msgId, destinationDirectory, fileInfo, fileData });
            ProcessCommand(msgId, data, queue);
        }

        private void ProcessNextMessage()
        {
            if (_commandsQueue.Count == 0)
                return;

            int msgId = _commandsQueue[0].Item1;
            byte[] data = _commandsQueue[0].Item2;

            _commandsQueue.RemoveAt(0);
            // Sent with allowQueue false; the slot is free here, so it goes straight out.
            ProcessCommand(msgId, data, false);
        }

        /// <summary>
        /// When busy and allowQueue is false the command is silently discarded.
        /// </summary>
        private void ProcessCommand(int msgId, byte[] data, bool allowQueue)
        {
            if (_currentMsgId == 0)
            {
                _currentMsgId = msgId;
                _executorControl.SendData(data);
            }
            else if (allowQueue)
            {
                _commandsQueue.Add(new System.Tuple<int, byte[]>(msgId, data));
            }
        }
    }
}
