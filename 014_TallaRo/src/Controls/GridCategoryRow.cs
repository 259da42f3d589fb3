/*
 * Draws a header row that groups entries under a name, with a button-face background and no
 * observer behind it. Painting skips the row when it lies outside the clip, leaves the first
 * column free when that column is an expansion column, fills and labels the rest of the row, and
 * then lets that column draw its own content.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Results;

namespace TallaRo.Controls
{
    public class GridCategoryRow : GridObjectRow
    {
        public GridCategoryRow(string name)
            : base(new RowEntry(name, null, new PropertyPath(name), false, false), null)
        {
            BackgroundColor = SystemColors.ButtonFace;
        }

        public override void Paint(PaintEventArgs e, Point transform)
        {
            var rect = Bounds;
            rect.Offset(transform);
            if (!e.Graphics.ClipBounds.IntersectsWith(rect))
                return;

            // Only an expansion column in the first position is treated specially; otherwise the
            // header spans the whole row.
            var expansionCell = ParentGrid.Columns.FirstOrDefault() as ExpansionGridColumn;

            if (expansionCell != null)
            {
                rect.X += expansionCell.Width;
                rect.Width -= expansionCell.Width;
            }

            using (var brush = new SolidBrush(BackgroundColor))
                e.Graphics.FillRectangle(brush, rect);
            TextRenderer.DrawText(e.Graphics, Name, ParentGrid.Font, rect, ParentGrid.ForeColor, Color.Transparent,
                                  TextFormatFlags.VerticalCenter | TextFormatFlags.WordEllipsis
                                  | TextFormatFlags.PreserveGraphicsClipping
                                  | TextFormatFlags.PreserveGraphicsTranslateTransform);

            if (expansionCell != null)
                expansionCell.PaintCellContent(e, this, expansionCell.GetActiveArea(this), ParentGrid.Font, ParentGrid.ForeColor, transform);
        }
    }
}
