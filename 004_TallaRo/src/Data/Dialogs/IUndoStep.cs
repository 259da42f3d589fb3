namespace TallaRo.Data.Dialogs
{
    /// <summary>
    /// Marker of one state kept on an editor's undo stack; the editor that pushed it knows how to
    /// restore it.
    /// </summary>
    internal interface IUndoStep
    {
    }
}
