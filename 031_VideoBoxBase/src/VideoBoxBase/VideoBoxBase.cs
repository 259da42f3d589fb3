using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;
using System.Runtime.Versioning;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace VideoBoxBase
{
  using global::VideoBoxBase.Native;

  /// <summary>
  /// Base class of all video box controls.
  /// </summary>
  /// <remarks>
  /// <para>
  /// This class contains the fundamentals of loading, displaying and inspecting video images,
  /// and offers an overridable operational model of two-dimensional graphics and shapes.
  /// A rich variety of graphics primitives is supported, including anti-aliased lines and arcs,
  /// text, and high-performance heatmaps.
  /// </para>
  /// <para>Several methods permit to convert points between client coordinate space
  /// (the image box' coordinate system) and image coordinate space.</para>
  /// <para>
  /// This class is abstract and cannot be instantiated. In order to use it, please inherit
  /// from this class and derive the relevant implementation for a video box and size mode
  /// you desire, then use the appropriate class in your code. In addition, GDIVideoBox1 is
  /// for your convenience a ready-to-use class providing a video box in Normal size mode.
  /// </para>
  /// </remarks>
  public abstract partial class
  VideoBoxBase : Control
  {
    /// <summary>
    /// Constructs the video box.
    /// </summary>
    public
    unsafe VideoBoxBase()
    {
      // Every field is set explicitly before any initialization call, so a failure inside the try
      // block leaves the object in a known empty state when it is disposed.
      m_pRenderer             = null;
      m_DirectXInitError      = null;
      m_UIThreadId            = 0;
      m_ImageWidth            = 0;
      m_ImageHeight           = 0;
      m_ImageRectangle        = Rectangle.Empty;

      m_SizeMode              = VideoBoxSizeMode.Normal;
      m_DisplayMode           = VideoBoxDisplayMode.Auto;
      m_AutoImageSize         = true;
      m_HasPrimitives         = false;

      // Stays false until every setup step completes; the finally block uses it to dispose the
      // half-built control instead of leaking it when an exception escapes.
      bool bSucceeded         = false;

      try
      {
        // Initialize the module
        Module1.ceq();

        // Set control style
        SetStyle( ControlStyles.AllPaintingInWmPaint, true );
        // The control paints its whole client area itself and takes no focus or child controls.
        SetStyle( ControlStyles.ContainerControl, false );
        SetStyle( ControlStyles.DoubleBuffer, false );
        // Opaque together with AllPaintingInWmPaint skips background erasing, so frames do not
        // flicker between the erase and the image draw.
        SetStyle( ControlStyles.Opaque, true );
        // Both double-buffering styles stay off because each frame is drawn directly to the device
        // context; a managed back buffer would add a copy per frame.
        SetStyle( ControlStyles.OptimizedDoubleBuffer, false );
        // ResizeRedraw invalidates the whole control on resize, since the image rectangle depends
        // on the client size.
        SetStyle( ControlStyles.ResizeRedraw, true );
        SetStyle( ControlStyles.Selectable, false );
        SetStyle( ControlStyles.SupportsTransparentBackColor, false );
        SetStyle( ControlStyles.UserPaint, true );
        // With StandardDoubleClick off, a quick second click arrives as an ordinary click rather
        // than a double-click.
        SetStyle( ControlStyles.StandardDoubleClick, false );

        bSucceeded = true;
      }
      finally
      {
        // Only the base Control is disposed here, because the derived Dispose override expects a
        // fully built object.
        if ( !bSucceeded )
          base.Dispose( true );
      }
    }

    /// <summary>
    /// Managed release path called from Dispose(true); it delegates to the same cleanup used when
    /// the handle is destroyed.
    /// </summary>
    void
    ReleaseManaged()
    {
      Cleanup();
    }

    #region Helper drawing functions
    /// <summary>
    /// Transforms a point in the coordinate space of the control to the
    /// coordinate space of the image.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Invariant: point == pt.PointToImageSpace(pt.PointToControlSpace(point)) only if
    /// m_ImageWidth == m_ImageHeight == 1.
    /// </para>
    /// <para>
    /// It returns Point.Empty on error.
    /// </para>
    /// </remarks>
    /// <param name="point">A <see cref="Point" /> in control space.</param>
    /// <returns>A <see cref="Point" /> in image space.</returns>
    public Point
    PointToImageSpace(
      Point point)
    {
      // A zero-sized image rectangle would divide by zero below, so the method returns Point.Empty
      // instead. Point.Empty cannot be told apart from a valid result at (0,0).
      if (m_ImageRectangle.Width == 0 || m_ImageRectangle.Height == 0)
        return Point.Empty;

      // Add a rounding tweak to make the results consistent: eg. image pixel 0,0 centre
      // is at 0,0. Using ceiling() would be wrong as it would make point (0,0) map to (1,1).

      int x = point.X - m_ImageRectangle.X;
      // Shifting by half a pixel maps the centre of a control pixel before scaling. Example: image
      // width 100 in a 200-pixel-wide rectangle, control x 1 gives (1 + 0.5) * 100 / 200 = 0.75,
      // which floors to image pixel 0.
      double x1 = x + 0.5;
      double x2 = m_ImageWidth * x1;
      double x3 = x2 / m_ImageRectangle.Width;

      int y = point.Y - m_ImageRectangle.Y;
      double y1 = y + 0.5;
      double y2 = m_ImageHeight * y1;
      double y3 = y2 / m_ImageRectangle.Height;

      // Math.Floor rather than a plain int cast keeps points left of or above the rectangle
      // negative. For example, -0.25 gives -1 instead of truncating to 0.
      int iy = (int)Math.Floor( y3 );
      int ix = (int)Math.Floor( x3 );
      return new Point( ix, iy );
    }

    /// <summary>
    /// Transforms a point in the coordinate space of the control to the
    /// coordinate space of the image using floating point <see cref="PointF" />.
    /// </summary>
    /// <remarks>It returns PointF.Empty on error.</remarks>
    /// <param name="point"></param>
    /// <returns></returns>
    public PointF
    PointToImageSpaceF(
      Point point)
    {
      // Same zero-size guard as the integer version. Here a returned (0,0) is also ambiguous with
      // a real point at the origin.
      if (m_ImageRectangle.Width == 0 || m_ImageRectangle.Height == 0)
        return PointF.Empty;

      // There is no half-pixel offset here, so control x 1 with width 100 in a 200-wide rectangle
      // gives exactly 0.5. This result is offset by that half-pixel from the integer version.
      double x = point.X - m_ImageRectangle.X;
      double x1 = m_ImageWidth * x;
      double x2 = x1 / m_ImageRectangle.Width;

      double y = point.Y - m_ImageRectangle.Y;
      double y1 = m_ImageHeight * y;
      double y2 = y1 / m_ImageRectangle.Height;

      return new PointF( (float)x2, (float)y2 );
    }

    /// <summary>
    /// Transforms a point in the coordinate space of the image to the
    /// coordinate space of the control.
    /// </summary>
    /// <remarks>
    /// It returns Point.Empty on error.
    /// </remarks>
    /// <param name="point ">A <see cref="Point" /> in image space.</param>
    /// <returns>A <see cref="Point" /> in control space.</returns>
    public Point
    PointToControlSpace(
      Point point)
    {
      // The divisor here is the image size, not the rectangle size, so the guard checks the image
      // dimensions instead.
      if (m_ImageWidth <= 0 || m_ImageHeight <= 0)
        return Point.Empty;

      // Add a rounding tweak to make the results consistent: eg. image pixel 0,0 centre
      // is at 0,0. Using ceiling() would be wrong as it would make point (0,0) map to (1,1).

      double x = point.X + 0.5;
      // Maps the image pixel centre into control space. Example: image pixel 0, width 100 in a
      // 200-wide rectangle at X 10 gives 10 + 0.5 * 200 / 100 = 11.
      double x1 = m_ImageRectangle.Width * x;
      double x2 = x1 / m_ImageWidth;
      double x3 = m_ImageRectangle.X + x2;

      double y = point.Y + 0.5;
      double y1 = m_ImageRectangle.Height * y;
      double y2 = y1 / m_ImageHeight;
      double y3 = m_ImageRectangle.Y + y2;

      int iy = (int)Math.Floor( y3 );
      int ix = (int)Math.Floor( x3 );
      return new Point( ix, iy );
    }

    private void
    DrawDesignAdorner()
    {
      // With fewer than 2 pixels, the rectangle of Width-1 by Height-1 would be empty or negative.
      if ( ClientSize.Width < 2 || ClientSize.Height < 2 )
        return;

      using ( Pen p = new Pen( SystemColors.ControlText ) )
      using ( Graphics g = CreateGraphics() )
      {
        p.DashStyle = DashStyle.Dash;

        // GDI rectangle outlines reach one pixel past the given size, so 1 is subtracted to keep
        // the right and bottom edges visible.
        int x = this.Width - 1;
        int y = this.Height - 1;

        g.DrawRectangle( p, 0, 0, x, y );
      }
    }
    #endregion

    #region Image manipulation

    /// <summary>
    /// Sets the image displayed by the video box.
    /// </summary>
    /// <param name="width">The width of the image in pixels.</param>
    /// <param name="height">The height of the image in pixels.</param>
    /// <param name="depth">The depth of the image.</param>
    /// <param name="type">The pixel type of the image.</param>
    /// <param name="pitch">The pitch of the image, eg. the number of bytes per line of pixels.</param>
    /// <param name="data">The raw data of the image.</param>
    public unsafe void
    SetImage(
      int width,
      int height,
      int depth,
      ImagePixelType type,
      int pitch,
      IntPtr data)
    {
      // Forwards to the pointer overload. The buffer must stay valid for as long as that overload
      // reads it.
      SetImage( width, height, depth, type, pitch, data.ToPointer() );
    }

    /// <summary>
    /// Let you lock the autotmatic calculation of the image tyrectangle (if set to false).
    /// </summary>
    /// <remarks>
    /// Use this flag when the TranslationMode is set to TranslationMode.Manual and you
    /// wish to set the TransalationImg by yourself.
    /// </remarks>
    protected bool
    AutoImageSize
    {
      // U1 marshalling gives the bool a one-byte layout, matching the native side.
      [return: MarshalAs( UnmanagedType.U1 )]
      get { return m_AutoImageSize; }

      [param: MarshalAs( UnmanagedType.U1 )]
      set
      {
        // Setting the same value again does nothing. Switching back to true recalculates
        // immediately, so the rectangle does not stay stale from manual mode.
        if ( value != m_AutoImageSize )
        {
          m_AutoImageSize = value;

          if ( value == true )
            CalculateImageRect();
        }
      }
    }

    /// <summary>
    /// Called after the size of the image has changed.
    /// </summary>
    /// <remarks>
    /// Override this method and call base to implement additional processing on image size
    /// change.
    /// </remarks>
    protected virtual void
    OnImageSizeChanged()
    {
      // In manual mode the image rectangle is left exactly as the caller set it, even after the
      // image size changes.
      if ( m_AutoImageSize )
        CalculateImageRect();
    }
    #endregion

    #region Callbacks
    /// <summary>
    /// Raises the HandleCreated event.
    /// </summary>
    /// <param name="e">An <see cref="EventArgs" /> containing the event data. </param>
    protected override void
    OnHandleCreated(
      EventArgs e)
    {
      // The renderer needs a window handle, so initialization has to wait until after the base
      // handler has run.
      base.OnHandleCreated( e );

      // Initialize the renderer once the handle was created
      Init();
    }

    /// <summary>
    /// Raises the HandleDestroyed event.
    /// </summary>
    /// <param name="e">An <see cref="EventArgs" /> containing the event data.</param>
    protected override void
    OnHandleDestroyed(
      EventArgs e)
    {
      // Native resources are tied to the handle, so they are released before the base handler lets
      // the handle go.
      Cleanup();
      base.OnHandleDestroyed( e );
    }

    /// <summary>
    /// Raises the MouseClick event.
    /// </summary>
    /// <param name="e">An <see cref="MouseEventArgs" /> containing the event data.</param>
    protected override void
    OnMouseClick(
      MouseEventArgs e)
    {
      // If it's a right click, the ctrl and shift keys are pressed but not ALT
      if ( e.Button == MouseButtons.Right &&
        ( ModifierKeys & ( Keys.Control | Keys.Shift | Keys.Alt ) ) == ( Keys.Control | Keys.Shift ) )
      {
        //
        // Create our custom menu.
        //
        ToolStripMenuItem tsmiShowDisplayInfo
          = new ToolStripMenuItem( "Show display info" );

        // The menu is built fresh on each qualifying click and is not disposed here.
        tsmiShowDisplayInfo.Click += ShowInfo;

        //
        // Show it
        //
        ContextMenuStrip cm = new ContextMenuStrip();
        cm.Items.Add( tsmiShowDisplayInfo );
        cm.Show( Control.MousePosition );
      }

      // The base is always called, so Click subscribers still see the right-click even when the
      // menu is shown.
      base.OnMouseClick( e );
    }

    /// <summary>
    /// Raised by the module when shutting down the graphics subsystem.
    /// </summary>
    protected virtual void
    OnGraphicSystemTerminating()
    {
    }

    /// <summary>
    /// Raised by the module when the graphics subsystem is operational.
    /// </summary>
    protected virtual void
    OnGraphicSystemInitialized()
    {
    }
    #endregion

    protected override Size DefaultSize
    {
      get
      {
        // A square default that the designer uses for newly dropped controls.
        return new Size( 120, 120 );
      }
    }

    #region Public/protected members
    /// <summary>
    /// Indicates if the control is currently displaying any image.
    /// </summary>
    /// <remarks>
    /// A specific display operation might not slow no image in some cases (eg. in Normal
    /// mode when the control is smaller than the image).
    /// </remarks>
    [Description("Indicates if the control is currently displaying any image.")]
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
    [Browsable( false )]
    public bool
    HasImage
    {
      [return: MarshalAs( UnmanagedType.U1 )]
      get
      {
        // Just to be extra safe
        return ( m_ImageWidth > 0 && m_ImageHeight > 0 ) ? true : false;
      }
    }

    /// <summary>
    /// Gets the width of the image set.
    /// </summary>
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
    [Browsable( false )]
    public int
    ImageWidth
    {
      get { return m_ImageWidth; }
    }

    /// <summary>
    /// Gets the height of the image set.
    /// </summary>
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
    [Browsable( false )]
    public int
    ImageHeight
    {
      get { return m_ImageHeight; }
    }

    /// <summary>
    /// Specifies how the picture should be displayed in this video box.
    /// </summary>
    /// <seealso cref="VideoBoxSizeMode" />
    [Category( "Appearance" ), DefaultValue( VideoBoxSizeMode.Normal ), Browsable( true )]
    public VideoBoxSizeMode SizeMode
    {
      get
      {
        return m_SizeMode;
      }

      set
      {
        // An unchanged value skips the recalculation and repaint.
        if ( m_SizeMode != value )
        {
          m_SizeMode = value;

          if ( m_AutoImageSize )
            CalculateImageRect();

          Invalidate();
        }
      }
    }

    /// <summary>
    /// Specifies the technology used to display the control.
    /// </summary>
    [Description( "Specifies the underlying technology the control should use to display its content." )]
    [Category( "Behavior" ), DefaultValue( VideoBoxDisplayMode.Auto ), Browsable( true )]
    public VideoBoxDisplayMode DisplayMode
    {
      get
      {
        return m_DisplayMode;
      }

      set
      {
        if ( m_DisplayMode != value )
        {
          m_DisplayMode = value;

          // Before a handle exists there is no renderer yet; OnHandleCreated will later initialize
          // it with the new mode.
          if ( IsHandleCreated )
          {
            // Note: DirectX device will be recreated on demand
            Cleanup();
            // The order matters: the renderer for the old mode is torn down before one for the new
            // mode is created.
            Init();

            Invalidate();
          }
        }
      }
    }

    /// <summary>
    /// These inherited appearance properties are made inert because the control paints everything
    /// itself. Their setters discard values, and the properties are hidden from the designer.
    /// </summary>
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
    [Browsable( false ), EditorBrowsable( EditorBrowsableState.Never )]
    public override Image BackgroundImage
    {
      get { return base.BackgroundImage; }

      set { }
    }

    [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
    [Browsable( false ), EditorBrowsable( EditorBrowsableState.Never )]
    public override ImageLayout BackgroundImageLayout
    {
      get { return base.BackgroundImageLayout; }

      set { }
    }

    [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
    [Browsable( false ), EditorBrowsable( EditorBrowsableState.Never )]
    public override Font Font
    {
      get { return base.Font; }

      set { }
    }

    [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
    [Browsable( false ), EditorBrowsable( EditorBrowsableState.Never )]
    public override String Text
    {
      get { return base.Text; }

      set { }
    }

    [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
    [Browsable( false ), EditorBrowsable( EditorBrowsableState.Never )]
    public override Color ForeColor
    {
      get { return base.ForeColor; }

      set { }
    }

    /// <summary>
    /// This attribute lets exceptions that signal corrupted process state be caught during
    /// teardown. Native cleanup can raise them.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected override void
    Dispose(
      [MarshalAs( UnmanagedType.U1 )]bool disposing)
    {
      //
      // NOTE: This is a two-phase destructor, we should be able to call it from both the
      //       deterministic Dispose() function as well as the non-deterministic part of
      //       the object, the GC thread.
      // 
      if ( disposing )
      {
        // The object-holds-references-to-other-object issue, call Dispose() on them
        try
        {
          // Even if managed release throws, the finally block still runs the base disposal.
          ReleaseManaged();
        }
        finally
        {
          base.Dispose( true );
        }
      }
      else
      {
        // Object has been queued to the finalizer thread
        try
        {
          // Dispose cleanly of unmanaged resource only, in case any are unrecoverable we shall
          // be noisy.
          com();
        }
        finally
        {
          // On the finalizer path managed objects may already have been collected, so only the
          // native cleanup call runs.
          base.Dispose( false );
        }
      }
    }

    #endregion

    #region Fields
    /// <summary>
    /// This is a raw native pointer that the garbage collector does not track; the cleanup calls
    /// are responsible for releasing it.
    /// </summary>
    private unsafe I2DRenderer* m_pRenderer;          //!< The renderer providing 2D graphics support
    private string           m_DirectXInitError;      //!< Information about DirectX initialization errors
    /// <summary>
    /// Zero has a meaning of its own here and does not mean an unset thread id.
    /// </summary>
    private uint             m_UIThreadId;            //!< If 0 the control is not in Design Mode, otherwise the UI thread
    private int              m_ImageWidth;            //!< Width of the image displayed
    private int              m_ImageHeight;           //!< Height of the image displayed
    private Rectangle        m_ImageRectangle;        //!< Image rectangle in client space

    private VideoBoxSizeMode     m_SizeMode;          //!< Size mode for displaying the image
    private VideoBoxDisplayMode  m_DisplayMode;       //!< Display mode for displaying the image (GDI/eDD)
    private bool             m_AutoImageSize;         //!< Allow the automatic calculation of the image size
    private bool             m_HasPrimitives;         //!< Says if the renderer holds graphics primitives
    #endregion
  }
}
