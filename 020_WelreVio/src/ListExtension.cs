/*
 * Presents an IList<S> as a read-only IList<T> for any base type T of S, by wrapping the list
 * rather than copying it. ListExtension<T>.CastAsReadOnly creates the wrapper.
 * ReadOnlyCastingCollection forwards reads to the wrapped list and casts each element to T, and
 * every mutating member throws NotSupportedException. Later changes made through the original list
 * show through the wrapper.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace WelreVio
{
    public static class ListExtension<T>
    {
        /// <summary>
        /// The call is written as ListExtension&lt;Base&gt;.CastAsReadOnly(derivedList), and the
        /// list is exposed as IList&lt;Base&gt; without being copied.
        /// </summary>
        public static IList<T> CastAsReadOnly<S>(IList<S> list) where S : T
        {
            return new ReadOnlyCastingCollection<T, S>(list);
        }
    }

    class ReadOnlyCastingCollection<T, S> : IList<T>, IList where S : T
    {
        private IList<S> list;

        /// <summary>
        /// A null list is rejected up front with ArgumentException, so later members never meet a
        /// null reference.
        /// </summary>
        public ReadOnlyCastingCollection(IList<S> list)
        {
            if (list == null)
                throw new ArgumentException("Wrapped list instance is null.");
            this.list = list;
        }

        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return new CastingEnumerator(list.GetEnumerator());
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return list.GetEnumerator();
        }

        void ICollection<T>.Add(T item)
        {
            throw new NotSupportedException("Collection is read only.");
        }

        void ICollection<T>.Clear()
        {
            throw new NotSupportedException("Collection is read only.");
        }

        bool ICollection<T>.Contains(T item)
        {
            // A non-null item that is not an S can never be in the wrapped list, so it is reported
            // absent before the cast. A null item is passed on to the wrapped list's own Contains.
            if (item != null && !(item is S))
                return false;
            return list.Contains((S)(object)item);
        }

        void ICollection<T>.CopyTo(T[] array, int arrayIndex)
        {
            // Copies element by element with a cast to T; the array's own bounds check throws if
            // it is too short.
            for (int i = 0; i < list.Count; i++)
                array[i + arrayIndex] = (T)(object)list[i];
        }

        int ICollection<T>.Count
        {
            get { return list.Count; }
        }

        bool ICollection<T>.IsReadOnly
        {
            get { return true; }
        }

        bool ICollection<T>.Remove(T item)
        {
            throw new NotSupportedException("Collection is read only.");
        }

        int IList<T>.IndexOf(T item)
        {
            // Uses the same type filter as Contains: an item that is not an S returns -1 instead
            // of failing the cast.
            if (item != null && !(item is S))
                return -1;
            return list.IndexOf((S)(object)item);
        }

        void IList<T>.Insert(int index, T item)
        {
            throw new NotSupportedException("Collection is read only.");
        }

        void IList<T>.RemoveAt(int index)
        {
            throw new NotSupportedException("Collection is read only.");
        }

        T IList<T>.this[int index]
        {
            // Reads cast through object to T; writes throw, like every other mutator.
            get { return (T)(object)list[index]; }
            set { throw new NotSupportedException("Collection is read only."); }
        }

        /// <summary>
        /// The non-generic IList and ICollection members forward to the wrapped list cast to those
        /// interfaces. They work only if that list also implements the non-generic interfaces.
        /// </summary>
        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)list).CopyTo(array, index);
        }

        int ICollection.Count
        {
            get { return list.Count; }
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get { return null; }
        }

        int IList.Add(object value)
        {
            throw new NotSupportedException("Collection is read only.");
        }

        void IList.Clear()
        {
            throw new NotSupportedException("Collection is read only.");
        }

        bool IList.Contains(object value)
        {
            return ((IList)list).Contains(value);
        }

        int IList.IndexOf(object value)
        {
            return ((IList)list).IndexOf(value);
        }

        void IList.Insert(int index, object value)
        {
            throw new NotSupportedException("Collection is read only.");
        }

        bool IList.IsFixedSize
        {
            get { return ((IList)list).IsFixedSize; }
        }

        bool IList.IsReadOnly
        {
            get { return true; }
        }

        void IList.Remove(object value)
        {
            throw new NotSupportedException("Collection is read only.");
        }

        void IList.RemoveAt(int index)
        {
            throw new NotSupportedException("Collection is read only.");
        }

        object IList.this[int index]
        {
            get { return ((IList)list)[index]; }
            set { throw new NotSupportedException("Collection is read only."); }
        }

        /// <summary>
        /// Wraps the list's enumerator and casts Current to T; MoveNext, Reset and Dispose are
        /// passed straight through.
        /// </summary>
        private class CastingEnumerator : IEnumerator<T>
        {
            private IEnumerator<S> enumerator;

            internal CastingEnumerator(IEnumerator<S> enumerator)
            {
                this.enumerator = enumerator;
            }

            public T Current
            {
                get { return (T)(object)enumerator.Current; }
            }

            public void Dispose()
            {
                enumerator.Dispose();
            }

            object IEnumerator.Current
            {
                get { return ((IEnumerator)enumerator).Current; }
            }

            public bool MoveNext()
            {
                return enumerator.MoveNext();
            }

            public void Reset()
            {
                enumerator.Reset();
            }
        }
    }
}
