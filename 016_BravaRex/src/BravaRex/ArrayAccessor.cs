/*
 * Presents a native string array as a managed IList<String> by holding a raw pointer and routing
 * each operation either to native helpers or to the list's own IndexOf and RemoveAt. Enumerators
 * receive the same pointer, not a copy of the array, so the array must outlive both the list and
 * every enumerator taken from it. The read-only subclass keeps reads and replaces the indexer
 * setter, Add, AddRange, Clear, Insert, Remove and RemoveAt with a throw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace BravaRex
{
    /// <summary>
    /// This auxiliary class exposes a native string array as a managed list.
    /// </summary>
    internal partial class NativeStringList
        : IList<String>
    {
        private unsafe NativeAtl.NativeRecordB2* nativeArray;

        public unsafe NativeStringList(NativeAtl.NativeRecordB2* nativeArray)
        {
            this.nativeArray = nativeArray;
        }

        public virtual bool IsReadOnly
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return false;
            }
        }

        public virtual unsafe void Clear()
        {
            // Empties the native array in place through the native helper; the read-only subclass
            // overrides this to throw instead.
            Module1.ClearStringArray(nativeArray);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool Contains(String value)
        {
            // IndexOf yields -1 when the value is absent, so any other result counts as found.
            return IndexOf(value) != -1;
        }

        public virtual unsafe IEnumerator<String> GetEnumerator()
        {
            return new NativeStringEnumerator(nativeArray);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool Remove(String value)
        {
            int idx = IndexOf(value);
            // The range check keeps RemoveAt from being called with IndexOf's -1: a missing value
            // returns false and leaves the array untouched.
            if (idx >= 0 && idx < Count)
            {
                RemoveAt(idx);
                return true;
            }
            return false;
        }

        public virtual unsafe IEnumerator GetNonGenericEnumerator()
        {
            return new NativeStringEnumerator(nativeArray);
        }

        /// <summary>
        /// The non-generic interface call goes through the virtual GetNonGenericEnumerator, so
        /// overriding that one method changes the non-generic enumeration path.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetNonGenericEnumerator();
        }

        public unsafe NativeAtl.NativeRecordB2* NativeArray
        {
            get
            {
                return nativeArray;
            }
        }
    }

    /// <summary>Read-only implementation of list.</summary>
    internal class ReadOnlyNativeStringList
        : NativeStringList
        , IReadOnlyList<String>
    {
        /// <summary>
        /// Throws inside the helper instead of returning, so at each "throw GetModifyException()"
        /// site the exception already leaves from here and the outer throw is never reached.
        /// </summary>
        private Exception GetModifyException()
        {
            throw new InvalidOperationException("Read-only list "
                + "modifications are forbidden.");
        }

        public unsafe ReadOnlyNativeStringList(NativeAtl.NativeRecordB2* nativeArray)
            : base(nativeArray)
        {
        }

        public override String this[int index]
        {
            get
            {
                return base[index];
            }
            set
            {
                throw GetModifyException();
            }
        }

        public override bool IsReadOnly
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return true;
            }
        }

        public override void Add(String value)
        {
            throw GetModifyException();
        }

        public override void AddRange(IEnumerable<String> values)
        {
            throw GetModifyException();
        }

        public override void Clear()
        {
            throw GetModifyException();
        }

        public override void Insert(int index, String value)
        {
            throw GetModifyException();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Remove(String value)
        {
            throw GetModifyException();
        }

        public override void RemoveAt(int index)
        {
            throw GetModifyException();
        }
    }
}
