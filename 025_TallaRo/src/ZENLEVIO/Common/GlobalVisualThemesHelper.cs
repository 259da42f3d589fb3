using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ZENLEVIO.Common
{
    /// <summary>
    /// Holds the current skin and tells the registered controls when it changes.
    /// </summary>
    public static class GlobalVisualThemesHelper
    {
        private static readonly List<IThemeChangeListener> listeners = new List<IThemeChangeListener>();
        private static VisualStylerSkin currentSkin;

        public static string CurrentThemeName { get; private set; }

        /// <summary>
        /// True while a skin of the studio is loaded (false with the system theme).
        /// </summary>
        public static bool IsDRAMEVANThemeEnabled => currentSkin != null;

        /// <summary>
        /// Loads the skin from <paramref name="skinStream"/>; a null stream, or one that does not
        /// parse, goes back to the system theme. Listeners are told in both cases.
        /// </summary>
        public static void ChangeTheme(string themeName, Stream skinStream)
        {
            currentSkin?.Dispose();
            currentSkin = skinStream != null ? VisualStylerSkin.FromStream(skinStream) : null;
            CurrentThemeName = currentSkin != null ? themeName : null;
            NotifyListeners();
        }

        /// <summary>
        /// The named part of the current skin, or null without a skin or such a part.
        /// </summary>
        public static ISkinPartRenderer GetThemePart(string name)
        {
            return currentSkin?.GetPart(name);
        }

        public static void RegisterThemeChangeListener(IThemeChangeListener listener)
        {
            if (!listeners.Contains(listener))
            {
                listeners.Add(listener);
            }
        }

        public static void UnregisterThemeChangeListener(IThemeChangeListener listener)
        {
            listeners.Remove(listener);
        }

        /// <summary>
        /// The system colours changed: listeners take their colours again.
        /// </summary>
        public static void UpdatePredefinedColors()
        {
            NotifyListeners();
        }

        private static void NotifyListeners()
        {
            // A copy, so a listener may unregister itself while being told.
            foreach (IThemeChangeListener listener in listeners.ToList())
            {
                listener.ThemeChanged();
            }
        }
    }
}
