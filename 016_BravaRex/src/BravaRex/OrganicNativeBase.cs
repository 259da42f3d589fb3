/*
 * Forwards each of its three constructors unchanged to NativeOrganicHandleBase, where ownership is
 * decided. It is set explicitly for the IntPtr and two-argument forms, and the single typed
 * pointer is always owned.
 */
using selriren;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace BravaRex
{
public abstract class OrganicNativeBase : NativeOrganicHandleBase
{

	[EditorBrowsable(EditorBrowsableState.Never)]
	public OrganicNativeBase(IntPtr ptr, [MarshalAs(UnmanagedType.I1)] bool ownData)
		: base(ptr, ownData)
	{
	}

	internal unsafe OrganicNativeBase(selriren.OrganicModel* own, [MarshalAs(UnmanagedType.I1)] bool isDataOwner)
		: base(own, isDataOwner)
	{
	}

	internal unsafe OrganicNativeBase(selriren.OrganicModel* own)
		: base(own)
	{
	}
};

} // namespace BravaRex
