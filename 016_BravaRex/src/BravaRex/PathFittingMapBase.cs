/*
 * Relays its IntPtr, typed-pointer-with-flag and typed-pointer constructors to
 * PathFittingMapNativeBase, where the pointer is stored and ownership decided. The last form
 * always takes ownership.
 */
using selriren;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace BravaRex
{
public abstract class PathFittingMapBase : PathFittingMapNativeBase
{

	[EditorBrowsable(EditorBrowsableState.Never)]
	public PathFittingMapBase(IntPtr ptr, [MarshalAs(UnmanagedType.I1)] bool ownData)
		: base(ptr, ownData)
	{
	}

	internal unsafe PathFittingMapBase(selriren.PathFittingMap* own, [MarshalAs(UnmanagedType.I1)] bool isDataOwner)
		: base(own, isDataOwner)
	{
	}

	internal unsafe PathFittingMapBase(selriren.PathFittingMap* own)
		: base(own)
	{
	}
};

} // namespace BravaRex
