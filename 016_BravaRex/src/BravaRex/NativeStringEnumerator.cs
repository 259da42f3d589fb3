/*
 * Walks a native string array through a position index and a cached current string, checking a
 * disposed flag before each read or reset. Disposal frees the array only when the enumerator owns
 * it, and this constructor starts it as a non-owner, so whoever supplied the pointer keeps
 * responsibility for freeing it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BravaRex
{
    /// <summary>String array enumerator.
    /// </summary>
    internal partial class NativeStringEnumerator
        : IEnumerator<String>, IEnumerator
    {
        private int index;

        private unsafe NativeAtl.NativeRecordB2* nativeArray;

        private String current;

        private bool isDisposed;

        private bool arrayOwner;

        public unsafe NativeStringEnumerator(NativeAtl.NativeRecordB2* nativeArray)
        {
            // -1 places the position before the first element, the same value Reset restores.
            index = -1;
            this.nativeArray = nativeArray;
            isDisposed = false;
            arrayOwner = false;
        }

        public virtual String Current
        {
            get
            {
                if (isDisposed)
                {
                    throw new ObjectDisposedException("Enumerator");
                }
                // Returns the cached string as-is; Reset changes only the index, not this value.
                return current;
            }
        }

        public virtual void Reset()
        {
            if (isDisposed)
            {
                throw new ObjectDisposedException("Enumerator");
            }
            index = -1;
        }

        object IEnumerator.Current
        {
            get
            {
                if (isDisposed)
                {
                    throw new ObjectDisposedException("Enumerator");
                }
                return Current;
            }
        }

        private unsafe void CleanUp()
        {
            // Set first so Current and Reset throw ObjectDisposedException from now on, even when
            // no array is freed.
            isDisposed = true;
            if (arrayOwner)
            {
                NativeAtl.NativeRecordB2* array = nativeArray;
                if (array != null)
                {
                    Module1.DestroyStringArray(array);
                    Module1.delete(array, 16ul);
                }
            }
            // Nulling the pointer makes a repeated Dispose harmless for an owning enumerator: the
            // second call finds null and skips DestroyStringArray and delete.
            nativeArray = null;
        }

        private void AssertDisposed()
        {
            if (isDisposed)
            {
                throw new ObjectDisposedException("Enumerator");
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            CleanUp();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
