/*
 * Equality for path fitting fields compares the native pointers held by any PathFittingNativeBase.
 * Two nulls are equal and one null is unequal. Two non-null pointers are passed to Module1.aju.
 */
using selriren;
using System;
using System.Runtime.InteropServices;

namespace BravaRex
{
public abstract class PathFittingFieldBase : PathFittingHandleBase
{

	internal unsafe PathFittingFieldBase(selriren.PathFittingField* native)
		: base(native)
	{
	}

	[return: MarshalAs(UnmanagedType.I1)]
	public override unsafe bool Equals(object other)
	{
		this.AssertDisposed();

		if (other == null)
			return false;

		// A non-null object of an unrelated type yields null and compares unequal.
		PathFittingNativeBase rhs = other as PathFittingNativeBase;
		if (rhs == null)
			return false;

		// GetNativePtr throws ObjectDisposedException if either wrapper is already disposed, so
		// comparing against a disposed object raises an exception instead of returning false.
		if (this.GetNativePtr() == null && rhs.GetNativePtr() == null)
			return true;

		if (this.GetNativePtr() != null && rhs.GetNativePtr() != null)
		{
			selriren.PathFittingField* left = this.GetNativeRef();
			selriren.PathFittingField* right = rhs.GetNativeRef();

			bool equal = Module1.aju(left, right);
			GC.KeepAlive(this);
			GC.KeepAlive(rhs);
			return equal;
		}
		GC.KeepAlive(this);

		// one of the pointers is zero
		return false;
	}

	public override int GetHashCode()
	{
		this.AssertDisposed();

		return this.GetType().GetHashCode();
	}
};

} // namespace BravaRex
