/*
 * Undo step that can also execute against a parent passed as object.
 */
namespace TallaRo.Data.Dialogs
{
    internal interface IExternalUndoStep : IUndoStep
    {
        void Execute(object parent);
    }
}
