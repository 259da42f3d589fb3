/*
 * Lazily yields every item of source followed by one extra item; nothing is read until the result
 * is enumerated.
 */
using System.Collections.Generic;

namespace TallaRo
{
    public static class EnumerableExtensions
    {
        public static IEnumerable<T> Append<T>(this IEnumerable<T> source, T item)
        {
            foreach(var x in source)
                yield return x;
            yield return item;
        }
    }
}
