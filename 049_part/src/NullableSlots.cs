using System;
using System.Runtime.InteropServices;

namespace BravaRex
{
    /// <summary> Nullable reference to a native selriren.Image instance, held in an 8-byte native slot. </summary>
    internal class NullableImage : INullable<Image>
    {
        private unsafe atl.aq* optional;
        private Image obj;

        public virtual unsafe bool HasValue
        {
            [return: MarshalAs(UnmanagedType.I1)]
            get { return *(long*)optional != 0L; }
        }

        public virtual Image Value
        {
            get
            {
                if (!HasValue)
                    throw new InvalidOperationException("Cannot get a value from an empty NullableRef");
                return obj;
            }
        }

        public virtual unsafe void Reset(Image newValue)
        {
            if (null == newValue)
                throw new ArgumentNullException("value");
            *(long*)optional = (long)newValue.GetNativeRef();
            obj = newValue;
        }

        public virtual unsafe void Reset()
        {
            *(long*)optional = 0L;
            obj = null;
        }

        public unsafe atl.aq* NativeNullable
        {
            get { return optional; }
        }
    }

    /// <summary> Nullable reference to a native selriren.AnyCameraModel instance, held in an 8-byte native slot. </summary>
    internal class NullableAnyCameraModel : INullable<AnyCameraModel>
    {
        private unsafe atl.au* optional;
        private AnyCameraModel obj;

        public virtual unsafe bool HasValue
        {
            [return: MarshalAs(UnmanagedType.I1)]
            get { return *(long*)optional != 0L; }
        }

        public virtual AnyCameraModel Value
        {
            get
            {
                if (!HasValue)
                    throw new InvalidOperationException("Cannot get a value from an empty NullableRef");
                return obj;
            }
        }

        public virtual unsafe void Reset(AnyCameraModel newValue)
        {
            if (null == newValue)
                throw new ArgumentNullException("value");
            *(long*)optional = (long)newValue.GetNativeRef();
            obj = newValue;
        }

        public virtual unsafe void Reset()
        {
            *(long*)optional = 0L;
            obj = null;
        }

        public unsafe atl.au* NativeNullable
        {
            get { return optional; }
        }
    }
}
