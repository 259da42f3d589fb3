using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace BravaRex {
	/// <summary>Base class for profile wrappers.</summary>
	public abstract class ProfileOwnerBase : ProfileBase {

		/// <summary>Creates a reference to a native object.</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public ProfileOwnerBase(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool ownData) : base(ptr, ownData) {
		}

		/// <summary>Creates a reference class that owns this block of memory.</summary>
		unsafe internal ProfileOwnerBase(selriren.Profile* own, [MarshalAs(UnmanagedType.U1)] bool isDataOwner) : base(own, isDataOwner) {
		}

		/// <summary>Creates a reference class that owns this block of memory.</summary>
		unsafe internal ProfileOwnerBase(selriren.Profile* own) : base(own) {
		}
	}
}
