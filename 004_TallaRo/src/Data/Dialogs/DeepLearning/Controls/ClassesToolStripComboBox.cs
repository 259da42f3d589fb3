/*
 * Tool-strip drop-down of training classes whose hosted combo box is switched to owner drawing and
 * hooked to a handler that paints each entry as a swatch plus name. DrawClass is the shared
 * painter and is also called by the standalone combo box, so a layout change here affects both
 * controls.
 */
using System.Drawing;
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.DeepLearning.Controls
{
    internal class ClassesToolStripComboBox : ToolStripComboBox
    {
        private readonly StringFormat format;

        public ClassesToolStripComboBox()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
            if (ComboBox != null)
            {
                ComboBox.DrawMode = DrawMode.OwnerDrawFixed;
                ComboBox.DrawItem += ClassesComboBoxOnDrawItem;
            }
            format = new StringFormat();
            format.LineAlignment = StringAlignment.Center;
            format.Alignment = StringAlignment.Near;
            format.Trimming = StringTrimming.EllipsisCharacter;
            format.FormatFlags = StringFormatFlags.LineLimit;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            format?.Dispose();
        }

        private void ClassesComboBoxOnDrawItem(object sender, DrawItemEventArgs e)
        {
            if (!(sender is Control ctrl))
                return;

            e.DrawBackground();
            e.DrawFocusRectangle();

            if (!ctrl.Enabled)
            {
                e.Graphics.Clear(SystemColors.ControlLight);
            }

            if (e.Index == -1)
                return;

            var item = Items[e.Index] as ClassComboBoxItem;
            DrawClass(e, item, ctrl, Control.DefaultFont, format);
        }

        internal static void DrawClass(DrawItemEventArgs e, ClassComboBoxItem item, Control ctrl, Font font, StringFormat format)
        {
            Rectangle bounds = e.Bounds;
            // The swatch is a square sized from the row height: a 17-pixel row at (0,0) gives a
            // 14×14 square starting at (5,1).
            Rectangle rectangle = new Rectangle(bounds.X + 5, bounds.Y + 1, bounds.Height - 3, bounds.Height - 3);
            Brush brush = item.Brush;
            if (!ctrl.Enabled)
            {
                brush = Brushes.Gray;
            }
            e.Graphics.FillRectangle(brush, rectangle);
            e.Graphics.DrawRectangle(Pens.Black, rectangle);
            // Text starts 2 pixels right of the swatch and keeps the full row height, so the
            // centered line alignment puts it mid-row.
            RectangleF itemTextRect = new RectangleF(rectangle.Right + 2, bounds.Y, bounds.Width - rectangle.Width - 2, bounds.Height);
            e.Graphics.DrawString(item.Name, font, Brushes.Black, itemTextRect, format);
        }
    }
}
