/*
 * LensDistortion wraps a native block of twelve float coefficients. It reads each coefficient
 * through one indexed helper and writes only K1 in place, and its equality compares native
 * contents through Module1.xc.
 */
namespace BravaRex
{
  [System.Diagnostics.DebuggerDisplay("K1={K1}, K2={K2}, P1={P1}, P2={P2}, K3={K3}")]
  public partial class LensDistortion : NativeEquatableObject
  {
    /// <summary>
    /// Null-safe entry point: two nulls are equal, and a null left side with a non-null right side
    /// is not.
    /// </summary>
    public static bool Equals(LensDistortion lhs, LensDistortion rhs) { return lhs == null ? rhs == null : lhs.Equals(rhs); }
    public unsafe bool Equals(LensDistortion other)
    {
      AssertDisposed();
      if (other == null)
        return false;
      // When either pointer is null, the pointers are compared directly, so two empty wrappers are
      // equal; otherwise xc compares contents.
      bool result = (GetNativeRef() == null || other.GetNativeRef() == null) ? GetNativeRef() == other.GetNativeRef() : Module1.xc(GetNativeRef(), other.GetNativeRef());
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
      // Requires the exact runtime type, so a subclass instance never equals a base-class instance
      // through this overload.
      return this.GetType() == type && Equals((LensDistortion)obj);
    }
    // Coefficients lie in the native block as floats in the order K1, K2, P1, P2, K3, K4, K5,
    // K6, S1, S2, S3, S4.
    private unsafe float Coefficient(int index)
    {
      AssertDisposed();
      // Callers pass 0 to 11; K2 at index 1, for example, reads bytes 4 to 7 of the block.
      float result = ((float*)this.GetNativePtr())[index];
      System.GC.KeepAlive(this);
      return result;
    }
    public float K2 { get { return Coefficient(1); } }
    public float P1 { get { return Coefficient(2); } }
    public float P2 { get { return Coefficient(3); } }
    public float K3 { get { return Coefficient(4); } }
    public float K4 { get { return Coefficient(5); } }
    public float K5 { get { return Coefficient(6); } }
    public float K6 { get { return Coefficient(7); } }
    public float S1 { get { return Coefficient(8); } }
    public float S2 { get { return Coefficient(9); } }
    public float S3 { get { return Coefficient(10); } }
    public float S4 { get { return Coefficient(11); } }
    public unsafe float K1
    {
      get { return Coefficient(0); }
      set
      {
        // Writes straight into the native block, so a distortion obtained from a camera model
        // changes that model's coefficients.
        AssertDisposed();
        *((float*)this.GetNativePtr()) = value;
        System.GC.KeepAlive(this);
      }
    }
  }
}
