/*
 * Reuses the native-array list as a read-only view over the same pointer. Reads go to the base
 * indexer, IsReadOnly reports true, and each mutating member overridden here throws
 * InvalidOperationException instead of changing the array.
 */
using NativeAtl;
using System;
using System.Collections.Generic;

namespace BravaRex
{
    class ReadOnlyNativeIntList : NativeIntList, IReadOnlyList<int>
    {
        /// <summary>
        /// One message for every rejected change; a fresh exception instance is made for each
        /// throw.
        /// </summary>
        private Exception GetModifyException()
        {
            return new InvalidOperationException("Read-only list modifications are forbidden.");
        }

        unsafe public ReadOnlyNativeIntList(NativeArrayItem* nativeArray) 
            : base(nativeArray)
        {

        }

        public override int this[int index]
        {
            get { return base[index]; }
            set { throw GetModifyException(); }
        }

        public override bool IsReadOnly
        {
            get { return true; }
        }

        #region Modify Operations
        public override void Add(int item)
        {
            throw GetModifyException();
        }

        public override void AddRange(IEnumerable<int> collection)
        {
            throw GetModifyException();
        }

        public override void Clear()
        {
            throw GetModifyException();
        }

        public override void Insert(int index, int item)
        {
            throw GetModifyException();
        }

        /// <summary>
        /// Throws even when the value is absent, where the base version would simply return false.
        /// </summary>
        public override bool Remove(int value)
        {
            throw GetModifyException();
        }

        public override void RemoveAt(int index)
        {
            throw GetModifyException();
        }
        #endregion
    }
}
