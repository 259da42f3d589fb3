/*
 * Wraps native coordinate-transform and KNN-model objects behind managed handle classes, and
 * defines small value structs for axis scales, intensity thresholds, intervals and labeled points.
 * Each handle class keeps a raw pointer plus a disposed flag and an ownership flag, and checks the
 * disposed flag before handing out the pointer. Equality on the handles compares native contents
 * through Module1 calls, while their hash codes come from the runtime type alone, so equal objects
 * hash alike. The value structs compare field by field. A double list family exposes a native
 * array through IList<double>, with a read-only subclass and an enumerator over the same array.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;
using System.ComponentModel;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Collections;
using System.Drawing;

namespace BravaRex
{
    [DebuggerDisplay("RowScale={RowScale}, ColumnScale={ColumnScale}, IsDefault={IsDefault}")]
    public partial struct ImageLocationCoordinateTransform
    {
        public ImageLocationCoordinateTransform(
            double rowScale,
            double columnScale
        )
        {
            m_rowScale = rowScale;
            m_columnScale = columnScale;
        }

        public double ColumnScale { get { return m_columnScale; } set { m_columnScale = value; } }

        public bool IsDefault
        {
            [return: MarshalAs(UnmanagedType.I1)]
            get
            {
                // Compares against the static Default through the field-wise Equals, so it follows
                // double.Equals semantics rather than operator ==.
                var default_value = Default;
                return Equals(default_value);
            }
        }

        public double RowScale { get { return m_rowScale; } set { m_rowScale = value; } }

        [return: MarshalAs(UnmanagedType.I1)]
        public static bool Equals(
            ImageLocationCoordinateTransform lhs,
            ImageLocationCoordinateTransform rhs
        )
        {
            return lhs.Equals(rhs);
        }

        [return: MarshalAs(UnmanagedType.I1)]
        public bool Equals(
            ImageLocationCoordinateTransform other
        )
        {
            // Uses double.Equals, under which NaN equals NaN: two transforms with RowScale NaN and
            // ColumnScale 1.0 are equal here but not through operator ==, which uses IEEE ==.
            return (
                m_rowScale.Equals(other.m_rowScale)
                &&
                m_columnScale.Equals(other.m_columnScale)
            );
        }

        [return: MarshalAs(UnmanagedType.I1)]
        public override bool Equals(
            object obj
        )
        {
            // The null test runs before GetType so a null argument returns false instead of
            // throwing; a boxed value of any other type fails the exact type match below.
            if (obj == null)
            {
                return false;
            }

            var type = obj.GetType();
            if (GetType() != type)
            {
                return false;
            }

            return Equals((ImageLocationCoordinateTransform)obj);
        }

        public override int GetHashCode()
        {
            // XOR of the two field hashes, so equal fields cancel: (2.0, 2.0) and (3.0, 3.0) both
            // hash to 0. This is allowed because only equal values are required to share a hash.
            return (
                m_rowScale.GetHashCode()
                ^
                m_columnScale.GetHashCode()
            );
        }

        [return: MarshalAs(UnmanagedType.I1)]
        public static bool operator ==(
            ImageLocationCoordinateTransform lhs,
            ImageLocationCoordinateTransform rhs
        )
        {
            // Plain IEEE comparison, so a NaN in either scale makes the operator return false even
            // for a transform compared with itself.
            return (
                lhs.m_rowScale == rhs.m_rowScale
                &&
                lhs.m_columnScale == rhs.m_columnScale
            );
        }

        [return: MarshalAs(UnmanagedType.I1)]
        public static bool operator !=(
            ImageLocationCoordinateTransform lhs,
            ImageLocationCoordinateTransform rhs
        )
        {
            // Defined as the negation of ==, so the two operators always give opposite answers,
            // NaN cases included.
            return (
                (lhs == rhs) ? false : true
            );
        }

        public override string ToString()
        {
            // string.Format without a format provider uses the current culture, so a scale of 1.5
            // may print as "1,5" on a comma-decimal system.
            return string.Format(
                "{0}, {1}",
                RowScale,
                ColumnScale
            );
        }

        private double m_rowScale;
        private double m_columnScale;
    }

    public abstract partial class NativeObjectBase4 : IDisposable
    {
        /// <summary>
        /// Reinterprets an untyped handle as a native transform pointer. ownData is stored as given
        /// and later read through IsDataOwner by op_Assign in the derived transform class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public NativeObjectBase4(
            IntPtr ptr,
            [MarshalAs(UnmanagedType.Bool)]
            bool ownData
        )
        {
            unsafe
            {
                this.ptr = (selriren.ImageValueCoordinateTransform*)ptr.ToPointer();
                disposed = false;
                isDataOwner = ownData;
            }
        }

        /// <summary>
        /// The pointer-only constructor marks the wrapper as the owner of the native object it
        /// receives.
        /// </summary>
        internal unsafe NativeObjectBase4(
            selriren.ImageValueCoordinateTransform* own
        )
        {
            ptr = own;
            disposed = false;
            isDataOwner = true;
        }

        internal unsafe NativeObjectBase4(
            selriren.ImageValueCoordinateTransform* own,
            [MarshalAs(UnmanagedType.Bool)]
            bool isDataOwner
        )
        {
            ptr = own;
            disposed = false;
            this.isDataOwner = isDataOwner;
        }

        /// <summary>
        /// Every pointer accessor calls this first, so any access after Dispose(true) throws
        /// ObjectDisposedException carrying the concrete type name.
        /// </summary>
        protected void AssertDisposed()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal unsafe selriren.ImageValueCoordinateTransform* GetNativeRef()
        {
            AssertDisposed();
            return ptr;
        }
        
        /// <summary>
        /// Exposes the raw pointer as an IntPtr. Like the internal accessors, it throws once the
        /// wrapper has been disposed through the public Dispose.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe IntPtr Handle { get { AssertDisposed();return new IntPtr(ptr); } }

        public bool IsDisposed
        {
            [return: MarshalAs(UnmanagedType.Bool)]
            get { return disposed; }
        }

        internal bool IsDataOwner
        {
            [return: MarshalAs(UnmanagedType.Bool)]
            get
            {
                return isDataOwner;
            }
        }

        /// <summary>
        /// On the disposing path the flag is set before cef runs, so later accessors throw. The
        /// non-disposing path calls cef without changing the flag.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(
            [MarshalAs(UnmanagedType.Bool)]
            bool disposing
        )
        {
            if (disposing)
            {
                disposed = true;
                cef();
                return;
            }

            cef();
        }

        /// <summary>
        /// Disposes explicitly and then suppresses finalization, so the non-disposing path does not
        /// run a second time for this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        internal unsafe selriren.ImageValueCoordinateTransform* GetNativePtr()
        {
            AssertDisposed();
            return ptr;
        }

        /// <summary>
        /// Raw native pointer. It stays null-able, and the equality code below treats a null
        /// pointer as a valid state.
        /// </summary>
        private unsafe selriren.ImageValueCoordinateTransform* ptr;
        private bool disposed;
        private bool isDataOwner;


    }

    /// <summary>
    /// Adds no behavior. It only forwards all three constructor forms to the handle base.
    /// </summary>
    public abstract class NativeValueObjectBase : NativeObjectBase4
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        public NativeValueObjectBase(
            IntPtr ptr,
            [MarshalAs(UnmanagedType.Bool)]
            bool ownData
        ) : base(ptr, ownData)
        {
        }

        internal unsafe NativeValueObjectBase(
            selriren.ImageValueCoordinateTransform* own,
            [MarshalAs(UnmanagedType.Bool)]
            bool isDataOwner
        ) : base(own, isDataOwner)
        {
        }

        internal unsafe NativeValueObjectBase(
            selriren.ImageValueCoordinateTransform* own
        ) : base(own)
        {
        }
    }

    /// <summary>
    /// Base for transform wrappers whose equality is decided by the native objects rather than by
    /// reference.
    /// </summary>
    public abstract class NativeTransformBase : NativeValueObjectBase
    {
        internal unsafe NativeTransformBase(
            selriren.ImageValueCoordinateTransform* native
        ) : base(native)
        {
        }

        /// <summary>
        /// Decides equality in three cases. If both pointers are null, the result is true. If both
        /// are non-null, the result comes from the native comparison. If only one is null, the
        /// result is false.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Bool)]
        public unsafe override bool Equals(
            object other
        )
        {
            AssertDisposed();

            if (other == null)
            {
                return false;
            }

            
            // Accepts any NativeObjectBase4, not only this exact type, so wrappers of different
            // subclasses compare by native contents alone.
            var otherRef = other as NativeObjectBase4;
            if (otherRef == null)
            {
                return false;
            }

            if (GetNativePtr() == null && otherRef.GetNativePtr() == null)
            {
                return true;
            }

            if (GetNativePtr() != null && otherRef.GetNativePtr() != null)
            {
                // Both pointers are non-null here, so the native comparison receives two live
                // objects.
                var tmp = Module1.ahs(
                    this.GetNativeRef(),
                    otherRef.GetNativeRef()
                );
                // KeepAlive holds both wrappers reachable until the native call returns, so
                // neither can be finalized and release its native object while the call still
                // reads it.
                GC.KeepAlive(this);
                GC.KeepAlive(otherRef);
                return tmp;
            }

            GC.KeepAlive(this);

            return false;
        }

        /// <summary>
        /// Returns the type's hash, so every instance of one type shares a hash code. This keeps it
        /// consistent with a content-based Equals without reading native data.
        /// </summary>
        public override int GetHashCode()
        {
            AssertDisposed();
            return GetType().GetHashCode();
        }
    }

    [DebuggerDisplay("ChannelIndex={ChannelIndex}, Scale={Scale}")]
    public partial class ImageValueCoordinateTransform : NativeTransformBase
    {
        /// <summary>
        /// Null-safe static form: two nulls are equal, and a null on one side only is unequal.
        /// </summary>
        [return: MarshalAs(UnmanagedType.I1)]
        public static bool Equals(
            ImageValueCoordinateTransform lhs,
            ImageValueCoordinateTransform rhs
        )
        {
            return (lhs == null) ? rhs == null : lhs.Equals(rhs);
        }

        [return: MarshalAs(UnmanagedType.I1)]
        public unsafe bool Equals(
            ImageValueCoordinateTransform other
        )
        {
            unsafe
            {
                AssertDisposed();

                if (other == null)
                {
                    return false;
                }

                // If either pointer is null, the result falls back to pointer identity, so two
                // wrappers that both hold null are equal. Otherwise Module1.ahs compares the
                // native contents.
                var tmp = (this.GetNativeRef() == null || other.GetNativeRef() == null) ? this.GetNativeRef() == other.GetNativeRef() :
                    Module1.ahs(
                    this.GetNativeRef(),
                    other.GetNativeRef()
                );

                GC.KeepAlive(this);
                GC.KeepAlive(other);
                return tmp;
            }
        }

        [return: MarshalAs(UnmanagedType.I1)]
        public override bool Equals(
            object obj
        )
        {
            // Unlike the base override, this requires the exact runtime type, so a different
            // subclass with identical native data compares unequal here.
            AssertDisposed();

            if (obj == null)
            {
                return false;
            }

            var type = obj.GetType();
            if (GetType() != type)
            {
                return false;
            }

            return Equals((ImageValueCoordinateTransform)obj);
        }
        
        /// <summary>
        /// Write-only. It stores the value as an int at the start of the native object, going
        /// through GetNativePtr, which also checks disposal.
        /// </summary>
        public int ChannelIndex
        {
            set
            {
                unsafe
                {
                    AssertDisposed();
                    *(int*)GetNativePtr() = value;
                    GC.KeepAlive(this);
                }
            }
        }


        [SpecialName]
        public unsafe void op_Assign(ImageValueCoordinateTransform rhs)
        {
            unsafe
            {
                AssertDisposed();

                if (rhs.IsDataOwner)
                {
                    var rhsp = rhs.GetNativeRef();
                    Module1.aho(GetNativeRef(), rhsp);
                }
                else
                {
                    SetPtr(rhs.GetNativePtr(), false);
                }
            }
        }

        private System.Collections.Generic.IReadOnlyList<double> m_invalidValues;
    }

partial class NativeDoubleList : IList<double>
{
  /// <summary>
  /// Keeps the given native array pointer as is. The list reads and writes through it, and no copy
  /// is made.
  /// </summary>
  public unsafe NativeDoubleList(NativeAtl.NativeRecordF* nativeArray)
  {
    this.nativeArray = nativeArray;
  }

  /// <summary>
  /// The base list reports itself as writable; ReadOnlyNativeDoubleList overrides this to true.
  /// </summary>
  public virtual bool IsReadOnly
  {
    [return: MarshalAs(UnmanagedType.I1)]
    get
    {
      return false;
    }
  }

  [return: MarshalAs(UnmanagedType.I1)]
  public virtual bool Contains(double value)
  {
    // Relies on IndexOf returning -1 for a missing value.
    return this.IndexOf(value) != -1;
  }

  /// <summary>
  /// Each call builds a fresh enumerator over the same native array, so several enumerations can
  /// run side by side with their own positions.
  /// </summary>
  public virtual unsafe IEnumerator<double> GetEnumerator()
  {
    return new NativeDoubleEnumerator(this.nativeArray);
  }

  [return: MarshalAs(UnmanagedType.I1)]
  public virtual bool Remove(double value)
  {
    // Removes only when the found index lies in 0..Count-1. A missing value returns -1 and yields
    // false without touching the list.
    int index = this.IndexOf(value);
    if (index >= 0 && index < this.Count)
    {
      this.RemoveAt(index);
      return true;
    }
    else
      return false;
  }

    /// <summary>
    /// The non-generic IEnumerable path is routed through this virtual method, so a subclass can
    /// override both enumeration paths in one place.
    /// </summary>
    public virtual unsafe IEnumerator GetNonGenericEnumerator()
    {
        return new NativeDoubleEnumerator(this.nativeArray);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetNonGenericEnumerator();
    }
    
  /// <summary>
  /// Exposes the same pointer the list was built with.
  /// </summary>
  public unsafe NativeAtl.NativeRecordF* NativeArray
  {
    get
    {
      return this.nativeArray;
    }
  }
  
  private unsafe NativeAtl.NativeRecordF* nativeArray;
}

/// <summary>
/// Read-only view: reads go to the base list, and every mutator throws InvalidOperationException.
/// </summary>
class ReadOnlyNativeDoubleList : NativeDoubleList, IReadOnlyList<double>
{
  /// <summary>
  /// Single place that builds the exception, so all blocked mutators report the same message.
  /// </summary>
  private Exception GetModifyException()
  {
    return new System.InvalidOperationException("Read-only list modifications are forbidden.");
  }
  
  public unsafe ReadOnlyNativeDoubleList(NativeAtl.NativeRecordF* nativeArray) : base(nativeArray)
  {
  }

  public override double this[int index]
  {
    get
    {
      // Reads pass straight to the base indexer. Only the setter is blocked.
      return base[index];
    }
    set
    {
      throw GetModifyException();
    }
  }

  public override bool IsReadOnly
  {
    [return: MarshalAs(UnmanagedType.I1)]
    get
    {
      return true;
    }
  }

  public override void Add(double value)
  {
    throw GetModifyException();
  }

  public override void AddRange(IEnumerable<double> values)
  {
    throw GetModifyException();
  }

  public override void Clear()
  {
    throw GetModifyException();
  }

  public override void Insert(int index, double value)
  {
    throw GetModifyException();
  }

  [return: MarshalAs(UnmanagedType.I1)]
  public override bool Remove(double value)
  {
    throw GetModifyException();
  }

  public override void RemoveAt(int index)
  {
    throw GetModifyException();
  }
}

partial class NativeDoubleEnumerator : IEnumerator<double>, IEnumerator
{
  /// <summary>
  /// Puts the position back before the first element. This is allowed only while the enumerator is
  /// not disposed.
  /// </summary>
  public virtual void Reset()
  {
    if (this.isDisposed)
      throw new ObjectDisposedException("Enumerator");
    this.index = -1;
  }

  /// <summary>
  /// Returns the cached current field. The value is not read from the native array at this point.
  /// </summary>
  public virtual double Current
  {
    get
    {
      if (this.isDisposed)
        throw new ObjectDisposedException("Enumerator");
      return this.current;
    }
  }

  object IEnumerator.Current
  {
    get
    {
      if (this.isDisposed)
        throw new ObjectDisposedException("Enumerator");
      return this.Current;
    }
  }

  /// <summary>
  /// Starts before the first element. It marks the enumerator as not owning the array, since the
  /// array belongs to the list that created it.
  /// </summary>
  public unsafe NativeDoubleEnumerator(NativeAtl.NativeRecordF* nativeArray)
  {
    this.index = -1;
    this.nativeArray = nativeArray;
    this.isDisposed = false;
    this.arrayOwner = false;
  }

  /// <summary>
  /// Sets the disposed flag first and clears the pointer in every case. The native array is
  /// destroyed and deleted only when arrayOwner is set, which this constructor never does.
  /// </summary>
  private unsafe void DestroyNative()
  {
    this.isDisposed = true;
    if (this.arrayOwner)
    {
      var native = this.nativeArray;
      if (native != null)
      {
        Module1.ahl(native);
        Module1.delete(native, 16UL);
      }
    }
    this.nativeArray = null;
  }

  private void AssertDisposed()
  {
    if (this.isDisposed)
      throw new ObjectDisposedException("Enumerator");
  }

  /// <summary>
  /// Both branches do the same work, so disposal and finalization release resources the same way.
  /// </summary>
  [HandleProcessCorruptedStateExceptions]
  protected virtual void Dispose([MarshalAs(UnmanagedType.I1)] bool disposing)
  {
    if (disposing)
    {
      this.DestroyNative();
    }
    else
    {
      this.DestroyNative();
    }
  }

  public void Dispose()
  {
    this.Dispose(true);
    GC.SuppressFinalize(this);
  }

  /// <summary>
  /// Position in the array. A value of -1 means enumeration has not started or was reset.
  /// </summary>
  private int index;
  private unsafe NativeAtl.NativeRecordF* nativeArray;
  private double current;
  private bool isDisposed;
  private bool arrayOwner;
};
}

namespace BravaRex
{
    [DebuggerDisplay("MinIntensity={MinIntensity}, MaxIntensity={MaxIntensity}, Hysteresis={Hysteresis}, IsDefault={IsDefault}")]
    public partial struct IntensityThresholdParams
    {
        /// <summary>
        /// A null minimum or maximum is stored as given. Hysteresis is a plain float and always has
        /// a value.
        /// </summary>
        public IntensityThresholdParams(
            System.Nullable<float> minIntensity,
            System.Nullable<float> maxIntensity,
            float hysteresis
        )
        {
            m_minIntensity = minIntensity;
            m_maxIntensity = maxIntensity;
            m_hysteresis = hysteresis;
        }

        public float Hysteresis { get { return m_hysteresis; } set { m_hysteresis = value; } }

        public bool IsDefault
        {
            [return: MarshalAs(UnmanagedType.I1)]
            get
            {
                var default_value = Default;
                return Equals(default_value);
            }
        }

        public System.Nullable<float> MaxIntensity { get { return m_maxIntensity; } set { m_maxIntensity = value; } }

        public System.Nullable<float> MinIntensity { get { return m_minIntensity; } set { m_minIntensity = value; } }

        [return: MarshalAs(UnmanagedType.I1)]
        public static bool Equals(
            IntensityThresholdParams lhs,
            IntensityThresholdParams rhs
        )
        {
            return lhs.Equals(rhs);
        }

        [return: MarshalAs(UnmanagedType.I1)]
        public bool Equals(
            IntensityThresholdParams other
        )
        {
            // Nullable<float>.Equals treats two nulls as equal and null against a value as
            // unequal. float.Equals treats NaN as equal to NaN.
            return (
                m_minIntensity.Equals(other.m_minIntensity)
                &&
                m_maxIntensity.Equals(other.m_maxIntensity)
                &&
                m_hysteresis.Equals(other.m_hysteresis)
            );
        }

        [return: MarshalAs(UnmanagedType.I1)]
        public override bool Equals(
            object obj
        )
        {
            if (obj == null)
            {
                return false;
            }

            var type = obj.GetType();
            if (GetType() != type)
            {
                return false;
            }

            return Equals((IntensityThresholdParams)obj);
        }

        public override int GetHashCode()
        {
            // A null Nullable<float> hashes to 0, so for example (null, null, h) hashes the same
            // as the hysteresis alone.
            return (
                m_hysteresis.GetHashCode()
                ^
                m_maxIntensity.GetHashCode()
                ^
                m_minIntensity.GetHashCode()
            );
        }

        [return: MarshalAs(UnmanagedType.I1)]
        public static bool operator ==(
            IntensityThresholdParams lhs,
            IntensityThresholdParams rhs
        )
        {
            // Nullable fields use Equals, but hysteresis uses ==. A NaN hysteresis on both sides
            // therefore makes == false while Equals stays true.
            return (
                lhs.m_minIntensity.Equals(rhs.m_minIntensity)
                &&
                lhs.m_maxIntensity.Equals(rhs.m_maxIntensity)
                &&
                lhs.m_hysteresis == rhs.m_hysteresis
            );
        }

        [return: MarshalAs(UnmanagedType.I1)]
        public static bool operator !=(
            IntensityThresholdParams lhs,
            IntensityThresholdParams rhs
        )
        {
            return (
                (lhs == rhs) ? false : true
            );
        }

        public override string ToString()
        {
            // A null bound formats as an empty string. With a '.' decimal culture, (null, 255,
            // 0.5) prints as ", 255, 0.5".
            return string.Format(
                "{0}, {1}, {2}",
                MinIntensity,
                MaxIntensity,
                Hysteresis
            );
        }

        private Nullable<float> m_minIntensity;
        private Nullable<float> m_maxIntensity;
        private float m_hysteresis;
    }
    
    [DebuggerDisplay("Begin={Begin}, End={End}, Center={Center}, Width={Width}")]
    public partial struct Interval
    {
        /// <summary>
        /// Stores both ends as given, with no ordering check, so Begin may exceed End.
        /// </summary>
        public Interval(
            float begin,
            float end
        )
        {
            m_begin = begin;
            m_end = end;
        }

        public float Begin { get { return m_begin; } set { m_begin = value; } }

        public float End { get { return m_end; } set { m_end = value; } }

        [return: MarshalAs(UnmanagedType.I1)]
        public static bool Equals(
            Interval lhs,
            Interval rhs
        )
        {
            return lhs.Equals(rhs);
        }

        [return: MarshalAs(UnmanagedType.I1)]
        public bool Equals(
            Interval other
        )
        {
            // Uses float.Equals, so NaN ends compare equal here, unlike with operator ==.
            return (
                m_begin.Equals(other.m_begin)
                &&
                m_end.Equals(other.m_end)
            );
        }

        [return: MarshalAs(UnmanagedType.I1)]
        public override bool Equals(
            object obj
        )
        {
            if (obj == null)
            {
                return false;
            }

            var type = obj.GetType();
            if (GetType() != type)
            {
                return false;
            }

            return Equals((Interval)obj);
        }

        public override int GetHashCode()
        {
            // XOR of the two ends. An interval such as (1, 1) hashes to 0, as does any interval
            // whose ends are equal.
            return (
                m_begin.GetHashCode()
                ^
                m_end.GetHashCode()
            );
        }

        [return: MarshalAs(UnmanagedType.I1)]
        public static bool operator ==(
            Interval lhs,
            Interval rhs
        )
        {
            // IEEE comparison of both ends. It disagrees with Equals only when an end is NaN.
            return (
                lhs.m_begin == rhs.m_begin
                &&
                lhs.m_end == rhs.m_end
            );
        }

        [return: MarshalAs(UnmanagedType.I1)]
        public static bool operator !=(
            Interval lhs,
            Interval rhs
        )
        {
            return (
                (lhs == rhs) ? false : true
            );
        }

        public override string ToString()
        {
            // Formatting uses the current culture, as in the other ToString overrides here.
            return string.Format(
                "{0}, {1}",
                Begin,
                End
            );
        }

        private float m_begin;
        private float m_end;
    }
}

namespace BravaRex
{
    /// <summary>
    /// Manages a native KNN model pointer with disposed and ownership flags. It destructs and
    /// deletes the model only when this handle owns it, either on disposal or when the pointer is
    /// replaced through SetPtr.
    /// </summary>
    public abstract class NativeModelHandle : IDisposable
    {
        /// <summary>
        /// Reinterprets an untyped handle as a KNN model pointer. ownData decides whether disposal
        /// will free it.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public NativeModelHandle(
            IntPtr ptr,
            [MarshalAs(UnmanagedType.Bool)]
            bool ownData
        )
        {
            unsafe
            {
                this.ptr = (selriren.KNNModel*)ptr.ToPointer();
                disposed = false;
                isDataOwner = ownData;
            }
        }

        /// <summary>
        /// The pointer-only constructor takes ownership, so Dispose will destruct and delete this
        /// model.
        /// </summary>
        internal unsafe NativeModelHandle(
            selriren.KNNModel* own
        )
        {
            ptr = own;
            disposed = false;
            isDataOwner = true;
        }

        internal unsafe NativeModelHandle(
            selriren.KNNModel* own,
            [MarshalAs(UnmanagedType.Bool)]
            bool isDataOwner
        )
        {
            ptr = own;
            disposed = false;
            this.isDataOwner = isDataOwner;
        }

        /// <summary>
        /// Swaps in a new pointer and ownership flag. If this handle owned a different, non-null
        /// old pointer, that model is destructed and deleted. Example: owning A and calling
        /// SetPtr(B, false) frees A, stores B, and leaves B unowned.
        /// </summary>
        internal unsafe void SetPtr(
            selriren.KNNModel* new_ptr,
            [MarshalAs(UnmanagedType.Bool)]
            bool owner
        )
        {
            AssertDisposed();
            var old_ptr = this.ptr;
            this.ptr = new_ptr;
            // Freeing is skipped when the new pointer equals the old one, so reassigning the same
            // pointer cannot free a model still in use.
            if (isDataOwner && old_ptr != new_ptr && old_ptr != null)
            {
                Module1.DestructKNNModel(old_ptr);
                Module1.delete(old_ptr, 8UL);
            }
            // Ownership is updated only after the old pointer is handled, because the freeing test
            // above must read the previous ownership.
            this.isDataOwner = owner;
        }

        protected void AssertDisposed()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal unsafe selriren.KNNModel* GetNativeRef()
        {
            AssertDisposed();
            return ptr;
        }
        
        [EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe IntPtr Handle { get { AssertDisposed();return new IntPtr(ptr); } }

        public bool IsDisposed
        {
            [return: MarshalAs(UnmanagedType.Bool)]
            get { return disposed; }
        }

        internal bool IsDataOwner
        {
            [return: MarshalAs(UnmanagedType.Bool)]
            get
            {
                return isDataOwner;
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(
            [MarshalAs(UnmanagedType.Bool)]
            bool disposing
        )
        {
            // The disposing path sets the flag first, so later accessors throw. Both paths then
            // release the model through FreeNative.
            if (disposing)
            {
                disposed = true;
                FreeNative();
                return;
            }

            FreeNative();
        }

        /// <summary>
        /// Clears the pointer after freeing, so a second call finds null and does nothing. Calling
        /// Dispose twice therefore frees the model once.
        /// </summary>
        private void FreeNative()
        {
            unsafe
            {
                selriren.KNNModel* ptrToFree = this.ptr;
                if (ptrToFree != null && isDataOwner)
                {
                    Module1.DestructKNNModel(ptrToFree);
                    Module1.delete(ptrToFree, 8UL);
                }
                ptr = null;
            }
        }

        /// <summary>
        /// Explicit disposal followed by SuppressFinalize, so the model is not released again on
        /// the finalizer path.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        internal unsafe selriren.KNNModel* GetNativePtr()
        {
            AssertDisposed();
            return ptr;
        }

        private unsafe selriren.KNNModel* ptr;
        private bool disposed;
        private bool isDataOwner;


    }

    /// <summary>
    /// Adds no behavior. It only forwards all three constructor forms to NativeModelHandle.
    /// </summary>
    public abstract class NativeModelWrapper : NativeModelHandle
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        public NativeModelWrapper(
            IntPtr ptr,
            [MarshalAs(UnmanagedType.Bool)]
            bool ownData
        ) : base(ptr, ownData)
        {
        }

        internal unsafe NativeModelWrapper(
            selriren.KNNModel* own,
            [MarshalAs(UnmanagedType.Bool)]
            bool isDataOwner
        ) : base(own, isDataOwner)
        {
        }

        internal unsafe NativeModelWrapper(
            selriren.KNNModel* own
        ) : base(own)
        {
        }
    }

    /// <summary>
    /// Base for KNN model wrappers whose equality is decided by native contents through
    /// Module1.TestKNNModelEqual.
    /// </summary>
    public abstract class NativeModelObject : NativeModelWrapper
    {
        internal unsafe NativeModelObject(
            selriren.KNNModel* native
        ) : base(native)
        {
        }

        /// <summary>
        /// Same three cases as the transform base: both pointers null gives true, both non-null
        /// defers to the native test, and a mix gives false. Any NativeModelHandle is accepted as
        /// the other side.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Bool)]
        public unsafe override bool Equals(
            object other
        )
        {
            AssertDisposed();

            if (other == null)
            {
                return false;
            }

            
            var otherRef = other as NativeModelHandle;
            if (otherRef == null)
            {
                return false;
            }

            if (GetNativePtr() == null && otherRef.GetNativePtr() == null)
            {
                return true;
            }

            if (GetNativePtr() != null && otherRef.GetNativePtr() != null)
            {
                var tmp = Module1.TestKNNModelEqual(
                    this.GetNativeRef(),
                    otherRef.GetNativeRef()
                );
                // Keeps both wrappers reachable until the native comparison has returned.
                GC.KeepAlive(this);
                GC.KeepAlive(otherRef);
                return tmp;
            }

            GC.KeepAlive(this);

            return false;
        }

        /// <summary>
        /// Type-based hash, consistent with content equality because equal models always share a
        /// type hash.
        /// </summary>
        public override int GetHashCode()
        {
            AssertDisposed();
            return GetType().GetHashCode();
        }
    }

    public partial class KNNModel : NativeModelObject
    {
        [return: MarshalAs(UnmanagedType.I1)]
        public static bool Equals(
            KNNModel lhs,
            KNNModel rhs
        )
        {
            // Null-safe static form: two nulls are equal, and a single null is unequal.
            return (lhs == null) ? rhs == null : lhs.Equals(rhs);
        }

        [return: MarshalAs(UnmanagedType.I1)]
        public unsafe bool Equals(
            KNNModel other
        )
        {
            unsafe
            {
                AssertDisposed();

                if (other == null)
                {
                    return false;
                }

                // A null pointer on either side falls back to pointer identity. Otherwise the
                // native test decides.
                var tmp = (this.GetNativeRef() == null || other.GetNativeRef() == null) ? this.GetNativeRef() == other.GetNativeRef() :
                    Module1.TestKNNModelEqual(
                    this.GetNativeRef(),
                    other.GetNativeRef()
                );

                GC.KeepAlive(this);
                GC.KeepAlive(other);
                return tmp;
            }
        }

        [return: MarshalAs(UnmanagedType.I1)]
        public override bool Equals(
            object obj
        )
        {
            // Requires the exact runtime type before comparing native contents.
            AssertDisposed();

            if (obj == null)
            {
                return false;
            }

            var type = obj.GetType();
            if (GetType() != type)
            {
                return false;
            }

            return Equals((KNNModel)obj);
        }

        [SpecialName]
        public unsafe void op_Assign(KNNModel rhs)
        {
            unsafe
            {
                AssertDisposed();

                if (rhs.IsDataOwner)
                {
                    var rhsp = rhs.GetNativeRef();
                    Module1.CopyKNNModel(rhsp, GetNativeRef());
                }
                else
                {
                    SetPtr(rhs.GetNativePtr(), false);
                }
            }
        }
    }
}

namespace BravaRex
{
    [DebuggerDisplay("Label={Label}, IsDefault={IsDefault}")]
    public partial struct LabeledPoint2D
    {
        /// <summary>
        /// Pairs a point with an integer label, stored as given.
        /// </summary>
        public LabeledPoint2D(
            Point2D point,
            int label
        )
        {
            m_point = point;
            m_label = label;
        }

        public bool IsDefault
        {
            [return: MarshalAs(UnmanagedType.I1)]
            get
            {
                // Compares against the static Default through the field-wise Equals.
                var default_value = Default;
                return Equals(default_value);
            }
        }

        public int Label { get { return m_label; } set { m_label = value; } }

        public Point2D Point { get { return m_point; } set { m_point = value; } }

        [return: MarshalAs(UnmanagedType.I1)]
        public static bool Equals(
            LabeledPoint2D lhs,
            LabeledPoint2D rhs
        )
        {
            return lhs.Equals(rhs);
        }

        [return: MarshalAs(UnmanagedType.I1)]
        public bool Equals(
            LabeledPoint2D other
        )
        {
            // Point equality depends on Point2D.Equals. The label is compared as a plain int.
            return (
                m_point.Equals(other.m_point)
                &&
                m_label.Equals(other.m_label)
            );
        }

        [return: MarshalAs(UnmanagedType.I1)]
        public override bool Equals(
            object obj
        )
        {
            if (obj == null)
            {
                return false;
            }

            var type = obj.GetType();
            if (GetType() != type)
            {
                return false;
            }

            return Equals((LabeledPoint2D)obj);
        }

        public override int GetHashCode()
        {
            // XOR of the point hash and the label hash.
            return (
                m_point.GetHashCode()
                ^
                m_label.GetHashCode()
            );
        }

        [return: MarshalAs(UnmanagedType.I1)]
        public static bool operator ==(
            LabeledPoint2D lhs,
            LabeledPoint2D rhs
        )
        {
            // Uses Point2D's == operator, so it may differ from Equals wherever Point2D's operator
            // and Equals differ.
            return (
                lhs.m_point == rhs.m_point
                &&
                lhs.m_label == rhs.m_label
            );
        }

        [return: MarshalAs(UnmanagedType.I1)]
        public static bool operator !=(
            LabeledPoint2D lhs,
            LabeledPoint2D rhs
        )
        {
            return (
                (lhs == rhs) ? false : true
            );
        }

        public override string ToString()
        {
            // Formats the point through its own ToString, followed by the label.
            return string.Format(
                "{0}, {1}",
                Point,
                Label
            );
        }

        private Point2D m_point;
        private int m_label;
    }
}
