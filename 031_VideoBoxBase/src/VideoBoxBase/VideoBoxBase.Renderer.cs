using System;
using System.Drawing;
using System.Windows.Forms;

namespace VideoBoxBase
{
  using global::VideoBoxBase.Native;

  /// <summary>
  /// The renderer half of the video box. The native 2D renderer (and the pixel data it draws) is
  /// not in the sources and does not run here: the renderer stays absent and the reason is kept in
  /// m_DirectXInitError. The layout (image size and rectangle in client space) is computed for real.
  /// </summary>
  public abstract partial class VideoBoxBase
  {
    /// <summary>
    /// The image rectangle in client space; derived classes that turn AutoImageSize off set it.
    /// </summary>
    protected Rectangle
    ImageRectangle
    {
      get { return m_ImageRectangle; }
      set { m_ImageRectangle = value; }
    }

    /// <summary>
    /// Creates the renderer for the current display mode once the handle exists.
    /// </summary>
    unsafe void
    Init()
    {
      m_pRenderer = null;
      m_DirectXInitError = "The native 2D renderer is not available.";

      if ( m_AutoImageSize )
        CalculateImageRect();
    }

    /// <summary>
    /// Releases the renderer and the primitives it holds.
    /// </summary>
    unsafe void
    Cleanup()
    {
      m_pRenderer = null;
      m_HasPrimitives = false;
    }

    /// <summary>
    /// Finalizer path: releases only the native renderer.
    /// </summary>
    void
    com()
    {
      Cleanup();
    }

    /// <summary>
    /// Places the image in client space by the size mode: at its own size from the top-left
    /// corner (Normal), as large as fits with its proportions kept and centred (Zoom), or left as
    /// a derived class set it (Manual).
    /// </summary>
    void
    CalculateImageRect()
    {
      if ( m_ImageWidth <= 0 || m_ImageHeight <= 0 )
      {
        m_ImageRectangle = Rectangle.Empty;
        return;
      }

      Size client = ClientSize;
      switch ( m_SizeMode )
      {
        case VideoBoxSizeMode.Zoom:
          double scale = Math.Min( (double)client.Width / m_ImageWidth, (double)client.Height / m_ImageHeight );
          int width = (int)Math.Round( m_ImageWidth * scale );
          int height = (int)Math.Round( m_ImageHeight * scale );
          m_ImageRectangle = new Rectangle( ( client.Width - width ) / 2, ( client.Height - height ) / 2, width, height );
          break;
        case VideoBoxSizeMode.Manual:
          break;
        default:
          m_ImageRectangle = new Rectangle( 0, 0, m_ImageWidth, m_ImageHeight );
          break;
      }
    }

    /// <summary>
    /// Takes a new image; the data would go to the renderer, the size changes the layout.
    /// </summary>
    public unsafe void
    SetImage(
      int width,
      int height,
      int depth,
      ImagePixelType type,
      int pitch,
      void* data)
    {
      bool sizeChanged = width != m_ImageWidth || height != m_ImageHeight;
      m_ImageWidth = Math.Max( 0, width );
      m_ImageHeight = Math.Max( 0, height );

      if ( sizeChanged )
        OnImageSizeChanged();

      Invalidate();
    }

    /// <summary>
    /// Removes a primitive from the renderer, which owns and frees it.
    /// </summary>
    internal unsafe void
    RemovePrimitive(
      Base2DPrimitive* pPrimitive)
    {
      if ( pPrimitive != null && m_pRenderer != null )
        Invalidate();
    }

    protected override void
    OnPaint(
      PaintEventArgs e)
    {
      // Without a renderer only the background is painted.
      using ( Brush background = new SolidBrush( BackColor ) )
        e.Graphics.FillRectangle( background, ClientRectangle );

      if ( DesignMode )
        DrawDesignAdorner();

      base.OnPaint( e );
    }

    private void
    ShowInfo(
      object sender,
      EventArgs e)
    {
      string info = String.Format( "Display mode: {0}\nSize mode: {1}\nImage: {2} x {3}\nImage rectangle: {4}\nRenderer: {5}",
        m_DisplayMode, m_SizeMode, m_ImageWidth, m_ImageHeight, m_ImageRectangle, m_DirectXInitError ?? "ready" );
      MessageBox.Show( this, info, "Display info" );
    }
  }

  public partial class VideoBoxPrimitive
  {
    /// <summary>
    /// The native primitive as the given type; the renderer that would check the type is absent,
    /// so the primitive held is returned as it is (null until the renderer attaches one).
    /// </summary>
    unsafe Base2DPrimitive*
    GetPrimitive(
      PrimitiveType2D type)
    {
      return m_pPrimitive;
    }

    void
    SetColor(
      Color color)
    {
      m_Color = color;
    }

    public unsafe void
    SetPath(
      void* data,
      int dataSize,
      bool closed)
    {
      if ( GetPathPrimitive() != null && data != null && dataSize > 0 )
        InvalidateParent();
    }

    public unsafe void
    SetHeatmap(
      int width,
      int height,
      int depth,
      ImagePixelType type,
      int pitch,
      void* data,
      int minThreshold,
      int midThreshold,
      int maxThreshold)
    {
      if ( GetHeatmapPrimitive() != null )
        InvalidateParent();
    }
  }

  public abstract partial class ZoomingVideoBoxBase
  {
    /// <summary>
    /// The largest zoom: the zoomed image's longer side stays within the 32767-pixel GDI
    /// coordinate range, and a zoom of 4 is always allowed.
    /// </summary>
    double
    GetMaxZoom()
    {
      int longer = Math.Max( ImageWidth, ImageHeight );
      return longer > 0 ? Math.Max( 4.0, 32767.0 / longer ) : 4.0;
    }

    /// <summary>
    /// Places the image for the zoom mode: at its own size from the top-left corner, or zoomed
    /// and moved by the manual zoom and translation.
    /// </summary>
    void
    RecalculateManualSize()
    {
      if ( m_Mode == ZoomingVideoBoxMode.Manual )
      {
        ImageRectangle = new Rectangle( m_Translation.X, m_Translation.Y,
          (int)Math.Round( ImageWidth * m_Zoom ), (int)Math.Round( ImageHeight * m_Zoom ) );
      }
      else
      {
        m_Zoom = 1.0;
        m_Translation = Point.Empty;
        ImageRectangle = new Rectangle( 0, 0, ImageWidth, ImageHeight );
      }

      OnImageTransformationChanged();
    }
  }
}
