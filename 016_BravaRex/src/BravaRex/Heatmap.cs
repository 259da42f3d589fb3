/*
 * Adds typed equality to the Heatmap wrapper. Equals(object) accepts only an object of exactly
 * this runtime type and passes it to Equals(Heatmap), which compares pointers when either is null
 * and otherwise calls the native HeatmapEquals.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace BravaRex
{
    /// <summary>
    ///   Wrapper for selriren.Heatmap.
    /// </summary>
    [DebuggerDisplay("LowerThreshold={LowerThreshold}, MiddleThreshold={MiddleThreshold}, UpperThreshold={UpperThreshold}")]
    public partial class Heatmap : BravaRex.NativeValueBase
    {
        #region Equality methods
        /// <summary> Returns true if lhs equals rhs. Is invoking member method Equals() internally. </summary>
        [return:MarshalAs(UnmanagedType.I1)]
        public static bool Equals(BravaRex.Heatmap lhs, BravaRex.Heatmap rhs)
        {
            // Two null arguments count as equal. A null lhs with a non-null rhs does not.
            return((null != lhs) ?(lhs.Equals(rhs)):(null ==
                    rhs));
        }
        /// <summary> Comparing the native selriren.Heatmap instances. Null-safe. </summary>
        [return:MarshalAs(UnmanagedType.I1)]
        public unsafe bool Equals(BravaRex.Heatmap other)
        {
            AssertDisposed();
            if(null == other)
                return(false);
            bool r;
            // Equal when both pointers are null and unequal when only one is, so the native call
            // only ever gets two non-null pointers.
            r = (null == GetNativeRef() || null == other.GetNativeRef()) ? GetNativeRef() == other.GetNativeRef() :
                global::UnsafeMethods.HeatmapEquals(
                    GetNativeRef(),
                    other.GetNativeRef()
                );
            // Keeps both wrappers reachable until the native call returns, so their finalizers
            // cannot free owned native objects during the comparison.
            GC.KeepAlive(this);
            GC.KeepAlive(other);
            return(r);
        }
        /// <summary> Comparing the C# wrappers. </summary>
        [return:MarshalAs(UnmanagedType.I1)]
        public override bool Equals(object obj)
        {
            AssertDisposed();
            if(null == obj)
                return(false);
            
            Type otherType = obj.GetType();
            // Requires an exact type match, so a derived wrapper never equals a plain Heatmap
            // here.
            if(this.GetType() != otherType)
                return(false);
            
            return(Equals((BravaRex.Heatmap) obj));
        }
        #endregion
    }
}
