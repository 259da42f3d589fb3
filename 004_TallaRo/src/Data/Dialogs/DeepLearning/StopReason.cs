/*
 * Why training stopped; None means no stop reason was given.
 */
namespace TallaRo.Data.Dialogs.DeepLearning
{
    public enum StopReason
    {
        None,
        UserCancelled,
        StopConditionsMet,
        CancelPostTrainingInference, 
        Abort
    }
}
