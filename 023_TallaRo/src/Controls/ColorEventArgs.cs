using System;
using System.Drawing;

namespace TallaRo.Controls
{
    /// <summary>
    /// Represents event arguments carrying a selected color.
    /// </summary>
    public class ColorEventArgs : EventArgs
    {
        /// <summary>
        /// The selected color.
        /// </summary>
        public Color Color { get; private set; }

        /// <summary>
        /// Creates a new instance of a <see cref="ColorEventArgs"/>.
        /// </summary>
        /// <param name="color">The selected color.</param>
        public ColorEventArgs(Color color)
        {
            // Set only here; the property's setter is private.
            Color = color;
        }
    }
}
