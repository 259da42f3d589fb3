namespace TallaRo.Data.Dialogs
{
    /// <summary>
    /// Controller of an editor's model-view-controller triple, as the model keeps it.
    /// </summary>
    internal interface IController
    {
    }
}
