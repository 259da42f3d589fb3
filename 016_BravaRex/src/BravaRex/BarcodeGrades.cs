/*
 * Managed wrapper over native barcode grades. Equality and assignment go through native routines
 * in Module1. Every public member first checks that the wrapper is not disposed. Assignment either
 * copies native contents or shares a pointer, depending on whether rhs owns its data.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace BravaRex
{
	[DebuggerDisplay("OverallGrade={OverallGrade}, Decode={Decode}, Rmax={Rmax}, Rmin={Rmin}, GlobalThreshold={GlobalThreshold}")]
	public partial class BarcodeGrades : BarcodeGradesBase
	{
		/// <summary>
		/// Provides a strong equality guarantee. The operator == can be less exact.
		/// </summary>
		public static bool Equals(BarcodeGrades lhs, BarcodeGrades rhs)
		{
			return null == lhs ? null == rhs : lhs.Equals(rhs);
		}

		/// <summary>
		/// Provides a strong equality guarantee. The operator == can be less exact.
		/// </summary>
		unsafe public bool Equals(BarcodeGrades other)
		{
			// Throws ObjectDisposedException before any pointer is read.
			AssertDisposed();
			if (other == null)
			{
				return false;
			}
			// If either native pointer is null, the wrappers are equal only when both are null;
			// only two live pointers reach the native comparison.
			var isEqual = (GetNativeRef() == null || other.GetNativeRef() == null) ? GetNativeRef() == other.GetNativeRef() : Module1.TestBarcodeGradesEqual(GetNativeRef(), other.GetNativeRef());
			// Keeps both wrappers reachable until the native call has returned, so the collector
			// cannot reclaim them while their raw pointers are in use.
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
			return Equals((BarcodeGrades)obj);
		}

		[SpecialName]
		unsafe public void op_Assign(BarcodeGrades rhs)
		{
			AssertDisposed();
			// A null rhs throws NullReferenceException here. When rhs owns its data, both native
			// objects go to the native assignment routine and this wrapper keeps its own pointer.
			if (rhs.IsDataOwner)
			{
				Module1.AssignBarcodeGrades(GetNativeRef(), rhs.GetNativeRef());
			}
			else
			{
				// A non-owning rhs is handled by adopting its pointer with the owner flag false,
				// so both wrappers now point at the same native data.
				SetPtr(rhs.GetNativePtr(), false);
			}
		}
	}
}
