/*
 * Wraps a pointer to a native selriren.ByteBuffer in a disposable managed object. NativeObject7
 * holds the pointer, an ownership flag and a disposed flag. NativeResource4 only forwards
 * constructors, and NativeContentObject adds equality by native content. ByteBuffer reads and
 * changes the native buffer by passing its pointer to Module1 functions, and each such access goes
 * through GetNativePtr, which throws once the object is disposed. Disposal, whether explicit or by
 * the finalizer, hands the pointer to Module1.aqf only when this object owns the data, and then
 * clears the pointer.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Drawing;

namespace BravaRex
{
    internal class ByteBufferDebugView
    {
        private ByteBuffer buffer;

        public ByteBufferDebugView(ByteBuffer buffer)
        {   
            this.buffer = buffer;

            // The field is set before this check, but a null argument still fails construction
            // with ArgumentNullException.
            if (buffer == null) 
            {
                throw new ArgumentNullException("buffer");
            }
        }
    }

    public abstract class NativeObject7 : IDisposable
    {
        unsafe private selriren.ByteBuffer *ptr;
        private bool                   disposed;
        /// <summary>
        /// When false, the native data belongs elsewhere and release leaves it alone.
        /// </summary>
        private bool                   isDataOwner;

        unsafe private void ReleaseNative()
        {
            selriren.ByteBuffer *ptr2           = ptr;

            if (ptr2 != null && isDataOwner) 
                Module1.aqf(ptr2, 1u);
            
            // The pointer is cleared on every path, so a repeated Dispose finds null and skips
            // Module1.aqf, and owned data is handed over at most once.
            ptr = null;
        }

        protected void AssertDisposed()
        {
            if (disposed) 
                throw new ObjectDisposedException(GetType().Name);
        }

        /// <summary>
        /// Public entry for a raw pointer where the caller chooses ownership; ownData true makes
        /// this object pass the pointer to Module1.aqf on disposal.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        unsafe public NativeObject7(IntPtr ptr, bool ownData)
        {
            this.ptr       = (selriren.ByteBuffer *)ptr.ToPointer();
            
            disposed   = false;
            isDataOwner   = ownData;
        }

        /// <summary>
        /// This internal form always takes ownership of the pointer.
        /// </summary>
        internal unsafe NativeObject7(selriren.ByteBuffer *own)
        {
            ptr       = own;
            disposed  = false;
            isDataOwner  = true;
        }

        internal unsafe NativeObject7(selriren.ByteBuffer *own, bool isDataOwner)
        {
            ptr              = own;
            disposed         = false;
            this.isDataOwner = isDataOwner;
        }

        internal bool IsDataOwner { get { return isDataOwner; } }

        internal unsafe selriren.ByteBuffer *GetNativePtr()
        {
            AssertDisposed();

            return ptr;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal unsafe selriren.ByteBuffer *GetNativeRef()
        {
            AssertDisposed();

            return ptr;
        }

        private void MarkDisposedAndRelease()
        {
            disposed = true;
            ReleaseNative();
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        unsafe public IntPtr Handle
        {
            get
            {
                AssertDisposed();
                return new IntPtr(ptr);
            }
        }

        public bool IsDisposed { get { return disposed; } }

        [HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose(bool disposing)
        {
            // Only the explicit path sets disposed, so GetNativePtr, Handle and Equals throw
            // ObjectDisposedException afterward; the finalizer path only releases.
            if (disposing) 
            {
                disposed = true;
                ReleaseNative();
            }
            else
            {
                ReleaseNative();
            }
        }

        ~NativeObject7()
        {
            Dispose(false);
        }

        public void Dispose()
        {   
            Dispose(true);
            // The pointer is already released, so the finalizer is skipped.
            System.GC.SuppressFinalize(this);
        }
    }

    public abstract class NativeResource4 : NativeObject7
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        public NativeResource4(IntPtr ptr, bool ownData)
        : base(ptr, ownData)
        {}

        internal unsafe NativeResource4(selriren.ByteBuffer *own, bool isDataOwner)
        : base(own, isDataOwner)
        {}

        internal unsafe NativeResource4(selriren.ByteBuffer *own)
        : base(own)
        {}
    }

    public abstract class NativeContentObject : NativeResource4
    {
        internal unsafe NativeContentObject(selriren.ByteBuffer *native)
        : base(native)
        {}

        public override unsafe bool Equals(object other)
        {
            AssertDisposed();

            if (other == null) 
                return false;
            
            NativeObject7 otherData = other as NativeObject7;

            if (otherData == null) 
                return false;
            
            // Two null pointers count as equal, while one null and one non-null fall through to
            // false.
            if (GetNativePtr() == null && otherData.GetNativePtr() == null) 
                return true;

            if (GetNativePtr() != null && otherData.GetNativePtr() != null) 
            {
                selriren.ByteBuffer *selfRef  = GetNativeRef();
                selriren.ByteBuffer *otherRef = otherData.GetNativeRef();
                // Non-null pointers are compared by Module1.aqg rather than by address, and a
                // disposed other makes its GetNativePtr throw ObjectDisposedException.
                return Module1.aqg(selfRef, otherRef);
            }

            System.GC.KeepAlive(this);
            return false;
        }

        public override int GetHashCode()
        {
            AssertDisposed();
            // The hash uses only the runtime type, so all instances of one type share a hash
            // whatever their native data.
            return GetType().GetHashCode();
        }
    }

    [DebuggerDisplay("Size = {Size}")]
    [DebuggerTypeProxy(typeof(ByteBufferDebugView))]
    public partial class ByteBuffer : NativeContentObject
    {
        unsafe public void Resize(int newSize)
        {
            Module1.aqj(GetNativePtr(), newSize);
        }

        unsafe public void Set(IntPtr newData, int dataSize)
        {
            selriren.ByteBuffer *nativeRef   = GetNativePtr();
            void *_newData              = newData.ToPointer();
            Module1.aqi(nativeRef, _newData, dataSize);
        }

        unsafe public void Set(int size, ByteBuffer sourceData)
        {
            selriren.ByteBuffer *nativeRef    = GetNativePtr();
            // A null sourceData throws NullReferenceException here, before anything is passed on.
            selriren.ByteBuffer *_sourceData  = sourceData.GetNativePtr();
            Module1.aqi(nativeRef, size, _sourceData);
        }

        unsafe public void Set(int size)
        {
            Module1.aqi(GetNativePtr(), size);
        }

        /// <summary>
        /// Size is the first int stored at the native buffer address, and Empty tests that same int
        /// for zero.
        /// </summary>
        unsafe public int Size { get { return *(int *)GetNativePtr(); } }

        unsafe public bool Empty { get { return *(int *)GetNativePtr() == 0; } }

        unsafe public IntPtr Data
        {
            get
            {
                return new IntPtr(Module1.aqh(GetNativePtr()));
            }
        }

        /// <summary>
        /// Fixed at 2^29 (536870912).
        /// </summary>
        public static int MaxBufferSize { get { return 536870912; } }
    }
}
