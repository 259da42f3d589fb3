/*
 * Wraps a native shape region that is compared natively and hashed by type through its base.
 * op_Assign copies or shares native data, Tag writes the kind into the native block, and Dispose
 * frees the native data, then the polygon, then the region.
 */
using System;

namespace BravaRex
{
	public partial class ShapeRegion : NativeComparableObject2
	{
		private readonly Region m_region;
		private readonly Path m_polygon;

		internal unsafe ShapeRegion(selriren.ShapeRegion* native)
			: base(native)
		{
		}

		public static bool Equals(ShapeRegion lhs, ShapeRegion rhs)
		{
			return lhs is null ? rhs is null : lhs.Equals(rhs);
		}

		public unsafe bool Equals(ShapeRegion other)
		{
			AssertDisposed();
			if (other is null)
				return false;
			// If either pointer is null, equality means both are null; only two live pointers
			// reach the native comparison.
			bool retVal = (GetNativeRef() == null || other.GetNativeRef() == null) ? GetNativeRef() == other.GetNativeRef() : Module1.ShapeRegion_Equals(GetNativeRef(), other.GetNativeRef());
			GC.KeepAlive(this);
			GC.KeepAlive(other);
			return retVal;
		}

		public override bool Equals(object obj)
		{
			AssertDisposed();
			if (obj is null)
				return false;
			if (GetType() != obj.GetType())
				return false;
			return Equals((ShapeRegion)obj);
		}
		
		public unsafe void op_Assign(ShapeRegion rhs)
		{
			AssertDisposed();
			// An owning rhs has its contents copied into this block, and this pointer is kept; a
			// borrowing rhs makes this wrapper borrow the same pointer, freeing its own block
			// first if it owned it.
			if (rhs.IsDataOwner)
			{
				// copy
				Module1.ShapeRegion_Assign(GetNativeRef(), rhs.GetNativeRef());
			}
			else
			{
				// reference
				SetPtr(rhs.GetNativePtr(), false);
			}
		}

		public unsafe ShapeRegionType Tag
		{
			set
			{
				AssertDisposed();
				selriren.ShapeRegion* native = GetNativePtr();
				Module1.SetShapeRegionKind(native, (selriren.ShapeRegionType.Type)value);
				GC.KeepAlive(this);
			}
		}

		public void Reset()
		{
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					base.Dispose(true);
				}
				finally
				{
					try
					{
						m_polygon?.Dispose();
					}
					finally
					{
						m_region?.Dispose();
					}
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
	}
}
