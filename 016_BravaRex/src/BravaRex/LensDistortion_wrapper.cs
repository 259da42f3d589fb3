using System;
using System.ComponentModel;
using selriren;
using BravaRex;

namespace BravaRex
{
    /// <summary>
    /// Base class for lens distortion models.
    /// </summary>
    public abstract class NativeDataObject : NativeObject
    {
        /* This method is for internal use only. User must not use it.*/
        [EditorBrowsable(EditorBrowsableState.Never)]
        public NativeDataObject(IntPtr ptr, bool ownData)
            : base(ptr, ownData)
        { }
        /* This method is for internal use only. User must not use it.*/
        internal unsafe NativeDataObject(selriren.LensDistortion* own)
            : base(own)
        { }
        /* This method is for internal use only. User must not use it.*/

        internal unsafe NativeDataObject(selriren.LensDistortion* own, bool isDataOwner)
            : base(own, isDataOwner)
        { }



    }
    /// <summary>
    /// Class that provides lens distortion models common functionality.
    /// </summary>
    public abstract class NativeEquatableObject : NativeDataObject
    {
        #region Common methods
        /// <summary>
        /// Throws ObjectDisposedException when this object is disposed, and also when the other
        /// native object is disposed.
        /// </summary>
        public override unsafe bool Equals(object other)
        {
            AssertDisposed();
            if (other == null)
            {
                return false;
            }

            NativeObject otherNative = other as NativeObject;
            if (otherNative == null)
            {
                return false;
            }
            
            // Two wrappers with null pointers are equal; one null and one non-null are not.
            if (this.GetNativePtr() == null && otherNative.GetNativePtr() == null)
            {
                    return true;
            }
            else
            {
                if (this.GetNativePtr() != null && otherNative.GetNativePtr() != null)
                {
                    unsafe
                    {
                        selriren.LensDistortion* ptr1 = this.GetNativeRef();
                        selriren.LensDistortion* ptr2 = otherNative.GetNativeRef();
                        // Content comparison is done by the native module, not by pointer
                        // identity.
                        bool equal = NativeModule.AreEqual(ptr1, ptr2);
                        GC.KeepAlive(this);
                        GC.KeepAlive(otherNative);
                        return equal;
                    }                  

                }
                GC.KeepAlive(this);
            }
            return false;
        }

        /// <summary>
        /// Hashes by type only, so equal objects always share a hash, but every instance of one
        /// type lands in the same bucket.
        /// </summary>
        public override int GetHashCode()
        {
            AssertDisposed();
            return GetType().GetHashCode();
        }
        #endregion

        /// <summary>
        /// This constructor always takes ownership of the native pointer.
        /// </summary>
        unsafe internal NativeEquatableObject(selriren.LensDistortion* native)
            : base(native)
        { 
        }
    }
}
