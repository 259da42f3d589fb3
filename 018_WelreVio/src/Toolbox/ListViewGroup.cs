/*
 * A collapsible group inside the custom ListView: a header bar and a list of elements laid out on
 * a grid beneath it. Align computes the bar rectangle, lays out each element and stores the
 * group's bounds in content coordinates. Bounds returns them shifted by the scroll value, so mouse
 * handlers convert control points to group-local points before hit-testing the bar or elements,
 * and painting translates by the same offset. Selection is either the bar or one element, and
 * arrow keys move it across the grid, to the bar, or to neighbouring groups through the parent's
 * SelectNextGroup and SelectPreviousGroup.
 */
using WelreVio.Properties;
using System.Linq;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace WelreVio.Toolbox
{
    public class ListViewGroup : ITooltipProvider
    {
        public bool Visible { get; internal set; } = true;
        /// <summary>
        /// TextOnly draws bold text followed by a rule, SmallHeader a compact filled strip, and
        /// Normal an outlined bar with a plus/minus toggle icon.
        /// </summary>
        public enum ListViewHeaderStyle { Normal, TextOnly, SmallHeader }

        private const int BarPadding = 2;
        private const int ItemPadding = 1;
        private string m_name;
        private readonly ListView m_parent;
        private Rectangle m_bounds;
        private readonly List<ListViewElementBase> m_elements = new List<ListViewElementBase>();
        private Rectangle m_barRectangle;
        private bool m_barHovered = false;
        private bool m_barSelected = false;
        private ListViewElementBase m_hovered = null;
        private ListViewElementBase m_selectedItem = null;
        private readonly StringFormat m_format;
        private readonly StringFormat m_smallFormat;
        private ListViewHeaderStyle m_headerStyle = ListViewHeaderStyle.Normal;
        private readonly AccessibleObject m_accessibleObject;
        private bool alwaysOpen = false;

        /// <summary>
        /// Unscaled height; callers pass it through Scale before using it as pixels.
        /// </summary>
        private int BarHeight
        {
            get
            {
                if (m_headerStyle == ListViewHeaderStyle.SmallHeader)
                    return 14;
                return 18;
            }
        }

        public AccessibleObject AccesibilityObject { get { return m_accessibleObject; } }
        /// <summary>
        /// Only a real change triggers a relayout; groups start collapsed (see the field below).
        /// </summary>
        public bool Collapsed { get => collapsed; set { if (value != collapsed) { collapsed = value; m_parent.RealignElements(); } } }
        public ListView Parent => m_parent;
        /// <summary>
        /// m_bounds is stored in content coordinates and returned in view coordinates, e.g. stored
        /// Y 200 with ScrollValue 50 gives Bounds.Y 150.
        /// </summary>
        public Rectangle Bounds { get => new Rectangle(m_bounds.X, m_bounds.Y - m_parent.ScrollValue, m_bounds.Width, m_bounds.Height); private set => m_bounds = value; }
        public string Tip { get; set; }
        public int ItemsCount { get => m_elements.Count; }
        /// <summary>
        /// An always-open group hides the toggle icon and ignores bar clicks, so it cannot be
        /// collapsed with the mouse.
        /// </summary>
        public bool AlwaysOpen { get => alwaysOpen; set { if (value != alwaysOpen) { alwaysOpen = value; m_parent.RealignElements(); m_parent.Invalidate(); } } }
        public IList<ListViewElementBase> Elements => m_elements;
        public ListViewHeaderStyle HeaderStyle { get => m_headerStyle; set { if (value != m_headerStyle) { m_headerStyle = value; if (m_parent != null) m_parent.Invalidate(); } } }
        private bool collapsed = true;

        public ListViewGroup(ListView parent, string name)
        {
            m_parent = parent;
            m_name = name;
            // m_format centres text vertically for the taller bars; m_smallFormat top-aligns it
            // for the small header. Both trim with an ellipsis on a single line.
            m_format = new StringFormat
            {
                LineAlignment = StringAlignment.Center,
                Trimming = StringTrimming.EllipsisCharacter,
                FormatFlags = StringFormatFlags.NoWrap
            };
            m_smallFormat = new StringFormat
            {
                LineAlignment = StringAlignment.Near,
                Trimming = StringTrimming.EllipsisCharacter,
                FormatFlags = StringFormatFlags.NoWrap
            };
            m_accessibleObject = new ListViewGroupAccessibleObject(parent, this);
        }

        public ListViewElementBase AddItem(string newName, System.Drawing.Image img = null)
        {
            // This overload builds the element and relayouts at once; the overload below only
            // attaches an existing element and reassigns its Parent, without any relayout.
            var le = new ListViewElement(m_parent, newName, img, false);
            m_elements.Add(le);
            le.ParentGroup = this;
            m_parent.RealignElements();
            return le;
        }

        public ListViewElementBase AddItem(ListViewElement element)
        {
            m_elements.Add(element);
            element.Parent = m_parent;
            element.ParentGroup = this;
            return element;
        }

        public string Name { get => m_name; set { if (m_name != value) { m_name = value; if (m_parent != null) m_parent.Invalidate(); } } }

        /// <summary>
        /// Clears bar hover and forwards the leave to the hovered element so neither stays
        /// highlighted after the pointer exits.
        /// </summary>
        public void OnMouseLeave(MouseEventArgs e)
        {
            if (m_barHovered)
            {
                m_barHovered = false;
                m_parent.StopToolTipTimer();
                m_parent.Invalidate();
            }

            if (m_hovered != null)
            {
                m_hovered.OnMouseLeave(e);
                m_hovered = null;
            }
        }

        public void OnMouseMove(MouseEventArgs e)
        {
            // Bar and element rectangles are group-local, so the control point is shifted by the
            // group's on-screen origin before hit-testing.
            Point newLocation = new Point(e.Location.X - Bounds.X, e.Location.Y - Bounds.Y);
            bool barHit = m_barRectangle.Contains(newLocation);

            if (m_barHovered && !barHit)
            {
                m_barHovered = false;
                m_parent.StopToolTipTimer();
                m_parent.Invalidate();
            }

            // Hovering the bar takes hover away from any element and starts the group's own
            // tooltip, which shows Name.
            if (barHit)
            {
                if (m_hovered != null)
                {
                    m_hovered.OnMouseLeave(e);
                    m_hovered = null;
                }
                m_parent.Invalidate();
                m_barHovered = true;

                m_parent.StartToolTipTimer(this);
            }
            else
            {
                if (Collapsed)
                    return;
                // Elements are skipped while collapsed; the first element whose rectangle contains
                // the point wins.
                ListViewElementBase newlyHovered = m_elements.FirstOrDefault(element => element.Bounds.Contains(newLocation));

                if (m_hovered != null && newlyHovered != m_hovered)
                    m_hovered.OnMouseLeave(e);
                // While the left button is held, moves keep going to the element already in
                // m_hovered and m_hovered is not replaced, so a press-and-drag stays with the
                // element it started on.
                if (e.Button == MouseButtons.Left && m_hovered != null)
                    m_hovered.OnMouseMove(e);
                else if (newlyHovered != null)
                {
                    m_hovered = newlyHovered;
                    m_hovered.OnMouseMove(e);
                }
            }
        }

        public void OnMouseDown(MouseEventArgs e)
        {
            Point newLocation = new Point(e.Location.X - Bounds.X, e.Location.Y - Bounds.Y);

            // A bar click toggles the group and then selects the bar through Select(null).
            if (m_barRectangle.Contains(newLocation) && !AlwaysOpen)
            {
                Collapsed = !Collapsed;
                m_hovered = null;
                Select(null);
                m_parent.RealignElements();
                m_parent.Invalidate();
            }
            else
            {
                if (!Collapsed)
                {
                    var itemAtLocation = m_elements.FirstOrDefault(element => element.Bounds.Contains(newLocation));
                    // In an always-open group a click on empty space leaves the selection as it
                    // is; otherwise a null hit reaches Select(null) and selects the bar.
                    if (AlwaysOpen && itemAtLocation == null)
                        return;
                    if (itemAtLocation != m_selectedItem)
                        Deselect();

                    Select(itemAtLocation);
                }
            }
        }

        public void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            // The translation is saved and restored so it does not carry over to the next group
            // painted on the same Graphics.
            var state = g.Save();
            g.TranslateTransform(Bounds.X, Bounds.Y);
            DrawBar(g);
            if (!Collapsed)
            {
                foreach (var element in m_elements)
                    element.OnPaint(e, Bounds);
            }
            g.Restore(state);
        }

        public virtual string ToolTip => Name;

        protected void DrawBar(Graphics g)
        {
            switch (m_headerStyle)
            {
                case ListViewHeaderStyle.TextOnly:
                    DrawStandardBar(g);
                    break;
                case ListViewHeaderStyle.SmallHeader:
                    DrawSmallBar(g);
                    break;
                default:
                    DrawNormalBar(g);
                    break;
            }
        }

        /// <summary>
        /// Truncates, e.g. 18 at DpiScale 1.5 gives 27, and 9 at 1.25 gives 11.
        /// </summary>
        private int Scale(int n)
        {
            return (int)(n * m_parent.DpiScale);
        }

        protected void DrawSmallBar(Graphics g)
        {
            var newRect = m_barRectangle;
            newRect.X += 2;
            var brush = m_barHovered ? SystemBrushes.HotTrack : SystemBrushes.ControlLight;
            // The whole bar is filled, but the text rectangle starts 2 pixels in.
            g.FillRectangle(brush, m_barRectangle);
            g.DrawString(m_name, m_parent.SmallFont, SystemBrushes.ControlText, newRect, m_smallFormat);
        }

        protected void DrawStandardBar(Graphics g)
        {
            var newRect = m_barRectangle;
            newRect.X += 6;
            newRect.Width -= 6;
            // The measured width, plus a scaled 10-pixel gap, decides where the rule starts; it
            // runs to 10 scaled pixels short of the bar's right edge, centred vertically.
            int endOfText = (int)g.MeasureString(m_name, m_parent.BoldFont).Width;
            g.DrawString(m_name, m_parent.BoldFont, SystemBrushes.ControlText, newRect, m_format);
            int middle = m_barRectangle.Height / 2 + m_barRectangle.Y;

            g.DrawLine(Pens.Black,
                m_barRectangle.X + endOfText + Scale(10), middle,
                m_barRectangle.X + m_barRectangle.Width - Scale(10), middle);
        }

        protected void DrawNormalBar(Graphics g)
        {
            Brush brush = SystemBrushes.Control;
            if (m_barHovered)
                brush = SystemBrushes.HotTrack;

            // The clipped-corner outline is filled, then drawn with the highlight pen when the bar
            // is selected and with the inactive border pen when it is neither selected nor
            // hovered.
            g.FillPolygon(brush, getItemOutlinePath(m_barRectangle), FillMode.Winding);

            if (m_barSelected)
                g.DrawPolygon(SystemPens.Highlight, getItemOutlinePath(m_barRectangle));

            if (!m_barSelected && !m_barHovered)
                g.DrawPolygon(SystemPens.InactiveBorder, getItemOutlinePath(m_barRectangle));

            if (!AlwaysOpen)
            {
                var toggleButton = Collapsed ? Properties.Resources.plus : Properties.Resources.minus;
                // The 9-pixel icon is centred in the unscaled bar height, (18 - 9) / 2 = 4 with
                // integer division, before scaling.
                g.DrawImage(toggleButton, Scale(6), Scale((BarHeight - 9) / 2), Scale(9), Scale(9));
            }
            var newRect = m_barRectangle;
            // Text starts after the toggle icon at 15, or at 6 when no icon is drawn.
            int barOffset = Scale(!AlwaysOpen ? 15 : 6);
            newRect.X += barOffset;
            newRect.Width -= barOffset;

            g.DrawString(m_name, m_parent.Font, SystemBrushes.ControlText, newRect, m_format);
        }

        /// <summary>
        /// Arrow keys mean different things depending on whether the bar or an element holds the
        /// selection.
        /// </summary>
        internal void OnKeyDown(KeyEventArgs e)
        {
            if (m_barSelected)
                BarKeyPressed(e);
            else
                ElementKeyPressed(e);
        }

        private void ElementKeyPressed(KeyEventArgs e)
        {
            if (m_selectedItem == null)
                return;

            // maxX + 1 is treated as the column count, so up and down step that many list
            // positions; with 3 columns (X 0..2), index 4 moves up to 1 and down to 7. This relies
            // on the list order matching the row-by-row layout.
            int maxRow = m_elements.Max((m) => m.GridPoint.Y);
            int maxX = m_elements.Max((m) => m.GridPoint.X);
            int selectedItemIndex = m_elements.IndexOf(m_selectedItem);

            switch (e.KeyCode)
            {
                case Keys.Up:
                    if (m_selectedItem.GridPoint.Y == 0)
                    {
                        if (!AlwaysOpen)
                        {
                            m_barSelected = true;
                            m_selectedItem.Deselect();
                            m_selectedItem = null;
                            // Scrolls so the bar, at its content Y and scaled height, comes into
                            // view.
                            m_parent.ScrollY(m_bounds.Y, Scale(BarHeight));
                        }
                        else
                            m_parent.SelectPreviousGroup(false);
                    }
                    else
                    {
                        Select(m_elements[selectedItemIndex - maxX - 1]);
                    }
                    break;
                case Keys.Down:
                    // Down leaves the group from the last row, or when the slot below is empty in
                    // a short final row, e.g. index 5 of 7 items with 3 columns gives 5 + 3 = 8 >=
                    // 7.
                    if (m_selectedItem.GridPoint.Y == maxRow || selectedItemIndex + maxX + 1 >= m_elements.Count)
                        m_parent.SelectNextGroup(false);
                    else
                        Select(m_elements[selectedItemIndex + maxX + 1]);
                    break;
                case Keys.Left:
                    // From the first element, Left goes to the bar, or to the previous group when
                    // there is no selectable bar.
                    if (selectedItemIndex == 0)
                    {
                        if (!AlwaysOpen)
                        {
                            m_barSelected = true;
                            m_selectedItem.Deselect();
                            m_selectedItem = null;
                        }
                        else
                            m_parent.SelectPreviousGroup(false);
                    }
                    else
                        Select(m_elements[selectedItemIndex - 1]);
                    break;
                case Keys.Right:
                    if (selectedItemIndex == m_elements.Count - 1)
                        m_parent.SelectNextGroup(false);
                    else
                        Select(m_elements[selectedItemIndex + 1]);
                    break;
                default:
                    // Other keys go to the element, where Return raises activation.
                    m_selectedItem.OnKeyDown(e);
                    break;
            }
        }

        private void BarKeyPressed(KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Up:
                    m_parent.SelectPreviousGroup(true);
                    break;
                case Keys.Down:
                    if (m_elements.Count > 0 && !Collapsed)
                        Select(m_elements.First());
                    else
                        m_parent.SelectNextGroup(true);
                    break;
                // On a collapsed group Right first expands it; a second press enters the first
                // element, or moves to the next group when the group is empty.
                case Keys.Right:
                    if (Collapsed && !AlwaysOpen)
                    {
                        Collapsed = false;
                        m_parent.Invalidate();
                    }
                    else if (m_elements.Count > 0 && !Collapsed)
                        Select(m_elements.First());
                    else if (!Collapsed)
                        m_parent.SelectNextGroup(true);
                    break;
                case Keys.Left:
                    // Left collapses an expanded group, doing nothing if it is always open, and
                    // from a collapsed group moves to the previous group.
                    if (!Collapsed)
                    {
                        if (!AlwaysOpen)
                        {
                            Collapsed = true;
                            m_parent.Invalidate();
                        }
                    }
                    else
                        m_parent.SelectPreviousGroup(true);
                    break;
                case Keys.Space:
                    // The Collapsed setter already relayouts the list; Invalidate repaints it.
                    Collapsed = !Collapsed;
                    m_parent.Invalidate();
                    break;
                default:
                    break;
            }
        }

        internal void OnKeyPress(KeyPressEventArgs e)
        {
        }

        internal void OnMouseDoubleClick(MouseEventArgs e)
        {
            Point newLocation = new Point(e.Location.X - Bounds.X, e.Location.Y - Bounds.Y);

            // Double-clicks on the bar do nothing here; only a hit element receives them.
            var item = m_elements.FirstOrDefault(element => element.Bounds.Contains(newLocation));
            if (item != null)
                item.OnMouseDoubleClick(e);
        }

        /// <summary>
        /// The element's flag is cleared but m_selectedItem keeps its reference; a later Deselect
        /// on that element returns early.
        /// </summary>
        public void Deselect()
        {
            if (m_selectedItem != null)
                m_selectedItem.Deselect();
            if (m_barSelected)
            {
                m_barSelected = false;
                m_parent.Invalidate();
            }
        }

        public void Select(ListViewElementBase item)
        {
            if (item != null)
            {
                if (m_selectedItem != null)
                    m_selectedItem.Deselect();
                item.Select();
                m_selectedItem = item;
                m_parent.SelectGroup(this);
                m_barSelected = false;
                // The target is in content coordinates: Bounds.Y + ScrollValue undoes the scroll
                // shift, then the element's group-local Y is added, e.g. 150 + 50 + 40 = 240.
                m_parent.ScrollY(Bounds.Y + m_parent.ScrollValue + item.Bounds.Y, item.Bounds.Height);
            }
            else
            {
                // Always-open groups never select their bar, so a null request is ignored.
                if (AlwaysOpen)
                    return;
                if (m_selectedItem != null)
                    m_selectedItem.Deselect();
                m_selectedItem = null;
                m_barSelected = true;
                m_parent.SelectGroup(this);
                m_parent.Invalidate();
                // Brings the whole group into view, not only the bar.
                m_parent.ScrollY(Bounds.Y + m_parent.ScrollValue, Bounds.Height);
            }
        }

        /// <summary>
        /// A rectangle outline with each corner cut by one pixel, closed by repeating the first
        /// point.
        /// </summary>
        private Point[] getItemOutlinePath(Rectangle rect)
        {
            // Building outline path
            var start = new Point(rect.X, rect.Y);
            var end = new Point(rect.Right, rect.Bottom);

            return new Point[]{
                new Point(start.X + 1, start.Y),
                new Point(end.X - 1, start.Y),
                new Point(end.X - 1, start.Y + 1),
                new Point(end.X, start.Y + 1),
                new Point(end.X, end.Y - 1),
                new Point(end.X - 1, end.Y - 1),
                new Point(end.X - 1, end.Y),
                new Point(start.X + 1, end.Y),
                new Point(start.X + 1, end.Y - 1),
                new Point(start.X, end.Y - 1),
                new Point(start.X, start.Y + 1),
                new Point(start.X + 1, start.Y + 1),
                new Point(start.X + 1, start.Y)
            };
        }

        /// <summary>
        /// Lays the group out from lastPos and returns lastPos moved down by the group's height, or
        /// null with empty bounds when the group is hidden.
        /// </summary>
        internal Point? Align(Point location, Point lastPos)
        {
            if (!Visible)
            {
                Bounds = new Rectangle();
                return null;
            }
            using (var g = m_parent.CreateGraphics())
            {
                var barLocX = m_headerStyle == ListViewHeaderStyle.SmallHeader ? 0 : 3;
                // Normal and text-only bars are inset 3 pixels on each side; every style leaves
                // room for the scroll bar.
                var barWidth = m_parent.Width - (m_headerStyle == ListViewHeaderStyle.SmallHeader ? 0 : 6) - m_parent.ScrollWidth;
                m_barRectangle = new Rectangle(barLocX, 0, barWidth, Scale(BarHeight));

     
                var initialY = lastPos.Y;
                lastPos.Y += Scale(BarHeight);

                if (!Collapsed)
                {
                    int elementsPerRow = 0;
                    Point lastGridePoint = new Point(-1, 0);

                    // The first element starts at the scaled ElementsOffset, one pixel below the
                    // bar, in group-local coordinates.
                    Rectangle last = new Rectangle(
                        Scale(m_parent.ElementsOffset),
                        Scale(BarHeight) + 1,
                        0, 0);

                    foreach (var element in m_elements)
                        last = element.Align(g, lastPos, last, ref lastGridePoint, ref elementsPerRow);

                    var lastElement = m_elements.LastOrDefault();
                    int maxHeight = last.Height;
                    if (lastElement != null)
                    {
                        // Tallest height per grid row; the array is sized from the last element's
                        // row, and the last row's height becomes maxHeight.
                        int[] heights = new int[lastElement.GridPoint.Y + 1];
                        foreach (var element in Elements)
                            heights[element.GridPoint.Y] = Math.Max(heights[element.GridPoint.Y], element.Bounds.Height);
                        foreach (var element in Elements)
                            element.SetHeight(heights[element.GridPoint.Y]);
                        maxHeight = heights.Last();
                    }
                    //adjust the Y delta
                    lastPos.Y += last.Y + maxHeight - Scale(BarHeight);
                }

                // Collapsed groups get 2 scaled pixels of spacing, and text-only headers a further
                // 5.
                if (Collapsed)
                    lastPos.Y += Scale(2);

                if (m_headerStyle == ListViewHeaderStyle.TextOnly)
                    lastPos.Y += Scale(5);

                // Stored unscrolled; the Bounds getter applies ScrollValue on read.
                Bounds = new Rectangle(0, initialY, m_parent.Width, lastPos.Y - initialY);
            }
            return lastPos;
        }

        /// <summary>
        /// Returns null for an empty group without changing the selection.
        /// </summary>
        internal ListViewElementBase SelectFirst()
        {
            if (m_elements.Count > 0)
                Select(m_elements.First());
            return m_elements.FirstOrDefault();
        }

        internal ListViewElementBase SelectLast()
        {
            if (m_elements.Count > 0)
                Select(m_elements.Last());
            return m_elements.LastOrDefault();
        }

        internal ListViewElementBase SelectByName(string searchPhrase, bool ignoreNewLines = false)
        {
            // A whitespace-only phrase matches nothing.
            if (string.IsNullOrEmpty(searchPhrase.Trim()))
                return null;
            if (ignoreNewLines)
            {
                // CR and LF are removed from each name before a case-insensitive ordinal prefix
                // match; the first match is selected.
                var resultIgnoreNewLines = m_elements.FirstOrDefault(e => e.Name.Replace("\n", "").Replace("\r", "").StartsWith(searchPhrase, StringComparison.OrdinalIgnoreCase));
                if (resultIgnoreNewLines != null)
                    Select(resultIgnoreNewLines);
                return resultIgnoreNewLines;
            }
            var result = m_elements.FirstOrDefault(e => e.Name.StartsWith(searchPhrase, StringComparison.OrdinalIgnoreCase));
            if (result != null)
                Select(result);
            return result;
        }

        internal void Sort()
        {
            // Culture-sensitive name order; sorting neither relayouts nor repaints.
            m_elements.Sort((a, b) => a.Name.CompareTo(b.Name));
        }

        internal void Sort(Comparison<ListViewElementBase> comparison)
        {
            m_elements.Sort(comparison);
        }

        internal bool OnHelpRequested()
        {
            // With no selected element the request is "@" plus the group name; otherwise the group
            // name, a colon and the element's HelpDescription, e.g. "Shapes:Circle".
            if (m_selectedItem == null)
                m_parent.HelpServerRequest("@" + Name);
            else
                m_parent.HelpServerRequest(Name + ":" + m_selectedItem.HelpDescription);
            return true;
        }
    }

    /// <summary>
    /// Exposes a group to accessibility clients, with its elements' accessibility objects as
    /// children.
    /// </summary>
    public class ListViewGroupAccessibleObject : Control.ControlAccessibleObject
    {
        private readonly ListViewGroup group;

        public ListViewGroupAccessibleObject(Control ownerControl, ListViewGroup group) : base(ownerControl)
        {
            this.group = group;
        }

        public override Rectangle Bounds
        {
            get
            {
                // group.Bounds is already scroll-adjusted control space, so only the conversion to
                // screen coordinates remains.
                var point = group.Bounds.Location;
                if (group.Parent != null)
                    point = group.Parent.PointToScreen(point);
                return new Rectangle(point, group.Bounds.Size);
            }
        }

        public override string Name => "ListViewGroup: " + group.Name;

        public override AccessibleObject GetChild(int index)
        {
            return group.Elements[index].AccessibilityObject;
        }

        public override int GetChildCount()
        {
            return group.Elements.Count;
        }
    }
}
