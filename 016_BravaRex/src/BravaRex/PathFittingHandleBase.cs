/*
 * A constructor-only layer over PathFittingNativeBase. Each of its three constructors hands the
 * pointer and the ownership choice to the base unchanged, and a lone typed pointer is owned.
 */
using NativeAtl;
using selriren;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BravaRex
{
public abstract class PathFittingHandleBase : PathFittingNativeBase
{

	[EditorBrowsable(EditorBrowsableState.Never)]
	public PathFittingHandleBase(IntPtr ptr, [MarshalAs(UnmanagedType.I1)] bool ownData)
		: base(ptr, ownData)
	{
	}

	internal unsafe PathFittingHandleBase(selriren.PathFittingField* own, [MarshalAs(UnmanagedType.I1)] bool isDataOwner)
		: base(own, isDataOwner)
	{
	}

	internal unsafe PathFittingHandleBase(selriren.PathFittingField* own)
		: base(own)
	{
	}
};

} // namespace BravaRex
