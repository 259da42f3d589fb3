using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BravaRex {
	/// <summary>Base class for profiles compared by their native data.</summary>
	public abstract class ProfileComparableBase : ProfileOwnerBase {
		unsafe internal ProfileComparableBase(selriren.Profile* native) : base(native) {
		}

		/// <summary>
		/// Determines whether the specified object holds equal native data
		/// </summary>
		/// <param name="other">Object to compare to current object</param>
		/// <returns>true if the native data is equal, otherwise false</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public override unsafe bool Equals(object other) {
			AssertDisposed();
			if (null == other) {
				return false;
			}
			// Accepts any profile wrapper, not only the same derived type.
			ProfileBase handle = other as ProfileBase;
			if (null == handle) {
				return false;
			}
			// Two null native pointers count as equal; one null and one non-null never do.
			if (GetNativePtr() == null && handle.GetNativePtr() == null) {
				return true;
			}
			if (GetNativePtr() != null && handle.GetNativePtr() != null) {
				selriren.Profile* lhs = GetNativeRef();
				selriren.Profile* rhs = handle.GetNativeRef();
				// Both wrappers are kept alive until the native comparison returns.
				bool equal = NativeModule.ProfileEquals(lhs, rhs);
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
			// A per-type hash stays consistent with native-data equality, but every instance of
			// one type shares a bucket.
			return GetType().GetHashCode();
		}
	}
}
