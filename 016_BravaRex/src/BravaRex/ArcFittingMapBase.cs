/*
 * Forwards all three constructor forms to NativeArcFittingMapBase. The IntPtr form is the public
 * entry point and lets the caller pick ownership; the pointer forms are internal.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BravaRex
{
	public abstract class ArcFittingMapBase : NativeArcFittingMapBase
	{
		[EditorBrowsable(EditorBrowsableState.Never)]
		unsafe public ArcFittingMapBase(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] Boolean ownData)
					: base(ptr, ownData)
		{
		}

		internal unsafe ArcFittingMapBase(selriren.ArcFittingMap* own, [MarshalAs(UnmanagedType.U1)] Boolean isDataOwner)
					: base(own, isDataOwner)
		{
		}

		/// <summary>
		/// Without an ownership flag the base marks this instance as the owner of the native data.
		/// </summary>
		internal unsafe ArcFittingMapBase(selriren.ArcFittingMap* own)
					: base(own)
		{
		}
	}
}
