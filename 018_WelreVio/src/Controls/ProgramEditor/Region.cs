/*
 * Lays out a horizontal band of the program editor that holds an ordered list of blocks and
 * floating connectors, with an optional title and expander button for collapsing. Align sets the
 * vertical Position and places the title and expander. Height is derived from the last block's
 * bounding rectangle. Painting draws the elements when expanded, then the title, the expander and
 * a separator line. The band also provides hit testing, hot elements, accessibility children and a
 * tooltip built from an optional info callback. SectionRegion binds a region to a macrofilter
 * variant section and adds a collapsed height, minimum expanded heights and a hit area that
 * extends downward for the last region.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using TallaRo.Drawing;
using WelreVio.Program;
using System.Drawing;
using System.Windows.Forms;
using WelreVio.Controls.ProgramEditor.Accessibility;
using SD = System.Drawing;
using WF = System.Windows.Forms;
using AV = TallaRo;
using TallaRo.Controls;
using TallaRo.Controls.Drawing;
using static ZENLEVIO.Common.Translator;

namespace WelreVio.Controls.ProgramEditor
{
  public class Region : IProgramViewElement, IExpandableElementsContainer, IProgramElementsContainer,
    IHotElementContainer, IAccessibleHost, IImageToolTipProvider, IToolTipProvider, IHighlightable, IDisposable
  {
    /// <summary>
    /// Clickable caption of a region. Align measures the upper-cased region name to get its bounds,
    /// and CanActivate allows a click only when the parent region can collapse.
    /// </summary>
    public class RegionTitle : IHotActionElement
    {
      private SD.Rectangle bounds;

      public SD.Point Location { get { return this.bounds.Location; } set { this.bounds.Location = value; } }

      public SD.Size Size { get { return this.bounds.Size; } set { this.bounds.Size = value; } }

      public SD.Rectangle Bounds { get { return this.bounds; } }

      public string Name { get { return this.Parent.Name; }}

      public Region Parent { get; private set; }

      public bool Visible { get; set; } = true;

      SD.Rectangle IHotElement.Bounds { get { return this.bounds; } }

      public bool CanActivate(SD.Point? location, HotElementActivationMethod method)
      {
        return Parent.CanCollapse && (method == HotElementActivationMethod.Click);
      }

      bool IHotElement.IsHot { get; set; }

      bool IHotElement.CanHide { get; set; }

      public WF.Cursor Cursor { get { return WF.Cursors.Default; } }

      public string Text
      {
        get { return this.Name.ToUpper(); }
      }

      public int ZIndex { get; set; }

      public RegionTitle(Region parent)
      {
        this.Parent = parent;
      }

      /// <summary>
      /// Bounds are sized from the rendered Text in the region title font, so the hit area matches
      /// the drawn caption.
      /// </summary>
      public void Align(SD.Point position)
      {
        this.bounds = new SD.Rectangle(position, WF.TextRenderer.MeasureText(Text, EditorFonts.RegionTitle, SD.Size.Empty));
      }

      public void Paint(WF.PaintEventArgs e)
      {
        if (!Visible)
          return;

        const TextFormatFlags style = TextFormatFlags.NoClipping | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform;

        WF.TextRenderer.DrawText(e.Graphics, Text, EditorFonts.RegionTitle, bounds, EditorColors.BlockTypeName, style);
      }

      /// <summary>
      /// Toggles the parent's expansion only for a click whose location lies inside the visible
      /// bounds.
      /// </summary>
      public void Activate(SD.Point? location, IViewController controller, HotElementActivationMethod method)
      {
        if (method == HotElementActivationMethod.Click && location.HasValue && ContainsPoint(location.Value))
        {
          Parent.Expanded = !Parent.Expanded;
        }
      }

      public bool ContainsPoint(SD.Point location)
      {
        return Visible && this.bounds.Contains(location);
      }
    }

    /// <summary>
    /// Square plus/minus button beside the title. Region keeps its Visible flag equal to
    /// CanCollapse &amp;&amp; Visible.
    /// </summary>
    class ExpanderButton : IHotActionElement
    {
      public Region ParentRegion { get; private set; }

      public bool Expanded { get { return ParentRegion.Expanded; } set { ParentRegion.Expanded = value; } }

      public SD.Rectangle Bounds { get; set; }

      public bool CanActivate(SD.Point? location, HotElementActivationMethod method)
      {
        return (method == HotElementActivationMethod.Click);
      }

      bool IHotElement.IsHot
      { get; set; }

      public bool Visible { get; set; }

      /// <summary>
      /// Always reports false; assignments are ignored.
      /// </summary>
      public bool CanHide { get { return false; } set { } }

      public WF.Cursor Cursor { get { return WF.Cursors.Default; } }

      public string Text { get { return string.Empty; } }

      public int ZIndex { get; set; }

      public ExpanderButton(Region region)
      {
        ParentRegion = region;
      }

      public void Activate(SD.Point? location, IViewController controller, HotElementActivationMethod method)
      {
        if (location.HasValue && Visible)
        {
          if (Bounds.Contains(location.Value))
          {
            this.Expanded = !Expanded;
          }
        }
      }

      public bool ContainsPoint(SD.Point location)
      {
        if (!Visible)
          return false;
        return Bounds.Contains(location);
      }

      public void Paint(WF.PaintEventArgs args)
      {
        if (!Visible)
          return;
        // Box side is the title font height minus 2, rounded down to even. For example, a height
        // of 15 gives 13, then 12, so k is 3 and the strokes are inset by 3 pixels.
        int size = (int)EditorFonts.RegionTitle.GetHeight(args.Graphics) - 2;
        if (size % 2 == 1)
          --size;
        // The horizontal centring offset is reused for Y, which centres the box only inside square
        // bounds, as Align creates them.
        int offset = (Bounds.Width - size) / 2;
        int k = size / 4;
        Rectangle rect = new Rectangle(new Point(Bounds.X + offset + 1, Bounds.Y + offset + 1),
          new Size(size, size));
        using (Pen pen = new Pen(EditorColors.BlockTypeName))
        {
          args.Graphics.DrawRectangle(pen, rect);
          args.Graphics.DrawLine(pen, rect.Left + k, rect.Top + rect.Height / 2, rect.Right - k, rect.Top + rect.Height / 2);
          // The horizontal stroke is always drawn. The vertical stroke is added only when
          // collapsed, turning the minus into a plus.
          if (!Expanded)
            args.Graphics.DrawLine(pen, rect.Left + rect.Width / 2, rect.Top + k, rect.Left + rect.Width / 2, rect.Bottom - k);
        }
      }
    }

    /// <summary>
    /// Raised with this region after the stored expanded flag changes.
    /// </summary>
    public event Action<Region> ExpandedChanged;

    /// <summary>
    /// 3 pixels, rescaled for the current DPI.
    /// </summary>
    public static int DefaultPadding { get { return AV::Controls.HighDPIHelper.Rescale(3); } }


    public bool Visible
    {
      get { return visible; }
      // Keeps the title and expander visibility in step. The expander is visible only if the
      // region is both collapsible and visible.
      set
      {
        if (visible != value)
        {
          visible = value;
          this.Title.Visible = visible;
          this.Expander.Visible = CanCollapse && visible;
        }
      }
    }
    private bool visible = true;

    public bool CanCollapse
    {
      get { return canCollapse; }
      // Re-applies the expander visibility rule, so enabling collapse on a hidden region still
      // leaves the button hidden.
      set
      {
        if (canCollapse != value)
        {
          canCollapse = value;
          this.Expander.Visible = canCollapse && Visible;
        }
      }
    }

    /// <summary>
    /// X is always 0 and Y comes from Position. The setter is ignored because Align alone places
    /// the region.
    /// </summary>
    SD.Point IProgramViewElement.Location
    {
      get { return new SD.Point(0, this.Position); }
      set {}
    }

    SD.Size IProgramViewElement.Size
    {
      get { return new SD.Size(this.View.Canvas.Frame.Width, this.Height); }
      set {}
    }

    public virtual int Height
    {
      get {
        // Example: Position 100, last block bottom 180, its bottom margin 5 and bottom padding 3
        // give 88. With no blocks this is 0, and the result is then raised to
        // GetMinExpandedHeight.
        int height = this.Blocks.Any() ? this.Blocks.Last().BoundingRect.Bottom - this.Position + this.Blocks.Last().Margin.Bottom + this.Padding.Bottom : 0;
        height = Math.Max(this.GetMinExpandedHeight(), height);
        return height;
      }
    }

    /// <summary>
    /// Base regions have no minimum; SectionRegion overrides this.
    /// </summary>
    public virtual int GetMinExpandedHeight()
    {
      return 0;
    }

    public int Position { get; private set; }

    public Padding Padding { get; set; }

    public string Name { get; private set; }
    public bool Expanded {
      // An invisible region always reports expanded, so its blocks stay painted. The setter
      // compares against this effective value and raises ExpandedChanged only when they differ.
      get { return expanded || !Visible; }
      set
      {
        if (Expanded != value)
        {
          expanded = value;
          this.OnExpandedChanged();
        }
      }
    }
    private bool expanded;
    private bool canCollapse;

    private void OnExpandedChanged()
    {
      ExpandedChanged?.Invoke(this);
    }

    /// <summary>
    /// Owned copy of the constructor's list. RemoveBlocks and Dispose dispose blocks taken from it.
    /// </summary>
    readonly List<IBlock> blocks;

    public int BlockCount
    {
      get { return this.blocks.Count; }
    }

    public IEnumerable<IBlock> Blocks
    {
      get { return this.blocks; }
    }

    readonly List<FicheConnector> connectors;

    public IEnumerable<FicheConnector> FloatingConnectors
    {
      get { return this.connectors; }
    }

    public IEnumerable<IProgramViewElement> Elements
    {
      // Blocks first, then connectors. This order decides which element wins in painting and hit
      // testing.
      get { return this.blocks.OfType<IProgramViewElement>().Concat(this.connectors); }
    }

    public RegionTitle Title { get; private set; }

    readonly ExpanderButton expander;
    public IHotActionElement Expander
    {
      get { return this.expander; }
    }

    public IProgramView View { get; private set; }

    public SD.Point BlockClientRectPosition
    {
      get
      {
        // Top of the block area. For a visible region with a named, visible title it is Position
        // plus title height plus top padding; for example 100 + 20 + 3 gives 123. Without a title
        // it starts DefaultPadding above Position before the top padding is added, and a hidden
        // region starts at Position.
        int position = this.Position;
        if (this.Visible)
        {
          if (this.Title.Visible && !string.IsNullOrEmpty(this.Title.Name))
            position += this.Title.Size.Height;
          else
            position -= DefaultPadding;
          position += this.Padding.Top;
        }
        return new SD.Point(0, position);
      }
    }

    public int InputsBusPosition
    {
      get { return this.Position; }
    }

    public int OutputsBusPosition
    {
      get { return this.Position + this.Height; }
    }

    public IEnumerable<IHotElement> HotElements
    {
      get
      {
        // Title and expander are yielded before block hot elements, so GetHotElement prefers them
        // where bounds overlap.
        if (this.Visible)
        {
          yield return this.Title;
          yield return this.Expander;
        }
        foreach (IHotElement element in this.Blocks.OfType<IHotElementContainer>().SelectMany<IHotElementContainer, IHotElement>(b => b.HotElements))
          yield return element;
      }
    }

    private readonly Func<string> info;

    public Region(string name, IList<IBlock> blocks, IProgramView view, IEnumerable<FicheConnector> connectors = null, Func<string> info = null)
    {
      // Regions start expanded and not collapsible, so the expander stays hidden until CanCollapse
      // is set. Each passed block gets this region as its ParentRegion, and a null connector
      // sequence becomes an empty list.
      this.expanded = true;
      this.Name = name;
      this.blocks = blocks.ToList();
      this.connectors = connectors?.ToList() ?? new List<FicheConnector>();
      foreach (IBlock block in blocks)
        block.ParentRegion = this;
      this.View = view;
      this.Title = new RegionTitle(this);
      this.expander = new ExpanderButton(this);
      this.Padding = new Padding(DefaultPadding);
      this.info = info;
    }

    public virtual bool ContainsPoint(SD.Point point)
    {
      // Inclusive at both ends, so the boundary row between adjacent regions matches both.
      return point.Y >= Position && point.Y <= Position + Height;
    }

    public WF.Cursor GetCursor(SD.Point location, MouseButtons buttons)
    {
      return WF.Cursors.Default;
    }

    public void Paint(WF.PaintEventArgs e)
    {
      this.Paint(e, true);
    }

    public void Paint(WF.PaintEventArgs e, bool blocks)
    {
      // Elements are painted first so the title backdrop and separator are drawn over them.
      // Passing false for blocks draws only the decorations.
      if (Expanded & blocks)
        foreach (IProgramViewElement element in this.Elements)
          element.Paint(e);
      if (Visible)
      {
        // Semi-transparent (alpha 160) workspace-colored strip from x 0 to the title's right edge,
        // behind the caption.
        using (SolidBrush bkgBrush = new SolidBrush(Color.FromArgb(160, AV::Controls.Drawing.EditorColors.Workspace)))
          e.Graphics.FillRectangle(bkgBrush, Rectangle.FromLTRB(0, Title.Bounds.Top, Title.Bounds.Right, Title.Bounds.Bottom));
        Title.Paint(e);
        Expander.Paint(e);
        // Two-pixel separator at Position, spanning the wider of the view and the canvas frame.
        e.Graphics.FillRectangle(Brushes.LightGray, new Rectangle(0, Position, Math.Max(View.Size.Width, View.Canvas.Frame.Width), 2));
      }
    }

    /// <summary>
    /// Must run before title and expander bounds are used for painting or hit tests. A hidden
    /// region only updates Position.
    /// </summary>
    public void Align(int position)
    {
      this.Position = position;
      if (this.Visible && this.CanCollapse)
      {
        // The expander is a square with the comment font height as its side. The title starts
        // right after it, and the button is centred vertically on the title; for example a title
        // height of 20 and a side of 14 put it at position + 3.
        Size expanderSize = new Size(EditorFonts.Comment.Height, EditorFonts.Comment.Height);
        this.Title.Align(new SD.Point(expanderSize.Width, position));
        this.expander.Bounds = new Rectangle(0, position + (this.Title.Size.Height - expanderSize.Height) / 2, expanderSize.Width, expanderSize.Height);
      }
      else if (Visible)
        this.Title.Align(new SD.Point(0, position));
    }

    public IProgramViewElement GetElementInLocation(SD.Point location, bool snap)
    {
      return this.Elements.Where(element => element.ContainsPoint(location)).FirstOrDefault();
    }

    /// <summary>
    /// Counts T elements whose vertical midpoint is above p, giving an insertion index. For
    /// example, midpoints 110 and 150 with p.Y 130 give 1, and a point below all of them gives the
    /// count.
    /// </summary>
    protected int GetIndexAtLocation<T>(SD.Point p)
    {
      int index = 0;
      foreach (IProgramViewElement element in this.Elements.OfType<T>().Cast<IProgramViewElement>())
      {
        if (p.Y < element.Location.Y + element.Size.Height / 2)
          return index;
        ++index;
      }

      return index;
    }

    public int GetIndexAtLocation(SD.Point location)
    {
      return this.GetIndexAtLocation<IBlock>(location);
    }

    public void RemoveBlocks<T>() where T : IBlock
    {
      // Iterates over a snapshot so the list can be modified during the loop, and disposes each
      // removed block that is disposable.
      foreach (T block in this.blocks.OfType<T>().ToList())
      {
        this.blocks.Remove(block);
        (block as IDisposable)?.Dispose();
      }
    }

    /// <summary>
    /// Follows List.Insert: index must be between 0 and BlockCount.
    /// </summary>
    public void InsertBlock(int index, IBlock block)
    {
      this.blocks.Insert(index, block);
    }

    public void AddFicheConnector(FicheConnector connector)
    {
      connectors.Add(connector);
    }

    public IHotElement GetHotElement(SD.Point location)
    {
      return this.HotElements.Where(element => element.Bounds.Contains(location)).FirstOrDefault();
    }

    AccessibleObject IAccessibleHost.AccessibleObject { get; set; }

    AccessibleObject IAccessibleHost.CreateAccessibleObject()
    {
      return new RegionAccessibleObject(this, this.View.ViewController.ProgramCanvas.GetControl());
    }

    /// <summary>
    /// The expander's accessible object comes first when it is shown, followed by a newly created
    /// accessible object for each element that hosts one.
    /// </summary>
    List<AccessibleObject> IAccessibleHost.GetChildren()
    {
      List<AccessibleObject> childs = new List<AccessibleObject>();
      if (this.CanCollapse && Visible)
        childs.Add(new RegionExpanderButtonAccessibleObject(this, this.View.ViewController.ProgramCanvas.GetControl()));
      childs.AddRange(this.Elements.OfType<IAccessibleHost>().Select(host => host.CreateAccessibleObject()));
      return childs;
    }

    public bool IsToolTipStatic { get { return true; } }

    public bool HasTip(SD.Point location)
    {
      // Calls info on every check, and needs non-empty text and a pointer over the visible title.
      return Visible && info != null && !string.IsNullOrEmpty(info()) && Title.ContainsPoint(location);
    }

    public HighlightDescription Highlight { get; set; }

    bool disposed = false;
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
    private void Dispose(bool disposing)
    {
      if (!disposed && disposing)
      {
        // The list is cleared before the blocks are disposed, so disposal code sees an empty
        // region. The disposed flag is set even when disposing is false.
        var copy = this.blocks.ToList();
        this.blocks.Clear();
        foreach (IDisposable disp in copy.OfType<IDisposable>())
          disp.Dispose();
      }
      disposed = true;
    }

    private ToolTipDocument GetTipDocument()
    {
      // A bold translated heading with the upper-cased name, a line break, then the info text. If
      // info is null the document stays empty.
      ToolTipDocument doc = new ToolTipDocument();
      if (info != null)
        doc.AddText(Tr("{0} Section", Name.ToUpperInvariant()), FontStyle.Bold)
           .FeedLine()
           .AddText(info(), FontStyle.Regular);
      return doc;
    }

    public SD.Size GetSize(SD.Point location)
    {
      // Measures against a screen graphics context with unlimited width, since no control is
      // available here.
      using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
        return ToolTipRenderer.Measure(g, GetTipDocument(), EditorFonts.ToolTip, Int32.MaxValue, true);
    }

    public void Draw(SD.Point location, DrawToolTipEventArgs args)
    {
      ToolTipRenderer.DrawDocument(args, GetTipDocument());
    }

    public void GetTip(SD.Point location, out string imageAlternative, out SD.Point tipLocation)
    {
      // Places the tip at the pointer's X, just below the title. The alternative text is the
      // document's plain text.
      tipLocation = new Point(location.X, Title.Location.Y + Title.Size.Height);
      imageAlternative = GetTipDocument().ToString();
    }
  }

  /// <summary>
  /// A region for one variant section, taking its caption from the section name and its tooltip
  /// text from the section's usage hint.
  /// </summary>
  [DebuggerDisplay("SectionRegion: {Section}")]
  public class SectionRegion : Region
  {
    public MacrofilterVariantSection Section { get; private set; }

    public MacrofilterVariant Variant { get; private set; }

    public SectionRegion(MacrofilterVariantSection section, MacrofilterVariant variant, IList<IBlock> blocks, IProgramView view, IEnumerable<FicheConnector> connectors)
      : base(section.Name, blocks, view, connectors, section.GetUsageHint)
    {
      this.Section = section;
      this.Variant = variant;
    }

    public override int Height
    {
      get
      {
        // A collapsed section is only its title plus one pixel; for example a title height of 18
        // gives 19.
        if (!Expanded)
          return Title.Size.Height + 1;
        return Math.Max(this.Blocks.Any() ? this.Blocks.Last().BoundingRect.Bottom - this.Position + this.Blocks.Last().Margin.Bottom + this.Padding.Bottom : 0, GetMinExpandedHeight());
      }
    }

    public override int GetMinExpandedHeight()
    {
      // Process sections reserve ten title heights and other sections four; a title height of 18
      // gives 180 or 72.
      return this.Section.SectionType == MacrofilterVariantSectionType.Process ? this.Title.Size.Height * 10 : this.Title.Size.Height * 4;
    }

    public override bool ContainsPoint(SD.Point point)
    {
      // The last region in the view claims every point at or below its top, so clicks beneath all
      // content land in it.
      if (this.View.Regions.LastOrDefault() == this)
        return point.Y >= this.Position;
      else
        return base.ContainsPoint(point);
    }
  }
}
