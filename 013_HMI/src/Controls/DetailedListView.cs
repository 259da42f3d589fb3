/*
 * Hosts a virtual-mode, details-view ListView inside a container control and shows up to
 * MaxColumnCount parallel string collections as columns of one table, one row per index. Rows are
 * built lazily in the RetrieveVirtualItem handler and kept in a per-row cache. The item-change
 * hooks and RefreshColumns adjust the virtual row count to the longest shown column and null out
 * cached rows from the first affected index. Selection is a single nullable index, kept in
 * selectionValue and synced with the inner view under a suppression flag so that SelectionChanged
 * fires once per real change. A context menu copies the whole table to the clipboard as plain
 * text, semicolon CSV, XML Spreadsheet and HTML.
 */
using ZENLEVIO.Common;

namespace HMI.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.Drawing;
    using System.Text;
    using System.Xml;
    using System.Security;
    using System.Xml.Schema;
    using System.IO;

    /// <summary>
    /// Composite control whose own mouse, key, color and background members are routed to or from
    /// the inner ListView, so callers see it as one list.
    /// </summary>
    [ToolboxBitmap(typeof(ListBox))]
    [HMITranslatedDescription("Displays multicolumn list of string items.")]
    [Designer("HMI.Design.Designers.DetailedListViewDesigner, HMI.Design, Culture=neutral, PublicKeyToken=19e70c3b485211e1")]
    public class DetailedListView : ContainerControl, ISupportInitialize
    {
        /// <summary>
        /// Fixed upper bound on shown columns; it sizes columnItems and matches the sixteen
        /// ColumnNItems properties, and RefreshColumns ignores any further entries in the columns
        /// collection.
        /// </summary>
        internal const int MaxColumnCount = 16;

        /// <summary>
        /// Subclass exists only because DoubleBuffered and SetStyle are protected members of
        /// Control, so they can be set only from a derived class.
        /// </summary>
        private class MyListView : System.Windows.Forms.ListView
        {
            public MyListView()
            {
                DoubleBuffered = true;
                // OptimizedDoubleBuffer paints through an off-screen buffer, which reduces flicker
                // when the virtual list repaints often.
                SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            }
        }

        private System.Windows.Forms.ListView listView;

        /// <summary>
        /// Header definitions (name, width, alignment); only the first columnsCount entries are
        /// pushed to the view.
        /// </summary>
        private DetailedListViewColumnsCollection columns;
        /// <summary>
        /// One string collection per possible column, all created in the constructor so
        /// ColumnNItems never returns null; index i feeds view column i.
        /// </summary>
        private DetailedListViewItemsCollection[] columnItems;
        /// <summary>
        /// Number of columns currently shown, set in RefreshColumns as the smaller of columns.Count
        /// and MaxColumnCount; it bounds every row build and copy loop.
        /// </summary>
        int columnsCount;

        /// <summary>
        /// Built ListViewItem per row index, null where not built yet; its length is kept equal to
        /// the virtual list size by UpdateItemsCount.
        /// </summary>
        List<ListViewItem> cache;
        /// <summary>
        /// One past the highest cache index filled since the last invalidation, so InvalidateCache
        /// only has to clear entries below it.
        /// </summary>
        int cacheInvalidationPoint;
        /// <summary>
        /// True after listView.Invalidate was called and before the next item retrieval, so bursts
        /// of changes ask for only one repaint.
        /// </summary>
        bool invalidationPending;

        /// <summary>
        /// Selected row index, or -1 for none; during initialization it may hold an index beyond
        /// the current rows.
        /// </summary>
        int selectionValue;
        /// <summary>
        /// Set between BeginInit and EndInit, when Selection is stored without checking it against
        /// the row count.
        /// </summary>
        bool initializing;
        /// <summary>
        /// Set while this code changes listView.SelectedIndices itself, so the view's
        /// SelectedIndexChanged handler does not feed the change back.
        /// </summary>
        bool supressSelectionChange;

        public DetailedListView()
        {
            columns = new DetailedListViewColumnsCollection(this);
            columnsCount = 0;
            columnItems = new DetailedListViewItemsCollection[MaxColumnCount];
            for (int i = 0; i < MaxColumnCount; i++)
            {
                columnItems[i] = new DetailedListViewItemsCollection(this);
            }

            cache = new List<ListViewItem>();

            // Layout is suspended while the inner view is configured and added, then resumed once.
            SuspendLayout();

            listView = new MyListView();
            listView.View = View.Details;
            listView.FullRowSelect = true;
            listView.MultiSelect = false;
            listView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            listView.HideSelection = false;
            listView.VirtualListSize = 0;
            // In virtual mode the view asks for rows through RetrieveVirtualItem; VirtualListSize
            // 0 keeps it empty until items arrive.
            listView.VirtualMode = true;

            listView.RetrieveVirtualItem += new RetrieveVirtualItemEventHandler(listView_RetrieveVirtualItem);
            listView.SelectedIndexChanged += new EventHandler(listView_SelectedIndexChanged);

            // These handlers re-raise the inner view's input events on this control, since the
            // docked child otherwise receives them all.
            listView.MouseClick += new MouseEventHandler(listView_MouseClick);
            listView.MouseDoubleClick += new MouseEventHandler(listView_MouseDoubleClick);
            listView.MouseDown += new MouseEventHandler(listView_MouseDown);
            listView.MouseUp += new MouseEventHandler(listView_MouseUp);
            listView.MouseMove += new MouseEventHandler(listView_MouseMove);
            listView.MouseEnter += new EventHandler(listView_MouseEnter);
            listView.MouseLeave += new EventHandler(listView_MouseLeave);
            listView.KeyDown += new KeyEventHandler(listView_KeyDown);
            listView.KeyUp += new KeyEventHandler(listView_KeyUp);
            listView.KeyPress += new KeyPressEventHandler(listView_KeyPress);

            listView.Dock = DockStyle.Fill;

            // Right-click menu with one entry that calls CopyData.
            var contextMenu = new ContextMenu();
            contextMenu.MenuItems.Add(new MenuItem(Translator.Tr("Copy to Clipboard"), this.contextMenu_Copy_Click));
            listView.ContextMenu = contextMenu;

            Controls.Add(listView);

            ResumeLayout(false);
            PerformLayout();

            cacheInvalidationPoint = 0;
            invalidationPending = false;

            // Start with no selection and outside initialization.
            selectionValue = -1;
            initializing = false;
            supressSelectionChange = false;
        }

        private void contextMenu_Copy_Click(object sender, EventArgs e)
        {
            CopyData();
        }

        /// <summary>
        /// Copies every shown column to the clipboard in several formats at once, so the paste
        /// target picks the one it supports.
        /// </summary>
        private void CopyData()
        {
            // With no shown columns there is nothing to copy and the clipboard is left as it was.
            if (this.columnsCount < 1)
            {
                return;
            }

            // Row count is the longest shown column; shorter columns are padded below with empty
            // cells.
            int maxCells = 0;
            for (int i = 0; i < this.columnsCount; i++)
            {
                if (this.columnItems[i].Count > maxCells)
                {
                    maxCells = this.columnItems[i].Count;
                }
            }
            int[] columnWidths = new int[this.columnsCount];
            string[] columnNames = new string[this.columnsCount];
            // Column-major grid of cleaned cell texts, items[column, row], sized columnsCount by
            // maxCells.
            string[,] items = new string[this.columnsCount, maxCells];

            for (int c = 0; c < this.columnsCount; c++)
            {
                // CellTextEscape strips CR and LF, so each header and cell stays on one line in
                // every format.
                columnNames[c] = FormattingHelper.CellTextEscape(this.columns[c].Name);
                int cellWidth = columnNames[c].Length;
                for (int i = 0; i < this.columnItems[c].Count; i++)
                {
                    items[c, i] = FormattingHelper.CellTextEscape(this.columnItems[c][i]);
                    if (items[c, i].Length > cellWidth)
                    {
                        cellWidth = items[c, i].Length;
                    }
                }
                // Fill cells past the end of a shorter column with empty strings so later loops
                // never see null.
                for (int i = this.columnItems[c].Count; i < maxCells; i++)
                {
                    items[c, i] = "";
                }
                // Width is the longest text plus three; for example, header "Name" with cells "ab"
                // and "abcdef" gives 6 + 3 = 9.
                columnWidths[c] = cellWidth + 3;
            }

            var data = new DataObject();

            var plainTextBuilder = new StringBuilder();

            // Plain-text header row: each name is padded with spaces to its column width.
            for (int i = 0; i < this.columnsCount; i++)
            {
                plainTextBuilder.AppendWithPadding(columnNames[i], columnWidths[i]);
            }
            plainTextBuilder.AppendLine();
            // Underline row: width minus two dashes, then two spaces, so it spans the same width;
            // for width 9 that is seven dashes and two spaces.
            for (int i = 0; i < this.columnsCount; i++)
            {
                plainTextBuilder.Append(new String('-', columnWidths[i] - 2)).Append("  ");
            }
            plainTextBuilder.AppendLine();
            // Data rows are padded like the header, except the last column, which is written
            // unpadded so lines carry no trailing spaces.
            for (int j = 0; j < maxCells; j++)
            {
                for (int i = 0; i < this.columnsCount; i++)
                {
                    if (i != this.columnsCount - 1)
                    {
                        plainTextBuilder.AppendWithPadding(items[i, j], columnWidths[i]);
                    }
                    else
                    {
                        plainTextBuilder.Append(items[i, j]);
                    }
                }
                plainTextBuilder.AppendLine();
            }

            // The aligned text goes in as the clipboard's plain-text format.
            data.SetText(plainTextBuilder.ToString());

            // CSV is written with semicolon separators into a memory stream and stored under the
            // "Csv" format name.
            var csv = new MemoryStream();
            var csvWriter = new StreamWriter(csv, Encoding.ASCII);

            for (int c = 0; c < this.columnsCount; c++)
            {
                if (c > 0)
                {
                    csvWriter.Write(';');
                }
                // CsvEscape quotes a field only if it contains a semicolon or a double quote.
                csvWriter.Write(FormattingHelper.CsvEscape(columnNames[c]));
            }
            csvWriter.WriteLine();

            for (int i = 0; i < maxCells; i++)
            {
                for (int c = 0; c < this.columnsCount; c++)
                {
                    if (c > 0)
                    {
                        csvWriter.Write(';');
                    }
                    csvWriter.Write(FormattingHelper.CsvEscape(items[c, i]));
                }
                csvWriter.WriteLine();
            }

            // Flush pushes buffered text into csv before the stream is handed to the data object.
            csvWriter.Flush();

            data.SetData("Csv", csv);

            // CloseOutput false lets xmlSS.Close finish the document while xmlStream stays open
            // for the clipboard.
            var xmlSettings = new XmlWriterSettings();
            xmlSettings.Encoding = Encoding.UTF8;
            xmlSettings.Indent = true;
            xmlSettings.CloseOutput = false;
            xmlSettings.NamespaceHandling = NamespaceHandling.Default;
            var xmlStream = new MemoryStream();
            // Builds an XML Spreadsheet workbook: Workbook, Worksheet, Table, then one Row of Cell
            // and Data elements per table row, with the header row first.
            var xmlSS = XmlWriter.Create(xmlStream, xmlSettings);
            xmlSS.WriteStartDocument();
            xmlSS.WriteStartElement("Workbook");
            // The writer takes the first call as the default namespace declaration (xmlns), and the
            // second binds the ss prefix; both name the spreadsheet namespace.
            xmlSS.WriteAttributeString("ss", "xmlns", null, "urn:schemas-microsoft-com:office:spreadsheet");
            xmlSS.WriteAttributeString("xmlns", "ss", null, "urn:schemas-microsoft-com:office:spreadsheet");
            xmlSS.WriteStartElement("Worksheet");
            xmlSS.WriteAttributeString("ss", "Name", null, "DRAMEVANDetailedListViewData");
            xmlSS.WriteStartElement("Table");
            xmlSS.WriteStartElement("Row");
            for (int c = 0; c < this.columnsCount; c++)
            {
                xmlSS.WriteStartElement("Cell");
                xmlSS.WriteStartElement("Data");
                // Header cells are always typed as strings.
                xmlSS.WriteAttributeString("ss", "Type", null, "String");
                xmlSS.WriteString(columnNames[c]);
                xmlSS.WriteEndElement();
                xmlSS.WriteEndElement();
            }
            xmlSS.WriteEndElement();
            for (int i = 0; i < maxCells; i++)
            {
                xmlSS.WriteStartElement("Row");
                for (int c = 0; c < this.columnsCount; c++)
                {
                    string value = items[c, i];
                    decimal number;
                    string type;
                    // A cell is typed Number when decimal.TryParse accepts it, so "12.5" may
                    // become numeric while padded empty cells and plain text stay String.
                    if (decimal.TryParse(value, out number)) type = "Number"; else type = "String";
                    xmlSS.WriteStartElement("Cell");
                    xmlSS.WriteStartElement("Data");
                    xmlSS.WriteAttributeString("ss", "Type", null, type);
                    xmlSS.WriteString(value);
                    xmlSS.WriteEndElement();
                    xmlSS.WriteEndElement();
                }
                xmlSS.WriteEndElement();
            }
            xmlSS.WriteEndElement();
            xmlSS.WriteEndElement();
            xmlSS.WriteEndElement();
            xmlSS.WriteEndDocument();
            xmlSS.Flush();
            // Close writes all pending end tags and flushes them into xmlStream before it is
            // stored.
            xmlSS.Close();

            data.SetData("XML Spreadsheet", xmlStream);

            // One HTML table is built here and used by both HTML clipboard formats.
            var htmlTableBuilder = new StringBuilder();
            htmlTableBuilder.AppendLine("<table>");
            htmlTableBuilder.AppendLine("<tr>");
            for (int c = 0; c < this.columnsCount; c++)
            {
                // SecurityElement.Escape replaces markup characters such as < and & with entities
                // so cell text cannot alter the table structure.
                htmlTableBuilder.AppendFormat("<th>{0}</th>", SecurityElement.Escape(columnNames[c]));
            }
            htmlTableBuilder.AppendLine();
            htmlTableBuilder.AppendLine("</tr>");

            for (int i = 0; i < maxCells; i++)
            {
                htmlTableBuilder.AppendLine("<tr>");
                for (int c = 0; c < this.columnsCount; c++)
                {
                    htmlTableBuilder.AppendFormat("<td>{0}</td>", SecurityElement.Escape(items[c, i]));
                }
                htmlTableBuilder.AppendLine();
                htmlTableBuilder.AppendLine("</tr>");
            }

            htmlTableBuilder.Append("</table>");

            // Wrapper with the StartFragment and EndFragment markers that the Windows "HTML
            // Format" clipboard format uses to mark the pasted part.
            string htmlFragmentStart = "<html><body>\r\n<!--StartFragment-->";
            string htmlFragmentEnd = "<!--EndFragment-->\r\n</body></html>\r\n";
            string htmlFragment = htmlFragmentStart + htmlTableBuilder.ToString() + htmlFragmentEnd;

            // Header of the "HTML Format" clipboard format; each ten-character placeholder is
            // replaced by a ten-digit number, so the header length stays the same after the
            // replacement.
            string htmlHead = "Version:1.0\r\nStartHTML:@@@@@@@@@@\r\nEndHTML:##########\r\nStartFragment:$$$$$$$$$$\r\nEndFragment:%%%%%%%%%%\r\n\r\n";
            // With the fixed header length (107 characters) and the 34-character fragment start,
            // StartFragment comes out as 141 and StartHTML as 107.
            int htmlHeadLength = htmlHead.Length;
            // End of the whole document: header plus wrapped fragment.
            int htmlTaleStart = htmlHeadLength + htmlFragment.Length;
            int htmlFragmentStartPosition = htmlHeadLength + htmlFragmentStart.Length;
            // Fragment end is the document end minus the length of the closing wrapper.
            int htmlFragmentEndPosition = htmlTaleStart - htmlFragmentEnd.Length;
            string htmlPositionFormat = "0000000000";
            // Each position is written as ten zero-padded digits, for example 107 becomes
            // 0000000107, matching the placeholder width.
            htmlHead = htmlHead.Replace("@@@@@@@@@@", htmlHeadLength.ToString(htmlPositionFormat)).Replace("##########", htmlTaleStart.ToString(htmlPositionFormat)).Replace("$$$$$$$$$$", htmlFragmentStartPosition.ToString(htmlPositionFormat)).Replace("%%%%%%%%%%", htmlFragmentEndPosition.ToString(htmlPositionFormat));

            // Stored as one string: the header with its positions followed by the wrapped table.
            data.SetData("HTML Format", htmlHead + htmlFragment);

            var htmlStream = new MemoryStream();
            // A second HTML copy, without the header, is written as UTF-16 text for the
            // "text/html" format.
            var html = new StreamWriter(htmlStream, Encoding.Unicode);
            html.WriteLine("<html><body>");
            html.WriteLine(htmlTableBuilder.ToString());
            html.WriteLine("</body></html>");
            html.Flush();

            data.SetData("text/html", htmlStream);

            try
            {
                // The true argument asks the clipboard to keep the data after this application
                // exits.
                Clipboard.SetDataObject(data, true);
            }
            catch (Exception ex)
            {
                // Clipboard failures are reported in a message box instead of propagating out of
                // the menu handler.
                MessageBox.Show(
                    ex.Message,
                    "Clipboard operation failed",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Tag begins initialization of a component.
        /// </summary>
        public void BeginInit()
        {
            // While initializing, Selection stores its value without checking it, because items
            // may not be loaded yet.
            initializing = true;
        }

        /// <summary>
        /// Tag ends initialization of a component.
        /// </summary>
        public void EndInit()
        {
            // Only the first EndInit after BeginInit checks the stored selection; a later call
            // does nothing.
            if (initializing)
            {
                initializing = false;

                // might be set in designer, but without items => reset
                if (selectionValue < 0 || selectionValue >= listView.VirtualListSize)
                {
                    selectionValue = -1;
                }
            }
        }

        /// <summary>
        /// Applies a selection stored before the native view existed, once the control is created.
        /// </summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();

            // A negative value means no selection, so nothing is sent to the view.
            if (selectionValue >= 0)
            {
                // Suppression keeps the view's SelectedIndexChanged from reporting this restored
                // selection as a user change.
                this.supressSelectionChange = true;
                try
                {
                    listView.SelectedIndices.Add(selectionValue);
                }
                finally
                {
                    this.supressSelectionChange = false;
                }
            }
        }

        /// <summary>
        /// Refreshes the list view contents in control.
        /// </summary>
        internal void RefreshColumns()
        {
            // RefreshColumns rebuilds the view headers from columns; BeginUpdate and EndUpdate,
            // guarded by finally, keep it from repainting for each step.
            listView.BeginUpdate();
            try
            {
                // select number of columns to be visible
                columnsCount = Math.Min(columns.Count, MaxColumnCount);

                // update views' columns
                int updateCount = Math.Min(listView.Columns.Count, columnsCount);
                // Existing header columns are reused and updated in place rather than recreated.
                for (int i = 0; i < updateCount; i++)
                {
                    listView.Columns[i].Text = columns[i].Name;
                    listView.Columns[i].Width = columns[i].Width;
                    listView.Columns[i].TextAlign = columns[i].TextAlignment;
                }
                // Add headers the view is missing, up to columnsCount.
                for (int i = updateCount; i < columnsCount; i++)
                {
                    listView.Columns.Add(columns[i].Name, columns[i].Width, columns[i].TextAlignment);
                }
                // Drop surplus headers from the end until the view has exactly columnsCount.
                while (listView.Columns.Count > columnsCount)
                {
                    listView.Columns.RemoveAt(listView.Columns.Count - 1);
                }

                // The row count depends on which columns are shown, so it is recomputed after the
                // column count changes.
                UpdateItemsCount();
                // Every cached row holds subitems for the old column set, so the whole cache is
                // dropped.
                InvalidateCache(0);

                // sync widths back from view to columns
                for (int i = 0; i < columnsCount; i++)
                {
                    // Copies the width and alignment back from the view so columns holds the
                    // values the view actually uses.
                    columns[i].Width = listView.Columns[i].Width;
                    columns[i].TextAlignment = listView.Columns[i].TextAlign;
                }
            }
            finally
            {
                listView.EndUpdate();
            }
        }

        /// <summary>
        /// Updates the number of items in control that should be known to list view.
        /// </summary>
        private void UpdateItemsCount()
        {
            // find longest column
            int maxItemsCount = 0;
            // Row count is the longest of the shown column collections; hidden ones are ignored.
            for (int i = 0; i < columnsCount; i++)
            {
                if (columnItems[i].Count > maxItemsCount)
                {
                    maxItemsCount = columnItems[i].Count;
                }
            }

            // update cache (negative ItemRemove handler may optimize more)
            // must happen before VirtualListSize setter (because it can trigger an event)
            if (cache.Count < maxItemsCount)
            {
                // Grow the cache with null placeholders so every row index has a slot.
                for (int i = cache.Count; i < maxItemsCount; i++)
                {
                    cache.Add(null);
                }
            }
            else if (cache.Count > maxItemsCount)
            {
                // Shrink the cache to the new row count, dropping rows past the end.
                cache.RemoveRange(maxItemsCount, cache.Count - maxItemsCount);

                // The invalidation point never exceeds the cache length, so later clearing loops
                // stay in range.
                if (cacheInvalidationPoint > maxItemsCount)
                {
                    cacheInvalidationPoint = maxItemsCount;
                }
            }

            // A selection past the last row is cleared and SelectionChanged is raised before the
            // view shrinks; with 5 rows and selection 7, it becomes -1.
            if (selectionValue >= maxItemsCount)
            {
                selectionValue = -1;
                OnSelectionChanged();
            }

            listView.VirtualListSize = maxItemsCount;
        }

        /// <summary>
        /// Nulls cached rows from startIndex up to the invalidation point, so those rows are built
        /// again on the next retrieval.
        /// </summary>
        private void InvalidateCache(int startIndex)
        {
            // Rows at or past the invalidation point were never built since the last clear, so
            // there is nothing to do.
            if (startIndex >= cacheInvalidationPoint)
            {
                return;
            }

            for (int i = startIndex; i < cacheInvalidationPoint; i++)
            {
                cache[i] = null;
            }

            // Nothing at or after startIndex is cached now, so the point moves down to it.
            cacheInvalidationPoint = startIndex;
        }

        /// <summary>
        /// Requests at most one repaint until the view next asks for an item, and none when the
        /// list is empty.
        /// </summary>
        private void InvalidateListView()
        {
            if (!invalidationPending && listView.VirtualListSize > 0)
            {
                invalidationPending = true;
                listView.Invalidate();
            }
        }

        /// <summary>
        /// Supplies row e.ItemIndex to the virtual view from the cache, or builds it from the
        /// column collections and caches it.
        /// </summary>
        void listView_RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            int index = e.ItemIndex;
            if (cache[index] != null)
            {
                e.Item = cache[index];
            }
            else
            {
                ListViewItem item = new ListViewItem();
                // Column 0 gives the item text; if that column is shorter than the row index, the
                // text stays empty.
                if (columnItems[0].Count > index)
                {
                    item.Text = columnItems[0][index];
                }

                // Columns 1 and up become subitems, with empty strings where a column is short;
                // with columns of 3 and 5 items, row 4 has empty text and column 2's fifth value.
                for (int i = 1; i < columnsCount; i++)
                {
                    item.SubItems.Add(columnItems[i].Count > index ? columnItems[i][index] : string.Empty);
                }

                e.Item = item;
                cache[index] = item;
                // Keep the invalidation point past the highest built row so InvalidateCache can
                // find this row later.
                if (cacheInvalidationPoint <= index)
                {
                    cacheInvalidationPoint = index + 1;
                }
            }

            // The view is fetching items again, so the next change may request a new repaint.
            invalidationPending = false;
        }

        /// <summary>
        /// Turns a user change in the view into a selectionValue update, raising SelectionChanged
        /// only when the index really changes.
        /// </summary>
        private void listView_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changes made by the Selection setter or OnCreateControl are ignored here; those code
            // paths update selectionValue themselves.
            if (this.supressSelectionChange)
            {
                return;
            }

            int newSelection;
            // Anything but exactly one selected index counts as no selection (-1).
            if (listView.SelectedIndices.Count == 1)
            {
                newSelection = listView.SelectedIndices[0];
            }
            else
            {
                newSelection = -1;
            }

            // always sync indices from list view (clear is done by setter, add by event - so down can be out of sync)
            if (selectionValue != newSelection)
            {
                selectionValue = newSelection;
                OnSelectionChanged();
            }
        }

        private void listView_KeyDown(object sender, KeyEventArgs e)
        {
            OnKeyDown(e);
        }

        private void listView_KeyPress(object sender, KeyPressEventArgs e)
        {
            OnKeyPress(e);
        }

        private void listView_KeyUp(object sender, KeyEventArgs e)
        {
            OnKeyUp(e);
        }

        private void listView_MouseLeave(object sender, EventArgs e)
        {
            OnMouseLeave(e);
        }

        private void listView_MouseEnter(object sender, EventArgs e)
        {
            OnMouseEnter(e);
        }

        private void listView_MouseDown(object sender, MouseEventArgs e)
        {
            OnMouseDown(e);
        }

        private void listView_MouseMove(object sender, MouseEventArgs e)
        {
            OnMouseMove(e);
        }

        private void listView_MouseUp(object sender, MouseEventArgs e)
        {
            OnMouseUp(e);
        }

        /// <summary>
        /// A click on the list raises both Click and MouseClick on this control, matching what a
        /// plain control raises.
        /// </summary>
        private void listView_MouseClick(object sender, MouseEventArgs e)
        {
            OnClick(e);
            OnMouseClick(e);
        }

        /// <summary>
        /// Likewise a double click raises both DoubleClick and MouseDoubleClick.
        /// </summary>
        private void listView_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            OnDoubleClick(e);
            OnMouseDoubleClick(e);
        }

        private void OnSelectionChanged()
        {
            if (SelectionChanged != null)
            {
                SelectionChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// After an insert at itemIndex the row count may grow, and every row from there on shifts,
        /// so the cache is cleared from that index.
        /// </summary>
        internal void ItemAdded(int itemIndex)
        {
            UpdateItemsCount();
            InvalidateCache(itemIndex);
            InvalidateListView();
        }

        /// <summary>
        /// A change in place affects only its own row, so only that cache slot is cleared; indexes
        /// past the cache (rows beyond the list) are ignored.
        /// </summary>
        internal void ItemChanged(int itemIndex)
        {
            if (itemIndex < cache.Count)
            {
                cache[itemIndex] = null;
                InvalidateListView();
            }
        }

        /// <summary>
        /// After a removal the rows from itemIndex on shift up, so they are cleared and the row
        /// count is recomputed.
        /// </summary>
        internal void ItemRemoved(int itemIndex)
        {
            UpdateItemsCount();
            InvalidateCache(itemIndex);
            InvalidateListView();
        }

        /// <summary>
        /// A cleared column can change every row and the row count, so the whole cache is dropped.
        /// </summary>
        internal void ItemColumnCleaned()
        {
            UpdateItemsCount();
            InvalidateCache(0);
            InvalidateListView();
        }

        /// <summary>
        /// Occurs when selection value in control changes.
        /// </summary>
        [Category("Action"),
         Browsable(true),
         HMIBrowsable(true)]
        public event EventHandler SelectionChanged;

        /// <summary>
        /// Column widths are not scaled with the control by the base class, so each is rescaled by
        /// the horizontal factor and then pushed to the view.
        /// </summary>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
            foreach (DetailedListViewColumn column in this.Columns)
            {
                column.Width = TallaRo.Controls.HighDPIHelper.Rescale(column.Width, factor.Width, 0);
            }
            // RefreshColumns copies the rescaled widths to the view headers.
            RefreshColumns();
        }

        /// <summary>
        /// Selection is the selected row as a nullable index; null means no selection, stored
        /// internally as -1.
        /// </summary>
        [HMIBrowsable(true)]
        [Category("Data")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [HMITranslatedDescription("Zero based index of item selected in view.")]
        [HMIPortProperty(HMIPortDirection.HiddenInput | HMIPortDirection.Output)]
        [HMIStatePort]
        [GarmetraType("Integer", IsNillable = true, Min = 0d)]
        [DefaultValue(null)]
        public int? Selection
        {
            get
            {
                if (selectionValue < 0)
                {
                    return null;
                }
                return selectionValue;
            }
            set
            {
                // Null and any negative value both become -1.
                int newSelection;
                if (value.HasValue)
                {
                    newSelection = value.Value < 0 ? -1 : value.Value;
                }
                else
                {
                    newSelection = -1;
                }

                // During initialization the value is stored unchecked and not sent to the view;
                // EndInit and OnCreateControl handle it later.
                if (initializing)
                {
                    selectionValue = Math.Max(-1, newSelection);
                    return;
                }

                if (selectionValue != newSelection)
                {
                    selectionValue = newSelection;
                    // An index at or past the row count is stored as no selection.
                    if (selectionValue < 0 || selectionValue >= listView.VirtualListSize)
                    {
                        selectionValue = -1;
                    }

                    // The view's own SelectedIndexChanged is suppressed while it is updated, so
                    // this setter raises SelectionChanged only once.
                    supressSelectionChange = true;
                    try
                    {
                        // Clear first, because the view only adds indexes; then add the new one if
                        // there is a selection.
                        listView.SelectedIndices.Clear();
                        if (selectionValue >= 0)
                        {
                            listView.SelectedIndices.Add(selectionValue);
                        }
                    }
                    finally
                    {
                        supressSelectionChange = false;
                    }

                    OnSelectionChanged();
                }
            }
        }

        /// <summary>
        /// Each ColumnNItems property exposes the collection at index N-1 in columnItems; the
        /// sixteen properties match MaxColumnCount.
        /// </summary>
        [Browsable(true)]
        [HMIBrowsable(true)]
        [Category("Data")]
        [HMIPortProperty(HMIPortDirection.Input)]
        [HMITranslatedDescription("The items array shown in first column of detailed list view.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DetailedListViewItemsCollection Column1Items
        {
            get { return columnItems[0]; }
        }

        [Browsable(true)]
        [HMIBrowsable(true)]
        [Category("Data")]
        [HMIPortProperty(HMIPortDirection.Input)]
        [HMITranslatedDescription("The items array shown in second column of detailed list view.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DetailedListViewItemsCollection Column2Items
        {
            get { return columnItems[1]; }
        }

        [Browsable(true)]
        [HMIBrowsable(true)]
        [Category("Data")]
        [HMIPortProperty(HMIPortDirection.Input)]
        [HMITranslatedDescription("The items array shown in third column of detailed list view.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DetailedListViewItemsCollection Column3Items
        {
            get { return columnItems[2]; }
        }

        [Browsable(true)]
        [HMIBrowsable(true)]
        [Category("Data")]
        [HMIPortProperty(HMIPortDirection.Input)]
        [HMITranslatedDescription("The items array shown in fourth column of detailed list view.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DetailedListViewItemsCollection Column4Items
        {
            get { return columnItems[3]; }
        }

        [Browsable(true)]
        [HMIBrowsable(true)]
        [Category("Data")]
        [HMIPortProperty(HMIPortDirection.HiddenInput)]
        [HMITranslatedDescription("The items array shown in 5th column of detailed list view.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DetailedListViewItemsCollection Column5Items
        {
            get { return columnItems[4]; }
        }

        [Browsable(true)]
        [HMIBrowsable(true)]
        [Category("Data")]
        [HMIPortProperty(HMIPortDirection.HiddenInput)]
        [HMITranslatedDescription("The items array shown in 6th column of detailed list view.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DetailedListViewItemsCollection Column6Items
        {
            get { return columnItems[5]; }
        }

        [Browsable(true)]
        [HMIBrowsable(true)]
        [Category("Data")]
        [HMIPortProperty(HMIPortDirection.HiddenInput)]
        [HMITranslatedDescription("The items array shown in 7th column of detailed list view.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DetailedListViewItemsCollection Column7Items
        {
            get { return columnItems[6]; }
        }

        [Browsable(true)]
        [HMIBrowsable(true)]
        [Category("Data")]
        [HMIPortProperty(HMIPortDirection.HiddenInput)]
        [HMITranslatedDescription("The items array shown in 8th column of detailed list view.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DetailedListViewItemsCollection Column8Items
        {
            get { return columnItems[7]; }
        }

        [Browsable(true)]
        [HMIBrowsable(true)]
        [Category("Data")]
        [HMIPortProperty(HMIPortDirection.HiddenInput)]
        [HMITranslatedDescription("The items array shown in 9th column of detailed list view.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DetailedListViewItemsCollection Column9Items
        {
            get { return columnItems[8]; }
        }

        [Browsable(true)]
        [HMIBrowsable(true)]
        [Category("Data")]
        [HMIPortProperty(HMIPortDirection.HiddenInput)]
        [HMITranslatedDescription("The items array shown in 10th column of detailed list view.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DetailedListViewItemsCollection Column10Items
        {
            get { return columnItems[9]; }
        }

        [Browsable(true)]
        [HMIBrowsable(true)]
        [Category("Data")]
        [HMIPortProperty(HMIPortDirection.HiddenInput)]
        [HMITranslatedDescription("The items array shown in 11th column of detailed list view.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DetailedListViewItemsCollection Column11Items
        {
            get { return columnItems[10]; }
        }

        [Browsable(true)]
        [HMIBrowsable(true)]
        [Category("Data")]
        [HMIPortProperty(HMIPortDirection.HiddenInput)]
        [HMITranslatedDescription("The items array shown in 12th column of detailed list view.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DetailedListViewItemsCollection Column12Items
        {
            get { return columnItems[11]; }
        }

        [Browsable(true)]
        [HMIBrowsable(true)]
        [Category("Data")]
        [HMIPortProperty(HMIPortDirection.HiddenInput)]
        [HMITranslatedDescription("The items array shown in 13th column of detailed list view.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DetailedListViewItemsCollection Column13Items
        {
            get { return columnItems[12]; }
        }

        [Browsable(true)]
        [HMIBrowsable(true)]
        [Category("Data")]
        [HMIPortProperty(HMIPortDirection.HiddenInput)]
        [HMITranslatedDescription("The items array shown in 14th column of detailed list view.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DetailedListViewItemsCollection Column14Items
        {
            get { return columnItems[13]; }
        }

        [Browsable(true)]
        [HMIBrowsable(true)]
        [Category("Data")]
        [HMIPortProperty(HMIPortDirection.HiddenInput)]
        [HMITranslatedDescription("The items array shown in 15th column of detailed list view.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DetailedListViewItemsCollection Column15Items
        {
            get { return columnItems[14]; }
        }

        [Browsable(true)]
        [HMIBrowsable(true)]
        [Category("Data")]
        [HMIPortProperty(HMIPortDirection.HiddenInput)]
        [HMITranslatedDescription("The items array shown in 16th column of detailed list view.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DetailedListViewItemsCollection Column16Items
        {
            get { return columnItems[15]; }
        }

        /// <summary>
        /// Header definitions; after changing them, RefreshColumns applies them to the view.
        /// </summary>
        [HMIBrowsable(true)]
        [HMIPortProperty(HMIPortDirection.None)]
        [Category("Appearance")]
        [HMITranslatedDescription("The columns shown in detailed list view.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DetailedListViewColumnsCollection Columns
        {
            get { return columns; }
        }

        /// <summary>
        /// Passes straight through to the inner view.
        /// </summary>
        [HMIBrowsable(true)]
        [Category("Appearance")]
        [HMITranslatedDescription("When set displays grid lines around items and columns.")]
        [DefaultValue(false)]
        public bool GridLines
        {
            get { return listView.GridLines; }
            set { listView.GridLines = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; }
        }

        [Browsable(false)]
        public override Image BackgroundImage
        {
            get { return listView.BackgroundImage; }
            set { listView.BackgroundImage = value; }
        }

        [Browsable(false)]
        public override ImageLayout BackgroundImageLayout
        {
            get { return listView.BackgroundImageLayout; }
            set { listView.BackgroundImageLayout = value; }
        }

        /// <summary>
        /// Color getters read the inner view, and setters update both this container and the inner
        /// view so they match.
        /// </summary>
        public override Color BackColor
        {
            get { return listView.BackColor; }
            set
            {
                base.BackColor = value;
                listView.BackColor = value;
            }
        }

        public override Color ForeColor
        {
            get { return listView.ForeColor; }
            set
            {
                base.ForeColor = value;
                listView.ForeColor = value;
            }
        }
    }

    /// <summary>
    /// Text helpers for CopyData: padding for the aligned plain-text table, plus escaping of cells
    /// and CSV fields.
    /// </summary>
    internal static class FormattingHelper
    {
        /// <summary>
        /// Appends value and then spaces up to width characters; a longer value is appended whole,
        /// without truncation.
        /// </summary>
        public static void AppendWithPadding(this StringBuilder text, string value, int width)
        {
            text.Append(value);
            for (int i = value.Length; i < width; i++)
            {
                text.Append(' ');
            }
        }

        /// <summary>
        /// Line-break characters removed from cell text.
        /// </summary>
        static readonly char[] InvalidCharacters = { '\r', '\n' };
        public static string CellTextEscape(string value)
        {
            // Text without CR or LF is returned unchanged.
            if (value.IndexOfAny(InvalidCharacters) < 0)
            {
                return value;
            }
            // Removes breaks rather than replacing them, so "a\r\nb" becomes "ab".
            return value.Replace("\r", "").Replace("\n", "");
        }

        /// <summary>
        /// Characters that force a CSV field into quotes: the semicolon separator and the double
        /// quote.
        /// </summary>
        static readonly char[] CsvCharacters = { ';', '"' };
        public static string CsvEscape(string value)
        {
            // Fields without either character are written as they are.
            if (value.IndexOfAny(CsvCharacters) < 0)
            {
                return value;
            }
            // Wraps the field in quotes and doubles any inner quote, so a"b becomes "a""b".
            return String.Format("\"{0}\"", value.Replace("\"", "\"\""));
        }
    }
}
