using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;

namespace VideoBoxBase
{
  using global::VideoBoxBase.Native;

  /// <summary>
  /// Represents a GDI bitmap, a bitmap visible only on the GDI device.
  /// </summary>
  /// <remarks>
  /// <para>
  /// This class makes heavy use of unmanaged functions since GDI palettes have the same memory
  /// layout and limitations as found in unmanaged palettes. A difference, however, is in the
  /// types of pixels available. On the Windows OS it is possible to create either 1, 4, 8,
  /// 16, 24, or 32 bit images.
  /// </para>
  /// <para>
  /// Please note the class cannot represent a subpixel pitch image, for example an image where
  /// the image is 64 pixels large and 4 bits per pixel are required, 8 bytes per pitch are
  /// therefore necessary but only 32 are required by the image. The bitmap object will either
  /// throw an exception during instantiation or will cross boundaries on
  /// <see cref="GDIImage.SetImageData" />.
  /// </para>
  /// </remarks>
  public sealed partial class
  GDIImage : IDisposable
  {
    /// <summary>
    /// Width and height of zero mean no image, which IsEmpty and Draw both check.
    /// </summary>
    int         m_Width;      //!< Width of the image.
    int         m_Height;     //!< Height of the image.
    int         m_Pitch;      //!< Pitch of the image.

    /// <summary>
    /// The bitmap header is allocated at 44 bytes, and the same size is passed when it is freed.
    /// </summary>
    unsafe tagBITMAPINFO*     m_BmpInfo; //!< Universal bitmap info struct, 44 bytes long.
    unsafe sbyte*             m_Buffer;  //!< Pointer to the buffer used for drawing.
    UInt64                    m_BufferCapacity; //!< The number of bytes allocated for the image buffer.

    /// <summary>
    /// The module is initialized once per type, before the first instance can call native code.
    /// </summary>
    static GDIImage()
    {
      Module1.ceq();
    }
    
    public unsafe
    GDIImage()
    {
      m_Width  = 0;
      m_Height = 0;
      m_Pitch  = 0;
      m_BmpInfo = null;
      m_Buffer = null;
      m_BufferCapacity = 0;
    }

    /// <summary>
    /// Dimensions are cleared before the memory is freed, so IsEmpty reports true after disposal.
    /// </summary>
    void
    ReleaseManaged()
    {
      m_Width  = 0;
      m_Height = 0;

      // The finalizer path calls this directly, so it has to run without any managed state.
      FreeUnmanagedData();
    }

    unsafe void
    FreeUnmanagedData()
    {
      // Use unmanaged memory pools for the purpose of avoiding the garbage collector and
      // taking advantage of an already existing pool

      tagBITMAPINFO* pBmpInfo;
      // Each pointer is set to null after being freed, so a second call skips it and nothing is
      // freed twice.
      if ( ( pBmpInfo = m_BmpInfo ) != null )
      {
        Module1.delete( pBmpInfo, 44UL );
        m_BmpInfo = null;
      }

      sbyte* pBuffer;
      if ( ( pBuffer = m_Buffer ) != null )
      {
        Module1.delete( pBuffer, sizeof(sbyte));
        m_Buffer = null;
        // Capacity is reset to zero so the buffer is treated as not allocated.
        m_BufferCapacity = 0;
      }
    }

    /// <summary>
    /// Sets the GDIImage contents to the specified image.
    /// </summary>
    /// <param name="width">The width of the image in pixels.</param>
    /// <param name="height">The height of the image in pixels.</param>
    /// <param name="channels">The depth of the image (1, 3 or 4).</param>
    /// <param name="type">The integer type of the image. See <see cref="ImagePixelType" />
    /// for a list of available pixel types (ImageFlags.Float8/16/32/64 are not supported).</param>
    /// <param name="pitch">The pitch of the image, eg. the number of bytes per line of pixels.</param>
    /// <param name="data">The raw data of the image</param>
    public unsafe void
    SetImageData(
      int width,
      int height,
      int channels,
      int type,
      int pitch,
      IntPtr data )
    {
      // Forwards to the pointer overload.
      SetImageData( width, height, channels, type, pitch, data.ToPointer() );
    }


    /// <summary>
    /// Draws the image data to the specified device context with respect to source and
    /// destination rectangle. It complies with <see cref="Image.Draw" />.
    /// </summary>
    /// <param name="hdc">Handle to the device context.</param>
    /// <param name="x">Starting X coordinate.</param>
    /// <param name="y">Starting Y coordinate.</param>
    /// <param name="width">Width of the image to draw.</param>
    /// <param name="height">Height of the image to draw.</param>
    /// <param name="srcX">Starting X coordinate of the source image data to draw.</param>
    /// <param name="srcY">Starting Y coordinate of the source image data to draw.</param>
    /// <param name="srcWidth">Width of the source image data to draw.</param>
    /// <param name="srcHeight">Height of the source image data to draw.</param>
    public unsafe void
    Draw(
      IntPtr hdc,
      int x,
      int y,
      int width,
      int height,
      int srcX,
      int srcY,
      int srcWidth,
      int srcHeight)
    {
      // Draw
      int _m_Height;
      // The height is copied once and reused below. When there is nothing to draw, or the size is
      // zero, the method returns without drawing or throwing.
      if ( m_Width > 0 && ( _m_Height = m_Height ) > 0 &&
        m_Buffer != null &&
        m_BmpInfo != null &&
        width > 0 &&
        height > 0 &&
        srcWidth != 0 &&
        srcHeight != 0 )
      {
        // Argument exception: invalid pixels queried
        if ( srcX < 0 || srcY < 0 || srcWidth < 0 || srcHeight < 0 ||
          srcX + srcWidth > m_Width || srcY + srcHeight > m_Height )
        {
          // Negative or out-of-range source values throw here. A zero source size is skipped
          // silently by the check above.
          throw new ArgumentException( "Invalid image source rectangle specified." );
        }

        // Draw
        if ( width == srcWidth && height == srcHeight )
        {
          // DIBs are stored bottom-up, so a top-based source row is flipped. Example: with height
          // 100, a 20-row strip at srcY 10 starts at DIB row 100 - 20 - 10 = 70.
          int iVirtualSrcY = _m_Height - height - srcY;
          // No scaling is needed here, so the pixels are copied directly without the cost of
          // stretching.
          Module1.SetDIBitsToDevice( (HDC__*)hdc.ToPointer(), x,y,(uint)width,(uint)height,srcX,iVirtualSrcY,0,(uint)_m_Height,m_Buffer,m_BmpInfo,0);
        }
        else
        {
          // Sets the stretch mode, which decides how rows are combined when the image is scaled.
          Module1.SetStretchBltMode( (HDC__*)hdc.ToPointer(), 3);
          tagBITMAPINFO* pBmpInfo = m_BmpInfo;
          sbyte* pBuffer = m_Buffer;
          // The same bottom-up flip as the unscaled path, this time using the source height.
          int iVirtualSrcY = m_Height - srcY - srcHeight;
          Module1.StretchDIBits( (HDC__*)hdc.ToPointer(), x, y, width, height, srcX, iVirtualSrcY, srcWidth, srcHeight, pBuffer, pBmpInfo,0,13369376 );
        }
      }
    }

    /// <summary>
    /// Draws the image data to the specified device context with respect to the destination
    /// rectangle. It complies with Image.Draw().
    /// </summary>
    /// <param name="hdc">Handle to the device context.</param>
    /// <param name="x">Starting X coordinate.</param>
    /// <param name="y">Starting Y coordinate.</param>
    /// <param name="width">Width of the image to draw, it will be stretched to fit
    /// if the value is different from the image's width.</param>
    /// <param name="height">Height of the image to draw, it will be stretched to fit
    /// if the value is different from the image's width.</param>
    public unsafe void
    Draw(
      IntPtr hdc,
      int x,
      int y,
      int width,
      int height)
    {
      // Draw
      int _m_Height;
      // Both dimensions are copied once, so every comparison and native call below sees the same
      // values.
      int _m_Width;
      if ( ( _m_Width = m_Width ) > 0 && ( _m_Height = m_Height ) > 0 &&
        m_Buffer != null &&
        m_BmpInfo != null &&
        width > 0 &&
        height > 0 )
      {
        if ( width == _m_Width && height == _m_Height )
        {
          // At a 1:1 size the whole image is copied without scaling, starting at the origin.
          Module1.SetDIBitsToDevice( (HDC__*)hdc.ToPointer(), x,y,(uint)width,(uint)height,0,0,0,(uint)_m_Height,m_Buffer,m_BmpInfo,0);
        }
        else
        {
          Module1.SetStretchBltMode( (HDC__*)hdc.ToPointer(), 3 );
          tagBITMAPINFO* pBmpInfo = m_BmpInfo;
          sbyte* pBuffer = m_Buffer;
          // The full bitmap is the source, so no flip is needed; the rectangle covers every row.
          int iVirtualSrcY = _m_Height;
          int iVirtualSrcX = _m_Width;
          Module1.StretchDIBits( (HDC__*)hdc.ToPointer(), x, y, width, height, 0, 0, iVirtualSrcX, iVirtualSrcY, pBuffer, pBmpInfo,0,13369376 );
        }
      }
    }

    /// <summary>
    /// Draws the image data to the specified device context. It complies with Image.Draw().
    /// </summary>
    /// <param name="hdc">Handle to the device context.</param>
    /// <param name="x">Starting X coordinate.</param>
    /// <param name="y">Starting Y coordinate.</param>
    public void
    Draw(
      IntPtr hdc,
      Int32 x,
      Int32 y)
    {
      // Draws at the image's own size, so the unscaled path is taken.
      Draw( hdc, x, y, Width, Height );
    }

    /// <summary>
    /// Indicates if the image contained is empty.
    /// </summary>
    public bool
    IsEmpty
    {
      [return: MarshalAs( UnmanagedType.U1 )]
      get { return ( m_Width <= 0 || m_Height <= 0 ) ? true : false; }
    }

    /// <summary>
    /// Gets the width of this image.
    /// </summary>
    public Int32
    Width
    {
      get
      {
        return ( m_Width );
      }
    }

    /// <summary>
    /// Gets the height of this image.
    /// </summary>
    public Int32
    Height
    {
      get
      {
        return ( m_Height );
      }
    }

    #region System.IDisposable implementation
    /// <summary>
    /// Lets corrupted-state exceptions from native teardown be caught.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected void
    Dispose(
      [MarshalAs( UnmanagedType.U1 )]bool explicitDisposing)
    {
      // The explicit path also clears the dimensions. The finalizer path only frees native memory.
      if ( explicitDisposing )
      {
        ReleaseManaged();
      }
      else
      {
        FreeUnmanagedData();
      }
    }

    public void
    Dispose()
    {
      // After explicit disposal, no finalizer pass is needed.
      Dispose( true );
      GC.SuppressFinalize( this );
    }
    #endregion
  }
}
