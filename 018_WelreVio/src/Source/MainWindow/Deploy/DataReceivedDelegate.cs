/*
 * Handler delegate for events reporting received TCP data.
 */
namespace WelreVio.Source.MainWindow.Deploy
{
    internal delegate void DataReceivedDelegate(object sendet, TcpDataReceivedEventArgs e);
}
