/*
 * Wraps a pointer to a native selriren.OcrMlpModel in a disposable managed object, built in
 * layers. A base class holds the pointer, a disposed flag and an ownership flag. A pass-through
 * constructor layer follows, then a layer that adds pointer-or-content equality, then the public
 * partial class with typed equality and in-place assignment. Every pointer accessor first checks
 * the disposed flag and throws ObjectDisposedException once Dispose has run. Native memory is
 * released through Module1 only when the wrapper owns it, either on dispose or when SetPtr
 * replaces the pointer, so this wrapper never frees a borrowed pointer.
 */
using System;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
namespace BravaRex {
    // Common handle implementation.
    public abstract class OcrMlpModelNativeBase : System.IDisposable {
        private unsafe selriren.OcrMlpModel* ptr;
        private bool disposed;
        private bool isDataOwner;
        /// <summary>
        /// Frees the native object only when this wrapper owns it, running
        /// Module1.DestructOcrMlpModel before Module1.delete. The pointer is cleared in every case,
        /// so a second call finds null and frees nothing.
        /// </summary>
        private unsafe void Destruct() {
            selriren.OcrMlpModel* ptr = this.ptr;
            if (ptr != null)  {
                if (isDataOwner)  {
                    selriren.OcrMlpModel* tmp_ptr = ptr;
                    Module1.DestructOcrMlpModel(tmp_ptr);
                    Module1.delete(tmp_ptr, 8ul);
                }
            }
            this.ptr = null;
        }
        protected void AssertDisposed() {
            if (disposed) {
                throw new ObjectDisposedException(GetType().Name);
            }
        }
        /// <summary>
        /// Adopts new_ptr with the given ownership. The old object is freed only when it was owned,
        /// non-null and different from new_ptr, so passing the current pointer back just changes
        /// the ownership flag.
        /// </summary>
        internal unsafe void SetPtr(selriren.OcrMlpModel* new_ptr, bool owner) {
            AssertDisposed();
            selriren.OcrMlpModel* old_ptr = ptr;
            ptr = new_ptr;
            if (isDataOwner) {
                if (old_ptr != new_ptr) {
                    if (old_ptr != null)  {
                        Module1.DestructOcrMlpModel(old_ptr);
                        Module1.delete(old_ptr, 8ul);
                    }
                }
            }
            isDataOwner = owner;
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe OcrMlpModelNativeBase(IntPtr ptr, bool ownData) {
            // ownData decides whether Dispose will free the native object. IntPtr.Zero yields a
            // null pointer, which Dispose skips.
            this.ptr = (selriren.OcrMlpModel*)ptr.ToPointer();
            disposed = false;
            isDataOwner = ownData;
        }
        internal unsafe OcrMlpModelNativeBase(selriren.OcrMlpModel *own) {
            this.ptr = own;
            disposed = false;
            this.isDataOwner = true;
        }
        internal unsafe OcrMlpModelNativeBase(selriren.OcrMlpModel *own, bool isDataOwner) {
            this.ptr = own;
            disposed = false;
            this.isDataOwner = isDataOwner;
        }
        internal bool IsDataOwner { get { return isDataOwner; } }
        internal unsafe selriren.OcrMlpModel* GetNativePtr() {
            AssertDisposed();
            return ptr;
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal unsafe selriren.OcrMlpModel* GetNativeRef() {
             AssertDisposed();
            return ptr;
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe IntPtr Handle {
            get {
                AssertDisposed();
                return new IntPtr(ptr);
            }
        }
        public bool IsDisposed {
            get {
                return disposed;
            }
        }
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing) {
            if (disposing)  {
                disposed = true;
                Destruct();
            }  else {
                Destruct();
            }
        }
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
    // Common handle implementation.
    public abstract class OcrMlpModelNativeHandle : OcrMlpModelNativeBase {
        [EditorBrowsable(EditorBrowsableState.Never)]
        public OcrMlpModelNativeHandle(IntPtr ptr, bool ownData) : base(ptr, ownData) { 
        }
        internal unsafe OcrMlpModelNativeHandle(selriren.OcrMlpModel *own, bool isDataOwner) : base(own, isDataOwner) { 
        }
        internal unsafe OcrMlpModelNativeHandle(selriren.OcrMlpModel *own) : base(own) { 
        }
    }
    // Common handle implementation.
    public abstract class OcrMlpModelComparableBase : OcrMlpModelNativeHandle {
        internal unsafe OcrMlpModelComparableBase(selriren.OcrMlpModel *native) : base(native) { }
        /// <summary>
        /// Accepts any OcrMlpModelNativeBase, not only the same runtime type. Two null pointers are
        /// equal, one null pointer is unequal, and two live pointers defer to the native
        /// comparison. A disposed argument throws ObjectDisposedException from its GetNativePtr
        /// call instead of returning false.
        /// </summary>
        public override unsafe bool Equals(object other) {
            AssertDisposed();
            if (other == null) {
                return false;
            }
            OcrMlpModelNativeBase otherHandle = other as OcrMlpModelNativeBase;
            if (otherHandle == null) {
                return false;
            }
            if (GetNativePtr() == null && otherHandle.GetNativePtr() == null) {
                return true;
            }
            if (GetNativePtr() != null && otherHandle.GetNativePtr() != null) {
                var lhs = GetNativeRef();
                var rhs = otherHandle.GetNativeRef();
                bool equal = Module1.TestOcrMlpModelEqual(lhs, rhs);
                // Keeps both wrappers reachable until the native comparison returns, so neither
                // can be collected while its pointer is in use.
                GC.KeepAlive(this);
                GC.KeepAlive(otherHandle);
                return equal;
            }
            GC.KeepAlive(this);
            return false;
        }
        public override int GetHashCode() {
            AssertDisposed();
            // The hash depends only on the runtime type, so it stays the same whatever the native
            // content. Every instance of one type lands in the same hash bucket.
            return GetType().GetHashCode();
        }
    }
    // Object implementation.
    public partial class OcrMlpModel : OcrMlpModelComparableBase {
        public unsafe bool Equals(OcrMlpModel other) {
            AssertDisposed();
            if (other == null) {
                return false;
            }
            var lhs = GetNativeRef();
            var rhs = other.GetNativeRef();
            // A null pointer on either side makes the result a plain pointer comparison, true only
            // if both are null.
            bool result = (lhs == null || rhs == null) ? lhs == rhs : Module1.TestOcrMlpModelEqual(lhs, rhs);
            GC.KeepAlive(this);
            GC.KeepAlive(other);
            return result;
        }
        public override bool Equals(object obj) {
            AssertDisposed();
            if (obj == null) {
                return false;
            }
            var type = obj.GetType();
            if (GetType() != type) {
                return false;
            }
            return Equals((OcrMlpModel)obj);
        }
        /// <summary>
        /// If rhs owns its data, copies its native contents into the native object of this one; otherwise makes this object refer to the native object of rhs without owning it.
        /// </summary>
        public unsafe void op_Assign(OcrMlpModel rhs) {
            AssertDisposed();
            // The native copy leaves this wrapper's ownership flag as it was. A null rhs throws
            // NullReferenceException here. A disposed rhs throws ObjectDisposedException from
            // GetNativeRef in the copy branch, or from GetNativePtr in the other branch.
            if (rhs.IsDataOwner) {
                var ptrRhs = rhs.GetNativeRef();
                var ptr = GetNativeRef();
                Module1.CopyOcrMlpModel(ptrRhs, ptr);
            }
            else {
              // SetPtr first frees this wrapper's previous native object if it owned one and it
              // differs from rhs's pointer.
              SetPtr(rhs.GetNativePtr(), false);
            }
        }
        public static bool Equals(OcrMlpModel lhs, OcrMlpModel rhs) {
            return lhs == null ? rhs == null : lhs.Equals(rhs);
        }
    }
}
