/*
 * Adds no state; each constructor hands its pointer and ownership flag to the native wrapper base,
 * and the pointer-only form makes the base the owner.
 */
using System;
using System.ComponentModel;

namespace BravaRex
{
	public abstract class NativeDataObject3 : NativeObject6
	{
		[EditorBrowsable(EditorBrowsableState.Never)]
		public NativeDataObject3(IntPtr ptr, bool ownData)
			: base(ptr, ownData)
		{
		}

		internal unsafe NativeDataObject3(selriren.ShapeRegion* own, bool isDataOwner)
			: base(own, isDataOwner)
		{
		}

		internal unsafe NativeDataObject3(selriren.ShapeRegion* own)
			: base(own)
		{
		}
	}
}
