/*
 * Exposes a native array reached through a NativeRecordH pointer as an IList<byte>. The list never
 * frees the pointer it is given. Each enumerator it creates starts before the first element and
 * has arrayOwner false, so disposing one only marks it disposed and drops its pointer. Contains
 * and Remove are built on the IndexOf, Count and RemoveAt members of this partial class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using NativeAtl;

namespace BravaRex
{
    internal unsafe partial class NativeByteList : IList<byte>
    {
        private NativeRecordH* nativeArray;

        /// <summary>
        /// Stores the pointer as given, so the native array must stay alive for as long as the list
        /// and its enumerators are used.
        /// </summary>
        public NativeByteList(NativeRecordH* nativeArray)
        {
            this.nativeArray = nativeArray;
        }

        public virtual bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        public virtual bool Contains(byte value)
        {
            // IndexOf signals a missing value with -1.
            return IndexOf(value) != -1;
        }

        public virtual IEnumerator<byte> GetEnumerator()
        {
            return new NativeByteEnumerator(this.nativeArray);
        }

        /// <summary>
        /// A missing value gives -1, which fails the range test, so the method returns false. Only
        /// the first matching byte is removed.
        /// </summary>
        public virtual bool Remove(byte value)
        {
            int idx = this.IndexOf(value);

            if (idx >= 0 && idx < this.Count)
            {
                this.RemoveAt(idx);

                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Non generic interface helper. 
        /// This method creates a new enumerator that must be disposed.
        /// </summary>
        public virtual IEnumerator GetNonGenericEnumerator()
        {
            return new NativeByteEnumerator(this.nativeArray);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetNonGenericEnumerator();
        }

        public NativeRecordH* NativeArray
        {
            get
            {
                return this.nativeArray;
            }
        }
    }
    internal unsafe partial class NativeByteEnumerator : IEnumerator<byte>, IEnumerator
    {
        /// <summary>
        /// mutable
        /// </summary>
        int index;
        private NativeRecordH* nativeArray;
        private byte current;
        private bool isDisposed;
        private bool arrayOwner;

        /// <summary>
        /// Moves back to index -1, the position before the first element, just as after
        /// construction.
        /// </summary>
        public virtual void Reset()
        {
            if (this.isDisposed)
            {
                throw new ObjectDisposedException("Enumerator");
            }
            this.index = -1;
        }

        public virtual byte Current
        {
            get
            {
                if (this.isDisposed)
                {
                    throw new ObjectDisposedException("Enumerator");
                }
                return this.current;
            }
        }

        object IEnumerator.Current
        {
            get
            {
                if (this.isDisposed)
                {
                    throw new ObjectDisposedException("Enumerator");
                }
                return Current;
            }
        }

        /// <summary>
        /// arrayOwner starts false, so disposing this enumerator never frees the list's array.
        /// </summary>
        public NativeByteEnumerator(NativeRecordH* nativeArray)
        {
            this.index = -1;
            this.nativeArray = nativeArray;
            isDisposed = false;
            arrayOwner = false;
        }

        /// <summary>
        /// When arrayOwner is set and the pointer is non-null, the array is released with
        /// Module1.delete_ARRAY and then Module1.delete. In every case the pointer is cleared and
        /// later access throws.
        /// </summary>
        private void doDispose()
        {
            isDisposed = true;

            if (arrayOwner)
            {
                var a = nativeArray;

                if (a != null)
                {
                    global::Module1.delete_ARRAY(a);
                    global::Module1.delete(a,16);
                }
            }

            nativeArray = null;
        }

        private void AssertDisposed()
        {
            if (this.isDisposed)
            {
                throw new ObjectDisposedException("Enumerator");
            }
        }
        /// <summary>
        /// Both values of legacyOnly lead to the same cleanup.
        /// </summary>
        [ System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions ]
        protected virtual void Dispose(bool legacyOnly)
        {
            if (legacyOnly)
            {
                doDispose();
            }
            else
            {
                doDispose();
            }
        }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
