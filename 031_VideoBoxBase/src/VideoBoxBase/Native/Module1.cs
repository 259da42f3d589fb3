// Native functions of the video box module (its renderer and image conversion were native code
// in this assembly, not in the sources): declared so the wrappers compile, a host that does not
// run here. The GDI functions are the real Win32 ones.
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using VideoBoxBase;
using VideoBoxBase.Native;

internal partial class Module1
{
  /// <summary>
  /// Module initialization: it set up the module's native globals; built as managed code there is
  /// nothing left to set up.
  /// </summary>
  internal static void ceq()
  {
  }

  [MethodImpl( MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig ), SuppressUnmanagedCodeSecurity]
  internal static extern unsafe void cer( Base2DPrimitive* p0 );

  [MethodImpl( MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig ), SuppressUnmanagedCodeSecurity]
  internal static extern unsafe void bwy( int width, int height, int channels, int type, int pitch, void* data,
    int outputWidth, int outputHeight, VideoPreviewConversion.PreviewPixelFormat outputFormat, int outputPitch, void* output );

  [DllImport( "gdi32.dll" ), SuppressUnmanagedCodeSecurity]
  internal static extern unsafe int SetDIBitsToDevice( HDC__* hdc, int xDest, int yDest, uint w, uint h, int xSrc, int ySrc,
    uint startScan, uint scanLines, void* bits, tagBITMAPINFO* bmi, uint colorUse );

  [DllImport( "gdi32.dll" ), SuppressUnmanagedCodeSecurity]
  internal static extern unsafe int SetStretchBltMode( HDC__* hdc, int mode );

  [DllImport( "gdi32.dll" ), SuppressUnmanagedCodeSecurity]
  internal static extern unsafe int StretchDIBits( HDC__* hdc, int xDest, int yDest, int destWidth, int destHeight, int xSrc, int ySrc,
    int srcWidth, int srcHeight, void* bits, tagBITMAPINFO* bmi, uint usage, uint rop );
}
