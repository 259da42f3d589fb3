namespace BravaRex
{
  [System.Diagnostics.DebuggerDisplay("K1={K1}, K2={K2}, P1={P1}, P2={P2}, K3={K3}")]
  public partial class LensDistortion : NativeEquatableObject
  {
    public static bool Equals(LensDistortion lhs, LensDistortion rhs) { return lhs == null ? rhs == null : lhs.Equals(rhs); }
    public unsafe bool Equals(LensDistortion other)
    {
      AssertDisposed();
      if (other == null)
        return false;
      // Equality is decided by the native comparison of both models' contents, not by reference; a
      // disposed argument throws ObjectDisposedException from GetNativeRef.
      bool result = Module1.xc(GetNativeRef(), other.GetNativeRef());
      // Keeps both wrappers reachable until the native call returns, so a finalizer cannot free
      // the memory mid-compare.
      System.GC.KeepAlive(this);
      System.GC.KeepAlive(other);
      return result;
    }
    public override bool Equals(object obj)
    {
      AssertDisposed();
      if (obj == null)
        return false;
      System.Type type = obj.GetType();
      // Requires the exact same runtime type, so a subclass instance never equals a base instance
      // even with matching native contents.
      return this.GetType() == type && Equals((LensDistortion)obj);
    }
    public unsafe float K1
    {
      set
      {
        AssertDisposed();
        *((float*)this.GetNativePtr()) = value;
        System.GC.KeepAlive(this);
      }
    }
  }
}
