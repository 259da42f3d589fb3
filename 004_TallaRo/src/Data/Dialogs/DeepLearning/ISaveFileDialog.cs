namespace TallaRo.Data.Dialogs.DeepLearning
{
    /// <summary>
    /// Save dialog: FileName proposes a name before showing and holds the chosen path after OK.
    /// </summary>
    public interface ISaveFileDialog : IFileDialog
    {
    }
}
