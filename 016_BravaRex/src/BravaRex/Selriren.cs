/*
 * Wraps a pointer to a native selriren.MlpModel in a disposable managed object. The base class
 * stores the pointer with a disposed flag and an ownership flag, and a handle class only forwards
 * constructors. A comparable class adds equality over null pointers or native content, and
 * MlpModel adds typed equality and in-place assignment. Freeing goes through
 * Module1.DestructMlpModel and Module1.delete, and happens only for an owned pointer, either on
 * Dispose or when SetPtr swaps it out.
 */
using System;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
namespace BravaRex {
    // Common handle implementation.
    public abstract class MlpModelNativeBase : System.IDisposable {
        /// <summary>
        /// Null after Destruct, and can be null from construction as well.
        /// </summary>
        private unsafe selriren.MlpModel* ptr;
        private bool disposed;
        /// <summary>
        /// True when this wrapper must free the native object. The constructor sets it, and every
        /// SetPtr call replaces it.
        /// </summary>
        private bool isDataOwner;
        private unsafe void Destruct() {
            selriren.MlpModel* ptr = this.ptr;
            if (ptr != null)  {
                if (isDataOwner)  {
                    selriren.MlpModel* tmp_ptr = ptr;
                    Module1.DestructMlpModel(tmp_ptr);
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
        /// Order matters here. The field takes the new pointer before the old one is freed, and the
        /// ownership flag changes only afterwards, so the old object is freed according to the
        /// ownership it had.
        /// </summary>
        internal unsafe void SetPtr(selriren.MlpModel* new_ptr, bool owner) {
            AssertDisposed();
            selriren.MlpModel* old_ptr = ptr;
            ptr = new_ptr;
            if (isDataOwner) {
                if (old_ptr != new_ptr) {
                    if (old_ptr != null)  {
                        Module1.DestructMlpModel(old_ptr);
                        Module1.delete(old_ptr, 8ul);
                    }
                }
            }
            isDataOwner = owner;
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe MlpModelNativeBase(IntPtr ptr, bool ownData) {
            // Converts the raw handle to a typed pointer with no check on what it points to.
            this.ptr = (selriren.MlpModel*)ptr.ToPointer();
            disposed = false;
            isDataOwner = ownData;
        }
        internal unsafe MlpModelNativeBase(selriren.MlpModel *own) {
            this.ptr = own;
            disposed = false;
            this.isDataOwner = true;
        }
        internal unsafe MlpModelNativeBase(selriren.MlpModel *own, bool isDataOwner) {
            this.ptr = own;
            disposed = false;
            this.isDataOwner = isDataOwner;
        }
        internal bool IsDataOwner { get { return isDataOwner; } }
        internal unsafe selriren.MlpModel* GetNativePtr() {
            AssertDisposed();
            return ptr;
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal unsafe selriren.MlpModel* GetNativeRef() {
             AssertDisposed();
            return ptr;
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe IntPtr Handle {
            get {
                AssertDisposed();
                // Hands out the raw pointer without transferring ownership. The wrapper still
                // frees it on Dispose if it owns it.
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
        /// <summary>
        /// Dispose(true) marks the object disposed and frees owned memory. SuppressFinalize then
        /// stops the runtime from finalizing it.
        /// </summary>
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
    // Common handle implementation.
    public abstract class MlpModelNativeHandle : MlpModelNativeBase {
        [EditorBrowsable(EditorBrowsableState.Never)]
        public MlpModelNativeHandle(IntPtr ptr, bool ownData) : base(ptr, ownData) { 
        }
        internal unsafe MlpModelNativeHandle(selriren.MlpModel *own, bool isDataOwner) : base(own, isDataOwner) { 
        }
        internal unsafe MlpModelNativeHandle(selriren.MlpModel *own) : base(own) { 
        }
    }
    // Common handle implementation.
    public abstract class MlpModelComparableBase : MlpModelNativeHandle {
        internal unsafe MlpModelComparableBase(selriren.MlpModel *native) : base(native) { }
        public override unsafe bool Equals(object other) {
            AssertDisposed();
            if (other == null) {
                return false;
            }
            MlpModelNativeBase otherHandle = other as MlpModelNativeBase;
            if (otherHandle == null) {
                return false;
            }
            // Two null pointers are equal and a mixed pair is unequal. A disposed argument throws
            // ObjectDisposedException from its GetNativePtr call.
            if (GetNativePtr() == null && otherHandle.GetNativePtr() == null) {
                return true;
            }
            if (GetNativePtr() != null && otherHandle.GetNativePtr() != null) {
                var lhs = GetNativeRef();
                var rhs = otherHandle.GetNativeRef();
                bool equal = Module1.TestMlpModelEqual(lhs, rhs);
                GC.KeepAlive(this);
                GC.KeepAlive(otherHandle);
                return equal;
            }
            GC.KeepAlive(this);
            return false;
        }
        public override int GetHashCode() {
            AssertDisposed();
            // A type-only hash: all instances of one runtime type share it, independent of native
            // content.
            return GetType().GetHashCode();
        }
    }
    // Object implementation.
    public partial class MlpModel : MlpModelComparableBase {
        public unsafe bool Equals(MlpModel other) {
            AssertDisposed();
            if (other == null) {
                return false;
            }
            var lhs = GetNativeRef();
            var rhs = other.GetNativeRef();
            // Two live pointers go to Module1.TestMlpModelEqual. Otherwise the pointers themselves
            // are compared, so null equals only null.
            bool result = (lhs == null || rhs == null) ? lhs == rhs : Module1.TestMlpModelEqual(lhs, rhs);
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
            // Unlike the comparable base, this override requires the exact runtime type before
            // comparing content.
            if (GetType() != type) {
                return false;
            }
            return Equals((MlpModel)obj);
        }
        /// <summary>
        /// If rhs owns its data, copies its native contents into the native object of this one; otherwise makes this object refer to the native object of rhs without owning it.
        /// </summary>
        public unsafe void op_Assign(MlpModel rhs) {
            AssertDisposed();
            // The copy branch keeps this wrapper's ownership flag. A null rhs throws
            // NullReferenceException here, and a disposed rhs throws ObjectDisposedException.
            if (rhs.IsDataOwner) {
                var ptrRhs = rhs.GetNativeRef();
                var ptr = GetNativeRef();
                Module1.CopyMlpModel(ptrRhs, ptr);
            }
            else {
              // SetPtr frees any owned, different previous object before the borrowed pointer is
              // stored.
              SetPtr(rhs.GetNativePtr(), false);
            }
        }
        public static bool Equals(MlpModel lhs, MlpModel rhs) {
            return lhs == null ? rhs == null : lhs.Equals(rhs);
        }
    }
}
