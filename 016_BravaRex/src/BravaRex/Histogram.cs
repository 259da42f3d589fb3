using System;
using System.Diagnostics;
using System.Runtime;
using System.Runtime.InteropServices;

namespace BravaRex
{
    /// <summary> Wrapper for selriren.Histogram. </summary>
    [DebuggerDisplay( "Size={Size}, DomainStart={DomainStart}, BinSize={BinSize}, BinCount={BinCount}, DomainLength={DomainLength}" )]
    [DebuggerTypeProxy( typeof( HistogramDebugView ) )]
    public partial class Histogram : HistogramValueBase
    {
        #region Equality methods
        /// <summary> Returns true if lhs equals rhs. Is invoking member method Equals() internally. </summary>
        [return: MarshalAs( UnmanagedType.I1 )]
        public static bool Equals( Histogram lhs, Histogram rhs )
        {
            // A null lhs equals only a null rhs.
            return ( null != lhs) ? ( lhs.Equals( rhs ) ) : ( null == rhs);
        }

        /// <summary> Comparing the native selriren.Histogram instances. Null-safe. </summary>
        [return: MarshalAs( UnmanagedType.I1 )]
        public unsafe bool Equals( Histogram other )
        {
            AssertDisposed( );
            if (null == other)
                return ( false );

            selriren.Histogram* native = GetNativeRef( );
            selriren.Histogram* nativeOther = other.GetNativeRef( );
            // Both the histogram fields and the record data must match. As in the base Equals, null
            // native pointers are compared directly and never reach the native calls.
            bool r = ( native == null || nativeOther == null ) ? native == nativeOther :
                     UnsafeMethods.HistogramEquals( native, nativeOther ) &&
                     UnsafeMethods.RecordFEquals( (NativeAtl.NativeRecordF*) native, (NativeAtl.NativeRecordF*) nativeOther );
            // Keeps both wrappers reachable until the native calls finish so no finalizer frees
            // their memory mid-compare.
            GC.KeepAlive( this );
            GC.KeepAlive( other );
            return ( r );
        }

        /// <summary> Comparing the C# wrappers. </summary>
        [return: MarshalAs( UnmanagedType.I1 )]
        public override bool Equals( object obj )
        {
            AssertDisposed( );
            if (null == obj)
                return ( false );

            Type otherType = obj.GetType( );
            // Only the exact same runtime type can be equal.
            if (GetType( ) != otherType)
                return ( false );

            return ( Equals( (Histogram) obj ) );
        }
        #endregion

        public unsafe int BinCount
        {
        get
        {
            AssertDisposed();
            int res = Module1.GetHistogramBinCount(GetNativePtr());
            GC.KeepAlive(this);
            return res;
        }
            set
            {
                AssertDisposed( );

                selriren.Histogram* ptr = GetNativePtr( );
                // The value is passed through the unsigned conversion before it is set.
                UnsafeMethods.ToUInt32( value );
                UnsafeMethods.SetBinCount( (NativeAtl.NativeRecordF*) ptr, value );

                GC.KeepAlive( this );
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        public unsafe void op_Assign( Histogram rhs )
        {
            AssertDisposed( );

            // An owning source has its contents copied into this object's native histogram,
            // leaving ownership separate. A non-owning source is shared instead: this wrapper
            // points at the same native memory without owning it, and frees its old pointer if it
            // owned one.
            if (rhs.IsDataOwner)
            {
                selriren.Histogram* other = rhs.GetNativeRef( );
                UnsafeMethods.AssignHistogram( GetNativeRef( ), other );
            }
            else
            {
                // After this, disposing the source's owner leaves this wrapper with a dangling
                // pointer.
                SetPtr( rhs.GetNativePtr( ), false );
            }
        }
    }
}
