// Stand-in for the GenicamLib native library: shared error record and the handle blocks that the
// pointer-style module interfaces (IGenNodeSet*, INode*, IGevService*, ...) point at.
using System;
using System.Runtime.InteropServices;

namespace GenicamLib
{
    /// <summary>
    /// Error record returned by a failing call; the caller owns it and releases it with Free.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct GenError
    {
        public int Code;
        IntPtr m_Message;

        public string GetMessage()
        {
            return Marshal.PtrToStringUni(m_Message);
        }

        public static GenError* Create(int code, string message)
        {
            GenError* error = (GenError*)Marshal.AllocHGlobal(sizeof(GenError));
            error->Code = code;
            error->m_Message = Marshal.StringToHGlobalUni(message);
            return error;
        }

        public static void Free(GenError* error)
        {
            if (error == null)
                return;
            Marshal.FreeHGlobal(error->m_Message);
            Marshal.FreeHGlobal((IntPtr)error);
        }
    }

    /// <summary>
    /// Every interface struct holds one field, a GC handle of the managed object behind it, so a
    /// pointer to one interface can be read as a pointer to another of the same object.
    /// </summary>
    internal static unsafe class Handle
    {
        public static T* New<T>(object target) where T : unmanaged
        {
            IntPtr* block = (IntPtr*)Marshal.AllocHGlobal(sizeof(IntPtr));
            *block = GCHandle.ToIntPtr(GCHandle.Alloc(target));
            return (T*)block;
        }

        public static object Target(IntPtr handle)
        {
            return GCHandle.FromIntPtr(handle).Target;
        }

        public static void Free(void* block)
        {
            if (block == null)
                return;
            GCHandle.FromIntPtr(*(IntPtr*)block).Free();
            Marshal.FreeHGlobal((IntPtr)block);
        }
    }
}

namespace GenicamLib.GenEncoding
{
    /// <summary>
    /// Character encoding of the strings a GenTL module reports (GenTL TL_CHAR_ENCODING).
    /// </summary>
    public enum _type
    {
        ASCII = 0,
        UTF8 = 1
    }
}
