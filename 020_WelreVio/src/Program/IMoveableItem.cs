namespace WelreVio.Program
{
    /// <summary>
    /// Interface indicating items that can be moved in lists etc - via Move function.
    /// </summary>
    public interface IMoveableItem
    {
        /// <summary>
        /// Moves item delta steps in list.
        /// </summary>
        bool Move(int delta);
    }
}
