using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ZENLEVIO.Controls
{
    public sealed class CyclicValueSelector<T> : ToolStripSplitButton
    {
        private T value;

        public event Action ValueChanged;

        /// <summary>
        /// Index of the currently selected drop-down item; -1 while none has been selected.
        /// </summary>
        private int current = -1;

        public CyclicValueSelector()
        {
            DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
        }

        public T Value
        {
            get { return value; }
            private set
            {
                T prevValue = this.value;
                this.value = value;
                // ValueChanged is raised only when the value really changes. Picking the current
                // value again raises nothing.
                if (!Equals(prevValue, value))
                    ValueChanged?.Invoke();
            }
        }

        public void Clear()
        {
            DropDownItems.Clear();
        }

        public void Add(string text, Image image, T val, string tooltip = null)
        {
            ToolStripItem item = DropDownItems.Add(text, image);
            item.Tag = val;
            item.ToolTipText = tooltip;
            // The position is captured when the item is added. Removing items individually would
            // make these captured positions wrong; Clear empties the list but leaves current
            // unchanged.
            int id = DropDownItems.Count - 1;

            item.Click += (sender, args) =>
            {
                current = id;
                Value = (T)DropDownItems[current].Tag;
                ShowCurrent();
            };
        }

        protected override void OnButtonClick(EventArgs e)
        {
            if (DropDownItems.Count == 0)
                return;

            // Wraps from the last item, or from past it when Clear left current beyond a shorter
            // list, back to the first. Starting from -1, the first click selects item 0.
            if (current >= DropDownItems.Count-1)
            {
                current = 0;
            }
            else
            {
                current++;
            }

            Value = (T)DropDownItems[current].Tag;

            ShowCurrent();
        }

        /// <summary>
        /// Selects the item that holds the given value; nothing changes when no item holds it.
        /// </summary>
        public void SetIndex(T val)
        {
            for (int i = 0; i < DropDownItems.Count; i++)
            {
                if (Equals(DropDownItems[i].Tag, val))
                {
                    current = i;
                    Value = val;
                    ShowCurrent();
                    return;
                }
            }
        }

        private void ShowCurrent()
        {
            Image = DropDownItems[current].Image;
            Text = DropDownItems[current].Text;
        }

        public void AdjustSizeToContent()
        {
            // The bitmap exists only to supply a Graphics for measuring text.
            using (Bitmap bmp = new Bitmap(300, 100))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    int width = Width;
                    foreach (ToolStripItem item in DropDownItems.OfType<ToolStripItem>())
                    {
                        SizeF size = g.MeasureString(item.Text, Font);
                        // Reserves room the size of Height for the image and 2 more pixels. The
                        // width never shrinks.
                        width = Math.Max(width, (int)size.Width + Height + 2);
                    }
                    Width = width;
                }
            }
        }
    }
}
