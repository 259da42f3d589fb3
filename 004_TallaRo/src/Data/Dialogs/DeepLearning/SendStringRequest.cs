/*
 * Request that sends one fixed text message as UTF-8, followed by the blank-line terminator that
 * the string readers in this code wait for; it reports no error message.
 */
using System.Net.Sockets;
using System.Text;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    public class SendStringRequest : IRequest
    {
        private readonly string message;

        public SendStringRequest(string message)
        {
            this.message = message;
        }

        public string ErrorMessage => null;

        public void Process(Socket client)
        {
            byte[] sendBuffer = Encoding.UTF8.GetBytes(message + "\r\n\r\n");
            client.Send(sendBuffer);
        }
    }
}
