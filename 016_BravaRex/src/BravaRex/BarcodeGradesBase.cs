/*
 * Equality over any NativeBarcodeGradesBase by native content. Two null pointers are equal, and a
 * null pointer paired with a live one is unequal. All hashes depend only on the runtime type.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace BravaRex
{
	public abstract class BarcodeGradesBase : BarcodeGradesHandleBase
	{
		internal unsafe BarcodeGradesBase(selriren.BarcodeGrades* native)
				: base(native)
		{ }

		public override unsafe bool Equals(object other)
		{
			AssertDisposed();
			if (null == other)
			{
				return false;
			}
			NativeBarcodeGradesBase rhs = other as NativeBarcodeGradesBase;
			if (null == rhs)
			{
				return false;
			}
			if (GetNativePtr() == null && rhs.GetNativePtr() == null)
			{
				return true;
			}
			else if (GetNativePtr() != null && rhs.GetNativePtr() != null)
			{
				// Only reached when both pointers are non-null; the native routine decides content
				// equality.
				bool equal = Module1.TestBarcodeGradesEqual(GetNativeRef(), rhs.GetNativeRef());
				GC.KeepAlive(this);
				GC.KeepAlive(rhs);
				return equal;
			}
			GC.KeepAlive(this);
			return false;
		}

		public override int GetHashCode()
		{
			AssertDisposed();
			// Every instance of the same runtime type gets the same hash, so hashed collections
			// fall back to Equals to tell them apart.
			return GetType().GetHashCode();
		}
	}
}
