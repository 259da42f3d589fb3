/*
 * Shows or hides registered tool strip items and controls according to a Tab value used as bit
 * flags. Each entry stores a mask, and ShowControls makes an entry visible exactly when its mask
 * shares at least one bit with the given tab. Both kinds of entry sit behind one private
 * interface, so a single loop handles them.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.DeepLearning.Controls.SampleEditor {
    internal class VisibilityManager
    {
        [DebuggerDisplay("{Item.Text} - {Mask}")]
        private class VisibleStripElement : IVisibleElement
        {
            public VisibleStripElement(ToolStripItem item, Tab mask)
            {
                Item = item;
                Mask = mask;
            }

            public ToolStripItem Item { get; set; }

            public Tab Mask { get; set; }

            public void SetVisible(bool state)
            {
                Item.Visible = state;
            }
        }

        [DebuggerDisplay("{Item.Text} - {Mask}")]
        private class VisibleControlElement : IVisibleElement
        {
            public VisibleControlElement(Control item, Tab mask)
            {
                Item = item;
                Mask = mask;
            }

            public Control Item { get; set; }

            public Tab Mask { get; set; }

            public void SetVisible(bool state)
            {
                if (Item.Visible != state)
                {
                    Item.Visible = state;
                }
            }
        }

        private interface IVisibleElement
        {
            Tab Mask { get; set; }

            void SetVisible(bool state);
        }

        private readonly List<IVisibleElement> elements = new List<IVisibleElement>();

        /// <summary>
        /// With negate set, the stored mask is the bitwise complement, so the item appears on every
        /// tab except those in mask. Example: mask A negated is visible for any tab value lacking
        /// bit A.
        /// </summary>
        public void AddItem(ToolStripItem item, Tab mask, bool negate = false)
        {
            Tab realMask = mask;
            if (negate)
            {
                realMask = (Tab) ~mask;
            }
            elements.Add(new VisibleStripElement(item, realMask));
        }


        public void AddItem(Control item, Tab mask, bool negate = false)
        {
            Tab realMask = mask;
            if (negate)
            {
                realMask = (Tab)~mask;
            }
            elements.Add(new VisibleControlElement(item, realMask));
        }

        public void ShowControls(Tab newTab)
        {
            foreach (var element in elements)
            {
                bool state = (element.Mask & newTab) != 0;
                element.SetVisible(state);
            }
        }

        /// <summary>
        /// Matches only tool strip entries, by reference; control entries are not removed here.
        /// </summary>
        public void Remove(ToolStripItem item)
        {
            elements.RemoveAll(e => ((e as VisibleStripElement)?.Item) == item);
        }
    }
}
