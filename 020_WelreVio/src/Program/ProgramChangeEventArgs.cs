namespace WelreVio.Program
{
    /// <summary>
    /// Adds the list of macrofilters a program change touched.
    /// </summary>
    public class ProgramChangeEventArgs : ProgramModelEventArgs
    {
        /// <summary>
        /// Macrofilters affected by change.
        /// </summary>
        public Macrofilter[] AffectedMacrofilters { get; internal set; }
    }
}
