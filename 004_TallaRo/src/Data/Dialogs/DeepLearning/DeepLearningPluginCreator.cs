/*
 * Factory for the deep learning plugin's parts: it creates a DeepLearningForm as the view, a
 * ServerCommunication and a ServiceHelper, and it builds a DeepLearningController from a given
 * view and communication, then hands it the service helper.
 */
using TallaRo.Data.Dialogs.DeepLearning.Communication;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    internal class DeepLearningPluginCreator : IDeepLearningPluginCreator
    {
        public IDeepLearningPluginView CreateView()
        {
            return new DeepLearningForm();
        }

        public IServerCommunication CreateServerCommunication()
        {
            return new ServerCommunication();
        }

        public IServiceHelper CreateServiceHelper()
        {
            return new ServiceHelper();
        }

        public DeepLearningController CreateController(IDeepLearningPluginView view, IServerCommunication communication, IServiceHelper service)
        {
            var controller = new DeepLearningController(view, communication);
            controller.SetServiceHelper(service);
            return controller;
        }
    }
}
