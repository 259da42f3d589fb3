using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BravaRex {
	/// <summary>
	/// Projection from 2-D image point to real 3-D point
	/// </summary>
	[DebuggerDisplay("Offset={Offset}, LocationCoordinateTransform={LocationCoordinateTransform}")]
	public partial class PointCloudCoordinateTransform : ComparableCoordinateTransform {

		/// <summary>
		/// Holds the optional value transform as a nullable reference.
		/// </summary>
		private INullable<ImageValueCoordinateTransform> m_valueCoordinateTransform;

		/// <summary>
		/// Determines whether the specified PointCloudCoordinateTransform instances are equal
		/// </summary>
		/// <param name="lhs">Left-hand side</param>
		/// <param name="rhs">Right-hand side</param>
		/// <returns>true if the specified PointCloudCoordinateTransform instances are equal, otherwise false</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool Equals(PointCloudCoordinateTransform lhs, PointCloudCoordinateTransform rhs) {
			// A null left side equals only a null right side.
			return ((null == lhs) ? (null == rhs) : lhs.Equals(rhs));
		}

		/// <summary>
		/// Determines whether the specified PointCloudCoordinateTransform instances are equal
		/// </summary>
		/// <returns>true if the specified PointCloudCoordinateTransform instances are equal, otherwise false</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool Equals(PointCloudCoordinateTransform other) {
			AssertDisposed();
			if (null == other) {
				return false;
			}
			selriren.PointCloudCoordinateTransform* lhs = GetNativeRef();
			bool result;
			selriren.PointCloudCoordinateTransform* rhs = other.GetNativeRef();
			result = (lhs == null || rhs == null) ? lhs == rhs : NativeModule.PointCloudCoordinateTransformEquals(lhs, rhs);
			// Keeps both wrappers reachable until the native comparison returns.
			GC.KeepAlive(this);
			GC.KeepAlive(other);
			return result;
		}

		/// <summary>
		/// Determines whether the specified PointCloudCoordinateTransform instances are equal
		/// </summary>
		/// <param name="obj">Object to compare to current object</param>
		/// <returns>true if the specified PointCloudCoordinateTransform instances are equal, otherwise false</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool Equals(object obj) {
			AssertDisposed();
			if (null == obj) {
				return false;
			}
			Type otherType = obj.GetType();
			// Exact type match required, so this overrides the looser handle-based comparison of
			// the base class.
			if (this.GetType() != otherType) {
				return false;
			}
			return Equals((PointCloudCoordinateTransform)obj);
		}
		/// <summary>
		///  The offset of the transform.
		/// </summary>
		/// <value>
		/// value in z which the pixel is offset.
		/// </value>
		public unsafe double Offset {
			set {
				AssertDisposed();
				// The offset is stored as the first double of the native record, so the native
				// layout must keep it at offset zero.
				selriren.PointCloudCoordinateTransform* self = GetNativePtr();
				*(((double* )self) + 0) = (double)value;
				GC.KeepAlive(this);;
			}
		}
		/// <summary>
		/// Assignment operator
		/// </summary>
		public unsafe void op_Assign(PointCloudCoordinateTransform rhs) {
			AssertDisposed();
			// An owning source is deep-copied; a non-owning source makes this instance alias the
			// same native data without owning it.
			if (rhs.IsDataOwner) {
				selriren.PointCloudCoordinateTransform* source = rhs.GetNativeRef();
				NativeModule.PointCloudCoordinateTransformAssign(GetNativeRef(), source);
			}
			else {
				SetPtr(rhs.GetNativePtr(), false);
			}
		}
	}

	internal class NullableImageValueTransform
	: INullable<ImageValueCoordinateTransform> {
		unsafe private NativeAtl.NullableRefStorage *optional;
		private ImageValueCoordinateTransform obj;

		unsafe public NullableImageValueTransform(NativeAtl.NullableRefStorage* optional) {
			this.optional = optional;
			// The wrapped value is a non-owning view into the nullable storage, so it must not
			// outlive that storage.
			ImageValueCoordinateTransform obj = new ImageValueCoordinateTransform((selriren.ImageValueCoordinateTransform*)optional, false);
			this.obj = obj;
		}

		/// <summary>gets has an associated value? </summary>
		public virtual bool HasValue
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { unsafe { return Module1.HasNullableValue(optional); } }
		}

		public virtual void Reset()
		{
			unsafe { Module1.ResetNullable(optional); }
		}

		/// <summary>
		/// The value is copied into the nullable storage, which obj views.
		/// </summary>
		public virtual void Reset(ImageValueCoordinateTransform value)
		{
			unsafe { Module1.ResetNullable(optional, value.GetNativeRef()); }
		}

		/// <summary>gets the value contained in the nullable reference</summary>
		/// <exception cref="System.InvalidOperationException">has no value</exception>
		public virtual ImageValueCoordinateTransform Value {
			get {
				// Reading an empty nullable throws instead of returning the view over unset
				// storage.
				if (!(this.HasValue)) {
					throw new InvalidOperationException("Cannot get a value from an empty NullableRef");
				}
				return obj;
			}
		}

		unsafe public NativeAtl.NullableRefStorage * NativeNullable {
			get {
				return optional;
			}
		}
	}
}

namespace selriren {

/// <summary>Range of valid values</summary>
[StructLayout(LayoutKind.Sequential, Size = 32)]
[NativeCppClass]
public struct ValueLimits_f64 {
	/// <summary>
	/// Sized to 32 bytes to match the native record, of which this field covers only the start.
	/// </summary>
	private long data;

	[System.Runtime.CompilerServices.SpecialName]
	public static unsafe void CopyFrom(
		ValueLimits_f64* target,
		ValueLimits_f64* source) {
		// Copying goes through the native assignment, not a managed byte copy of the struct.
		NativeModule.ValueLimitsAssign(target, source);
	}
}
}
namespace NativeAtl {

/// <summary>Nullable wrapper for selriren::ImageValueCoordinateTransform</summary>
[StructLayout(LayoutKind.Sequential, Size = 40)]
[NativeCppClass]
internal struct NullableRefStorage {
	/// <summary>
	/// Sized to 40 bytes to match the native nullable record.
	/// </summary>
	private long data;

	[System.Runtime.CompilerServices.SpecialName]
	public static unsafe void CopyFrom(
		NullableRefStorage* target,
		NullableRefStorage* source) {
		NativeModule.NullableAssign((NativeRecordQ*)target, (NativeRecordQ*)source);
	}
}

} // NativeAtl
