using System.Linq;

namespace ZENLEVIO.Common
{
    /// <summary>
    /// Listener for theme changes notifications.
    /// </summary>
    /// <remarks>
    /// Each user control or form that should render with colors from current skin
    /// should implement this interface so it would be notified about theme changes.
    /// </remarks>
    public interface IThemeChangeListener
    {
        /// <summary>
        /// Method called when current skin is changed.
        /// </summary>
        void ThemeChanged();
    }
}
