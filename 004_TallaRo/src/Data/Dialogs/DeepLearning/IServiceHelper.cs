/*
 * Reports a service's path and install state, and starts the service.
 */
namespace TallaRo.Data.Dialogs.DeepLearning
{
    public interface IServiceHelper
    {
        string ServicePath { get; }
        bool IsServiceInstalled { get; }
        void StartService();
    }
}
