/*
 * Four concrete camera models read their parameters straight out of native memory at fixed byte
 * offsets. They hand out nested objects, such as lens distortion or the inner model of an
 * any-camera, as non-owning wrappers that point into their own block. Each model compares first by
 * exact runtime type, then by native contents through a per-kind Module1 routine. On explicit
 * disposal, a model releases its own block before disposing the wrapper fields it holds. The
 * any-camera model also reads and sets a type tag and supports assignment that either copies or
 * shares native data.
 */
namespace BravaRex
{
  public partial class TelecentricCameraModel : TelecentricCameraEquatableBase
  {
    private readonly LensDistortion m_distortion;
    /// <summary>
    /// Null-safe static comparison: two nulls are equal; otherwise the left side's typed Equals
    /// decides.
    /// </summary>
    public static bool Equals(TelecentricCameraModel lhs, TelecentricCameraModel rhs) { return lhs == null ? rhs == null : lhs.Equals(rhs); }
    public unsafe bool Equals(TelecentricCameraModel other)
    {
      AssertDisposed();
      if (other == null)
        return false;
      // Null pointers are compared as pointers, so two empty models are equal and one empty model
      // against a filled one is not; otherwise xa compares contents.
      bool result = (GetNativeRef() == null || other.GetNativeRef() == null) ? GetNativeRef() == other.GetNativeRef() : Module1.xa(GetNativeRef(), other.GetNativeRef());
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
      // An exact type match is required before the typed comparison runs.
      return this.GetType() == type && Equals((TelecentricCameraModel)obj);
    }
    // The native block holds the basic parameters (magnification, principal point X and Y as
    // doubles) followed by the lens distortion.
    public unsafe TelecentricCameraBasicParams BasicParams
    {
      get
      {
        AssertDisposed();
        double* native = (double*)this.GetNativePtr();
        var result = new TelecentricCameraBasicParams(native[0], native[1], native[2]);
        System.GC.KeepAlive(this);
        return result;
      }
    }
    public unsafe LensDistortion Distortion
    {
      get
      {
        AssertDisposed();
        var result = new LensDistortion();
        // Offset 24 is the three basic-parameter doubles at 8 bytes each. The wrapper is created
        // with ownership false, so disposing it frees nothing, and it points into this model's
        // block, which must outlive it.
        result.SetPtr((selriren.LensDistortion*)((byte*)this.GetNativePtr() + 24), false);
        return result;
      }
    }
    public void OnTelecentricReserved() { }
    /// <summary>
    /// On explicit disposal the native block is released first and the distortion field afterwards;
    /// the false path only releases this model's native block and leaves managed fields alone.
    /// </summary>
    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected override void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
    {
      // The empty try with the work in finally keeps the cleanup from being cut short by a thread
      // abort, and the inner finally disposes the distortion field even if base disposal throws.
      if (disposing)
        try { }
        finally
        {
          try { base.Dispose(true); }
          finally { m_distortion?.Dispose(); }
        }
      else
        base.Dispose(false);
    }
  }
  public partial class PinholeCameraModel : PinholeCameraEquatableBase
  {
    private readonly LensDistortion m_distortion;
    public static bool Equals(PinholeCameraModel lhs, PinholeCameraModel rhs) { return lhs == null ? rhs == null : lhs.Equals(rhs); }
    public unsafe bool Equals(PinholeCameraModel other)
    {
      AssertDisposed();
      if (other == null)
        return false;
      bool result = (GetNativeRef() == null || other.GetNativeRef() == null) ? GetNativeRef() == other.GetNativeRef() : Module1.wz(GetNativeRef(), other.GetNativeRef());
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
      return this.GetType() == type && Equals((PinholeCameraModel)obj);
    }
    // The native block holds the basic parameters (optional focal length as a flag and a double,
    // principal point X and Y as doubles) followed by the lens distortion.
    public unsafe PinholeCameraBasicParams BasicParams
    {
      get
      {
        AssertDisposed();
        byte* native = (byte*)this.GetNativePtr();
        // Byte 0 acts as a presence flag: a nonzero value reads the focal length from bytes 8 to
        // 15, and zero yields null without reading them.
        double? focalLength = *native != 0 ? *(double*)(native + 8) : null;
        var result = new PinholeCameraBasicParams(focalLength, *(double*)(native + 16), *(double*)(native + 24));
        System.GC.KeepAlive(this);
        return result;
      }
    }
    public unsafe LensDistortion Distortion
    {
      get
      {
        AssertDisposed();
        var result = new LensDistortion();
        // Offset 32 follows the flag slot and three doubles, 4 × 8 bytes; as with the telecentric
        // accessor, the result borrows this model's memory.
        result.SetPtr((selriren.LensDistortion*)((byte*)this.GetNativePtr() + 32), false);
        return result;
      }
    }
    public void OnPinholeReserved() { }
    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected override void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
        try { }
        finally
        {
          try { base.Dispose(true); }
          finally { m_distortion?.Dispose(); }
        }
      else
        base.Dispose(false);
    }
  }
  public partial class LineScanCameraModel : LineScanCameraEquatableBase
  {
    private readonly LensDistortion m_distortion;
    public static bool Equals(LineScanCameraModel lhs, LineScanCameraModel rhs) { return lhs == null ? rhs == null : lhs.Equals(rhs); }
    public unsafe bool Equals(LineScanCameraModel other)
    {
      AssertDisposed();
      if (other == null)
        return false;
      // Line-scan contents compare through xd; pointer handling matches the other models.
      bool result = (GetNativeRef() == null || other.GetNativeRef() == null) ? GetNativeRef() == other.GetNativeRef() : Module1.xd(GetNativeRef(), other.GetNativeRef());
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
      return this.GetType() == type && Equals((LineScanCameraModel)obj);
    }
    public void OnLineScanReserved() { }
    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected override void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
    {
      // Same disposal order as the other models: native block first, then the distortion field.
      if (disposing)
        try { }
        finally
        {
          try { base.Dispose(true); }
          finally { m_distortion?.Dispose(); }
        }
      else
        base.Dispose(false);
    }
  }
  public partial class AnyCameraModel : AnyCameraEquatableBase
  {
    /// <summary>
    /// The three inner-model fields are disposed in Dispose after the base block is released.
    /// </summary>
    private readonly PinholeCameraModel m_pinholeCameraModel;
    private readonly TelecentricCameraModel m_telecentricCameraModel;
    private readonly LineScanCameraModel m_lineScanCameraModel;
    public static bool Equals(AnyCameraModel lhs, AnyCameraModel rhs) { return lhs == null ? rhs == null : lhs.Equals(rhs); }
    public unsafe bool Equals(AnyCameraModel other)
    {
      AssertDisposed();
      if (other == null)
        return false;
      bool result = (GetNativeRef() == null || other.GetNativeRef() == null) ? GetNativeRef() == other.GetNativeRef() : Module1.xe(GetNativeRef(), other.GetNativeRef());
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
      return this.GetType() == type && Equals((AnyCameraModel)obj);
    }
    // The model of the current kind follows the tag in the native block.
    public unsafe PinholeCameraModel PinholeCameraModel
    {
      get
      {
        AssertDisposed();
        var result = new PinholeCameraModel();
        // Both inner-model getters point at byte 8 whatever the tag says, so only the getter that
        // matches Tag yields meaningful data; the int tag occupies the start of the block.
        result.SetPtr((selriren.PinholeCameraModel*)((byte*)this.GetNativePtr() + 8), false);
        return result;
      }
    }
    public unsafe TelecentricCameraModel TelecentricCameraModel
    {
      get
      {
        AssertDisposed();
        var result = new TelecentricCameraModel();
        result.SetPtr((selriren.TelecentricCameraModel*)((byte*)this.GetNativePtr() + 8), false);
        return result;
      }
    }
    public unsafe AnyCameraModelType Tag
    {
      get
      {
        AssertDisposed();
        // The enum is read from a raw int, so a value outside AnyCameraModelType passes through
        // unchanged.
        var result = (AnyCameraModelType)(*((int*)this.GetNativePtr()));
        System.GC.KeepAlive(this);
        return result;
      }
      set
      {
        AssertDisposed();
        selriren.AnyCameraModel* typed_this = this.GetNativePtr();
        // The native switch runs only when the tag changes, so setting the current kind makes no
        // native call.
        if (*((int*)typed_this) != (int)value) Module1.ws(typed_this, (selriren.AnyCameraModelType.Type)value);
        System.GC.KeepAlive(this);
      }
    }
    [System.Runtime.CompilerServices.SpecialName]
    public unsafe void op_Assign(AnyCameraModel rhs)
    {
      AssertDisposed();
      // When the right side owns its block, cnd copies its contents into this model's existing
      // block. When it borrows, this model shares that pointer without ownership, and SetPtr
      // deletes this model's previous block if it owned a different one.
      if (rhs.IsDataOwner == true)
      { selriren.AnyCameraModel* native_rhs = rhs.GetNativeRef(); Module1.cnd(this.GetNativeRef(), native_rhs); }
      else
        this.SetPtr(rhs.GetNativePtr(), false);
    }
    public void OnAnyReserved() { }
    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected override void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
        try { }
        finally
        {
          // Each dispose sits in its own finally, so the base block and then the line-scan,
          // telecentric and pinhole fields are all disposed even if an earlier step throws.
          try { base.Dispose(true); }
          finally
          {
            try { m_lineScanCameraModel?.Dispose(); }
            finally
            {
              try { m_telecentricCameraModel?.Dispose(); }
              finally { m_pinholeCameraModel?.Dispose(); }
            }
          }
        }
      else
        base.Dispose(false);
    }
  }
}
