using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace BravaRex
{
	/// <summary>
	/// This is the concrete FittingMap handle.
	/// </summary>
	public partial class FittingMap : FittingMapBase
	{
		/// <summary>
		/// Provides a strong equality guarantee. The operator == can be less exact.
		/// </summary>
		public static bool Equals(FittingMap lhs, FittingMap rhs)
		{
			return null == lhs ? null == rhs : lhs.Equals(rhs);
		}

		/// <summary>
		/// Provides a strong equality guarantee. The operator == can be less exact.
		/// </summary>
		unsafe public bool Equals(FittingMap other)
		{
			AssertDisposed();
			if (other == null)
			{
				return false;
			}
			// KeepAlive stops either wrapper from being finalized while the native comparison
			// still reads its pointer.
			var isEqual = (GetNativeRef() == null || other.GetNativeRef() == null) ? GetNativeRef() == other.GetNativeRef() : Module1.TestFittingMapEqual(GetNativeRef(), other.GetNativeRef());
			GC.KeepAlive(this);
			GC.KeepAlive(other);
			return isEqual;
		}

		public override bool Equals(object obj)
		{
			AssertDisposed();
			if (null == obj)
			{
				return false;
			}
			if (GetType() != obj.GetType())
			{
				return false;
			}
			return Equals((FittingMap)obj);
		}

		[SpecialName]
		unsafe public void op_Assign(FittingMap rhs)
		{
			AssertDisposed();
			// When rhs owns its data, the content is copied into this instance's own native
			// object. When rhs borrows, this instance borrows the same pointer and gives up any
			// earlier owned data.
			if (rhs.IsDataOwner)
			{
				Module1.CopyFittingMap(rhs.GetNativeRef(), GetNativeRef());
			}
			else
			{
				SetPtr(rhs.GetNativePtr(), false);
			}
		}
	}
}
