/*
 * Text box grid cell that paints its own error image when the cell has error text and the grid
 * shows cell errors. Paint stores the cell state in a field before the base painting runs.
 * PaintErrorIcon reads that field to pick the selection or normal back color for blanking the icon
 * area. It then draws the image, scaled by HighDPIHelper.RelativeDPI and centered in the error
 * icon bounds. Clone copies the image reference, so cells copied from a template keep it.
 */
using System.Windows.Forms;
using System.Drawing;
using TallaRo.Controls;

namespace WelreVio.Controls
{
    public class DataGridViewCustomErrorImageTextBoxCell : DataGridViewTextBoxCell
    {
        public Image CustomErrorImage { get; set; }

        /// <summary>
        /// Set by Paint just before the base painting, because PaintErrorIcon receives no state
        /// argument and needs it to tell whether the cell is selected.
        /// </summary>
        private DataGridViewElementStates paintCellState;

        public string Text
        {
            get { return Value?.ToString(); }
        }

        public override object Clone()
        {
            // The cast relies on base.Clone returning an instance of this cell's type, and the
            // image is assigned by hand because the base clone does not know this property.
            DataGridViewCustomErrorImageTextBoxCell cell = (DataGridViewCustomErrorImageTextBoxCell)base.Clone();
            cell.CustomErrorImage = this.CustomErrorImage;
            return cell;
        }

        protected override void PaintErrorIcon(Graphics graphics, Rectangle clipBounds, Rectangle cellValueBounds, string errorText)
        {
            if (this.CustomErrorImage != null)
            {
                // ErrorIconBounds is relative to the cell, so it is shifted by the passed location
                // to get graphics coordinates.
                Rectangle iconBounds = ErrorIconBounds;
                iconBounds.Offset(cellValueBounds.Location);

                // Center the error icon in the error icon cell.
                Rectangle errorBounds = new Rectangle(iconBounds.Location.X, iconBounds.Location.Y, (int)(CustomErrorImage.Size.Width * HighDPIHelper.RelativeDPI), (int)(CustomErrorImage.Size.Height * HighDPIHelper.RelativeDPI));
                // With 16x16 icon bounds and a 12x12 image at RelativeDPI 1.0, the offset is (2,
                // 2). A scaled image larger than the bounds gives a negative offset and overhangs
                // them.
                errorBounds.Offset((iconBounds.Width - errorBounds.Width) / 2, (iconBounds.Height - errorBounds.Height) / 2);

                // Fill error icon cell with cell back color.
                using (Brush backgroundBrush = new SolidBrush((this.paintCellState & DataGridViewElementStates.Selected) != 0 ? this.DataGridView.DefaultCellStyle.SelectionBackColor : this.DataGridView.DefaultCellStyle.BackColor))
                {
                    // The whole icon area is blanked first, using the grid's default style rather
                    // than the cell's own style, so the image lands on plain background.
                    graphics.FillRectangle(backgroundBrush, iconBounds);
                }

                graphics.DrawImage(this.CustomErrorImage, errorBounds);
            }
        }

        protected override void Paint(Graphics graphics,
                                    Rectangle clipBounds,
                                    Rectangle cellBounds,
                                    int rowIndex,
                                    DataGridViewElementStates cellState,
                                    object value,
                                    object formattedValue,
                                    string errorText,
                                    DataGridViewCellStyle cellStyle,
                                    DataGridViewAdvancedBorderStyle advancedBorderStyle,
                                    DataGridViewPaintParts paintParts)
        {
            // Must be stored before base.Paint, so the state is current when the error icon is
            // painted.
            this.paintCellState = cellState;
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);

            // The custom icon is drawn only with non-empty error text and ShowCellErrors on, and
            // cellBounds is passed as the value bounds.
            if (!string.IsNullOrEmpty(errorText) && DataGridView.ShowCellErrors)
            {
                PaintErrorIcon(graphics, clipBounds, cellBounds, errorText);
            }
        }
    }
}
