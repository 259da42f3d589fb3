// Native side of the video box: the 2D renderer and its primitives were native code built into
// this assembly and are not in the sources. Declared here so the managed wrappers compile; the
// renderer is a host that does not run here (the GDI calls are the real Win32 functions).
using System.Runtime.InteropServices;

namespace VideoBoxBase.Native
{
  /// <summary>Win32 BITMAPINFO with one palette entry: a 40-byte header and 4 bytes, 44 in all.</summary>
  [StructLayout( LayoutKind.Sequential )]
  public struct tagBITMAPINFO
  {
    public uint   biSize;
    public int    biWidth;
    public int    biHeight;
    public ushort biPlanes;
    public ushort biBitCount;
    public uint   biCompression;
    public uint   biSizeImage;
    public int    biXPelsPerMeter;
    public int    biYPelsPerMeter;
    public uint   biClrUsed;
    public uint   biClrImportant;
    public uint   bmiColors;
  }

  /// <summary>Win32 device-context handle target.</summary>
  public struct HDC__ { public int unused; }

  /// <summary>The native 2D renderer and its primitives, reached only through pointers.</summary>
  public struct I2DRenderer { }
  public struct Base2DPrimitive { }
  public struct BoxPrimitive { }
  public struct Circle2DPrimitive { }
  public struct Ellipse2DPrimitive { }
  public struct Ring2DPrimitive { }
  public struct Arc2DPrimitive { }
  public struct Rectangle2DPrimitive { }
  public struct ShapeRegion2DPrimitive { }
  public struct CoordinateSystem2DPrimitive { }
  public struct Segment2DPrimitive { }
  public struct Point2DPrimitive { }
  public struct Line2DPrimitive { }
  public struct Region2DPrimitive { }
  public struct Path2DPrimitive { }
  public struct StringLabel2DPrimitive { }
  public struct HeatmapPrimitive { }

  public enum PrimitiveType2D
  {
    Box, Circle, Ellipse, Ring, Arc, Rectangle, ShapeRegion, CoordinateSystem,
    Segment, Point, Line, Region, Path, StringLabel, Heatmap
  }
}
