/*
 * A request processed over a connected socket, which exposes any error message.
 */
using System.Net.Sockets;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    public interface IRequest
    {
        string ErrorMessage { get; }
        void Process(Socket client);
    }
}
