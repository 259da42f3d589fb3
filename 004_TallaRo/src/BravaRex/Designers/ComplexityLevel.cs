namespace BravaRex.Designers
{
    /// <summary>    
    ///     Describe which controls are visible or hidden in advanced mode
    /// </summary>
    public enum ComplexityLevel { Basic, Expert }
}
