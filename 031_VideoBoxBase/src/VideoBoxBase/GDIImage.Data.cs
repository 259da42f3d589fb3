using System;

namespace VideoBoxBase
{
  using global::VideoBoxBase.Native;

  public sealed partial class GDIImage
  {
    /// <summary>
    /// Converts the image into the drawing buffer: a bottom-up 32-bit BGRX bitmap (the layout
    /// Draw expects, with rows counted from the bottom). One channel is shown as grey, three or
    /// four as BGR; each value is clamped to 0..255. An empty image clears the contents.
    /// </summary>
    public unsafe void
    SetImageData(
      int width,
      int height,
      int channels,
      int type,
      int pitch,
      void* data )
    {
      if ( width <= 0 || height <= 0 || channels <= 0 || data == null )
      {
        m_Width  = 0;
        m_Height = 0;
        return;
      }

      int dibPitch = width * 4;
      ulong size = (ulong)dibPitch * (ulong)height;
      if ( m_BufferCapacity < size )
      {
        FreeUnmanagedData();
        m_Buffer = (sbyte*)Module1.@new( size );
        m_BufferCapacity = size;
      }
      if ( m_BmpInfo == null )
        m_BmpInfo = (tagBITMAPINFO*)Module1.@new( 44UL );

      m_BmpInfo->biSize = 40;
      m_BmpInfo->biWidth = width;
      m_BmpInfo->biHeight = height;
      m_BmpInfo->biPlanes = 1;
      m_BmpInfo->biBitCount = 32;
      m_BmpInfo->biCompression = 0;
      m_BmpInfo->biSizeImage = (uint)size;
      m_BmpInfo->biXPelsPerMeter = 0;
      m_BmpInfo->biYPelsPerMeter = 0;
      m_BmpInfo->biClrUsed = 0;
      m_BmpInfo->biClrImportant = 0;
      m_BmpInfo->bmiColors = 0;

      int pixelSize = PixelSize( type );
      for ( int y = 0; y < height; y++ )
      {
        byte* src = (byte*)data + (long)y * pitch;
        byte* dst = (byte*)m_Buffer + (long)( height - 1 - y ) * dibPitch;
        for ( int x = 0; x < width; x++ )
        {
          byte* pixel = src + (long)x * channels * pixelSize;
          byte first = ToByte( pixel, type );
          if ( channels >= 3 )
          {
            dst[0] = ToByte( pixel + 2 * pixelSize, type );
            dst[1] = ToByte( pixel + pixelSize, type );
            dst[2] = first;
          }
          else
          {
            dst[0] = dst[1] = dst[2] = first;
          }
          dst[3] = 0;
          dst += 4;
        }
      }

      m_Width  = width;
      m_Height = height;
      m_Pitch  = dibPitch;
    }

    static int
    PixelSize( int type )
    {
      switch ( (ImagePixelType)type )
      {
        case ImagePixelType.IMAGE_PIXEL_S16:
        case ImagePixelType.IMAGE_PIXEL_U16:
          return 2;
        case ImagePixelType.IMAGE_PIXEL_S32:
        case ImagePixelType.IMAGE_PIXEL_REAL:
          return 4;
        default:
          return 1;
      }
    }

    static unsafe byte
    ToByte( byte* p, int type )
    {
      double v;
      switch ( (ImagePixelType)type )
      {
        case ImagePixelType.IMAGE_PIXEL_S8:   v = *(sbyte*)p; break;
        case ImagePixelType.IMAGE_PIXEL_S16:  v = *(short*)p; break;
        case ImagePixelType.IMAGE_PIXEL_U16:  v = *(ushort*)p; break;
        case ImagePixelType.IMAGE_PIXEL_S32:  v = *(int*)p; break;
        case ImagePixelType.IMAGE_PIXEL_REAL: v = *(float*)p; break;
        default:                              return *p;
      }
      return (byte)Math.Max( 0.0, Math.Min( 255.0, v ) );
    }
  }
}
