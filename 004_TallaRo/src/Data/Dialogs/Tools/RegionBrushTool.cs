/*
 * Paints into, or erases from, a region layer with a round brush that follows the mouse. Each left
 * press or drag calls FinalDraw, which builds a brush region with CreateToolBrush and adds it to
 * or subtracts it from the layer. previousLocation links consecutive points with a thick segment
 * so that strokes stay continuous. Holding SHIFT switches to straight lines drawn from the last
 * point. Size is kept in step with a text box and a trackbar, and each size or scale change
 * schedules a redrawn circular cursor through a short timer.
 */
using TallaRo.Controls;
using TallaRo.Studio;
using BravaRex;
using BravaRexKit;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Point = System.Drawing.Point;
using Region = BravaRex.Region;
using Cursors = TallaRo.Studio.Cursors;

namespace TallaRo.Data.Dialogs.Tools
{
    public class RegionBrushTool : RegionDrawToolBase
    {
        /// <summary>
        /// Upper limit shared by the trackbar range, the text box clamp and DecreaseSize.
        /// </summary>
        const int MaxBrushSize = 300;

        /// <summary>
        /// Last painted pixel, or PointF.Empty when the next press should start a fresh stroke
        /// instead of connecting to an earlier point.
        /// </summary>
        private PointF previousLocation = PointF.Empty;
        private int size = 5;
        /// <summary>
        /// View zoom factor, used to size the cursor and the preview in screen pixels.
        /// </summary>
        private float scale = 1;
        private ICursorResource cursorResource;

        private TrackBar trackbar;
        private MyTextBox textBox;
        private IList<Control> controls;

        /// <summary>
        /// Set after a trackbar change, so Draw shows the brush outline at the view center until
        /// the next move without a button held.
        /// </summary>
        bool cursorPreview;

        /// <summary>
        /// Pen whose width follows size; CreateToolBrush uses that width for the connecting
        /// segments.
        /// </summary>
        private readonly Pen continousPen;

        private Cursor prevCursor;
        private bool lineDrawingMode;
        /// <summary>
        /// Fires 25 ms after a size or scale change to rebuild the cursor, and pendingCursorChange
        /// marks that a rebuild is due.
        /// </summary>
        private readonly Timer cursorChangeDelayer;
        private int? pendingCursorChange;
        /// <summary>
        /// Latest mouse position in image coordinates, used as the end point of the SHIFT line
        /// preview.
        /// </summary>
        private PointF mousePos;

        public override IList<Control> Controls { get { return controls; } }
        public Action BeforeEditionStart;

        /// <summary>
        /// Side effects run only on a real change, so the echo from the trackbar's ValueChanged
        /// handler stops there. The text box is rewritten whenever its text differs.
        /// </summary>
        public int Size
        {
            get { return size; }
            set
            {
                if (size != value)
                {
                    size = value;
                    ResetCursor();
                    continousPen.Width = size;
                    trackbar.Value = value;
                }

                if (textBox.Text != value.ToString())
                {
                    textBox.Text = value.ToString();
                }
            }
        }

        public float Scale
        {
            get { return scale; }
            set
            {
                scale = value;
                ResetCursor();
            }
        }

        public override string Description
        {
            get
            {
                return Translator.Tr("Brush: Paints continuous areas of regions. Use SHIFT key to paint straight line.") + " (B)";
            }
        }

        /// <summary>
        /// Setting a different resource disposes the old one before switching the cursor, and falls
        /// back to DefaultCursor when the new resource is null.
        /// </summary>
        private ICursorResource CurrentCursorResource
        {
            get
            {
                return cursorResource;
            }
            set
            {
                if (cursorResource != value)
                {
                    cursorResource?.Dispose();
                    cursorResource = value;
                    SetCursor(cursorResource?.Cursor ?? DefaultCursor);
                }
            }
        }

        public RegionBrushTool(ViewPanel viewPanel, RegionShape region)
            : base(viewPanel, region)
        {
            disposed = false;

            cursorChangeDelayer = new Timer();
            cursorChangeDelayer.Tick += cursorChangeDelayer_Tick;
            cursorChangeDelayer.Interval = 25;

            InitControl();
            ResetCursor();
            continousPen = new Pen(brush.Color, size);
            continousPen.StartCap = System.Drawing.Drawing2D.LineCap.Round;
            continousPen.EndCap = System.Drawing.Drawing2D.LineCap.Round;
        }

        private void InitControl()
        {
            controls = new List<Control>();
            var panel = new Panel();

            textBox = new MyTextBox();
            textBox.Text = Size.ToString();
            textBox.Dock = DockStyle.Top;
            textBox.Name = "TextBox";
            textBox.TextAlign = HorizontalAlignment.Center;
            // Accepted and losing focus both parse the text, while Canceled restores the current
            // size and refocuses the view.
            textBox.Accepted += new EventHandler(textBox_TextChanged);
            textBox.Canceled += delegate { textBox.Text = size.ToString(); viewPanel.Focus(); };
            textBox.Leave += textBox_TextChanged;
            textBox.AcceptsReturn = true;
            textBox.MaxLength = 3;
            panel.Controls.Add(textBox);

            trackbar = new TrackBar();
            trackbar.Minimum = 1;
            trackbar.Maximum = MaxBrushSize;
            // This is assigned before ValueChanged is hooked below. So during the constructor,
            // where InitControl runs before continousPen is created, the Size setter that uses the
            // pen is not reached.
            trackbar.Value = Size;
            trackbar.Orientation = Orientation.Vertical;
            trackbar.LargeChange = 10;
            trackbar.ValueChanged += new EventHandler(control_ValueChanged);
            trackbar.Height = HighDPIHelper.Rescale(75);
            trackbar.Dock = DockStyle.Top;
            trackbar.ThumbThickness = HighDPIHelper.Rescale(10);
            trackbar.ThumbWidth = HighDPIHelper.Rescale(20);
            trackbar.TrackWidth = HighDPIHelper.Rescale(4);
            trackbar.Name = "BrushSizeTrackBar";
            panel.Controls.Add(trackbar);

            var label = new Label();
            label.Text = Translator.Tr("Size");
            label.AutoSize = false;
            label.Height = HighDPIHelper.Rescale(23);
            label.Dock = DockStyle.Top;
            label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // The panel height is the sum of its three top-docked children, so none of them is
            // clipped.
            panel.Height = label.Height + trackbar.Height + textBox.Height;
            panel.Controls.Add(label);

            controls.Add(panel);
        }

        /// <summary>
        /// Clamps the typed number to 1..MaxBrushSize, e.g. 500 becomes 300 and 0 becomes 1.
        /// Unparsable text is replaced by the current size. An unchanged value returns before the
        /// view is refocused.
        /// </summary>
        private void textBox_TextChanged(object sender, EventArgs e)
        {
            int value;
            if (int.TryParse(textBox.Text, out value))
            {
                if (size == value)
                    return;
                Size = Math.Min(MaxBrushSize, Math.Max(1, value));
            }
            textBox.Text = Size.ToString();
            viewPanel.Focus();
        }

        /// <summary>
        /// Besides setting Size, this turns on the center preview so the new diameter is visible
        /// while the trackbar is dragged.
        /// </summary>
        private void control_ValueChanged(object sender, EventArgs e)
        {
            Size = trackbar.Value;
            cursorPreview = true;
            viewPanel.Invalidate();
        }

        bool disposed;

        /// <summary>
        /// The disposed flag means a repeated call only repeats the base cleanup. The first call
        /// stops the timer so no later tick rebuilds a cursor, and it releases the cursor resource.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                cursorChangeDelayer.Enabled = false;
                cursorResource?.Dispose();
                cursorResource = null;
                disposed = true;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Resetting previousLocation makes the next press start a new stroke instead of joining
        /// the last one.
        /// </summary>
        protected override void SetStatus(ToolStatus tipType)
        {
            previousLocation = PointF.Empty;
            status = Translator.Tr("Click and draw to do a freehand drawing.");

            base.SetStatus(ToolStatus.Default);
        }

        protected override void SetColor(Color newColor)
        {
            base.SetColor(newColor);
            continousPen.Color = newColor;
        }

        /// <summary>
        /// Disabling the timer first makes it one-shot, and a tick with no pending change does
        /// nothing.
        /// </summary>
        private void cursorChangeDelayer_Tick(object sender, EventArgs e)
        {
            cursorChangeDelayer.Enabled = false;
            if (!pendingCursorChange.HasValue)
                return;
            RebuildCursor();
            pendingCursorChange = null;
        }

        /// <summary>
        /// The cursor side is the on-screen diameter plus 2, at least 3, e.g. size 5 at scale 2
        /// gives 12 with hotspot (5, 5). When that exceeds 80% of the primary screen's shorter
        /// side, a 3-pixel cursor is used instead. For example, size 300 at scale 4 gives 1202,
        /// which on a 1080-pixel-high screen falls back to 3.
        /// </summary>
        private void RebuildCursor()
        {
            var size = Math.Max(3, (int)(this.size * scale) + 2);
            var screen = Screen.PrimaryScreen.Bounds;
            if (Math.Min(screen.Width, screen.Height) * 0.8f < size)
            {
                size = 3;
            }
            using (var bmp = new Bitmap(size, size))
            {
                using (var g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.Transparent);
                    // A black inner ring inside a white outer ring keeps the outline visible on
                    // both light and dark images.
                    g.DrawEllipse(Pens.Black, 1, 1, size - 4, size - 4);
                    g.DrawEllipse(Pens.White, 0, 0, size - 2, size - 2);
                }

                ICursorResource cursorResource = null;
                // If cursor creation throws, the current cursor stays unchanged.
                try
                {
                    cursorResource = Cursors.Create(bmp, (size - 2) / 2, (size - 2) / 2, true);
                }
                catch
                {
                }

                if (cursorResource != null)
                {
                    CurrentCursorResource = cursorResource;
                }
            }
        }

        /// <summary>
        /// Zero, negative and NaN scales are skipped. Several calls before the tick lead to a
        /// single rebuild, which uses the size at that moment.
        /// </summary>
        private void ResetCursor()
        {
            if (!(scale > 0))
                return;
            pendingCursorChange = size;
            cursorChangeDelayer.Enabled = true;
        }

        /// <summary>
        /// In line mode previousLocation is kept, so the press draws a straight segment from the
        /// last painted point. Otherwise the press starts a new stroke with a single dab.
        /// </summary>
        public override bool OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                BeforeEditionStart?.Invoke();
                if (!lineDrawingMode)
                {
                    previousLocation = PointF.Empty;
                }
                FinalDraw(viewPanel.GetNativePoint(e.Location));
                return true;
            }
            else
            {
                prevCursor = Cursor;
                return base.OnMouseDown(e);
            }
        }

        public override bool OnMouseMove(MouseEventArgs e)
        {
            mousePos = viewPanel.GetNativePoint(e.Location);

            // With no button held, this returns whether the trackbar preview was showing and
            // clears it, so the preview lasts only until the pointer moves over the view.
            if (e.Button == MouseButtons.None)
            {
                var old = cursorPreview;
                cursorPreview = false;
                return old;
            }
            // In line mode dragging paints nothing; only the next press draws the line.
            if (e.Button == MouseButtons.Left && !lineDrawingMode)
            {
                FinalDraw(viewPanel.GetNativePoint(e.Location));
                return true;
            }
            if (e.Button == MouseButtons.Middle)
            {
                return base.OnMouseMove(e);
            }
            return false;
        }

        /// <summary>
        /// Every release allows undo and rebuilds the cursor at once instead of waiting for the
        /// timer. Only a left release commits.
        /// </summary>
        public override bool OnMouseUp(MouseEventArgs e)
        {
            canUndo = true;
            RebuildCursor();

            if (e.Button == MouseButtons.Left)
                viewPanel.OnChangesCommitted(CommitSource.Tool);

            return true;
        }

        public override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            if (e.KeyCode == Keys.OemOpenBrackets)
            {
                IncreaseSize();
                e.Handled = true;
            }

            if (e.KeyCode == Keys.OemCloseBrackets)
            {
                DecreaseSize();
                e.Handled = true;
            }

            // The SHIFT state is read on every key event, so pressing or releasing SHIFT toggles
            // line mode and triggers a repaint for the preview line.
            if (lineDrawingMode != e.Shift)
            {
                lineDrawingMode = e.Shift;
                viewPanel.Invalidate();
            }
        }

        public override void OnKeyUp(KeyEventArgs e)
        {
            if (lineDrawingMode != e.Shift)
            {
                lineDrawingMode = e.Shift;
                viewPanel.Invalidate();
            }
        }

        public override bool OnMouseWheel(MouseEventArgs e)
        {
            // With Control held, wheel up calls DecreaseSize and wheel down calls IncreaseSize,
            // and the event isn't passed to the base handler.
            if (ToolBase.IsControlPressed())
            {
                if (e.Delta > 0)
                {
                    DecreaseSize();
                }
                else if (e.Delta < 0)
                {
                    IncreaseSize();
                }

                return true;
            }

            return base.OnMouseWheel(e);
        }

        /// <summary>
        /// Lowers Size by 5%, truncated, above 30, e.g. 100 to 95 and 31 to 30. At 30 or below it
        /// lowers Size by 1, and it stops at 1.
        /// </summary>
        private void IncreaseSize()
        {
            if (Size > 1)
            {
                if (size > 30)
                {
                    Size -= (int)(0.05f * Size);
                }
                else
                {
                    Size--;
                }

                viewPanel.Invalidate();
            }
        }

        /// <summary>
        /// Raises Size by 5%, truncated and capped at MaxBrushSize, above 30, e.g. 100 to 105 and
        /// 300 stays 300. At 30 or below it raises Size by 1.
        /// </summary>
        private void DecreaseSize()
        {
            if (size > 30)
            {
                Size = Math.Min(MaxBrushSize, Size + (int)(0.05f * Size));
            }
            else
            {
                Size++;
            }

            viewPanel.Invalidate();
        }

        /// <summary>
        /// A Transparent tool color, which EraserTool forces, subtracts the brush from the region,
        /// and any other color adds it. The floored point is stored so that the next call joins to
        /// it with a segment.
        /// </summary>
        private void FinalDraw(PointF p)
        {
            using (var regionBrush = new Region())
            {
                CreateToolBrush(p, region.Region, regionBrush);

                if (color != Color.Transparent)
                    region.Union(regionBrush);
                else
                    region.Difference(regionBrush);
            }

            previousLocation = new PointF((float)Math.Floor(p.X), (float)Math.Floor(p.Y));

            OnDataChanged();
        }

        /// <summary>
        /// With a previous point, the brush is a segment of continousPen's width from that point to
        /// p, which fills the gap between mouse samples. Otherwise sizes up to 4 use fixed pixel
        /// patterns and larger sizes use an ellipse. Every shape is built for the frame size of
        /// background.
        /// </summary>
        private void CreateToolBrush(PointF p, Region background, Region regionBrush)
        {
            if (regionBrush == null)
                throw new ArgumentNullException("regionBrush");

            int x = (int)Math.Floor(p.X);
            int y = (int)Math.Floor(p.Y);

            if (previousLocation != PointF.Empty)
            {
                AVL.CreateSegmentRegion(new Segment2D(
                    new Point2D(p.X, p.Y),
                    new Point2D(previousLocation.X, previousLocation.Y)), (int)continousPen.Width, background.FrameWidth, background.FrameHeight, true, regionBrush);
                return;
            }

            // Size 1 is one pixel, 2 is a 2x2 block up and left of the point, and 3 is a plus made
            // of a 3x1 and a 1x3 box. Size 4 is the union of a 4x2 and a 2x4 box, forming a
            // rounded block.
            if (size <= 4)
            {
                Box rect;
                // Sizes 1 and 2 leave this as a default Box in the union below.
                Box rect1 = new Box();
                switch (Size)
                {
                    case 1:
                        rect = new Box(x, y, 1, 1);
                        break;
                    case 2:
                        rect = new Box(x - 1, y - 1, 2, 2);
                        break;
                    case 3:
                        rect = new Box(x - 1, y, 3, 1);
                        rect1 = new Box(x, y - 1, 1, 3);
                        break;
                    case 4:
                        rect = new Box(x - 2, y - 1, 4, 2);
                        rect1 = new Box(x - 1, y - 2, 2, 4);
                        break;
                    default:
                        rect = new Box(x, y, 1, 1);
                        break;
                }

                using (Region unionRegion = new Region())
                using (Region unionRegion1 = new Region())
                {
                    AVL.CreateBoxRegion(rect, background.FrameWidth, background.FrameHeight, unionRegion);
                    AVL.CreateBoxRegion(rect1, background.FrameWidth, background.FrameHeight, unionRegion1);
                    AVL.RegionUnion(unionRegion, unionRegion1, regionBrush);
                }
            }
            else
            {
                // The ellipse has diameter Size and is shifted by half a pixel, e.g. Size 10 at p
                // (20, 40) gives a box starting at (15.5, 35.5).
                var radius = Size / 2.0f;
                AVL.CreateEllipseRegion(new Rectangle2D(p.X - radius + 0.5f, p.Y - radius + 0.5f, 0, Size, Size), background.FrameWidth, background.FrameHeight, regionBrush);
            }
        }

        /// <summary>
        /// The trackbar preview is drawn at the view center only while the pointer is off the view.
        /// In line mode, with the pointer on the view, a white line runs from the last painted
        /// point to the pointer.
        /// </summary>
        public override void Draw(Graphics graphics)
        {
            if (cursorPreview && !viewPanel.IsMouseOverControl)
            {
                using (var pen = new Pen(Color.Black, 0))
                {
                    // off is 1/scale, e.g. 0.5 at scale 2, and it insets the black ring inside the
                    // white one, matching the cursor.
                    var off = 1 / scale;
                    var radius = Math.Max(1, this.size / 2f);
                    graphics.DrawEllipse(pen, viewPanel.Center.X - radius + off, viewPanel.Center.Y - radius + off, size - 2 * off, size - 2 * off);
                    pen.Color = Color.White;
                    graphics.DrawEllipse(pen, viewPanel.Center.X - radius, viewPanel.Center.Y - radius, size, size);
                }
            }
            if (viewPanel.IsMouseOverControl && lineDrawingMode)
            {
                graphics.DrawLine(Pens.White, previousLocation, mousePos);
            }

            base.Draw(graphics);
        }
    }
}
