/*
 * Wraps a pointer to a native selriren.OcrModel in a disposable managed object, built in layers. A
 * base class holds the pointer, the disposed flag and an ownership flag. A constructor
 * pass-through layer and a comparison layer follow, then the public OcrModel class, which adds
 * trained-state and kind queries, typed equality and in-place assignment. Each query passes the
 * pointer to a Module1 function and keeps the wrapper alive until that call returns. Whether
 * Dispose or SetPtr frees the native object depends on the ownership flag set by the constructor
 * or by the last SetPtr call.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
namespace BravaRex {
    // Common handle implementation.
    public abstract class OcrModelNativeBase : System.IDisposable {
        private unsafe selriren.OcrModel* ptr;
        private bool disposed;
        private bool isDataOwner;
        /// <summary>
        /// Owned objects go through Module1.DestructOcrModel and then Module1.delete, and borrowed
        /// ones are left alone. Clearing the field afterwards makes repeat calls do nothing.
        /// </summary>
        private unsafe void Destruct() {
            selriren.OcrModel* ptr = this.ptr;
            if (ptr != null)  {
                if (isDataOwner)  {
                    selriren.OcrModel* tmp_ptr = ptr;
                    Module1.DestructOcrModel(tmp_ptr);
                    Module1.delete(tmp_ptr, 8ul);
                }
            }
            this.ptr = null;
        }
        /// <summary>
        /// Guards every pointer accessor. IsDisposed and IsDataOwner skip this check.
        /// </summary>
        protected void AssertDisposed() {
            if (disposed) {
                throw new ObjectDisposedException(GetType().Name);
            }
        }
        /// <summary>
        /// Example: an owning wrapper given a different pointer with owner false frees its old
        /// object and then only borrows the new one.
        /// </summary>
        internal unsafe void SetPtr(selriren.OcrModel* new_ptr, bool owner) {
            AssertDisposed();
            selriren.OcrModel* old_ptr = ptr;
            ptr = new_ptr;
            if (isDataOwner) {
                if (old_ptr != new_ptr) {
                    if (old_ptr != null)  {
                        Module1.DestructOcrModel(old_ptr);
                        Module1.delete(old_ptr, 8ul);
                    }
                }
            }
            isDataOwner = owner;
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public unsafe OcrModelNativeBase(IntPtr ptr, bool ownData) {
            this.ptr = (selriren.OcrModel*)ptr.ToPointer();
            disposed = false;
            isDataOwner = ownData;
        }
        /// <summary>
        /// Takes ownership unconditionally, so Dispose will free the object passed in.
        /// </summary>
        internal unsafe OcrModelNativeBase(selriren.OcrModel *own) {
            this.ptr = own;
            disposed = false;
            this.isDataOwner = true;
        }
        internal unsafe OcrModelNativeBase(selriren.OcrModel *own, bool isDataOwner) {
            this.ptr = own;
            disposed = false;
            this.isDataOwner = isDataOwner;
        }
        internal bool IsDataOwner { get { return isDataOwner; } }
        internal unsafe selriren.OcrModel* GetNativePtr() {
            AssertDisposed();
            return ptr;
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal unsafe selriren.OcrModel* GetNativeRef() {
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
            // Only a disposing call sets the disposed flag. After the other path, the accessors
            // still work but return a null pointer.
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
    public abstract class OcrModelNativeHandle : OcrModelNativeBase {
        [EditorBrowsable(EditorBrowsableState.Never)]
        public OcrModelNativeHandle(IntPtr ptr, bool ownData) : base(ptr, ownData) { 
        }
        internal unsafe OcrModelNativeHandle(selriren.OcrModel *own, bool isDataOwner) : base(own, isDataOwner) { 
        }
        internal unsafe OcrModelNativeHandle(selriren.OcrModel *own) : base(own) { 
        }
    }
    // Common handle implementation.
    public abstract class OcrModelComparableBase : OcrModelNativeHandle {
        internal unsafe OcrModelComparableBase(selriren.OcrModel *native) : base(native) { }
        public override unsafe bool Equals(object other) {
            AssertDisposed();
            if (other == null) {
                return false;
            }
            OcrModelNativeBase otherHandle = other as OcrModelNativeBase;
            if (otherHandle == null) {
                return false;
            }
            // A disposed argument throws ObjectDisposedException from its own GetNativePtr call
            // rather than returning false. Otherwise two null pointers are equal, and a null
            // pointer against a live one is not.
            if (GetNativePtr() == null && otherHandle.GetNativePtr() == null) {
                return true;
            }
            if (GetNativePtr() != null && otherHandle.GetNativePtr() != null) {
                var lhs = GetNativeRef();
                var rhs = otherHandle.GetNativeRef();
                // Both pointers are live here. KeepAlive on each wrapper prevents collection
                // before the native comparison finishes.
                bool equal = Module1.TestOcrModelEqual(lhs, rhs);
                GC.KeepAlive(this);
                GC.KeepAlive(otherHandle);
                return equal;
            }
            GC.KeepAlive(this);
            return false;
        }
        public override int GetHashCode() {
            AssertDisposed();
            // Gives every instance of one runtime type the same hash, independent of the native
            // content.
            return GetType().GetHashCode();
        }
    }
    // Object implementation.
    [DebuggerDisplay("IsTrained={IsTrained}")]
    public partial class OcrModel : OcrModelComparableBase {
        public unsafe bool IsTrained {
            get {
                AssertDisposed();
                // Reads the trained state from the native object. KeepAlive holds the wrapper
                // until the call returns.
                bool result = Module1.IsOcrModelTrained(GetNativeRef());
                GC.KeepAlive(this);
                return result;
            }
        }
        public unsafe OcrModelType ModelType {
            get {
                AssertDisposed();
                // The enum cast does not check the native value against OcrModelType's defined
                // members.
                var result = (OcrModelType)Module1.GetOcrModelKind(GetNativeRef());
                GC.KeepAlive(this);
                return result;
            }
        }
        public unsafe bool Equals(OcrModel other) {
            AssertDisposed();
            if (other == null) {
                return false;
            }
            var lhs = GetNativeRef();
            var rhs = other.GetNativeRef();
            // If either pointer is null, the result is just whether both are null. Only two live
            // pointers reach the native comparison.
            bool result = (lhs == null || rhs == null) ? lhs == rhs : Module1.TestOcrModelEqual(lhs, rhs);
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
            return Equals((OcrModel)obj);
        }
        /// <summary>
        /// If rhs owns its data, copies its native contents into the native object of this one; otherwise makes this object refer to the native object of rhs without owning it.
        /// </summary>
        public unsafe void op_Assign(OcrModel rhs) {
            AssertDisposed();
            // In the copy branch, rhs's native content goes into this wrapper's existing native
            // object and the ownership flag stays as it was. A null rhs throws
            // NullReferenceException at this line.
            if (rhs.IsDataOwner) {
                var ptrRhs = rhs.GetNativeRef();
                var ptr = GetNativeRef();
                Module1.CopyOcrModel(ptrRhs, ptr);
            }
            else {
              // SetPtr first frees this wrapper's previous object when it owned one that differs
              // from rhs's pointer.
              SetPtr(rhs.GetNativePtr(), false);
            }
        }
        public static bool Equals(OcrModel lhs, OcrModel rhs) {
            // A null lhs gives true only for a null rhs.
            return lhs == null ? rhs == null : lhs.Equals(rhs);
        }
    }
}
