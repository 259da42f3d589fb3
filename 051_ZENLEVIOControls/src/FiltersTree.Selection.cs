/*
 * Remembers the item pressed at mouse down, for click and drag detection.
 */
using System.Windows.Forms;

namespace ZENLEVIO.Controls
{
    partial class FiltersTree
    {
        private FiltersTreeItem mouseDownItem;
    }
}
