/*
 * Wraps a native rectification transform block, which holds an optional camera model and an
 * optional homography, in a disposable managed object. RectificationTransformHandle keeps the raw
 * pointer and an ownership flag. Only owned blocks are destructed and freed, whether on Dispose,
 * on finalization or when SetPtr replaces the pointer. RectificationTransform exposes its two
 * optional members through NativeOptional views, which read and write the native block in place at
 * fixed offsets, and it hands copying and equality to native routines. Every pointer accessor
 * checks the disposed flag first, so calls made after Dispose throw ObjectDisposedException.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace BravaRex
{
    /// <summary>
    /// Base of the managed wrapper over a native selriren.RectificationTransform; the native object is destroyed
    /// and freed only when this wrapper owns it.
    /// </summary>
    public abstract class RectificationTransformHandle : IDisposable
    {
        /// <summary>
        /// Raw pointer to the native block; it is null for an empty wrapper.
        /// </summary>
        private unsafe selriren.RectificationTransform* ptr;
        private bool disposed;
        /// <summary>
        /// When false the block is shared, as after op_Assign from a non-owning source, and this
        /// wrapper never frees it.
        /// </summary>
        private bool isDataOwner;

        private unsafe void FreeNativeResources()
        {
            // Non-owned pointers are only dropped, not destructed, so several wrappers can
            // reference one native block.
            if (ptr != null && isDataOwner)
            {
                selriren.RectificationTransform* toDestruct = ptr;
                Module1.DestructRectificationTransform(toDestruct);
                // The native destructor runs before the memory is released; 144 bytes matches the
                // layout described on the properties, where the homography at 128 takes 16 bytes.
                Module1.delete(toDestruct, 144UL);
            }
            // The pointer is cleared in both cases, so a repeated call finds null and frees
            // nothing twice.
            ptr = null;
        }

        protected void AssertDisposed()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
        }

        /// <summary>
        /// Stores the new pointer first; the old object is freed only if it was owned, differs
        /// from the new one and is not null.
        /// </summary>
        internal unsafe void SetPtr(selriren.RectificationTransform* new_ptr, [MarshalAs(UnmanagedType.U1)] bool owner)
        {
            AssertDisposed();
            selriren.RectificationTransform* old_ptr = ptr;
            ptr = new_ptr;
            // The old ownership flag decides this, since isDataOwner is overwritten only
            // afterwards. Passing the pointer already held never frees it, so re-pointing to the
            // same block with owner false only drops ownership.
            if (isDataOwner && old_ptr != new_ptr && old_ptr != null)
            {
                Module1.DestructRectificationTransform(old_ptr);
                Module1.delete(old_ptr, 144UL);
            }
            isDataOwner = owner;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe RectificationTransformHandle(IntPtr ptr, [MarshalAs(UnmanagedType.U1)] bool ownData)
        {
            // IntPtr.Zero yields an empty wrapper.
            this.ptr = (selriren.RectificationTransform*)ptr.ToPointer();
            disposed = false;
            isDataOwner = ownData;
        }

        internal unsafe RectificationTransformHandle(selriren.RectificationTransform* own)
        {
            ptr = own;
            disposed = false;
            isDataOwner = true;
        }

        internal unsafe RectificationTransformHandle(selriren.RectificationTransform* own, [MarshalAs(UnmanagedType.U1)] bool isDataOwner)
        {
            ptr = own;
            disposed = false;
            this.isDataOwner = isDataOwner;
        }

        internal bool IsDataOwner
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return isDataOwner; }
        }

        public bool IsDisposed
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return disposed; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe IntPtr Handle
        {
            get
            {
                AssertDisposed();
                return new IntPtr(ptr);
            }
        }

        internal unsafe selriren.RectificationTransform* GetNativePtr()
        {
            AssertDisposed();
            return ptr;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal unsafe selriren.RectificationTransform* GetNativeRef()
        {
            AssertDisposed();
            return ptr;
        }

        /// <summary>
        /// The disposed flag is set only on the explicit path, while the finalizer path (false)
        /// still frees owned native memory.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                disposed = true;
            }
            FreeNativeResources();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~RectificationTransformHandle()
        {
            Dispose(false);
        }
    }

    public class RectificationTransform : RectificationTransformHandle
    {
        /// <summary>
        /// Starts empty, with a null pointer and ownership set to true.
        /// </summary>
        public unsafe RectificationTransform()
            : base((selriren.RectificationTransform*)null)
        {
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        public RectificationTransform(RectificationTransform other)
            : this()
        {
            // Copy semantics follow op_Assign, so copying a non-owning transform yields another
            // non-owning view of the same block.
            op_Assign(other);
        }

        internal unsafe RectificationTransform(selriren.RectificationTransform* own, [MarshalAs(UnmanagedType.U1)] bool isDataOwner)
            : base(own, isDataOwner)
        {
        }

        /// <summary>
        /// A transform of the given camera model and homography; a null one stays empty.
        /// </summary>
        public RectificationTransform(AnyCameraModel cameraModel, Matrix homography)
            : this()
        {
            if (cameraModel != null)
                CameraModel.Reset(cameraModel);
            if (homography != null)
                Homography.Reset(homography);
        }

        // The native block holds an optional camera model (a flag, then the 112-byte model at 8)
        // and an optional homography (a flag at 120, then the 16-byte matrix at 128).
        public unsafe NullableRef<AnyCameraModel> CameraModel
        {
            // Offset 0 is the camera model's flag byte, and its data starts 8 bytes later.
            get { return new NativeOptional<AnyCameraModel>(this, 0); }
        }

        public unsafe NullableRef<Matrix> Homography
        {
            // The homography's flag sits at byte 120 and its matrix at 128.
            get { return new NativeOptional<Matrix>(this, 120); }
        }

        /// <summary>
        /// An optional member read and written in place in the transform's native block.
        /// </summary>
        private class NativeOptional<T> : NullableRef<T> where T : class
        {
            private readonly RectificationTransform owner;
            private readonly int offset;

            public NativeOptional(RectificationTransform owner, int offset)
            {
                this.owner = owner;
                this.offset = offset;
            }

            /// <summary>
            /// Recomputed on every access through GetNativePtr, so using the view after the owner
            /// is disposed throws ObjectDisposedException.
            /// </summary>
            private unsafe byte* Flag
            {
                get { return (byte*)owner.GetNativePtr() + offset; }
            }

            public override unsafe bool HasValue
            {
                get { return *Flag != 0; }
            }

            public override unsafe T Value
            {
                get
                {
                    if (!HasValue)
                        throw new InvalidOperationException("Cannot get a value from an empty NullableRef");
                    // Only two type arguments are told apart: any T other than AnyCameraModel is
                    // read as a Matrix.
                    if (typeof(T) == typeof(AnyCameraModel))
                    {
                        var model = new AnyCameraModel();
                        // The returned wrapper does not own its memory and points into the owner's
                        // block, so it reflects that block only while the owner keeps it.
                        model.SetPtr((selriren.AnyCameraModel*)(Flag + 8), false);
                        return (T)(object)model;
                    }
                    var matrix = new Matrix();
                    matrix.SetPtr((selriren.Matrix*)(Flag + 8), false);
                    return (T)(object)matrix;
                }
            }

            public override unsafe void Reset(T value)
            {
                if (value == null)
                    throw new ArgumentNullException("newValue");
                // The value's native data is written into the slot at offset plus 8, and only
                // after that is the flag set to 1.
                var model = value as AnyCameraModel;
                if (model != null)
                    Module1.cnd((selriren.AnyCameraModel*)(Flag + 8), model.GetNativeRef());
                else
                    Module1.CopyMatrixData((NativeAtl.NativeRecordA2*)(Flag + 8), (NativeAtl.NativeRecordA2*)((Matrix)(object)value).GetNativeRef());
                *Flag = 1;
                // Keeps the owner reachable until the raw pointer writes finish, so its finalizer
                // cannot free the block in the middle of a write.
                GC.KeepAlive(owner);
            }

            /// <summary>
            /// Only the flag is cleared; the slot's bytes are left as they were.
            /// </summary>
            public override unsafe void Reset()
            {
                *Flag = 0;
            }
        }

        public static bool Equals(RectificationTransform lhs, RectificationTransform rhs)
        {
            // Two nulls are equal, and a null is never equal to a non-null.
            return lhs == null ? rhs == null : lhs.Equals(rhs);
        }

        /// <summary>
        /// The native library decides equality of the two objects.
        /// </summary>
        public unsafe bool Equals(RectificationTransform other)
        {
            AssertDisposed();
            if (other == null)
            {
                return false;
            }
            // If either side has no native block, equality falls back to pointer identity. Two
            // empty transforms are therefore equal, and an empty one never equals a populated one.
            bool res = (GetNativeRef() == null || other.GetNativeRef() == null) ? GetNativeRef() == other.GetNativeRef() : Module1.TestRectificationTransformEqual(GetNativeRef(), other.GetNativeRef());
            // Both wrappers stay reachable until the native comparison has returned.
            GC.KeepAlive(this);
            GC.KeepAlive(other);
            return res;
        }

        public override bool Equals(object obj)
        {
            AssertDisposed();
            // The runtime types must match exactly, so an instance of a derived class never equals
            // a base instance.
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }
            return Equals((RectificationTransform)obj);
        }

        public override int GetHashCode()
        {
            AssertDisposed();
            // All instances of one runtime type share a hash, which stays consistent with Equals
            // even though Equals depends on native contents.
            return GetType().GetHashCode();
        }

        /// <summary>
        /// An owned source is copied into this object's native data; a non-owning one is shared
        /// by pointer.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public unsafe void op_Assign(RectificationTransform rhs)
        {
            AssertDisposed();
            // An owned source is copied into the block this object already points to, so both keep
            // separate data afterwards.
            if (rhs.IsDataOwner)
            {
                Module1.CopyRectificationTransform(rhs.GetNativeRef(), GetNativeRef());
            }
            else
            {
                // Afterwards this object views the source's block without owning it, and SetPtr
                // frees any block it owned before.
                SetPtr(rhs.GetNativePtr(), false);
            }
        }
    }
}
