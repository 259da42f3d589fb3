/*
 * How a training score is expressed; None means no score is used.
 */
namespace TallaRo.Data.Dialogs.DeepLearning
{
    public enum ScoreType
    {
        Error,
        LogError,
        Accuracy,
        None
    }
}
