/*
 * Overrides equality for organic models by comparing native pointers. Both null is equal and
 * exactly one null is unequal. Two non-null pointers are tested natively, with the right-hand
 * pointer passed first.
 */
using selriren;
using System;
using System.Runtime.InteropServices;

namespace BravaRex
{
public abstract class OrganicModelBase : OrganicNativeBase
{

	internal unsafe OrganicModelBase(selriren.OrganicModel* native)
		: base(native)
	{
	}

	[return: MarshalAs(UnmanagedType.I1)]
	public override unsafe bool Equals(object other)
	{
		this.AssertDisposed();

		if (other == null)
			return false;

		// An unrelated non-null type yields null and compares unequal.
		NativeOrganicHandleBase rhs = other as NativeOrganicHandleBase;
		if (rhs == null)
			return false;

		if (this.GetNativePtr() == null && rhs.GetNativePtr() == null)
			return true;

		if (this.GetNativePtr() != null && rhs.GetNativePtr() != null)
		{
			selriren.OrganicModel* left = this.GetNativeRef();
			selriren.OrganicModel* right = rhs.GetNativeRef();

			bool equal = Module1.TestOrganicModelEqual(right, left);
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

		// The hash uses only the runtime type, so every instance of one type gets the same value,
		// and equal objects of that type hash alike.
		return this.GetType().GetHashCode();
	}
};

} // namespace BravaRex
