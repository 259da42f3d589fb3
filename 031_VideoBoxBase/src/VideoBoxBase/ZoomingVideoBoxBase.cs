using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using VideoBoxBase.Native;

namespace VideoBoxBase
{
  /// <summary>
  /// This class implements the start to a family of scrollable, zoomable "virtual" panning
  /// and zooming constructs for image video boxes.
  /// </summary>
  /// <remarks>
  /// <para>
  /// This class is abstract and cannot be instantiated. In order to use it, please inherit
  /// from this class and derive the relevant implementation for a video box and size mode
  /// you desire, then use the appropriate class in your code. In addition, GDIZoomingVideoBox1 is
  /// for your convenience a ready-to-use class providing such a video box.
  /// </para>
  /// </remarks>
  public abstract partial class
  ZoomingVideoBoxBase : VideoBoxBase
  {
    /// <summary>
    /// The zoom mode is kept separately from the base class's size mode.
    /// </summary>
    ZoomingVideoBoxMode m_Mode;           //!< The size mode for zooming.
    EventHandler  m_SizeModeChanged;      //!< The event.

    double        m_Zoom;                 //!< The zoom factor, as computed from image size and image rectangle.
    Point         m_Translation;          //!< The translation vector, as computed from image size and image rectangle.

    protected override void
    OnImageSizeChanged()
    {
      // The base runs first, so its rectangle update comes before the zoom is clamped.
      base.OnImageSizeChanged();

      // Reset the manual zoom factor if the current is larger than the allowed limit
      if ( m_Mode == ZoomingVideoBoxMode.Manual && m_Zoom > 4.0 )
      {
        // The limit is only checked when a manual zoom is above 4. At 4 or below the zoom is kept
        // as it is.
        double maxZoom = GetMaxZoom();
        if ( m_Zoom > maxZoom )
          m_Zoom = maxZoom;
      }

      // Always recomputed, because the translation and the rectangle depend on the image size.
      RecalculateManualSize();
    }

    protected override void
    OnClientSizeChanged(
      EventArgs e)
    {
      base.OnClientSizeChanged(e);
      // The image rectangle depends on the client size, so it is recomputed after every resize.
      RecalculateManualSize();
    }


    /// <summary>
    /// Called so control layers can be notified of size mode changes.
    /// </summary>
    /// <remarks>
    /// You can specify the <see cref="SizeMode" /> property in a manual fashion or by
    /// specifying a <see cref="VideoBoxBase.SizeMode" /> option in the form of
    /// <see cref="VideoBoxSizeMode.Manual" />. Any other value disables the translation
    /// and zoom properties.
    /// </remarks>
    protected virtual void
    OnSizeModeChanged()
    {
      // The field is read once; a handler removed on another thread at the same moment could still
      // make this call fail.
      if ( m_SizeModeChanged != null )
        m_SizeModeChanged( this, EventArgs.Empty );
    }

    /// <summary>
    /// This method is triggered when either the <see cref="Translation" />
    /// or the <see cref="Zoom" /> On the control are modified.
    /// </summary>
    /// <remarks>
    /// This method is a convenient method for
    /// perform configuration of other controls upon zoom and translation actions.
    /// </remarks>
    protected virtual void
    OnImageTransformationChanged()
    {
    }

    /// <summary>
    /// Constructs the zooming and panning video box.
    /// </summary>
    public ZoomingVideoBoxBase()
    {
      m_Mode            = ZoomingVideoBoxMode.OriginalSize;
      m_Zoom            = 1.0;
      m_Translation     = Point.Empty;

      bool bSucceeded   = false;

      try
      {
        // Automatic rectangle calculation is turned off, so only this class positions the image.
        AutoImageSize = false;

        bSucceeded = true;
      }
      finally
      {
        // Only the base control is disposed after a partial construction.
        if ( !bSucceeded )
          base.Dispose( true );
      }
    }

    /// <summary>
    /// Gets or sets the current zooming mode of the zooming and panning video box.
    /// </summary>
    [Browsable( false )]
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
    public ZoomingVideoBoxMode SizeMode
    {
      get
      {
        return m_Mode;
      }

      set
      {
        if ( m_Mode != value )
        {
          m_Mode = value;

          // The rectangle is recomputed before the repaint and before subscribers are notified, so
          // handlers see the new layout.
          RecalculateManualSize();
          Invalidate();

          OnSizeModeChanged();
        }
      }
    }

    /// <summary>
    /// Raised when the zoom mode has been change.
    /// </summary>
    /// <remarks>Consider the event to be an internal mechanism used by the class.</remarks>
    [Category( "Property Changed" )]
    public event EventHandler SizeModeChanged
    {
      // Combine and Remove are not atomic here; subscriptions are expected from the UI thread.
      add { m_SizeModeChanged = (EventHandler)System.Delegate.Combine( m_SizeModeChanged, value ); }
      remove { m_SizeModeChanged = (EventHandler)System.Delegate.Remove( m_SizeModeChanged, value ); }
    }

    /// <summary>
    /// Note that this property is not designer-serialized, so the programmer must store this
    /// property and set it again once the program restarts.
    /// </summary>
    [Browsable( false )]
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
    public Point
    Translation
    {
      get
      {
        return m_Translation;
      }

      set
      {
        // Outside manual mode, setting the translation is silently ignored.
        if ( m_Mode == ZoomingVideoBoxMode.Manual && value != m_Translation )
        {
          m_Translation = value;
          RecalculateManualSize();
          Invalidate();
        }
      }
    }

    /// <summary>
    /// Read-only here. It changes through the mode logic and the clamp on image size changes.
    /// </summary>
    [Browsable( false )]
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
    public double
    Zoom
    {
      get
      {
        return m_Zoom;
      }
    }
  }
}
