using System;

namespace WelreVio.Controls.ProgramEditor.Layout
{
    /// <summary>
    /// Flags, so Horizontal | Vertical = 0x3 means the container is stretched in both directions.
    /// </summary>
    [Flags]
    internal enum ContentDistribution
    {
        None = 0x0,
        /// <summary>
        /// kontener rozciągnięty jest w poziomie
        /// </summary>
        Horizontal = 0x1,
        /// <summary>
        /// kontener rozciągnięty jest w pionie
        /// </summary>
        Vertical = 0x2,
    }
}
