/*
 * Reruns a prepared list of filters one step at a time. A subclass fills Filters inside
 * OnSynchronize, and each DoRerunStep call reruns the next entry through Executor.Rerun. The first
 * DoRerunStep call raises the desync flag on every entry of DesynchronizationFilters and then
 * synchronizes; later calls only advance the position. An exception, a PROCESS_ERROR status or
 * reaching the end of the list sets IsFinished, and after that DoRerunStep does nothing.
 * CreateFilterItem builds the entries and returns null for filters that are not to be rerun.
 */
using System;
using System.Collections.Generic;
using WelreVio.Program;
using ZENLEVIO.Common;
using static ZENLEVIO.Common.Executor;

namespace WelreVio.Execution
{
    internal abstract class BaseRerunableElement
    {
        [System.Diagnostics.DebuggerDisplay("Index {" + nameof(Location) + ".ExecutorInstanceIndex} - {" + nameof(FilterHandle) + "}")]
        public class FilterItem
        {
            public IntPtr FilterHandle;
            public ExecutionRawLocation Location;
        }

        public string ParentMacro { get; protected set; }

        private readonly List<FilterItem> filters = new List<FilterItem>();
        public List<FilterItem> Filters => filters;

        private readonly List<FilterItem> desynchronizationFilters = new List<FilterItem>();
        public List<FilterItem> DesynchronizationFilters => desynchronizationFilters;

        /// <summary>
        /// A value of -1 means not yet synchronized; after synchronization it is the index of the
        /// next filter in Filters to rerun.
        /// </summary>
        private int rerunPosition = -1;

        private Exception lastRerunError;
        public Exception LastRerunError => lastRerunError;

        private ProcessStatus lastRerunStatus = ProcessStatus.PROCESS_END;
        public ProcessStatus LastRerunStatus => lastRerunStatus;

        private bool isFinished;
        public bool IsFinished => isFinished;

        private FilterItem lastRerunFilter;
        public FilterItem LastRerunFilter => lastRerunFilter;

        /// <summary>
        /// The base version returns false, so elements never merge unless a subclass overrides
        /// this.
        /// </summary>
        public virtual bool TryMergeWith(BaseRerunableElement other)
        {
            return false;
        }

        protected abstract void OnSynchronize();

        public bool Synchronize()
        {
            // OnSynchronize runs at most once: a finished element, or one whose position is
            // already 0 or more, returns false without calling it again.
            if (isFinished || rerunPosition >= 0)
                return false;

            try
            {
                OnSynchronize();
            }
            catch (Exception e)
            {
                // A failed synchronization finishes the element, so the desync flags are not
                // raised again on later steps.
                lastRerunError = e;
                isFinished = true;
                return false;
            }

            rerunPosition = 0;
            // An empty list finishes the element at once, but the call still reports success.
            if (filters.Count == 0)
                isFinished = true;
            return true;
        }

        public void DoRerunStep()
        {
            if (isFinished)
                return;

            if (rerunPosition < 0)
            {
                foreach (FilterItem item in DesynchronizationFilters)
                    Executor.SetDesyncFilterFlag(item.FilterHandle, item.Location.MacrofilterInstanceIndex, true);

                // On failure the cause stays in LastRerunError and the element is already
                // finished.
                if (!Synchronize())
                    return;
            }

            try
            {
                if (rerunPosition >= 0 && rerunPosition < filters.Count)
                {
                    // Post-increment: with three filters, the third step reads index 2 and moves
                    // the position to 3, so IsFinished is set before that last rerun runs.
                    FilterItem item = filters[rerunPosition++];
                    lastRerunFilter = item;

                    if (rerunPosition >= filters.Count)
                        isFinished = true;

                    // A null entry or a zero handle uses up a step without rerunning, and
                    // LastRerunStatus keeps the previous value.
                    if (item != null && item.FilterHandle != IntPtr.Zero)
                    {
                        ProcessStatus status = Executor.Rerun(item.FilterHandle, item.Location.MacrofilterInstanceIndex);
                        if (status == ProcessStatus.PROCESS_ERROR)
                            isFinished = true;
                        lastRerunStatus = status;
                    }
                }
            }
            catch (Exception e)
            {
                lastRerunError = e;
                isFinished = true;
            }
        }


        /// <summary>
        /// The initialize-section check comes before the null check on macroInstance, so such a
        /// filter yields null even when macroInstance is null. Only filters whose stored result has
        /// a status other than unknown, inactive or aborted are returned, and skipped ones only
        /// when acceptSkipped is true.
        /// </summary>
        protected static FilterItem CreateFilterItem(FilterInstance filter, MacrofilterInstance macroInstance, bool acceptSkipped)
        {
            if (filter == null)
                throw new ArgumentNullException(nameof(filter));

            // break execution in initialize section is not supported
            if (filter.ParentSection.IsInitialize)
                return null;

            if (macroInstance == null)
                throw new ArgumentNullException(nameof(macroInstance));

            // filters in embedded or ghost macros cannot be reruned
            if (filter.ParentVariant == null || filter.ExecutorInstancePtr == IntPtr.Zero || macroInstance.IsGhostInstance || macroInstance.ExecutorId < 0)
                return null;

            // filters that can not be rerun are not reruned
            if (filter.IsEffectivelyDisabled || !filter.FilterType.CanRerun)
                return null;

            StaticRepoItem filterRepoItem = macroInstance.GetFilterStaticItem(filter, false);
            if (filterRepoItem == null || filterRepoItem.ExecutionResults == InstanceExecutionResult.Empty)
                return null;

            ItemStatus itemStatus = filterRepoItem.ExecutionResults.Status;
            if (itemStatus == ItemStatus.UNKNOWN_STATUS || itemStatus == ItemStatus.INACTIVE || itemStatus == ItemStatus.ABORTED)
                return null;

            if (!acceptSkipped && itemStatus == ItemStatus.SKIPPED)
                return null;

            return new FilterItem
                   {
                       FilterHandle = filter.ExecutorInstancePtr,
                       Location = new ExecutionRawLocation(macroInstance, filter),
                   };
        }
    }
}
