using System.Collections.Generic;
using WelreVio.Program;

namespace WelreVio.Execution
{
    /// <summary>
    /// Represents the call stack (all macrofilter instances that are being executed at the current moment,
    /// from outside to inside), updated live from the execution engine.
    /// </summary>
    public static class CallStack
    {
        /// <summary>
        /// topSegment is the source of truth. callStack is a cache built from it on demand; an
        /// empty cache means it has not been built yet.
        /// </summary>
        private static ExecutionModelLocation topSegment = ExecutionModelLocation.Empty;
        private static readonly List<ExecutionModelLocation> callStack = new List<ExecutionModelLocation>();

        /// <summary>Is the call stack empty? (no program running at this moment)</summary>
        public static bool IsEmpty
        {
            get
            {
                return topSegment.IsEmpty;
            }
        }

        /// <summary>
        /// Clears the call stack.
        /// </summary>
        public static void Clear()
        {
            topSegment = ExecutionModelLocation.Empty;
            callStack.Clear();
        }

        /// <summary>
        /// Updates execution location of the currently executed instance (top of the call stack).
        /// </summary>
        /// <param name="currentLocation">Current execution location (macrofilter instance the call stack top is in).</param>
        public static void Update(ExecutionModelLocation currentLocation)
        {
            // Clearing the cache forces Segments to rebuild the chain for the new location.
            topSegment = currentLocation;
            callStack.Clear();
        }

        /// <summary>
        /// Gets a list of segments of the call stack. Segment == one pair of (macrofilter instance being called, macrofilter variant being called).
        /// </summary>
        /// <remarks>The call stack is realized with a diffrent list for efficiency (to only build it when accessed the first time).</remarks>
        public static IList<ExecutionModelLocation> Segments
        {
            get
            {
                if (IsEmpty)
                {
                    return new ExecutionModelLocation[0];
                }
                if (callStack.Count == 0)
                {
                    // Initialize with all call stack segments
                    ExecutionModelLocation current = topSegment;
                    callStack.Add(topSegment);
                    // Walks from the innermost instance outward through parent instances. It stops
                    // at the top or when a macrofilter instance has no corresponding filter
                    // instance.
                    while (current.MacrofilterInstance != null)
                    {
                        FilterInstance instance = current.MacrofilterInstance.GetCorrespondingFilterInstance();
                        if (instance == null)
                        {
                            break;
                        }
                        int executorInstanceIndex = instance.FindExecutorInstanceIndex();
                        current = new ExecutionModelLocation(current.MacrofilterInstance.ParentInstance, instance.ParentVariant, executorInstanceIndex);
                        callStack.Add(current);
                    }
                    // The walk collects inner to outer, so reversing gives the outside-to-inside
                    // order described above.
                    callStack.Reverse();
                }
                // Returns the cache itself, which the next Update or Clear empties.
                return callStack;
            }
        }
    }
}
