using System;
using System.Collections.Generic;

// The element access of the managed lists over native arrays: count, read, write, insert and
// erase go through the native array, so the list always shows the native contents.
namespace BravaRex
{
    unsafe partial class NativeDoubleList
    {
        public virtual double this[int index]
        {
            get
            {
                CheckIndex(index);
                return Module1.GetArrayElement(nativeArray, index);
            }
            set
            {
                CheckIndex(index);
                Module1.SetArrayElement(nativeArray, index, value);
            }
        }

        private void CheckIndex(int index)
        {
            if (index < 0 || index >= Count)
            {
                throw new ArgumentOutOfRangeException("index");
            }
        }

        public virtual int Count
        {
            get { return Module1.GetArraySize(nativeArray); }
        }

        public virtual void Add(double value)
        {
            Module1.InsertArrayElement(nativeArray, Count, value);
        }

        public virtual void AddRange(IEnumerable<double> values)
        {
            foreach (double value in values)
            {
                Add(value);
            }
        }

        public virtual void Insert(int index, double value)
        {
            // Inserting at Count appends.
            if (index < 0 || index > Count)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            Module1.InsertArrayElement(nativeArray, index, value);
        }

        public virtual void RemoveAt(int index)
        {
            CheckIndex(index);
            Module1.EraseArrayElement(nativeArray, index);
        }

        public virtual void Clear()
        {
            Module1.ClearArray(nativeArray);
        }

        public virtual void CopyTo(double[] array, int arrayIndex)
        {
            if (array == null)
            {
                throw new ArgumentNullException("array");
            }
            if (arrayIndex < 0)
            {
                throw new ArgumentOutOfRangeException("arrayIndex");
            }
            int count = Count;
            if (array.Length - arrayIndex < count)
            {
                throw new ArgumentException("The destination array is too small.");
            }
            for (int i = 0; i < count; ++i)
            {
                array[arrayIndex + i] = this[i];
            }
        }

        public virtual int IndexOf(double value)
        {
            int count = Count;
            for (int i = 0; i < count; ++i)
            {
                if (EqualityComparer<double>.Default.Equals(this[i], value))
                {
                    return i;
                }
            }
            return -1;
        }
    }

    unsafe partial class NativeDoubleEnumerator
    {
        /// <summary>
        /// Reads the next element of the native array; false once the index passes its end.
        /// </summary>
        public virtual bool MoveNext()
        {
            if (isDisposed)
            {
                throw new ObjectDisposedException("Enumerator");
            }
            if (index + 1 >= Module1.GetArraySize(nativeArray))
            {
                return false;
            }
            ++index;
            current = Module1.GetArrayElement(nativeArray, index);
            return true;
        }
    }

    internal unsafe partial class NativePointList
    {
        public virtual Point2D this[int index]
        {
            get
            {
                CheckIndex(index);
                return Module1.GetArrayElement(nativeArray, index);
            }
            set
            {
                CheckIndex(index);
                Module1.SetArrayElement(nativeArray, index, value);
            }
        }

        private void CheckIndex(int index)
        {
            if (index < 0 || index >= Count)
            {
                throw new ArgumentOutOfRangeException("index");
            }
        }

        public virtual int Count
        {
            get { return Module1.GetArraySize(nativeArray); }
        }

        public virtual void Add(Point2D value)
        {
            Module1.InsertArrayElement(nativeArray, Count, value);
        }

        public virtual void AddRange(IEnumerable<Point2D> values)
        {
            foreach (Point2D value in values)
            {
                Add(value);
            }
        }

        public virtual void Insert(int index, Point2D value)
        {
            // Inserting at Count appends.
            if (index < 0 || index > Count)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            Module1.InsertArrayElement(nativeArray, index, value);
        }

        public virtual void RemoveAt(int index)
        {
            CheckIndex(index);
            Module1.EraseArrayElement(nativeArray, index);
        }

        public virtual void Clear()
        {
            Module1.ClearArray(nativeArray);
        }

        public virtual int IndexOf(Point2D value)
        {
            int count = Count;
            for (int i = 0; i < count; ++i)
            {
                if (EqualityComparer<Point2D>.Default.Equals(this[i], value))
                {
                    return i;
                }
            }
            return -1;
        }
    }

    internal unsafe partial class NativeStringList
    {
        public virtual string this[int index]
        {
            get
            {
                CheckIndex(index);
                return Module1.GetArrayElement(nativeArray, index);
            }
            set
            {
                CheckIndex(index);
                Module1.SetArrayElement(nativeArray, index, value);
            }
        }

        private void CheckIndex(int index)
        {
            if (index < 0 || index >= Count)
            {
                throw new ArgumentOutOfRangeException("index");
            }
        }

        public virtual int Count
        {
            get { return Module1.GetArraySize(nativeArray); }
        }

        public virtual void Add(string value)
        {
            Module1.InsertArrayElement(nativeArray, Count, value);
        }

        public virtual void AddRange(IEnumerable<string> values)
        {
            foreach (string value in values)
            {
                Add(value);
            }
        }

        public virtual void Insert(int index, string value)
        {
            // Inserting at Count appends.
            if (index < 0 || index > Count)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            Module1.InsertArrayElement(nativeArray, index, value);
        }

        public virtual void RemoveAt(int index)
        {
            CheckIndex(index);
            Module1.EraseArrayElement(nativeArray, index);
        }

        public virtual void CopyTo(string[] array, int arrayIndex)
        {
            if (array == null)
            {
                throw new ArgumentNullException("array");
            }
            if (arrayIndex < 0)
            {
                throw new ArgumentOutOfRangeException("arrayIndex");
            }
            int count = Count;
            if (array.Length - arrayIndex < count)
            {
                throw new ArgumentException("The destination array is too small.");
            }
            for (int i = 0; i < count; ++i)
            {
                array[arrayIndex + i] = this[i];
            }
        }

        public virtual int IndexOf(string value)
        {
            int count = Count;
            for (int i = 0; i < count; ++i)
            {
                if (EqualityComparer<string>.Default.Equals(this[i], value))
                {
                    return i;
                }
            }
            return -1;
        }
    }

    internal unsafe partial class NativeIntList
    {
        public virtual int this[int index]
        {
            get
            {
                CheckIndex(index);
                return Module1.GetArrayElement(nativeArray, index);
            }
            set
            {
                CheckIndex(index);
                Module1.SetArrayElement(nativeArray, index, value);
            }
        }

        private void CheckIndex(int index)
        {
            if (index < 0 || index >= Count)
            {
                throw new ArgumentOutOfRangeException("index");
            }
        }

        public virtual int Count
        {
            get { return Module1.GetArraySize(nativeArray); }
        }

        public virtual void Add(int value)
        {
            Module1.InsertArrayElement(nativeArray, Count, value);
        }

        public virtual void AddRange(IEnumerable<int> values)
        {
            foreach (int value in values)
            {
                Add(value);
            }
        }

        public virtual void Insert(int index, int value)
        {
            // Inserting at Count appends.
            if (index < 0 || index > Count)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            Module1.InsertArrayElement(nativeArray, index, value);
        }

        public virtual void RemoveAt(int index)
        {
            CheckIndex(index);
            Module1.EraseArrayElement(nativeArray, index);
        }

        public virtual void Clear()
        {
            Module1.ClearArray(nativeArray);
        }

        public virtual void CopyTo(int[] array, int arrayIndex)
        {
            if (array == null)
            {
                throw new ArgumentNullException("array");
            }
            if (arrayIndex < 0)
            {
                throw new ArgumentOutOfRangeException("arrayIndex");
            }
            int count = Count;
            if (array.Length - arrayIndex < count)
            {
                throw new ArgumentException("The destination array is too small.");
            }
            for (int i = 0; i < count; ++i)
            {
                array[arrayIndex + i] = this[i];
            }
        }

        public virtual int IndexOf(int value)
        {
            int count = Count;
            for (int i = 0; i < count; ++i)
            {
                if (EqualityComparer<int>.Default.Equals(this[i], value))
                {
                    return i;
                }
            }
            return -1;
        }
    }

    internal unsafe partial class NativeByteList
    {
        public virtual byte this[int index]
        {
            get
            {
                CheckIndex(index);
                return Module1.GetArrayElement(nativeArray, index);
            }
            set
            {
                CheckIndex(index);
                Module1.SetArrayElement(nativeArray, index, value);
            }
        }

        private void CheckIndex(int index)
        {
            if (index < 0 || index >= Count)
            {
                throw new ArgumentOutOfRangeException("index");
            }
        }

        public virtual int Count
        {
            get { return Module1.GetArraySize(nativeArray); }
        }

        public virtual void Add(byte value)
        {
            Module1.InsertArrayElement(nativeArray, Count, value);
        }

        public virtual void Insert(int index, byte value)
        {
            // Inserting at Count appends.
            if (index < 0 || index > Count)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            Module1.InsertArrayElement(nativeArray, index, value);
        }

        public virtual void RemoveAt(int index)
        {
            CheckIndex(index);
            Module1.EraseArrayElement(nativeArray, index);
        }

        public virtual void Clear()
        {
            Module1.ClearArray(nativeArray);
        }

        public virtual void CopyTo(byte[] array, int arrayIndex)
        {
            if (array == null)
            {
                throw new ArgumentNullException("array");
            }
            if (arrayIndex < 0)
            {
                throw new ArgumentOutOfRangeException("arrayIndex");
            }
            int count = Count;
            if (array.Length - arrayIndex < count)
            {
                throw new ArgumentException("The destination array is too small.");
            }
            for (int i = 0; i < count; ++i)
            {
                array[arrayIndex + i] = this[i];
            }
        }

        public virtual int IndexOf(byte value)
        {
            int count = Count;
            for (int i = 0; i < count; ++i)
            {
                if (EqualityComparer<byte>.Default.Equals(this[i], value))
                {
                    return i;
                }
            }
            return -1;
        }
    }

    internal unsafe partial class NativePointEnumerator
    {
        /// <summary>
        /// Reads the next element of the native array; false once the index passes its end.
        /// </summary>
        public virtual bool MoveNext()
        {
            if (isDisposed)
            {
                throw new ObjectDisposedException("Enumerator");
            }
            if (index + 1 >= Module1.GetArraySize(nativeArray))
            {
                return false;
            }
            ++index;
            current = Module1.GetArrayElement(nativeArray, index);
            return true;
        }
    }

    internal unsafe partial class NativeStringEnumerator
    {
        /// <summary>
        /// Reads the next element of the native array; false once the index passes its end.
        /// </summary>
        public virtual bool MoveNext()
        {
            if (isDisposed)
            {
                throw new ObjectDisposedException("Enumerator");
            }
            if (index + 1 >= Module1.GetArraySize(nativeArray))
            {
                return false;
            }
            ++index;
            current = Module1.GetArrayElement(nativeArray, index);
            return true;
        }
    }

    internal unsafe partial class NativeByteEnumerator
    {
        /// <summary>
        /// Reads the next element of the native array; false once the index passes its end.
        /// </summary>
        public virtual bool MoveNext()
        {
            if (isDisposed)
            {
                throw new ObjectDisposedException("Enumerator");
            }
            if (index + 1 >= Module1.GetArraySize(nativeArray))
            {
                return false;
            }
            ++index;
            current = Module1.GetArrayElement(nativeArray, index);
            return true;
        }
    }

    internal unsafe partial class NativeIntList
    {
        /// <summary>
        /// Enumerator over the native int array; it borrows the array and never frees it.
        /// </summary>
        private sealed class Enumerator : IEnumerator<int>
        {
            private NativeAtl.NativeArrayItem* nativeArray;
            private int index;
            private int current;
            private bool isDisposed;

            public Enumerator(NativeAtl.NativeArrayItem* nativeArray)
            {
                this.nativeArray = nativeArray;
                index = -1;
            }

            public int Current
            {
                get
                {
                    AssertDisposed();
                    return current;
                }
            }

            object System.Collections.IEnumerator.Current
            {
                get { return Current; }
            }

            public bool MoveNext()
            {
                AssertDisposed();
                if (index + 1 >= Module1.GetArraySize(nativeArray))
                {
                    return false;
                }
                ++index;
                current = Module1.GetArrayElement(nativeArray, index);
                return true;
            }

            public void Reset()
            {
                AssertDisposed();
                index = -1;
            }

            public void Dispose()
            {
                isDisposed = true;
                nativeArray = null;
            }

            private void AssertDisposed()
            {
                if (isDisposed)
                {
                    throw new ObjectDisposedException("Enumerator");
                }
            }
        }
    }

    internal unsafe partial class NativeFileEnumList
    {
        public virtual void Add(BravaRex.FileEnumItem value)
        {
            Module1.InsertArrayElement(nativeArray, Count, value);
        }

        public virtual void Insert(int index, BravaRex.FileEnumItem value)
        {
            if (index < 0 || index > Count)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            Module1.InsertArrayElement(nativeArray, index, value);
        }

        public virtual void RemoveAt(int index)
        {
            if (index < 0 || index >= Count)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            Module1.EraseArrayElement(nativeArray, index);
        }

        public virtual int IndexOf(BravaRex.FileEnumItem value)
        {
            int count = Count;
            for (int i = 0; i < count; ++i)
            {
                if (Equals(this[i], value))
                {
                    return i;
                }
            }
            return -1;
        }
    }

    internal unsafe partial class NativeFileEnumerator
    {
        /// <summary>
        /// Reads the next item of the native array; false once the index passes its end.
        /// </summary>
        public virtual bool MoveNext()
        {
            if (isDisposed)
            {
                throw new ObjectDisposedException("Enumerator");
            }
            if (index + 1 >= Module1.GetArraySize(nativeArray))
            {
                return false;
            }
            ++index;
            current = new FileEnumItem(index * 136L + *(long*)nativeArray);
            return true;
        }
    }

    public partial class FileEnumItem
    {
        /// <summary>
        /// Reads the native item stored at the given address.
        /// </summary>
        internal unsafe FileEnumItem(long address)
            : this((selriren.FileEnumItem*)address)
        {
        }
    }
}
