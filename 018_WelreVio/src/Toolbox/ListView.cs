/*
 * A custom-drawn WinForms list that holds an ordered list of groups, paints them one below another
 * and sends mouse and keyboard input to either the group under the pointer or the active group.
 * RealignElements asks each group to align from the point where the previous group ended, then
 * sizes the vertical scroll bar from the summed group heights. hoveredGroup, activeGroup, the
 * scroll value and repaintingDisabled are shared by nearly every handler; while repainting is
 * disabled, painting, layout and invalidation are all skipped until EnableRepaint runs. The
 * control also does its own type-ahead search, double-click detection, owner-drawn tooltips and
 * drag start.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using TallaRo.Controls;
using TallaRo.ProgramEditor.Drawing;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace WelreVio.Toolbox
{
    public class ListView : UserControl
    {
        /// <summary>
        /// Raised by OnDragStart with the freshly built data object just before DoDragDrop begins.
        /// </summary>
        public event EventHandler<IDataObject> DragStart;

        public delegate void ElementEventHandler(object sender, ListViewElementBase element, bool doubleClick);

        /// <summary>
        /// A plain public delegate field rather than an event, so any holder of the control can
        /// replace or invoke the whole handler list; doubleClick tells the two kinds of activation
        /// apart.
        /// </summary>
        public ElementEventHandler ElementActivated;

        public ElementEventHandler ElementSelected;

        public delegate void LocalHelpRequestedEventHandler(object sender, string id);

        /// <summary>
        /// Invoked through HelpServerRequest; the id is empty when help is asked for with no active
        /// group.
        /// </summary>
        public LocalHelpRequestedEventHandler LocalHelpRequested;

        /// <summary>
        /// List order is the layout order, the paint order and the order that next/previous group
        /// navigation walks, with wrap-around at both ends.
        /// </summary>
        protected readonly System.Collections.Generic.List<ListViewGroup> groups = new System.Collections.Generic.List<ListViewGroup>();

        private readonly Font boldFont;

        private readonly Font smallFont;

        private readonly Font tooltipFont;

        /// <summary>
        /// Group last seen under the pointer; while the left button is held it keeps receiving
        /// moves even outside its bounds.
        /// </summary>
        private ListViewGroup hoveredGroup;

        /// <summary>
        /// Group that receives key presses, double clicks and help requests; SelectGroup is the
        /// normal way to change it.
        /// </summary>
        private ListViewGroup activeGroup;

        private readonly System.Windows.Forms.AccessibleObject accessibleInstance;

        private readonly Timer searchTimer;

        /// <summary>
        /// Characters typed for type-ahead search; searchTimer clears it 500 ms after the last
        /// search key.
        /// </summary>
        private string searchPhrase;

        private readonly ToolTip toolTip;

        private readonly Timer tooltipTimer;

        /// <summary>
        /// Last pointer position in client coordinates, used as the tooltip anchor.
        /// </summary>
        private Point mousePos;

        /// <summary>
        /// Element whose Name and ToolTip the owner-drawn tooltip measures and paints; cleared on
        /// mouse leave so the next hover restarts the delay.
        /// </summary>
        private ITooltipProvider lastTooltipObject;

        /// <summary>
        /// Runs for the system double-click time after the first press; its tick resets the click
        /// count.
        /// </summary>
        private readonly Timer doubleClickTimer;

        private readonly StringFormat tooltipFormat;

        /// <summary>
        /// Computed by CalculateToolboxSize and handed to the tooltip in toolTip_Popup.
        /// </summary>
        private Size tooltipSize;

        private readonly VScrollBar vScrollBar;

        private bool alwaysVisibleScrollbars;

        private System.ComponentModel.IContainer components;

        public Font BoldFont { get { return boldFont; } }

        public Font SmallFont { get { return smallFont; } }

        public int ElementsOffset { get; set; }

        public bool FixedIconSizes { get; set; }

        internal int ScrollValue
        {
            get
            {
                return vScrollBar.Value;
            }
            set
            {
                // Clamps to the range the scroll bar can show. With Maximum 1000 and LargeChange
                // 300 the range is 0..700, so 900 becomes 700 and -5 becomes 0; when Maximum is
                // below LargeChange the upper bound is 0.
                vScrollBar.Value = Math.Min(Math.Max(0, value), Math.Max(0, vScrollBar.Maximum - vScrollBar.LargeChange));
            }
        }

        /// <summary>
        /// Read-only wrapper, so callers such as the accessibility object can index and count
        /// groups but cannot add any.
        /// </summary>
        internal System.Collections.Generic.IList<ListViewGroup> Groups { get { return groups.AsReadOnly(); } }

        internal float DpiScale
        {
            get
            {
                return HighDPIHelper.RelativeDPI;
            }
        }

        public System.Windows.Forms.AccessibleObject AccessibleObject { get { return accessibleInstance; } }

        private const int toolTipMargin = 7;

        private const int toolTipTitlePadding = 10;

        private bool showTooltips = true;

        public bool ShowTooltips
        {
            get
            {
                return showTooltips;
            }
            set
            {
                showTooltips = value;
            }
        }

        public bool ScrollBarVisible { get { return vScrollBar.Visible; } }

        public bool AlwaysVisibleScrollBar
        {
            get
            {
                return alwaysVisibleScrollbars;
            }
            set
            {
                // When turned off, visibility follows Enabled again. Layout is redone only when
                // the value really changes, but the control is invalidated every time.
                bool oldValue = alwaysVisibleScrollbars;
                alwaysVisibleScrollbars = value;
                if (!alwaysVisibleScrollbars)
                {
                    vScrollBar.Visible = vScrollBar.Enabled;
                }
                else
                {
                    vScrollBar.Visible = true;
                }
                if (oldValue != value)
                    RealignElements();
                ForceInvalidate();
            }
        }

        /// <summary>
        /// Accessibility object that exposes each group's own accessibility object as a child, by
        /// index into Groups.
        /// </summary>
        public class ListViewAccessibleObject : Control.ControlAccessibleObject
        {
            private readonly ListView parent;

            public ListViewAccessibleObject(Control ownerControl, ListView parent) : base(ownerControl)
            {
                this.parent = parent;
            }

            public override string Name { get { return "ListView"; } }

            public override Rectangle Bounds
            {
                get
                {
                    return parent.Bounds;
                }
            }

            public override System.Windows.Forms.AccessibleObject Parent
            {
                get
                {
                    return null;
                }
            }

            public override AccessibleStates State
            {
                get
                {
                    return AccessibleStates.Selectable;
                }
            }

            public override System.Windows.Forms.AccessibleObject GetChild(int index)
            {
                return parent.Groups[index].AccesibilityObject;
            }

            public override int GetChildCount()
            {
                return parent.Groups.Count;
            }

            /// <summary>
            /// Returns this control's object or null, never a child group.
            /// </summary>
            public override System.Windows.Forms.AccessibleObject HitTest(int x, int y)
            {
                Point clientPoint = parent.PointToClient(new Point(x, y));
                if (!parent.Bounds.Contains(clientPoint))
                    return null;
                return this;
            }
        }

        public ListView()
        {
            // InitializeComponent runs first so that AutoScaleMode is set before the fonts below
            // are derived from Font: bold is 2 points larger, small is 1 point smaller.
            InitializeComponent();
            Init();
            accessibleInstance = new ListViewAccessibleObject(this, this);

            boldFont = new Font(Font.FontFamily, Font.SizeInPoints + 2, FontStyle.Bold);
            smallFont = new Font(Font.FontFamily, Font.SizeInPoints - 1);
            searchTimer = new Timer()
            {
                Enabled = false,
                Interval = 500,
            };
            tooltipFont = new Font(Font, FontStyle.Bold);
            searchTimer.Tick += (s, e) => searchPhrase = "";
            tooltipTimer = new Timer()
            {
                Enabled = false,
                Interval = (int)AVSSettings.Instance.Options.ProgramEditorSettings.ToolTipDelay
            };
            tooltipTimer.Tick += ToolTipTick;
            toolTip = new ToolTip()
            {
                OwnerDraw = true,
            };
            toolTip.Draw += toolTip_Draw;
            toolTip.Popup += toolTip_Popup;
            tooltipFormat = new StringFormat
            {
                FormatFlags = StringFormatFlags.FitBlackBox | StringFormatFlags.NoWrap
            };
            vScrollBar = new VScrollBar();
            Controls.Add(vScrollBar);
            vScrollBar.Dock = DockStyle.Right;
            vScrollBar.Scroll += vScrollBar_Scroll;
            // The standard double click is turned off because OnMouseDown counts presses itself
            // through doubleClickTimer.
            SetStyle(ControlStyles.StandardDoubleClick, false);
            doubleClickTimer = new Timer()
            {
                Interval = SystemInformation.DoubleClickTime
            };
            // Fires when the double-click time passes without a second nearby press, so the next
            // press counts as a first click again.
            doubleClickTimer.Tick += (object sender, EventArgs e) =>
            {
                doubleClickTimer.Stop();
                mouseDowns = 0;
                lastClick = Point.Empty;
            };
        }

        private void vScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            OnScroll(e);
        }

        /// <summary>
        /// Clears to BackColor, then paints each visible group in list order; OnPaint and
        /// RenderToFile both use it.
        /// </summary>
        protected void DrawListview(PaintEventArgs e)
        {

            e.Graphics.Clear(BackColor);

            foreach (ListViewGroup group in groups)
            {
                if (group.Visible)
                {
                    group.OnPaint(e);
                }
            }
        }

        /// <summary>
        /// Expands every group, lays them out, scrolls to the top and draws into a bitmap as wide
        /// as the control and as tall as the summed group heights, then saves it to path s.
        /// Collapsed states are not restored afterwards. With no groups h is 0, and the Bitmap
        /// constructor throws.
        /// </summary>
        protected void RenderToFile(String s)
        {
            int w = Width;

            foreach (ListViewGroup group in groups)
            {
                group.Collapsed = false;
            }
            RealignElements();
            // ScrollY(0, 0) leaves top at or below 0 and, since y is 0, sets the scroll value to
            // 0.
            ScrollY(0, 0);
            int h = groups.Sum(group => group.Bounds.Height);
            using (Bitmap b = new Bitmap(w, h))
            {
                PaintEventArgs e = new PaintEventArgs(Graphics.FromImage(b), new Rectangle(0, 0, w, h));
                DrawListview(e);
                b.Save(s);
            }
        }

        private bool repaintingDisabled;

        protected override void OnPaint(PaintEventArgs e)
        {
            // Skipped while repainting is disabled so a batch of changes doesn't paint half-built
            // groups.
            if (repaintingDisabled)
            {
                return;
            }
            DrawListview(e);
            base.OnPaint(e);
        }

        protected override void OnResize(EventArgs e)
        {
            RealignElements();
            ForceInvalidate();
            base.OnResize(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (vScrollBar.Enabled)
            {
                // One wheel notch is usually a Delta of 120, so the list moves by 60 pixels; a
                // positive delta scrolls up. Example: ScrollValue 200 with Delta 120 gives 140.
                ScrollValue = (int)(ScrollValue - e.Delta * 0.5);
                RealignElements();
                ForceInvalidate();
            }

            base.OnMouseWheel(e);
        }

        /// <summary>
        /// Returns the squared distance, so the threshold of 3 in OnMouseDown is in squared pixels:
        /// (0,0) to (1,1) gives 2 and still counts as the same spot, while (2,0) gives 4 and does
        /// not.
        /// </summary>
        private int Distance(Point a, Point b)
        {
            return ((a.X - b.X) * (a.X - b.X)) + ((a.Y - b.Y) * (a.Y - b.Y));
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            mousePos = e.Location;
            // While the left button is held, moves go only to the hovered group, so a drag keeps
            // its group even outside that group's bounds.
            if (e.Button == MouseButtons.Left && hoveredGroup != null)
            {
                hoveredGroup.OnMouseMove(e);
                return;
            }
            // Groups are searched in list order; leaving a group sends it OnMouseLeave before the
            // new group gets the move.
            ListViewGroup gr = groups.FirstOrDefault(group => group.Bounds.Contains(e.Location));
            if (hoveredGroup != null && gr != hoveredGroup)
            {
                hoveredGroup.OnMouseLeave(e);
            }
            if (gr != null)
            {
                gr.OnMouseMove(e);
                hoveredGroup = gr;
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Only the first group whose bounds contain the point gets the press.
            foreach (ListViewGroup group in groups)
            {
                if (group.Bounds.Contains(e.Location))
                {
                    group.OnMouseDown(e);
                    break;
                }
            }
            // The timer starts only on the first press, so the double-click window is measured
            // from that press. A second press within the window and within the distance threshold
            // makes mouseDowns 2 and triggers ProcessDoubleClick; a press farther away counts as a
            // new first click.
            if (!doubleClickTimer.Enabled)
                doubleClickTimer.Start();
            mouseDowns++;
            if (mouseDowns > 0 && Distance(lastClick, e.Location) > 3)
                mouseDowns = 1;
            lastClick = e.Location;
            if (mouseDowns >= 2)
            {
                doubleClickTimer.Stop();
                mouseDowns = 0;
                ProcessDoubleClick(e);
            }
        }

        /// <summary>
        /// Goes to the active group rather than the group under the pointer, and only for the left
        /// button.
        /// </summary>
        protected void ProcessDoubleClick(System.Windows.Forms.MouseEventArgs e)
        {
            if (activeGroup != null && e.Button == MouseButtons.Left)
            {
                activeGroup.OnMouseDoubleClick(e);
            }
        }

        protected override void OnMouseLeave(System.EventArgs e)
        {
            lastTooltipObject = null;
            StopToolTipTimer();
            if (hoveredGroup == null)
            {
                return;
            }
            // The group receives null event arguments here.
            hoveredGroup.OnMouseLeave(null);
            hoveredGroup = null;
        }

        /// <summary>
        /// Runs for scroll bar drags, via vScrollBar_Scroll, as well as for base scrolling.
        /// </summary>
        protected override void OnScroll(ScrollEventArgs se)
        {
            RealignElements();
            ForceInvalidate();
            base.OnScroll(se);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (activeGroup != null)
            {
                activeGroup.OnKeyPress(e);
            }
            base.OnKeyPress(e);
        }

        protected override bool IsInputKey(System.Windows.Forms.Keys keyData)
        {
            // Return and the arrow keys, Left through Down, are claimed as input keys so they
            // reach OnKeyDown instead of being used for dialog navigation.
            if (keyData == Keys.Return || (keyData >= Keys.Left && keyData <= Keys.Down))
                return true;
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                enterReleased = true;
            }
            base.OnKeyUp(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // For letter and digit keys the Keys value equals the character code, so Keys.A gives
            // 'A' and Keys.D5 gives '5'; Space gives ' '. The phrase is therefore always
            // uppercase. Example: typing M, O, Backspace leaves "M".
            char ch = (char)(Int32)e.KeyCode;
            if ((Char.IsUpper(ch) || Char.IsDigit(ch)) || e.KeyCode == Keys.Space || e.KeyCode == Keys.Back)
            {
                searchTimer.Stop();
                searchTimer.Start();

                if (searchPhrase == null)
                {
                    searchPhrase = "";
                }
                if (e.KeyCode == Keys.Back)
                {
                    if (searchPhrase.Length > 0)
                    {
                        searchPhrase = searchPhrase.Substring(0, searchPhrase.Length - 1);
                    }
                }
                else
                {
                    searchPhrase += ch.ToString();
                }
                if (activeGroup != null)
                {
                    // Only the active group is searched; with no active group the phrase grows but
                    // nothing is selected.
                    activeGroup.SelectByName(searchPhrase, false);
                }
                ForceInvalidate();
            }
            else if (activeGroup != null)
            {
                // Return reaches the group once per physical press: key repeats are ignored until
                // OnKeyUp or OnLeave sets enterReleased again.
                if (e.KeyCode == Keys.Return && enterReleased)
                {
                    enterReleased = false;
                    activeGroup.OnKeyDown(e);
                }
                if (e.KeyCode != Keys.Return)
                {
                    activeGroup.OnKeyDown(e);
                }
            }

            base.OnKeyDown(e);
        }

        private bool enterReleased = true;

        protected override void OnLeave(System.EventArgs e)
        {
            // Resets the flag in case the key-up for Return happened while focus was elsewhere.
            enterReleased = true;
            base.OnLeave(e);
        }

        protected void Init()
        {
            this.DoubleBuffered = true;
        }

        /// <summary>
        /// Runs two alignment passes around the scroll bar update. The second pass aligns again
        /// after the scroll bar's range, value and visibility are final, so layout matches that
        /// state.
        /// </summary>
        internal void RealignElements()
        {
            if (repaintingDisabled)
            {
                return;
            }

            Point startPointExclusive = new Point(0, 0);
            foreach (var group in groups)
            {
                var pt = group.Align(this.Location, startPointExclusive);
                if (pt.HasValue)
                    startPointExclusive = pt.Value;
            }

            if (groups.Count > 0)
            {
                int totalHeight = 0;
                foreach (var element in groups)
                {
                    totalHeight += element.Bounds.Height;
                }
                // Example: groups of 400 and 350 in a 500-high control give Maximum 750, the
                // scroll bar is enabled and the value is capped at 250; in an 800-high control it
                // is disabled and the value is reset to 0. With no groups this block is skipped
                // and the scroll bar keeps its old state.
                vScrollBar.Maximum = totalHeight;
                vScrollBar.LargeChange = Height;

                vScrollBar.Enabled = Height < totalHeight;
                ScrollValue = Math.Min(vScrollBar.Maximum - vScrollBar.LargeChange, ScrollValue);
                if (!vScrollBar.Enabled)
                {
                    ScrollValue = 0;
                }
                if (!AlwaysVisibleScrollBar)
                {
                    vScrollBar.Visible = vScrollBar.Enabled;
                }
                else
                {
                    vScrollBar.Visible = true;
                }
            }
            startPointExclusive = new Point(0, 0);
            foreach (var group in groups)
            {
                var pt = group.Align(this.Location, startPointExclusive);
                if (pt.HasValue)
                    startPointExclusive = pt.Value;
            }
        }

        /// <summary>
        /// Adds a group without laying it out; RealignElements or EnableRepaint must run before it
        /// is positioned.
        /// </summary>
        internal ListViewGroup AddGroup(string p)
        {
            ListViewGroup group = new ListViewGroup(this, p);
            groups.Add(group);
            return group;
        }

        internal ListViewGroup AddGroup(ListViewGroup group)
        {
            groups.Add(group);
            return group;
        }

        /// <summary>
        /// Deselects the previous group only when it differs; passing null leaves no active group.
        /// </summary>
        public void SelectGroup(ListViewGroup group)
        {
            if (activeGroup != null && activeGroup != group)
            {
                activeGroup.Deselect();
            }
            activeGroup = group;
        }

        /// <summary>
        /// Moves back with wrap-around, e.g. index 0 of 3 goes to (0 + 3 - 1) % 3 = 2. With no
        /// active group, the last group itself is selected. Because &amp;&amp; binds tighter than
        /// ||, AlwaysOpen alone is enough to select its last element. A collapsed group selects
        /// itself, and an expanded one without selectLast gets no selection call.
        /// </summary>
        public void SelectPreviousGroup(bool selectLast = false)
        {
            if (groups.Count == 0)
            {
                return;
            }
            if (activeGroup == null)
            {
                activeGroup = groups.Last();
                activeGroup.Select(null);
                return;
            }
            int idx = groups.IndexOf(activeGroup);
            activeGroup.Deselect();
            activeGroup = null;
            SelectGroup(groups[(idx + groups.Count - 1) % groups.Count]);
            if (activeGroup == null)
            {
                return;
            }
            if (!activeGroup.Collapsed && selectLast || activeGroup.AlwaysOpen)
            {
                activeGroup.SelectLast();
                return;
            }
            if (activeGroup.Collapsed)
            {
                activeGroup.Select(null);
            }
        }

        /// <summary>
        /// Moves forward with wrap-around, e.g. index 2 of 3 goes to 0. Unlike SelectPreviousGroup,
        /// the group itself is selected whenever its first element is not, whether it is collapsed
        /// or not.
        /// </summary>
        internal void SelectNextGroup(bool selectFirst = false)
        {
            if (groups.Count == 0)
            {
                return;
            }
            if (activeGroup == null)
            {
                activeGroup = groups.First();
                if (selectFirst || activeGroup.AlwaysOpen)
                {
                    activeGroup.SelectFirst();
                }
                activeGroup.Select(null);
                return;
            }
            int idx = groups.IndexOf(activeGroup);
            activeGroup.Deselect();
            activeGroup = null;
            SelectGroup(groups[(idx + 1) % groups.Count]);
            if (activeGroup == null)
            {
                return;
            }
            if (!activeGroup.Collapsed && selectFirst || activeGroup.AlwaysOpen)
            {
                activeGroup.SelectFirst();
                return;
            }
            activeGroup.Select(null);
        }

        /// <summary>
        /// Scrolls just enough to bring the span y..y+height into view. Example: scroll 100, Height
        /// 300, item at 380 with height 40 gives top 20, so the new value is min(380, 120) = 120.
        /// The Math.Min with y keeps the top of an item taller than the view visible. An item above
        /// the view scrolls so that it sits at the top.
        /// </summary>
        internal void ScrollY(int y, int height)
        {
            int scroll = ScrollValue;
            int top = y + height - (scroll + Height);
            if (top > 0)
            {
                ScrollValue = Math.Min(y, scroll + top);
                return;
            }
            if (y < scroll)
            {
                ScrollValue = y;
            }
        }

        /// <summary>
        /// Disposes every element of every group, but not the groups themselves, before dropping
        /// them. The active and hovered groups are cleared first so no handler reaches a disposed
        /// element.
        /// </summary>
        public void Clear()
        {
            activeGroup = null;
            hoveredGroup = null;
            foreach (var group in groups)
            {
                foreach (var element in group.Elements)
                {
                    element.Dispose();
                }
            }
            groups.Clear();
            RealignElements();
        }

        internal void SelectFirstElement()
        {
            if (groups.Count > 0)
            {
                var group = groups.FirstOrDefault(g => g.ItemsCount != 0);
                // activeGroup is assigned before SelectGroup, so SelectGroup finds them equal and
                // calls no Deselect. If no group has items, the active group becomes null.
                activeGroup = group;
                SelectGroup(group);
                if (group != null)
                {
                    group.SelectFirst();
                }
            }
        }

        /// <summary>
        /// Finds the owning group by reference and lets it select the item; an item in no group is
        /// ignored, and activeGroup is not changed here.
        /// </summary>
        internal void Select(ListViewElementBase item)
        {
            if (groups.Count == 0)
            {
                return;
            }
            var group = groups.FirstOrDefault(gr => gr.Elements.Contains(item));
            if (group != null)
            {
                group.Select(item);
            }
        }

        /// <summary>
        /// Uses the first element, in group order, whose Name matches exactly. Its group is
        /// expanded and made active before selection. Returns false when nothing matches.
        /// </summary>
        public bool Select(string name)
        {
            foreach (var group in groups)
            {
                foreach (var element in group.Elements.Where(e => e.Name == name))
                {
                    group.Collapsed = false;
                    SelectGroup(group);
                    Select(element);
                    return true;
                }
            }
            return false;
        }

        protected override System.Windows.Forms.AccessibleObject CreateAccessibilityInstance()
        {
            return accessibleInstance;
        }

        /// <summary>
        /// Hovering the same object again does not restart the delay, so small moves inside one
        /// element don't postpone its tooltip.
        /// </summary>
        internal void StartToolTipTimer(ITooltipProvider tooltipObject)
        {
            if (!ShowTooltips)
            {
                return;
            }
            if (tooltipObject == lastTooltipObject)
            {
                return;
            }
            lastTooltipObject = tooltipObject;
            StopToolTipTimer();
            tooltipTimer.Enabled = true;
            tooltipTimer.Start();
            toolTip.Active = true;
        }

        internal void StopToolTipTimer()
        {
            tooltipTimer.Stop();
            tooltipTimer.Enabled = false;
            toolTip.Active = false;
            toolTip.Hide(this);
        }

        /// <summary>
        /// Counts characters since the last break and replaces a whitespace character with a line
        /// break once more than maxCount have passed; '\n' resets the count. Words are never cut.
        /// Example with maxCount 3: "aaaa bbbb" becomes "aaaa", newline, "bbbb".
        /// </summary>
        protected static string SplitWord(string name, int maxCount)
        {
            StringBuilder sb = new StringBuilder(name.Length * 2);
            int wordCount = 0;
            for (int index = 0; index < name.Length; index++)
            {
                char ch = name[index];
                if (ch == '\n')
                {
                    wordCount = 0;
                }
                if (char.IsWhiteSpace(ch) && wordCount > maxCount)
                {
                    sb.Append(Environment.NewLine);
                    wordCount = 0;
                }
                else
                {
                    sb.Append(ch);
                }
                wordCount++;
            }
            return sb.ToString();
        }

        /// <summary>
        /// Needs lastTooltipObject to be set. Starts from a fixed 19 by 14 frame. The title height,
        /// plus the padding and the description height when there is a description, go into the
        /// height. The wider of title and description, with the description laid out 500 wide, goes
        /// into the width.
        /// </summary>
        private void CalculateToolboxSize()
        {
            tooltipSize = new Size(19, 14);
            using (Graphics gr = CreateGraphics())
            {
                int maxw = 0;
                if (!String.IsNullOrEmpty(lastTooltipObject.ToolTip))
                {
                    SizeF descSize = gr.MeasureString(SplitWord(lastTooltipObject.ToolTip, 30), Font, 500, tooltipFormat);
                    tooltipSize.Height += toolTipTitlePadding + (int)descSize.Height;
                    maxw = (int)descSize.Width;
                }
                SizeF titleSize;
                string name = lastTooltipObject.Name;
                titleSize = gr.MeasureString(name, tooltipFont);
                tooltipSize.Height += (int)titleSize.Height;
                maxw = Math.Max(maxw, (int)titleSize.Width);
                tooltipSize.Width += maxw;
            }
        }

        private void ToolTipTick(object sender, EventArgs e)
        {
            // Stopping first makes the tick one-shot.
            StopToolTipTimer();
            var pt = mousePos;
            pt.X += 15;
            pt.Y += 5;
            // The text only decides whether the tooltip shows at all; toolTip_Draw paints
            // lastTooltipObject's Name and ToolTip instead. The first hovered element in group
            // order wins, then the hovered group's tooltip.
            var txt = groups.SelectMany(group => group.Elements.Where(el => el.Hovered)).Select(element => element.ToolTip).FirstOrDefault();
            if (txt == null && hoveredGroup != null)
                txt = hoveredGroup.ToolTip;
            if (txt == null)
                return;
            CalculateToolboxSize();
            toolTip.Active = true;
            toolTip.Show(SplitWord(txt, 30), this, pt);
        }

        /// <summary>
        /// Fills a white-to-Info vertical gradient with a one-pixel black border, then draws the
        /// bold title inset by toolTipMargin and, below it, the word-split description.
        /// </summary>
        private void toolTip_Draw(object sender, DrawToolTipEventArgs e)
        {
            if (lastTooltipObject == null)
                return;

            using (Brush brush = new LinearGradientBrush(e.Bounds, Color.White, SystemColors.Info, LinearGradientMode.Vertical))
            {
                e.Graphics.FillRectangle(brush, e.Bounds);
            }
            e.Graphics.DrawRectangle(Pens.Black, new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width - 1, e.Bounds.Height - 1));
            Rectangle bc = e.Bounds;
            bc.Inflate(-toolTipMargin, -toolTipMargin);
            Rectangle titleRect = bc;
            e.Graphics.DrawString(lastTooltipObject.Name, tooltipFont, Brushes.Black, titleRect);

            if (String.IsNullOrEmpty(lastTooltipObject.ToolTip))
                return;
            // The description starts one font line plus toolTipTitlePadding below the title.
            bc.Y += Font.Height + toolTipTitlePadding;
            e.Graphics.DrawString(SplitWord(lastTooltipObject.ToolTip, 30), Font, Brushes.Black, bc, tooltipFormat);
        }

        private void toolTip_Popup(object sender, PopupEventArgs e)
        {
            if (lastTooltipObject == null)
            {
                return;
            }
            // Owner-drawn tooltips take their size from here, which is why CalculateToolboxSize
            // runs before Show.
            e.ToolTipSize = tooltipSize;
        }

        public int ScrollWidth
        {
            get
            {
                // Returns 0 only when the scroll bar is both disabled and hidden.
                if (!vScrollBar.Enabled && !vScrollBar.Visible)
                    return 0;

                return SystemInformation.VerticalScrollBarWidth;
            }
        }

        /// <summary>
        /// Suspends painting, layout and invalidation until EnableRepaint.
        /// </summary>
        public void DisableRepaint()
        {
            repaintingDisabled = true;
        }

        public void EnableRepaint()
        {
            repaintingDisabled = false;
            // Each call already runs two alignment passes. The direct Invalidate is needed because
            // ForceInvalidate would have been skipped during the suspension.
            RealignElements();
            RealignElements();
            Invalidate();
        }

        private void ForceInvalidate()
        {
            if (repaintingDisabled)
            {
                return;
            }
            Invalidate();
        }

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            // With an active group, that group decides Handled; without one, help is raised with
            // an empty id and always marked handled.
            if (activeGroup != null)
                hevent.Handled = activeGroup.OnHelpRequested();
            else
            {
                HelpServerRequest("");
                hevent.Handled = true;
            }
            base.OnHelpRequested(hevent);
        }

        internal void HelpServerRequest(String identifier)
        {
            if (LocalHelpRequested != null)
            {
                LocalHelpRequested(this, identifier);
            }
        }

        internal void StartDragDrop(Tuple<Type, object> data)
        {
            DataObject dataObject = new DataObject();
            // The Type in Item1 is the data format key and Item2 the payload; the drop offers only
            // Copy.
            dataObject.SetData(data.Item1, data.Item2);
            OnDragStart(dataObject);
            this.DoDragDrop(dataObject, DragDropEffects.Copy);
        }

        private void OnDragStart(IDataObject data)
        {
            // A local copy keeps the null check and the call on the same handler list.
            var eh = DragStart;
            eh?.Invoke(this, data);
        }

        /// <summary>
        /// Presses counted toward a double click; reset by the timer tick or when a double click
        /// fires.
        /// </summary>
        private int mouseDowns;

        /// <summary>
        /// Location of the previous press, compared with the next one to decide whether both belong
        /// to one double click.
        /// </summary>
        private Point lastClick;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }
        #endregion
    }
}
