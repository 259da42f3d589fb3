/*
 * Wraps unmanaged memory in disposable objects for marshaling. UnmanagedString copies a managed
 * string into HGlobal memory as UTF-16, writes that pointer into the caller's variable, and frees
 * it with FreeHGlobal on Dispose. NativeMemory releases its pointer with the C runtime's free.
 * Both suppress finalization once Dispose runs.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace msclr.interop
{
	internal unsafe class NativeMemory : context_node_base, IDisposable
	{
		private sbyte* _ptr;

		[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void free(void* ptr);

		private void FreePointer()
		{
			free((void*)_ptr);
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing)
		{
			if (disposing) {
				free((void*)_ptr);
			} else {
				FreePointer();
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	internal unsafe class UnmanagedString : context_node_base, IDisposable
	{
		private IntPtr _ip;

		public UnmanagedString(char** _to_object, string _from_object)
		{
			// The caller's pointer stays valid only until this object is disposed. A null string
			// yields IntPtr.Zero, which FreeString then skips.
			IntPtr ip = Marshal.StringToHGlobalUni(_from_object);
			_ip = ip;
			*_to_object = (char*)_ip.ToPointer();
		}

		private void FreeString()
		{
			if (_ip != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(_ip);
			}
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing)
		{
			FreeString();
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
