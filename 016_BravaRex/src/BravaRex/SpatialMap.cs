using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Runtime.CompilerServices;
using System.Diagnostics;
namespace BravaRex
{
    /// <summary>
    /// This class holds a complex map object. The object is an aggregated structure holding reconstruction and initial mask
    /// error maps. The object owns:
    /// - reconstruction map
    /// - initial mask error map
    /// </summary>
#if !SelrirenDoesntDefineDebuggerDisplay
    [DebuggerDisplay("IsEmpty={IsEmpty}, Width={Width}, Height={Height}, ImageWidth={ImageWidth}, ImageHeight={ImageHeight}")]
#endif
    public class SpatialMap : SpatialMapBase
    {
        /// <summary>
        /// This function checks whether other spatial map is equal to this spatial map. Two empty spatial maps are
        /// equal to each other takes into account data size, reconstruction map and initial mask error map.
        /// </summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public static bool Equals(SpatialMap lhs, SpatialMap rhs)
        {
            return (lhs == null ? rhs == null : lhs.Equals(rhs));
        }
        /// <summary>
        /// This function checks whether other spatial map is equal to this spatial map. Two empty spatial maps are
        /// equal to each other takes into account data size, reconstruction map and initial mask error map.
        /// </summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public unsafe bool Equals(SpatialMap other)
        {
            AssertDisposed();
            if (other == null) {
                return false;
            }
            selriren.SpatialMap *lhs = GetNativeRef();
            selriren.SpatialMap *rhs = other.GetNativeRef();
            bool res = Module1.TestSpatialMapEqual(lhs, rhs);
            GC.KeepAlive(this);
            GC.KeepAlive(other);
            return (res);
        }
        /// <summary>
        /// This function checks whether other spatial map is equal to this spatial map. Two empty spatial maps are
        /// equal to each other takes into account data size, reconstruction map and initial mask error map.
        /// </summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public override unsafe bool Equals(object obj)
        {
            AssertDisposed();
            if (obj == null) {
                return false;
            }
            Type t;
            t = obj.GetType();
            if (GetType() != t) {
                return false;
            }
            return (this.Equals(((SpatialMap)(obj))));
        }
        /// <summary>
        /// Copies data from spatial map.
        /// </summary>
        [SpecialNameAttribute]
        public unsafe void op_Assign(SpatialMap rhs)
        {
            AssertDisposed();
            if (rhs.IsDataOwner) {
                selriren.SpatialMap *toCopy = rhs.GetNativeRef();
                selriren.SpatialMap *dst = GetNativeRef();
                Module1.CopySpatialMap(toCopy, dst);
            } else {
                SetPtr(rhs.GetNativePtr(), false);
            }
        }
        /// <summary>
        /// Copy constructor.
        /// </summary>
        public SpatialMap([Optional, DefaultParameterValue(null)] BravaRex.SpatialMap other) : 
            this()
        {
            op_Assign(other);
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        public unsafe SpatialMap() : 
            base(null)
        {
        }
    }
}
