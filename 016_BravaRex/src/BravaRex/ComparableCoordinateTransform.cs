using System;
using System.Runtime.InteropServices;

namespace BravaRex {
	/// <summary>Base class for coordinate transforms compared by their native data.</summary>
	public abstract class ComparableCoordinateTransform : CoordinateTransformBase {
		/// <summary>Creates a reference class that owns this block of memory.</summary>
		unsafe internal ComparableCoordinateTransform(selriren.PointCloudCoordinateTransform* native) : base(native) {
		}

		/// <summary>
		/// Determines whether the specified object holds equal native data
		/// </summary>
		/// <param name="other">Object to compare to current object</param>
		/// <returns>true if the native data is equal, otherwise false</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public override unsafe bool Equals(object other) {
			// Accepts any coordinate transform handle, not only the same derived type.
			AssertDisposed();
			if (null == other) {
				return false;
			}
			NativeHandleBase5 handle = other as NativeHandleBase5;
			if (null == handle) {
				return false;
			}
			// Two wrappers over null native pointers count as equal; one null and one non-null
			// never do.
			if (GetNativePtr() == null && handle.GetNativePtr() == null) {
				return true;
			}
			if (GetNativePtr() != null && handle.GetNativePtr() != null) {
				selriren.PointCloudCoordinateTransform* lhs = GetNativeRef();
				selriren.PointCloudCoordinateTransform* rhs = handle.GetNativeRef();
				bool equal = NativeModule.PointCloudCoordinateTransformEquals(lhs, rhs);
				GC.KeepAlive(this);
				GC.KeepAlive(handle);
				return equal;
			}
			GC.KeepAlive(this);
			return false;
		}

		/// <summary>
		/// Computes a hash code for this instance.
		/// </summary>
		/// <returns>32 bit hash value</returns>
		public override int GetHashCode() {
			AssertDisposed();
			// All instances of one type share a hash, which stays consistent with native-data
			// equality at the cost of every one landing in the same bucket.
			return GetType().GetHashCode();
		}
	}
}
