using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.Contracts;

namespace BravaRex
{
    /// <summary>
    /// Represents a strongly typed list of objects that can be accessed by index.
    /// Disposable objects added to the list will be disposed when the list is disposed.
    /// </summary>
    /// <typeparam name="T">Type of the element that is disposable.</typeparam>
    [DebuggerDisplay("Count = {Count}"), DebuggerTypeProxy(typeof(SafeListDebugView))]
    public class SafeList<T> : IList<T>, IDisposable where T : class, IDisposable 
    {
        /// <summary>
        /// Holds the items this list owns; anything taken out through it without Release is
        /// disposed first, so subclasses must not drop items from it directly.
        /// </summary>
        protected List<T> innerList;

        /// <summary>
        /// Initializes a new instance of the SafeList&lt;T&gt; class
        /// that is empty and has the default initial capacity.
        /// </summary>
        public SafeList()
        {
            innerList = new List<T>();
        }

        /// <summary>
        /// Initializes a new instance of the SafeList&lt;T&gt; class
        /// that contains elements copied from the specified collection
        /// and has sufficient capacity to accommodate the number of elements copied. 
        /// </summary>
        /// <param name="collection">The collection whose elements are copied to the new list.</param>
        public SafeList(IEnumerable<T> collection)
        {
            // Items copied in become owned by this list and are disposed with it, even though the
            // caller may still hold references to them.
            innerList = new List<T>(collection);
        }

        /// <summary>
        /// Gets or sets the element at the specified index.
        /// When replaced, previous disposable values are automatically disposed.
        /// </summary>
        /// <param name="index">The zero-based index of the element to get or set.</param>
        /// <returns>The element at the specified index.</returns>
        public virtual T this[int index]
        {
            [DebuggerStepThrough]
            get { return innerList[index]; }
            [DebuggerStepThrough]
            set
            {
                // Looks only at the slot being set: if the same reference is already there,
                // nothing is disposed, so reassigning an item does not dispose the object kept in
                // the list.
                var i = innerList.IndexOf(value, index, 1);
                if (i != index)
                {
                    // The old item is disposed before the slot is overwritten; an out-of-range
                    // index throws here, before anything changes.
                    OnBeforeRemove(index);
                    innerList[index] = value;
                }
            }
        }

        /// <summary>
        /// Gets the number of elements contained in the SafeList&lt;T&gt;.
        /// </summary>
        /// <returns>The number of elements contained in the SafeList&lt;T&gt;.</returns>
        public virtual int Count
        {
            [DebuggerStepThrough]
            get { return innerList.Count; }
        }

        /// <summary>
        /// Set only once every item has been disposed; nothing in the list checks this flag before
        /// other calls.
        /// </summary>
        public bool IsDisposed { [DebuggerStepThrough]get; private set; }
        
        /// <summary>
        /// Gets a value indicating whether the inner list is read-only.
        /// </summary>
        /// <returns>true if the inner list is read-only; otherwise, false.</returns>
        public virtual bool IsReadOnly
        {
            [DebuggerStepThrough]
            get { return false; }
        }

        /// <summary>
        /// Adds an item to the SafeList&lt;T&gt;.
        /// </summary>
        /// <param name="item">The object to be added to the SafeList&lt;T&gt;.</param>
        [DebuggerStepThrough]
        public virtual void Add(T item)
        {
            // Ownership passes to the list, so the caller must not dispose the item separately
            // while it is still stored here.
            innerList.Add(item);
        }

        /// <summary>
        /// Adds the elements of the specified collection to the end of the SafeList&lt;T&gt;.
        /// </summary>
        /// <param name="items">
        /// The collection whose elements should be added to the
        /// end of the SafeList&lt;T&gt;. The collection itself cannot be null, but it can
        /// contain elements that are null, if type T is a reference type.
        /// </param>        
        [DebuggerStepThrough]
        public void AddRange(IEnumerable<T> items)
        {
            innerList.AddRange(items);
        }

        /// <summary>
        /// Removes all items from the SafeList&lt;T&gt;. Disposable items are automatically disposed.
        /// </summary>
        public virtual void Clear()
        {
            // Every item is disposed first and the list is emptied only afterwards; if a Dispose
            // call throws, the remaining items stay in the list and are not disposed.
            for (int i = 0; i < Count; i++)
                OnBeforeRemove(i);
            innerList.Clear();
        }

        /// <summary>
        /// Determines whether an element is in the SafeList&lt;T&gt;.
        /// </summary>
        /// <param name="item">
        /// The object to locate in the SafeList&lt;T&gt;.
        /// The value can be null for reference types.
        /// </param>
        /// <returns>true if item is found in the SafeList&lt;T&gt;; otherwise, false.</returns>
        [DebuggerStepThrough]
        public virtual bool Contains(T item)
        {
            return innerList.Contains(item);
        }

        /// <summary>
        /// Copies the entire SafeList&lt;T&gt; to a compatible one-dimensional array,
        /// starting at the specified index of the target array.
        /// </summary>
        /// <param name="a">
        /// The one-dimensional Array that is the destination of the elements copied from SafeList&lt;T&gt;.
        /// The Array must have zero-based indexing.
        /// </param>
        /// <param name="arrayIndex">The zero-based index in a at which copying begins.</param>
        [DebuggerStepThrough]
        public virtual void CopyTo(T[] a, int arrayIndex)
        {
            innerList.CopyTo(a, arrayIndex);
        }

        /// <summary>
        /// Returns an enumerator that iterates through the SafeList&lt;T&gt;.
        /// </summary>
        /// <returns>An enumerator for the SafeList&lt;T&gt;.</returns>
        [DebuggerStepThrough]
        public virtual IEnumerator<T> GetEnumerator()
        {
            return innerList.GetEnumerator();
        }

        /// <summary>
        /// Searches for the specified object and returns the zero-based index of
        /// its first occurrence within the entire SafeList&lt;T&gt;.
        /// </summary>
        /// <param name="item">
        /// The object to locate in the SafeList&lt;T&gt;. The value can be null for reference types.
        /// </param>
        /// <returns>
        /// The zero-based index of the first occurrence of item within the entire
        /// SafeList&lt;T&gt;, if found; otherwise, -1.
        /// </returns>
        [DebuggerStepThrough]
        public virtual int IndexOf(T item)
        {
            return innerList.IndexOf(item);
        }

        /// <summary>
        /// Inserts an element into the SafeList&lt;T&gt; at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which item should be inserted.</param>
        /// <param name="item">The object to insert.</param>
        [DebuggerStepThrough]
        public virtual void Insert(int index, T item)
        {
            innerList.Insert(index, item);
        }

        /// <summary>
        /// Removes the first occurrence of a specific object from the SafeList&lt;T&gt;. Disposable items are automatically disposed.
        /// </summary>
        /// <param name="item">The object to remove from the SafeList&lt;T&gt;. The value can be null for reference types.</param>
        /// <returns>
        /// true if item is successfully removed; otherwise, false. This method also returns false if item was not found in the SafeList&lt;T&gt;.
        /// </returns>
        public virtual bool Remove(T item)
        {
            var index = innerList.IndexOf(item);
            // IndexOf returns -1 when the item is absent, and then nothing is disposed.
            if (index >= 0 && index < Count)
            {
                // Goes through RemoveAt so the removed item is disposed, not just unlinked.
                RemoveAt(index);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Removes the element at the specified index of the SafeList&lt;T&gt;. Disposable items are automatically disposed.
        /// </summary>
        /// <param name="index">The zero-based index of the element to remove.</param>
        public virtual void RemoveAt(int index)
        {
            // Disposing before removal keeps the item reachable by index, and a bad index fails
            // before anything is disposed.
            OnBeforeRemove(index);
            innerList.RemoveAt(index);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerStepThrough]
        public virtual IEnumerator GetNonGenericEnumerator()
        {
            return innerList.GetEnumerator();
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerStepThrough]
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetNonGenericEnumerator();
        }

        /// <summary>
        /// Returns a list containing the item references in the SafeList&lt;T&gt;,
        /// and removes all items from the SafeList&lt;T&gt; without disposing them. Disposable items are not disposed.
        /// </summary>
        /// <returns>A list containing the item references of the SafeList&lt;T&gt;.</returns>
        [DebuggerStepThrough]
        public IEnumerable<T> Release()
        {
            // Hands ownership back to the caller: the returned copy is no longer tracked, so
            // disposing this list afterwards will not touch those items.
            IEnumerable<T> result;
            try
            {
                result = new List<T>(innerList);
            }
            finally
            {
                // Runs even if the copy fails, so the list ends up empty either way and cannot
                // dispose items the caller may already hold.
                innerList.Clear();
            }
            return result;
        }

        /// <summary>
        /// Returns the item at the specified index and removes it from the SafeList&lt;T&gt;
        /// without disposing it. Disposable items are not disposed.
        /// </summary>
        /// <param name="index">Represents the item index.</param>
        /// <returns>A SafeList&lt;T&gt; item reference.</returns>
        [DebuggerStepThrough]
        public T Release(int index)
        {
            // The indexer getter only reads, so nothing is disposed; the caller becomes
            // responsible for disposing the returned item.
            T result = this[index];
            innerList.RemoveAt(index);
            return result;
        }

        /// <summary>
        /// Both branches dispose every stored item; the flag does not change what happens to the
        /// items.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
                Destroy();
            else
                Clean();
        }

        private void Destroy()
        {
            Clean();
        }

        private void Clean()
        {
            // The items stay in the list after being disposed, so Count and the indexer still
            // return them.
            foreach (var item in this)
            {
                // T is already constrained to IDisposable, so this only filters out null entries.
                IDisposable disposable = item;
                if (disposable != null)
                    disposable.Dispose();
            }
            IsDisposed = true;
        }

        /// <summary>
        /// Shared by the setter, Clear and RemoveAt; it disposes the item but leaves it in the
        /// list, so each caller must remove or overwrite the slot afterwards.
        /// </summary>
        private void OnBeforeRemove(int index)
        {
            T item = this[index];
            IDisposable disposable = item;
            if (disposable != null)
                disposable.Dispose();
        }

        public void Dispose()
        {
            Dispose(true);
            // No finalizer is declared in this class, so this only matters for a subclass that
            // adds one.
            GC.SuppressFinalize(this);
        }
    }
}
