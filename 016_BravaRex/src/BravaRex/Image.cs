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

        /// <summary>
        /// An owned image holding a copy of the given pixels: taken from the pointer when it is
        /// set, else from the managed array.
        /// </summary>
        public Image(int width, int height, int pitch, PlainType type, int depth, byte[] data, IntPtr pointer)
            : this()
        {
            if (pointer != IntPtr.Zero)
            {
                Reset(width, height, pitch, type, depth, pointer);
            }
            else
            {
                Reset(width, height, pitch, type, depth, data);
            }
        }

        /// <summary>
        /// An owned black image of the given size, pixel type and channel count.
        /// </summary>
        public Image(int width, int height, PlainType type, int depth)
            : this(width, height, width * depth * (type == PlainType.Real || type == PlainType.Int32 ? 4 : type <= PlainType.UInt8 ? 1 : 2), type, depth,
                   new byte[height * width * depth * (type == PlainType.Real || type == PlainType.Int32 ? 4 : type <= PlainType.UInt8 ? 1 : 2)], IntPtr.Zero)
        {
        }

        /// <summary>
        /// A copy of the bitmap's pixels as 8-bit channels: four when it has alpha, else three.
        /// </summary>
        public Image(System.Drawing.Bitmap bitmap)
            : this()
        {
            bool alpha = System.Drawing.Image.IsAlphaPixelFormat(bitmap.PixelFormat);
            var format = alpha ? System.Drawing.Imaging.PixelFormat.Format32bppArgb : System.Drawing.Imaging.PixelFormat.Format24bppRgb;
            var bits = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height), System.Drawing.Imaging.ImageLockMode.ReadOnly, format);
            try
            {
                Reset(bitmap.Width, bitmap.Height, bits.Stride, PlainType.UInt8, alpha ? 4 : 3, bits.Scan0);
            }
            finally
            {
                bitmap.UnlockBits(bits);
            }
        }

        /// <summary>
        /// True when the image holds pixels.
        /// </summary>
        public bool Valid
        {
            get { return !IsDisposed && Width > 0 && Height > 0 && Data != IntPtr.Zero; }
        }

        /// <summary>
        /// The preview conversion shows one, three or four channels.
        /// </summary>
        public bool ValidPreviewDepth
        {
            get { return Depth == 1 || Depth == 3 || Depth == 4; }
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
                PlainType res = Module1.GetImageType(GetNativeRef());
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

        /// <summary>
        /// Copies the pixels of the given managed buffer into this image.
        /// </summary>
        public unsafe void Reset(int width, int height, int pitch, PlainType type, int depth, byte[] data)
        {
            fixed (byte* p = data)
            {
                Reset(width, height, pitch, type, depth, new IntPtr(p));
            }
        }

        /// <summary>
        /// Makes this image a copy of the other one's pixels.
        /// </summary>
        public unsafe void Reset(Image @new)
        {
            AssertDisposed();
            Module1.CopyImage(@new.GetNativeRef(), GetNativeRef());
            GC.KeepAlive(@new);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// A new bitmap of the pixels: 32 bpp for four channels, 24 bpp RGB otherwise. The caller owns it.
        /// </summary>
        public System.Drawing.Bitmap CreateBitmap()
        {
            bool four = Depth == 4;
            var format = four ? System.Drawing.Imaging.PixelFormat.Format32bppArgb : System.Drawing.Imaging.PixelFormat.Format24bppRgb;
            var bitmap = new System.Drawing.Bitmap(Width, Height, format);
            var bits = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, Width, Height), System.Drawing.Imaging.ImageLockMode.WriteOnly, format);
            try
            {
                VideoBoxBase.VideoPreviewConversion.ConvertImageToPreviewBuffer(Width, Height, Depth, (int)Type, Pitch, Data,
                    four ? VideoBoxBase.VideoPreviewConversion.PreviewPixelFormat.X8R8G8B8 : VideoBoxBase.VideoPreviewConversion.PreviewPixelFormat.R8G8B8,
                    bits.Stride, bits.Scan0);
            }
            finally
            {
                bitmap.UnlockBits(bits);
            }
            return bitmap;
        }

        /// <summary>
        /// A new 24 bpp bitmap of the given size. The native conversion scales the pixels; at high
        /// quality the full-size bitmap is resampled bicubically instead. The caller owns it.
        /// </summary>
        public System.Drawing.Bitmap CreateBitmap(int width, int height, bool highQuality)
        {
            if (width == Width && height == Height)
            {
                return CreateBitmap();
            }
            if (highQuality)
            {
                using (var full = CreateBitmap())
                {
                    var scaled = new System.Drawing.Bitmap(width, height, full.PixelFormat);
                    using (var g = System.Drawing.Graphics.FromImage(scaled))
                    {
                        g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                        g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                        g.DrawImage(full, 0, 0, width, height);
                    }
                    return scaled;
                }
            }
            var format = System.Drawing.Imaging.PixelFormat.Format24bppRgb;
            var bitmap = new System.Drawing.Bitmap(width, height, format);
            var bits = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, width, height), System.Drawing.Imaging.ImageLockMode.WriteOnly, format);
            try
            {
                VideoBoxBase.VideoPreviewConversion.ConvertImageToPreviewBuffer(Width, Height, Depth, (int)Type, Pitch, Data,
                    width, height, VideoBoxBase.VideoPreviewConversion.PreviewPixelFormat.R8G8B8, bits.Stride, bits.Scan0);
            }
            finally
            {
                bitmap.UnlockBits(bits);
            }
            return bitmap;
        }

        /// <summary>
        /// The pixel at (x, y), one value a channel. The caller keeps x and y inside the image.
        /// </summary>
        public unsafe Pixel GetPixel(int x, int y)
        {
            int depth = Depth;
            PlainType type = Type;
            byte* row = (byte*)Data.ToPointer() + (long)y * Pitch;
            float[] channels = new float[depth];
            for (int c = 0; c < depth; ++c)
            {
                int i = x * depth + c;
                switch (type)
                {
                    case PlainType.Int8: channels[c] = ((sbyte*)row)[i]; break;
                    case PlainType.UInt8: channels[c] = row[i]; break;
                    case PlainType.Int16: channels[c] = ((short*)row)[i]; break;
                    case PlainType.UInt16: channels[c] = ((ushort*)row)[i]; break;
                    case PlainType.Int32: channels[c] = ((int*)row)[i]; break;
                    default: channels[c] = ((float*)row)[i]; break;
                }
            }
            GC.KeepAlive(this);
            return new Pixel(channels);
        }

        /// <summary>
        /// Writes the image to a file; the library picks the file format by its extension.
        /// </summary>
        public void Save(string fileName)
        {
            BravaRexKit.AVL.SaveImage(this, fileName);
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
            bool res = (GetNativeRef() == null || other.GetNativeRef() == null) ? GetNativeRef() == other.GetNativeRef() : Module1.TestImageEqual(GetNativeRef(), other.GetNativeRef());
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
