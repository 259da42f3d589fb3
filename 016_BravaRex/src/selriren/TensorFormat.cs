/*
 * Reserves a 40-byte sequential block for a native tensor format; AssignNative forwards copying
 * other into the destination to Module1.
 */
using System.Runtime.InteropServices;
using System.Security;
using System.Runtime.CompilerServices;
namespace selriren {
[StructLayout(LayoutKind.Sequential, Size = 40), NativeCppClass]
unsafe public struct TensorFormat
{
public static unsafe void AssignNative(selriren.TensorFormat* @_ret_val_, selriren.TensorFormat* other)
{
     Module1.AssignTensorFormat(@_ret_val_, other);
     }

	// Fields
	long storage;
	}
}
