/*
 * Applies foreground and background colors plus an icon set to a control.
 */
using System.Drawing;

namespace TallaRo.Data.Dialogs
{
    public interface IThemeSupported
    {
        void SetTheme(Color foreColor, Color backColor, IconThemeSet iconTypes);
    }
}
