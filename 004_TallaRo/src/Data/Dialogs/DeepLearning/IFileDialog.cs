/*
 * Adds the file filter and the chosen file name to the modal dialog contract.
 */
namespace TallaRo.Data.Dialogs.DeepLearning
{
    public interface IFileDialog : IDialog
    {
        string Filter { get; set; }
        string FileName { get; set; }
    }
}
