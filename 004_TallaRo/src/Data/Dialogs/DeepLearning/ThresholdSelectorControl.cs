/*
 * Shows a histogram view in which the user sets two ordered thresholds, either by dragging lines
 * or by typing a value, and moves the view by zooming and panning. The outer control owns the
 * state: two Histogram objects that hold bin counts, a threshold and drawing resources, the data
 * range Minimum..Maximum, and a zoom factor plus a centre offset from which the visible range is
 * derived. The nested ThresholdSelector paints from that state and maps between pixels and values
 * through the visible range. Its mouse and menu handlers change thresholds or the view, repaint,
 * and raise ThresholdChanged on the outer control once a drag or edit finishes.
 */
using TallaRo.Controls;
using TallaRo.Studio;
using ZENLEVIO.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.DeepLearning
{
  internal class ThresholdSelectorControl : UserControl
  {
    /// <summary>
    /// Zoom is clamped to minZoom..maxZoom. A zoom of 1 shows the whole Minimum..Maximum span, 10
    /// shows a tenth of it, and 0.01 shows a span a hundred times wider.
    /// </summary>
    private float minZoom = 0.01f;
    private float maxZoom = 10f;
    /// <summary>
    /// The nested selector reads this field directly while panning, whereas the Zoom property is
    /// the path that clamps the value and updates the buttons.
    /// </summary>
    private float zoom = 1f;
    private float minimum;
    private float maximum;
    /// <summary>
    /// Value at the centre of the visible range. Zooming about a point and middle-button panning
    /// change it, and ResetView sets it to the midpoint of Minimum and Maximum.
    /// </summary>
    private float offset;
    private bool cumulative;
    private IContainer components;
    private ThresholdSelectorControl.ThresholdSelector thresholdSelector;
    private ToolStripContainer toolStripContainer;
    private WelreVio.Controls.ToolStrip toolStrip;
    private ToolStripButton zoomInButton;
    private ToolStripButton zoomOutButton;
    private ToolStripButton cumulativeButton;

    /// <summary>
    /// Histogram1 (green) counts in reverse when cumulative and has its handle at the top.
    /// Histogram2 (red) counts forward and has its handle at the bottom. Each Minimum or Maximum
    /// assignment resets the view, so the view starts centred on 127.5 at zoom 1.
    /// </summary>
    public ThresholdSelectorControl()
    {
      this.InitializeComponent();
      // Invalidate() on this control does not include its child controls, so the request is
      // forwarded to the docked selector.
      this.Invalidated += new InvalidateEventHandler(this.ThresholdSelectorControl_Invalidated);
      this.Histogram1 = new ThresholdSelectorControl.Histogram(Color.Green, true, false);
      this.Histogram2 = new ThresholdSelectorControl.Histogram(Color.Red, false, true);
      this.Minimum = 0.0f;
      this.Maximum = byte.MaxValue;
      this.Retranslate();
    }

    private void ThresholdSelectorControl_Invalidated(object sender, InvalidateEventArgs e)
    {
      this.thresholdSelector.Invalidate();
    }

    /// <summary>
    /// Replaces the English tooltip texts set in InitializeComponent with translated ones, then
    /// passes the call on so the selector retranslates its menu items.
    /// </summary>
    public void Retranslate()
    {
      this.zoomInButton.ToolTipText = Translator.Tr("Zooms in the current view");
      this.zoomOutButton.ToolTipText = Translator.Tr("Zooms out the current view");
      this.cumulativeButton.ToolTipText = Translator.Tr("Cumulative histogram");
      this.thresholdSelector.Retranslate();
    }

    public ThresholdSelectorControl.Histogram Histogram1 { get; }

    public ThresholdSelectorControl.Histogram Histogram2 { get; }

    /// <summary>
    /// Lower end of the value range that the histogram bins span. Setting it also resets zoom and
    /// offset, and Maximum behaves the same way.
    /// </summary>
    public float Minimum
    {
      get
      {
        return this.minimum;
      }
      set
      {
        this.minimum = value;
        this.ResetView();
      }
    }

    public float Maximum
    {
      get
      {
        return this.maximum;
      }
      set
      {
        this.maximum = value;
        this.ResetView();
      }
    }

    /// <summary>
    /// Centres the view on the middle of the range at zoom 1, so the visible range equals
    /// Minimum..Maximum. It writes the zoom field directly rather than going through the Zoom
    /// setter.
    /// </summary>
    public void ResetView()
    {
      this.offset = (this.Minimum + this.Maximum) / 2f;
      this.zoom = 1f;
    }

    /// <summary>
    /// Value whose bin PaintHistogram marks. A bin is marked only when the value lies strictly
    /// inside it, so a value equal to a bin edge marks no bin.
    /// </summary>
    public float Highlighted { get; set; }

    /// <summary>
    /// Clamps the value to minZoom..maxZoom and disables the button that can go no further. For
    /// example, 12 is stored as 10 and the zoom-in button is disabled.
    /// </summary>
    public float Zoom
    {
      get
      {
        return this.zoom;
      }
      set
      {
        this.zoom = Math.Max(minZoom, Math.Min(maxZoom, value));
        this.zoomInButton.Enabled = zoom < (double) this.maxZoom;
        this.zoomOutButton.Enabled = zoom > (double) this.minZoom;
      }
    }

    /// <summary>
    /// Multiplies the zoom by 1.1 per step, with negative steps zooming out, and moves the offset
    /// so the value at center keeps its screen position. Example: offset 127.5, center 200, one
    /// step gives factor 1.1, and the offset becomes 200 - 72.5/1.1 ≈ 134.09.
    /// </summary>
    private void PerformZoom(float steps, float center)
    {
      float num = (float) Math.Pow(1.1, (double) steps);
      this.Zoom *= num;
      this.offset = center - (center - this.offset) / num;
    }

    /// <summary>
    /// Lies half the range, divided by zoom, below offset. Example: range 0..255, offset 127.5 and
    /// zoom 2 give a visible range of 63.75..191.25.
    /// </summary>
    public float VisibleMinimum
    {
      get
      {
        return this.offset - 1f / this.zoom * (this.Maximum - this.Minimum) / 2f;
      }
    }

    public float VisibleMaximum
    {
      get
      {
        return this.offset + 1f / this.zoom * (this.Maximum - this.Minimum) / 2f;
      }
    }

    /// <summary>
    /// Keeps the toolbar button and the context menu item checked in step with the flag. The setter
    /// does not repaint, so its callers invalidate the selector themselves.
    /// </summary>
    public bool Cumulative
    {
      get
      {
        return this.cumulative;
      }
      set
      {
        this.cumulative = value;
        this.thresholdSelector.menuItemToggleCumulative.Checked = value;
        this.cumulativeButton.Checked = value;
      }
    }

    /// <summary>
    /// Raised only when a drag ends or a typed value is accepted, not on every mouse move. The
    /// arguments carry Histogram1's threshold, then Histogram2's.
    /// </summary>
    public event EventHandler<ThresholdChangedArgs> ThresholdChanged;

    private void OnThresholdChanged()
    {
      if (this.ThresholdChanged == null)
        return;
      this.ThresholdChanged(this, new ThresholdChangedArgs(this.Histogram1.Threshold, this.Histogram2.Threshold));
    }

    /// <summary>
    /// Zooms about the current centre, so the offset stays unchanged and the visible range shrinks
    /// evenly on both sides.
    /// </summary>
    private void ZoomInButton_Click(object sender, EventArgs e)
    {
      this.PerformZoom(1f, this.offset);
      this.thresholdSelector.Invalidate();
    }

    private void ZoomOutButton_Click(object sender, EventArgs e)
    {
      this.PerformZoom(-1f, this.offset);
      this.thresholdSelector.Invalidate();
    }

    /// <summary>
    /// CheckOnClick has already flipped the button, so its new state is copied into the flag, which
    /// also updates the menu item's check mark.
    /// </summary>
    private void CumulativeButton_CheckedChanged(object sender, EventArgs e)
    {
      this.Cumulative = this.cumulativeButton.Checked;
      this.thresholdSelector.Invalidate();
    }

    /// <summary>
    /// The histograms are disposed whatever the value of disposing, which releases their brushes
    /// and pens.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      this.Histogram1.Dispose();
      this.Histogram2.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Fills the control with the selector and docks a toolbar on the left holding the zoom in,
    /// zoom out and cumulative buttons. The constructor's call to Retranslate replaces the tooltip
    /// texts set here.
    /// </summary>
    private void InitializeComponent()
    {
      this.thresholdSelector = new ThresholdSelectorControl.ThresholdSelector(this);
      this.toolStripContainer = new ToolStripContainer();
      this.toolStrip = new WelreVio.Controls.ToolStrip();
      this.zoomInButton = new ToolStripButton();
      this.zoomOutButton = new ToolStripButton();
      this.cumulativeButton = new ToolStripButton();
      this.toolStripContainer.SuspendLayout();
      this.SuspendLayout();
      this.thresholdSelector.Name = "thresholdSelector";
      this.thresholdSelector.Dock = DockStyle.Fill;
      this.toolStripContainer.Name = "toolStripContainer";
      this.toolStripContainer.Dock = DockStyle.Left;
      this.toolStripContainer.LeftToolStripPanel.Controls.Add(toolStrip);
      this.toolStripContainer.AutoSize = true;
      this.toolStrip.Name = "toolStrip";
      this.toolStrip.GripStyle = ToolStripGripStyle.Hidden;
      this.toolStrip.ImageScalingSize = new Size(HighDPIHelper.Rescale(16), HighDPIHelper.Rescale(16));
      this.toolStrip.Items.Add(zoomInButton);
      this.toolStrip.Items.Add(zoomOutButton);
      this.toolStrip.Items.Add(cumulativeButton);
      this.zoomInButton.Name = "zoomInButton";
      this.zoomInButton.ToolTipText = "Zooms in the current view";
      this.zoomInButton.Image = Properties.Resources.zoomInIcon;
      this.zoomInButton.Click += new EventHandler(this.ZoomInButton_Click);
      this.zoomOutButton.Name = "zoomOutButton";
      this.zoomOutButton.ToolTipText = "Zooms out the current view";
      this.zoomOutButton.Image = Properties.Resources.zoomOutIcon;
      this.zoomOutButton.Click += new EventHandler(this.ZoomOutButton_Click);
      this.cumulativeButton.Name = "cumulativeButton";
      this.cumulativeButton.ToolTipText = "Cumulative histogram";
      this.cumulativeButton.Image = Properties.Resources.cumulativeHistogram;
      this.cumulativeButton.CheckOnClick = true;
      this.cumulativeButton.CheckedChanged += new EventHandler(this.CumulativeButton_CheckedChanged);
      this.AutoScaleDimensions = new SizeF(6f, 13f);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Name = "ThresholdSelectorControl";
      this.Controls.Add(thresholdSelector);
      this.Controls.Add(toolStripContainer);
      this.toolStripContainer.ResumeLayout(false);
      this.toolStripContainer.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    /// <summary>
    /// Holds the state of one curve: bin counts, a threshold and the GDI objects used to paint it.
    /// The bins have no values of their own; PaintHistogram spreads them evenly over the owner's
    /// Minimum..Maximum.
    /// </summary>
    internal class Histogram : IDisposable
    {
      private Color color;
      private float threshold;

      /// <summary>
      /// Bin counts. If this is null or empty, no bars are drawn, and null also hides the threshold
      /// line and handle.
      /// </summary>
      public List<int> Data { get; set; }

      /// <summary>
      /// Clamped to 0..255 whatever the owner's Minimum and Maximum are. For example, 300 is stored
      /// as 255 and -4 as 0.
      /// </summary>
      public float Threshold
      {
        get
        {
          return this.threshold;
        }
        set
        {
          this.threshold = Math.Max(0.0f, Math.Min(byte.MaxValue, value));
        }
      }

      /// <summary>
      /// Disposes the earlier bar brush, disabled brush and pens, then builds new ones from the
      /// colour: a half-transparent bar brush, an opaque handle brush, disabled variants, a thick
      /// line pen and a thin border pen.
      /// </summary>
      public Color Color
      {
        get
        {
          return this.color;
        }
        set
        {
          this.Brush?.Dispose();
          this.DisabledBrush?.Dispose();
          this.Pen?.Dispose();
          this.DisabledPen?.Dispose();
          this.BorderPen?.Dispose();
          this.color = value;
          this.Brush = new SolidBrush(Color.FromArgb(128, this.color));
          this.HandleBrush = new SolidBrush(this.color);
          this.DisabledBrush = new SolidBrush(Color.FromArgb(128, (int)this.color.GetBrightness(), (int)this.color.GetBrightness(), (int)this.color.GetBrightness()));
          // The line width scales with the screen DPI, so threshold lines keep the same visual
          // thickness.
          float num = 2f * HighDPIHelper.RelativeDPI;
          this.Pen = new Pen(this.color, num);
          this.DisabledPen = new Pen(Color.FromArgb((int) this.color.GetBrightness(), (int) this.color.GetBrightness(), (int) this.color.GetBrightness()), num);
          this.BorderPen = new Pen(this.color);
        }
      }

      public Brush Brush { get; private set; }

      public Brush HandleBrush { get; private set; }

      public Brush DisabledBrush { get; private set; }

      public Pen Pen { get; private set; }

      public Pen DisabledPen { get; private set; }

      public Pen BorderPen { get; private set; }

      /// <summary>
      /// In cumulative mode, true makes each bar count its own bin plus all later bins, and false
      /// makes it count its own bin plus all earlier bins.
      /// </summary>
      public bool ReversedCumulative { get; private set; }

      /// <summary>
      /// Places the drag handle at the bottom of the plot instead of the top and selects the
      /// matching handle image.
      /// </summary>
      public bool HandleIsDown { get; private set; }

      public Histogram(Color color, bool reversedCumulative, bool handleIsDown)
      {
        this.Color = color;
        this.Data = new List<int>();
        this.ReversedCumulative = reversedCumulative;
        this.HandleIsDown = handleIsDown;
      }

      /// <summary>
      /// Sets each property to null after disposing it, so a second Dispose call skips them through
      /// the null checks.
      /// </summary>
      public void Dispose()
      {
        this.Brush?.Dispose();
        this.HandleBrush?.Dispose();
        this.DisabledBrush?.Dispose();
        this.Pen?.Dispose();
        this.DisabledPen?.Dispose();
        this.BorderPen?.Dispose();
        this.Brush = null;
        this.HandleBrush = null;
        this.DisabledBrush = null;
        this.Pen = null;
        this.DisabledPen = null;
        this.BorderPen = null;
      }
    }

    /// <summary>
    /// Drawing and mouse surface. Apart from its layout and interaction state, it reads and writes
    /// the values held by parent.
    /// </summary>
    private class ThresholdSelector : UserControl
    {
      private readonly Brush textBrush = Brushes.Black;
      private readonly Brush textBackgroundBrush = new SolidBrush(Color.FromArgb(192, Color.LightGray));
      /// <summary>
      /// Beige fill for the band between the two thresholds; selectedBrush fills the areas outside
      /// that band.
      /// </summary>
      private readonly Brush notSelectedBrush = new SolidBrush(Color.FromArgb(byte.MaxValue, 245, 245, 220));
      private readonly Brush selectedBrush = new SolidBrush(Color.FromArgb(128, Color.White));
      /// <summary>
      /// Yellow overlay drawn over bars that lie wholly between the thresholds.
      /// </summary>
      private readonly Brush uncertainBrush = new SolidBrush(Color.FromArgb(128, byte.MaxValue, byte.MaxValue, 0));
      private readonly Brush highlightedBrush = new SolidBrush(Color.FromArgb(64, Color.White));
      /// <summary>
      /// Horizontal distance in pixels, scaled for DPI, within which a click or hover counts as
      /// being on a threshold line.
      /// </summary>
      private static readonly int lineGrabRadius = HighDPIHelper.Rescale(10);
      /// <summary>
      /// Half of this width is kept free at the right edge, so a handle at the right border is not
      /// cut off.
      /// </summary>
      private static readonly int thresholdHandleWidth = HighDPIHelper.Rescale(Properties.Resources.thresholdHandleLower.Width);
      /// <summary>
      /// Plot area computed in OnPaint and reused by the mouse handlers and the pixel/value
      /// conversions, so hit testing follows the last painted layout.
      /// </summary>
      private Rectangle contentRectangle;
      /// <summary>
      /// Height of the tallest bar in counts. It is recomputed on every paint, and bar heights are
      /// scaled against it.
      /// </summary>
      private int maxHistogramValue;
      private ThresholdSelectorControl parent;
      private ContextMenuStrip contextMenu;
      private ToolStripMenuItem menuItemEditValue;
      /// <summary>
      /// Internal so that the outer Cumulative setter can keep this item's check mark in step.
      /// </summary>
      internal ToolStripMenuItem menuItemToggleCumulative;
      /// <summary>
      /// Set while the left button drags a threshold. If it is still set at mouse up,
      /// ThresholdChanged is raised.
      /// </summary>
      private ThresholdSelectorControl.Histogram draggedHistogram;
      /// <summary>
      /// Result of the last mouse-down hit test. It is kept so that the Edit value menu item acts
      /// on the line that was right-clicked.
      /// </summary>
      private ThresholdSelectorControl.Histogram underCursor;
      /// <summary>
      /// Pan state. Both values are set together on middle-button down and cleared together on
      /// mouse up, and HasValue means a pan is in progress.
      /// </summary>
      private float? backgroundDraggingInitialOffset;
      private int? backgroundDraggingInitialMouseX;

      public ThresholdSelector(ThresholdSelectorControl parent)
      {
        this.parent = parent;
        // These styles make all drawing happen in OnPaint into a back buffer, which avoids flicker
        // during drags.
        this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        this.menuItemEditValue = new ToolStripMenuItem(Translator.Tr("Edit value"));
        this.menuItemEditValue.Click += new EventHandler(this.MenuItemEditValueOnClick);
        this.menuItemToggleCumulative = new ToolStripMenuItem(Translator.Tr("Cumulative histogram"));
        this.menuItemToggleCumulative.CheckOnClick = true;
        this.menuItemToggleCumulative.Click += new EventHandler(this.MenuItemToggleCumulativeOnClick);
        this.contextMenu = new ContextMenuStrip();
        this.contextMenu.Items.Add(menuItemEditValue);
        this.contextMenu.Items.Add(menuItemToggleCumulative);
        this.ContextMenuStrip = this.contextMenu;
        this.maxHistogramValue = 0;
        this.Retranslate();
      }

      public void Retranslate()
      {
        this.menuItemEditValue.Text = Translator.Tr("Edit value");
        this.menuItemToggleCumulative.Text = Translator.Tr("Cumulative histogram");
      }

      /// <summary>
      /// textBrush is the shared stock black brush, so it is not disposed with the others.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
        this.textBackgroundBrush.Dispose();
        this.notSelectedBrush.Dispose();
        this.selectedBrush.Dispose();
        this.uncertainBrush.Dispose();
        this.highlightedBrush.Dispose();
        base.Dispose(disposing);
      }

      /// <summary>
      /// Paints back to front: background bands, bars, midpoint line, threshold lines, handles, and
      /// finally the value labels and axis texts, so the labels end up on top.
      /// </summary>
      protected override void OnPaint(PaintEventArgs e)
      {
        Graphics graphics = e.Graphics;
        // Must run before the layout below, because the left margin is sized from the width of
        // this count's text.
        this.UpdateMaxHistogramValue();
        // The top and bottom margins are one text line high, measured from a sample two-decimal
        // number, leaving room for threshold labels above and range labels below.
        int y = TextRenderer.MeasureText(1.23f.ToString("N2"), this.Font).Height;
        int width = TextRenderer.MeasureText(this.maxHistogramValue.ToString(), this.Font).Width;
        this.contentRectangle = new Rectangle(width, y, this.Width - width - ThresholdSelectorControl.ThresholdSelector.thresholdHandleWidth / 2, this.Height - 2 * y);
        graphics.FillRectangle(this.textBackgroundBrush, new Rectangle(this.contentRectangle.Left, this.contentRectangle.Bottom, this.contentRectangle.Width, this.Height - this.contentRectangle.Bottom));
        graphics.FillRectangle(this.textBackgroundBrush, new Rectangle(0, this.contentRectangle.Top, this.contentRectangle.Left, this.contentRectangle.Height));
        // Band between the two thresholds. It assumes Histogram1's threshold is not above
        // Histogram2's, which the selector's handlers maintain.
        Rectangle thresholdsRectInContentRect1 = new Rectangle(this.ThresholdToPixel(this.parent.Histogram1.Threshold), this.contentRectangle.Y, this.ThresholdToPixel(this.parent.Histogram2.Threshold) - this.ThresholdToPixel(this.parent.Histogram1.Threshold), this.contentRectangle.Height);
        if (this.Enabled)
          graphics.FillRectangle(this.notSelectedBrush, thresholdsRectInContentRect1);
        Rectangle rect1 = new Rectangle(this.contentRectangle.X, this.contentRectangle.Y, thresholdsRectInContentRect1.Left - this.contentRectangle.Left, this.contentRectangle.Height);
        Rectangle thresholdthresholdValueHolderRect = new Rectangle(thresholdsRectInContentRect1.Right, this.contentRectangle.Y, this.contentRectangle.Right - thresholdsRectInContentRect1.Right, this.contentRectangle.Height);
        graphics.FillRectangle(this.selectedBrush, rect1);
        graphics.FillRectangle(this.selectedBrush, thresholdthresholdValueHolderRect);
        this.PaintHistogram(graphics, this.parent.Histogram1);
        this.PaintHistogram(graphics, this.parent.Histogram2);
        // Black line at the midpoint between the two thresholds.
        int x = this.ThresholdToPixel((this.parent.Histogram1.Threshold + this.parent.Histogram2.Threshold) / 2f);
        graphics.DrawLine(Pens.Black, x, this.contentRectangle.Top, x, this.contentRectangle.Bottom - 1);
        // Histogram1 is drawn after Histogram2, so its line and handle lie on top where the two
        // coincide.
        this.PaintThreshold(graphics, this.parent.Histogram2);
        this.PaintThreshold(graphics, this.parent.Histogram1);
        this.PaintThresholdHandle(graphics, this.parent.Histogram2);
        this.PaintThresholdHandle(graphics, this.parent.Histogram1);
        // Each label is centred on its threshold line, then shifted so it stays fully inside the
        // control.
        int threshold1Pixel = this.ThresholdToPixel(this.parent.Histogram1.Threshold);
        string s1 = this.parent.Histogram1.Threshold.ToString("N2");
        Size size1 = TextRenderer.MeasureText(s1, this.Font);
        Point point1 = new Point(threshold1Pixel - size1.Width / 2, 0);
        point1.X = Math.Max(0, Math.Min(this.Width - size1.Width - 1, point1.X));
        Rectangle rectangle1 = new Rectangle(point1, size1);
        int threshold2Pixel = this.ThresholdToPixel(this.parent.Histogram2.Threshold);
        string s2 = this.parent.Histogram2.Threshold.ToString("N2");
        Size size2 = TextRenderer.MeasureText(s2, this.Font);
        Point point2 = new Point(threshold2Pixel - size2.Width / 2, 0);
        point2.X = Math.Max(0, Math.Min(this.Width - size2.Width - 1, point2.X));
        Rectangle rectangle2 = new Rectangle(point2, size2);
        // Overlapping labels are split at the middle of the overlap, with the split clamped so
        // both still fit; Histogram1's label goes left and Histogram2's goes right. Example:
        // label1 at x 100 with width 40 and label2 at x 120 split at 120 + (140 - 120)/2 = 130, so
        // label1 moves to 90 and label2 to 130.
        if (rectangle1.IntersectsWith(rectangle2))
        {
          int overlapMiddle = rectangle2.Left + (rectangle1.Right - rectangle2.Left) / 2;
          int splitX = Math.Max(rectangle1.Width, Math.Min(this.Width - rectangle2.Width - 1, overlapMiddle));
          rectangle1.X = splitX - rectangle1.Width;
          rectangle2.X = splitX;
        }
        graphics.FillRectangle(this.textBackgroundBrush, rectangle1);
        if (!this.Enabled)
          graphics.DrawRectangle(Pens.Gray, rectangle1);
        else
          graphics.DrawRectangle(this.parent.Histogram1.BorderPen, rectangle1);
        graphics.DrawString(s1, this.Font, this.textBrush, (PointF) rectangle1.Location);
        graphics.FillRectangle(this.textBackgroundBrush, rectangle2);
        if (!this.Enabled)
          graphics.DrawRectangle(Pens.Gray, rectangle2);
        else
          graphics.DrawRectangle(this.parent.Histogram2.BorderPen, rectangle2);
        graphics.DrawString(s2, this.Font, this.textBrush, (PointF) rectangle2.Location);
        // The labels under the plot show the ends of the visible range, which change with zoom and
        // pan, not the fixed Minimum and Maximum.
        string minimumText = this.parent.VisibleMinimum.ToString("N2");
        Size minimumSize = TextRenderer.MeasureText(minimumText, this.Font);
        PointF minimumLocation = new PointF(contentRectangle.Left, this.Height - minimumSize.Height);
        graphics.DrawString(minimumText, this.Font, this.textBrush, minimumLocation);
        string maximumText = this.parent.VisibleMaximum.ToString("N2");
        Size maximumSize = TextRenderer.MeasureText(maximumText, this.Font);
        PointF maximumLocation = new PointF(this.contentRectangle.Right - maximumSize.Width, this.Height - maximumSize.Height);
        graphics.DrawString(maximumText, this.Font, this.textBrush, maximumLocation);
        // Count axis on the left: the count a full-height bar represents is shown at the top, and
        // zero at the bottom.
        string maxCountText = this.maxHistogramValue.ToString();
        PointF maxCountLocation = new PointF(0.0f, contentRectangle.Top);
        graphics.DrawString(maxCountText, this.Font, this.textBrush, maxCountLocation);
        string zeroText = "0";
        Size zeroSize = TextRenderer.MeasureText(zeroText, this.Font);
        PointF zeroLocation = new PointF(this.contentRectangle.Left - zeroSize.Width, this.contentRectangle.Bottom - zeroSize.Height);
        graphics.DrawString(zeroText, this.Font, this.textBrush, zeroLocation);
      }

      /// <summary>
      /// In cumulative mode the tallest bar in either direction equals the total count, so the sum
      /// is used; otherwise the largest bin is used. The result is the larger value across both
      /// histograms, or 0 when both are null or empty. Example: bins [2,3,5] give 5 normally and 10
      /// when cumulative.
      /// </summary>
      private void UpdateMaxHistogramValue()
      {
        this.maxHistogramValue = 0;
        if (this.parent.Histogram1.Data != null && this.parent.Histogram1.Data.Any<int>())
          this.maxHistogramValue = this.parent.Cumulative ? this.parent.Histogram1.Data.Sum() : this.parent.Histogram1.Data.Max();
        if (this.parent.Histogram2.Data == null || !this.parent.Histogram2.Data.Any<int>())
          return;
        this.maxHistogramValue = Math.Max(this.maxHistogramValue, this.parent.Cumulative ? this.parent.Histogram2.Data.Sum() : this.parent.Histogram2.Data.Max());
      }

      private void PaintHistogram(Graphics g, ThresholdSelectorControl.Histogram histogram)
      {
        // A zero maximum returns here too, which keeps the bar height calculation from dividing by
        // zero.
        if (histogram.Data == null || !histogram.Data.Any<int>() || this.maxHistogramValue == 0)
          return;
        // Reversed curves start from the total and subtract as they go, so bar i counts bin i and
        // all later bins. Forward curves add, so bar i counts bins up to and including i. Example:
        // [2,3,5] gives 10, 8, 5 reversed and 2, 5, 10 forward.
        int runningTotal = histogram.ReversedCumulative ? histogram.Data.Sum() : 0;
        for (int index = 0; index < histogram.Data.Count; ++index)
        {
          int binValue;
          if (this.parent.Cumulative)
          {
            if (histogram.ReversedCumulative)
            {
              binValue = runningTotal;
              runningTotal -= histogram.Data[index];
            }
            else
            {
              runningTotal += histogram.Data[index];
              binValue = runningTotal;
            }
          }
          else
            binValue = histogram.Data[index];
          // Integer scaling: a bar equal to maxHistogramValue fills the content height, and
          // smaller bars round down.
          int barHeight = binValue * this.contentRectangle.Height / this.maxHistogramValue;
          // Bin edges divide Minimum..Maximum evenly into Data.Count bins. For example, 0..255
          // with 256 bins gives bin 10 from about 9.96 to 10.96.
          float t1 = this.parent.Minimum + index * (this.parent.Maximum - this.parent.Minimum) / histogram.Data.Count;
          float t2 = this.parent.Minimum + (index + 1) * (this.parent.Maximum - this.parent.Minimum) / histogram.Data.Count;
          // Edges outside the visible range are clamped to the plot border, so bins that are out
          // of view collapse to zero width.
          int barLeft = this.ThresholdToPixel(t1);
          int barRight = this.ThresholdToPixel(t2);
          Rectangle rect = new Rectangle(barLeft, this.contentRectangle.Bottom - barHeight, barRight - barLeft, barHeight);
          g.FillRectangle(this.Enabled ? histogram.Brush : histogram.DisabledBrush, rect);
          // The yellow overlay is added only when the whole bin lies strictly between the two
          // thresholds and the control is enabled.
          if ((double) t1 > (double) this.parent.Histogram1.Threshold && (double) t2 < (double) this.parent.Histogram2.Threshold && this.Enabled)
            g.FillRectangle(this.uncertainBrush, rect);
          if ((double) this.parent.Highlighted > (double) t1 && (double) this.parent.Highlighted < (double) t2)
          {
            g.FillRectangle(this.highlightedBrush, rect);
            // The outline is inset by one pixel so it stays within the bar.
            g.DrawRectangle(Pens.Black, new Rectangle(rect.X, rect.Y, rect.Width - 1, rect.Height - 1));
          }
        }
      }

      /// <summary>
      /// Null Data hides the line, but an empty list still shows it.
      /// </summary>
      private void PaintThreshold(Graphics g, ThresholdSelectorControl.Histogram histogram)
      {
        if (histogram.Data == null)
          return;
        int x = this.ThresholdToPixel(histogram.Threshold);
        g.DrawLine(this.Enabled ? histogram.Pen : histogram.DisabledPen, x, this.contentRectangle.Top, x, this.contentRectangle.Bottom - 1);
      }

      /// <summary>
      /// Chooses the handle image by position and enabled state, scales it for DPI, centres it
      /// horizontally on the threshold line and aligns it to the bottom or top of the plot.
      /// </summary>
      private void PaintThresholdHandle(Graphics g, ThresholdSelectorControl.Histogram histogram)
      {
        if (histogram.Data == null)
          return;
        Image image;
        if (histogram.HandleIsDown)
          image = this.Enabled ? Properties.Resources.thresholdHandleLower : Properties.Resources.thresholdHandleLowerOff;
        else
          image = this.Enabled ? Properties.Resources.thresholdHandleUpper : Properties.Resources.thresholdHandleUpperOff;
        int x = this.ThresholdToPixel(histogram.Threshold) - HighDPIHelper.Rescale(image.Width) / 2;
        int y = histogram.HandleIsDown ? this.contentRectangle.Bottom - HighDPIHelper.Rescale(image.Height) : this.contentRectangle.Top;
        g.DrawImage(image, new RectangleF(x, y, HighDPIHelper.Rescale(image.Width), HighDPIHelper.Rescale(image.Height)));
      }

      /// <summary>
      /// Maps the visible range linearly onto the content width, clamped to the content edges so
      /// values out of view sit on the border. The span is kept at 0.0001 or more to avoid dividing
      /// by zero. Example: visible range 0..255, content left 30 and width 510 map the value 100 to
      /// 100*510/255 + 30 = 230.
      /// </summary>
      private int ThresholdToPixel(float threshold)
      {
        float num = Math.Max(this.parent.VisibleMaximum - this.parent.VisibleMinimum, 0.0001f);
        return (int) Math.Max(contentRectangle.Left, Math.Min(contentRectangle.Right, (threshold - this.parent.VisibleMinimum) * this.contentRectangle.Width / num + this.contentRectangle.Left));
      }

      /// <summary>
      /// Inverse of ThresholdToPixel but without clamping, so dragging past the plot edge gives
      /// values outside the view; the Threshold setter then clamps them to 0..255.
      /// </summary>
      private float PixelToThreshold(int x)
      {
        return (x - this.contentRectangle.Left) * (this.parent.VisibleMaximum - this.parent.VisibleMinimum) / this.contentRectangle.Width + this.parent.VisibleMinimum;
      }

      private bool IsClose(int a, int b, int radius)
      {
        return Math.Abs(a - b) <= radius;
      }

      /// <summary>
      /// Restores Histogram1 ≤ Histogram2 by moving the threshold that was not changed onto the one
      /// that was. Example: dragging Histogram1 to 150 while Histogram2 is at 120 sets Histogram2
      /// to 150, so the two lines move together.
      /// </summary>
      private void KeepOrderOfThresholds(ThresholdSelectorControl.Histogram master)
      {
        if ((double) this.parent.Histogram1.Threshold <= (double) this.parent.Histogram2.Threshold)
          return;
        if (master == this.parent.Histogram1)
          this.parent.Histogram2.Threshold = this.parent.Histogram1.Threshold;
        else
          this.parent.Histogram1.Threshold = this.parent.Histogram2.Threshold;
      }

      protected override void OnMouseDown(MouseEventArgs e)
      {
        base.OnMouseDown(e);
        // Hit test: a line counts as hit if it lies within lineGrabRadius of the click. When both
        // lines are close, the lower half of the plot picks Histogram2, whose handle is at the
        // bottom, and the upper half picks Histogram1.
        bool nearThreshold1 = this.parent.Histogram1 != null && this.IsClose(this.ThresholdToPixel(this.parent.Histogram1.Threshold), e.X, ThresholdSelectorControl.ThresholdSelector.lineGrabRadius);
        bool nearThreshold2 = this.parent.Histogram2 != null && this.IsClose(this.ThresholdToPixel(this.parent.Histogram2.Threshold), e.X, ThresholdSelectorControl.ThresholdSelector.lineGrabRadius);
        if (nearThreshold1 && !nearThreshold2)
          this.underCursor = this.parent.Histogram1;
        else if (!nearThreshold1 & nearThreshold2)
          this.underCursor = this.parent.Histogram2;
        else if (nearThreshold1 & nearThreshold2)
          this.underCursor = e.Y >= (this.contentRectangle.Bottom + this.contentRectangle.Top) / 2 ? this.parent.Histogram2 : this.parent.Histogram1;
        else
          this.underCursor = null;
        switch (e.Button)
        {
          // A left press grabs the line and moves its threshold to the cursor at once, then
          // reorders the thresholds and repaints.
          case MouseButtons.Left:
            this.draggedHistogram = this.underCursor;
            if (this.draggedHistogram == null)
              break;
            this.Cursor = TallaRo.Studio.Cursors.ClosedHand;
            this.draggedHistogram.Threshold = this.PixelToThreshold(e.X);
            this.KeepOrderOfThresholds(this.draggedHistogram);
            this.Invalidate();
            break;
          // A right press only decides whether the context menu's Edit value item can be used for
          // this click.
          case MouseButtons.Right:
            this.menuItemEditValue.Enabled = this.underCursor != null;
            break;
          // A middle press starts panning from the current offset and mouse x, whether or not a
          // line is under the cursor.
          case MouseButtons.Middle:
            this.backgroundDraggingInitialOffset = new float?(this.parent.offset);
            this.backgroundDraggingInitialMouseX = new int?(e.X);
            this.Cursor = TallaRo.Studio.Cursors.ClosedHand;
            this.Invalidate();
            break;
        }
      }

      protected override void OnMouseMove(MouseEventArgs e)
      {
        base.OnMouseMove(e);
        switch (e.Button)
        {
          case MouseButtons.Left:
            if (this.draggedHistogram == null)
              break;
            this.draggedHistogram.Threshold = this.PixelToThreshold(e.X);
            this.KeepOrderOfThresholds(this.draggedHistogram);
            this.Invalidate();
            break;
          case MouseButtons.Middle:
            if (!this.backgroundDraggingInitialOffset.HasValue)
              break;
            // Moves the offset against the mouse by the value span per pixel, measured from the
            // starting position, so the content follows the pointer. Example: range 255, zoom 1
            // and width 510 mean that moving 10 px right lowers the offset by 5.
            this.parent.offset = this.backgroundDraggingInitialOffset.Value - (e.X - this.backgroundDraggingInitialMouseX.Value) * (this.parent.Maximum - this.parent.Minimum) / this.parent.zoom / this.contentRectangle.Width;
            this.Invalidate();
            break;
          // When no drag button is matched, the cursor shows an open hand over either line and the
          // default cursor elsewhere.
          default:
            if (this.parent.Histogram1 != null && this.IsClose(this.ThresholdToPixel(this.parent.Histogram1.Threshold), e.X, ThresholdSelectorControl.ThresholdSelector.lineGrabRadius) || this.parent.Histogram2 != null && this.IsClose(this.ThresholdToPixel(this.parent.Histogram2.Threshold), e.X, ThresholdSelectorControl.ThresholdSelector.lineGrabRadius))
            {
              this.Cursor = TallaRo.Studio.Cursors.OpenedHand;
              break;
            }
            this.Cursor = this.DefaultCursor;
            break;
        }
      }

      /// <summary>
      /// Ends a drag and raises ThresholdChanged once for it, then ends any pan. Both states are
      /// checked, so a single release can finish either one.
      /// </summary>
      protected override void OnMouseUp(MouseEventArgs e)
      {
        base.OnMouseUp(e);
        if (this.draggedHistogram != null)
        {
          this.draggedHistogram = null;
          this.Cursor = this.DefaultCursor;
          this.parent.OnThresholdChanged();
        }
        if (!this.backgroundDraggingInitialOffset.HasValue)
          return;
        this.backgroundDraggingInitialOffset = new float?();
        this.backgroundDraggingInitialMouseX = new int?();
        this.Cursor = this.DefaultCursor;
      }

      protected override void OnMouseWheel(MouseEventArgs e)
      {
        base.OnMouseWheel(e);
        // Converts the wheel delta to notches (MouseWheelScrollDelta is 120), so one notch is one
        // 1.1 zoom step about the value under the pointer. For example, a delta of -240 divides
        // the zoom by 1.21.
        this.parent.PerformZoom(e.Delta / (float) SystemInformation.MouseWheelScrollDelta, this.PixelToThreshold(e.X));
        this.Invalidate();
      }

      /// <summary>
      /// Asks for a value, starting from the current threshold shown with three decimals, and
      /// repeats until the text parses as a float or the dialog is cancelled; invalid text is shown
      /// again for correction. An accepted value is clamped, reordered, reported through
      /// ThresholdChanged and repainted.
      /// </summary>
      private void MenuItemEditValueOnClick(object sender, EventArgs eventArgs)
      {
        if (this.underCursor == null)
          return;
        string s = this.underCursor.Threshold.ToString("F3");
        bool flag = false;
        do
        {
          MessageBoxParameters parameters = new MessageBoxParameters()
          {
            Owner = this,
            Title = Translator.Tr("Deep Learning Editor"),
            Header = Translator.Tr("Enter new threshold value"),
            InputText = s,
            Buttons = MessageBoxButtons.OKCancel,
            Icon = MessageBoxIcon.Question
          };
          DialogResult dialogResult = ZENLEVIO.Forms.MessageBox.ShowCustom(parameters);
          s = parameters.InputText;
          float result;
          if (dialogResult == DialogResult.OK)
          {
            // Parsing uses the current culture, matching the culture used to format the initial
            // text.
            if (float.TryParse(s, out result))
            {
              this.underCursor.Threshold = result;
              this.KeepOrderOfThresholds(this.underCursor);
              this.parent.OnThresholdChanged();
              this.Invalidate();
              flag = true;
            }
            else
              ZENLEVIO.Forms.MessageBox.Show(this, Translator.Tr("Deep Learning Editor"), Translator.Tr("Invalid value"), string.Format(Translator.Tr("{0} is not a valid floating point value."), s), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
          }
          else
            flag = true;
        }
        while (!flag);
      }

      /// <summary>
      /// CheckOnClick has already toggled the item before Click fires, so Checked holds the new
      /// state. The Cumulative setter copies it to the toolbar button.
      /// </summary>
      private void MenuItemToggleCumulativeOnClick(object sender, EventArgs e)
      {
        this.parent.Cumulative = this.menuItemToggleCumulative.Checked;
        this.Invalidate();
      }
    }
  }
}
