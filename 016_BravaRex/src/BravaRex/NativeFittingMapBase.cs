/*
 * Adds no behavior of its own and passes the native fitting map pointer and optional ownership
 * flag through to NativeObjectBase.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BravaRex
{
	public abstract class NativeFittingMapBase : NativeObjectBase
	{
		[EditorBrowsable(EditorBrowsableState.Never)]
		unsafe public NativeFittingMapBase(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] Boolean ownData)
					: base(ptr, ownData)
		{
		}

		internal unsafe NativeFittingMapBase(selriren.FittingMap* own, [MarshalAs(UnmanagedType.U1)] Boolean isDataOwner)
					: base(own, isDataOwner)
		{
		}

		internal unsafe NativeFittingMapBase(selriren.FittingMap* own)
					: base(own)
		{
		}
	}
}
