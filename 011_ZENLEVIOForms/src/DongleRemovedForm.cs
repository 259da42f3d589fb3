using System.Windows.Forms;

namespace ZENLEVIO.Forms
{
    /// <summary>
    /// Stand-in for the licensing window shown when the licence dongle is removed. The main window
    /// keeps one in a field and only asks whether it is still open; nothing here opens it.
    /// </summary>
    public class DongleRemovedForm : Form
    {
    }
}
