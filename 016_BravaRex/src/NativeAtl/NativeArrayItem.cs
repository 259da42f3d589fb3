/*
 * Reserves a 16-byte sequential block for a native array item and forwards copying and destruction
 * of such items to Module1.
 */
using System.Runtime.InteropServices;
using System.Security;
using System.Runtime.CompilerServices;
namespace NativeAtl {
[StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass]
unsafe internal struct NativeArrayItem
{
/// <summary>
/// Copies other into the item at the first pointer.
/// </summary>
public static unsafe void CopyNative(NativeArrayItem* @_ret_val_, NativeArrayItem* other)
{
     Module1.AssignNativeArrayItem(@_ret_val_, other);
     }

public static unsafe void DestroyNative(NativeArrayItem* item)
{
     Module1.DestructNativeArrayItem(item);
     }

	// Fields
	long storage;
	}
}
