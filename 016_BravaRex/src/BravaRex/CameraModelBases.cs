/*
 * Four abstract camera bases connect each native camera model kind to the wrapper class that holds
 * its pointer, and add only constructors. Every base offers the same three entry points: a public
 * IntPtr form hidden from editor completion, a typed-pointer form with an explicit ownership flag,
 * and a typed-pointer form that relies on the wrapper's one-argument constructor. That constructor
 * marks the wrapper as owner, so disposing it frees the native block.
 */
namespace BravaRex
{
  /// <summary>
  /// Unlike the other three, this base derives from NativeObject2, whose pointer field is typed for
  /// the native telecentric model.
  /// </summary>
  public abstract class TelecentricCameraBase : NativeObject2
  {
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public TelecentricCameraBase(System.IntPtr ptr, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool ownData) : base(ptr, ownData) { }
    internal unsafe TelecentricCameraBase(selriren.TelecentricCameraModel* own, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool isDataOwner) : base(own, isDataOwner) { }
    /// <summary>
    /// The equatable subclass chains through here, so objects built this way own their native
    /// block.
    /// </summary>
    internal unsafe TelecentricCameraBase(selriren.TelecentricCameraModel* own) : base(own) { }
  }
  public abstract class PinholeCameraBase : PinholeNativeObject
  {
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public PinholeCameraBase(System.IntPtr ptr, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool ownData) : base(ptr, ownData) { }
    internal unsafe PinholeCameraBase(selriren.PinholeCameraModel* own, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool isDataOwner) : base(own, isDataOwner) { }
    internal unsafe PinholeCameraBase(selriren.PinholeCameraModel* own) : base(own) { }
  }
  public abstract class LineScanCameraBase : LineScanNativeObject
  {
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public LineScanCameraBase(System.IntPtr ptr, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool ownData) : base(ptr, ownData) { }
    internal unsafe LineScanCameraBase(selriren.LineScanCameraModel* own, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool isDataOwner) : base(own, isDataOwner) { }
    internal unsafe LineScanCameraBase(selriren.LineScanCameraModel* own) : base(own) { }
  }
  public abstract class AnyCameraBase : AnyNativeObject
  {
    /// <summary>
    /// Same pattern as the others; the IntPtr form casts the handle to a typed any-camera pointer
    /// inside the wrapper.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public AnyCameraBase(System.IntPtr ptr, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool ownData) : base(ptr, ownData) { }
    internal unsafe AnyCameraBase(selriren.AnyCameraModel* own, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool isDataOwner) : base(own, isDataOwner) { }
    internal unsafe AnyCameraBase(selriren.AnyCameraModel* own) : base(own) { }
  }
}
