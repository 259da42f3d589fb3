using System.Drawing;

namespace ZENLEVIO.Common
{
    /// <summary>
    /// Interface for objects that render skin part.
    /// </summary>
    public interface ISkinPartRenderer
    {
        /// <summary>
        /// Implementations paint only the background inside rect for one of the four SkinPartState
        /// values; the caller owns g and disposes it.
        /// </summary>
        void DrawBackground(Graphics g, Rectangle rect, SkinPartState state);
    }

    /// <summary>
    /// State of skin element.
    /// </summary>
    public enum SkinPartState
    {
        /// <summary>
        /// Normal state.
        /// </summary>
        Normal,
        /// <summary>
        /// Hot state.
        /// </summary>
        Hot,
        /// <summary>
        /// Clicked state.
        /// </summary>
        Clicked,
        /// <summary>
        /// Disabled state.
        /// </summary>
        Disabled
    }
}
