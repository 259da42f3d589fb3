/*
 * Exposes a native nullable slot whose first eight bytes hold a pointer, with zero meaning empty.
 * Reset(Region) stores the region's pointer and wrapper, and Reset() only zeroes the slot.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;

namespace BravaRex
{
    /// <summary> Nullable reference to a native selriren.Region instance. </summary>
    internal class NullableRegion : INullable<Region>
    {
        private unsafe NativeAtl.NativeNullable* optional;
        /// <summary>
        /// Holds the wrapper so it is not finalized while the slot points at its native region.
        /// </summary>
        private Region obj;

        public virtual unsafe bool HasValue
        {
            [return:MarshalAs(UnmanagedType.I1)]
            get {
                // Reads only the native slot, so Value throws after Reset() even though obj still
                // holds the last region.
                return(*(long*) optional != 0L);
            }
        }

        public virtual Region Value
        {
            get {
                if(!HasValue)
                    throw new InvalidOperationException("Cannot get a value from an empty NullableRef");
                return(obj);
            }
        }

        public virtual unsafe void Reset(Region newValue)
        {
            if(null == newValue)
                throw new ArgumentNullException("value");
            // A disposed region throws here, before the slot is written.
            selriren.Region* native = newValue.GetNativeRef();
            *(long*) optional = (long) native;
            obj = newValue;
        }

        public virtual unsafe void Reset()
        {
            *(long*) optional = 0L;
        }

        public unsafe NativeAtl.NativeNullable* NativeNullable
        {
            get {
                return(optional);
            }
        }
    }
}
