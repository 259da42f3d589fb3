/*
 * Constructor layer that passes a native barcode-grades pointer and an optional ownership flag
 * through to NativeBarcodeGradesBase. The single-pointer form leaves ownership to the base
 * default.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BravaRex
{
	public abstract class BarcodeGradesHandleBase : NativeBarcodeGradesBase
	{
		[EditorBrowsable(EditorBrowsableState.Never)]
		unsafe public BarcodeGradesHandleBase(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] Boolean ownData)
					: base(ptr, ownData)
		{
		}

		internal unsafe BarcodeGradesHandleBase(selriren.BarcodeGrades* own, [MarshalAs(UnmanagedType.U1)] Boolean isDataOwner)
					: base(own, isDataOwner)
		{
		}

		internal unsafe BarcodeGradesHandleBase(selriren.BarcodeGrades* own)
					: base(own)
		{
		}
	}
}
