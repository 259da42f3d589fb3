/*
 * Adds pointer-based equality on top of OcrSvmNativeBase, accepting any NativeHandleBase3. Two
 * null pointers compare equal, and one null pointer compares unequal. Two non-null pointers go to
 * the native comparison.
 */
using selriren;
using System;
using System.Runtime.InteropServices;

namespace BravaRex
{
public abstract class OcrSvmModelBase : OcrSvmNativeBase
{

	internal unsafe OcrSvmModelBase(selriren.OcrSvmModel* native)
		: base(native)
	{
	}

	[return: MarshalAs(UnmanagedType.I1)]
	public override unsafe bool Equals(object other)
	{
		this.AssertDisposed();

		if (other == null)
			return false;

		// A non-null object of another type yields null and compares unequal.
		NativeHandleBase3 rhs = other as NativeHandleBase3;
		if (rhs == null)
			return false;

		if (this.GetNativePtr() == null && rhs.GetNativePtr() == null)
			return true;

		if (this.GetNativePtr() != null && rhs.GetNativePtr() != null)
		{
			selriren.OcrSvmModel* left = this.GetNativeRef();
			selriren.OcrSvmModel* right = rhs.GetNativeRef();

			bool equal = Module1.TestOcrSvmModelEqual(left, right);
			// Both wrappers stay reachable until the native call returns, so no finalizer can free
			// either model while it is being compared.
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
