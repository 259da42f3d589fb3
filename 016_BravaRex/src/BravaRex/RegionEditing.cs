using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace BravaRex
{
    // Region building and Rectangle2D construction used by the region editors: a region of a
    // given frame, filled from runs, cleared, reframed, or made a copy of another one.

    public partial class Region
    {
        /// <summary>
        /// An empty region within a frame of the given size.
        /// </summary>
        public Region(int frameWidth, int frameHeight)
            : this()
        {
            SetFrame(frameWidth, frameHeight);
        }

        /// <summary>
        /// A region within a frame of the given size holding the given runs.
        /// </summary>
        public unsafe Region(int frameWidth, int frameHeight, PointRun[] runs)
            : this(frameWidth, frameHeight)
        {
            foreach (var run in runs)
            {
                Module1.AddRegionElement(GetNativeRef(), run);
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Removes every run; the frame stays.
        /// </summary>
        public unsafe void Clear()
        {
            AssertDisposed();
            Module1.ClearRegion(GetNativeRef());
            GC.KeepAlive(this);
        }

        public unsafe void SetFrame(int frameWidth, int frameHeight)
        {
            AssertDisposed();
            Module1.SetRegionFrame(GetNativeRef(), frameWidth, frameHeight);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Makes this region a copy of the other one: its runs and its frame.
        /// </summary>
        public unsafe void Reset(Region other)
        {
            AssertDisposed();
            Module1.zk(GetNativeRef(), other.GetNativeRef());
            GC.KeepAlive(this);
            GC.KeepAlive(other);
        }
    }

    public partial struct Rectangle2D
    {
        public Rectangle2D(float x, float y, float angle, float width, float height)
        {
            m_origin = new Point2D(x, y);
            m_angle = angle;
            m_width = width;
            m_height = height;
        }
    }
}

internal partial class Module1
{
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void AddRegionElement(selriren.Region* p0, BravaRex.PointRun p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ClearRegion(selriren.Region* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void SetRegionFrame(selriren.Region* p0, int p1, int p2);
}
