using Garmetra;

namespace WelreVio.Program
{
    using Data = Garmetra.Data;
    /// <summary>
    /// Internal interface strongly tied with port common mechanisms.
    /// </summary>
    public interface IForkablePort : ISiblingFinder<IForkablePort>
    {
        /// <summary>
        /// Gets name of this port.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets type of this port.
        /// </summary>
        PinDataType DataType { get; }

        /// <summary>
        /// Gets parent macrofilter of this port.
        /// </summary>
        Macrofilter ParentMacro { get; }

        /// <summary>
        /// Gets default data value for this port.
        /// </summary>
        Data DefaultData { get; }

        /// <summary>
        /// Notifies that fork data type changed.
        /// </summary>
        void NotifyForkChange();
    }
}
