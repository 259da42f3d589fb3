/*
 * Defines the toolbox's list entries. There is an item set that holds grouped repository item sets
 * and a column count, a group with a fixed tooltip and an optional small header, and list elements
 * that carry the item set. The elements draw themselves compactly in small view and start a
 * drag-and-drop once per left-button drag while selected. A virtual method builds the drag payload
 * as a type/object pair: the base element offers its item set as IGrouppedItemSet, and the command
 * subclass offers its command string instead. The drag flag resets when the mouse leaves the
 * element, so a new drag can start after it re-enters.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using WelreVio.Repository;

namespace WelreVio.Toolbox
{
    /// <summary>
    /// Payload carried by a filter element; Items holds the sets built by the toolbox, and
    /// ColumnCount comes from the element constructor, which defaults it to 4.
    /// </summary>
    public class FilterListviewItemSet : IGrouppedItemSet
    {
        public IList<IRepoItemsSet> Items
        {
            get;
            set;
        }

        public int ColumnCount
        {
            get;
            set;
        }
    }

    class FilterListViewGroup : ListViewGroup
    {
        /// <summary>
        /// Fixed at construction and returned by the ToolTip override.
        /// </summary>
        private readonly string tip;
        public override string ToolTip
        {
            get
            {
                return tip;
            }
        }
        /// <summary>
        /// smallMode switches the group to the small header style; otherwise the base header style
        /// is kept.
        /// </summary>
        public FilterListViewGroup(ListView parent, string name, string tip, bool smallMode)
            : base(parent, name)
        {
            this.tip = tip;

            if (smallMode)
            {
                HeaderStyle = ListViewHeaderStyle.SmallHeader;
            }
        }
    }

    class FilterListViewElement : ListViewElement
    {
        public FilterListviewItemSet ItemSet { get; } = new FilterListviewItemSet();

        private readonly string tip;
        public override string ToolTip
        {
            get
            {
                return tip;
            }
        }

        /// <summary>
        /// Set once a drag has started and cleared in OnMouseLeave, so OnMouseMove does not start a
        /// new drag on every move event while the button stays down.
        /// </summary>
        private bool DragStarted;

        readonly bool smallView;

        readonly string[] tags;
        public string[] Tags
        {
            get { return tags; }
        }

        public FilterListViewElement(ListView parent, string name, string tip, Image img, IList<IRepoItemsSet> items, bool smallView, bool noLite, string[] tags, int columnCount = 4)
            : base(parent, name, img, noLite)
        {
            this.smallView = smallView;
            this.tags = tags;

            // Default text height is 48; small view zeroes the text area and uses a 20x20 image
            // with padding 2, so only the icon takes space.
            TextHeight = 48;
            if (smallView)
            {
                TextWidth = 0;
                TextHeight = 0;
                ImageWidth = 20;
                ImageHeight = 20;
                Padding = 2;
            }

            this.tip = tip;

            // items may be null, because the command subclass passes null.
            ItemSet.Items = items;
            ItemSet.ColumnCount = columnCount;
        }

        public override void OnMouseLeave(MouseEventArgs e)
        {
            DragStarted = false;
            base.OnMouseLeave(e);
        }

        public override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // Drags start only from an element that is already selected and only while the left
            // button is held.
            if (!Selected || e.Button != MouseButtons.Left) return;

            var data = CreateDragAndDropData();

            //start dragging only once
            if (!DragStarted)
            {
                Parent.StartDragDrop(data);
                DragStarted = true;
            }
        }

        /// <summary>
        /// Returns the (type, payload) pair handed to Parent.StartDragDrop; subclasses override it
        /// to change what is dragged.
        /// </summary>
        protected virtual Tuple<Type, object> CreateDragAndDropData()
        {
            return Tuple.Create(typeof(IGrouppedItemSet), (object)ItemSet);
        }

        public override void OnPaint(PaintEventArgs e, Rectangle parentBounds)
        {
            // Outside small view the base painting is used unchanged; the code below draws only
            // the icon.
            if (!smallView)
            {
                base.OnPaint(e, parentBounds);
                return;
            }

            // Bounds is relative to the parent, so it is offset by parentBounds before the test
            // against the clip rectangle; elements outside the clip are skipped.
            var bounds = Bounds;
            bounds.X += parentBounds.X;
            bounds.Y += parentBounds.Y;

            if (!bounds.IntersectsWith(e.ClipRectangle))
            {
                return;
            }

            // Saves the graphics state so that Restore undoes the translation below before the
            // next element paints.
            var state = e.Graphics.Save();

            if (Selected)
                e.Graphics.FillRectangle(SystemBrushes.Highlight, BackgroundRect);
            // Hover is filled after selection, so it covers the highlight when both are set.
            if (Hovered)
                e.Graphics.FillRectangle(SystemBrushes.HotTrack, BackgroundRect);

            // Translates by the element's own Bounds so that ImageRectangle is drawn at the
            // element's position.
            e.Graphics.TranslateTransform(Bounds.X, Bounds.Y);

            if (Icon != null)
            {
                e.Graphics.DrawImage(Icon, ImageRectangle);
            }
            else
            {
                // With no icon, draws a red box with both diagonals in its place.
                e.Graphics.DrawRectangle(Pens.Red, ImageRectangle);
                e.Graphics.DrawLine(Pens.Red, ImageRectangle.Location, new Point(ImageRectangle.Right, ImageRectangle.Bottom));
                e.Graphics.DrawLine(Pens.Red, new Point(ImageRectangle.Right, ImageRectangle.Top), new Point(ImageRectangle.Left, ImageRectangle.Bottom));
            }

            e.Graphics.Restore(state);
        }
    }

    /// <summary>
    /// Element bound to a single command; it has no item sets and drags the command string.
    /// </summary>
    class CommandListViewElement : FilterListViewElement
    {
        readonly string command;
        public string Command
        {
            get { return command; }
        }

        /// <summary>
        /// Passes null items and noLite false to the base; the column count keeps its default of 4.
        /// </summary>
        public CommandListViewElement(ListView parent, string name, string command, Image img, string tip, bool smallIcon, string[] tags)  : base(parent, name, tip, img, null, smallIcon, false, tags)
        {
            this.command = command;
        }

        protected override Tuple<Type, object> CreateDragAndDropData()
        {
            return Tuple.Create(typeof(string), (object)command);
        }
    }
}
