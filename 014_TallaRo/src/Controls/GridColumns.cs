using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Results;

namespace TallaRo.Controls
{
    /// <summary>
    /// Column of text values.
    /// </summary>
    public class GridTextColumn : GridDataColumn<string>
    {
        private const TextFormatFlags TextFlags = TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.EndEllipsis
            | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform;

        public override int GetContentWidth(IGridRow row)
        {
            if (row is HeaderGridRow || !HasValue(row))
                return base.GetContentWidth(row);

            return ParentGrid.RowPadding.Horizontal + GetRowIndent(row) + TextRenderer.MeasureText(GetValue(row) ?? string.Empty, ParentGrid.Font, Size.Empty, TextFormatFlags.NoPrefix).Width;
        }

        public override void PaintCellContent(PaintEventArgs e, IGridRow row, Rectangle cellRect, Font font, Color color, Point transform)
        {
            if (!HasValue(row))
                return;
            if (OnCellPaint(e, row, cellRect))
                return;

            int indent = GetRowIndent(row);
            Rectangle textRect = Rectangle.FromLTRB(cellRect.Left + ParentGrid.RowPadding.Left + indent, cellRect.Top, cellRect.Right - ParentGrid.RowPadding.Right, cellRect.Bottom);
            TextRenderer.DrawText(e.Graphics, GetValue(row), font, textRect, color, Color.Transparent, TextFlags);
        }

        /// <summary>
        /// The whole text when it does not fit the column.
        /// </summary>
        public override string GetToolTip(IGridRow row, Point location)
        {
            if (row == null || row is HeaderGridRow || !HasValue(row))
                return string.Empty;
            return GetContentWidth(row) > Width ? GetValue(row) : string.Empty;
        }
    }

    /// <summary>
    /// Column showing how many validations passed, as text over a pass ratio bar.
    /// </summary>
    public class PassFailStatisticsColumn : GridDataColumn<StatusStats?>
    {
        public override void PaintCellContent(PaintEventArgs e, IGridRow row, Rectangle cellRect, Font font, Color color, Point transform)
        {
            if (!HasValue(row))
                return;
            if (OnCellPaint(e, row, cellRect))
                return;

            StatusStats stats = GetValue(row) ?? StatusStats.Empty;
            Rectangle barRect = Rectangle.Inflate(cellRect, -ParentGrid.RowPadding.Horizontal / 2, -ParentGrid.RowPadding.Vertical / 2);
            if (!stats.IsEmpty && barRect.Width > 0 && barRect.Height > 0)
            {
                int passedWidth = (int)(barRect.Width * stats.PassedCount / (float)(stats.PassedCount + stats.FailedCount));
                using (var passedBrush = new SolidBrush(Color.FromArgb(90, Color.LightGreen)))
                using (var failedBrush = new SolidBrush(Color.FromArgb(90, Color.Red)))
                {
                    e.Graphics.FillRectangle(passedBrush, new Rectangle(barRect.X, barRect.Y, passedWidth, barRect.Height));
                    e.Graphics.FillRectangle(failedBrush, new Rectangle(barRect.X + passedWidth, barRect.Y, barRect.Width - passedWidth, barRect.Height));
                }
            }
            TextRenderer.DrawText(e.Graphics, stats.Statistics, font, cellRect, color, Color.Transparent,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis
                | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform);
        }

        public override int GetContentWidth(IGridRow row)
        {
            if (row is HeaderGridRow || !HasValue(row))
                return base.GetContentWidth(row);
            return ParentGrid.RowPadding.Horizontal + TextRenderer.MeasureText((GetValue(row) ?? StatusStats.Empty).Statistics, ParentGrid.Font).Width;
        }
    }

    /// <summary>
    /// Column with the expander of expandable rows; a click on the box expands or collapses the
    /// row.
    /// </summary>
    public class ExpansionGridColumn : GridColumnBase, IActionGridColumn
    {
        public event EventHandler EnabledChanged;

        private bool enabled = true;

        public bool Enabled
        {
            get => enabled;
            set
            {
                if (enabled != value)
                {
                    enabled = value;
                    EnabledChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public ExpansionGridColumn()
        {
            CaptionType = ColumnCaptionType.None;
            AllowHiding = false;
            Width = HighDPIHelper.Rescale(20);
        }

        private static IExpandableGridRow AsExpandable(IGridRow row) => row as IExpandableGridRow;

        /// <summary>
        /// The expander box of the row, indented by its level (content coordinates).
        /// </summary>
        public Rectangle GetActiveArea(IGridRow row)
        {
            int side = HighDPIHelper.Rescale(9);
            int x = Position + (Width - side) / 2 + row.Level * HighDPIHelper.Rescale(15);
            return new Rectangle(x, row.Bounds.Top + (row.Bounds.Height - side) / 2, side, side);
        }

        public override void PaintCellContent(PaintEventArgs e, IGridRow row, Rectangle cellRect, Font font, Color color, Point transform)
        {
            IExpandableGridRow expandable = AsExpandable(row);
            if (expandable == null || !expandable.CanExpand)
                return;
            if (OnCellPaint(e, row, cellRect))
                return;

            Rectangle box = GetActiveArea(row);
            box.Offset(transform);
            new ExpanderElement { Expanded = expandable.Expanded }.Paint(e, font, color, box);
        }

        public bool Invoke(IGridRow row, Point location)
        {
            IExpandableGridRow expandable = AsExpandable(row);
            if (expandable == null || !expandable.CanExpand || !Enabled)
                return false;

            location.Y -= ParentGrid.HeadersRow.Bounds.Height;
            if (!GetActiveArea(row).Contains(location))
                return false;

            if (expandable.Expanded)
                expandable.Collapse();
            else
                expandable.Expand();
            return true;
        }

        public bool Deactivate(bool force) => true;
    }
}
