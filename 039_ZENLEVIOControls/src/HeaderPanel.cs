/*
 * Header strip docked at the top of a PropertiesControl. It paints the column titles, shows a
 * tooltip for the column under the mouse, lets the user drag column borders to resize and opens a
 * right-click menu that toggles column visibility. Column geometry lives in controller.Manager;
 * the panel reads it and changes it through SetColumnWidth, ToggleColumnVisibility and
 * FitColumnsToWorkspaceSize. Resizing follows a fixed order: OnMouseMove finds a border within
 * columnResizeMargin and sets columnToResize, OnMouseDown starts the drag, later moves resize
 * live, and OnMouseUp ends the drag and refits the columns. Mouse x values are shifted by
 * controller.ScrollOffset.X into content coordinates.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZENLEVIO.Controls.PropertyType;
using Panel = System.Windows.Forms.Panel;

namespace ZENLEVIO.Controls
{
    internal sealed class HeaderPanel : Panel
    {
        private readonly PropertiesControl controller;

        internal Header Header { get; }

        /// <summary>
        /// The column whose right border is near the mouse or is being dragged; None when no border
        /// is close.
        /// </summary>
        private ColumnName columnToResize;
        private bool changingColumnSize;
        /// <summary>
        /// Content x of the dragged border, never less than the column's Left plus its MinWidth.
        /// </summary>
        private int resizedColumnPosition;

        private const int columnResizeMargin = 5;

        private readonly ContextMenuStrip itemsMenu;
        private readonly CustomToolTip columnTooltip;
        private Point mousePosition;
        /// <summary>
        /// Column under the mouse at the last hover. OnMouseMove compares it to rearm the hover
        /// event when the mouse enters another column.
        /// </summary>
        private ColumnName lastHoveredColumn;

        public HeaderPanel(PropertiesControl parent)
        {
            this.controller = parent;

            Height = controller.Manager.HeaderHeight;

            Dock = DockStyle.Top;

            // User painting with optimized double buffering, so the whole header is drawn in
            // OnPaint without flicker.
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

            Header = new Header(controller);

            itemsMenu = new ContextMenuStrip();
            // Menu icons are 16 px scaled by the relative DPI factor.
            itemsMenu.ImageScalingSize = new Size((int)(16 * TallaRo.Controls.HighDPIHelper.RelativeDPI), (int)(16 * TallaRo.Controls.HighDPIHelper.RelativeDPI));

            columnTooltip = new CustomToolTip();
            // Plain mode, so tooltip text containing the title separator is not split into a bold
            // title.
            columnTooltip.PlainTooltip = true;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            itemsMenu?.Dispose();
            columnTooltip?.Dispose();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Height is reset to the manager's header height on every size change, so layout
            // cannot change it.
            Height = controller.Manager.HeaderHeight;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle headerSize = new Rectangle(0, 0, Width, controller.Manager.HeaderHeight);
            e.Graphics.FillRectangle(controller.HeaderBrush, headerSize);
            // The row is drawn shifted left by the horizontal scroll so the titles line up with
            // the scrolled grid.
            Header.DrawRow(new Point(-controller.ScrollOffset.X, 0), e.Graphics);

            e.Graphics.DrawLine(controller.GridColor, 0, controller.Manager.HeaderHeight - 1, Width, controller.Manager.HeaderHeight - 1);
        }


        protected override void OnMouseHover(EventArgs e)
        {
            base.OnMouseHover(e);
            lastHoveredColumn = controller.Manager.GetColumnName(mousePosition.X);
            if (lastHoveredColumn == ColumnName.None)
            {
                return;
            }
            string toolTipText = Header.GetTooltipX(mousePosition.X);
            columnTooltip.SetToolTip(this, toolTipText);
        }


        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            mousePosition = e.Location;

            // mouseX is in content coordinates and is used for all column hit tests below.
            int mouseX = e.X + controller.ScrollOffset.X;
            if (changingColumnSize)
            {
                resizedColumnPosition = mouseX;
                // The border cannot move closer to the column's left edge than MinWidth. For
                // example, Left 100, MinWidth 40 and mouse at 120 give a width of 40.
                int maxLeftPosition = controller.Manager[columnToResize].Left + controller.Manager[columnToResize].MinWidth;
                resizedColumnPosition = Math.Max(resizedColumnPosition, maxLeftPosition);

                controller.Manager.SetColumnWidth(columnToResize, resizedColumnPosition - controller.Manager[columnToResize].Left);

                // remainingSize is how far the total width exceeds the workspace width, and is
                // negative when the columns fall short. The following visible columns absorb it,
                // each clamped between MinWidth and MaxWidth, until it reaches 0, no column is
                // left or Connected is reached. For example, an overflow of 30 on a next column of
                // width 100 and min 80 sets it to 80 and passes 10 on.
                int remainingSize = controller.Manager.TotalColumnWidth - controller.Manager.WorkspaceSize.Width;

                ColumnName nextColumn = controller.Manager.GetNextVisibleColumn(columnToResize);
                while (remainingSize != 0 && nextColumn != ColumnName.None && nextColumn != ColumnName.Connected)
                {
                    var oldKernelWidth = controller.Manager[nextColumn].Width;
                    var newKernelWidth = oldKernelWidth - remainingSize;
                    newKernelWidth = Math.Max(controller.Manager[nextColumn].MinWidth, newKernelWidth);
                    newKernelWidth = Math.Min(controller.Manager[nextColumn].MaxWidth, newKernelWidth);

                    remainingSize -= (oldKernelWidth - newKernelWidth);
                    controller.Manager.SetColumnWidth(nextColumn, newKernelWidth);

                    nextColumn = controller.Manager.GetNextVisibleColumn(nextColumn);
                }

                controller.Manager.UpdateColumns();
                Invalidate();
                controller.RepaintHeader();
                controller.InvalidateLayout();

                // The Update calls paint at once, so the resize is visible while dragging and not
                // only after the mouse is released.
                controller.ForceRepaint();
                controller.Update();
                Update();
                
                // Returning here skips the cursor and border detection while a drag is in
                // progress.
                return;
            }

            Cursor = Cursors.Arrow;
            BaseProperty header = Header.GetItemAtXY(mouseX, e.Y);
            if (header != null)
            {
                ColumnName columnAtMouse = controller.Manager.GetColumnName(mouseX);
                // Cleared on every move and set again below only when the mouse is near a border.
                columnToResize = ColumnName.None;

                if (lastHoveredColumn != columnAtMouse)
                {
                    // Rearms the MouseHover event so the tooltip can update for the newly entered
                    // column.
                    ResetMouseEventArgs();
                }

                if (columnAtMouse != ColumnName.None)
                {
                    // Neighbours are searched past hidden columns so borders are found between
                    // visible ones only.
                    ColumnName nextColumn = controller.Manager.GetNextColumn(columnAtMouse);
                    while (nextColumn != ColumnName.None && controller.Manager[nextColumn].Hidden)
                    {
                        nextColumn = controller.Manager.GetNextColumn(nextColumn);
                    }

                    ColumnName prevColumn = controller.Manager.GetPreviousColumn(columnAtMouse);
                    while (prevColumn != ColumnName.None && controller.Manager[prevColumn].Hidden)
                    {
                        prevColumn = controller.Manager.GetPreviousColumn(prevColumn);
                    }

                    // Near the next visible column's left edge means the right border of this
                    // column, so this column is resized. Near this column's own left edge, the
                    // previous visible column is resized.
                    if (nextColumn != ColumnName.None && Math.Abs(controller.Manager[nextColumn].Left - mouseX) < columnResizeMargin)
                    {
                        Cursor = Cursors.VSplit;
                        columnToResize = columnAtMouse;
                    }

                    else if (prevColumn != ColumnName.None && Math.Abs(controller.Manager[columnAtMouse].Left - mouseX) < columnResizeMargin)
                    {
                        Cursor = Cursors.VSplit;
                        columnToResize = prevColumn;
                    }
                }
            }
        }


        #region Context menues
        private void ShowContextMenu(Point location)
        {
            // The menu is rebuilt on every open. It holds two automatic-hiding toggles, a
            // separator, and one checked item per column, skipping Name, Value and debug-only
            // columns.
            itemsMenu.Items.Clear();

            var optionalColumn = new PropertiesControl.DelegatedMenuItem(new ContextMenuItem(controller.Tr("Automatic Optional Column"),
                    AutomaticOptionalColumnClick), controller);
            optionalColumn.Checked = controller.AutomaticHideOptionalSelector;
            itemsMenu.Items.Add(optionalColumn);

            var connectionSelector = new PropertiesControl.DelegatedMenuItem(new ContextMenuItem(controller.Tr("Automatic Connection Selector Column"),
                    AutomaticConnectionSelectorColumnClick), controller);
            connectionSelector.Checked = controller.AutomaticHideConnectionSelector;
            itemsMenu.Items.Add(connectionSelector);
            itemsMenu.Items.Add("-");

            foreach (ColumnManager.ColumnSettings column in controller.Manager.Columns)
            {
                //Skip Name and Value columns - these are not closable
                if (column.Name == ColumnName.Name || column.Name == ColumnName.Value)
                    continue;

                string title = column.Title;
                if (!column.DebugOnly)
                {
                    var item = new PropertiesControl.DelegatedMenuItem(new ContextMenuItem(title, MenuChangeVisibilityClick, column.Name), controller);
                    item.Checked = !column.Hidden;
                    itemsMenu.Items.Add(item);
                }
            }

            itemsMenu.Show(this, location);
        }

        private void AutomaticOptionalColumnClick()
        {
            controller.AutomaticHideOptionalSelector = !controller.AutomaticHideOptionalSelector;

            // Whichever way the flag is switched, a hidden OptionalSelector column is made visible
            // again.
            if (controller.Manager[ColumnName.OptionalSelector].Hidden)
                controller.Manager.ToggleColumnVisibility(ColumnName.OptionalSelector);
            controller.InvalidateLayout();
            controller.ForceRepaint();
            Invalidate();
        }

        private void AutomaticConnectionSelectorColumnClick()
        {
            controller.AutomaticHideConnectionSelector = !controller.AutomaticHideConnectionSelector;

            controller.InvalidateLayout();
            controller.ForceRepaint();
            Invalidate();
        }
        #endregion


        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            controller.HideSelectorMenuIfOpened();
            // A drag starts on any mouse button when a border was detected and the press is within
            // the header height. Otherwise a right-click opens the menu unless DisabledHeaderMenu
            // is set.
            if (columnToResize != ColumnName.None && e.Y <= controller.Manager.HeaderHeight)
            {
                changingColumnSize = true;
            }

            else if (e.Button == MouseButtons.Right && !controller.DisabledHeaderMenu)
            {
                ShowContextMenu(e.Location);
            }
        }


        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (!changingColumnSize)
            {
                return;
            }
            changingColumnSize = false;
            columnToResize = ColumnName.None;
            controller.HideSelectorMenuIfOpened();
            // After the drag the columns are refit to the workspace, then layout and painting are
            // refreshed.
            controller.Manager.FitColumnsToWorkspaceSize();
            controller.InvalidateLayout();
            controller.ForceRepaint();
            Invalidate();
        }

        private void MenuChangeVisibilityClick(object name)
        {
            // The menu passes the column as an object; anything that is not a ColumnName, or is
            // None, is ignored.
            if (!(name is ColumnName column))
            {
                return;
            }
            if (column == ColumnName.None)
            {
                return;
            }
            if (controller.Manager.ToggleColumnVisibility(column))
            {
                // When ToggleColumnVisibility reports true for OptionalSelector, automatic hiding
                // of that column is turned off so the user's choice is kept.
                if (column == ColumnName.OptionalSelector)
                {
                    controller.AutomaticHideOptionalSelector = false;
                }
            }
            controller.InvalidateLayout();
            controller.ForceRepaint();
            Invalidate();
        }
    }
}
