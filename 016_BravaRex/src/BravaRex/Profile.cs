using System;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BravaRex {
	/// <summary>
	/// 1D data container, used to hold intensity slices.
	/// </summary>
	[DebuggerTypeProxy(typeof(ProfileDebugView))]
	[DebuggerDisplay("XOffset={XOffset}, XScale={XScale}, Size={Size}, Capacity={Capacity}, Empty={Empty}")]
	public partial class Profile : ProfileComparableBase {

		/// <summary>
		/// Determines whether the specified Profile instances are equal
		/// </summary>
		/// <param name="lhs">Left-hand side</param>
		/// <param name="rhs">Right-hand side</param>
		/// <returns>true if the specified Profile instances are equal, otherwise false</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool Equals(Profile lhs, Profile rhs) {
			// A null left side equals only a null right side.
			return ((null == lhs) ? (null == rhs) : lhs.Equals(rhs));
		}

		/// <summary>
		/// Determines whether the specified Profile instances are equal
		/// </summary>
		/// <returns>true if the specified Profile instances are equal, otherwise false</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool Equals(Profile other) {
			AssertDisposed();
			if (null == other) {
				return false;
			}
			selriren.Profile* lhs = GetNativeRef();
			bool result;
			selriren.Profile* rhs = other.GetNativeRef();
			result = (lhs == null || rhs == null) ? lhs == rhs : NativeModule.ProfileEquals(lhs, rhs);
			// Keeps both wrappers alive until the native comparison returns, so a finalizer cannot
			// release the data mid-call.
			GC.KeepAlive(this);
			GC.KeepAlive(other);
			return result;
		}

		/// <summary>
		/// Determines whether the specified Profile instances are equal
		/// </summary>
		/// <param name="obj">Object to compare to current object</param>
		/// <returns>true if the specified Profile instances are equal, otherwise false</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool Equals(object obj) {
			AssertDisposed();
			if (null == obj) {
				return false;
			}
			Type otherType = obj.GetType();
			// Exact type match, stricter than the base class comparison.
			if (this.GetType() != otherType) {
				return false;
			}
			return Equals((Profile)obj);
		}
		/// <summary>
		///  x-coordinate of the center of the first element of the profile
		/// </summary>
		/// <value>
		/// x value of the first profile element
		/// </value>
		public unsafe float XOffset {
			get {
				AssertDisposed();
				selriren.Profile* self = GetNativePtr();
				// XOffset is the first float of the native profile, so the native layout must keep
				// it there.
				float result = *(((float* )self) + 0);
				GC.KeepAlive(this);
				return result;
			}
			set {
				AssertDisposed();
				selriren.Profile* self = GetNativePtr();
				*(((float* )self) + 0) = (float)value;
				GC.KeepAlive(this);;
			}
		}
		/// <summary>
		/// Assignment operator
		/// </summary>
		public unsafe void op_Assign(Profile rhs) {
			AssertDisposed();
			// An owning source is deep-copied; otherwise this instance aliases the source's data
			// without owning it.
			if (rhs.IsDataOwner) {
				selriren.Profile* source = rhs.GetNativeRef();
				NativeModule.ProfileAssign(GetNativeRef(), source);
			}
			else {
				// After this call, disposing this wrapper does not release the shared data.
				SetPtr(rhs.GetNativePtr(), false);
			}
		}
	}
	/// <summary>
	/// Debug viewer for the Profile class.
	/// </summary>
	class ProfileDebugView {
		private Profile m_viewable;

		/// <summary>
		/// Initializes the debugger viewer
		/// </summary>
		/// <param name="viewable">The object to be debugged</param>
		public ProfileDebugView(Profile viewable) {
			m_viewable = viewable;
		}
		/// <summary>
		/// number of elements that the profile can hold without reallocating memory
		/// </summary>
		public int Capacity {
			get {
				return m_viewable.Capacity; 
			}
		}
		/// <summary>pointer to the actual memory containing the floating point buffer data</summary>
		public IntPtr Data {
			get {
				return m_viewable.Data; 
			}
		}
		/// <summary>whether the profile is empty</summary>
		public bool Empty {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				return m_viewable.Empty; 
			}
		}
		/// <summary>Contents of the debugger items</summary>
		public object[] Items {
			get {
				int i;
            	// Copies the profile into a managed array so the debugger never reads the native
            	// buffer directly.
            	float[] arr = m_viewable.ToArray();
            	object[] items = new object[arr.Length];
            	for (i = 0; i < arr.Length; ++i) {
                	// Boxed as objects so the debugger lists each element separately.
                	items[i] = arr[i];
            	}
            	return items;
			}
		}
		/// <summary>maximum number of elements allowed</summary>
		public int MaxSize {
			get {
				return Profile.MaxSize; 
			}
		}
		/// <summary>number of elements currently in use</summary>
		public int Size {
			get {
				return m_viewable.Size; 
			}
		}
		/// <summary>
		///  x-coordinate of the center of the first element of the profile
		/// </summary>
		/// <value>
		/// x value of the first profile element
		/// </value>
		public float XOffset {
			get {
				return m_viewable.XOffset; 
			}
		}
		/// <summary>distance between consecutive profile elements</summary>
		public float XScale {
			get {
				return m_viewable.XScale; 
			}
		}
	}
}
