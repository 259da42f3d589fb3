/*
 * Gives OcrSvmModel value equality through the native TestOcrSvmModelEqual comparison, and an
 * assignment that either copies native contents or aliases a borrowed pointer.
 */
using selriren;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BravaRex
{
public partial class OcrSvmModel : OcrSvmModelBase
{

	[return: MarshalAs(UnmanagedType.I1)]
	public static bool Equals(OcrSvmModel lhs, OcrSvmModel rhs)
	{
		return lhs==null ? rhs==null : lhs.Equals(rhs);
	}

	[return: MarshalAs(UnmanagedType.I1)]
	public unsafe bool Equals(OcrSvmModel other)
	{
		this.AssertDisposed();

		if (other == null)
			return false;

		selriren.OcrSvmModel* thisRef = this.GetNativeRef();
		selriren.OcrSvmModel* otherRef = other.GetNativeRef();

		// As in the base Equals, null pointers are compared directly and never reach the native
		// comparison.
		bool result = (thisRef == null || otherRef == null) ? thisRef == otherRef : Module1.TestOcrSvmModelEqual(thisRef, otherRef);

		GC.KeepAlive(this);
		GC.KeepAlive(other);

		return result;
	}

	[return: MarshalAs(UnmanagedType.I1)]
	public override bool Equals(object obj)
	{
		this.AssertDisposed();

		if (obj == null)
			return false;

		Type objType = obj.GetType();
		// The exact runtime types must match, so through this overload a derived instance never
		// equals a base one.
		if (this.GetType() != objType)
			return false;

		OcrSvmModel other = (OcrSvmModel)obj;
		return this.Equals(other);
	}

	[SpecialName]
	public unsafe void op_Assign(OcrSvmModel rhs)
	{
		this.AssertDisposed();

		// An owning rhs has its native model passed to CopyOcrSvmModel together with this
		// wrapper's model, and this pointer and its ownership stay unchanged. A borrowing rhs is
		// aliased instead through SetPtr, which frees this wrapper's old object if it owned one.
		if (rhs.IsDataOwner)
		{
			Module1.CopyOcrSvmModel(rhs.GetNativeRef(), this.GetNativeRef());
		}
		else
		{
			this.SetPtr(rhs.GetNativePtr(), false);
		}
	}
};

} // namespace BravaRex
