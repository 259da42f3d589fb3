namespace TallaRo.Data.Dialogs.DeepLearning.Controls
{
    /// <summary>
    /// One cell of a models-comparison row: the model whose value it shows.
    /// </summary>
    internal interface IRowElement
    {
        ModelDescription Model { get; }
    }
}
