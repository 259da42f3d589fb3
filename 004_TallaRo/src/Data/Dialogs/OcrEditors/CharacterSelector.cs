/*
 * Shows OCR character samples as thumbnails grouped by their assigned character, with one block of
 * rows per group and a header box on its left. The user can select, drag, edit, rename, duplicate
 * and remove samples with the mouse, the keyboard and context menus. The owner passes the sample
 * list through SetData; on the next paint UpdateDataSet turns each sample region into a
 * thresholded thumbnail and builds the groups, whose Images lists hold indices into both samples
 * and images. Each mutating action raises an event so the owner can change the sample list, and
 * most then rebuild from that list. Selection state lives in this control and is read directly by
 * the nested Group class while it paints and hit tests.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Controls;
using BravaRex;
using OcrTrainerForm = TallaRo.Data.Dialogs.OcrEditors.OcrTrainerForm;
using Convert = BravaRex.Garmetra.Convert;
using Control = System.Windows.Forms.Control;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using Image = System.Drawing.Image;
using Math = System.Math;

namespace TallaRo.Data.Dialogs.OcrEditors
{
    internal sealed class CharacterSelector : UserControl
    {
        /// <summary>
        /// Shared by reference with the caller. Index i here matches images[i], and the values
        /// stored in each group's Images list are these indices.
        /// </summary>
        private List<OcrTrainerForm.CharacterSample> samples;
        /// <summary>
        /// Thumbnails built by UpdateDataSet, one per sample at the same index. They are disposed
        /// here on each rebuild and in Dispose.
        /// </summary>
        private List<Image> images;

        /// <summary>
        /// Groups in display order, sorted by label after each rebuild. Painting and hit testing
        /// walk them top to bottom and sum Height to get each group's vertical offset.
        /// </summary>
        private readonly List<Group> groups = new List<Group>();
        /// <summary>
        /// Sample indices currently selected, in the order they were added. The first entry is what
        /// SelectedItem, editing and renaming treat as the current item.
        /// </summary>
        private readonly List<int> selectedItems = new List<int>();

        private readonly VScrollBar scrollbar;

        /// <summary>
        /// These spacings and sizes are scaled once by the DPI factor when the type is first used.
        /// At factor 1.0 an image cell is 30 wide plus 5 spacing, and each line is 44 high plus 4.
        /// </summary>
        private static readonly int SpaceBetweenImages = (int)(5 * HighDPIHelper.RelativeDPI);
        private static readonly int SpaceBetweenLines = (int)(4 * HighDPIHelper.RelativeDPI);
        private static readonly int SpaceBetweenHeaderAndImages = (int)(10 * HighDPIHelper.RelativeDPI);
        private static readonly int WindowOffsetX = (int)(3 * HighDPIHelper.RelativeDPI);
        private static readonly int WindowOffsetY = (int)(3 * HighDPIHelper.RelativeDPI);

        /// <summary>
        /// Thumbnail and header box sizes used for layout and as the output size of ResizeBitmap.
        /// </summary>
        public static Size ImageSize = new Size((int)(30 * HighDPIHelper.RelativeDPI), (int)(44 * HighDPIHelper.RelativeDPI));
        public static Size GroupSize = new Size((int)(60 * HighDPIHelper.RelativeDPI), (int)(38 * HighDPIHelper.RelativeDPI));

        /// <summary>
        /// Half-transparent black is drawn over samples with a negative status. Faint red is drawn
        /// over samples whose similarity is above 95 percent. Both apply only while ShowSimilarity
        /// is on.
        /// </summary>
        public readonly SolidBrush MaskingBrush = new SolidBrush(Color.FromArgb(128, 0, 0, 0));
        public readonly SolidBrush InfoBrush = new SolidBrush(Color.FromArgb(60, 255, 0, 0));

        /// <summary>
        /// The scrollbar's width and value count only while it is visible. Group widths and content
        /// Y coordinates depend on both.
        /// </summary>
        private int ScrollWidth => scrollbar != null && scrollbar.Visible ? scrollbar.Width : 0;
        private int ScrollValue => scrollbar != null && scrollbar.Visible ? scrollbar.Value : 0;

        private IContainer components;

        [Browsable(false)]
        private Color SelectionColor { get; set; }

        /// <summary>
        /// Setting the value repaints, so the similarity overlays in Group.Paint appear or
        /// disappear at once.
        /// </summary>
        public bool ShowSimilarity
        {
            get
            {
                return showSimilarity;
            }
            set
            {
                showSimilarity = value;
                Invalidate();
            }
        }

        /// <summary>
        /// The getter returns a read-only wrapper over the live list. The setter replaces the
        /// selection without raising OnItemSelected and repaints synchronously with Refresh.
        /// </summary>
        public IList<int> SelectedItems
        {
            get { return selectedItems.AsReadOnly(); }
            set
            {
                selectedItems.Clear();
                selectedItems.AddRange(value);
                
                Refresh();
            }
        }

        /// <summary>
        /// Returns 0 when nothing is selected, which is also a valid sample index, so callers check
        /// the selection count first.
        /// </summary>
        private int SelectedItem => selectedItems.FirstOrDefault();

        /// <summary>
        /// Index of the selected group in display order, or -1 when no group is selected.
        /// </summary>
        public int SelectedGroup => groups.IndexOf(selectedGroup);

        public bool HeaderSelected => headerIsSelected;

        /// <summary>
        /// selectedGroup is the group last clicked or navigated to. dropSourceGroup and dropObject
        /// capture the group and the selection at mouse down so a later drag can move them.
        /// dropTargetGroup is the group under the cursor during a drag.
        /// </summary>
        private Group selectedGroup, dropTargetGroup, dropSourceGroup;
        int[] dropObject;
        /// <summary>
        /// Area around the mouse-down point, one system drag size wide and high. A drag starts only
        /// when the left button moves outside it.
        /// </summary>
        Rectangle dragAndDropRectangle;
        private bool showSimilarity;
        private bool headerIsSelected;
        /// <summary>
        /// Start of a rubber-band selection in content coordinates (client Y plus scroll value), or
        /// null when no band is active. lastPoint is the band's current opposite corner.
        /// </summary>
        private Point? selectionStart;
        private Point lastPoint;
        /// <summary>
        /// Set at mouse down and cleared when the press hit an item or a header. If it is still set
        /// at mouse up after a short band, the selection is cleared.
        /// </summary>
        private bool clearOnMouseUp;

        public event ItemsOperationEventHandler OnItemsCopied;
        public event ItemsMovedEventHandler OnItemsMoved;
        public event ItemOperationEventHandler OnItemSelected;
        public event GroupRenamedEventHandler OnGroupRenamed;
        public event GroupRemovedEventHandler OnGroupRemoved;
        public event EventHandler OnItemsRemovedSelectedItems;

        public event EventHandler OnSampleModified;
        /// <summary>
        /// Selection captured when a rubber band starts. It is combined with the band's items when
        /// Control or Shift is held.
        /// </summary>
        private List<int> lastSelection = new List<int>();


        public CharacterSelector() 
        {
            this.InitializeComponent();

            // Docked to the right, so while visible it narrows the area the groups lay out in.
            this.scrollbar = new VScrollBar { 
                Dock = DockStyle.Right,
                Parent = this
            };
            // Content scrolls by repainting at the new offset; no child controls move.
            this.scrollbar.ValueChanged += (object sender, EventArgs args) => Invalidate();
            // Forwards keys so navigation and shortcuts still work when the scrollbar has focus.
            this.scrollbar.KeyDown += (object sender, KeyEventArgs args) => this.OnKeyDown(args);
            this.Controls.Add(this.scrollbar);

            this.DoubleBuffered = true;
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SelectionColor = Color.Lime;

            AllowDrop = true;
        }


        /// <summary>
        /// Releases the brushes, the scrollbar, each group's format and menu, and each thumbnail,
        /// then the designer container.
        /// </summary>
        protected override void Dispose(bool disposing) 
        {
            this.MaskingBrush.Dispose();
            this.InfoBrush.Dispose();
            scrollbar?.Dispose();

            if (this.groups != null)
            {
                foreach (var group in this.groups)
                    group.Dispose();
            }
            if (this.images != null)
            {
                foreach (var image in images)
                    image.Dispose();
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }


        /// <summary>
        /// Only stores the reference. Thumbnails and groups are built lazily in the next OnPaint,
        /// or by the explicit rebuild calls after edits.
        /// </summary>
        public void SetData(List<OcrTrainerForm.CharacterSample> data) 
        {
            this.samples = data;
        }


        /// <summary>
        /// Rebuilds the data set when thumbnails are missing or their count differs from the sample
        /// count. It then paints each group stacked downward and draws the rubber-band rectangle
        /// over them.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e) 
        {
            base.OnPaint(e);

            if (this.DesignMode)
                return;

            // A change in sample count, such as the owner adding samples, triggers the rebuild
            // here. Changes that keep the count are picked up only by the rebuild calls in the
            // edit and remove methods.
            if (images == null || (samples != null && images.Count != samples.Count))
                UpdateDataSet();

            if (images == null)
                return;

            var y = WindowOffsetY;

            foreach (var group in this.groups)
            {
                // Groups are painted at their content position minus the scroll value. With scroll
                // 100, the first group's top is drawn at 3 - 100 = -97.
                group.Paint(e, WindowOffsetX, y - this.ScrollValue); 
                y += group.Height;
            }

            // The band corners are stored in content coordinates, so the scroll value is
            // subtracted to draw the band in client coordinates.
            if (selectionStart != null)
            {
                var st = selectionStart ?? Point.Empty;
                var x = Math.Min(lastPoint.X, st.X);
                var y1 = Math.Min(lastPoint.Y, st.Y) - ScrollValue;
                e.Graphics.DrawRectangle(Pens.Lime, x, y1, Math.Abs(lastPoint.X - st.X), Math.Abs(lastPoint.Y - st.Y));
            }
        }


        /// <summary>
        /// A width change alters images per line and so group heights, so the scrollbar range is
        /// recomputed before repainting.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            UpdateScrollBarData();
            Invalidate();
        }


        protected override void OnMouseLeave(EventArgs e)
        {
            ResetCursor();
            // An empty drag area contains no point, so a later move with the button held starts a
            // drag at once if a drag source was captured.
            dragAndDropRectangle = Rectangle.Empty;

            base.OnMouseLeave(e);
        }

        /// <summary>
        /// Ends a rubber band. A band under 5 pixels wide or high counts as a plain click, which
        /// clears the selection unless a modifier is held or the press hit an item or header. A
        /// larger band applies its final selection. Either way the band is discarded; with no band
        /// active, the drag area is reset.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (selectionStart != null)
            {
                var st = selectionStart ?? Point.Empty;

                // Example: from (10,10) to (12,80) the width of 2 is under 5, so this counts as a
                // click despite the 70-pixel height.
                if (Math.Abs(st.X - lastPoint.X) < 5 || Math.Abs(st.Y - lastPoint.Y) < 5)
                {
                    if (!ModifierKeys.HasFlag(Keys.Control) && !ModifierKeys.HasFlag(Keys.Shift)
                        && clearOnMouseUp)
                    {
                        ClearSelection();
                    }

                    selectionStart = null;
                    clearOnMouseUp = false;

                    Invalidate();
                }
                else
                {
                    SelectItems(st, this.lastPoint);

                    // When the band ended with an empty selection, ClearSelection adds the -1
                    // notification if the click-clear rule applies.
                    if (!SelectedItems.Any() && clearOnMouseUp)
                    {
                        ClearSelection();
                    }

                    clearOnMouseUp = false;

                    this.selectionStart = null;
                    this.Invalidate();
                }

                return;
            }

            dragAndDropRectangle = Rectangle.Empty;
            base.OnMouseUp(e);
        }

        /// <summary>
        /// While a band is active, moves its corner and reselects what it covers, ignoring moves
        /// within 5 pixels of the start on either axis. Otherwise, with the left button held
        /// outside the drag area and a drag source captured at mouse down, starts a move drag.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (selectionStart != null)
            {
                var st = selectionStart ?? Point.Empty;
                lastPoint = new Point(e.X, e.Y + ScrollValue);

                if (Math.Abs(st.X - lastPoint.X) < 5 || Math.Abs(st.Y - lastPoint.Y) < 5)
                {
                    Invalidate();
                    return;
                }

                SelectItems(st, lastPoint);

                Invalidate();
                return;
            }
            if ((e.Button == MouseButtons.Left) && 
                !dragAndDropRectangle.Contains(e.Location) && dropSourceGroup != null)
            {
                if (selectedItems.Count == 0)
                    return;

                // The tuple only marks the data as coming from this control's drag, and OnDragOver
                // checks it by type. The indices to move come from dropObject, captured at mouse
                // down.
                DoDragDrop(new Tuple<int, int>(0,0), DragDropEffects.Move);
            }

            base.OnMouseMove(e);
        }


        /// <summary>
        /// Double-clicking a group header selects all of its samples, raises OnItemSelected for
        /// each one, and leaves header mode.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            
            if (e.Button == MouseButtons.Left)
            {
                if (this.headerIsSelected && this.selectedGroup != null)
                {
                    SelectedItems = selectedGroup.Images;
                    foreach (var i in selectedGroup.Images)
                    {
                        OnItemSelected?.Invoke(this, i);
                    }
                    selectionStart = null;
                    headerIsSelected = false;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Hit tests the press against the groups in content coordinates and updates the header
        /// flag and the item selection. It opens context menus on right click, then prepares either
        /// a drag of the selected items or a new rubber band.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // Converts to content coordinates so hit testing matches the stacked group layout
            // whatever the scroll position.
            var y = e.Y + ScrollValue;
            var anySelected = false;
            int offset = 0;
            bool headerJustSelected = false;

            // The variable named ctrl reads the Shift key and shift reads Control. So
            // Control-click toggles one item and Shift-click selects a range.
            bool ctrl = (ModifierKeys & Keys.Shift) != 0;
            bool shift = (ModifierKeys & Keys.Control) != 0;

            clearOnMouseUp = true;

            foreach (var group in this.groups)
            {
                // offset is the sum of the heights of the groups above. The press falls in this
                // group when y lies strictly between offset and offset plus Height.
                if (!IsPointAbove(group, y, offset))
                {
                    this.selectedGroup = group;

                    // A header hit selects the group as a whole and clears the item selection.
                    // clearOnMouseUp is cleared so mouse up keeps that state, and no rubber band
                    // starts.
                    if (group.SelectedHeader(new Point(e.X, y - offset)))
                    {
                        this.headerIsSelected = true;
                        ClearSelection();
                        clearOnMouseUp = false;
                        anySelected = true;
                        headerJustSelected = true;
                        this.Invalidate();

                        if (e.Button == MouseButtons.Right)
                            group.ShowHeaderContextMenu(e.X, e.Y);

                        break;
                    }

                    // Coordinates passed in are relative to this group's top. The result is a
                    // sample index, or -1 for gaps, the header column, or positions past the last
                    // image.
                    var no = group.SelectItemXy(e.X, y - offset);

                    if (no != -1)
                    {
                        if (e.Button == MouseButtons.Left)
                        {
                            if (shift) 
                            {
                                if (SelectedItems.Contains(no))
                                {
                                    DeselectItem(no);
                                }
                                else
                                {
                                    AddToSelection(no);
                                }
                            }
                            else if (ctrl)
                            {
                                // The range anchor is the first selected item, or the first sample
                                // of the first group when nothing is selected.
                                int start;

                                if (selectedItems.Any())
                                    start = selectedItems.First();
                                else
                                    start = groups.First().Images.First();

                                ClearSelection();
                                SelectAllBetweenTwoItems(start, no);
                            }
                            else
                            {
                                // A plain click on an already selected item keeps the whole
                                // selection, so the items can be dragged together.
                                if (!selectedItems.Contains(no))
                                {
                                    ClearSelection();
                                    AddToSelection(no);
                                }
                            }

                            headerIsSelected = false;
                            clearOnMouseUp = false;
                        }
                        else
                        {
                            // A right click on an unselected item selects it alone so the context
                            // menu acts on it. A right click on a selected item keeps the
                            // selection.
                            if (!selectedItems.Contains(no))
                            {
                                ClearSelection();
                                AddToSelection(no);
                            }
                        }
                    }

                    if (e.Button == MouseButtons.Right && no != -1)
                    {
                        headerIsSelected = false;
                        Invalidate();

                        group.ShowContextMenu(e.X, e.Y);
                    }
                    else
                        this.Invalidate();

                    // Any press inside a group's band counts as handled, even in empty space, so
                    // the selection is not cleared below.
                    anySelected = true;
                    break;
                }

                offset += group.Height;
            }

            // A press below all groups leaves header mode and, for a plain left click, clears the
            // selection.
            if (!anySelected)
            {
                this.headerIsSelected = false;

                if (!shift && !ctrl && e.Button == MouseButtons.Left)
                {
                    ClearSelection();
                }

                this.Invalidate();
            }

            // A square one system drag size across, centred on the press, in client coordinates to
            // match e.Location in OnMouseMove. With a drag size of 4, a press at (100,50) gives x
            // 98 to 102 and y 48 to 52.
            dragAndDropRectangle = new Rectangle(e.X - (SystemInformation.DragSize.Width / 2),
                e.Y - (SystemInformation.DragSize.Height / 2), SystemInformation.DragSize.Width, SystemInformation.DragSize.Height);

            selectionStart = null;

            dropObject = null;
            dropSourceGroup = null;

            // A drag source is captured only when the press hit an item or header and items are
            // selected. Header presses clear the selection, so they never start a drag.
            if (!clearOnMouseUp && selectedGroup != null && selectedItems.Count > 0)
            {
                // Copied so that selection changes during the drag do not alter what gets moved.
                dropObject = selectedItems.ToArray();
                dropSourceGroup = selectedGroup;
            }

            // Without a drag source, a press that is not a right click and not on a header starts
            // a rubber band at the pressed point. It also snapshots the current selection for
            // modifier combining.
            if (dropObject == null || dropSourceGroup == null)
            {
                if (!headerJustSelected && e.Button != MouseButtons.Right)
                {
                    selectionStart = new Point(e.X, e.Y + ScrollValue);
                    lastPoint = new Point(e.X, e.Y + ScrollValue);
                    lastSelection.Clear();
                    lastSelection.AddRange(SelectedItems);
                }
            }

            dropTargetGroup = null;
        }

        /// <summary>
        /// A double click with exactly one selected item opens the region editor for it.
        /// </summary>
        protected override void OnDoubleClick(EventArgs e)
        {
            if (selectedItems.Count == 1)
                EditItem(this.SelectedItem);

            base.OnDoubleClick(e);
        }


        /// <summary>
        /// With a wheel delta of 120, the step is 24 before DPI rescaling. The value is clamped to
        /// 0 through Maximum minus LargeChange, so scrolling stops when the last page reaches the
        /// bottom of the content.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (scrollbar.Enabled)
            {
                int ystep = HighDPIHelper.Rescale(e.Delta / 5);
                this.scrollbar.Value = Math.Max(0, Math.Min(scrollbar.Maximum - scrollbar.LargeChange, Math.Max(0, scrollbar.Value - ystep)));
                // An active band keeps its start in content space, so scrolling extends it and its
                // selection is recomputed.
                if (selectionStart != null)
                {
                    var st = selectionStart ?? Point.Empty;
                    lastPoint = new Point(e.X, e.Y + ScrollValue);

                    if (Math.Abs(st.X - lastPoint.X) < 5 || Math.Abs(st.Y - lastPoint.Y) < 5)
                    {
                        Invalidate();
                        return;
                    }

                    ClearSelection();
                    SelectItems(st, lastPoint);
                }
                this.Invalidate();
            }
        }


        /// <summary>
        /// Determines whether the specified key is a regular input key or a key that invokes an operation on the control.
        /// </summary>
        /// <param name="keyData">One of the <see cref="T:System.Windows.Forms.Keys"/> values.</param>
        /// <returns>
        /// true if the specified key is a regular input key; otherwise, false.
        /// </returns>
        protected override bool IsInputKey(Keys keyData)
        {
            // Arrow keys are claimed as input keys so they reach OnKeyDown instead of moving focus
            // to another control.
            switch (keyData)
            {
                case Keys.Left:
                case Keys.Right:
                case Keys.Up:
                case Keys.Down:
                    return true;
            }

            return base.IsInputKey(keyData);
        }

        /// <summary>
        /// Raises the KeyDown event.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Assumes the key is handled; the branches below reset this to false for keys they do
            // not act on.
            e.Handled = true;

            // Navigation runs first, whatever the header mode. Up and Down cycle through groups,
            // and Left and Right step through items or enter and leave the header.
            if (e.KeyCode == Keys.A && e.Control)
            {
                SelectAll();
            }
            else if (e.KeyCode == Keys.Down)
            {
                SelectGroup(true);
            }
            else if (e.KeyCode == Keys.Up)
            {
                SelectGroup(false);
            }
            else if (e.KeyCode == Keys.Left)
            {
                if (selectedGroup != null)
                {
                    selectedGroup.SelectNextItem(false);
                }
            }
            else if (e.KeyCode == Keys.Right)
            {
                if (selectedGroup != null)
                {
                    selectedGroup.SelectNextItem(true);
                }
            }

            // Item shortcuts apply outside header mode. In header mode, Delete and F2 act on the
            // whole group instead.
            if (!headerIsSelected)
            {
                if (e.KeyCode == Keys.Delete)
                {
                    this.RemoveAllSelectedItems();
                    Invalidate();
                }
                else if (e.KeyCode == Keys.C && e.Control)
                {
                    this.DuplicateAllSelectedItems();
                }
                else if (e.KeyCode == Keys.F2 && selectedGroup != null)
                {
                    selectedGroup.RenameSelectedItem();
                    Invalidate();
                }
                else if (e.KeyCode == Keys.Return && selectedGroup != null)
                {
                    selectedGroup.EditSelectedItem();
                    Invalidate();
                }
                else
                {
                    e.Handled = false;
                }
            }
            else
            {
                if (selectedGroup == null)
                {
                    e.Handled = false;
                    return;
                }

                if (e.KeyCode == Keys.Delete)
                {
                    this.RemoveGroup(selectedGroup.Label);
                    Invalidate();
                }
                else if (e.KeyCode == Keys.F2)
                {
                    selectedGroup.RenameGroup(null, null);
                    Invalidate();
                }
                else
                {
                    e.Handled = false;
                }
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Accepts only this control's own drag, recognised by payload type. It converts the screen
        /// point to content coordinates and marks the group under it as the target, unless that
        /// group is the currently selected one.
        /// </summary>
        protected override void OnDragOver(DragEventArgs drgevent)
        {
            if (drgevent.Data.GetDataPresent(typeof(Tuple<int, int>)))
            {
                var p = PointToScreen(new Point(0, 0));
                // Example: with the control at screen (200,100), a cursor at (250,400) and scroll
                // 60, the content point is (50,360).
                var p2 = new Point(drgevent.X - p.X, drgevent.Y - p.Y + (scrollbar.Visible ? scrollbar.Value : 0));

                var group = FindGroup(p2);
                if (group != null && group != selectedGroup)
                {
                    drgevent.Effect = DragDropEffects.Move;
                    dropTargetGroup = group;
                }
                else
                {
                    drgevent.Effect = DragDropEffects.None;
                    dropTargetGroup = null;
                }
                Invalidate();
            }

            base.OnDragOver(drgevent);
        }

        /// <summary>
        /// Moves the captured indices to the target group's label through MoveItems, which raises
        /// OnItemsMoved and rebuilds. It then clears the selection, whose indices may no longer
        /// match.
        /// </summary>
        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            if (dropTargetGroup != null && dropSourceGroup != null && dropObject != null)
            {
                if (dropObject.Length >= 1)
                    this.MoveItems(dropObject.ToList(), dropTargetGroup.Label);
                ClearSelection();
            }
            base.OnDragDrop(drgevent);
        }

        /// <summary>
        /// Selects the first sample of the first group in display order. Groups exist only after
        /// the first rebuild.
        /// </summary>
        public void SelectFirstElement() 
        {
            if (groups.Count > 0)
            {
                groups[0].SelectFirst();
            }

            headerIsSelected = false;
        }
        /// <summary>
        /// True when y lies outside the group's band, either at or above its top offset or at or
        /// below its bottom. Callers treat false as a hit.
        /// </summary>
        private bool IsPointAbove(Group group, int y, int offset)
        {
            return offset >= y || y >= (offset + group.Height);
        }

        /// <summary>
        /// Fits the source into size, keeping its aspect ratio, centring it on black and
        /// thresholding it. The scale is the smaller of the two axis ratios, capped at 5 so tiny
        /// regions are not enlarged too far.
        /// </summary>
        private static Bitmap ResizeBitmap(Image source, Size size)
        {
            var result = new Bitmap(size.Width, size.Height);
            
            // A 60x44 source into 30x44 gives ratios 2 and 1, so the scale is 1/2 and it is drawn
            // 30x22 at (0,11). A 4x4 source gives a scale of 7.5, capped to 5, so it is drawn
            // 20x20 at (5,12).
            float scale = Math.Max(source.Width / (float)size.Width, source.Height / (float)size.Height);
            scale = 1 / scale;
            if (scale > 5.0f) scale = 5.0f;
            int width = (int)Math.Round(source.Width * scale), height = (int)Math.Round(source.Height * scale);

            using (var imageAttributes = new ImageAttributes())
            {
                // GDI+ thresholding turns each colour channel fully on or off around 0.3, which
                // gives two-tone thumbnails.
                imageAttributes.SetThreshold(0.3f, ColorAdjustType.Bitmap);

                using (var g = Graphics.FromImage(result))
                {
                    g.Clear(Color.Black);
                    // Nearest-neighbour keeps enlarged pixels as hard blocks instead of blurring
                    // them.
                    g.InterpolationMode = InterpolationMode.NearestNeighbor;
                    g.DrawImage(source, new Rectangle((size.Width - width) / 2, (size.Height - height) / 2, width, height),
                        0, 0, source.Width, source.Height, GraphicsUnit.Pixel, imageAttributes);
                }
            }
            return result;
        }

        /// <summary>
        /// Discards all thumbnails and groups and rebuilds them from samples: one thumbnail per
        /// sample in order, with each index appended to the group whose Name matches its character,
        /// then groups sorted by label. selectedGroup is reset because the old Group objects are
        /// disposed; selectedItems is left as it is.
        /// </summary>
        private void UpdateDataSet()
        {
            // clear before update
            
            if (this.images != null)
            {
                foreach (var image in images)
                    image.Dispose();
            }
            this.images = new List<Image>();
            this.selectedGroup = null;

            foreach (var group in groups)
                group.Dispose();

            this.groups.Clear();
            if (samples == null)
                return;

            for (int it = 0; it < this.samples.Count; ++it)
            {
                var sample = this.samples[it];

                // Converts the sample region into a native image, then into a thumbnail of
                // ImageSize.
                using (var image = new BravaRex.Image())
                {
                    try
                    {
                        BravaRexKit.AVL.RegionToImage(sample.Region, image);
                        this.images.Add(ResizeBitmap(image.CreateBitmap(), ImageSize));
                    }
                    catch (Exception)
                    {
                        // A sample whose region cannot be converted gets a blank bitmap, so
                        // images stays aligned with samples by index and the sample stays in
                        // its group where it can still be edited or removed.
                        this.images.Add(new Bitmap(ImageSize.Width, ImageSize.Height));
                    }
                }

                // Groups are matched by Name, and a new group takes the character as both its
                // label and its name. Indices within each group stay ascending because samples are
                // visited in order.
                var itemNo = groups.FindIndex(g => g.Name == sample.Character);

                if (itemNo == -1)
                {
                    var group = new Group(this)
                    {
                        Label = sample.Character,
                        Images = new List<int>(),
                        Name = sample.Character
                    };
                    this.groups.Add(group);
                    itemNo = this.groups.Count - 1;
                }

                this.groups[itemNo].Images.Add(it);
            }

            // Prefixing an empty string turns each char label into a one-character string. Ordinal
            // comparison orders groups by character code, so 'A' (65) comes before 'a' (97).
            this.groups.Sort((a, b) => String.Compare(String.Empty + a.Label, String.Empty + b.Label, StringComparison.Ordinal));

            UpdateScrollBarData();
        }

        /// <summary>
        /// Sets the scroll range to the total group height and the page size to the control height.
        /// It shows the bar only when the content is taller than the control and clamps the value
        /// to the last page.
        /// </summary>
        private void UpdateScrollBarData()
        {
            if (this.groups.Count > 0)
            {
                this.scrollbar.Maximum = this.groups.Sum(g => g.Height);
                this.scrollbar.LargeChange = this.Height;

                // Showing or hiding the bar changes the layout width through ScrollWidth, and so
                // images per line and group heights. The range is therefore computed again with
                // the new visibility.
                var wasVisible = scrollbar.Visible;
                scrollbar.Visible = scrollbar.Maximum > Height;

                if (scrollbar.Visible != wasVisible)
                {
                    scrollbar.Maximum = this.groups.Sum(g => g.Height);
                    scrollbar.LargeChange = this.Height;
                }

                // Example: content 1000 high in a 300-high control allows values up to 700, so a
                // leftover value of 900 is pulled back to 700.
                if (scrollbar.Value > (scrollbar.Maximum - scrollbar.LargeChange))
                {
                    scrollbar.Value = Math.Max(0, scrollbar.Maximum - scrollbar.LargeChange);
                }
            }
            else
            {
                this.scrollbar.Visible = false;
                this.scrollbar.Value = 0;
            }
        }


        /// <summary>
        /// Selects every sample index from 0 to count-1, clears the group and header state, and
        /// raises OnItemSelected once per index.
        /// </summary>
        private void SelectAll()
        {
            headerIsSelected = false;
            selectedGroup = null;

            var selection = Enumerable.Range(0, this.images.Count).ToList();

            SelectedItems = selection;

            foreach (var no in selection)
            {
                OnItemSelected?.Invoke(this, no);
            }
        }

        /// <summary>
        /// Selects the samples whose cells intersect the band p1-p2. With Control the result
        /// toggles against the selection saved at band start, with Shift it is added to it, and
        /// otherwise it replaces it. Raises OnItemSelected for each sample under the band and
        /// returns whether any was found.
        /// </summary>
        private bool SelectItems(Point p1, Point p2)
        {
            var rect = new Rectangle(Math.Min(p1.X, p2.X), Math.Min(p1.Y, p2.Y), Math.Abs(p1.X - p2.X), Math.Abs(p1.Y - p2.Y));
            var selectedItems = new List<int>();

            var offsetY = 0;
            bool changed = false;

            foreach (var group in this.groups)
            {
                for (var i = 0; i < group.Images.Count; ++i)
                {
                    var rs = group.GetItemBounds(WindowOffsetX, offsetY, i);
                    if (rect.IntersectsWith(rs))
                    {
                        selectedItems.Add(group.Images[i]);
                        changed = true;
                    }
                }
                offsetY += group.Height;
            }

            var hs = new HashSet<int>();
            hs.UnionWith(selectedItems);

            if (ModifierKeys.HasFlag(Keys.Control))
            {
                // Example: a saved selection of {1,2} and a band covering {2,3} give {1,3} with
                // Control, or {1,2,3} with Shift.
                hs.SymmetricExceptWith(lastSelection);
            }
            else if (ModifierKeys.HasFlag(Keys.Shift))
            {
                hs.UnionWith(lastSelection);
            }

            SelectedItems = hs.ToList();

            foreach (var no in selectedItems)
            {
                OnItemSelected?.Invoke(this, no);
            }
            headerIsSelected = false;

            return changed;
        }

        /// <summary>
        /// Moves group focus down or up with wraparound. With no selected group it only picks the
        /// first group and scrolls to it. Otherwise it selects the neighbouring group and, unless
        /// in header mode, that group's first sample, then scrolls it into view.
        /// </summary>
        private void SelectGroup(bool nextGroup) 
        {
            if (selectedGroup == null)
            {
                headerIsSelected = false;

                selectedGroup = groups.FirstOrDefault();
                ScrollToGroup(selectedGroup);
                Invalidate();
                return;
            }

            var no = groups.IndexOf(selectedGroup);
            if (no == -1)
                return;

            if (nextGroup)
            {
                // Example with 4 groups: next from index 3 wraps to 0, and previous from index 0
                // wraps to 3.
                if (no == this.groups.Count - 1)
                    no = 0;
                else
                    no++;
            }
            else
            {
                if (no == 0)
                    no = this.groups.Count - 1;
                else
                    no--;
            }

            this.selectedGroup = this.groups[no];
            this.ClearSelection();
            if (this.selectedGroup.Images.Count > 0 && !headerIsSelected)
                this.AddToSelection(this.selectedGroup.Images.First());
            this.ScrollToGroup(this.selectedGroup);
            this.Invalidate();
        }

        /// <summary>
        /// Scrolls just enough to show the group. Its top is the sum of the heights above it,
        /// compared with the visible window from the scroll value to scroll plus LargeChange. The
        /// cases are fully visible, cut at the bottom, wholly below, wholly above, and cut at the
        /// top.
        /// </summary>
        private void ScrollToGroup(Group item)
        {
            if (item == null)
                return;

            var no = groups.IndexOf(item);
            var offset = 0;
            for (var i = 0; i < no; i++) offset += groups[i].Height;
            var height = groups[no].Height;

            var scroll = scrollbar.Value;
            var large = scrollbar.LargeChange;
            var max = scrollbar.Maximum;

            if (offset + height < scroll + large && offset > scroll) //every on screen
            {
                return;
            }

            if (offset + height > scroll + large && offset < scroll + large) //bottom part
            {
                // Example: scroll 0, page 300, group from 260 to 360 gives a value of 0 + 360 -
                // 300 = 60, aligning the group's bottom with the window's bottom. The value is
                // capped at Maximum minus the page size.
                scrollbar.Value = Math.Min(scroll + (offset + height) - (scroll + large), max - large);
                return;
            }

            if (offset >= scroll + large) //below
            {
                scrollbar.Value = Math.Min(scroll + offset - (scroll + large) + height, max - large);
                return;
            }

            if (offset + height < scroll) //above
            {
                // Wholly above: the value places the group's bottom at the window's bottom, or
                // uses 0 if that would be negative.
                scrollbar.Value = Math.Max((offset + height) - large, 0);
                return;
            }

            if (offset + height >= scroll && offset <= scroll) // upper part
            {
                // Top cut off: the value aligns the group's top with the window's top.
                scrollbar.Value = Math.Max(offset, 0);
                return;
            }
        }

        /// <summary>
        /// Hands the live selection list to the OnItemsCopied handler without rebuilding. If the
        /// handler adds samples, the next paint sees the changed count and rebuilds.
        /// </summary>
        internal void DuplicateAllSelectedItems()
        {
            OnItemsCopied?.Invoke(this, selectedItems);
            Invalidate();
        }

        /// <summary>
        /// The handler removes the samples, then the selection is cleared before the rebuild so no
        /// removed index stays selected. The rebuild reads samples right after the event, so it
        /// sees only changes the handler made before returning.
        /// </summary>
        internal void RemoveAllSelectedItems()
        {
            OnItemsRemovedSelectedItems?.Invoke(this, EventArgs.Empty);
            ClearSelection();
            UpdateDataSet();
            selectedGroup = null;
            Invalidate();
        }

        /// <summary>
        /// The owner removes the group's samples in the handler, and the rebuild then drops the
        /// group.
        /// </summary>
        internal void RemoveGroup(Char label)
        {
            OnGroupRemoved?.Invoke(this, label);
            UpdateDataSet();
            selectedGroup = null;
            Invalidate();
        }

        /// <summary>
        /// The owner relabels the samples in the handler. The rebuild regroups them, so a new label
        /// forms a new group or joins an existing one.
        /// </summary>
        internal void MoveItems(List<int> items, Char newName)
        {
            OnItemsMoved?.Invoke(this, items, newName);
            UpdateDataSet();
            Invalidate();
        }

        /// <summary>
        /// Follows the same event-then-rebuild order as MoveItems, applied to a whole group.
        /// </summary>
        internal void RenameGroup(Char label, Char newName)
        {
            OnGroupRenamed?.Invoke(this, label, newName);
            UpdateDataSet();
            Invalidate();
        }

        /// <summary>
        /// Converts the sample region to the editor's structure and shows the region editor
        /// modally. On OK it writes the converted result back into the shared sample and raises
        /// OnSampleModified. The rebuild runs on every exit, so the thumbnail reflects the current
        /// region.
        /// </summary>
        private void EditItem(int index)
        {
            using (IDataDialog dialog = new PluginDialogEditRegions())
            {
                //Create temporary garmetra structure
                Garmetra.Data tempamr;

                //Convert from sample's region to garmetra structure
                tempamr = Convert.ToGarmetra(samples[index].Region, false);

                dialog.SetData(tempamr, Translator.Tr("Character editor"));

                //Show the dialog
                var result = dialog.ShowDialog(this);

                //If "ok" then 
                if (result == DialogResult.OK)
                {
                    //Write back to sample
                    samples[index].Region = Convert.ToRegion((Garmetra.Data) dialog.GetData(), true);
                    OnSampleModified?.Invoke(this, EventArgs.Empty);
                }
            }

            UpdateDataSet();
            Invalidate();
        }

        /// <summary>
        /// Returns the group whose band strictly contains p.Y in content coordinates. Returns null
        /// above the first group, on a boundary, or below the last group.
        /// </summary>
        private Group FindGroup(Point p)
        {
            var offset = 0;

            foreach (var group in this.groups)
            {
                if ((offset < p.Y) && (p.Y < (offset + group.Height)))
                    return group;
                offset += group.Height;
            }
            return null;

        }

        /// <summary>
        /// Raises OnItemSelected with -1 so listeners know the selection was emptied.
        /// </summary>
        private void ClearSelection() 
        {
            selectedItems.Clear();
            OnItemSelected?.Invoke(this, -1);
        }

        private void AddToSelection(int no)
        {
            selectedItems.Add(no);
            OnItemSelected?.Invoke(this, no);
        }

        /// <summary>
        /// Removing raises the same event as adding, with the removed index. Listeners can tell the
        /// two apart only by checking SelectedItems.
        /// </summary>
        private void DeselectItem(int no)
        {
            if (!selectedItems.Contains(no))
                return;

            selectedItems.Remove(no);
            OnItemSelected?.Invoke(this, no);
        }
        /// <summary>
        /// Selects samples from a to b in display order, both inclusive. Groups [3,7] and [1,5]
        /// flatten to [3,7,1,5], so a=7, b=5 gives [7,1,5], and a=5, b=3 gives [3,7,1,5] reversed
        /// to [5,1,7,3]. Either way a is added first and stays SelectedItem.
        /// </summary>
        private void SelectAllBetweenTwoItems(int a, int b)
        {
            List<int> list = new List<int>();

            foreach (var group in this.groups)
            {
                list.AddRange(group.Images);
            }

            int fromIndex = list.IndexOf(a);
            int toIndex = list.IndexOf(b);

            int range = Math.Abs(fromIndex - toIndex) + 1;

            List<int> result;

            if (fromIndex > toIndex)
            {
                result = list.GetRange(toIndex, range);
                result.Reverse();
            }
            else
            {
                result = list.GetRange(fromIndex, range);
            }

            foreach (var item in result)
            {
                AddToSelection(item);
            }
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();

            this.AutoScaleMode = AutoScaleMode.Font;
        }


        #endregion

        /// <summary>
        /// One block of samples sharing a character: a header box with the label on the left and
        /// thumbnails flowing right in lines. It reads the parent's private selection and layout
        /// state directly and calls back into the parent for edits.
        /// </summary>
        private class Group : IDisposable
        {
            /// <summary>
            /// Space to the right of the header for thumbnails; it shrinks while the scrollbar is
            /// visible.
            /// </summary>
            private int LineWidth => parent.Width - GroupSize.Width - SpaceBetweenHeaderAndImages - parent.ScrollWidth;
            /// <summary>
            /// Never below 1, even in a narrow control. At factor 1.0, a width of 400 with a
            /// 17-pixel scrollbar leaves 400-60-10-17 = 313 pixels, and 313/35 = 8 images per line.
            /// </summary>
            private int ElementsPerLine => Math.Max(1, LineWidth / Math.Max(1, ImageSize.Width + SpaceBetweenImages));
            public int Height
            {
                get
                {
                    // The number of lines is the image count divided by images per line, rounded
                    // up, and each line takes the image height plus spacing. The header height is
                    // the minimum, and spacing is added above and below. Example: 20 images at 8
                    // per line need 3 lines x 48 = 144, plus 8, giving 152.
                    var additional = Images.Count % ElementsPerLine == 0 ? 0 : 1;
                    return Math.Max(
                        Math.Max(GroupSize.Height, GroupSize.Height),
                        (Images.Count / ElementsPerLine + additional) * (ImageSize.Height + SpaceBetweenLines)) + SpaceBetweenLines * 2;
                }
            }
            private int Width => parent.Width;
            /// <summary>
            /// Label is the character shown and passed to the rename, move and remove events. Name
            /// is used to match samples during a rebuild. Both are set from the same character.
            /// </summary>
            public char Label;
            public char Name { get; set; }
            /// <summary>
            /// Sample indices in this group, in layout order; layout slot i shows Images[i].
            /// </summary>
            public List<int> Images = new List<int>();
            private readonly CharacterSelector parent;
            private readonly StringFormat stringFormat;
            private ContextMenu contextMenu = new ContextMenu();
            
            public Group(CharacterSelector parent)
            {
                this.parent = parent;

                this.stringFormat = new StringFormat
                {
                    Alignment = StringAlignment.Center,
                    LineAlignment = StringAlignment.Center
                };
            }

            /// <summary>
            /// The header column covers the header box and the gap after it, over the group's whole
            /// height.
            /// </summary>
            internal bool SelectedHeader(Point p)
            {
                return p.X < GroupSize.Width + SpaceBetweenHeaderAndImages;
            }

            /// <summary>
            /// Maps a point relative to the group's top to a sample index. At factor 1.0, x 190 and
            /// y 60 become x 120 after the header column, giving column 120/35 = 3 and line
            /// (60-4)/48 = 1. With 8 per line that is slot 11, returned only if the group has more
            /// than 11 images.
            /// </summary>
            internal int SelectItemXy(int x, int y)
            {
                if (x < GroupSize.Width + SpaceBetweenHeaderAndImages)
                    return -1;

                x = x - GroupSize.Width - SpaceBetweenHeaderAndImages;
                var width = ImageSize.Width + SpaceBetweenImages;
                var height = ImageSize.Height + SpaceBetweenLines;

                var r = new Rectangle(0, 0, ElementsPerLine * width, Height);

                if (r.Contains(new Point(x, y)))
                {
                    var pos1 = (x / width);
                    var pos2 = (y - SpaceBetweenLines) / height;
                    var i = pos1 + pos2 * ElementsPerLine;
                    if (i < Images.Count)
                    {
                        return Images[i];
                    }
                    return -1;
                }

                return -1;
            }

            /// <summary>
            /// Draws the group at offsetY in client coordinates: a highlight when it is the
            /// selected group and the header box, framed in lime in header mode. Each visible
            /// thumbnail gets its selection frame and similarity overlay, and a drop marker is
            /// drawn when the group is the drag target.
            /// </summary>
            public void Paint(PaintEventArgs e, int offsetX, int offsetY)
            {
                var rect = new Rectangle(offsetX, offsetY + SpaceBetweenLines, GroupSize.Width, GroupSize.Height);
                var selectionExtension = (int)(3 * HighDPIHelper.RelativeDPI);

                // The highlight spans the control's full width and the group's height, behind the
                // header and thumbnails.
                if (parent.selectedGroup == this)
                {
                    e.Graphics.FillRectangle(SystemBrushes.Highlight, new Rectangle(0, offsetY, Width, Height));
                }
                e.Graphics.FillRectangle(SystemBrushes.Control, rect);

                if (parent.headerIsSelected && parent.selectedGroup == this)
                {
                    e.Graphics.DrawRectangle(Pens.Lime, rect);

                }
                else
                {
                    e.Graphics.DrawRectangle(Pens.Black, rect);
                }
                e.Graphics.DrawString($"{Label}", Control.DefaultFont, Brushes.Black, rect, stringFormat);
                
                var itemsPerLine = ElementsPerLine;

                for (var i = 0; i < Images.Count; ++i)
                {
                    var pos = Images[i];

                    var x = offsetX + GroupSize.Width + SpaceBetweenHeaderAndImages + i % itemsPerLine * (ImageSize.Width + SpaceBetweenImages);
                    var y = SpaceBetweenLines + offsetY + (i / itemsPerLine) * (ImageSize.Height + SpaceBetweenLines);

                    // Thumbnails outside the clip rectangle are skipped, so a partial repaint
                    // draws only the cells it covers.
                    if (e.ClipRectangle.IntersectsWith(new Rectangle(x, y, ImageSize.Width, ImageSize.Height)))
                    {
                        // The value in Images is an index into parent.images and parent.samples.
                        // UpdateDataSet keeps these aligned by sample index, adding a blank
                        // bitmap when the region conversion fails.
                        e.Graphics.DrawImage(parent.images[pos], x, y);
                        if (parent.selectedItems.Contains(Images[i]))
                        {
                            using (var p = new Pen(parent.SelectionColor, selectionExtension))
                            {
                                e.Graphics.DrawRectangle(p, x, y, ImageSize.Width, ImageSize.Height);
                            }
                        }

                        // Similarity is shown only with exactly one sample selected and outside
                        // header mode. Status is capped at 1, a negative status greys the cell,
                        // and otherwise 1 minus status is shown as a percentage. Status 0.3 shows
                        // 70%; status 0.02 shows 98% and, being above 95%, also gets a red tint.
                        if (parent.ShowSimilarity
                            && !parent.headerIsSelected
                            && parent.SelectedItems.Count == 1)
                        {
                            var value = parent.samples[pos].Status;
                            if (value > 1.0f) value = 1.0f;
                            if (value < 0.0f)
                            {
                                e.Graphics.FillRectangle(parent.MaskingBrush, new Rectangle(x, y, ImageSize.Width, ImageSize.Height));
                            }
                            else
                            {
                                value = 1.0f - value;
                                if (value > 0.95f)
                                {
                                    e.Graphics.FillRectangle(parent.InfoBrush, new Rectangle(x, y, ImageSize.Width, ImageSize.Height));
                                }
                                // The cast truncates, so 0.987 shows as 98%.
                                var text = $"{(int)(value * 100)}%";
                                var size = e.Graphics.MeasureString(text, parent.Font);
                                e.Graphics.FillRectangle(Brushes.Navy, new Rectangle(x, y, (int)size.Width, (int)size.Height));
                                e.Graphics.DrawString(text, parent.Font, Brushes.Lime, x, y);
                            }
                        }
                    }
                }

                // Marks the drag target with a vertical bar just to the right of its last
                // thumbnail.
                if (this == parent.dropTargetGroup)
                {
                    var last = Images.Count - 1;
                    var x = offsetX + GroupSize.Width + SpaceBetweenHeaderAndImages + last % itemsPerLine * (ImageSize.Width + SpaceBetweenImages);
                    var y = SpaceBetweenLines + offsetY + (last / itemsPerLine) * (ImageSize.Height + SpaceBetweenLines);

                    using (var p = new Pen(parent.SelectionColor, selectionExtension))
                    {
                        e.Graphics.DrawRectangle(p, x + ImageSize.Width + selectionExtension, y, 1, ImageSize.Height);
                    }
                }
            }

            /// <summary>
            /// Uses the same cell arithmetic as Paint for slot i relative to offsetX and offsetY.
            /// SelectItems uses it to hit test the band.
            /// </summary>
            public Rectangle GetItemBounds(int offsetX, int offsetY, int i)
            {
                var itemsPerLine = ElementsPerLine;

                var x = offsetX + GroupSize.Width + SpaceBetweenHeaderAndImages + i % itemsPerLine * (ImageSize.Width + SpaceBetweenImages);
                var y = SpaceBetweenLines + offsetY + (i / itemsPerLine) * (ImageSize.Height + SpaceBetweenLines);
                return new Rectangle(x, y, ImageSize.Width, ImageSize.Height);
            }

            /// <summary>
            /// Steps the single selected sample left or right within this group, and stepping past
            /// either end selects the header instead. From header mode without a single selection,
            /// Right selects the selected group's first sample and Left its last.
            /// </summary>
            public void SelectNextItem(bool right)
            {
                if (parent.selectedItems.Count != 1)
                {
                    if (parent.headerIsSelected && parent.selectedGroup != null &&
                        parent.selectedGroup.Images.Count != 0)
                    {
                        int next = right ? parent.selectedGroup.Images.First() : parent.selectedGroup.Images.Last();
                        int index = Images.IndexOf(next);
                        parent.ClearSelection();
                        // OnKeyDown calls this on selectedGroup, so this group's Images holds next
                        // and the lookup yields the same index.
                        parent.AddToSelection(Images[index]);
                        parent.Invalidate();
                        parent.headerIsSelected = false;
                    }
                    return;
                }

                // Cleared first so that a step staying inside the group leaves header mode.
                parent.headerIsSelected = false;

                var no = Images.IndexOf(parent.SelectedItem);
                if (no == -1)
                    return;

                if (right)
                {
                    if (no == Images.Count - 1)
                    {
                        no = -1;
                        parent.headerIsSelected = true;
                    }
                    else
                    {
                        no++;
                    }
                }
                else
                {
                    if (no == 0)
                    {
                        no = -1;
                        parent.headerIsSelected = true;
                    }
                    else
                    {
                        no--;
                    }
                }

                parent.ClearSelection();
                if (no != -1)
                    parent.AddToSelection(Images[no]);
                parent.Invalidate();
            }

            /// <summary>
            /// Builds a new menu on each call. For one selected sample that belongs to this group
            /// it offers edit, duplicate, remove and rename; for several samples it offers
            /// duplicate, remove and rename. The shortcuts shown match keys handled in OnKeyDown.
            /// </summary>
            public void ShowContextMenu(int x, int y)
            {
                if (parent.selectedItems.Count == 1)
                {
                    if (Images.IndexOf(parent.SelectedItem) == -1)
                        return;

                    ContextMenu ctx = new ContextMenu();
                    MenuItem item = new MenuItem(Translator.Tr("Edit item"), (sender, args) =>
                    {
                        parent.EditItem(parent.SelectedItem);
                    });
                    ctx.MenuItems.Add(item);
                    
                    item = new MenuItem(Translator.Tr("Duplicate item"), (sender, args) =>
                    {
                        parent.DuplicateAllSelectedItems();
                    });
                    item.Shortcut = Shortcut.CtrlC;
                    ctx.MenuItems.Add(item);

                    item = new MenuItem(Translator.Tr("Remove item"), (sender, args) =>
                    {
                        parent.RemoveAllSelectedItems();
                    });
                    ctx.MenuItems.Add(item);
                    item.Shortcut = Shortcut.Del;

                    ctx.MenuItems.Add("-");

                    item = new MenuItem(Translator.Tr("Rename item"), this.RenameItems);
                    ctx.MenuItems.Add(item);
                    item.Shortcut = Shortcut.F2;

                    ctx.Show(parent, new Point(x, y));
                }
                else if (parent.selectedItems.Count > 1)
                {
                    ContextMenu ctx = new ContextMenu();

                    MenuItem item = new MenuItem(Translator.Tr("Duplicate items"), (sender, args) =>
                    {
                        parent.DuplicateAllSelectedItems();
                    });
                    item.Shortcut = Shortcut.CtrlC;
                    ctx.MenuItems.Add(item);

                    item = new MenuItem(Translator.Tr("Remove items"), (sender, args) =>
                    {
                        parent.RemoveAllSelectedItems();
                    });
                    ctx.MenuItems.Add(item);
                    item.Shortcut = Shortcut.Del;

                    ctx.MenuItems.Add("-");

                    item = new MenuItem(Translator.Tr("Rename items"), this.RenameItems);
                    ctx.MenuItems.Add(item);
                    item.Shortcut = Shortcut.F2;

                    ctx.Show(parent, new Point(x, y));
                }
            }

            /// <summary>
            /// The F2 path, sharing the rename dialog with the context menu entry.
            /// </summary>
            public void RenameSelectedItem()
            {
                RenameItems(null, null);
            }

            /// <summary>
            /// The Return key path; it acts only on a single selected sample that belongs to this
            /// group.
            /// </summary>
            public void EditSelectedItem()
            {
                if (parent.selectedItems.Count != 1)
                    return;

                if (Images.IndexOf(parent.SelectedItem) == -1)
                    return;

                parent.EditItem(parent.SelectedItem);
            }

            /// <summary>
            /// Asks for one new character, repeating with a warning until exactly one is entered or
            /// the user cancels. It then moves all selected samples to that label and clears the
            /// selection.
            /// </summary>
            private void RenameItems(object sender, EventArgs args)
            {
                if (parent.selectedItems.Count == 0)
                    return;

                ZENLEVIO.Forms.MessageBoxParameters prm = new ZENLEVIO.Forms.MessageBoxParameters();
                prm.Title = Translator.Tr("Renaming character sample");
                prm.Header = Translator.Tr("Enter new label (one character)");
                // The prompt is prefilled with the first selected sample's character, even when
                // several samples are selected.
                prm.InputText = parent.samples[parent.SelectedItem].Character.ToString();
                prm.Buttons = MessageBoxButtons.OKCancel;
                prm.Icon = MessageBoxIcon.Question;

                do
                {
                    var res = ZENLEVIO.Forms.MessageBox.ShowCustom(prm);
                    if (res == DialogResult.Cancel)
                        return;

                    if (prm.InputText.Length != 1)
                    {
                        ZENLEVIO.Forms.MessageBox.Show(Translator.Tr("Enter exactly one character"), "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                } while (prm.InputText.Length != 1);

                // MoveItems rebuilds the groups and disposes this one, so only calls on the parent
                // follow.
                parent.MoveItems(parent.selectedItems, prm.InputText[0]);
                parent.ClearSelection();
            }

            /// <summary>
            /// Uses the same prompt loop as RenameItems, prefilled with this group's label. The
            /// result renames the whole group through the parent.
            /// </summary>
            public void RenameGroup(object sender, EventArgs args)
            {
                ZENLEVIO.Forms.MessageBoxParameters prm = new ZENLEVIO.Forms.MessageBoxParameters();
                prm.Title = Translator.Tr("Renaming characters group");
                prm.Header = Translator.Tr("Enter new label (one character)");
                prm.InputText = Label.ToString();
                prm.Buttons = MessageBoxButtons.OKCancel;
                prm.Icon = MessageBoxIcon.Question;

                do
                {
                    var res = ZENLEVIO.Forms.MessageBox.ShowCustom(prm);
                    if (res == DialogResult.Cancel)
                        return;

                    if (prm.InputText.Length != 1)
                    {
                        ZENLEVIO.Forms.MessageBox.Show(Translator.Tr("Enter exactly one character"), "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                } while (prm.InputText.Length != 1);

                parent.RenameGroup(Label, prm.InputText[0]);
            }

            /// <summary>
            /// Does nothing for an empty group; otherwise selects its first sample alone.
            /// </summary>
            public void SelectFirst()
            {
                if (Images.Count == 0)
                    return;

                parent.ClearSelection();
                parent.AddToSelection(Images.First());
                parent.Invalidate();
            }

            /// <summary>
            /// Reuses the group's own menu, clearing earlier entries, and offers remove and rename
            /// for the whole group.
            /// </summary>
            internal void ShowHeaderContextMenu(int x, int y)
            {
                contextMenu.MenuItems.Clear();

                MenuItem item = new MenuItem(Translator.Tr("Remove Group"), (sender, args) => {
                    parent.RemoveGroup(Label);
                }, Shortcut.Del);

                contextMenu.MenuItems.Add(item);
                contextMenu.MenuItems.Add("-");

                item = new MenuItem(Translator.Tr("Rename Group"), this.RenameGroup, Shortcut.F2);
                contextMenu.MenuItems.Add(item);

                contextMenu.Show(parent, new Point(x, y));
            }

            /// <summary>
            /// Releases the text format and header menu. The thumbnails belong to the parent and
            /// are left alone.
            /// </summary>
            public void Dispose() 
            {
                stringFormat?.Dispose();
                contextMenu?.Dispose();
            }
        }
    }
}
