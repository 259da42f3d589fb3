/*
 * Adds no state or behavior of its own: each constructor passes its pointer and ownership
 * arguments straight to NativeObject5, whose ownership and disposal rules apply unchanged.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace BravaRex
{
    public unsafe abstract class NativeObjectBase2 : NativeObject5
    {
        [EditorBrowsable( EditorBrowsableState.Never )]
        public NativeObjectBase2( IntPtr ptr, [MarshalAs( UnmanagedType.U1 )] bool ownData  ) : base( ptr, ownData )
        {
        }

        internal NativeObjectBase2( NativeCore.EnumerateFilesStateBase* own, [MarshalAs( UnmanagedType.U1 )] bool isDataOwner ) : base( own, isDataOwner )
        {			
        }

        internal NativeObjectBase2( NativeCore.EnumerateFilesStateBase* own ) : base( own )
        {			
        }
        
    }

}
