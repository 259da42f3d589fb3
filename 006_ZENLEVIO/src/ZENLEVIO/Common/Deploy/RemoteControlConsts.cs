namespace ZENLEVIO.Common.Deploy
{
    /// <summary>
    /// Discovery message header: the magic number, then the message type, each an int32.
    /// </summary>
    public static class RemoteControlConsts
    {
        public const int BroadcastMagicNumber = 0x41564558;
    }

    public enum MessageType
    {
        ClientBroadcastRequest = 1,
        ExecutorBroadcastResponse = 2
    }

    public delegate void ClientRespondReceivedHandler(ClientRespondEventArgs e);

    public delegate void ClientReceivedHandler(ClientReceivedEventArgs e);

    public delegate void ClientListChangedEventArgs(object sender, ClientEventArgs e);
}
