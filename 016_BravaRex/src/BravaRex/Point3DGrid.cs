using System;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BravaRex {
	/// <summary>
	/// 3-D points arranged on a grid
	/// </summary>
	[DebuggerDisplay("Width={Width}, Height={Height}, Area={Area}, Size={Size}, Empty={Empty}")]
	public partial class Point3DGrid : NativeGridValueBase {

		/// <summary>
		/// Determines whether the specified Point3DGrid instances are equal
		/// </summary>
		/// <param name="lhs">Left-hand side</param>
		/// <param name="rhs">Right-hand side</param>
		/// <returns>true if the specified Point3DGrid instances are equal, otherwise false</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool Equals(Point3DGrid lhs, Point3DGrid rhs) {
			// A null left side equals only a null right side, so two nulls compare equal and no
			// instance method is called on null.
			return ((null == lhs) ? (null == rhs) : lhs.Equals(rhs));
		}

		/// <summary>
		/// Determines whether the specified Point3DGrid instances are equal
		/// </summary>
		/// <returns>true if the specified Point3DGrid instances are equal, otherwise false</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool Equals(Point3DGrid other) {
			// Throws on a disposed instance before any native pointer is read.
			AssertDisposed();
			if (null == other) {
				return false;
			}
			selriren.Point3DGrid* lhs = GetNativeRef();
			bool result;
			selriren.Point3DGrid* rhs = other.GetNativeRef();
			result = (lhs == null || rhs == null) ? lhs == rhs : NativeModule.Point3DGridEquals(lhs, rhs);
			// Keeps both wrappers reachable until the native comparison returns, so a finalizer
			// cannot release the data while it is being read.
			GC.KeepAlive(this);
			GC.KeepAlive(other);
			return result;
		}

		/// <summary>
		/// Determines whether the specified Point3DGrid instances are equal
		/// </summary>
		/// <param name="obj">Object to compare to current object</param>
		/// <returns>true if the specified Point3DGrid instances are equal, otherwise false</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool Equals(object obj) {
			AssertDisposed();
			if (null == obj) {
				return false;
			}
			// Exact runtime type match, so a derived instance never equals a base instance even if
			// the native data match.
			Type otherType = obj.GetType();
			if (this.GetType() != otherType) {
				return false;
			}
			return Equals((Point3DGrid)obj);
		}

		/// <summary>
		/// Assignment operator
		/// </summary>
		public unsafe void op_Assign(Point3DGrid rhs) {
			AssertDisposed();
			// An owning source has its data copied into this instance's native storage; a
			// non-owning source is aliased instead.
			if (rhs.IsDataOwner) {
				selriren.Point3DGrid* source = rhs.GetNativeRef();
				NativeModule.Point3DGridAssign(GetNativeRef(), source);
			}
			else {
				// This instance becomes a non-owning view of the same native data, so later
				// changes through either wrapper are visible through the other.
				SetPtr(rhs.GetNativePtr(), false);
			}
		}
	}
}
