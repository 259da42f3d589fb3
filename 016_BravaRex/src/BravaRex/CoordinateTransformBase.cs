using System;
using System.Runtime;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace BravaRex {
	/// <summary>Base class for coordinate transform wrappers.</summary>
	public abstract class CoordinateTransformBase : NativeHandleBase5 {
		/// <summary>Creates a reference to a native object.</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public CoordinateTransformBase(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool ownData) : base(ptr, ownData) {
		}

		/// <summary>Creates a reference class that owns this block of memory.</summary>
		unsafe internal CoordinateTransformBase(selriren.PointCloudCoordinateTransform* own, [MarshalAs(UnmanagedType.U1)] bool isDataOwner) : base(own, isDataOwner) {
		}

		/// <summary>Creates a reference class that owns this block of memory.</summary>
		unsafe internal CoordinateTransformBase(selriren.PointCloudCoordinateTransform* own) : base(own) {
		}
	}
}
