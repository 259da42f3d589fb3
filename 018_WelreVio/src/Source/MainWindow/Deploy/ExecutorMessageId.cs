namespace WelreVio.Source.MainWindow.Deploy
{
    /// <summary>
    /// Ids of the file requests sent to a remote executor. The executor answers each with the next
    /// id (directory 32, files removed 34, file uploaded 36), as the login request 21 is answered
    /// with 22. Plain ints, because the message serializer writes ints and skips enums.
    /// </summary>
    internal static class ExecutorMessageId
    {
        public const int RequestFileList = 31;
        public const int DirectoryRemove = 33;
        public const int FileUpdate = 35;
    }
}
