/*
 * An enumerable that yields no elements, shared per element type through the static Instance;
 * every GetEnumerator call returns the same enumerator, whose MoveNext always returns false.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace WelreVio.CodeGeneration
{
    class EmptyEnumerator<T> : IEnumerator<T>
    {
        public T Current
        {
            get
            {
                // Current is never valid because MoveNext never succeeds, so reading it throws, as
                // for an enumerator positioned before its first element.
                throw new InvalidOperationException();
            }
        }

        object IEnumerator.Current
        {
            get
            {
                throw new InvalidOperationException();
            }
        }

        public bool MoveNext()
        {
            return false;
        }

        public void Reset()
        {
        }

        public void Dispose()
        {
        }
    }
    class EmptyEnumerable<T> : IEnumerable<T>
    {
        public static readonly EmptyEnumerable<T> Instance = new EmptyEnumerable<T>();
        /// <summary>
        /// One enumerator is shared by all callers, which works because it holds no position state.
        /// </summary>
        private readonly EmptyEnumerator<T> enumerator = new EmptyEnumerator<T>();

        //Singleton
        private EmptyEnumerable()
        {
        }

        public IEnumerator<T> GetEnumerator()
        {
            return this.enumerator;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.enumerator;
        }
    }
}
