/*
 * Draws a scrollable, owner-painted tree of filter items and turns mouse and keyboard input into
 * hover, expansion, selection, scrolling and drag events. Items keep positions relative to their
 * parent. PerformItemsLayout sums block heights into itemsHeight. getItemPosition, GetItemAt and
 * drawItems add the parent chain, the zero-or-negative scrollPos and a 2 pixel top margin to map
 * between content and client coordinates. Selection changes made by items come back through
 * OnItemSelectionChanged, and bulk operations set supressSelectionChanged so that one
 * SelectionChanged fires at their end. Hovering starts a one-second timer that measures and shows
 * an owner-drawn tool tip, and scrolling, layout or removal that moves the hovered row away hides
 * it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TallaRo.Controls;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ZENLEVIO.Controls
{
    public partial class FiltersTree: Control
    {
        #region Appearance

        /// <summary>
        /// When set, OnItemExpanded collapses the other branches so that only the path to the newly
        /// expanded item stays open.
        /// </summary>
        [DefaultValue(false)]
        [Browsable(true)]
        [Category("Behavior")]
        public bool AutoClosingGroups { get; set; }

		/// <summary>
		/// When set, expanding by mouse scrolls so the expanded item and its children come into
		/// view, as far as they fit.
		/// </summary>
		[DefaultValue(false)]
		[Browsable(true)]
		[Category("Behavior")]
		public bool AutoScrollOnExpansion { get; set; }

        /// <summary>
        /// Image box scaled by the DPI ratio; at RelativeDPI 1.5 it is 24 pixels, which makes
        /// itemImageSpace 27, plusIconSize 13 and itemBrowsableIconSpace 19.
        /// </summary>
        private static readonly int maxItemImageSize = (int)(16 * HighDPIHelper.RelativeDPI);
        private static readonly int itemImageSpace = maxItemImageSize + 3;
        private static readonly int plusIconSize = (int)(9 * HighDPIHelper.RelativeDPI);
        /// <summary>
        /// Horizontal room for the plus/minus icon plus 3 pixels on each side; images of simple and
        /// browsable rows both start after it, so they line up.
        /// </summary>
        private static readonly int itemBrowsableIconSpace = plusIconSize + 3 + 3;
        private const int itemHorizontalMargin = 3;
        private const int itemTextVerticalMargin = 2;
        private const int minTextWidth = 20;
        private const int minItemHeight = 11;

        /// <summary>
        /// Milliseconds a row must stay hovered before its tool tip appears; setHoveredItem uses it
        /// as the timer interval.
        /// </summary>
        private const int toolTipDelay = 1000;
        /// <summary>
        /// Inner padding of the drawn tool tip on every side; toolTipTitlePadding separates the
        /// title line from the tip text.
        /// </summary>
        private const int toolTipMargin = 7;
        private const int toolTipTitlePadding = 10;

        /// <summary>
        /// Drag threshold box around the mouse-down point; while the pointer stays inside it no
        /// drag starts, and Rectangle.Empty means no drag is pending.
        /// </summary>
        private Rectangle itemDragBorder = Rectangle.Empty;

        /// <summary>
        /// When false, browsable rows without an image that are not hovered get neither the
        /// Control-coloured fill nor the InactiveBorder outline.
        /// </summary>
        [DefaultValue(true)]
        [Browsable(true)]
        public bool DrawBrowseableItemBackground { get; set; } = true;

        #endregion

        #region Items list

        /// <summary>
        /// Top-level items; children hang off each item's Items collection.
        /// </summary>
        private FiltersTreeItemsCollection items;
        /// <summary>
        /// Row under the mouse, painted with the hot-track colour and the source of tool tips; null
        /// when there is none.
        /// </summary>
        private FiltersTreeItem hoveredItem;
        /// <summary>
        /// Caret item: the last item picked by click or keyboard. Arrow keys move from it, and
        /// single-select mode keeps it selected.
        /// </summary>
        private FiltersTreeItem lastSelectedItem;
        /// <summary>
        /// Anchor of Shift range selection; when it is null, lastSelectedItem is used instead.
        /// </summary>
        private FiltersTreeItem rangeSelectStart;

        private bool multiSelect;

        /// <summary>
        /// While true, item selection changes only set pendingSelectionChanged, so a batch of
        /// changes raises SelectionChanged once at the end.
        /// </summary>
        private bool supressSelectionChanged;
        private bool pendingSelectionChanged;

        /// <summary>
        /// Created on first access to SelectedItems; NotifySelectionChanged clears its cache on
        /// each change.
        /// </summary>
        private SelectedFilterTreeItemsCollection selectedItems;

        #endregion

        /// <summary>
        /// Sets up styles, fonts, the text format and the right-docked scroll bar, then creates the
        /// item collection and runs a first layout.
        /// </summary>
        public FiltersTree()
            : base()
        {
            this.AutoClosingGroups = false;
            this.AutoScrollOnExpansion = false;

            // Opaque together with UserPaint and OptimizedDoubleBuffer means WinForms does not
            // erase the background, and OnPaint clears and draws everything into a buffer.
            this.SetStyle(ControlStyles.Opaque, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, false);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            // UserMouse and Selectable let the control handle mouse messages itself and take
            // keyboard focus for arrow-key navigation.
            this.SetStyle(ControlStyles.UserMouse, true);
            this.SetStyle(ControlStyles.Selectable, true);

            this.plusImage = Properties.Resources.plus;
            this.minusImage = Properties.Resources.minus;
            this.textFontRegular = new Font("Tahoma", 8.25f, FontStyle.Regular);
            this.InitFonts();
            this.toolTip = null;
            // Row text stays on one line, vertically centred in the row, with no trimming.
            this.textFormat = new StringFormat()
            {
                Alignment = StringAlignment.Near,
                LineAlignment = StringAlignment.Center,
                Trimming = StringTrimming.None,
                FormatFlags = StringFormatFlags.FitBlackBox | StringFormatFlags.NoWrap | StringFormatFlags.LineLimit
            };


            // Layout is suspended while the scroll bar is added and resumed without performing it;
            // the explicit PerformLayout below runs only after items has been created.
            this.SuspendLayout();

            this.BackColor = SystemColors.Window;

            // Starts disabled with LargeChange 0; PerformItemsLayout enables it and sets
            // SmallChange, LargeChange and Maximum once the content is taller than the client
            // area.
            scrollBar = new VScrollBar()
            {
                SmallChange = 1,
                Value = 0,
                LargeChange = 0,
                Minimum = 0
            };
            scrollBar.Location = new Point(this.ClientRectangle.Right - scrollBar.Width, this.ClientRectangle.Top);
            scrollBar.Height = this.ClientRectangle.Height;
            scrollBar.Dock = DockStyle.Right;
            scrollBar.Enabled = false;
            // Both events go to one handler. It does nothing when the value already equals
            // -scrollPos, so code that updates scrollPos before setting Value causes no second
            // repaint.
            scrollBar.Scroll += scrollBarPositionChanged;
            scrollBar.ValueChanged += scrollBarPositionChanged;

            this.Controls.Add(scrollBar);

            this.ResumeLayout(false);

            this.items = new FiltersTreeItemsCollection(this);

            this.PerformLayout();
        }

        /// <summary>
        /// Rebuilds the italic, bold and separator fonts from textFontRegular and disposes the
        /// previous ones; called from the constructor and on every Font change.
        /// </summary>
        private void InitFonts()
        {
            if (this.textFontItalic != null)
                this.textFontItalic.Dispose();
            if (this.textSeparatorFont != null)
                this.textSeparatorFont.Dispose();
            if (this.textFontBold != null)
                this.textFontBold.Dispose();
            this.textFontItalic = new Font(this.textFontRegular, FontStyle.Italic);
            this.textFontBold = new Font(this.textFontRegular, FontStyle.Bold);
            // The separator font has the same style as textFontBold but is its own instance, so
            // each one is disposed separately.
            this.textSeparatorFont = new Font(this.textFontRegular, FontStyle.Bold);
        }

        #region Dispose()

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The regular font is disposed only when it is not a system font.
                if (this.textFontRegular != null)
                    if (!this.textFontRegular.IsSystemFont)
                    this.textFontRegular.Dispose();
                this.textFontItalic.Dispose();
                this.textFontBold.Dispose();
                this.textSeparatorFont.Dispose();
                this.textFormat.Dispose();
                this.plusImage.Dispose();
                this.minusImage.Dispose();
                // Tool tip objects exist only after the first tip has been shown, hence the null
                // checks.
                if (this.toolTip != null)
                {
                    this.toolTip.Dispose();
                    this.toolTip = null;
                }
                this.toolTipTitleFont?.Dispose();
                
                this.toolTipFont?.Dispose();

                this.toolTipTextFormat?.Dispose();
               }
            base.Dispose(disposing);
        }

        #endregion

        #region Items

        /// <summary>
        /// Gets collection of items of this FiltersTree.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FiltersTreeItemsCollection Items { get { return this.items; } }

        /// <summary>
        /// Called after items are removed. Any remembered item whose GetTopLevelParent is no longer
        /// this tree is forgotten, and a hovered one also has its tool tip hidden.
        /// </summary>
        internal void OnItemsRemoved()
        {
            if (this.lastSelectedItem != null)
                if (this.lastSelectedItem.GetTopLevelParent() != this)
                this.lastSelectedItem = null;
            if (this.rangeSelectStart != null)
                if (this.rangeSelectStart.GetTopLevelParent() != this)
                this.rangeSelectStart = null;
            if (this.hoveredItem != null)
                if (this.hoveredItem.GetTopLevelParent() != this)
                {
                    this.hideToolTip();
                    this.hoveredItem = null;
                }
        }

        #endregion

        #region Hovered item and tool tips

        /// <summary>
        /// Switches the hover highlight. It hides any tool tip, repaints the old and new rows in
        /// one union rectangle and, with enableToolTip, restarts the tool tip timer unless the tip
        /// already belongs to the new item. Nothing happens when the item is unchanged.
        /// </summary>
        protected void setHoveredItem(FiltersTreeItem item, bool enableToolTip)
        {
            if (item != this.hoveredItem)
            {
                this.hideToolTip();

                // The rectangle is taken before hoveredItem changes and covers both rows, so the
                // old highlight is erased and the new one drawn in the same repaint.
                Rectangle invalidatedArea = this.getItemsRectangle(this.hoveredItem, item);
                this.hoveredItem = item;
                this.Invalidate(invalidatedArea, false);

                if (enableToolTip && this.hoveredItem != null && this.hoveredItem != this.toolTipItem)
                {
                    // The timer is created on first use; its Tick stops it, so each Start yields a
                    // single delayed show.
                    if (this.toolTipTimer == null)
                    {
                        this.toolTipTimer = new Timer();
                        this.toolTipTimer.Tick += this.toolTipTimer_Tick;
                        this.toolTipTimer.Interval = FiltersTree.toolTipDelay;
                    }
                    this.toolTipTimer.Start();
                }
            }
        }

        /// <summary>
        /// Fires after toolTipDelay of hovering and shows nothing when the row is gone or its Tip
        /// is blank. Fonts, the text format and the owner-drawn ToolTip are created on the first
        /// show and reused afterwards.
        /// </summary>
        private void toolTipTimer_Tick(object sender, EventArgs e)
        {
            this.toolTipTimer.Stop();
            if (this.hoveredItem == null)
                return;
            string tip = this.hoveredItem.Tip;
            if (string.IsNullOrWhiteSpace(tip))
                return;

            if (this.toolTip == null)
            {
                this.toolTipFont = new Font(SystemFonts.StatusFont, FontStyle.Regular);
                this.toolTipTitleFont = new Font(SystemFonts.StatusFont, FontStyle.Bold);
                this.toolTipTextFormat = new StringFormat()
                {
                    Alignment = StringAlignment.Near,
                    LineAlignment = StringAlignment.Near,
                    Trimming = StringTrimming.None,
                    FormatFlags = StringFormatFlags.NoClip
                };

                this.toolTip = new ToolTip();
                this.toolTip.ShowAlways = true;
                this.toolTip.OwnerDraw = true;
                this.toolTip.Popup += this.toolTip_Popup;
                this.toolTip.Draw += this.toolTip_Draw;
            }

            // toolTipItem is set before measuring because toolTip_Popup cancels the popup when it
            // or toolTipBounds is empty.
            this.toolTipItem = this.hoveredItem;
            this.MeasureToolTip(this.toolTipItem, tip);

            this.toolTip.Active = true;
            // Show places the tip at the measured client location; the Popup handler then supplies
            // the measured size.
            this.toolTip.Show(tip, this, this.toolTipBounds.Location);
        }

        /// <summary>
        /// Finds one tab stop that aligns columns: the widest text before the first tab of each
        /// line, plus 1.5 pixels, rounded up. For "Id\tValue\r\nLong name\tX" it measures "Id" and
        /// "Long name" and keeps the larger width. lastBreakPos becomes -1 after a tab, so further
        /// tabs on that line are ignored until a line break resets it.
        /// </summary>
        private static float MeasureTabPos(string text, Font font, Graphics g)
        {
            float maxWidth = 0;
            int lastBreakPos = 0;

            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '\r' || c == '\n')
                    lastBreakPos = i + 1;
                else if (c == '\t' && lastBreakPos >= 0)
                {
                    string sub = text.Substring(lastBreakPos, i - lastBreakPos);
                    SizeF size = g.MeasureString(sub, font);
                    if (size.Width > maxWidth)
                        maxWidth = size.Width;
                    lastBreakPos = -1;
                }
            }

            return (float)Math.Ceiling(maxWidth + 1.5);
        }

        /// <summary>
        /// Computes toolTipBounds in client coordinates. The size comes from the title (item text
        /// plus room for the image) and the wrapped tip text. The position is just below the row at
        /// the mouse's x, then moved to stay on the working area of the screen under the mouse.
        /// </summary>
        private void MeasureToolTip(FiltersTreeItem item, string tip)
        {
            if (item == null || this.toolTip == null)
            {
                this.toolTipBounds = Rectangle.Empty;
                return;
            }

            // Start point: the mouse x, one pixel below the row's bottom, converted to screen
            // coordinates for the screen-edge checks.
            Point p = this.PointToScreen(new Point(this.PointToClient(MousePosition).X, this.getItemPosition(item) + item.Height + 1));

            Size sz;
            Rectangle workingArea = Screen.FromPoint(Control.MousePosition).WorkingArea;
            using (Graphics g = this.CreateGraphics())
            {
                SizeF szTitle = g.MeasureString(item.Text, this.toolTipTitleFont);
                if (item.Image != null)
                    szTitle.Width += FiltersTree.maxItemImageSize + 1;

                if (tip.IndexOf('\t') >= 0)
                {
                    float tabPos = FiltersTree.MeasureTabPos(tip, this.toolTipFont, g);
                    this.toolTipTextFormat.SetTabStops(0, new float[] { tabPos });
                }

                // Tip text wraps at the larger of the title width and the working-area width minus
                // both margins and the 2 pixel border, so it never wraps narrower than the title.
                SizeF szTxt = g.MeasureString(tip, this.toolTipFont, Math.Max((int)szTitle.Width, workingArea.Width - toolTipMargin * 2 - 2), toolTipTextFormat);

                // Example: a 120 px title and 180×45 px text give a width of 180 + 14 = 194 and a
                // height of title font height + 10 + 45 + 14.
                int width = ((int)Math.Ceiling(Math.Max(szTitle.Width, szTxt.Width))) + toolTipMargin * 2;
                int height = this.toolTipTitleFont.Height + FiltersTree.toolTipTitlePadding + (int)Math.Ceiling(szTxt.Height) + toolTipMargin * 2;

                sz = new Size(width, height);
            }

            // Too low for the screen: place the tip so it ends just above the row. If that would
            // pass the top edge, keep it below the row but move it right of the cursor so it does
            // not cover the pointer.
            if (p.Y + sz.Height > workingArea.Bottom)
            {
                int yPlacement = this.PointToScreen(new Point(0, this.getItemPosition(item) - 1)).Y - sz.Height;
                if (yPlacement < workingArea.Top)
                {
                    int mouseX = Control.MousePosition.X;
                    if (p.X <= mouseX)
                        p.X = mouseX + 1;
                }
                else
					p.Y = yPlacement;
            }
            // Too wide on the right: move it to the left of the cursor when it fits there,
            // otherwise leave it. A tip that starts left of the working area is pushed to the left
            // edge.
            if (p.X + sz.Width > workingArea.Right)
            {
                int mouseX = Control.MousePosition.X;
                if (mouseX - 2 - sz.Width >= workingArea.Left)
					p.X = mouseX - 2 - sz.Width;
            }
            else if (p.X < workingArea.Left)
                p.X = workingArea.Left;

            this.toolTipBounds = new Rectangle(this.PointToClient(p), sz);
        }
        
        /// <summary>
        /// Stops a pending timer, and hides and deactivates the tip only when one is showing, which
        /// toolTipItem marks.
        /// </summary>
        private void hideToolTip()
        {
            if (this.toolTipTimer != null)
                this.toolTipTimer.Stop();

            if (this.toolTipItem != null)
            {
                this.toolTipItem = null;
                if (this.toolTip != null)
                {
                    this.toolTip.Hide(this);
                    this.toolTip.Active = false;
                }
            }
        }

        /// <summary>
        /// Gives the ToolTip the size MeasureToolTip computed, or cancels the popup when there is
        /// no tip item or no bounds.
        /// </summary>
        private void toolTip_Popup(object sender, PopupEventArgs e)
        {
            if (this.toolTipItem == null || this.toolTipBounds.IsEmpty)
            {
                e.Cancel = true;
                return;
            }
            e.ToolTipSize = this.toolTipBounds.Size;
        }

        /// <summary>
        /// Paints a Control-coloured box with a 1 pixel black border. Inside toolTipMargin it draws
        /// the item image and the bold title, then, after toolTipTitlePadding, the tip text using
        /// the tab stop set in MeasureToolTip.
        /// </summary>
        private void toolTip_Draw(object sender, DrawToolTipEventArgs e)
        {
            e.Graphics.FillRectangle(SystemBrushes.Control, e.Bounds);
            e.Graphics.DrawRectangle(Pens.Black, new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width - 1, e.Bounds.Height - 1));

            Rectangle txtRect = e.Bounds;
            txtRect.Inflate(-toolTipMargin, -toolTipMargin);

            Rectangle titleRect = txtRect;
            if (this.hoveredItem.Image != null)
            {
                // The image is scaled by the DPI ratio, capped at maxItemImageSize, and centred on
                // the height of the title line.
                int w = (int)Math.Min(maxItemImageSize, this.hoveredItem.Image.Width * HighDPIHelper.RelativeDPI);
                int h = (int)Math.Min(maxItemImageSize, this.hoveredItem.Image.Height * HighDPIHelper.RelativeDPI);
                e.Graphics.DrawImage(this.hoveredItem.Image, titleRect.X, titleRect.Y + (this.toolTipTitleFont.Height - h) / 2, w, h);

                titleRect.X += w + 1;
                titleRect.Width -= w + 1;
            }
            e.Graphics.DrawString(this.toolTipItem.Text, this.toolTipTitleFont, Brushes.Black, titleRect);

            txtRect.Y += this.toolTipTitleFont.Height + FiltersTree.toolTipTitlePadding;

            e.Graphics.DrawString(e.ToolTipText, this.toolTipFont, Brushes.Black, txtRect, this.toolTipTextFormat);
        }

        private Font textFontRegular;
        private Font textFontItalic;
        private Font textFontBold;
        private Font textSeparatorFont;

        private Font toolTipFont;
        private Font toolTipTitleFont;
        private StringFormat toolTipTextFormat;

        /// <summary>
        /// Shared format for row and separator text, built in the constructor.
        /// </summary>
        private readonly StringFormat textFormat;

        private readonly Image plusImage;
        private readonly Image minusImage;

        private ToolTip toolTip;
        private ScrollBar scrollBar;
        private Timer toolTipTimer;

        /// <summary>
        /// Total content height from PerformItemsLayout, including the 2 pixel top margin.
        /// </summary>
        private int itemsHeight;
        /// <summary>
        /// Vertical scroll offset, zero or negative: content is drawn shifted up by -scrollPos, and
        /// the scroll bar value mirrors it as -scrollPos.
        /// </summary>
        private int scrollPos;

        #endregion

        #region Selection

        [Browsable(true)]
        [DefaultValue(false)]
        [Category("Behavior")]
        public bool MultiSelect
        {
            get { return this.multiSelect; }
            // Turning multi-select off reduces the selection to the caret item, or to nothing when
            // there is no caret.
            set { if (value != this.multiSelect) { this.multiSelect = value; if (!this.multiSelect) this.SelectSingleItem(this.lastSelectedItem); } }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SelectedFilterTreeItemsCollection SelectedItems
        {
            get
            {
                if (this.selectedItems == null)
                    this.selectedItems = new SelectedFilterTreeItemsCollection(this);
                return this.selectedItems;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FiltersTreeItem SelectedItem
        {
            // First entry of SelectedItems, or null when nothing is selected; setting it makes
            // that item the only selected one.
            get { return this.SelectedItems.FirstOrDefault(); }
            set { this.SelectSingleItem(value); }
        }

        [Category("Action")]
        public event EventHandler SelectionChanged;

        protected virtual void OnSelectionChanged()
        {
            this.SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Clears the pending flag and the selected-items cache before raising SelectionChanged, so
        /// handlers read an up-to-date SelectedItems.
        /// </summary>
        internal void NotifySelectionChanged()
        {
            this.pendingSelectionChanged = false;

            if (this.selectedItems != null)
                this.selectedItems.InvalidateCache();
            this.OnSelectionChanged();
        }

        /// <summary>
        /// Clears the caret and the anchor, then deselects every item with notifications
        /// suppressed. SelectionChanged follows once, and only if OnItemSelectionChanged was called
        /// in the meantime.
        /// </summary>
        public void DeselectAll()
        {
            this.rangeSelectStart = this.lastSelectedItem = null;
            this.supressSelectionChanged = true;
            try
            {
                this.items.ForEachItem(delegate(FiltersTreeItem item)
                {
                    item.Selected = false;
                });
            }
            finally
            {
                // The flag is cleared in finally so that an exception from an item setter cannot
                // leave later changes suppressed.
                this.supressSelectionChanged = false;
            }

            if (this.pendingSelectionChanged)
                this.NotifySelectionChanged();
        }

        /// <summary>
        /// Makes item the only selected one, where null deselects all. It then calls EnsureExpanded
        /// and EnsureVisible on the item and makes it both caret and range anchor, raising at most
        /// one SelectionChanged.
        /// </summary>
        protected void SelectSingleItem(FiltersTreeItem item)
        {
            this.supressSelectionChanged = true;
            try
            {
                this.items.ForEachItem(delegate(FiltersTreeItem i)
                {
                    i.Selected = (i == item);
                });
                if (item != null)
                {
                    item.EnsureExpanded();
                    item.EnsureVisible(false);
                }
                this.rangeSelectStart = this.lastSelectedItem = item;
            }
            finally
            {
                this.supressSelectionChanged = false;
            }

            if (this.pendingSelectionChanged)
                this.NotifySelectionChanged();
        }

        /// <summary>
        /// Recursively selects the range between first and last within one item list. A null first
        /// means from the start of the list and a null last means to its end. Either end may be
        /// nested deep under an entry; IndexOfRouteTo gives the entry's index, and a negative
        /// result stops the call. Without append, selections outside the range are cleared; with
        /// append (Ctrl held) they are kept.
        /// </summary>
        private void SelectAllIn(FiltersTreeItemsCollection items, FiltersTreeItem first, FiltersTreeItem last, bool append)
        {
            if (items == null || items.Count == 0)
                return;

            int firstPos = first != null ? items.IndexOfRouteTo(first) : 0;
            int lastPos = last != null ? items.IndexOfRouteTo(last) : items.Count - 1;
            if (firstPos < 0 || lastPos < 0)
                return;
            // Range given bottom-up, as when Shift-clicking above the anchor: both positions and
            // both items are swapped so the walk always runs downwards.
            if (firstPos > lastPos)
            {
                int f = firstPos;
                firstPos = lastPos;
                lastPos = f;

                FiltersTreeItem item = first;
                first = last;
                last = item;
            }

            // Entries entirely outside the range get DeselectAll.
            if (!append)
            {
                for (int i = 0; i < firstPos; i++)
                    items[i].DeselectAll();
                for (int i = lastPos + 1; i < items.Count; i++)
                    items[i].DeselectAll();
            }

            // Both ends fall under the same entry. It is selected only when it is itself an
            // endpoint or the range is open at the top, and the walk continues inside its
            // children.
            if (firstPos == lastPos)
            {
                if (first == null || items[firstPos] == first || items[lastPos] == last)
                    items[firstPos].Selected = true;
                else if (!append)
                    items[firstPos].Selected = false;
                if (items[firstPos].IsExpanded)
                {
                    // The entry is both first and last, so nothing below it belongs to the range.
                    if ((first == null || items[firstPos] == first) && items[firstPos] == last)
                    {
                        if (!append)
                            items[firstPos].DeselectAllItems();
                        return;
                    }
                    // When the entry is one endpoint, the range inside it runs from its first
                    // child to the other endpoint; otherwise both endpoints lie inside it.
                    if (first == null || items[firstPos] == first)
                        this.SelectAllIn(items[firstPos].Items, null, last, append);
                    else if (items[firstPos] == last)
                        this.SelectAllIn(items[firstPos].Items, null, first, append);
                    else
                        this.SelectAllIn(items[firstPos].Items, first, last, append);
                }
                else if (!append)
                {
                    items[firstPos].DeselectAllItems();
                    return;
                }
            }
            else
            {
                // The first entry is selected only when it is the endpoint itself. Its expanded
                // children are then covered from first (or from the top) to their end.
                if (first == null || items[firstPos] == first)
                    items[firstPos].Selected = true;
                else if (!append)
                    items[firstPos].Selected = false;
                if (items[firstPos].IsExpanded)
                    this.SelectAllIn(items[firstPos].Items, items[firstPos] == first ? null : first, null, append);
                else if (!append)
                    items[firstPos].DeselectAllItems();

                // Entries strictly between the ends are selected together with their expanded
                // descendants.
                for (int i = firstPos + 1; i < lastPos; i++)
                {
                    items[i].Selected = true;
                    if (items[i].IsExpanded)
                        this.SelectAllIn(items[i].Items, null, null, append);
                    else if (!append)
                        items[i].DeselectAllItems();
                }

                // The last entry is always selected, because a descendant endpoint follows it in
                // display order. Its children are covered up to last unless the entry is last
                // itself.
                items[lastPos].Selected = true;
                if (items[lastPos].IsExpanded && last != items[lastPos])
                    this.SelectAllIn(items[lastPos].Items, null, last, append);
                else if (!append)
                    items[lastPos].DeselectAllItems();
            }
        }

        /// <summary>
        /// Selects from first to last as a range; holding Ctrl adds it to the current selection
        /// instead of replacing it.
        /// </summary>
        protected void SelectRange(FiltersTreeItem first, FiltersTreeItem last)
        {
            this.supressSelectionChanged = true;
            try
            {
                this.SelectAllIn(this.items, first, last, (Control.ModifierKeys & Keys.Control) != 0);
            }
            finally
            {
                this.supressSelectionChanged = false;
            }

            if (this.pendingSelectionChanged)
                this.NotifySelectionChanged();
        }

        /// <summary>
        /// Called when an item's Selected changes. In single-select mode a newly selected item
        /// becomes the caret and the previous caret is deselected. A deselected item stops being
        /// caret or anchor. While notifications are suppressed, the notification is only recorded
        /// as pending.
        /// </summary>
        internal void OnItemSelectionChanged(FiltersTreeItem item)
        {
            if (item.Selected)
            {
                if (!this.multiSelect && item != this.lastSelectedItem)
                {
                    if (this.lastSelectedItem != null)
                    {
                        // lastSelectedItem moves to the new item before the old one is deselected,
                        // so the nested call for the old item does not clear the new caret.
                        FiltersTreeItem lastSelectedItemValue = this.lastSelectedItem;
                        this.lastSelectedItem = item;
                        if (this.supressSelectionChanged)
                            lastSelectedItemValue.Selected = false;
                        else
                        {
                            // The old item is deselected with notifications suppressed, so that
                            // call only sets the pending flag, and the single
                            // NotifySelectionChanged below covers both changes.
                            this.supressSelectionChanged = true;
                            try
                            {
                                lastSelectedItemValue.Selected = false;
                            }
                            finally
                            {
                                this.supressSelectionChanged = false;
                            }
                        }
                    }
                }
            }
            else
            {
                if (item == this.lastSelectedItem)
                    this.lastSelectedItem = null;
                if (item == this.rangeSelectStart)
                    this.rangeSelectStart = null;
            }

            if (this.supressSelectionChanged)
            {
                this.pendingSelectionChanged = true;
                return;
            }

            this.NotifySelectionChanged();
        }

        #endregion

        #region Event handling

        #region Mouse

        /// <summary>
        /// Leaving the control clears the hover highlight, any tool tip and any pending click or
        /// drag.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            this.setHoveredItem(null, false);
            this.mouseDownItem = null;
            this.itemDragBorder = Rectangle.Empty;
            base.OnMouseLeave(e);
        }

        /// <summary>
        /// Losing mouse capture ends any pending click or drag.
        /// </summary>
        protected override void OnMouseCaptureChanged(EventArgs e)
        {
            if (!this.Capture)
            {
                this.mouseDownItem = null;
                this.itemDragBorder = Rectangle.Empty;
            }
            base.OnMouseCaptureChanged(e);
        }

        /// <summary>
        /// With a button held and a drag pending, moving out of the DragSize box raises
        /// ItemDragStart once, and only for a selected item. A move with no recognised button drops
        /// the pending drag. Hover tracking runs only while no button is down.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (this.mouseDownItem != null && !this.itemDragBorder.IsEmpty)
            {
                if ((e.Button == MouseButtons.Left) || (e.Button == MouseButtons.Right) || (e.Button == MouseButtons.Middle))
                {
                    if (!this.itemDragBorder.Contains(e.Location))
                    {
                        this.itemDragBorder = Rectangle.Empty;
                        if (this.mouseDownItem.Selected)
                            this.OnItemDragStart(e);
                    }
                }
                else
					this.itemDragBorder = Rectangle.Empty;
            }

            if (e.Button == MouseButtons.None)
                this.setHoveredItem(this.GetItemAt(e.Location), true);

            base.OnMouseMove(e);
        }

        /// <summary>
        /// A plain left or right press on an unselected item selects it alone, and on empty space
        /// it clears the selection; a press on an already selected item keeps the current
        /// selection.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            FiltersTreeItem item = this.GetItemAt(e.Location);

            if ((Control.ModifierKeys == Keys.None) && ((e.Button == MouseButtons.Left) || (e.Button == MouseButtons.Right)))
            {
                if (item == null || !item.Selected)
                    this.SelectSingleItem(item);
            }

            // Pressing a browsable item on its plus/minus box, or anywhere on it when
            // ExpandOnMouseDown is set, toggles it on the left button. mouseDownItem is recorded
            // with an empty drag box, so this press never starts a drag.
            if ((Control.ModifierKeys == Keys.None) && (item != null) && (this.mouseDownItem == null) && (item.IsBrowsable) && (item.ExpandOnMouseDown || this.getItemBrowsableRectangle(item).Contains(e.Location)))
            {
                if (e.Button == MouseButtons.Left)
                {
                    item.IsExpanded = !item.IsExpanded;
                    if (item.IsExpanded)
                    {
						this.OnItemExpanded(item);
						if (this.AutoScrollOnExpansion)
							this.ScrollToItem(item, true);
					}
                }
                this.itemDragBorder = Rectangle.Empty;
                this.mouseDownItem = item;
            }
            else if ((item != null) && (this.mouseDownItem == null))
            {
                // Otherwise a drag box twice DragSize wide and high is centred on the press point;
                // e.g. a 4×4 DragSize at (50,30) gives a box from (46,26) sized 8×8.
                Size dragSize = SystemInformation.DragSize;
                this.itemDragBorder = new Rectangle(e.X - dragSize.Width, e.Y - dragSize.Height, dragSize.Width * 2, dragSize.Height * 2);
                this.mouseDownItem = item;
            }
            else
            {
                this.mouseDownItem = null;
                this.itemDragBorder = Rectangle.Empty;
            }

            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            this.mouseDownItem = null;
            this.itemDragBorder = Rectangle.Empty;
            base.OnMouseUp(e);
        }

        /// <summary>
        /// A click counts only if it lands on the item recorded at mouse down. Shift extends a
        /// range from the anchor, and Ctrl toggles one item and moves the anchor. A plain click
        /// selects the item alone on the left button and raises ItemClick for any button, and a
        /// plain click on empty space clears the selection.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            FiltersTreeItem item = this.GetItemAt(e.Location);
            if (item == this.mouseDownItem)
            {
                if (item != null)
                {
                    if (this.multiSelect && e.Button == MouseButtons.Left && (Control.ModifierKeys & Keys.Shift) != 0)
                    {
                        if (this.rangeSelectStart == null)
                            this.rangeSelectStart = this.lastSelectedItem;
                        if (this.rangeSelectStart != null)
                        {
                            this.lastSelectedItem = item;
                            this.SelectRange(this.rangeSelectStart, this.lastSelectedItem);
                        }
                        else
                            this.SelectSingleItem(item);
                    }
                    else if (this.multiSelect && e.Button == MouseButtons.Left && (Control.ModifierKeys & Keys.Control) != 0)
                    {
                        item.Selected = !item.Selected;
                        this.lastSelectedItem = this.rangeSelectStart = item;
                    }
                    else
                    {
                        if (e.Button == MouseButtons.Left)
                            this.SelectSingleItem(item);
                        this.OnItemClick(new ItemMouseEventArgs(item, e));
                    }
                }
                else if ((Control.ModifierKeys & (Keys.Shift | Keys.Control)) == Keys.None)
                    this.DeselectAll();
            }

            base.OnMouseClick(e);
        }

        /// <summary>
        /// A double-click selects the item alone and raises ItemDoubleClick, except on the
        /// plus/minus box, whose presses toggle expansion in OnMouseDown instead.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            FiltersTreeItem item = this.GetItemAt(e.Location);
            if ((item == this.mouseDownItem) && (Control.ModifierKeys & (Keys.Shift | Keys.Control)) == Keys.None)
            {
                if (item != null)
                {
                    this.SelectSingleItem(item);
                    if (!this.getItemBrowsableRectangle(item).Contains(e.Location))
                        this.OnItemDoubleClick(new ItemMouseEventArgs(item, e));
                }
                else
                    this.DeselectAll();
            }

            base.OnMouseDoubleClick(e);
        }

        /// <summary>
        /// Each wheel event scrolls one SmallChange step whatever the delta size, and a positive
        /// delta scrolls up. Marking the event handled keeps the wheel from reaching the parent.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            this.ScrollItems(-Math.Sign(e.Delta));
            ((HandledMouseEventArgs)e).Handled = true;
        }

        [Category("Action")]
        public event ItemMouseEventHandler ItemClick;

        [Category("Action")]
        public event ItemMouseEventHandler ItemDoubleClick;

        public delegate void ItemMouseEventHandler(object sender, ItemMouseEventArgs e);

        public class ItemMouseEventArgs : EventArgs
        {
            private FiltersTreeItem item;
            private MouseButtons button;
            private Point location;

            internal ItemMouseEventArgs(FiltersTreeItem item, MouseEventArgs mouseArgs)
            {
                this.item = item;
                this.button = mouseArgs.Button;
                this.location = mouseArgs.Location;
            }

            public FiltersTreeItem Item { get { return this.item; } }

            public MouseButtons Button { get { return this.button; } }
            public Point Location { get { return this.location; } }
            public int X { get { return this.location.X; } }
            public int Y { get { return this.location.Y; } }
        }

        protected virtual void OnItemClick(ItemMouseEventArgs e)
        {
            this.ItemClick?.Invoke(this, e);
        }

        protected virtual void OnItemDoubleClick(ItemMouseEventArgs e)
        {
            this.ItemDoubleClick?.Invoke(this, e);
        }

        /// <summary>
        /// Raises ItemDoubleClick for item as if it were left-double-clicked at (0,0).
        /// </summary>
        protected virtual void OnItemDoubleLeftClick(FiltersTreeItem item)
        {
            this.OnItemDoubleClick(new ItemMouseEventArgs(item, new MouseEventArgs(MouseButtons.Left, 0, 0, 0, 0)));
        }

        [Category("Action")]
        public event MouseEventHandler ItemDragStart;

        protected virtual void OnItemDragStart(MouseEventArgs e)
        {
            this.ItemDragStart?.Invoke(this, e);
        }

        [Category("Action")]
        public event EventHandler<DragEndEventArgs> ItemDragEnd;

        public class DragEndEventArgs : EventArgs
        {
            public DragEndType EndType { get; }

            public DragEndEventArgs(DragEndType endType)
            {
                this.EndType = endType;
            }
        }

        /// <summary>
        /// How a drag from this control ended: cancelled, dropped with no effect, or dropped with
        /// an accepted effect.
        /// </summary>
        public enum DragEndType
        {
            Accepted,
            Refused,
            Canceled
        }

        /// <summary>
        /// When this control is the drag source, raises ItemDragEnd once the drag stops. Cancel
        /// maps to Canceled, a drop while the last feedback effect was None maps to Refused, and
        /// any other drop maps to Accepted.
        /// </summary>
        protected override void OnQueryContinueDrag(QueryContinueDragEventArgs qcdevent)
        {
            base.OnQueryContinueDrag(qcdevent);
            if (qcdevent.Action != DragAction.Continue)
            {
                DragEndType endType;
                if (qcdevent.Action == DragAction.Cancel)
                    endType = DragEndType.Canceled;
                else if (this.currentDragDropEffect == DragDropEffects.None)
					endType = DragEndType.Refused;
				else
					endType = DragEndType.Accepted;
                this.ItemDragEnd?.Invoke(this, new DragEndEventArgs(endType));
            }
        }

        /// <summary>
        /// Last effect reported through GiveFeedback during the current drag, read when the drop
        /// happens.
        /// </summary>
        private DragDropEffects currentDragDropEffect;
        protected override void OnGiveFeedback(GiveFeedbackEventArgs gfbevent)
        {
            base.OnGiveFeedback(gfbevent);
            this.currentDragDropEffect = gfbevent.Effect;
        }

        /// <summary>
        /// Moves the caret to item, ignoring null, and extends a range instead when Shift is held
        /// in multi-select mode. It then scrolls the row into view without its children.
        /// </summary>
        private void MoveSelectionTo(FiltersTreeItem item)
        {
            if (item == null)
                return;

            if (this.multiSelect && (Control.ModifierKeys & Keys.Shift) != 0)
            {
                if (this.rangeSelectStart == null)
                    this.rangeSelectStart = this.lastSelectedItem;
                if (this.rangeSelectStart != null)
                {
                    this.lastSelectedItem = item;
                    this.SelectRange(this.rangeSelectStart, this.lastSelectedItem);
                }
                else
                    this.SelectSingleItem(item);
            }
            else
                this.SelectSingleItem(item);
            this.ScrollToItem(item, false);
        }

        /// <summary>
        /// Ctrl+Up and Ctrl+Down scroll by one row step without touching the selection.
        /// </summary>
        private bool ProcessControlKey(Keys key)
        {
            switch (key)
            {
                case Keys.Up:
					this.ScrollItems(-1);
					return true;
				case Keys.Down:
					this.ScrollItems(1);
					return true;
            }
            return false;
        }

        /// <summary>
        /// Plain navigation keys. Up and Down step through visible items, starting at the first
        /// non-separator when there is no caret; Home and End jump to the ends. Left collapses or
        /// moves to the parent, Right expands or moves to the first child, and Return or Space
        /// toggle expansion. Returns whether the key was used; PageUp and PageDown are not.
        /// </summary>
        private bool ProcessNormalKey(Keys key)
        {
            switch (key)
            {
                case Keys.Up:
					if (this.lastSelectedItem == null)
						this.MoveSelectionTo(this.items.FirstNonSeparator());
					else
						this.MoveSelectionTo(this.lastSelectedItem.GetPreviousVisibleItem());
					return true;
				case Keys.Down:
					if (this.lastSelectedItem == null)
						this.MoveSelectionTo(this.items.FirstNonSeparator());
					else
						this.MoveSelectionTo(this.lastSelectedItem.GetNextVisibleItem());
					return true;
				case Keys.Home:
					this.MoveSelectionTo(this.items.FirstNonSeparator());
					return true;
				case Keys.End:
					this.MoveSelectionTo(this.items.LastNonSeparator());
					return true;
				case Keys.Left:
					// On a top-level item ParentItem is null and MoveSelectionTo ignores it, so
					// the key is consumed with no effect.
					if (this.lastSelectedItem != null && this.lastSelectedItem.IsBrowsable && this.lastSelectedItem.IsExpanded)
						this.lastSelectedItem.IsExpanded = false;
					else if (this.lastSelectedItem != null)
						this.MoveSelectionTo(this.lastSelectedItem.ParentItem);
					return true;
				case Keys.Right:
					if (this.lastSelectedItem != null && this.lastSelectedItem.IsBrowsable)
					{
						if (!this.lastSelectedItem.IsExpanded)
						{
							this.lastSelectedItem.IsExpanded = true;
							this.OnItemExpanded(this.lastSelectedItem);
						}
						else
							this.MoveSelectionTo(this.lastSelectedItem.Items.FirstNonSeparator());
					}
					return true;
				case Keys.Return:
				case Keys.Space:
					if (this.lastSelectedItem != null && this.lastSelectedItem.IsBrowsable)
					{
						this.lastSelectedItem.IsExpanded = !this.lastSelectedItem.IsExpanded;
						if (this.lastSelectedItem.IsExpanded)
							this.OnItemExpanded(this.lastSelectedItem);
					}
					return true;
				case Keys.PageUp: // PageUp, PageDown
				case Keys.PageDown:
				default:
					return false;
            }
        }

        /// <summary>
        /// KeyDown handlers get the first chance. Keys pressed with Alt are left alone, and keys
        /// this control uses are also kept from producing KeyPress.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled)
                return;

            const Keys nonVisibleModifiers = ~(Keys.Shift | Keys.Control);
            if ((Control.ModifierKeys & nonVisibleModifiers) != 0)
                return;

            if (e.Control)
                e.Handled = this.ProcessControlKey(e.KeyCode);
            else
                e.Handled = this.ProcessNormalKey(e.KeyCode);

            if (e.Handled)
                e.SuppressKeyPress = true;
        }

        /// <summary>
        /// Arrow keys are marked as input keys so WinForms delivers them to OnKeyDown instead of
        /// using them for focus navigation.
        /// </summary>
        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
        {
            if ((e.KeyCode == Keys.Up) || (e.KeyCode == Keys.Down) || (e.KeyCode == Keys.Left) || (e.KeyCode == Keys.Right))
                e.IsInputKey = true;

            base.OnPreviewKeyDown(e);
        }

        #endregion

        /// <summary>
        /// Selected rows use Highlight when the control has focus and InactiveCaption otherwise, so
        /// gaining or losing focus repaints whenever something is selected.
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
            if (this.SelectedItems.Any())
                this.Invalidate();
            base.OnEnter(e);
        }

        protected override void OnLeave(EventArgs e)
        {
            if (this.SelectedItems.Any())
                this.Invalidate();
            base.OnLeave(e);
        }

        #endregion

        #region Methods

        public void ExpandAll()
        {
            foreach (FiltersTreeItem item in this.items)
                item.ExpandAll();
        }

        public void ColapseAll()
        {
            foreach (FiltersTreeItem item in this.items)
                item.CollapseAll();
        }

        #endregion

        #region Item methods

        /// <summary>
        /// Scrolls so the item's row, or with showChildren its whole block, lies inside the client
        /// area, with toolTipTitlePadding pixels below and 2 above, clamped to the content range.
        /// Example: client height 200, scrollPos 0, pos 300, height 19 give br 319. Since 200 &lt;
        /// 329, scrollPos becomes -129, and the top test and the clamps leave it there.
        /// </summary>
        internal void ScrollToItem(FiltersTreeItem item, bool showChildren)
        {
            if (item == null)
                return;
            // Layout must be current before positions and itemsHeight are read; a disabled scroll
            // bar means everything already fits.
            if (this.itemsLayoutInvalidated)
                this.PerformItemsLayout();
            if (!this.scrollBar.Enabled)
                return;

            int pos = this.getItemPosition(item) - this.scrollPos;
            int br = pos + (showChildren ? item.BlockHeight : item.Height);

            if (this.ClientRectangle.Height - this.scrollPos < br + FiltersTree.toolTipTitlePadding)
                this.scrollPos = -(br + FiltersTree.toolTipTitlePadding - this.ClientRectangle.Height);
            if (pos - 2 < -this.scrollPos)
                this.scrollPos = -(pos - 2);

            if (-this.scrollPos > this.itemsHeight - this.ClientRectangle.Height)
                this.scrollPos = -(this.itemsHeight - this.ClientRectangle.Height);
            if (this.scrollPos > 0)
                this.scrollPos = 0;

            // scrollPos is updated before the scroll bar value, so the ValueChanged handler sees
            // them equal and does nothing. A hovered row that is no longer under the mouse loses
            // its highlight and tip.
            if (this.scrollBar.Value != -this.scrollPos)
            {
                this.scrollBar.Value = -this.scrollPos;
                if (this.hoveredItem != null)
                    if (this.GetItemAt(this.PointToClient(MousePosition)) != this.hoveredItem)
                    {
                        this.hideToolTip();
                        this.hoveredItem = null;
                    }
                this.InvalidateItemsArea();
            }
        }

        #endregion

        #region Layout & invalidation

        /// <summary>
        /// Marks positions stale and repaints; the next paint or ScrollToItem recomputes them.
        /// </summary>
        internal void InvalidateLayout()
        {
            this.itemsLayoutInvalidated = true;
            this.InvalidateItemsArea();
        }

        /// <summary>
        /// Like InvalidateLayout but also calls MarkFullLayoutInvalid on every top-level item;
        /// OnFontChanged uses it because row heights depend on the font.
        /// </summary>
        private void InvalidateFullItemsLayout()
        {
            this.itemsLayoutInvalidated = true;
            foreach (FiltersTreeItem i in this.items)
                i.MarkFullLayoutInvalid();
            this.InvalidateItemsArea();
        }

        internal void Invalidate(FiltersTreeItem item)
        {
            this.Invalidate(this.GetItemRectangle(item), false);
        }

        /// <summary>
        /// Repaints the area to the left of the scroll bar.
        /// </summary>
        internal void InvalidateItemsArea()
        {
            Rectangle invalidatedRectangle = new Rectangle(this.ClientRectangle.Left, this.ClientRectangle.Top, this.ItemsAreaWidth, this.ClientRectangle.Height);
            this.Invalidate(invalidatedRectangle, false);
        }

        /// <summary>
        /// With AutoClosingGroups set, walks from the item up through its ancestors, collapsing the
        /// other children at each level while the current item is expanded. It then collapses every
        /// other expanded top-level item.
        /// </summary>
        internal void OnItemExpanded(FiltersTreeItem item)
        {
            if (this.AutoClosingGroups)
            {
                FiltersTreeItem i;
                while (item.ParentItem != null)
                {
                    i = item.ParentItem;
                    foreach (FiltersTreeItem e in i.Items)
                        if (e != item && item.IsExpanded)
                            e.IsExpanded = false;
                    item = i;
                }
                foreach (FiltersTreeItem e in this.items)
                    if (e != item && e.IsExpanded)
                        e.IsExpanded = false;
            }
        }

        #endregion

        #region Layout helpers

        /// <summary>
        /// Row rectangle in client coordinates, two pixels taller than the item and as wide as the
        /// items area.
        /// </summary>
        internal Rectangle GetItemRectangle(FiltersTreeItem item)
        {
            if (item == null)
                return Rectangle.Empty;
            return new Rectangle(0, getItemPosition(item), ItemsAreaWidth, item.Height + 2);
        }

        /// <summary>
        /// Indent of the item's plus box: itemHorizontalMargin plus 8 pixels per ancestor, e.g. 3 +
        /// 16 = 19 for a grandchild of a top-level item.
        /// </summary>
        private int getItemIndent(FiltersTreeItem item)
        {
            int ret = itemHorizontalMargin;
            while (item != null)
            {
                item = item.ParentItem;
                if (item != null)
                    ret += 8;
            }
            return ret;
        }

        /// <summary>
        /// Hit area of the plus/minus icon: a square 5 pixels larger than the icon, placed at the
        /// item's indent and roughly centred on the row, e.g. 14×14 when plusIconSize is 9. Empty
        /// for items that are not browsable.
        /// </summary>
        private Rectangle getItemBrowsableRectangle(FiltersTreeItem item)
        {
            if (item.IsBrowsable)
                return new Rectangle(this.getItemIndent(item) - 1, this.getItemPosition(item) + item.Height / 2 - FiltersTree.plusIconSize / 2 - 4, FiltersTree.plusIconSize + 5, FiltersTree.plusIconSize + 5);
            else
                return Rectangle.Empty;
        }

        /// <summary>
        /// Union of both rows, just the non-null one, or Empty when both are null.
        /// </summary>
        private Rectangle getItemsRectangle(FiltersTreeItem item1, FiltersTreeItem item2)
        {
            if (item1 != null && item2 != null)
                return Rectangle.Union(this.GetItemRectangle(item1), this.GetItemRectangle(item2));
            else if (item1 != null)
                return this.GetItemRectangle(item1);
            else if (item2 != null)
                return this.GetItemRectangle(item2);
            else
                return Rectangle.Empty;
        }

        /// <summary>
        /// Client y of the item's top: the sum of its own and its ancestors' Position values, each
        /// relative to its parent, plus scrollPos and the 2 pixel margin. E.g. parent at 2, child
        /// at 20 and scrollPos -10 give 2 + 20 - 10 + 2 = 14.
        /// </summary>
        private int getItemPosition(FiltersTreeItem item)
        {
            if (item == null)
                return 0;
            int ret = 0;
            while (item.ParentItem != null)
            {
                ret += item.Position;
                item = item.ParentItem;
            }
            return ret + item.Position + this.scrollPos + 2;
        }

        /// <summary>
        /// Maps a client point to the item under it, or null outside the items area, beyond the
        /// content, or over a separator. The y passed to FindItemAt is the content offset, the
        /// inverse of getItemPosition: y 14 with scrollPos -10 becomes 14 + 10 - 2 = 22.
        /// </summary>
        public FiltersTreeItem GetItemAt(Point location)
        {
            Rectangle itemsRectangle = new Rectangle(this.ClientRectangle.Left + itemHorizontalMargin, this.ClientRectangle.Top, this.ItemsAreaWidth - itemHorizontalMargin * 2 + 1, this.ClientRectangle.Height + 1);

            if (!itemsRectangle.Contains(location))
                return null;
            int x = location.X - itemsRectangle.Left;
            int y = location.Y - itemsRectangle.Top - this.scrollPos - 2;
            if (y < 0 || y >= this.itemsHeight)
                return null;

            FiltersTreeItem item = FiltersTreeItem.FindItemAt(this.items, x, y);
            if (item != null && item.IsSeparator)
                return null;
            return item;
        }

        #endregion

        #region Layout performing

        /// <summary>
        /// Computes the row height as text height plus 2 pixels above and below, at least
        /// minItemHeight; a 13 pixel font gives rows of 17. It then lays out each top-level block
        /// if flagged and sizes the scroll bar.
        /// </summary>
        protected void PerformItemsLayout()
        {
            int itemHeight = itemTextVerticalMargin * 2 + this.textFontRegular.Height;
            if (itemHeight < minItemHeight)
                itemHeight = minItemHeight;

            if (this.itemsLayoutInvalidated)
            {
                this.itemsHeight = 2;
                foreach (FiltersTreeItem i in this.items)
                {
                    i.PerformLayout(itemHeight);
                    // Each block is laid out before its height is added, so the next top-level
                    // item starts right after this one's expanded children.
                    i.Position = this.itemsHeight;
                    this.itemsHeight += i.BlockHeight;
                }
                this.itemsLayoutInvalidated = false;
            }

            // The content fits, so scrolling is reset and the bar disabled.
            if (this.itemsHeight <= this.ClientRectangle.Height)
            {
                this.scrollPos = 0;
                this.scrollBar.Value = 0;
                this.scrollBar.LargeChange = 0;
                this.scrollBar.Maximum = 0;
                if (this.scrollBar.Enabled)
                    this.scrollBar.Enabled = false;
            }
            else
            {
                // A page is the client height, and SmallChange is one row plus its 2 pixel gap.
                // scrollPos is clamped so shrinking content never leaves empty space below the
                // last row; itemsHeight 500 with height 200 limits it to -300.
                int pageHeight = Math.Max(0, this.ClientRectangle.Height);
                this.scrollBar.SmallChange = itemHeight + 2;
                this.scrollBar.LargeChange = pageHeight;
                this.scrollBar.Maximum = this.itemsHeight;

                this.scrollPos = Math.Max(this.scrollPos, -(this.itemsHeight - pageHeight));
                if (!this.scrollBar.Enabled)
                    this.scrollBar.Enabled = true;
            }

            // Rows may have moved under a still mouse, so a hovered row that is no longer under it
            // is cleared.
            if (this.hoveredItem != null)
                if (this.GetItemAt(this.PointToClient(MousePosition)) != this.hoveredItem)
                {
                    this.hideToolTip();
                    this.hoveredItem = null;
                }
        }

        /// <summary>
        /// The user moved the scroll bar: the control takes focus, adopts the bar's value as the
        /// offset and repaints at once.
        /// </summary>
        private void scrollBarPositionChanged(object sender, EventArgs e)
        {
            if (this.itemsHeight > this.ClientRectangle.Height)
            {
                if (this.scrollBar.Value != -this.scrollPos)
                {
                    if (!this.Focused)
                        this.Focus();

                    this.scrollPos = -this.scrollBar.Value;
                    this.InvalidateItemsArea();
                    this.Update();
                }
            }
        }

        /// <summary>
        /// Scrolls by ammount row steps, clamped between 0 and Maximum - LargeChange. E.g.
        /// SmallChange 19, offset 0, ammount 1, Maximum 500 and LargeChange 200 give offset 19, so
        /// scrollPos is -19. Hover is recomputed when no mouse button is pressed.
        /// </summary>
        public void ScrollItems(int ammount)
        {
            if (this.itemsHeight > this.ClientRectangle.Height)
            {
                if (this.scrollBar.Enabled)
                {
                    int newScroll = this.scrollBar.SmallChange * ammount;
                    this.scrollPos = -Math.Max(0, Math.Min(scrollBar.Maximum - scrollBar.LargeChange, -this.scrollPos + newScroll));
                    this.InvalidateItemsArea();
                    this.scrollBar.Value = -this.scrollPos;
                    this.scrollBar.Invalidate();
                    if (Control.MouseButtons == MouseButtons.None)
                        this.setHoveredItem(GetItemAt(PointToClient(Control.MousePosition)), true);
                }
            }
        }

        /// <summary>
        /// Every control layout pass, resizes included, also refreshes item positions and scroll
        /// bar sizing.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            this.PerformItemsLayout();
        }

        #endregion

        #region Properties

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected int ItemsAreaWidth
        {
            get
            {
                // Width to the left of the scroll bar when it is visible, never negative.
                return Math.Max(0, this.scrollBar.Visible ? this.scrollBar.Left - this.ClientRectangle.Left : this.ClientRectangle.Width);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected int ItemsHeight
        {
            get
            {
                return this.itemsHeight;
            }
        }

        #endregion

        #region Drawing

        /// <summary>
        /// Paints a plain row. The hover colour wins over the selection colour, and the selection
        /// colour depends on focus. The image goes after the icon column and the text after the
        /// image column. right is widened to leave at least minTextWidth plus the image room.
        /// </summary>
        private void drawSimpleItem(FiltersTreeItem item, Graphics g, int pos, int left, int right)
        {
            int textMargin = minTextWidth + FiltersTree.itemImageSpace;
            if (right - left < textMargin)
                right = left + textMargin;

            Brush backgroundBrush = null;
            if (item == this.hoveredItem)
                backgroundBrush = SystemBrushes.HotTrack;
            else if (item.Selected)
                backgroundBrush = Focused ? SystemBrushes.Highlight : SystemBrushes.InactiveCaption;

            if (backgroundBrush != null)
            {
                Point[] path = this.getItemOutlinePath(left, pos, right, pos + item.Height);
                g.FillPolygon(backgroundBrush, path, System.Drawing.Drawing2D.FillMode.Winding);
            }

            if (item.Image != null)
            {
                int w = (int)Math.Min(maxItemImageSize, item.Image.Width * HighDPIHelper.RelativeDPI);
                int h = (int)Math.Min(maxItemImageSize, item.Image.Height * HighDPIHelper.RelativeDPI);
                g.DrawImage(item.Image, left + itemHorizontalMargin + itemBrowsableIconSpace, pos + (item.Height - h) / 2, w, h);
            }

            Rectangle textRect = Rectangle.FromLTRB(left + itemImageSpace + FiltersTree.itemBrowsableIconSpace, pos, right - itemHorizontalMargin, pos + item.Height);
            this.drawItemText(item, g, textRect);
        }

        /// <summary>
        /// A separator flagged IsLastItemSeparator is a single line at the top of its row. Other
        /// separators draw a short line, the bold caption and a line to the right edge through the
        /// middle of the row, and draw nothing while hovered or selected.
        /// </summary>
        private void drawSeparatorItem(FiltersTreeItem item, Graphics g, int pos, int left, int right)
        {
            if (item.IsLastItemSeparator)
            {
                g.DrawLine(SystemPens.ControlDark, left, pos, right, pos);
                return;
            }

            pos += 1;
            string text = item.Text;
            Size sz = Size.Round(g.MeasureString(text, this.textSeparatorFont));
            Rectangle textRect = new Rectangle(left + itemHorizontalMargin, pos, Math.Min(sz.Width, right - left - 5), item.Height);
            // middle is the vertical centre of the row; pos 11 and height 17 give (22 + 17) / 2 =
            // 19.
            int middle = (pos * 2 + item.Height) / 2;
            if (this.hoveredItem == item || item.Selected)
                return;

            if (right - left > 1)
                g.DrawLine(SystemPens.ControlText, left, middle, left + itemHorizontalMargin, middle);

            if (right > textRect.Left)
                g.DrawString(text, this.textSeparatorFont, SystemBrushes.ControlText, textRect, this.textFormat);

            if (right - textRect.Right > 4)
                g.DrawLine(SystemPens.ControlText, textRect.Right + 1, middle, right - 2, middle);
        }

        /// <summary>
        /// Paints an expandable row. The fill is the hover colour, else Control for imageless rows
        /// when DrawBrowseableItemBackground is set, else Highlight for selected rows with an
        /// image. Then come the plus or minus icon, the optional image and the text. Imageless rows
        /// that are not hovered get a Highlight outline when selected, or an InactiveBorder outline
        /// when the background option is set.
        /// </summary>
        private void drawBrowsableItem(FiltersTreeItem item, Graphics g, int pos, int left, int right)
        {
            int textMargin = minTextWidth + FiltersTree.itemBrowsableIconSpace;
            if (right - left < textMargin)
                right = left + textMargin;

            if (item == this.hoveredItem)
                g.FillPolygon(SystemBrushes.HotTrack, this.getItemOutlinePath(left + 1, pos + 1, right, pos + item.Height), System.Drawing.Drawing2D.FillMode.Winding);
            else
                if (item.Image == null)
            {
                if (this.DrawBrowseableItemBackground)
                    g.FillPolygon(SystemBrushes.Control, this.getItemOutlinePath(left + 1, pos + 1, right, pos + item.Height), System.Drawing.Drawing2D.FillMode.Winding);
            }
            else if (item.Selected)
                g.FillPolygon(SystemBrushes.Highlight, this.getItemOutlinePath(left, pos, right, pos + item.Height), System.Drawing.Drawing2D.FillMode.Winding);

            Image plusMinusIcon = item.IsExpanded ? this.minusImage : this.plusImage;
            g.DrawImage(plusMinusIcon, left + 3, pos + (item.Height - plusIconSize) / 2, plusIconSize, plusIconSize);

            int txtLeftPos;
            if (item.Image != null)
            {
                int w = (int)Math.Min(maxItemImageSize, item.Image.Width * HighDPIHelper.RelativeDPI);
                int h = (int)Math.Min(maxItemImageSize, item.Image.Height * HighDPIHelper.RelativeDPI);
                g.DrawImage(item.Image, left + itemHorizontalMargin + itemBrowsableIconSpace, pos + (item.Height - h) / 2, w, h);
                txtLeftPos = itemImageSpace;
            }
            else
                txtLeftPos = 0;

            Rectangle textRect = Rectangle.FromLTRB(left + FiltersTree.itemBrowsableIconSpace + txtLeftPos, pos, right - itemHorizontalMargin, pos + item.Height);
            this.drawItemText(item, g, textRect);

            if (item != this.hoveredItem && item.Image == null)
            {
                if (item.Selected)
                    g.DrawPolygon(SystemPens.Highlight, this.getItemOutlinePath(left, pos, right, pos + item.Height));
                else
                {
                    if (this.DrawBrowseableItemBackground)
                        g.DrawPolygon(SystemPens.InactiveBorder, this.getItemOutlinePath(left, pos, right, pos + item.Height));
                }
            }
        }

        /// <summary>
        /// Closed outline of the rectangle from (x,y) to (r,b) with each corner cut by one pixel,
        /// which gives a slightly rounded box when filled or drawn.
        /// </summary>
        private Point[] getItemOutlinePath(int x, int y, int r, int b)
        {
            return new Point[] {
                new Point(x + 1, y),
                new Point(r - 1, y),
                new Point(r - 1, y + 1),
                new Point(r, y + 1),
                new Point(r, b - 1),
                new Point(r - 1, b - 1),
                new Point(r - 1, b),
                new Point(x + 1, b),
                new Point(x + 1, b - 1),
                new Point(x, b - 1),
                new Point(x, y + 1),
                new Point(x + 1, y + 1),
                new Point(x + 1, y) };
        }

        /// <summary>
        /// Picks the regular, italic or bold font from the item's TextStyle and leaves drawing to
        /// the overridable OnDrawItemText; rectangles narrower than 1 pixel are skipped.
        /// </summary>
        private void drawItemText(FiltersTreeItem item, Graphics g, Rectangle rect)
        {
            if (rect.Width < 1)
                return;

            Font font;
            switch (item.TextStyle)
            {
                case FiltersTreeItem.FontStyle.Italic: font = this.textFontItalic; break;
                case FiltersTreeItem.FontStyle.Bold: font = this.textFontBold; break;
                default: font = this.textFontRegular; break;
            }

            this.OnDrawItemText(item, g, rect, font, item == this.hoveredItem);
        }

        /// <summary>
        /// Default text drawing: HighlightText on hovered rows, which contrasts with the HotTrack
        /// fill, and ControlText otherwise.
        /// </summary>
        protected virtual void OnDrawItemText(FiltersTreeItem item, Graphics g, Rectangle rect, Font font, bool hovered)
        {
            Brush txtBrush = hovered ? SystemBrushes.HighlightText : SystemBrushes.ControlText;
            g.DrawString(item.Text, font, txtBrush, rect, this.textFormat);
        }

        /// <summary>
        /// Rows are indented 8 pixels per level from a 2 pixel edge; nothing is drawn when the
        /// indent leaves no width.
        /// </summary>
        private void drawItem(FiltersTreeItem item, Graphics g, int pos, int width, int indent)
        {
            int left = 8 * indent + 2;
            int right = width - 2;
            if (left >= right)
                return;
            if (item.IsBrowsable)
            {
                this.drawBrowsableItem(item, g, pos, left, right);
                return;
            }
            if (item.IsSeparator)
            {
                this.drawSeparatorItem(item, g, pos, left, right);
                return;
            }

            this.drawSimpleItem(item, g, pos, left, right);
        }

        /// <summary>
        /// Draws visible items recursively; pos is the client y of the parent's top, and child
        /// Position values are added to it. The loop stops at the first item that starts below the
        /// clip and skips blocks that end above it. A row is drawn only when it reaches the clip,
        /// but expanded children are still visited.
        /// </summary>
        private void drawItems(IList<FiltersTreeItem> items, Graphics g, Rectangle clipRectangle, int pos, int width, int indent)
        {
            for (int i = 0; i < items.Count; i++)
            {
                int itemPos = items[i].Position + pos;
                if (itemPos > clipRectangle.Bottom)
                    break;
                if (itemPos + items[i].BlockHeight >= clipRectangle.Top)
                {
                    if (itemPos + items[i].Height + 2 >= clipRectangle.Top)
                        this.drawItem(items[i], g, itemPos, width, indent);
                    if (items[i].IsBrowsable && items[i].IsExpanded)
                        this.drawItems(items[i].Items, g, clipRectangle, itemPos, width, indent + 1);
                }
            }
        }

        /// <summary>
        /// Layout is refreshed first if stale; the background is cleared here because the control
        /// is Opaque.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (this.itemsLayoutInvalidated)
                this.PerformItemsLayout();

            e.Graphics.Clear(this.BackColor);
            this.drawItems(this.items, e.Graphics, e.ClipRectangle, this.scrollPos + 2, this.ItemsAreaWidth, 0);
        }

        #endregion

        #region Appearance properties

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; }
        }

        /// <summary>
        /// The font is kept in textFontRegular rather than the base font. Setting null throws, and
        /// a different font rebuilds the derived fonts and the full item layout.
        /// </summary>
        [DefaultValueAttribute(typeof(Font), "Tahoma, 8.25pt")]
        public override Font Font
        {
            get { return this.textFontRegular; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();
                if (this.textFontRegular != value)
                {
                    this.textFontRegular = value;
                    this.OnFontChanged(EventArgs.Empty);
                }
            }
        }

        protected override void OnFontChanged(EventArgs e)
        {
            this.InitFonts();
            this.InvalidateFullItemsLayout();
            base.OnFontChanged(e);
        }

        [DefaultValueAttribute(typeof(Color), "Window")]
        public override Color BackColor
        {
            get { return base.BackColor; }
            set { base.BackColor = value; }
        }

        [Browsable(false)]
        public override Color ForeColor
        {
            get { return base.ForeColor; }
            set { base.ForeColor = value; }
        }

        #endregion
    }
}
