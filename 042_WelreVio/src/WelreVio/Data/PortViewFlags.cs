using System;

namespace WelreVio.Data
{
    /// <summary>
    /// Values are bit flags and may be combined; None (zero) means neither hidden nor array
    /// navigation.
    /// </summary>
    [Flags]
    public enum PortViewFlags
    {
        /// <summary>
        /// No settings enabled.
        /// </summary>
        None = 0x0,

        /// <summary>
        /// Port is hidden.
        /// </summary>
        Hidden = 0x01,

        /// <summary>
        /// Element of array navigation is enabled.
        /// </summary>
        ArrayNavigation = 0x02,
    }
}
