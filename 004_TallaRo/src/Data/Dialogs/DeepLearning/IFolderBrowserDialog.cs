/*
 * Modal folder picker with a title and the selected path.
 */
namespace TallaRo.Data.Dialogs.DeepLearning
{
    public interface IFolderBrowserDialog : IDialog
    {
        string Title { get; set; }
        string SelectedPath { get; set; }
    }
}
