/*
 * List view that paints through an off-screen buffer to reduce flicker.
 */
using System.Windows.Forms;

namespace ZENLEVIO.Controls
{
    public class DoubleBufferedListView : ListView
    {
        public DoubleBufferedListView() : base()
        {
            DoubleBuffered = true;
        }
    }
}
