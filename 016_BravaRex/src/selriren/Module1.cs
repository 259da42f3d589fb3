/*
 * Two opaque native value types declare only one long field while StructLayout reserves the full
 * native size, 56 and 40 bytes, so copies and pointer arithmetic span the whole object. Their
 * special-name helpers forward copying and destruction to routines in Module1.
 */
namespace selriren {
  [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size=56)]
  [System.Runtime.CompilerServices.NativeCppClass]
  public struct LineScanCameraBasicParams {
    private long data;
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe void CopyFrom(LineScanCameraBasicParams* target, LineScanCameraBasicParams* source)
    {
      Module1.xf(target, source);
    }
  }
}
namespace NativeAtl {
  [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size=40)]
  [System.Runtime.CompilerServices.NativeCppClass]
  [System.Runtime.CompilerServices.UnsafeValueType]
  internal struct String {
    private long data;
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe void CopyFrom(String* target, String* source)
    {
      // The target is passed to xk alone before xx copies the source into it.
      Module1.xk(target);
      Module1.xx(target, source);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe void Destruct(String* target)
    {
      Module1.xy(target);
    }
  }
}
