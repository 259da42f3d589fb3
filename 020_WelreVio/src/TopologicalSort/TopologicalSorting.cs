using System;
using System.Collections.Generic;
using System.Linq;

namespace WelreVio.TopologicalSort
{
    static class TopologicalSorting
    {
        /// <summary>
        /// Performes a topological sort over nodes of the graph defined by the source elements
        /// and the dependencies function.
        /// </summary>
        /// <typeparam name="T">Type of the sorted objects.</typeparam>
        /// <param name="source">Source elements (nodes of the graph).</param>
        /// <param name="dependencies">Function maping element (node) to a list of its dependencies
        /// (directed graph edges).</param>
        /// <returns>The list resulting from a topological sort.</returns>
        public static List<T> TopologicalSort<T>(this IEnumerable<T> source, Func<T, IEnumerable<T>> dependencies)
        {
            var state = new SorterState<T>(source, dependencies);

            foreach(var item in source)
            {
                state.Visit(item);
            }

            return state.SortedList;
        }

        /// <summary>
        /// Private class used for keeping the state of the sorting system between recursive calls
        /// of the Visit function.
        /// </summary>
        /// <typeparam name="T">Type of the sorted objects.</typeparam>
        private class SorterState<T>
        {
            /// <summary>
            /// All source elements to be sorted.
            /// </summary>
            private IEnumerable<T> sourceList;

            /// <summary>
            /// Dependencies function.
            /// </summary>
            private Func<T, IEnumerable<T>> dependencyFunc;

            /// <summary>
            /// Resulting sorted list.
            /// </summary>
            private List<T> sortedList = new List<T>();

            /// <summary>
            /// Set of already visited elements.
            /// </summary>
            private HashSet<T> visited = new HashSet<T>();

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="source">Source elements (nodes of the graph).</param>
            /// <param name="dependencies">Function maping element (node) to a list of its dependencies
            /// (directed graph edges).</param>
            public SorterState(IEnumerable<T> source, Func<T, IEnumerable<T>> dependencies)
            {
                sourceList = source;
                dependencyFunc = dependencies;
            }

            /// <summary>
            /// Visit an item.
            /// </summary>
            /// <param name="item">Item to be visited.</param>
            public void Visit(T item)
            {
                // Marking before recursion stops infinite recursion on cycles and duplicate source
                // entries.
                if (!visited.Contains(item))
                {
                    visited.Add(item);

                    foreach(var child in dependencyFunc(item))
                    {
                        // Contains on an IEnumerable is a linear scan and may enumerate source
                        // again per edge.
                        if (sourceList.Contains(child))
                        {
                            Visit(child);
                        }
                    }

                    // Added after all its dependencies, which gives the post-order.
                    sortedList.Add(item);
                }
            }

            /// <summary>
            /// Gets the resulting sorted list.
            /// </summary>
            public List<T> SortedList
            {
                get
                {
                    return this.sortedList;
                }
            }
        }
    }
}
