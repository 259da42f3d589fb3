/*
 * A drop-down list that draws its own entries, each as a color swatch beside the class name, by
 * handing every item to the static drawing routine it shares with the tool-strip combo box.
 */
using System.Drawing;
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.DeepLearning.Controls
{
    internal class ClassesComboBox : ComboBox
    {
        private readonly StringFormat format;

        public ClassesComboBox()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
            DropDownStyle = ComboBoxStyle.DropDownList;

            format = new StringFormat();
            format.LineAlignment = StringAlignment.Center;
            format.Alignment = StringAlignment.Near;
            format.Trimming = StringTrimming.EllipsisCharacter;
            format.FormatFlags = StringFormatFlags.LineLimit;

        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            e.DrawFocusRectangle();
            if (!Enabled)
            {
                e.Graphics.Clear(SystemColors.ControlLight);
            }
            // Index -1 means there is no item to draw, so only the background and focus rectangle
            // are painted.
            if (e.Index == -1)
                return;
            var item = Items[e.Index] as ClassComboBoxItem;
            ClassesToolStripComboBox.DrawClass(e, item, this, DefaultFont, format);
        }
    }
}
