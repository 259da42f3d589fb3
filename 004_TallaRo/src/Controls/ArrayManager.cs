using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace TallaRo.Controls
{
    /// <summary>
    /// Asks for the text shown for an item; left empty, the item's own text is shown.
    /// </summary>
    public class FormatEventArgs : EventArgs
    {
        public object Item { get; }

        public string Text { get; set; }

        public FormatEventArgs(object item)
        {
            Item = item;
        }
    }

    /// <summary>
    /// List of the elements of an array: several can be selected, each may carry a check box
    /// (checked, unchecked, or none when its state is null), and Delete removes the selected ones
    /// except the locked item.
    /// </summary>
    internal class ArrayManager : UserControl
    {
        private class Item
        {
            public object Value;
            public bool? Checked;
        }

        private readonly ListBox list = new ListBox();
        private readonly List<Item> items = new List<Item>();
        private int updatesSuspended;
        private bool scrollbarVisible;

        public event EventHandler<FormatEventArgs> ItemTextNeeded;
        public event EventHandler<ItemCheckEventArgs> ItemCheckChanged;
        public event EventHandler<ItemIndexEventArgs> ItemRemoved;
        public event EventHandler ItemClicked;
        public event EventHandler SelectionChanged;
        public event EventHandler ScrollbarVisibleChanged;

        public ArrayManager()
        {
            list.Dock = DockStyle.Fill;
            list.BorderStyle = BorderStyle.None;
            list.SelectionMode = SelectionMode.MultiExtended;
            list.DrawMode = DrawMode.OwnerDrawFixed;
            list.IntegralHeight = false;
            list.DrawItem += List_DrawItem;
            list.MouseUp += List_MouseUp;
            list.KeyDown += List_KeyDown;
            list.SelectedIndexChanged += (sender, args) =>
            {
                if (updatesSuspended == 0)
                    SelectionChanged?.Invoke(this, EventArgs.Empty);
            };
            Controls.Add(list);
            LockedItemIndex = -1;
        }

        public int ItemCount => items.Count;

        public int SelectionSize => list.SelectedIndices.Count;

        public int SelectedIndex => list.SelectedIndex;

        public string SelectedText => SelectionSize > 0 ? GetItemText(list.SelectedIndices[0]) : string.Empty;

        /// <summary>
        /// The item that cannot be removed; -1 for none.
        /// </summary>
        public int LockedItemIndex { get; set; }

        public bool HasScrollBarVisible => scrollbarVisible;

        public IEnumerable<object> SelectedObjects
        {
            get { return list.SelectedIndices.Cast<int>().Select(i => items[i].Value).ToList(); }
            set
            {
                var selected = new HashSet<object>(value ?? Enumerable.Empty<object>());
                SuspendItemsUpdate();
                list.ClearSelected();
                for (int i = 0; i < items.Count; i++)
                    list.SetSelected(i, selected.Contains(items[i].Value));
                ResumeItemsUpdate();
                SelectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public void AddItem(object obj, bool isSelected, bool? isChecked)
        {
            items.Add(new Item { Value = obj, Checked = isChecked });
            list.Items.Add(obj);
            if (isSelected)
                list.SetSelected(items.Count - 1, true);
        }

        public void Clear()
        {
            items.Clear();
            list.Items.Clear();
        }

        public int GetItemHeight()
        {
            return list.ItemHeight;
        }

        /// <summary>
        /// Sizes the list to its widest item text and all its rows.
        /// </summary>
        public void UpdateSize()
        {
            int width = HighDPIHelper.Rescale(60);
            using (var g = CreateGraphics())
            {
                for (int i = 0; i < items.Count; i++)
                    width = Math.Max(width, TextRenderer.MeasureText(g, GetItemText(i), list.Font).Width + list.ItemHeight + HighDPIHelper.Rescale(8));
            }
            Size = new Size(width, Math.Max(1, items.Count) * list.ItemHeight);
            bool visible = items.Count > 15;
            if (visible != scrollbarVisible)
            {
                scrollbarVisible = visible;
                ScrollbarVisibleChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            return Size;
        }

        public void SuspendItemsUpdate()
        {
            updatesSuspended++;
            list.BeginUpdate();
        }

        /// <summary>
        /// Returns true when this call ended the outermost suspension.
        /// </summary>
        public bool ResumeItemsUpdate()
        {
            if (updatesSuspended == 0)
                return false;
            list.EndUpdate();
            return --updatesSuspended == 0;
        }

        private string GetItemText(int index)
        {
            var args = new FormatEventArgs(items[index].Value);
            ItemTextNeeded?.Invoke(this, args);
            return string.IsNullOrEmpty(args.Text) ? Convert.ToString(items[index].Value) : args.Text;
        }

        private Rectangle CheckBoxBounds(Rectangle itemBounds)
        {
            int size = Math.Min(itemBounds.Height - 2, HighDPIHelper.Rescale(13));
            return new Rectangle(itemBounds.Left + 2, itemBounds.Top + (itemBounds.Height - size) / 2, size, size);
        }

        private void List_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index < 0 || e.Index >= items.Count)
                return;
            e.DrawBackground();
            var item = items[e.Index];
            var box = CheckBoxBounds(e.Bounds);
            if (item.Checked.HasValue)
                CheckBoxRenderer.DrawCheckBox(e.Graphics, box.Location, item.Checked.Value ? CheckBoxState.CheckedNormal : CheckBoxState.UncheckedNormal);
            var textBounds = new Rectangle(box.Right + 4, e.Bounds.Top, e.Bounds.Width - box.Right - 4, e.Bounds.Height);
            TextRenderer.DrawText(e.Graphics, GetItemText(e.Index), e.Font, textBounds, e.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            e.DrawFocusRectangle();
        }

        /// <summary>
        /// A click on a check box flips it; a click elsewhere picks the item.
        /// </summary>
        private void List_MouseUp(object sender, MouseEventArgs e)
        {
            int index = list.IndexFromPoint(e.Location);
            if (index < 0 || index >= items.Count)
                return;
            var item = items[index];
            if (item.Checked.HasValue && CheckBoxBounds(list.GetItemRectangle(index)).Contains(e.Location))
            {
                var current = item.Checked.Value ? CheckState.Checked : CheckState.Unchecked;
                item.Checked = !item.Checked.Value;
                list.Invalidate(list.GetItemRectangle(index));
                ItemCheckChanged?.Invoke(this, new ItemCheckEventArgs(index, item.Checked.Value ? CheckState.Checked : CheckState.Unchecked, current));
                return;
            }
            ItemClicked?.Invoke(this, EventArgs.Empty);
        }

        private void List_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Delete)
                return;
            foreach (int index in list.SelectedIndices.Cast<int>().OrderByDescending(i => i).ToList())
            {
                if (index == LockedItemIndex)
                    continue;
                items.RemoveAt(index);
                list.Items.RemoveAt(index);
                if (LockedItemIndex > index)
                    LockedItemIndex--;
                ItemRemoved?.Invoke(this, new ItemIndexEventArgs(index));
            }
        }
    }

    /// <summary>
    /// Tool strip item hosting an ArrayManager.
    /// </summary>
    internal class ArrayManagerStripItem : ToolStripControlHost
    {
        public ArrayManagerStripItem()
            : base(new ArrayManager())
        {
            AutoSize = false;
            Margin = Padding.Empty;
            Padding = Padding.Empty;
        }

        public ArrayManager ArrayManager => (ArrayManager)Control;
    }
}
