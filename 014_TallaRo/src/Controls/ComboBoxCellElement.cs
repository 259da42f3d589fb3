/*
 * Provides a grid cell element that paints a drop-down look for a value of type T and, while
 * editing, hosts a drop-down-list ComboBox filled from a fixed item array. The Format handlers are
 * stored once and used both by the hosted ComboBox and by GetFormattedItem, so the measured width,
 * the painted text and the list entries show the same strings. Selection flows back through the
 * SelectedItem setter when the index changes or the box is left, which raises SelectedItemChanged
 * and then OnChanged.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Color = System.Drawing.Color;

namespace TallaRo.Controls
{
    class ComboBoxCellElement<T> : ControlCellElement
    {
        public event Action<T> SelectedItemChanged;
        /// <summary>
        /// Handlers go into formatHandlers, which is attached to each ComboBox created and is also
        /// invoked directly when measuring and painting.
        /// </summary>
        public event ListControlConvertEventHandler Format
        {
            add { formatHandlers += value; }
            remove { formatHandlers -= value; }
        }

        readonly T[] items;
        T selectedItem;
        ListControlConvertEventHandler formatHandlers;

        public T SelectedItem
        {
            get => selectedItem;
            set
            {
                // A null current item always counts as a change, so assigning null while already
                // null still raises both events; otherwise Equals decides.
                if (selectedItem == null || !selectedItem.Equals(value))
                {
                    selectedItem = value;
                    SelectedItemChanged?.Invoke(value);
                    OnChanged();
                }
            }
        }

        public ComboBoxCellElement(T[] items)
        {
            this.items = items;
            Docked = true;
        }

        protected override Control CreateControl(Point location, Control parentControl)
        {
            var result = new ComboBox
            {
                Width = Size.Width,
                Font = parentControl.Font,
                Location = new Point(location.X - Margin.Left, location.Y - Margin.Top)
            };

            foreach (T item in items)
                result.Items.Add(item);

            // Items are added before the selection is set, because a ComboBox only selects an
            // object already in its list.
            result.SelectedItem = SelectedItem;
            result.FlatStyle = FlatStyle.System;
            // DropDownList allows no free text, so the box's selection is always one of items or
            // nothing.
            result.DropDownStyle = ComboBoxStyle.DropDownList;
            if (formatHandlers != null)
            {
                result.Format += formatHandlers;
                result.FormattingEnabled = true;
            }
            // When T is a value type and the combo has no selection, SelectedItem is null and the
            // current value is kept.
            result.Leave += (s, e) =>
            {
                object item = (s as ComboBox).SelectedItem;
                if (item != null || default(T) == null)
                    SelectedItem = (T)item;
            };
            result.KeyDown += (s, e) =>
            {
                ComboBox cb = s as ComboBox;
                // Return just moves focus away; Escape first restores the stored selection. Moving
                // focus fires Leave, which commits the box's current item.
                switch (e.KeyCode)
                {
                    case Keys.Return:
                        cb.Parent?.Focus();
                        break;
                    case Keys.Escape:
                        cb.SelectedItem = SelectedItem;
                        cb.Parent?.Focus();
                        break;
                }
            };
            result.DropDownClosed += (s, e) => (s as ComboBox).Parent.Focus();
            // Each selection change commits at once, not only when the box loses focus.
            result.SelectedIndexChanged += (s, e) => SelectedItem = (T)(s as ComboBox).SelectedItem;
            // Entering the box opens its list right away, and closing the list hands focus back to
            // the parent.
            result.Enter += (s, e) => (s as ComboBox).DroppedDown = true;

            return result;
        }

        private int GetComboButtonWidth(Font font) => font.Height;

        /// <summary>
        /// Width is the widest formatted item plus twice the horizontal margin plus a button as
        /// wide as the font height; an empty items array uses a rescaled 20 pixels instead. For
        /// example, items measuring 40 and 60 with 3-pixel left and right margins and a 15-pixel
        /// font give 60 + 12 + 15 = 87.
        /// </summary>
        public override Size GetSize(Graphics graphics, Font font)
            => new Size(
                    items
                        .Select(item => TextRenderer.MeasureText(GetFormattedItem(item), font, Size.Empty, TextFormatFlags.NoPadding).Width + Margin.Horizontal * 2)
                        .DefaultIfEmpty(HighDPIHelper.Rescale(20))
                        .Max()
                        + GetComboButtonWidth(font),
                    font.Height);

        string GetFormattedItem(T item)
        {
            // Without format handlers this is ToString, or null for a null item; handlers receive
            // that string as the starting value and may replace it.
            string result = item?.ToString();
            if (formatHandlers != null)
            {
                ListControlConvertEventArgs e = new ListControlConvertEventArgs(result, typeof(T), item);
                formatHandlers(this, e);
                result = e.Value?.ToString();
            }
            return result;
        }

        public override void Paint(PaintEventArgs e, Font font, Color textColor, Rectangle rect)
        {
            // The background is filled even while editing, so the area under the hosted ComboBox
            // stays blank.
            e.Graphics.FillRectangle(SystemBrushes.Window, rect);
            if (IsEditing)
                return;

            // The drop-down button is a square as wide as the row is tall, placed at the right
            // edge.
            Rectangle dropDownBounds = Rectangle.FromLTRB(rect.Right - rect.Height, rect.Top, rect.Right, rect.Bottom);
            if (ComboBoxRenderer.IsSupported)
            {
                ComboBoxRenderer.DrawTextBox(e.Graphics, rect, ComboBoxState.Normal);
                ComboBoxRenderer.DrawDropDownButton(e.Graphics, dropDownBounds, ComboBoxState.Normal);
            }
            else
            {
                ControlPaint.DrawComboButton(e.Graphics, dropDownBounds, ButtonState.Flat);
            }
            TextRenderer.DrawText(e.Graphics, GetFormattedItem(SelectedItem), font, rect, Enabled ? SystemColors.ControlText : SystemColors.GrayText, Color.Transparent,
                                  TextFormatFlags.VerticalCenter
                                  | TextFormatFlags.PreserveGraphicsClipping
                                  | TextFormatFlags.PreserveGraphicsTranslateTransform);
        }
    }
}
