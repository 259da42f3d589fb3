/*
 * Lets an editor select a class by its index.
 */
namespace TallaRo.Data.Dialogs.DeepLearning
{
    interface IEditorWithClassSelection
    {
        void TrySelectClass(int index);
    }
}
