/*
 * Four abstract equality layers sit between the camera bases and the concrete models, and each
 * overrides Equals and GetHashCode in the same way. Equals first checks disposal and accepts any
 * instance of the matching pointer wrapper. It treats two null native pointers as equal and a
 * single null as unequal, and otherwise hands both native pointers to a per-kind native comparison
 * in Module1. GetHashCode never reads native data.
 */
namespace BravaRex
{
  public abstract class TelecentricCameraEquatableBase : TelecentricCameraBase
  {
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public override unsafe bool Equals(object other)
    {
      // Checked first because after disposal the pointer is null; without the check, two disposed
      // objects would compare equal instead of throwing ObjectDisposedException.
      AssertDisposed();
      if (other == null)
        return false;
      // The cast targets the wrapper type, not this class, so any NativeObject2 subclass can take
      // part in the comparison.
      NativeObject2 other_casted = other as NativeObject2;
      if (other_casted == null)
        return false;
      // Both pointers null counts as equal; exactly one null skips the next branch and returns
      // false.
      if (GetNativePtr() == null && other_casted.GetNativePtr() == null)
        return true;
      if (GetNativePtr() != null && other_casted.GetNativePtr() != null)
      {
        bool equal = Module1.xa(this.GetNativeRef(), other_casted.GetNativeRef());
        // Keeps both wrappers reachable until the native comparison has returned, so the collector
        // cannot reclaim them while their pointers are in use.
        System.GC.KeepAlive(this);
        System.GC.KeepAlive(other_casted);
        return equal;
      }
      System.GC.KeepAlive(this);
      return false;
    }
    public override int GetHashCode()
    {
      AssertDisposed();
      // Every instance of one runtime type gets this same hash, so same-type objects that compare
      // equal through the native content check always hash alike, at the cost of all such
      // instances sharing one bucket.
      return this.GetType().GetHashCode();
    }
    internal unsafe TelecentricCameraEquatableBase(selriren.TelecentricCameraModel* native) : base(native) { }
  }
  public abstract class PinholeCameraEquatableBase : PinholeCameraBase
  {
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public override unsafe bool Equals(object other)
    {
      AssertDisposed();
      if (other == null)
        return false;
      PinholeNativeObject other_casted = other as PinholeNativeObject;
      if (other_casted == null)
        return false;
      if (GetNativePtr() == null && other_casted.GetNativePtr() == null)
        return true;
      if (GetNativePtr() != null && other_casted.GetNativePtr() != null)
      {
        // Pinhole contents compare through wz; the surrounding null and disposal checks match the
        // telecentric version.
        bool equal = Module1.wz(this.GetNativeRef(), other_casted.GetNativeRef());
        System.GC.KeepAlive(this);
        System.GC.KeepAlive(other_casted);
        return equal;
      }
      System.GC.KeepAlive(this);
      return false;
    }
    public override int GetHashCode()
    {
      AssertDisposed();
      return this.GetType().GetHashCode();
    }
    internal unsafe PinholeCameraEquatableBase(selriren.PinholeCameraModel* native) : base(native) { }
  }
  public abstract class LineScanCameraEquatableBase : LineScanCameraBase
  {
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public override unsafe bool Equals(object other)
    {
      AssertDisposed();
      if (other == null)
        return false;
      LineScanNativeObject other_casted = other as LineScanNativeObject;
      if (other_casted == null)
        return false;
      if (GetNativePtr() == null && other_casted.GetNativePtr() == null)
        return true;
      if (GetNativePtr() != null && other_casted.GetNativePtr() != null)
      {
        bool equal = Module1.xd(this.GetNativeRef(), other_casted.GetNativeRef());
        System.GC.KeepAlive(this);
        System.GC.KeepAlive(other_casted);
        return equal;
      }
      System.GC.KeepAlive(this);
      return false;
    }
    public override int GetHashCode()
    {
      AssertDisposed();
      return this.GetType().GetHashCode();
    }
    internal unsafe LineScanCameraEquatableBase(selriren.LineScanCameraModel* native) : base(native) { }
  }
  public abstract class AnyCameraEquatableBase : AnyCameraBase
  {
    /// <summary>
    /// The any-camera layer declares its constructor before the overrides; its content comparison
    /// goes through xe.
    /// </summary>
    internal unsafe AnyCameraEquatableBase(selriren.AnyCameraModel* native) : base(native) { }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public override unsafe bool Equals(object other)
    {
      AssertDisposed();
      if (other == null)
        return false;
      AnyNativeObject other_casted = other as AnyNativeObject;
      if (other_casted == null)
        return false;
      if (GetNativePtr() == null && other_casted.GetNativePtr() == null)
        return true;
      if (GetNativePtr() != null && other_casted.GetNativePtr() != null)
      {
        bool equal = Module1.xe(this.GetNativeRef(), other_casted.GetNativeRef());
        System.GC.KeepAlive(this);
        System.GC.KeepAlive(other_casted);
        return equal;
      }
      System.GC.KeepAlive(this);
      return false;
    }
    public override int GetHashCode()
    {
      AssertDisposed();
      return this.GetType().GetHashCode();
    }
  }
}
