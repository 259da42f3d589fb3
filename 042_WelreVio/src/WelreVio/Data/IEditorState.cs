namespace WelreVio.Data
{
    /// <summary>
    /// View state of a data dialog (zoom, centre, ...), kept per input between openings of the
    /// editor; each dialog defines its own state and reads it back by casting.
    /// </summary>
    public interface IEditorState
    {
    }
}
