/*
 * Gives OrganicModel value equality through TestOrganicModelEqual, and an op_Assign that copies
 * native contents from an owning source or aliases a borrowed one.
 */
using selriren;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BravaRex
{
public partial class OrganicModel : OrganicModelBase
{

	[return: MarshalAs(UnmanagedType.I1)]
	public static bool Equals(OrganicModel lhs, OrganicModel rhs)
	{
		return lhs==null ? rhs==null : lhs.Equals(rhs);
	}

	[return: MarshalAs(UnmanagedType.I1)]
	public unsafe bool Equals(OrganicModel other)
	{
		this.AssertDisposed();

		if (other == null)
			return false;

		selriren.OrganicModel* thisRef = this.GetNativeRef();
		selriren.OrganicModel* otherRef = other.GetNativeRef();

		// Null pointers are compared directly and never reach the native test. Non-null pointers
		// are passed with the other object's pointer first.
		bool result = (otherRef == null || thisRef == null) ? otherRef == thisRef : Module1.TestOrganicModelEqual(otherRef, thisRef);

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
		if (this.GetType() != objType)
			return false;

		OrganicModel other = (OrganicModel)obj;
		return this.Equals(other);
	}

	[SpecialName]
	public unsafe void op_Assign(OrganicModel rhs)
	{
		this.AssertDisposed();

		// SetPtr with false makes this wrapper a non-owning alias, so disposing it later leaves
		// the shared native model for the owner of rhs to free.
		if (rhs.IsDataOwner)
		{
			Module1.CopyOrganicModel(rhs.GetNativeRef(), this.GetNativeRef());
		}
		else
		{
			this.SetPtr(rhs.GetNativePtr(), false);
		}
	}
};

} // namespace BravaRex
