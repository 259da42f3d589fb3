namespace BravaRex {
	[System.Diagnostics.DebuggerDisplay("TruePositive={TruePositive}, FalsePositive={FalsePositive}, FalseNegative={FalseNegative}, TrueNegative={TrueNegative}, ConditionPositive={ConditionPositive}")]
	public partial class ConfusionTable : ConfusionTableBase
	{
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public static bool Equals(BravaRex.ConfusionTable lhs, BravaRex.ConfusionTable rhs)
		{
			// Null-safe static comparison: two nulls are equal, and a null left side against a
			// non-null right side is unequal, so no instance call is made on null.
			return lhs == null ? rhs == null : lhs.Equals(rhs);
		}

		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public unsafe bool Equals(BravaRex.ConfusionTable other)
		{
			AssertDisposed();

			if (other == null)
				return false;

            var _ptr = GetNativeRef();
            var _rhs = other.GetNativeRef();

			// Equality is decided by the native comparison of the two native objects, not by
			// reference identity of the wrappers.
			var _retVal = Module1.abg(_ptr, _rhs);

			// Keeps both wrappers reachable until the native call returns, so a finalizer cannot
			// free the native data while it is in use.
			System.GC.KeepAlive(this);
			System.GC.KeepAlive(other);
			return _retVal;
		}

		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public override bool Equals(object obj)
		{
			AssertDisposed();

			if (obj == null)
				return false;

			System.Type objType = obj.GetType();

			if (GetType() != objType)
				return false;

			return Equals((BravaRex.ConfusionTable)obj);
		}

		public unsafe long TruePositive
		{
			set
			{
				AssertDisposed();

				*(long*)GetNativePtr() = value;
				System.GC.KeepAlive(this);
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public unsafe void op_Assign(BravaRex.ConfusionTable rhs)
		{
			AssertDisposed();

			// An owning source has its data copied into this object's native storage, while a
			// non-owning source is aliased by pointer and this wrapper gives up ownership.
			if (rhs.IsDataOwner)
			{
				var _rhs = rhs.GetNativeRef();
				Module1.abc(GetNativeRef(), _rhs);
			}
			else
			{
				SetPtr(rhs.GetNativePtr(), false);
			}
		}
	}
}
