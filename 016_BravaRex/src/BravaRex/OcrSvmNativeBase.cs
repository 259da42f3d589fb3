/*
 * Passes its three constructor forms straight to NativeHandleBase3: an IntPtr with an explicit
 * ownership flag, a typed pointer with a flag, and a typed pointer that is always owned.
 */
using selriren;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace BravaRex
{
public abstract class OcrSvmNativeBase : NativeHandleBase3
{

	[EditorBrowsable(EditorBrowsableState.Never)]
	public OcrSvmNativeBase(IntPtr ptr, [MarshalAs(UnmanagedType.I1)] bool ownData)
		: base(ptr, ownData)
	{
	}

	internal unsafe OcrSvmNativeBase(selriren.OcrSvmModel* own, [MarshalAs(UnmanagedType.I1)] bool isDataOwner)
		: base(own, isDataOwner)
	{
	}

	internal unsafe OcrSvmNativeBase(selriren.OcrSvmModel* own)
		: base(own)
	{
	}
};

} // namespace BravaRex
