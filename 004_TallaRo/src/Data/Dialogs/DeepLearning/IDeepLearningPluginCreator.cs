/*
 * Factory for the deep learning plugin parts; CreateController takes the view, communication and
 * service helper made by the other three methods.
 */
using TallaRo.Data.Dialogs.DeepLearning.Config;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    interface IDeepLearningPluginCreator
    {
        IDeepLearningPluginView CreateView();

        IServerCommunication CreateServerCommunication();

        IServiceHelper CreateServiceHelper();

        DeepLearningController CreateController(IDeepLearningPluginView view, IServerCommunication communication, IServiceHelper service);
    }
}
