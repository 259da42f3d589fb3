using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace BravaRex
{
    /// <summary>
    /// Class to interact with surfaces.
    /// </summary>
    [DebuggerDisplay("Width={Width}, Height={Height}, Pitch={Pitch}, Type={Type}")]
    public unsafe partial class Surface : NativeSurfaceBase
    {
        /// <summary>
        /// Surface width.
        /// </summary>
        public int Width
        {
            get
            {
                AssertDisposed();
                // The width is read directly from native memory on every call, so it reflects the
                // latest Reset.
                return GetNativePtr()->width;
            }
        }

        /// <summary>
        /// X offset of the surface's point coordinates, read from the native surface.
        /// </summary>
        public double XOffset
        {
            get
            {
                AssertDisposed();
                double res = Module1.GetSurfaceXOffset(GetNativePtr());
                GC.KeepAlive(this);
                return res;
            }
        }

        /// <summary>
        /// X scale of the surface's point coordinates, read from the native surface.
        /// </summary>
        public double XScale
        {
            get
            {
                AssertDisposed();
                double res = Module1.GetSurfaceXScale(GetNativePtr());
                GC.KeepAlive(this);
                return res;
            }
        }

        /// <summary>
        /// Y offset of the surface's point coordinates, read from the native surface.
        /// </summary>
        public double YOffset
        {
            get
            {
                AssertDisposed();
                double res = Module1.GetSurfaceYOffset(GetNativePtr());
                GC.KeepAlive(this);
                return res;
            }
        }

        /// <summary>
        /// Y scale of the surface's point coordinates, read from the native surface.
        /// </summary>
        public double YScale
        {
            get
            {
                AssertDisposed();
                double res = Module1.GetSurfaceYScale(GetNativePtr());
                GC.KeepAlive(this);
                return res;
            }
        }

        /// <summary>
        /// Reallocates surface data to match given geometry.
        /// The data is emptied after the call and existing row pointers
        /// are no longer valid.
        /// </summary>
        /// <param name="width">Width of the surface.</param>
        /// <param name="height">Height of the surface.</param>
        /// <param name="data">Managed array of point data of size Width*Height.</param>
        public void Reset(int width, int height, float[] data)
        {
            AssertDisposed();
            // The array is passed straight to native code; per the summary it should hold
            // Width*Height elements, for example 640*480 = 307200 for a 640x480 surface.
            NativeCore.Surface_reset_float(GetNativeRef(), width, height, data);
        }

        /// <summary>
        /// Reallocates surface data to match given geometry.
        /// The data is emptied after the call and existing row pointers
        /// are no longer valid.
        /// </summary>
        /// <param name="width">Width of the surface.</param>
        /// <param name="height">Height of the surface.</param>
        /// <param name="data">Managed array of point data of size Width*Height.</param>
        public void Reset(int width, int height, Int32[] data)
        {
            AssertDisposed();
            NativeCore.Surface_reset_int32(GetNativeRef(), width, height, data);
        }

        /// <summary>
        /// Reallocates surface data to match given geometry.
        /// The data is emptied after the call and existing row pointers
        /// are no longer valid.
        /// </summary>
        /// <param name="width">Width of the surface.</param>
        /// <param name="height">Height of the surface.</param>
        /// <param name="data">Managed array of point data of size Width*Height.</param>
        public void Reset(int width, int height, Int16[] data)
        {
            AssertDisposed();
            NativeCore.Surface_reset_int16(GetNativeRef(), width, height, data);
        }

        /// <summary>
        /// Reallocates surface data to match given geometry.
        /// The data is emptied after the call and existing row pointers
        /// are no longer valid.
        /// </summary>
        /// <param name="width">Width of the surface.</param>
        /// <param name="height">Height of the surface.</param>
        /// <param name="data">Managed array of point data of size Width*Height.</param>
        public void Reset(int width, int height, UInt16[] data)
        {
            AssertDisposed();
            NativeCore.Surface_reset_uint16(GetNativeRef(), width, height, data);
        }

        /// <summary>
        /// Reallocates surface data to match given geometry.
        /// The data is emptied after the call and existing row pointers
        /// are no longer valid.
        /// </summary>
        /// <param name="width">Width of the surface.</param>
        /// <param name="height">Height of the surface.</param>
        /// <param name="data">Managed array of point data of size Width*Height.</param>
        public void Reset(int width, int height, sbyte[] data)
        {
            AssertDisposed();
            NativeCore.Surface_reset_int8(GetNativeRef(), width, height, data);
        }

        /// <summary>
        /// Reallocates surface data to match given geometry.
        /// The data is emptied after the call and existing row pointers
        /// are no longer valid.
        /// </summary>
        /// <param name="width">Width of the surface.</param>
        /// <param name="height">Height of the surface.</param>
        /// <param name="data">Managed array of point data of size Width*Height.</param>
        public void Reset(int width, int height, byte[] data)
        {
            AssertDisposed();
            NativeCore.Surface_reset_uint8(GetNativeRef(), width, height, data);
        }

        /// <summary>
        /// Returns the value used as infinity for the given point type.
        /// </summary>
        /// <typeparam name="T">Surface data type. For integer types there is no technical infinity,
        /// so a limit value of the type is returned.</typeparam>
        /// <returns>Negative infinity for floating point types, the lowest value for 8-, 16- and 32-bit
        /// signed integers and the highest value for 64-bit signed and for unsigned integers.</returns>
        public static T Infinity<T>()
        {
            // Each branch tests the exact type, so nullable or enum types find no match and fall
            // through to the exception.
            if (typeof(float).Equals(typeof(T)))
            {
                // Only the floating-point types get negative infinity; the integer types use a
                // boundary value as their marker.
                return (T)(object)float.NegativeInfinity;
            }
            if (typeof(double).Equals(typeof(T)))
            {
                return (T)(object)double.NegativeInfinity;
            }
            if (typeof(byte).Equals(typeof(T)))
            {
                // Unsigned types use MaxValue and signed 8-, 16- and 32-bit types use MinValue,
                // while Int64 uses MaxValue, as the summary states.
                return (T)(object)byte.MaxValue;
            }
            if (typeof(sbyte).Equals(typeof(T)))
            {
                return (T)(object)sbyte.MinValue;
            }
            if (typeof(Int16).Equals(typeof(T)))
            {
                return (T)(object)Int16.MinValue;
            }
            if (typeof(Int32).Equals(typeof(T)))
            {
                return (T)(object)Int32.MinValue;
            }
            if (typeof(Int64).Equals(typeof(T)))
            {
                return (T)(object)Int64.MaxValue;
            }
            if (typeof(UInt16).Equals(typeof(T)))
            {
                return (T)(object)UInt16.MaxValue;
            }
            if (typeof(UInt32).Equals(typeof(T)))
            {
                return (T)(object)UInt32.MaxValue;
            }
            if (typeof(UInt64).Equals(typeof(T)))
            {
                return (T)(object)UInt64.MaxValue;
            }

            throw new NotSupportedException("Type does not expose infinity value or is not supported by the Surface type.");
        }

        /// <summary>
        /// Supercedes object default assignment operator.
        /// </summary>
        /// <param name="other">Surface to copy from.</param>
        [SpecialName]
        public void op_Assign(Surface other)
        {
            AssertDisposed();
            // The source's native reference is fetched first, so a disposed source throws before
            // the native copy starts; a null source throws NullReferenceException.
            selriren.Surface* p0 = other.GetNativeRef();
            // The copy is made into this surface's existing native object rather than by swapping
            // the wrapper's pointer, so ownership stays as it was.
            NativeCore.Surface_opEqual(GetNativeRef(), p0);
        }
    }
}
