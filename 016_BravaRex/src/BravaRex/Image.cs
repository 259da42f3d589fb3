using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace BravaRex
{
    /// <summary>
    /// Managed wrapper over a native selriren.Image: a block of pixels of one plain type and
    /// depth, read and written by the native library.
    /// </summary>
    [DebuggerDisplay("Width={Width}, Height={Height}, Type={Type}, Depth={Depth}")]
    public class Image : NativeImageHandle
    {
        public unsafe Image()
            : base((selriren.Image*)null)
        {
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        public Image(Image other)
            : this()
        {
            op_Assign(other);
        }

        internal unsafe Image(selriren.Image* own, [MarshalAs(UnmanagedType.U1)] bool isDataOwner)
            : base(own, isDataOwner)
        {
        }

        public unsafe int Width
        {
            get
            {
                AssertDisposed();
                int res = Module1.GetImageWidth(GetNativeRef());
                GC.KeepAlive(this);
                return res;
            }
        }

        public unsafe int Height
        {
            get
            {
                AssertDisposed();
                int res = Module1.GetImageHeight(GetNativeRef());
                GC.KeepAlive(this);
                return res;
            }
        }

        public unsafe int Pitch
        {
            get
            {
                AssertDisposed();
                int res = Module1.GetImagePitch(GetNativeRef());
                GC.KeepAlive(this);
                return res;
            }
        }

        public unsafe int Depth
        {
            get
            {
                AssertDisposed();
                int res = Module1.GetImageDepth(GetNativeRef());
                GC.KeepAlive(this);
                return res;
            }
        }

        public unsafe PlainType Type
        {
            get
            {
                AssertDisposed();
                PlainType res = (PlainType)Module1.GetImageType(GetNativeRef());
                GC.KeepAlive(this);
                return res;
            }
        }

        /// <summary>
        /// Address of the first pixel; valid only while this image is alive and not reset.
        /// </summary>
        public unsafe IntPtr Data
        {
            get
            {
                AssertDisposed();
                IntPtr res = new IntPtr(Module1.GetImageData(GetNativeRef()));
                GC.KeepAlive(this);
                return res;
            }
        }

        /// <summary>
        /// Makes the image empty.
        /// </summary>
        public unsafe void Reset()
        {
            AssertDisposed();
            Module1.ResetImage(GetNativeRef());
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Copies the pixels of the given buffer into this image.
        /// </summary>
        public unsafe void Reset(int width, int height, int pitch, PlainType type, int depth, IntPtr data)
        {
            AssertDisposed();
            Module1.ResetImage(GetNativeRef(), width, height, pitch, (selriren.PlainType.Type)type, depth, data.ToPointer());
            GC.KeepAlive(this);
        }

        public static bool Equals(Image lhs, Image rhs)
        {
            return lhs == null ? rhs == null : lhs.Equals(rhs);
        }

        /// <summary>
        /// The native library decides equality of the two images.
        /// </summary>
        public unsafe bool Equals(Image other)
        {
            AssertDisposed();
            if (other == null)
            {
                return false;
            }
            bool res = Module1.TestImageEqual(GetNativeRef(), other.GetNativeRef());
            GC.KeepAlive(this);
            GC.KeepAlive(other);
            return res;
        }

        public override bool Equals(object obj)
        {
            AssertDisposed();
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }
            return Equals((Image)obj);
        }

        public override int GetHashCode()
        {
            AssertDisposed();
            return GetType().GetHashCode();
        }

        /// <summary>
        /// An owned source is copied into this image's native data; a non-owning one is shared by
        /// pointer.
        /// </summary>
        [SpecialName]
        public unsafe void op_Assign(Image rhs)
        {
            AssertDisposed();
            if (rhs.IsDataOwner)
            {
                Module1.CopyImage(rhs.GetNativeRef(), GetNativeRef());
            }
            else
            {
                SetPtr(rhs.GetNativePtr(), false);
            }
        }
    }
}
