/*
 * Content equality and hashing for FittingMap wrappers. Equals accepts any NativeObjectBase: two
 * null pointers are equal, one null pointer is unequal, and two live pointers go to the native
 * comparison. The hash depends only on the runtime type.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace BravaRex
{
	public abstract class FittingMapBase : NativeFittingMapBase
	{
		public override unsafe bool Equals(object other)
		{
			AssertDisposed();
			if (null == other)
			{
				return false;
			}
			NativeObjectBase rhs = other as NativeObjectBase;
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
				// Both wrappers are kept alive until the native comparison returns.
				bool equal = Module1.TestFittingMapEqual(GetNativeRef(), rhs.GetNativeRef());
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
			// Throws if disposed; otherwise all instances of one runtime type share this hash.
			return GetType().GetHashCode();
		}

		/// <summary>
		/// The single-pointer form makes this instance the owner of the native data.
		/// </summary>
		internal unsafe FittingMapBase(selriren.FittingMap* native)
				: base(native)
		{ }
	}
}
