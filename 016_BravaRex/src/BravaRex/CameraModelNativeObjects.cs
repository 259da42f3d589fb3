/*
 * Four disposable wrappers each hold one raw pointer to a native camera model, together with a
 * disposed flag and an ownership flag. The ownership flag decides whether releasing or replacing
 * the pointer deletes the native block through Module1.delete, so the same class can either own a
 * block or borrow one that lives inside another object. Every pointer accessor calls
 * AssertDisposed first. The public Dispose runs Dispose(true), which marks the wrapper disposed
 * before releasing, and then suppresses finalization. The four classes differ only in pointer
 * type, the constant passed to delete and, for the any-camera wrapper, a null check in SetPtr.
 */
namespace BravaRex {
  public abstract class NativeObject2 : System.IDisposable
  {
    /// <summary>
    /// Raw native block; set to null once the wrapper releases it.
    /// </summary>
    private unsafe selriren.TelecentricCameraModel* ptr;
    private bool disposed;
    /// <summary>
    /// True when this wrapper must delete the block; false when it borrows memory owned elsewhere,
    /// such as a block nested inside a parent model.
    /// </summary>
    private bool isDataOwner;
    /// <summary>
    /// Deletes the block only when it is non-null and owned, then clears the pointer in every case,
    /// so a second call finds null and deletes nothing.
    /// </summary>
    private unsafe void ReleaseNative()
    {
      selriren.TelecentricCameraModel* native_object = this.ptr;
      if (native_object != null && this.isDataOwner == true) Module1.delete(native_object, 72UL);
      this.ptr = null;
    }
    /// <summary>
    /// Throws ObjectDisposedException named after the runtime type once Dispose(true) has run;
    /// every pointer accessor calls this before touching the pointer.
    /// </summary>
    protected void AssertDisposed() { if (this.disposed == true) throw new System.ObjectDisposedException(this.GetType().Name); }
    /// <summary>
    /// Replaces the pointer and deletes the previous block only if this wrapper owned it and the
    /// pointer actually changes. For example, an owning wrapper on block A given SetPtr(B, false)
    /// deletes A and then borrows B. Given SetPtr(A, false), it deletes nothing but stops owning A,
    /// so this wrapper no longer frees A.
    /// </summary>
    internal unsafe void SetPtr(selriren.TelecentricCameraModel* new_ptr, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool owner)
    {
      AssertDisposed();
      selriren.TelecentricCameraModel* old_ptr = this.ptr;
      this.ptr = new_ptr;
      if (this.isDataOwner == true && old_ptr != new_ptr) Module1.delete(old_ptr, 72UL);
      // Set last so that the deletion above is decided by the previous ownership, not the new one.
      this.isDataOwner = owner;
    }
    /// <summary>
    /// Takes an unmanaged handle as is; ownData states whether disposing this wrapper frees it.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public unsafe NativeObject2(System.IntPtr ptr, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool ownData)
    {
      // ToPointer keeps the address unchanged; an IntPtr.Zero handle gives a null pointer, which
      // Equals and ReleaseNative treat as empty.
      this.ptr = ((selriren.TelecentricCameraModel*) ptr.ToPointer());
      this.disposed = false;
      this.isDataOwner = ownData;
    }
    /// <summary>
    /// The one-argument form always takes ownership of the given block.
    /// </summary>
    internal unsafe NativeObject2(selriren.TelecentricCameraModel* own)
    {
      this.ptr = own;
      this.disposed = false;
      this.isDataOwner = true;
    }
    internal unsafe NativeObject2(selriren.TelecentricCameraModel* own, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool isDataOwner)
    {
      this.ptr = own;
      this.disposed = false;
      this.isDataOwner = isDataOwner;
    }
    internal bool IsDataOwner { [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] get { return this.isDataOwner; } }
    /// <summary>
    /// GetNativePtr and GetNativeRef return the same pointer after the same disposal check.
    /// </summary>
    internal unsafe selriren.TelecentricCameraModel* GetNativePtr()
    {
      AssertDisposed();
      return this.ptr;
    }
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    internal unsafe selriren.TelecentricCameraModel* GetNativeRef()
    {
      AssertDisposed();
      return this.ptr;
    }
    /// <summary>
    /// Exposes the raw pointer as an IntPtr; for a borrowed block it is only meaningful while the
    /// owning object keeps that block.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public unsafe System.IntPtr Handle
    {
      get
      {
        AssertDisposed();
        return new System.IntPtr(this.ptr);
      }
    }
    /// <summary>
    /// IsDisposed reads the flag without AssertDisposed, so it stays callable after disposal.
    /// </summary>
    public bool IsDisposed { [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] get { return this.disposed; } }
    /// <summary>
    /// With true, the wrapper is marked disposed before release, so later accessors throw; with
    /// false, only the native block is released and the flag stays unset.
    /// </summary>
    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
    {
      if (disposing) { this.disposed = true; this.ReleaseNative(); }
      else
        this.ReleaseNative();
    }
    /// <summary>
    /// Suppresses finalization after the explicit release, so the runtime does not finalize an
    /// object whose block is already released.
    /// </summary>
    public void Dispose() { Dispose(true); System.GC.SuppressFinalize(this); }
  }
  /// <summary>
  /// Same shape as NativeObject2, over the native pinhole model; delete receives 80 here instead of
  /// 72.
  /// </summary>
  public abstract class PinholeNativeObject : System.IDisposable
  {
    private unsafe selriren.PinholeCameraModel* ptr;
    private bool disposed;
    private bool isDataOwner;
    private unsafe void ReleaseNative()
    {
      selriren.PinholeCameraModel* native_object = this.ptr;
      if (native_object != null && this.isDataOwner == true) Module1.delete(native_object, 80UL);
      this.ptr = null;
    }
    protected void AssertDisposed() { if (this.disposed == true) throw new System.ObjectDisposedException(this.GetType().Name); }
    /// <summary>
    /// Same replacement rule as the telecentric wrapper: only an owned block that differs from the
    /// new pointer is deleted.
    /// </summary>
    internal unsafe void SetPtr(selriren.PinholeCameraModel* new_ptr, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool owner)
    {
      AssertDisposed();
      selriren.PinholeCameraModel* old_ptr = this.ptr;
      this.ptr = new_ptr;
      if (this.isDataOwner == true && old_ptr != new_ptr) Module1.delete(old_ptr, 80UL);
      this.isDataOwner = owner;
    }
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public unsafe PinholeNativeObject(System.IntPtr ptr, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool ownData)
    {
      this.ptr = ((selriren.PinholeCameraModel*) ptr.ToPointer());
      this.disposed = false;
      this.isDataOwner = ownData;
    }
    internal unsafe PinholeNativeObject(selriren.PinholeCameraModel* own)
    {
      this.ptr = own;
      this.disposed = false;
      this.isDataOwner = true;
    }
    internal unsafe PinholeNativeObject(selriren.PinholeCameraModel* own, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool isDataOwner)
    {
      this.ptr = own;
      this.disposed = false;
      this.isDataOwner = isDataOwner;
    }
    internal bool IsDataOwner { [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] get { return this.isDataOwner; } }
    internal unsafe selriren.PinholeCameraModel* GetNativePtr()
    {
      AssertDisposed();
      return this.ptr;
    }
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    internal unsafe selriren.PinholeCameraModel* GetNativeRef()
    {
      AssertDisposed();
      return this.ptr;
    }
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public unsafe System.IntPtr Handle
    {
      get
      {
        AssertDisposed();
        return new System.IntPtr(this.ptr);
      }
    }
    /// <summary>
    /// Same disposal split as the telecentric wrapper: only the true path sets the disposed flag.
    /// </summary>
    public bool IsDisposed { [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] get { return this.disposed; } }
    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
    {
      if (disposing) { this.disposed = true; this.ReleaseNative(); }
      else
        this.ReleaseNative();
    }
    public void Dispose() { Dispose(true); System.GC.SuppressFinalize(this); }
  }
  /// <summary>
  /// Line-scan wrapper with the same rules; delete receives 104.
  /// </summary>
  public abstract class LineScanNativeObject : System.IDisposable
  {
    private unsafe selriren.LineScanCameraModel* ptr;
    private bool disposed;
    private bool isDataOwner;
    private unsafe void ReleaseNative()
    {
      selriren.LineScanCameraModel* native_object = this.ptr;
      // Borrowed blocks are left in place; only the pointer is cleared.
      if (native_object != null && this.isDataOwner == true) Module1.delete(native_object, 104UL);
      this.ptr = null;
    }
    protected void AssertDisposed() { if (this.disposed == true) throw new System.ObjectDisposedException(this.GetType().Name); }
    internal unsafe void SetPtr(selriren.LineScanCameraModel* new_ptr, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool owner)
    {
      AssertDisposed();
      selriren.LineScanCameraModel* old_ptr = this.ptr;
      this.ptr = new_ptr;
      // An owning wrapper given its own current pointer keeps the block, because the pointers do
      // not differ.
      if (this.isDataOwner == true && old_ptr != new_ptr) Module1.delete(old_ptr, 104UL);
      this.isDataOwner = owner;
    }
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public unsafe LineScanNativeObject(System.IntPtr ptr, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool ownData)
    {
      this.ptr = ((selriren.LineScanCameraModel*) ptr.ToPointer());
      this.disposed = false;
      this.isDataOwner = ownData;
    }
    internal unsafe LineScanNativeObject(selriren.LineScanCameraModel* own)
    {
      this.ptr = own;
      this.disposed = false;
      this.isDataOwner = true;
    }
    internal unsafe LineScanNativeObject(selriren.LineScanCameraModel* own, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool isDataOwner)
    {
      this.ptr = own;
      this.disposed = false;
      this.isDataOwner = isDataOwner;
    }
    /// <summary>
    /// Internal ownership view; unlike the pointer accessors, it does not check disposal.
    /// </summary>
    internal bool IsDataOwner { [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] get { return this.isDataOwner; } }
    internal unsafe selriren.LineScanCameraModel* GetNativePtr()
    {
      AssertDisposed();
      return this.ptr;
    }
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    internal unsafe selriren.LineScanCameraModel* GetNativeRef()
    {
      AssertDisposed();
      return this.ptr;
    }
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public unsafe System.IntPtr Handle
    {
      get
      {
        AssertDisposed();
        return new System.IntPtr(this.ptr);
      }
    }
    public bool IsDisposed { [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] get { return this.disposed; } }
    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
    {
      if (disposing) { this.disposed = true; this.ReleaseNative(); }
      else
        this.ReleaseNative();
    }
    public void Dispose() { Dispose(true); System.GC.SuppressFinalize(this); }
  }
  /// <summary>
  /// Any-camera wrapper with the same rules; delete receives 112.
  /// </summary>
  public abstract class AnyNativeObject : System.IDisposable
  {
    private unsafe selriren.AnyCameraModel* ptr;
    private bool disposed;
    private bool isDataOwner;
    private unsafe void ReleaseNative()
    {
      selriren.AnyCameraModel* native_object = this.ptr;
      if (native_object != null && this.isDataOwner == true) Module1.delete(native_object, 112UL);
      this.ptr = null;
    }
    protected void AssertDisposed() { if (this.disposed == true) throw new System.ObjectDisposedException(this.GetType().Name); }
    internal unsafe void SetPtr(selriren.AnyCameraModel* new_ptr, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool owner)
    {
      AssertDisposed();
      selriren.AnyCameraModel* old_ptr = this.ptr;
      this.ptr = new_ptr;
      // Differs from the other three wrappers: a null previous pointer is skipped even when owned,
      // so replacing an empty owned wrapper calls no delete.
      if (this.isDataOwner == true && old_ptr != new_ptr) if (old_ptr != null) Module1.delete(old_ptr, 112UL);
      this.isDataOwner = owner;
    }
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public unsafe AnyNativeObject(System.IntPtr ptr, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool ownData)
    {
      this.ptr = ((selriren.AnyCameraModel*) ptr.ToPointer());
      this.disposed = false;
      this.isDataOwner = ownData;
    }
    internal unsafe AnyNativeObject(selriren.AnyCameraModel* own)
    {
      this.ptr = own;
      this.disposed = false;
      this.isDataOwner = true;
    }
    internal unsafe AnyNativeObject(selriren.AnyCameraModel* own, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool isDataOwner)
    {
      this.ptr = own;
      this.disposed = false;
      this.isDataOwner = isDataOwner;
    }
    /// <summary>
    /// Read by AnyCameraModel.op_Assign to choose between copying native contents and sharing the
    /// pointer.
    /// </summary>
    internal bool IsDataOwner { [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] get { return this.isDataOwner; } }
    internal unsafe selriren.AnyCameraModel* GetNativePtr()
    {
      AssertDisposed();
      return this.ptr;
    }
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    internal unsafe selriren.AnyCameraModel* GetNativeRef()
    {
      AssertDisposed();
      return this.ptr;
    }
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public unsafe System.IntPtr Handle
    {
      get
      {
        AssertDisposed();
        return new System.IntPtr(this.ptr);
      }
    }
    public bool IsDisposed { [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] get { return this.disposed; } }
    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
    {
      if (disposing) { this.disposed = true; this.ReleaseNative(); }
      else
        this.ReleaseNative();
    }
    /// <summary>
    /// Public disposal always takes the true path, so a disposed any-camera wrapper throws on every
    /// later pointer accessor.
    /// </summary>
    public void Dispose() { Dispose(true); System.GC.SuppressFinalize(this); }
  }
}
