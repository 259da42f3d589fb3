/*
 * Draws a scrollable list of search results in a custom control, one fixed-height row per item
 * with an icon, the item text with matched search keys highlighted, and a details column aligned
 * after the widest text. Items and selection come from the presenter's ItemsChanged and
 * SelectionChanged events. Each new item list is wrapped in DrawableItem rows, and layout then
 * computes row rectangles in list coordinates and the scroll bar ranges. Painting and mouse hit
 * testing convert between list and client coordinates using the current scroll values. A nested
 * accessible object exposes one child per row and is rebuilt whenever layout runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Controls;
using WelreVio.Program;
using ZENLEVIO.Common;

namespace WelreVio.SearchEngine
{
  internal class ResultsList : Control, ITranslatableControl, IThemeChangeListener
  {
    /// <summary>
    /// Row height in pixels, scaled for the display DPI; every row position and the total list
    /// height are multiples of it.
    /// </summary>
    private static readonly int RowHeight = HighDPIHelper.Rescale(20);
    /// <summary>
    /// Distance scrolled by one mouse wheel notch: five rows.
    /// </summary>
    private static readonly int LargeChange = 5 * RowHeight;
    private readonly ISearchPresenter presenter;
    private readonly VScrollBar vScroll;
    private readonly HScrollBar hScroll;
    private SolidBrush selectionBackground;
    private Color highlightColor;
    private Color background;
    /// <summary>
    /// Total height in list coordinates, one row per item plus one spare row; it becomes the
    /// vertical scroll maximum.
    /// </summary>
    private int listHeigth;
    /// <summary>
    /// Size recorded at the last resize or item change, so SizeChanged can tell how much the
    /// control grew.
    /// </summary>
    private int previousHeight;
    private int previousWidth;
    /// <summary>
    /// Width of the widest row: icon and text column plus details plus padding.
    /// </summary>
    private int widestElementWidth;
    /// <summary>
    /// Widest item text plus the icon allowance, which is the x where the details column starts. It
    /// is only ever raised, so the details column keeps its place when narrower items arrive.
    /// </summary>
    private int widestElementContetnWithIconWidth;
    private List<DrawableItem> drawableList;

    public ResultsList(ISearchPresenter presenter)
    {
      DoubleBuffered = true;
      drawableList = new List<DrawableItem>();
      vScroll = new VScrollBar();
      // Scroll bar moves only request a repaint; painting reads the bar values directly to offset
      // the rows.
      vScroll.Scroll += StateChanged;
      vScroll.ValueChanged+= StateChanged;
      hScroll = new HScrollBar();
      hScroll.Scroll += StateChanged;
      hScroll.ValueChanged += StateChanged;

      Controls.Add(hScroll);
      Controls.Add(vScroll);
      this.presenter = presenter;
      SizeChanged += ResultsList_SizeChanged;
      // The list follows the presenter: item and selection changes are pushed into Items and
      // SelectedIndex below.
      presenter.ItemsChanged += OnItemsChanged;
      presenter.SelectionChanged += OnSelectionChanged;
      previousHeight = Height;
      previousWidth = Width;
      GlobalVisualThemesHelper.RegisterThemeChangeListener(this);
      Translator.RegisterTranslation(this);
    }

    public IList<ModelElementHost> Items
    {
      // The getter returns the presenter's list, while the setter rebuilds the drawable rows from
      // the list it is given.
      get => presenter.Items;
      set
      {
        // Layout is suspended on both bars and the control so that the final PerformLayout runs
        // OnLayout once, computing row rectangles and scroll ranges for the new rows.
        hScroll.SuspendLayout();
        vScroll.SuspendLayout();
        SuspendLayout();

        if (drawableList != null)
        {

          // The old rows are disposed before they are replaced.
          foreach (var item in drawableList)
            item.Dispose();
        }

        drawableList=new List<DrawableItem>();

        foreach (var item in value)
          drawableList.Add(new DrawableItem(item));

        previousHeight = Height;
        previousWidth = Width;

        ComputeScrollBar();

        hScroll.ResumeLayout(false);
        hScroll.PerformLayout();
        vScroll.ResumeLayout(false);
        vScroll.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
      }
    }

    public int SelectedIndex
    {
      get => presenter.SelectedIndex;
      set
      {
        // Only the row at value is marked; a value outside the list, such as -1, clears every
        // mark.
        for (var i = 0; i < drawableList.Count; i++)
          drawableList[i].Selected = i == value;

        // CorrectScrolling reads SelectedIndex through the getter, which returns the presenter's
        // index rather than value; the two agree when this setter is driven by OnSelectionChanged.
        CorrectScrolling();
        Invalidate();
      }
    }

    private void ResultsList_SizeChanged(object sender, EventArgs e)
    {
      // When the control grows, the scroll value is pulled back by the growth and clamped to the
      // bar's range: value 100, old height 200 and new height 250 give 100 + 200 - 250 = 50.
      if (Height > previousHeight)
      {
        vScroll.Value = Math.Max(vScroll.Minimum,
          Math.Min(vScroll.Value + previousHeight - Height, vScroll.Maximum));
      }
      if (Width > previousWidth)
      {
        hScroll.Value = Math.Max(hScroll.Minimum,
          Math.Min(hScroll.Value + previousWidth - Width, hScroll.Maximum));
      }
      previousWidth = Width;
      previousHeight = Height;

      // The ranges are rebuilt for the new size, and that rebuild also returns both bars to their
      // minimum.
      ComputeScrollBar();
      Invalidate();
    }

    private void StateChanged(object sender,EventArgs e)=>
      Invalidate();

    private void OnSelectionChanged() =>
       SelectedIndex = presenter.SelectedIndex;

    private void OnItemsChanged()
     =>
      Items = presenter.Items;
      
      
    private void CorrectScrolling()
    {
      if (drawableList == null || !drawableList.Any())
        return;
      // A selection index outside the rows (such as -1 for nothing selected) needs no scrolling.
      if (SelectedIndex < 0 || SelectedIndex >= drawableList.Count)
        return;
      // Index 0 jumps to the top. Otherwise, a row at or above the top edge is scrolled to its own
      // Y. A row touching the bottom edge is scrolled so that its bottom lines up with it: with
      // RowHeight 20, Height 100 and row Y 200, the value becomes 200 - 100 + 20 = 120, showing
      // 120 to 220.
      if (SelectedIndex == 0)
        vScroll.Value = vScroll.Minimum;
      else if (drawableList[SelectedIndex].RowRect.Y <= vScroll.Value)
        vScroll.Value = drawableList[SelectedIndex].RowRect.Y;
      else if (drawableList[SelectedIndex].RowRect.Y + RowHeight >= vScroll.Value + Height)
        vScroll.Value = drawableList[SelectedIndex].RowRect.Y - Height + RowHeight;
    }

    /// <summary>
    /// Stacks the rows in list coordinates and measures text widths. Rows sit at multiples of
    /// RowHeight from 0, so three rows at RowHeight 20 land at 0, 20 and 40 and give listHeigth 80.
    /// An empty list gives listHeigth Height + RowHeight.
    /// </summary>
    private void ComputeLayout()
    {
      var top = 0;

      if (!drawableList.Any())
        top = Height;

      foreach (var rowRectangle in drawableList)
      {
        // Rows are as wide as the widest content plus the visible width, so the selection fill
        // still reaches the right edge after scrolling horizontally.
        rowRectangle.RowRect = new Rectangle(0, top, widestElementWidth + Width, RowHeight);
        top += RowHeight;
      }
      listHeigth = top + RowHeight;

      foreach (var detail in drawableList)
      {
        // The 40 rescaled pixels leave room for the icon before the text.
        var iconNameMesurement = TextRenderer.MeasureText(detail.Content, DefaultFont, Size.Empty, TextFormatFlags.NoPadding)
                                      .Width + HighDPIHelper.Rescale(40);
        if (iconNameMesurement > widestElementContetnWithIconWidth)
          widestElementContetnWithIconWidth = iconNameMesurement;

        var detailsMeasurement = TextRenderer.MeasureText(detail.Details, DefaultFont, Size.Empty, TextFormatFlags.NoPadding)
                                     .Width;
        // The widest total is the icon and text column plus this item's details, plus 10 rescaled
        // pixels of padding.
        if (detailsMeasurement + widestElementContetnWithIconWidth > widestElementWidth)
          widestElementWidth = widestElementContetnWithIconWidth + detailsMeasurement +
                               HighDPIHelper.Rescale(10);
      }
      // Row widths are set again now that the widest width has been measured.
      foreach (var rowRectangle in drawableList)
        rowRectangle.RowRect = new Rectangle(0, rowRectangle.RowRect.Y, widestElementWidth + Width, RowHeight);
      // Layout changes the rows, so the accessible children are rebuilt here.
      InvalidateAccessibleObject();
    }

    private void ComputeScrollBar()
    {
      hScroll.SuspendLayout();
      vScroll.SuspendLayout();
      SuspendLayout();

      // The thumb spans Height out of listHeigth, so by WinForms rules the bar's arrows and
      // dragging stop at listHeigth - Height + 1.
      vScroll.Minimum = 0;
      vScroll.Maximum = listHeigth;
      // The vertical bar appears only for a non-empty list taller than the control.
      vScroll.Visible = listHeigth > Height && drawableList != null && drawableList.Any();
      vScroll.SmallChange = RowHeight;
      vScroll.LargeChange = Height;
      vScroll.Dock = DockStyle.None;

      hScroll.Minimum = 0;
      hScroll.Maximum = widestElementWidth;
      // The horizontal bar appears when the widest row does not fit in the width left beside the
      // vertical bar; that bar's width is subtracted even when it is hidden.
      hScroll.Visible = Width - vScroll.Width <= widestElementWidth && drawableList != null && drawableList.Any();
      hScroll.LargeChange = Width;
      hScroll.SmallChange = Width;
      hScroll.Dock = DockStyle.None;

      // With both bars, or with neither, each bar is shortened by the other's thickness to leave
      // the bottom-right corner free. With only one bar, that bar spans the full edge.
      if ((hScroll.Visible && vScroll.Visible) ||
          (!hScroll.Visible && !vScroll.Visible))
      {
        hScroll.Location = new Point(0, Height - hScroll.Height);
        hScroll.Size = new Size(Width - vScroll.Width, hScroll.Height);
        vScroll.Location = new Point(Width - vScroll.Width, 0);
        vScroll.Size = new Size(vScroll.Width, Height - hScroll.Height);
      }
      else if(hScroll.Visible && !vScroll.Visible)
      {
        hScroll.Location = new Point(0, Height - hScroll.Height);
        hScroll.Size = new Size(Width, hScroll.Height);
      }
      else if(!hScroll.Visible && vScroll.Visible )
      {
        vScroll.Location = new Point(Width - vScroll.Width, 0);
        vScroll.Size = new Size(vScroll.Width,Height);
      }

      // Every recompute returns both bars to the start of the list.
      hScroll.Value = hScroll.Minimum;
      vScroll.Value = vScroll.Minimum;

      vScroll.Invalidate();
      hScroll.Invalidate();

      hScroll.ResumeLayout(false);
      hScroll.PerformLayout();
      vScroll.ResumeLayout(false);
      vScroll.PerformLayout();
      ResumeLayout(false);
      PerformLayout();
    }

    /// <summary>
    /// Converts a client point to list coordinates by adding the scroll offsets; WorldToScreen
    /// below subtracts them.
    /// </summary>
    public Point ScreenToWorld(Point value)
    {
      return new Point(value.X+hScroll.Value, value.Y+vScroll.Value);
    }

    public Point WorldToScreen(Point value)
    {
      return new Point(value.X - hScroll.Value, value.Y-vScroll.Value);
    }

    public Rectangle WorldToScreen(Rectangle value)
    {
      return new Rectangle(value.X-hScroll.Value, value.Y-vScroll.Value, value.Width, value.Height);
    }

    /// <summary>
    /// Splits text into plain and highlighted runs for painting. Every occurrence of every
    /// non-empty key is found, including overlapping ones, because each search restarts one
    /// character after the last hit. Case sensitivity comes from the search parameters. Empty text
    /// gives no runs.
    /// </summary>
    private IEnumerable<TextSection> GetSections(string text, IList<string> keys)
    {
      if(string.IsNullOrEmpty(text))
        return new List<TextSection>();

      var list = new List<CharacterRange>();
      foreach (var k in keys)
      {
        if (k == null || k.Length <= 0)
          continue;
        var startPost = -1;
        while (true)
        {
          if ((startPost = text.IndexOf(k, startPost + 1,
                 presenter.SearchParameters.MatchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase)) >= 0)
          {
            list.Add(new CharacterRange(startPost, k.Length));
          }
          else
            break;
        }
      } 

      var sections = new List<TextSection>();
      var currentPos = 0;

      // Ranges are walked in start order. A range that overlaps text already emitted adds only its
      // unseen tail, and a range that is fully covered is skipped. For "abcab" with keys "ab" and
      // "bc", the ranges (0,2), (1,2) and (3,2) give the highlighted runs "ab", "c" and "ab", and
      // the empty trailing run is dropped.
      foreach (var r in list.OrderBy(x => x.First))
      {
        if (r.First - currentPos > 0)
        {
          sections.Add(new TextSection(false, text.Substring(currentPos, r.First - currentPos)));
          sections.Add(new TextSection(true, text.Substring(r.First, r.Length)));
        }
        else
        {
          if (r.Length + r.First - currentPos > 0)
          {
            sections.Add(new TextSection(true, text.Substring(currentPos, r.Length + r.First - currentPos)));
          }
          else
            continue;
        }
        currentPos = r.First + r.Length;
      }
      sections.Add(new TextSection(false, text.Substring(currentPos, text.Length - currentPos)));
      return sections.Where(x=>!string.IsNullOrEmpty(x.Text));
    }

    protected override void OnMouseWheel(MouseEventArgs e)
    {
      base.OnMouseWheel(e);

      if (!vScroll.Visible)
        return;
      var delta = e.Delta;
      // A positive delta, from rolling the wheel away from the user, scrolls up five rows and
      // stops at the top. A negative delta scrolls down and stops at listHeigth - Height.
      if (delta > 0)
        vScroll.Value = Math.Max(vScroll.Minimum,vScroll.Value - LargeChange);
      else
        vScroll.Value = Math.Min(listHeigth - Height, vScroll.Value + LargeChange);
    }
    
    protected override void OnMouseClick(MouseEventArgs e)
    {
      var wasClicked = false;
      foreach (var drawableItem in drawableList)
      {
        var isClicked = drawableItem.RowRect.Contains(vScroll.Value == vScroll.Minimum ? e.Location : ScreenToWorld(e.Location));
        // Selection goes through the presenter. A repaint is requested only when some row's hit
        // state differs from its current mark.
        wasClicked |= isClicked != drawableItem.Selected;
        if (isClicked)
          presenter.ChangeSelection(drawableList.IndexOf(drawableItem));
      }
      if (wasClicked)
        Invalidate();
    }

    protected override void OnLayout(LayoutEventArgs e)
    {
      // Row rectangles must be computed before the scroll ranges, which read listHeigth and
      // widestElementWidth.
      ComputeLayout();
      ComputeScrollBar();
      base.OnLayout(e);
      Invalidate();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      var g = e.Graphics;

      widestElementWidth = 0;
      g.Clear(background);

      if (!drawableList.Any())
      {
        // An empty list shows a translated placeholder, shifted left of the center by 30 rescaled
        // pixels.
        TextRenderer.DrawText(g, Translator.Tr("no results"), DefaultFont, new Point((Width / 2) - HighDPIHelper.Rescale(30), Height / 2), SystemColors.ControlText, TextFormatFlags.NoPadding);
      }
      else
      {
        foreach (var drawableItem in drawableList)
        {
          // Rows outside the clip rectangle are skipped. Each visible row gets the selection fill,
          // its icon and then its text drawn run by run. Each run starts where the previous run's
          // measured width ends, and runs for matched keys get the highlight color behind them.
          if (!g.ClipBounds.IntersectsWith(WorldToScreen(drawableItem.RowRect)))
            continue;

          if (drawableItem.Selected)
            g.FillRectangle(selectionBackground, WorldToScreen(drawableItem.RowRect));

          var sections = GetSections(drawableItem.Content, presenter.MatchedKeys);
          var x = drawableItem.ContentPosition.X;

          g.DrawImage(drawableItem.Icon, WorldToScreen(drawableItem.IconRectangle));

          foreach (var section in sections)
          {
            var point = new Point(x, drawableItem.ContentPosition.Y);
            var fSize = TextRenderer.MeasureText(g, section.Text, DefaultFont, Size.Empty, TextFormatFlags.NoPadding);

            TextRenderer.DrawText(g, section.Text, DefaultFont, new Rectangle(WorldToScreen(point), new Size(fSize.Width, fSize.Height)),
              drawableItem.ForeColor, section.Highlighted ? highlightColor : Color.Transparent,
              TextFormatFlags.NoPadding);
            x += fSize.Width;

          }

          // Details start at the shared column x, so they line up across rows.
          TextRenderer.DrawText(g, drawableItem.Details, DefaultFont, WorldToScreen(new Point(widestElementContetnWithIconWidth, drawableItem.DetailsPosition.Y)),
           drawableItem.ForeColor,TextFormatFlags.NoPadding);
        }
        if (hScroll.Visible && vScroll.Visible)
        {
          // Fills the corner square left between the two bars.
          g.FillRectangle(SystemBrushes.Control, hScroll.Width, vScroll.Height, vScroll.Width, hScroll.Height);
        }

        base.OnPaint(e);
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (vScroll != null && !vScroll.IsDisposed)
          vScroll.Dispose();
        if (hScroll != null && !hScroll.IsDisposed)
          hScroll.Dispose();
        // The rows and the selection brush are released along with the bars.
        foreach (var drawableItem in drawableList)
        {
          drawableItem.Dispose();
        }
        selectionBackground?.Dispose();
      }
      base.Dispose(disposing);
    }

    public void Retranslate()
    {
      Invalidate();
    }

    public void ThemeChanged()
    {
      // The colors and the selection brush are rebuilt from the current system colors;
      // selectionBackground is assigned only here.
      selectionBackground = new SolidBrush(ControlPaint.Light(SystemColors.ControlDark));
      highlightColor= ControlPaint.Light(Color.Yellow);
      background = SystemColors.Window;

      Invalidate();
    }

    /// <summary>
    /// A run of text paired with whether it is drawn over the highlight background.
    /// </summary>
    private struct TextSection
    {
      public bool Highlighted { get; }
      public string Text { get; }

      public TextSection(bool highlighted, string text)
      {
        Highlighted = highlighted;
        Text = text;
      }

      public override string ToString()
      {
        return Text + (Highlighted ? "(highlighted)" : string.Empty);
      }
    }

    /// <summary>
    /// Accessibility view of the list, with one child per row. The children are built from the
    /// control's rows on creation and rebuilt by Invalidate.
    /// </summary>
    public class ResultsListAccessibleObject:ControlAccessibleObject
    {
      private readonly ResultsList control;

      public readonly List<AccessibleObject> children;
      public override string Name => "Results List";

      public override Rectangle Bounds => control.Bounds;

      public override AccessibleStates State => AccessibleStates.Default;

      public override AccessibleRole Role => AccessibleRole.List;

      public ReadOnlyCollection<AccessibleObject> AccessibilityChildObjects => children.AsReadOnly();

      public ResultsListAccessibleObject(ResultsList control):base(control)
      {
        this.control = control;
        children = new List<AccessibleObject>();
        PopulateChildAccessibleObjects();
      }

      private void PopulateChildAccessibleObjects()
      {
        if(control!=null && control.drawableList.Any())
          foreach (var drawableItem in control.drawableList)
            children.Add(drawableItem.CreateAccessibleObject(control));
      }

      public override AccessibleObject GetChild(int index)
      {
        return children[index];
      }

      public override int GetChildCount()
      {
        return children.Count;
      }

      public override AccessibleObject HitTest(int x, int y)
      {
        // x and y are screen coordinates. Points outside the control return null, and points
        // inside that hit no row return the list itself.
        var point = control.PointToClient(new Point(x, y));
        if (!control.ClientRectangle.Contains(point))
          return null;

        return children.FirstOrDefault(o => o.Bounds.Contains(new Point(x, y))) ?? (AccessibleObject) this;
      }

      public void Invalidate()
      {
        children.Clear();
        PopulateChildAccessibleObjects();
      }
    }

    protected override AccessibleObject CreateAccessibilityInstance()
    {
      // Recording creation lets InvalidateAccessibleObject avoid the AccessibilityObject getter,
      // which in WinForms creates the instance on first access.
      isAccessibleObjectCreated = true;
      return new ResultsListAccessibleObject(this);
    }

    private void InvalidateAccessibleObject()
    {
      if (isAccessibleObjectCreated && AccessibilityObject != null)
        (AccessibilityObject as ResultsListAccessibleObject).Invalidate();
    }

    private bool isAccessibleObjectCreated = false;
  }
}
