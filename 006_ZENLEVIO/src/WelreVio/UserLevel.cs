namespace WelreVio
{
    /// <summary>
    /// Complexity level of the studio and of each filter. None means not chosen yet (first start);
    /// the levels compare in order of growing complexity.
    /// </summary>
    public enum UserLevel
    {
        None = 0,
        Basic = 1,
        Advanced = 2,
        Expert = 3
    }
}
