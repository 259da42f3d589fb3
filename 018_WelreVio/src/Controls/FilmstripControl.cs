using System.Windows.Forms;

namespace WelreVio.Controls
{
    /// <summary>
    /// Content of the main window's "Images" dockable window. The main window only creates it and
    /// docks it to fill its window.
    /// </summary>
    public class FilmstripControl : UserControl
    {
    }
}
