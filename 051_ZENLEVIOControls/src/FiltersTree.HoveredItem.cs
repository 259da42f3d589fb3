/*
 * Holds the item whose tool tip is showing and the tip's client-space bounds.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ZENLEVIO.Controls
{
    partial class FiltersTree
    {
        #region Tool tips

        private FiltersTreeItem toolTipItem;
        private Rectangle toolTipBounds;

        #endregion
    }
}
