/*
 * Compares wrappers by native state: both pointers null means equal, one null means unequal, and
 * otherwise the native ShapeRegion comparison decides. Hashing uses only the runtime type.
 */
using System;

namespace BravaRex
{
	public abstract class NativeComparableObject2 : NativeDataObject3
	{
		internal unsafe NativeComparableObject2(selriren.ShapeRegion* native)
			: base(native)
		{
		}

		public override unsafe bool Equals(object other)
		{
			AssertDisposed();
			if (other == null)
				return false;
			NativeObject6 otherObject = other as NativeObject6;
			if (otherObject == null)
				return false;
			if (GetNativePtr() == null && otherObject.GetNativePtr() == null)
				return true;
			if (GetNativePtr() != null && otherObject.GetNativePtr() != null)
			{
				// KeepAlive stops either finalizer from freeing a block while the native call
				// runs.
				bool equal = Module1.ShapeRegion_Equals(GetNativeRef(), otherObject.GetNativeRef());
				GC.KeepAlive(this);
				GC.KeepAlive(otherObject);
				return equal;
			}
			GC.KeepAlive(this);
			return false;
		}

		public override int GetHashCode()
		{
			AssertDisposed();
			return GetType().GetHashCode();
		}
	}
}
