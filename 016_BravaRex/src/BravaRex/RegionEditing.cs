using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace BravaRex
{
    // What the shape and region editors build their values with: a region of a given
    // frame (filled from runs, cleared, reframed, or made a copy of another one), a path through
    // points, the shape a shape region holds, and the geometry values from their plain
    // coordinates.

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
        /// A copy of the other region: its runs and its frame.
        /// </summary>
        public Region(Region other)
            : this()
        {
            Reset(other);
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

    public partial class Heatmap
    {
        /// <summary>
        /// A heatmap of the image's values with the given minimum, middle and maximum levels.
        /// </summary>
        public unsafe Heatmap(Image image, int minimum, int middle, int maximum)
            : this()
        {
            Module1.ResetHeatmap(GetNativeRef(), image.GetNativeRef(), minimum, middle, maximum);
            GC.KeepAlive(this);
            GC.KeepAlive(image);
        }
    }

    public partial class Path
    {
        /// <summary>
        /// A path through the given points, closed or open.
        /// </summary>
        public unsafe Path(IEnumerable<Point2D> points, bool closed)
            : this()
        {
            foreach (var point in points)
            {
                Module1.AddPathElement(GetNativeRef(), point);
            }
            Module1.SetPathClosed(GetNativeRef(), closed);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// An empty path, closed or open.
        /// </summary>
        public Path(bool closed)
            : this(new Point2D[0], closed)
        {
        }

        /// <summary>
        /// Appends a point at the end of the path.
        /// </summary>
        public unsafe void Add(Point2D point)
        {
            Module1.AddPathElement(GetNativeRef(), point);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Removes every point; the path stays closed or open as it was.
        /// </summary>
        public unsafe void Clear()
        {
            Module1.ResetPath(GetNativeRef(), null, 0, Closed);
            GC.KeepAlive(this);
        }
    }

    /// <summary>
    /// The shape a shape region holds; setting one also makes it the region's kind.
    /// </summary>
    public partial class ShapeRegion
    {
        public unsafe Rectangle2D Rectangle
        {
            get { AssertDisposed(); var value = Module1.GetShapeRegionRectangle(GetNativePtr()); GC.KeepAlive(this); return value; }
            set { AssertDisposed(); Module1.SetShapeRegionRectangle(GetNativePtr(), value); GC.KeepAlive(this); }
        }

        public unsafe Circle2D Circle
        {
            get { AssertDisposed(); var value = Module1.GetShapeRegionCircle(GetNativePtr()); GC.KeepAlive(this); return value; }
            set { AssertDisposed(); Module1.SetShapeRegionCircle(GetNativePtr(), value); GC.KeepAlive(this); }
        }

        public unsafe Ellipse2D Ellipse
        {
            get { AssertDisposed(); var value = Module1.GetShapeRegionEllipse(GetNativePtr()); GC.KeepAlive(this); return value; }
            set { AssertDisposed(); Module1.SetShapeRegionEllipse(GetNativePtr(), value); GC.KeepAlive(this); }
        }

        public unsafe Ring2D Ring
        {
            get { AssertDisposed(); var value = Module1.GetShapeRegionRing(GetNativePtr()); GC.KeepAlive(this); return value; }
            set { AssertDisposed(); Module1.SetShapeRegionRing(GetNativePtr(), value); GC.KeepAlive(this); }
        }

        /// <summary>
        /// A copy of the polygon; the caller disposes it.
        /// </summary>
        public unsafe Path Polygon
        {
            get
            {
                AssertDisposed();
                var path = new Path();
                Module1.GetShapeRegionPolygon(GetNativePtr(), path.GetNativeRef());
                GC.KeepAlive(this);
                return path;
            }
        }

        public unsafe void SetPolygon(Path polygon)
        {
            AssertDisposed();
            Module1.SetShapeRegionPolygon(GetNativePtr(), polygon.GetNativeRef());
            GC.KeepAlive(this);
            GC.KeepAlive(polygon);
        }
    }

    public partial struct Arc2D
    {
        public Arc2D(float centerX, float centerY, float radius, float startAngle, float sweepAngle)
            : this(new Point2D(centerX, centerY), radius, startAngle, sweepAngle)
        {
        }
    }

    public partial struct Circle2D
    {
        public Circle2D(float centerX, float centerY, float radius)
        {
            m_center = new Point2D(centerX, centerY);
            m_radius = radius;
        }
    }

    public partial struct Ellipse2D
    {
        public Ellipse2D(float centerX, float centerY, float angle, float width, float height)
            : this(new Point2D(centerX, centerY), angle, width, height)
        {
        }
    }

    public partial struct Line2D
    {
        /// <summary>
        /// The line a*x + b*y + c = 0.
        /// </summary>
        public Line2D(float a, float b, float c)
        {
            m_a = a;
            m_b = b;
            m_c = c;
        }
    }

    public partial struct Ring2D
    {
        public Ring2D(Point2D center, float innerRadius, float outerRadius)
        {
            m_center = center;
            m_radius1 = innerRadius;
            m_radius2 = outerRadius;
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

        public Rectangle2D(Point2D origin, float angle, float width, float height)
        {
            m_origin = origin;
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

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ResetHeatmap(selriren.Heatmap* p0, selriren.Image* p1, int p2, int p3, int p4);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void AddPathElement(selriren.Path* p0, BravaRex.Point2D p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void SetPathClosed(selriren.Path* p0, [MarshalAs(UnmanagedType.U1)] bool p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe BravaRex.Rectangle2D GetShapeRegionRectangle(selriren.ShapeRegion* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void SetShapeRegionRectangle(selriren.ShapeRegion* p0, BravaRex.Rectangle2D p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe BravaRex.Circle2D GetShapeRegionCircle(selriren.ShapeRegion* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void SetShapeRegionCircle(selriren.ShapeRegion* p0, BravaRex.Circle2D p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe BravaRex.Ellipse2D GetShapeRegionEllipse(selriren.ShapeRegion* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void SetShapeRegionEllipse(selriren.ShapeRegion* p0, BravaRex.Ellipse2D p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe BravaRex.Ring2D GetShapeRegionRing(selriren.ShapeRegion* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void SetShapeRegionRing(selriren.ShapeRegion* p0, BravaRex.Ring2D p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void GetShapeRegionPolygon(selriren.ShapeRegion* p0, selriren.Path* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void SetShapeRegionPolygon(selriren.ShapeRegion* p0, selriren.Path* p1);
}
