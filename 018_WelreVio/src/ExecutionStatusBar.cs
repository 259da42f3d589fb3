/*
 * A custom-painted tool strip that shows the execution state on the left, the current call stack
 * in the middle, and elapsed time and iterations per second on the right. A progress bar, a
 * progress label and a diagnostic warning icon sit as right-aligned items. Realign computes the
 * painted rectangles, and FormatCallStack turns CallStack into one display string plus a hit
 * rectangle per part. OnPaint draws only these cached strings and rectangles. Mouse moves set the
 * underlined hovered part, and a click on a part raises NavigationRequested. SuspendAlignment and
 * ResumeAlignment calls must be paired, because a nonzero count blocks every Realign.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TallaRo.Controls;
using TallaRo.Studio;
using WelreVio.Execution;
using ZENLEVIO.Common;
using WelreVio.Properties;


// ReSharper disable LocalizableElement

namespace WelreVio {

  /// <summary>
  /// This class displays some informations related to current execution state.
  /// </summary>
  public sealed class ExecutionStatusBar : ToolStrip, ITranslatableControl {

    /// <summary>
    /// Shown with one space on each side between call stack parts. OnFontChanged measures that
    /// three-character string to space the hit rectangles.
    /// </summary>
    public static readonly char DefaultCallStackDelimiter = '→';

    /// <summary>
    /// Raised from OnMouseDown only when the click lands on a call stack part whose location
    /// resolves to a non-null variant.
    /// </summary>
    public event EventHandler<CallStackNavigationRequestEventArgs> NavigationRequested;

    private const TextFormatFlags LabelsTextFlags = TextFormatFlags.NoPrefix | TextFormatFlags.Right
      | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.NoPadding;
    private const TextFormatFlags CallStackItemsTextFlasgs = TextFormatFlags.NoPrefix
      | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.NoPadding;

    private bool diagnosticModeState;
    /// <summary>
    /// The setter only toggles the warning icon. The width reserved for the icon changes at the
    /// next Realign, which reads this flag.
    /// </summary>
    public bool DiagnosticModeState {
      get => diagnosticModeState;
      set
      {
        diagnosticModeState = value;
        warningLabel.Visible = diagnosticModeState;
      }
    }

    internal WelreVio.Program.ProgramModel ProgramModel { get; set; }

    /// <summary>
    /// Cached text drawn in callStackRect. While it is non-empty, FormatCallStack returns at once,
    /// so UpdateCallStack and ClearCallStack empty it before any rebuild.
    /// </summary>
    private string formattedCallStack;

    /// <summary>
    /// An empty or null value hides that section in OnPaint.
    /// </summary>
    private string time;
    private string iterationsPerSecond;

    /// <summary>
    /// Does nothing unless a value changed. An empty time also resets the sticky IPS placement, so
    /// the next run starts with fresh widths.
    /// </summary>
    internal void SetTimeAndIps(string newTime, string newIterationsPerSecond) {
      if (time != newTime || iterationsPerSecond != newIterationsPerSecond) {
        if (string.IsNullOrEmpty(newTime))
          ResetFpsAlignment();
        time = newTime;
        iterationsPerSecond = newIterationsPerSecond;
        Realign();
        // While alignment is suspended, Realign returns without invalidating anything. These calls
        // still repaint both sections with the new text in their existing rectangles.
        Invalidate(timeRect);
        Invalidate(ipsRect);
      }
    }

    internal ApplicationStatus ApplicationStatus { get; set; }

    private string timeCaption;
    private string ipsCaption;
    private string executionState;

    internal string ExecutionState {
      get { return executionState; }
      // The width of the state text sets the left edge of callStackRect, so a change needs a
      // realign as well as a repaint.
      set {
        if (executionState != value) {
          executionState = value;
          Realign();
          Invalidate();
        }
      }
    }

    /// <summary>
    /// One entry per displayed call stack part, each paired with its client-area rectangle, in
    /// left-to-right order; FormatCallStack fills it.
    /// </summary>
    private readonly List<Segment> callStackSegments;
    private System.Drawing.Rectangle executionStateRect;
    private System.Drawing.Rectangle callStackRect;
    private System.Drawing.Rectangle timeRect;
    private System.Drawing.Rectangle ipsRect;
    /// <summary>
    /// Nesting depth of SuspendAlignment calls; Realign runs only when it is zero or below.
    /// </summary>
    private int alignmentCounter;
    /// <summary>
    /// Stays zero until OnFontChanged measures the delimiter.
    /// </summary>
    private int delimiterWidth;
    private bool CanRealign {
      get { return alignmentCounter <= 0; }
    }
    private readonly ToolStripProgressBar progressBar;
    private readonly ToolStripLabel progressInfo;

    /// <summary>
    /// Registers for translation, which supplies the section captions through Retranslate. It then
    /// adds the three right-aligned items inside one layout batch; the progress bar and label start
    /// hidden.
    /// </summary>
    public ExecutionStatusBar() {
      Translator.RegisterTranslation(this);
      callStackSegments = new List<Segment>();
      progressBar = new ToolStripProgressBar() {
        AutoSize = false,
        Visible = false,
        Width = HighDPIHelper.Rescale(100),
        Height = HighDPIHelper.Rescale(18),
        Style = ProgressBarStyle.Blocks,
        Alignment = ToolStripItemAlignment.Right
      };
      progressInfo = new ToolStripLabel() {
        Visible = false,
        AutoSize = true,
        Alignment = ToolStripItemAlignment.Right
      };

      warningTooltip = new ToolTip();
      warningLabel = new ToolStripStatusLabel(Properties.Resources.diagnostic_warning);
      warningLabel.Alignment = ToolStripItemAlignment.Right;
      warningLabel.Visible = false;
      warningLabel.MouseHover += (sender, args) => {
        // The text is measured so the tooltip's bottom edge sits 10 px above the warning icon's
        // top edge.
        string info = Translator.Tr(  "This application may work slower due to enabled diagnostic mode.\n" +
                                  "Disable this mode to get correct execution times.\n\n" +
                                  "Click to get more information...");
        Size infoSize = TextRenderer.MeasureText(info, SystemFonts.StatusFont, Size.Empty, TextFormatFlags.NoPrefix);
        warningTooltip.Show(info, this, new System.Drawing.Point(warningLabel.Bounds.Right, warningLabel.Bounds.Top - infoSize.Height - 10));
      };
      warningLabel.MouseLeave += (sender, args) => {
        warningTooltip.Hide(this);
        ResetCursor();
      };
      warningLabel.MouseEnter += (sender, args) => Cursor = TallaRo.Studio.Cursors.Hand;
      warningLabel.Click += (sender, args) => TallaRoHelp.Show("user_interface/DiagnosticMode.html");

      SuspendLayout();
      Items.Add(progressBar);
      Items.Add(progressInfo);
      Items.Add(warningLabel);
      ResumeLayout(false);
      PerformLayout();
    }

    private Segment hoveredSegment = Segment.Empty;
    private readonly ToolTip warningTooltip;
    private readonly ToolStripStatusLabel warningLabel;
    /// <summary>
    /// The time width plus a 15 px margin. It only grows until ResetFpsAlignment, so the IPS
    /// section does not jump as the time text gets narrower.
    /// </summary>
    private int _timeSectionWidthWithMargin;
    /// <summary>
    /// The leftmost IPS x seen so far; the IPS section may move left but never right until
    /// ResetFpsAlignment or OnLayout resets this.
    /// </summary>
    private int _minIpsSectionX = int.MaxValue;

    /// <summary>
    /// Measured size per part string, so repeated frames skip TextRenderer work;
    /// PrepareForExecution clears it.
    /// </summary>
    private readonly Dictionary<string, Size> _partsWidth = new Dictionary<string, Size>();

     /// <summary>
     /// Acts only on a real change: it repaints the call stack area, so the underline moves, and
     /// shows the hand cursor over a part.
     /// </summary>
     private Segment HoveredSegment {
      get { return hoveredSegment; }
      set {
        if (!hoveredSegment.Equals(value)) {
          hoveredSegment = value;
          Invalidate(callStackRect);
          Cursor = value.IsEmpty ? DefaultCursor : TallaRo.Studio.Cursors.Hand;
        }
      }
    }

    /// <summary>
    /// The getter reports Enabled. Showing progress hides the warning icon and blanks time and IPS,
    /// so those sections are not painted behind the progress items.
    /// </summary>
    public bool ShowProgress {
      get { return progressBar.Enabled; }
      set {
        progressBar.Enabled = value;
        progressInfo.Enabled = value;
        progressBar.Visible = value;
        progressInfo.Visible = value;
        warningLabel.Visible = !value && diagnosticModeState;
        if (value && (!string.IsNullOrEmpty(iterationsPerSecond) || !string.IsNullOrEmpty(time))) {
          iterationsPerSecond = string.Empty;
          time = string.Empty;
          this.Invalidate();
        }
      }
    }


    /// <summary>
    /// Clamps the percentage to 0..100 and turns null info into empty text. Update paints right
    /// away rather than waiting for the message loop.
    /// </summary>
    public void SetProgress(int percentage, string info) {
      if (percentage < 0)
        percentage = 0;
      else if (percentage > 100)
        percentage = 100;
      if (info == null)
        info = string.Empty;
      if (progressBar.Value != percentage || progressInfo.Text != info) {
        progressBar.Value = percentage;
        if (percentage > 0)
          progressBar.Value = percentage - 1; // workaround: SetProgress(100, x) does nothing when Value == 100
        progressInfo.Text = info;
        this.Update();
      }
    }

    protected override void OnFontChanged(EventArgs e) {
      base.OnFontChanged(e);
      // Measures the delimiter with its surrounding spaces, for example " → ", and keeps only the
      // width for spacing the parts.
      using (Graphics g = this.CreateGraphics())
        delimiterWidth = TextRenderer.MeasureText(g, string.Format(" {0} ", DefaultCallStackDelimiter), Font, Size.Empty,
                                                  TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding).Width;
    }

    /// <summary>
    /// Updates call stack and informations. These details are used later for painting status bar on <c>Paint</c> event.
    /// Should be called when something in call stack changes (views switch in frame, macrofilter executions, etc.)
    /// </summary>
    public void UpdateCallStack() {
      // Both caches must be emptied, because FormatCallStack returns early while either holds
      // data.
      callStackSegments.Clear();
      formattedCallStack = string.Empty;
      FormatCallStack();
      // Hit-tests the current mouse position against the new rectangles, so the underline follows
      // the rebuilt layout without a mouse move.
      GetSegmentAtXy(PointToClient(MousePosition));
      this.Invalidate();
    }

    /// <summary>
    /// Clears the call stack. These details are used later for painting status bar 
    /// on <c>Paint</c> event. Should be called when something in call stack changes (views switch in frame, macrofilter executions, etc.)
    /// </summary>
    public void ClearCallStack() {
      // The suspend/resume pair ends in one Realign once no outer suspension is active.
      SuspendAlignment();
      HoveredSegment = Segment.Empty;
      callStackSegments.Clear();
      formattedCallStack = string.Empty;
      ResumeAlignment();
      this.Invalidate();
    }

    /// <summary>
    /// Builds the display string and the per-part rectangles from CallStack once per rebuild. Each
    /// part reads Name[variant](index), joined by the spaced delimiter.
    /// </summary>
    private void FormatCallStack() {
      if (!String.IsNullOrEmpty(formattedCallStack)) {
        // Call stack is already formatted.
        return;
      }

      if (ProgramModel == null) {
        // No open macro so no execution exists.
        return;
      }

      if (callStackSegments.Count != 0) {
        // This means that call stack will not be formatted at all
        // because Clear() has been called before Paint event.
        return;
      }

      // Format callStack for Paint.
      if (CallStack.IsEmpty) {
        // CallStack is empty.
        formattedCallStack = string.Empty;
        return;
      }

      // A Graphics is created only when some part is missing from the size cache, and it is
      // disposed at the end.
      Graphics graphics = null;
      // Parts are laid out from the left of callStackRect. With startX 200, a part 80 px wide and
      // a delimiter 12 px wide, the next part starts at 292.
      int startX = callStackRect.X;

      StringBuilder sb = new StringBuilder();
      var count = CallStack.Segments.Count;
      int i = 0;
      foreach (var locationSegment in CallStack.Segments) {
        Program.Macrofilter macrofilterModel = locationSegment.Macrofilter;

        string instanceIndex;
        string variantLabel = string.Empty;
        if (locationSegment.MacrofilterVariant != null) {
          // The bracketed variant label is kept only for variant-step macrofilters or
          // error-handler variants.
          if (macrofilterModel.Structure == Program.MacroStructure.VariantStep ||
              locationSegment.MacrofilterVariant.Structure == Program.VariantStructure.ErrorHandler) {
            variantLabel = $"[{locationSegment.MacrofilterVariant.Label}]";
          }
        }

        Program.FilterInstance filterInstance = locationSegment.GetFilterInstance();
        if (filterInstance != null) {
          instanceIndex = filterInstance.FindInstanceIndex().ToString();
          // A filter instance with no parent variant drops the label, even if the check above set
          // it.
          if (filterInstance.ParentVariant == null) {
            variantLabel = string.Empty;
          }
        }
        else {
          // With no filter instance, the host element type picks the index text. Inputs and
          // acquisition registers also drop the variant label.
          var hostModel = locationSegment.GetElementHost();
          switch (hostModel.Type) {
            case Program.ProgramElementType.MacrofilterInputs:
              instanceIndex = "Inputs";
              variantLabel = string.Empty;
              break;
            case Program.ProgramElementType.MacrofilterOutputs:
              instanceIndex = "Outputs";
              break;
            case Program.ProgramElementType.ProcessingRegister:
              instanceIndex = "Register Outputs";
              break;
            case Program.ProgramElementType.AcquisitionRegister:
              instanceIndex = "Register Inputs";
              variantLabel = string.Empty;
              break;
            default:
              instanceIndex = locationSegment.ExecutorInstanceIndex.ToString();
              break;
          }
        }
        // For example, Name "Main", label "[A]" and index "3" give "Main[A](3)".
        var partString = $"{locationSegment.Macrofilter.Name}{variantLabel}({instanceIndex})";
        Size segmentSize;
        if (_partsWidth.TryGetValue(partString, out segmentSize) == false) {
          if (graphics == null) {
            graphics = CreateGraphics();
          }
          segmentSize = TextRenderer.MeasureText(graphics, partString, Font, Size.Empty,
            TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping |
            TextFormatFlags.NoPadding);
            _partsWidth.Add(partString, segmentSize);
        }
        callStackSegments.Add(new Segment(locationSegment, new Rectangle(new System.Drawing.Point(startX, callStackRect.Y), segmentSize)));
        // The next part starts one delimiter width after this rectangle's right edge.
        startX = callStackSegments[i].Rectangle.Right + delimiterWidth;
        if (i < count - 1)
          sb.AppendFormat("{0} {1} ", partString, DefaultCallStackDelimiter);
        else
          sb.Append(partString);
        // Stops after the first part whose macrofilter belongs to a locked module; that part is
        // still shown and is still hit-testable.
        if (macrofilterModel?.ParentModule.IsLocked == true)
          break;
        i++;
      }
      this.formattedCallStack = sb.ToString();
      if (graphics != null)
        graphics.Dispose();
    }

    private void ResetFpsAlignment() {
      // Makes the next Realign recompute the time margin and the IPS minimum from scratch.
      _timeSectionWidthWithMargin = 0;
      _minIpsSectionX = int.MaxValue;
    }

    private string GetTimeSection() {
      // For example, caption "Time elapsed" and time "1.25" give "Time elapsed: 1.25 s".
      return $"{timeCaption}: {time} s";
    }

    private string GetIpsSection() {
      return $"{ipsCaption}: {iterationsPerSecond}";
    }

    /// <summary>
    /// Stops automatic realignment of the status bar items. More number of
    /// suspend operations may be called in succession. In such situation status bar
    /// is still suspended (with no realignment) until each suspend call with his own
    /// resume call.
    /// </summary>
    public void SuspendAlignment() {
      alignmentCounter++;
    }

    /// <summary>
    /// Resumes automatic realignment of the status bar items if none call to
    /// <c>SuspendAlignment</c> is unmatched by <c>ResumeAlignment</c>.
    /// </summary>
    public void ResumeAlignment() {
      // Clamping to zero means a surplus ResumeAlignment leaves no negative count behind that
      // would absorb a later SuspendAlignment.
      alignmentCounter--;
      if (alignmentCounter <= 0) {
        alignmentCounter = 0;
        Realign();
      }
    }

    /// <summary>
    /// Computes all four painted rectangles from the current texts, font, padding and control size,
    /// then repaints the whole strip.
    /// </summary>
    private void Realign() {
      if (!CanRealign)
        return;

      int warningLabelWithMarginsWidth = 0;
      if (DiagnosticModeState) {
        // Space kept clear for the warning icon: its image width plus twice the left padding plus
        // 5 px.
        warningLabelWithMarginsWidth = Properties.Resources.diagnostic_warning.Width + 2 * this.Padding.Left + 5;
      }
      executionStateRect = new Rectangle(GripRectangle.Right + this.Padding.Left, this.Padding.Top,
        TextRenderer.MeasureText(executionState, this.Font, Size.Empty, TextFormatFlags.NoPrefix).Width,
        this.Height - this.Padding.Vertical);

      int timeWidth = TextRenderer.MeasureText(GetTimeSection(), this.Font, Size.Empty, TextFormatFlags.NoPrefix).Width;
      // Grows the margin only when the text outgrows it, setting it to the width plus 15.
      if (_timeSectionWidthWithMargin < timeWidth)
        _timeSectionWidthWithMargin = timeWidth + 15;

      // The time section is right-aligned against the right padding and the warning icon's space.
      timeRect = new Rectangle(this.Width - this.Padding.Right - timeWidth - warningLabelWithMarginsWidth, this.Padding.Top,
          timeWidth, this.Height - this.Padding.Vertical);

      int ipsWidth = TextRenderer.MeasureText(GetIpsSection(), this.Font).Width;

      // The IPS section goes left of the reserved time width, with a second right padding as a
      // gap.
      int minIpsSectionX =
        (this.Width - this.Padding.Right) - _timeSectionWidthWithMargin - this.Padding.Right - ipsWidth -
        warningLabelWithMarginsWidth;

      // Keeps the smallest x. If one call yields 600 and a later one 620, IPS stays at 600, so its
      // position does not jitter between frames.
      if (minIpsSectionX < _minIpsSectionX)
        _minIpsSectionX = minIpsSectionX;
      else if(minIpsSectionX > _minIpsSectionX)
        minIpsSectionX = _minIpsSectionX;

      ipsRect = new Rectangle(minIpsSectionX, this.Padding.Top,
        ipsWidth, this.Height - this.Padding.Vertical);

      // The call stack fills the gap between the execution state text and the IPS section.
      callStackRect = Rectangle.FromLTRB(executionStateRect.Right, this.Padding.Top, ipsRect.Left, this.Height - this.Padding.Bottom);
      this.Invalidate();
    }


    /// <summary>
    /// Each section is drawn only when it overlaps the clip rectangle, so the partial invalidations
    /// elsewhere repaint just their own area.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e) {
      base.OnPaint(e);

      if (e.ClipRectangle.IntersectsWith(executionStateRect)) {
        TextRenderer.DrawText(e.Graphics, executionState, Font, executionStateRect,
            Color.Maroon, Color.Transparent, TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter
            | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.NoPadding);
      }

      if (e.ClipRectangle.IntersectsWith(callStackRect)) {
        TextRenderer.DrawText(e.Graphics, formattedCallStack, Font, callStackRect,
            ForeColor, Color.Transparent, TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter
            | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.NoPadding);
        // The hovered part is underlined 2 px below its rectangle with the HotTrack pen.
        if (!HoveredSegment.IsEmpty)
          e.Graphics.DrawLine(SystemPens.HotTrack, HoveredSegment.Rectangle.Left, HoveredSegment.Rectangle.Bottom + 2,
              HoveredSegment.Rectangle.Right, HoveredSegment.Rectangle.Bottom + 2);
      }

      var labelsColor = ForeColor;
      if (DiagnosticModeState) {
        if (!string.IsNullOrEmpty(time) || !string.IsNullOrEmpty(iterationsPerSecond)) {
          // In diagnostic mode the timing text is drawn at 70% of each background channel; a
          // background of (240, 240, 240) gives (168, 168, 168).
          labelsColor = Color.FromArgb((int)(BackColor.R * 0.7), (int)(BackColor.G * 0.7), (int)(BackColor.B * 0.7));
        }
      }


      if (e.ClipRectangle.IntersectsWith(timeRect) && !string.IsNullOrEmpty(time)) {
        TextRenderer.DrawText(e.Graphics, GetTimeSection(), Font, timeRect,
          labelsColor, Color.Transparent, TextFormatFlags.NoPrefix | TextFormatFlags.Right | TextFormatFlags.VerticalCenter
          | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.NoPadding);
      }

      if (e.ClipRectangle.IntersectsWith(ipsRect) && !string.IsNullOrEmpty(iterationsPerSecond)) {
        TextRenderer.DrawText(e.Graphics, GetIpsSection(), Font, ipsRect,
            labelsColor, Color.Transparent, TextFormatFlags.NoPrefix | TextFormatFlags.Right | TextFormatFlags.VerticalCenter
            | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.NoPadding);
      }
    }

    protected override void OnLayout(LayoutEventArgs e) {
      base.OnLayout(e);
      // Drops the sticky IPS minimum, so after a resize the section can move right to its new
      // natural place.
      _minIpsSectionX = int.MaxValue;
      Realign();
    }

    /// <summary>
    /// Clears the cached sizes of the call stack parts. Should be called before an execution starts.
    /// </summary>
    public void PrepareForExecution() {
      _partsWidth.Clear();
    }

    /// <summary>
    /// Makes a hit test on current segment.
    /// </summary>
    /// <param name="location">Mouse position.</param>
    /// <param name="itemIndex">Returns instance index</param>
    /// <param name="macrofilterInstanceId">Returns parent macrofilter instance index</param>
    /// <returns>Executed macrofilter variant or null.</returns>
    private WelreVio.Program.MacrofilterVariant GetHoveredItem(Point location, out int itemIndex, out int macrofilterInstanceId) {
      // Checks the segments in order and returns the variant of the first one that contains the
      // point and has a non-empty location. The out values come from the last segment that
      // contained the point.
      macrofilterInstanceId = -1;
      itemIndex = 0;
      if (!callStackRect.Contains(location))
        return null;
      foreach (var sectionLocation in callStackSegments.Where(s => !s.IsEmpty)) {
        if (sectionLocation.Rectangle.Contains(location)) {
          itemIndex = sectionLocation.CallStackSegment.ExecutorInstanceIndex;
          macrofilterInstanceId = sectionLocation.CallStackSegment.MacrofilterInstance.ExecutorId;
          if (!sectionLocation.CallStackSegment.IsEmpty)
            return sectionLocation.CallStackSegment.MacrofilterVariant;
        }
      }
      return null;
    }

    protected override void OnMouseLeave(EventArgs e) {
      base.OnMouseLeave(e);
      HoveredSegment = Segment.Empty;
    }

    protected override void OnMouseMove(MouseEventArgs mea) {
      base.OnMouseMove(mea);
      GetSegmentAtXy(mea.Location);
    }

    private void GetSegmentAtXy(System.Drawing.Point point) {
      // Segment.Empty has no initializer, so it holds default(Segment), the same value
      // FirstOrDefault returns when no part contains the point.
      HoveredSegment = callStackRect.Contains(point) ? callStackSegments.Where(s => s.Rectangle.Contains(point)).FirstOrDefault() : Segment.Empty;
    }

    protected override void OnMouseDown(MouseEventArgs mea) {
      base.OnMouseDown(mea);
      int instanceIndex;
      int macrofilterInstanceId;
      // Hit-tests the press position, so a click outside every part raises nothing.
      Program.MacrofilterVariant macrofilterVariant = this.GetHoveredItem(mea.Location, out instanceIndex, out macrofilterInstanceId);
      if (macrofilterVariant != null) {
        this.OnNavigationRequested(macrofilterVariant, instanceIndex, macrofilterInstanceId);
      }
    }

    private void OnNavigationRequested(Program.MacrofilterVariant variant, int instanceIndex, int macrofilterInstanceIndex) {
      if (NavigationRequested == null || variant == null)
        return;
      NavigationRequested.Invoke(this, new CallStackNavigationRequestEventArgs() {
        MacrofilterVariant = variant,
        InstanceIndex = instanceIndex,
        MacrofilterInstanceIndex = macrofilterInstanceIndex
      });
    }

    public void Retranslate() {
      // These captions feed GetTimeSection and GetIpsSection; they stay null until this runs.
      timeCaption = Translator.Tr("Time elapsed");
      ipsCaption = Translator.Tr("Iterations per second");
    }

    #region Segment struct 
    /// <summary>
    /// Pairs a call stack location with its rectangle in client coordinates. Equality needs both to
    /// match, so a rebuilt layout counts as a new hover target.
    /// </summary>
    private struct Segment : IEquatable<Segment> {
      public static Segment Empty {
        get;
      }

      public bool IsEmpty {
        get { return CallStackSegment.IsEmpty && Rectangle.IsEmpty; }
      }

      public WelreVio.Execution.ExecutionModelLocation CallStackSegment {
        get;
      }

      public System.Drawing.Rectangle Rectangle {
        get;
      }

      public Segment(WelreVio.Execution.ExecutionModelLocation segment, System.Drawing.Rectangle rectangle) {
        this.CallStackSegment = segment;
        this.Rectangle = rectangle;
      }

      public bool Equals(Segment other) {
        return Rectangle.Equals(other.Rectangle) && CallStackSegment.Equals(other.CallStackSegment);
      }

      public override bool Equals(object obj) {
        return obj is Segment && Equals((Segment)obj);
      }

      public override int GetHashCode() {
        unchecked {
          // XORs a fixed seed with both member hashes; unchecked keeps any overflow from throwing.
          int result = -8732146 ^ Rectangle.GetHashCode();
          result = result ^ CallStackSegment.GetHashCode();
          return result;
        }
      }

      public override string ToString() {
        return "Segment";
      }
    }
    #endregion
  }
}
