using System;
using System.Runtime.InteropServices;

namespace BravaRex
{
    // The element access and size members of the array-like wrappers; the native object keeps
    // the elements, these read them through the native library.

    public partial class Region
    {
        /// <summary>
        /// The largest number of elements the native object can hold.
        /// </summary>
        public static int MaxSize
        {
            get { return Module1.GetRegionMaxSize(); }
        }

        public unsafe int Size
        {
            get
            {
                AssertDisposed();
                int res = Module1.GetRegionSize(GetNativePtr());
                GC.KeepAlive(this);
                return res;
            }
        }

        public unsafe int Capacity
        {
            get
            {
                AssertDisposed();
                int res = Module1.GetRegionCapacity(GetNativePtr());
                GC.KeepAlive(this);
                return res;
            }
        }

        public bool Empty
        {
            get { return Size == 0; }
        }

        /// <summary>
        /// Address of the first element; valid only while this object is alive and unchanged.
        /// </summary>
        public unsafe IntPtr Data
        {
            get
            {
                AssertDisposed();
                IntPtr res = new IntPtr(Module1.GetRegionData(GetNativePtr()));
                GC.KeepAlive(this);
                return res;
            }
        }

        /// <summary>
        /// Copies the elements into a new array.
        /// </summary>
        public unsafe PointRun[] ToArray()
        {
            AssertDisposed();
            int size = Size;
            PointRun[] result = new PointRun[size];
            for (int i = 0; i < size; ++i)
            {
                result[i] = Module1.GetRegionElement(GetNativePtr(), i);
            }
            GC.KeepAlive(this);
            return result;
        }

        public unsafe Box Frame
        {
            get
            {
                AssertDisposed();
                Box res = Module1.GetRegionFrame(GetNativePtr());
                GC.KeepAlive(this);
                return res;
            }
        }

        public unsafe int FrameWidth
        {
            get
            {
                AssertDisposed();
                int res = Module1.GetRegionFrameWidth(GetNativePtr());
                GC.KeepAlive(this);
                return res;
            }
        }

        public unsafe int FrameHeight
        {
            get
            {
                AssertDisposed();
                int res = Module1.GetRegionFrameHeight(GetNativePtr());
                GC.KeepAlive(this);
                return res;
            }
        }
    }

    public partial class Path
    {
        /// <summary>
        /// The largest number of elements the native object can hold.
        /// </summary>
        public static int MaxSize
        {
            get { return Module1.GetPathMaxSize(); }
        }

        public unsafe int Size
        {
            get
            {
                AssertDisposed();
                int res = Module1.GetPathSize(GetNativePtr());
                GC.KeepAlive(this);
                return res;
            }
        }

        public unsafe int Capacity
        {
            get
            {
                AssertDisposed();
                int res = Module1.GetPathCapacity(GetNativePtr());
                GC.KeepAlive(this);
                return res;
            }
        }

        public bool Empty
        {
            get { return Size == 0; }
        }

        /// <summary>
        /// Address of the first element; valid only while this object is alive and unchanged.
        /// </summary>
        public unsafe IntPtr Data
        {
            get
            {
                AssertDisposed();
                IntPtr res = new IntPtr(Module1.GetPathData(GetNativePtr()));
                GC.KeepAlive(this);
                return res;
            }
        }

        public unsafe Point2D this[int index]
        {
            get
            {
                AssertDisposed();
                Point2D res = Module1.GetPathElement(GetNativePtr(), index);
                GC.KeepAlive(this);
                return res;
            }
        }

        /// <summary>
        /// Copies the elements into a new array.
        /// </summary>
        public unsafe Point2D[] ToArray()
        {
            AssertDisposed();
            int size = Size;
            Point2D[] result = new Point2D[size];
            for (int i = 0; i < size; ++i)
            {
                result[i] = Module1.GetPathElement(GetNativePtr(), i);
            }
            GC.KeepAlive(this);
            return result;
        }

        public unsafe bool Closed
        {
            get
            {
                AssertDisposed();
                bool res = Module1.GetPathClosed(GetNativePtr());
                GC.KeepAlive(this);
                return res;
            }
        }
    }

    public partial class Profile
    {
        /// <summary>
        /// The largest number of elements the native object can hold.
        /// </summary>
        public static int MaxSize
        {
            get { return Module1.GetProfileMaxSize(); }
        }

        public unsafe int Size
        {
            get
            {
                AssertDisposed();
                int res = Module1.GetProfileSize(GetNativePtr());
                GC.KeepAlive(this);
                return res;
            }
        }

        public unsafe int Capacity
        {
            get
            {
                AssertDisposed();
                int res = Module1.GetProfileCapacity(GetNativePtr());
                GC.KeepAlive(this);
                return res;
            }
        }

        public bool Empty
        {
            get { return Size == 0; }
        }

        /// <summary>
        /// Address of the first element; valid only while this object is alive and unchanged.
        /// </summary>
        public unsafe IntPtr Data
        {
            get
            {
                AssertDisposed();
                IntPtr res = new IntPtr(Module1.GetProfileData(GetNativePtr()));
                GC.KeepAlive(this);
                return res;
            }
        }

        /// <summary>
        /// Copies the elements into a new array.
        /// </summary>
        public unsafe float[] ToArray()
        {
            AssertDisposed();
            int size = Size;
            float[] result = new float[size];
            for (int i = 0; i < size; ++i)
            {
                result[i] = Module1.GetProfileElement(GetNativePtr(), i);
            }
            GC.KeepAlive(this);
            return result;
        }

        public unsafe float XScale
        {
            get
            {
                AssertDisposed();
                float res = Module1.GetProfileXScale(GetNativePtr());
                GC.KeepAlive(this);
                return res;
            }
        }
    }

    public partial class Histogram
    {
        /// <summary>
        /// The largest number of elements the native object can hold.
        /// </summary>
        public static int MaxSize
        {
            get { return Module1.GetHistogramMaxSize(); }
        }

        public unsafe int Size
        {
            get
            {
                AssertDisposed();
                int res = Module1.GetHistogramSize(GetNativePtr());
                GC.KeepAlive(this);
                return res;
            }
        }

        public unsafe int Capacity
        {
            get
            {
                AssertDisposed();
                int res = Module1.GetHistogramCapacity(GetNativePtr());
                GC.KeepAlive(this);
                return res;
            }
        }

        public bool Empty
        {
            get { return Size == 0; }
        }

        /// <summary>
        /// Address of the first element; valid only while this object is alive and unchanged.
        /// </summary>
        public unsafe IntPtr Data
        {
            get
            {
                AssertDisposed();
                IntPtr res = new IntPtr(Module1.GetHistogramData(GetNativePtr()));
                GC.KeepAlive(this);
                return res;
            }
        }

        public unsafe double this[int index]
        {
            get
            {
                AssertDisposed();
                double res = Module1.GetHistogramElement(GetNativePtr(), index);
                GC.KeepAlive(this);
                return res;
            }
        }

        /// <summary>
        /// Copies the elements into a new array.
        /// </summary>
        public unsafe double[] ToArray()
        {
            AssertDisposed();
            int size = Size;
            double[] result = new double[size];
            for (int i = 0; i < size; ++i)
            {
                result[i] = Module1.GetHistogramElement(GetNativePtr(), i);
            }
            GC.KeepAlive(this);
            return result;
        }

        public unsafe float BinSize
        {
            get
            {
                AssertDisposed();
                float res = Module1.GetHistogramBinSize(GetNativePtr());
                GC.KeepAlive(this);
                return res;
            }
        }

        public unsafe float DomainEnd
        {
            get
            {
                AssertDisposed();
                float res = Module1.GetHistogramDomainEnd(GetNativePtr());
                GC.KeepAlive(this);
                return res;
            }
        }

        public unsafe float DomainLength
        {
            get
            {
                AssertDisposed();
                float res = Module1.GetHistogramDomainLength(GetNativePtr());
                GC.KeepAlive(this);
                return res;
            }
        }

        public unsafe float DomainStart
        {
            get
            {
                AssertDisposed();
                float res = Module1.GetHistogramDomainStart(GetNativePtr());
                GC.KeepAlive(this);
                return res;
            }
        }
    }

    public partial class GoProfile
    {
        /// <summary>
        /// The largest number of elements the native object can hold.
        /// </summary>
        public static int MaxSize
        {
            get { return Module1.GetGoProfileMaxSize(); }
        }

        public unsafe int Size
        {
            get
            {
                AssertDisposed();
                int res = Module1.GetGoProfileSize(GetNativePtr());
                GC.KeepAlive(this);
                return res;
            }
        }

        public unsafe int Capacity
        {
            get
            {
                AssertDisposed();
                int res = Module1.GetGoProfileCapacity(GetNativePtr());
                GC.KeepAlive(this);
                return res;
            }
        }

        public bool Empty
        {
            get { return Size == 0; }
        }

        /// <summary>
        /// Address of the first element; valid only while this object is alive and unchanged.
        /// </summary>
        public unsafe IntPtr Data
        {
            get
            {
                AssertDisposed();
                IntPtr res = new IntPtr(Module1.GetGoProfileData(GetNativePtr()));
                GC.KeepAlive(this);
                return res;
            }
        }

        /// <summary>
        /// Copies the elements into a new array.
        /// </summary>
        public unsafe float[] ToArray()
        {
            AssertDisposed();
            int size = Size;
            float[] result = new float[size];
            for (int i = 0; i < size; ++i)
            {
                result[i] = Module1.GetGoProfileElement(GetNativePtr(), i);
            }
            GC.KeepAlive(this);
            return result;
        }

        public unsafe float XOffset
        {
            get
            {
                AssertDisposed();
                float res = Module1.GetGoProfileXOffset(GetNativePtr());
                GC.KeepAlive(this);
                return res;
            }
        }

        public unsafe float XScale
        {
            get
            {
                AssertDisposed();
                float res = Module1.GetGoProfileXScale(GetNativePtr());
                GC.KeepAlive(this);
                return res;
            }
        }
    }

    public partial class GoPointPlot
    {
        /// <summary>
        /// The largest number of elements the native object can hold.
        /// </summary>
        public static int MaxSize
        {
            get { return Module1.GetGoPointPlotMaxSize(); }
        }

        public unsafe int Size
        {
            get
            {
                AssertDisposed();
                int res = Module1.GetGoPointPlotSize(GetNativePtr());
                GC.KeepAlive(this);
                return res;
            }
        }

        public unsafe int Capacity
        {
            get
            {
                AssertDisposed();
                int res = Module1.GetGoPointPlotCapacity(GetNativePtr());
                GC.KeepAlive(this);
                return res;
            }
        }

        public bool Empty
        {
            get { return Size == 0; }
        }

        /// <summary>
        /// Address of the first element; valid only while this object is alive and unchanged.
        /// </summary>
        public unsafe IntPtr Data
        {
            get
            {
                AssertDisposed();
                IntPtr res = new IntPtr(Module1.GetGoPointPlotData(GetNativePtr()));
                GC.KeepAlive(this);
                return res;
            }
        }

        /// <summary>
        /// Copies the elements into a new array.
        /// </summary>
        public unsafe Point2D[] ToArray()
        {
            AssertDisposed();
            int size = Size;
            Point2D[] result = new Point2D[size];
            for (int i = 0; i < size; ++i)
            {
                result[i] = Module1.GetGoPointPlotElement(GetNativePtr(), i);
            }
            GC.KeepAlive(this);
            return result;
        }
    }
}
