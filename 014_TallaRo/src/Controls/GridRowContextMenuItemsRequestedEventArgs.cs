/*
 * Event data for building a row's context menu: the row is fixed at construction, and handlers
 * fill Items with the entries to show.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TallaRo.Controls
{
    public class GridRowContextMenuItemsRequestedEventArgs : EventArgs
    {
        public GridRowContextMenuItemsRequestedEventArgs(IGridRow row)
        {
            Row = row;
        }

        public IGridRow Row { get; }

        public List<ToolStripItem> Items { get; set; }
    }
}
