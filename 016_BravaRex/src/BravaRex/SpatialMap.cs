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
            bool res = (lhs == null || rhs == null) ? lhs == rhs : Module1.TestSpatialMapEqual(lhs, rhs);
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
            if (other != null) {
                op_Assign(other);
            }
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        public unsafe SpatialMap() : 
            base(null)
        {
        }
        /// <summary>
        /// True when the map holds no data: never set, reset, or empty on the native side.
        /// </summary>
        public unsafe bool IsEmpty
        {
            [return: MarshalAsAttribute(UnmanagedType.U1)]
            get
            {
                AssertDisposed();
                selriren.SpatialMap *map = GetNativePtr();
                bool res = map == null || Module1.IsSpatialMapEmpty(map);
                GC.KeepAlive(this);
                return (res);
            }
        }
        /// <summary>
        /// Width of the output of the map; zero for an empty map.
        /// </summary>
        public unsafe int Width
        {
            get
            {
                AssertDisposed();
                selriren.SpatialMap *map = GetNativePtr();
                int res = map == null ? 0 : Module1.GetSpatialMapWidthOrZero(map);
                GC.KeepAlive(this);
                return (res);
            }
        }
        /// <summary>
        /// Height of the output of the map; zero for an empty map.
        /// </summary>
        public unsafe int Height
        {
            get
            {
                AssertDisposed();
                selriren.SpatialMap *map = GetNativePtr();
                int res = map == null ? 0 : Module1.GetSpatialMapHeightOrZero(map);
                GC.KeepAlive(this);
                return (res);
            }
        }
        /// <summary>
        /// Makes the map empty; an owned native map is freed.
        /// </summary>
        public unsafe void Reset()
        {
            SetPtr(null, true);
        }
        /// <summary>
        /// Sets the map from its parts: the format and pitch of the images it remaps, its output size,
        /// the interpolation, and the per-pixel source offsets and interpolation weights (copied).
        /// </summary>
        public unsafe void Reset(BravaRex.ImageFormat imageFormat, int imagePitch, int width, int height, BravaRex.InterpolationMethod interpolation, byte[] offsets, byte[] weights)
        {
            fixed (byte *o = offsets)
            fixed (byte *w = weights)
            {
                Reset(imageFormat, imagePitch, width, height, interpolation, new IntPtr(o), new IntPtr(w));
            }
        }
        /// <summary>
        /// Sets the map from its parts, reading the offsets and weights from native memory (copied).
        /// </summary>
        public unsafe void Reset(BravaRex.ImageFormat imageFormat, int imagePitch, int width, int height, BravaRex.InterpolationMethod interpolation, IntPtr offsets, IntPtr weights)
        {
            AssertDisposed();
            Module1.ResetSpatialMap(GetNativeRef(), imageFormat, imagePitch, width, height, interpolation, offsets.ToPointer(), weights.ToPointer());
            GC.KeepAlive(this);
        }
        /// <summary>
        /// The offset from the output pixel (x, y) to the source point the map takes it from. False,
        /// with an empty offset, for an empty map or a pixel the map does not cover.
        /// </summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public unsafe bool TryProbePointOffset(int x, int y, out System.Drawing.SizeF offset)
        {
            float dx = 0, dy = 0;
            bool res = !IsEmpty && Module1.ProbeSpatialMapPointOffset(GetNativeRef(), x, y, &dx, &dy);
            GC.KeepAlive(this);
            offset = res ? new System.Drawing.SizeF(dx, dy) : System.Drawing.SizeF.Empty;
            return (res);
        }
    }
}
