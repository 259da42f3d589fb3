using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using WelreVio.Controls.ProgramEditor;
using WelreVio.Program;
using WelreVio.Controls;
using System.Windows.Forms.Design;
using System.Xml;
using System.Windows.Forms.VisualStyles;
using TallaRo.Controls;
using ScrollBar = WelreVio.Controls.ScrollBar;

namespace WelreVio.Data
{
  /// <summary>
  /// Provides basic <see cref="IDataView"/> functionalities. All custom data views should
  /// derive from this class.
  /// </summary>
  public abstract class DataViewBase : Control, IDataView
  {
    # region Auto-scrolling implementation
    private ScrollBar hScrollBar;
    private ScrollBar vScrollBar;
    private Rectangle scrollableArea = Rectangle.Empty;
    private Graphics measurementGraphics;

    /// <sumary>
    /// Get/set visiblity of vertical scrollbar 
    /// </sumary>
    protected ScollBarVisibility VScrollBarVisibility { get; set; }
    /// <sumary>
    /// Get/set visiblity of horizontal scrollbar 
    /// </sumary>
    protected ScollBarVisibility HScrollBarVisibility { get; set; }

    /// <sumary>
    /// Get horizontal Control.ScrollBar 
    /// </sumary>
    protected ScrollBar HorizontalScrollBar { get { return hScrollBar; } }

    /// <sumary>
    /// Get vertical Contron.ScrollBar 
    /// </sumary>
    protected ScrollBar VerticalScrollBar { get { return vScrollBar; } }

    protected Graphics MeasurementGraphics
    {
      get
      {
        // Created once on first use and kept until Dispose, so repeated text measuring does not
        // create a new Graphics each time.
        if (measurementGraphics == null)
        {
          measurementGraphics = CreateGraphics();
        }
        return measurementGraphics;
      }
    }

    public Point AutoScrollPosition
    {
      get { return new Point(hScrollBar.Enabled ? hScrollBar.Value : 0, vScrollBar.Enabled ? vScrollBar.Value : 0); }
      protected set
      {
        var changed = false;
        if (hScrollBar.Enabled && hScrollBar.Value != value.X)
        {
          // Clamp the requested offset to [Minimum, Maximum - LargeChange], the same range
          // UpdateScrollbars keeps. A disabled bar ignores the request and reads back as 0.
          hScrollBar.Value = Math.Max(Math.Min(hScrollBar.Maximum - hScrollBar.LargeChange, value.X), hScrollBar.Minimum);
          changed = true;
        }
        if (vScrollBar.Enabled && vScrollBar.Value != value.Y)
        {
          vScrollBar.Value = Math.Max(Math.Min(vScrollBar.Maximum - vScrollBar.LargeChange, value.Y), vScrollBar.Minimum);
          changed = true;
        }

        // Raise the change notification only when at least one enabled bar actually received a
        // different value.
        if (changed)
        {
          OnAutoScrollPositionChanged();
        }
      }
    }

    protected Rectangle ScrollableArea
    {
      get
      {
        // Compute the area lazily on first use. An empty rectangle means it has not been computed
        // yet, or it really is empty and is recomputed each time.
        if (scrollableArea.IsEmpty)
        {
          UpdateScrollableArea();
        }
        return scrollableArea;
      }
    }

    protected bool IsPaintingSuspended
    {
      get
      {
        return paintingSuspendedLevel > 0;
      }
    }

    protected virtual Rectangle ComputeScrollableArea()
    {
      // The area is the client size minus the padding and minus any enabled scrollbar. For
      // example, Width 300, a visible 8-pixel vertical bar and padding 5 on each side give a width
      // of 300 - 8 - 10 = 282. Negative results clamp to 0.
      return new Rectangle(Padding.Left, Padding.Top, Math.Max(0, Width - (vScrollBar.Enabled ? vScrollBar.Width : 0) - Padding.Horizontal),
        Math.Max(0, Height - (hScrollBar.Enabled ? hScrollBar.Height : 0) - Padding.Vertical));
    }

    protected virtual void InitializeComponents()
    {
      hScrollBar = new ScrollBar();
      vScrollBar = new ScrollBar();
      this.SuspendLayout();
      // 
      // hScrollBar
      // 
      this.hScrollBar.Height = (int)(8 * HighDPIHelper.RelativeDPI);
      this.hScrollBar.Left = 0;
      this.hScrollBar.Anchor = (AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom);
      this.hScrollBar.Enabled = this.hScrollBar.Visible = false;
      this.hScrollBar.Scroll += new EventHandler(scrollBar_Scroll);
      this.hScrollBar.Cursor = Cursors.Arrow;
      // 
      // vScrollBar
      // 
      this.vScrollBar.Width = (int)(8 * HighDPIHelper.RelativeDPI);
      this.vScrollBar.Top = 0;
      this.vScrollBar.Anchor = (AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom);
      this.vScrollBar.Enabled = this.vScrollBar.Visible = false;
      this.vScrollBar.Scroll += new EventHandler(scrollBar_Scroll);
      this.vScrollBar.Vertical = true;
      this.vScrollBar.Cursor = Cursors.Arrow;
      //
      // DataViewBase
      // 
      MinimumSize = new Size(vScrollBar.Width + 20, hScrollBar.Height + 20);
      this.Controls.Add(hScrollBar);
      this.Controls.Add(vScrollBar);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    private void scrollBar_Scroll(object sender, EventArgs e)
    {
      OnScrollBarsScroll();
    }

    protected void UpdateScrollableArea()
    {
      scrollableArea = ComputeScrollableArea();
    }

    protected void UpdateScrollbars()
    {
      if (ClientRectangle.IsEmpty)
      {
        return;
      }

      // Showing or hiding one scrollbar shrinks or grows the scrollable area, which can change
      // whether the other bar is needed. So after any toggle the whole calculation restarts from a
      // fresh area. The loop breaks only after a pass in which neither bar changes its enabled
      // state.
      while(true)
      {
        UpdateScrollableArea();

        // A zero or negative area gives no room for a scrollbar range, so both bars are left
        // exactly as they are.
        if (scrollableArea.Width <= 0 || scrollableArea.Height <= 0)
        {
          return;
        }

        // Horizontal scrollbar updating.
        var isContentWider = ContentRectangle.Width > scrollableArea.Width;
        
        if (isContentWider && HScrollBarVisibility == ScollBarVisibility.Auto)
        {
          hScrollBar.Top = Height - hScrollBar.Height;
          hScrollBar.Left = scrollableArea.Left;
          hScrollBar.LargeChange = scrollableArea.Width;
          hScrollBar.Minimum = ContentRectangle.Left;
          hScrollBar.Maximum = ContentRectangle.Right;
          // Keep Value within [Minimum, Maximum - LargeChange] so the thumb never runs past the
          // content end. For example, Minimum 0, Maximum 500 and LargeChange 200 clamp a Value of
          // 450 down to 300.
          hScrollBar.Value = Math.Max(hScrollBar.Minimum, Math.Min(hScrollBar.Value, hScrollBar.Maximum - hScrollBar.LargeChange));
          if (!hScrollBar.Enabled)
          {
            hScrollBar.Enabled = hScrollBar.Visible = true;
            // Enabling the bar takes away height from the area, so the area is recomputed before
            // the vertical bar is decided.
            continue;
          }
        }
        else if (hScrollBar.Enabled)
        {
          hScrollBar.Enabled = hScrollBar.Visible = false;
          // Hiding the bar gives height back to the area, which may make the vertical bar
          // unnecessary, so the area is recomputed.
          continue;
        }
        
        // Vertical scrollbar updating.
        var isContentHigher = ContentRectangle.Height > scrollableArea.Height;

        if (isContentHigher && VScrollBarVisibility == ScollBarVisibility.Auto)
        {
          vScrollBar.Top = scrollableArea.Top;
          vScrollBar.Left = Width - vScrollBar.Width;
          vScrollBar.LargeChange = scrollableArea.Height;
          vScrollBar.Minimum = ContentRectangle.Top;
          vScrollBar.Maximum = ContentRectangle.Bottom;
          vScrollBar.Value = Math.Max(vScrollBar.Minimum, Math.Min(vScrollBar.Value, vScrollBar.Maximum - vScrollBar.LargeChange));
          if (!vScrollBar.Enabled)
          {
            vScrollBar.Enabled = vScrollBar.Visible = true;
            continue;
          }
        }
        else if (vScrollBar.Enabled)
        {
          vScrollBar.Enabled = vScrollBar.Visible = false;
          continue;
        }
        break;
      }

      // Widths are set only after the loop, once the final area (with or without the other bar) is
      // known.
      if (hScrollBar.Enabled && hScrollBar.Width != scrollableArea.Width)
      {
        hScrollBar.Width = scrollableArea.Width;
      }

      if (vScrollBar.Enabled && vScrollBar.Height != scrollableArea.Height)
      {
        vScrollBar.Height = scrollableArea.Height;
      }

      hScrollBar.Invalidate();
      vScrollBar.Invalidate();
    }

    protected virtual void OnAutoScrollPositionChanged()
    {
      Invalidate();
    }

    protected virtual void OnScrollBarsScroll()
    {
      OnAutoScrollPositionChanged();
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      // Take focus on click so that keyboard messages reach the view.
      Select();
    }
    #endregion

    /// <summary>
    /// Initializes new instance of the <see cref="DataViewBase"/> class.
    /// </summary>
    public DataViewBase()
    {
      InitializeComponents();

      UserTranslation = false;
      DoubleBuffered = true;
      // Opaque together with AllPaintingInWmPaint skips background erasing, so OnPaint must cover
      // the whole client area. ResizeRedraw repaints the control on every resize.
      this.SetStyle(ControlStyles.UserPaint | ControlStyles.Opaque | ControlStyles.ResizeRedraw | ControlStyles.Selectable
        | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
      this.SetStyle(ControlStyles.SupportsTransparentBackColor, false);
      this.executionMode = false;
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      // Views that set UserTranslation handle the scroll offset themselves and get an
      // untransformed Graphics.
      if (!UserTranslation)
      {
        // Shift drawing so that subclasses paint in content coordinates. The scroll offset is
        // subtracted and the area origin added, so content point (Value, Value) lands at the
        // top-left of the scrollable area.
        e.Graphics.TranslateTransform(-AutoScrollPosition.X + scrollableArea.Left, -AutoScrollPosition.Y + scrollableArea.Top);
        // Move the clip rectangle into the same translated coordinates so it still covers the
        // region Windows asked to repaint.
        e.Graphics.SetClip(new Rectangle(e.ClipRectangle.Left + AutoScrollPosition.X - scrollableArea.Left, e.ClipRectangle.Top + AutoScrollPosition.Y - scrollableArea.Top, e.ClipRectangle.Width, e.ClipRectangle.Height));
      }
    }

    #region Event suspension

    private Dictionary<InstancedPort, PortEventArgs> suspendedEvents = new Dictionary<InstancedPort, PortEventArgs>();
    private int paintingSuspendedLevel = 0;
    private int suspendedEventsCounter = 0;
    private int suspendedUpdateCounter = 0;

    /// <summary>
    /// Occurs when container requests navigation to the particular port.
    /// </summary>
    public event EventHandler<PortEventArgs> PortNavigationRequested;
    /// <summary>
    /// Occurs when port is added to the view.
    /// </summary>
    public event EventHandler<PortModifiedEventArgs> PortAdded;

    /// <summary>
    /// Occurs when port is removed from the view.
    /// </summary>
    public event EventHandler<PortRemovedEventArgs> PortRemoved;

    [DllImport("user32.dll")]
    protected static extern int SendMessage(IntPtr hwnd, int msg, int WParam, int LParam);
    protected const int WM_SETREDRAW = 0xB;
    protected const int WM_PAINT = 0xF;
    protected const int WM_KEYDOWN = 0x100;
    protected const int WM_KEYUP = 0x101;

    public void SuspendPainting()
    {
      if (IsDisposed)
      {
        return;
      }
      // The redraw message is sent only on the first nesting level, and ResumePainting re-enables
      // drawing only when the level returns to zero. Reading Handle here creates the window handle
      // if it does not exist yet.
      paintingSuspendedLevel++;
      if (paintingSuspendedLevel == 1)
      {
        SendMessage(Handle, WM_SETREDRAW, 0, 0);
      }
    }

    public void ResumePainting(bool invalidate)
    {
      if (IsDisposed)
      {
        return;
      }
      // Unbalanced resumes are clamped at zero instead of going negative.
      paintingSuspendedLevel--;
      if (paintingSuspendedLevel <= 0)
      {
        paintingSuspendedLevel = 0;
        SendMessage(Handle, WM_SETREDRAW, 1, 0);
        if (invalidate)
        {
          // While an update is still suspended, the repaint is left to the ResumeUpdate that ends
          // it.
          if (CanUpdate)
            Invalidate(true);
        }
      }
    }

    public void SuspendUpdate()
    {
      suspendedUpdateCounter++;
      // Only the first call suspends painting and notifies subclasses. Nested calls just count.
      if (suspendedUpdateCounter <= 1)
      {
        suspendedUpdateCounter = 1;
        SuspendPainting();
        OnUpdateSuspended();
      }
    }

    public void ResumeUpdate()
    {
      suspendedUpdateCounter--;
      if ((suspendedUpdateCounter <= 0))
      {
        suspendedUpdateCounter = 0;
        // Painting is re-enabled in finally, so an exception in OnUpdateResumed cannot leave the
        // control without redraw.
        try
        {
          OnUpdateResumed();
        }
        finally
        {
          // ResumeUpdate runs with the counter already at zero, so CanUpdate is true and the
          // repaint is made.
          ResumePainting(true);
        }
      }
    }

    protected virtual void OnUpdateSuspended()
    {
    }

    protected virtual void OnUpdateResumed()
    {
    }

    private bool CanEmitAddRemoveEvents
    {
      get
      {
        return suspendedEventsCounter <= 0;
      }
    }

    protected bool CanUpdate
    {
      get
      {
        return suspendedUpdateCounter <= 0;
      }
    }

    public void SuspendPortEvents()
    {
      suspendedEventsCounter++;
    }

    public void ResumePortEvents(bool completeResume)
    {
      suspendedEventsCounter--;
      // completeResume ends suspension regardless of how many nested SuspendPortEvents calls are
      // still open. The counter is clamped to zero so extra resumes cannot make it negative.
      if (suspendedEventsCounter <= 0 || completeResume)
      {
        suspendedEventsCounter = 0;
        if (suspendedEvents.Count > 0)
        {
          // Pending additions are replayed before pending removals. After cancellation no port has
          // both, so the order only affects listeners that look at the whole view.
          foreach (PortModifiedEventArgs e in suspendedEvents.Where(_kvp => _kvp.Value is PortModifiedEventArgs).Select(kvp => (PortModifiedEventArgs)kvp.Value))
          {
            if (PortAdded != null)
              PortAdded(this, e);
          }
          foreach (PortRemovedEventArgs e in suspendedEvents.Where(_kvp => _kvp.Value is PortRemovedEventArgs).Select(kvp => (PortRemovedEventArgs)kvp.Value))
          {
            if (PortRemoved != null)
              PortRemoved(this, e);
          }
          // Clear the queue only after every replay, so HasPendingPortEvents stays true while
          // handlers run.
          suspendedEvents.Clear();
        }
      }
    }
    #endregion

    #region "IDataView" implementation

    /// <summary>
    /// Determines whether specified port is supported by the view.
    /// </summary>
    public bool IsPortSupported(InstancedPort port)
    {
      return this.GetViewPortSupportLevel(port) != PortSupportType.None;
    }

    /// <summary>
    /// Determines whether specified port is of the main type of the view.
    /// </summary>
    public bool IsMainType(InstancedPort port)
    {
      return this.GetViewPortSupportLevel(port) == PortSupportType.Main;
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool ShowViewInfo
    {
      get { return showViewInfo; }
      set
      {
        if (showViewInfo != value)
        {
          showViewInfo = value;
          OnShowViewInfoChanged();
        }
      }
    }

  

    /// <summary>
    /// Adds specified port to the view if it is not already contained in it. Use <see cref="IsPortSupported"/> method to check if port is supported.
    /// </summary>
    public void AddPort(InstancedPort port)
    {
      if (port is null)
        throw new ArgumentNullException(nameof(port));
      // Duplicate or unsupported ports are ignored silently, with no exception thrown.
      if (ContainsPort(port) || !IsPortSupported(port))
      {
        return;
      }

      OnPortAdded(new PortModifiedEventArgs(port, false));
    }

    /// <summary>
    /// Removes specified port from the view if it is contained in it. 
    /// </summary>
    public bool RemovePort(InstancedPort port)
    {
      if (port is null)
        throw new ArgumentNullException(nameof(port));

      if (!ContainsPort(port))
      {
        return false;
      }
      // Handlers can set Success on the event args. That value, not the presence of the port,
      // becomes the result.
      var e = new PortRemovedEventArgs(port, true);
      OnPortRemoved(e);
      return e.Success;
    }

    /// <summary>
    /// Determines whether view contains specified port.
    /// </summary>
    public bool ContainsPort(InstancedPort port)
    {
      if (port is null)
        throw new ArgumentNullException(nameof(port));
      return Ports.Contains(port);
    }

  

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue(false)]
    public bool UserTranslation { get; set; }

    /// <summary>
    /// Refreshes the data in the view for all available ports.
    /// </summary>
    public bool UpdateData()
    {
      return UpdateData(null);
    }

    /// <summary>
    /// Allows to visualize comment to the data view.
    /// </summary>
    public string Comment { get; set; }


    public DataSourceColorProvider DataSourceColorProvider
    {
      get;
      set;
    }

    /// <summary>
    /// When overridden in a derived class, updates port name display state. Here you must do everything needed to correctly display port name. 
    /// For data view with freeform layout the appropriate code may look like that: PerformLayout(); Invalidate();
    /// </summary>
    public virtual void UpdatePortName(InstancedPort port)
    {
      PerformLayout(); Invalidate();
    }

    /// <summary>
    /// Clears the data view.
    /// </summary>
    public virtual void Clear()
    {
      // Take a snapshot first, because each RemovePort changes the Ports collection being
      // enumerated.
      var ports = Ports.ToList();
      // Batch the removals under a single suspended update so the view repaints once at the end.
      SuspendUpdate();
      try
      {
        foreach (InstancedPort localPort in ports)
        {
          RemovePort(localPort);
        }
      }
      finally
      {
        ResumeUpdate();
      }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool HasPendingPortEvents
    {
      get
      {
        return suspendedEvents.Count > 0;
      }
    }

    /// <summary>
    /// Saves state of the view (into Xml element).
    /// </summary>
    public virtual void SaveViewState(XmlElement node) { }

    /// <summary>
    /// Loads state of the view from Xml element.
    /// </summary>
    public virtual void LoadViewState(XmlElement node) { }

    /// <summary>
    /// Gets bit-flags providing additional information about specified <see cref="InstancedPort"/>.
    /// </summary>
    public virtual PortViewFlags GetPortFlags(InstancedPort port)
    {
      return 0;
    }

    /// <summary>
    /// Sets bit-flags for the specified <see cref="InstancedPort"/>.
    /// </summary>
    public virtual void SetPortFlags(InstancedPort port, PortViewFlags value) { }

    /// <summary>
    /// Returns the default state of the view.
    /// </summary>
    public virtual void ResetViewState() { }
    #endregion

    #region Event emit helpers

    protected virtual void OnPortAdded(PortModifiedEventArgs e)
    {
      if (CanEmitAddRemoveEvents)
      {
        if (PortAdded != null)
        {
          PortAdded(this, e);
        }
      }
      else
      {
        // While events are held back, each port keeps at most one pending event. An add that meets
        // a pending remove cancels it, and a second add for the same port is dropped.
        if (suspendedEvents.ContainsKey(e.Port))
        {
          if (suspendedEvents[e.Port] is PortRemovedEventArgs)
          {
            suspendedEvents.Remove(e.Port);
            return;
          }
        }
        else
        {
          suspendedEvents.Add(e.Port, e);
        }
      }
    }

    protected virtual void OnPortRemoved(PortRemovedEventArgs e)
    {
      if (CanEmitAddRemoveEvents)
      {
        if (PortRemoved != null)
        {
          PortRemoved(this, e);
        }
      }
      else
      {
        // A remove that meets a pending add cancels it, so the port is never reported at all. A
        // second remove for the same port is dropped.
        if (suspendedEvents.ContainsKey(e.Port))
        {
          if (suspendedEvents[e.Port] is PortModifiedEventArgs)
          {
            suspendedEvents.Remove(e.Port);
            return;
          }
        }
        else
        {
          suspendedEvents.Add(e.Port, e);
        }
      }
    }

    protected virtual void OnPortNavigationRequested(PortEventArgs e)
    {
      if (PortNavigationRequested != null)
      {
        PortNavigationRequested(this, e);
      }
    }

    protected virtual void OnExecutionModeChanged()
    {
    }

    protected virtual void OnQualityChanged()
    {
    }

    protected virtual void OnShowViewInfoChanged()
    {
    }
    #endregion

    #region IDataView implementation

    /// <summary>
    /// Returns the port-support level using the most effective method.
    /// </summary>
    public abstract PortSupportType GetViewPortSupportLevel(InstancedPort port);

    /// <summary>
    /// Refreshes the data in the view.
    /// </summary>
    public abstract bool UpdateData(Func<InstancedPort, bool> predicate);

    /// <summary>
    /// Performance-effective implementation.
    /// </summary>
    public abstract void UpdatePortType(InstancedPort port);

    public abstract void Reset();

    /// <summary>
    /// Collection of ports contained in the data view.
    /// </summary>
    public abstract IEnumerable<InstancedPort> Ports { get; }

    /// <summary>
    /// Number of ports contained in the data view.
    /// </summary>
    public abstract int PortCount { get; }

    /// <summary>
    /// Determines or gets whether the execution mode of the data-view is enabled.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool ExecutionMode
    {
      get { return executionMode; }
      set
      {
        if (executionMode != value)
        {
          executionMode = value;
          OnExecutionModeChanged();
        }
      }
    }

    /// <summary>
    /// Determines or gets quality or preview images. Changing this option may be very time-consuming,
    /// since all values have to be refreshed.
    /// </summary>
    public PreviewQualityLevel Quality
    {
      get { return quality; }
      set
      {
        if (quality != value)
        {
          quality = value;
          OnQualityChanged();
        }
      }
    }

    /// <summary>
    /// Returns whether view is empty (no ports).
    /// </summary>
    public bool IsEmpty
    {
      get
      {
        return !Ports.Any();
      }
    }

    /// <summary>
    /// Defines rectangle being used for content selection.
    /// </summary>
    public abstract Rectangle ContentRectangle { get; }
    #endregion

    #region Dispose

    protected override void Dispose(bool disposing)
    {
      // Release the cached measurement Graphics, which CreateGraphics tied to this control's
      // handle.
      if (disposing && (measurementGraphics != null))
      {
        measurementGraphics.Dispose();
        measurementGraphics = null;
      }
      base.Dispose(disposing);
    }
    #endregion

    #region Fields
    private PreviewQualityLevel quality = PreviewQualityLevel.Normal;
    private bool executionMode;
    private bool showViewInfo;
    #endregion
  }
}
