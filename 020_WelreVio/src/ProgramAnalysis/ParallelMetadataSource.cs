/*
 * Treats another metadata source as one iteration of a Parallel construct by pairing it with a
 * flow condition. Port, ambiguity and variant-input queries are passed straight to the wrapped
 * source. Synchronization is only decided against another parallel source: both sides are
 * unwrapped from their parallel layers and then compared directly, passed to a single-port source,
 * or handed to the synchronization finder. Equality and hashing use the wrapped source together
 * with the condition.
 */
using System;
using System.Collections.Generic;

using WelreVio.Program;
using WelreVio.ProgramAnalysis.FlowConditions;
using WelreVio.ProgramAnalysis.MetadataSources;

namespace WelreVio.ProgramAnalysis
{
    /// <summary>
    /// Wrapper of another metadata source, that represents particular iteration of the Parallel construct.
    /// </summary>
    internal class ParallelMetadataSource : MetadataSource
    {
        /// <summary>
        /// The wrapped source; every port-related property and HasSourceInMacrofilterVariantInput
        /// read from it.
        /// </summary>
        protected readonly MetadataSource originalSource;
        /// <summary>
        /// Condition that names the iteration this wrapper stands for; it takes part in Equals,
        /// GetHashCode and ToString.
        /// </summary>
        protected readonly ParallelMetadataFlowCondition flowCondition;

        /// <summary>
        /// Both arguments are required; a null one is reported as a MetadataAnalysisException that
        /// wraps an ArgumentNullException, not as a bare ArgumentNullException.
        /// </summary>
        public ParallelMetadataSource(MetadataSource originalSource, ParallelMetadataFlowCondition flowCondition)
        {
            if (originalSource == null)
            {
                throw new MetadataAnalysisException(new ArgumentNullException("originalSource"));
            }

            if (flowCondition == null)
            {
                throw new MetadataAnalysisException(new ArgumentNullException("flowCondition"));
            }

            this.originalSource = originalSource;
            this.flowCondition = flowCondition;
        }

        /// <summary>
        /// Wrapping does not change ambiguity, so the wrapped source's value is returned unchanged.
        /// </summary>
        internal override bool IsAmbiguous { get { return originalSource.IsAmbiguous; } }

        internal override Port Port { get { return this.originalSource.Port; } }

        internal override IEnumerable<Port> AllPorts { get { return this.originalSource.AllPorts; } }

        internal MetadataSource OriginalMetadataSource { get { return this.originalSource; } }

        internal ParallelMetadataFlowCondition FlowCondition { get { return this.flowCondition; } }

        internal override bool HasSourceInMacrofilterVariantInput(Macrofilter macrofilter)
        {
            return originalSource.HasSourceInMacrofilterVariantInput(macrofilter);
        }

        /// <summary>
        /// Parallel wrappers are stripped from both sides before deciding; if stripping fails or
        /// the other side is not parallel, the answer is Unknown rather than NotSynchronized.
        /// </summary>
        internal override ArraysSynchronization FindSynchronizationWithOtherSource(
                MetadataSourceContext sourceContext,
                MetadataSourceWithContext otherMetadataSourceWithContext,
                ISynchronizationFinder synchroFinder,
                bool searchinOutsideVariantAllowed,
                bool nilSourcesSynchronizedWithEverything)
        {
            // First check if we can get the other context as a Parallel source.
            var otherSourceParallelContext = otherMetadataSourceWithContext.Source as ParallelMetadataSource;
            // Only two parallel sources are compared here; any other kind of source gives Unknown.
            if (otherSourceParallelContext == null)
            {
                return ArraysSynchronization.Unknown;
            }

            var comparingData = new MetadataSourcesComparingData(
                    this,
                    otherMetadataSourceWithContext.Source,
                    sourceContext,
                    otherMetadataSourceWithContext.Context,
                    searchinOutsideVariantAllowed,
                    nilSourcesSynchronizedWithEverything);

            var parallelSourcesComparingData = new ParallelMetadataSourceComparingData(comparingData);
            // Returns null when the two sources cannot be unwrapped into a comparable pair, and
            // that case also ends as Unknown.
            comparingData = parallelSourcesComparingData.UnwrapDataSourcesFromParallelism();
            if (comparingData == null)
            {
                return ArraysSynchronization.Unknown;
            }

            var elementaryMetadataSource1 = comparingData.Port1ArraySource as ElementaryMetadataSource;
            var elementaryMetadataSource2 = comparingData.Port2ArraySource as ElementaryMetadataSource;
            // This check runs first, so a pair of elementary sources that both sit on filter
            // instance outputs is Synchronized and never reaches the later branches; any other
            // elementary pair falls through.
            if (elementaryMetadataSource1 != null && elementaryMetadataSource2 != null)
            {
                if (elementaryMetadataSource1.Port is FilterInstanceOutput && elementaryMetadataSource2.Port is FilterInstanceOutput)
                {
                    return ArraysSynchronization.Synchronized;
                }
            }

            var custom1 = comparingData.Port1ArraySource as SinglePortMetadataSource;
            var custom2 = comparingData.Port2ArraySource as SinglePortMetadataSource;
            // When both unwrapped sources are single-port sources, the first one decides, using
            // the parent instance and macrofilter stored in the comparing data instead of the
            // contexts the caller passed in.
            if (custom1 != null && custom2 != null)
            {
                var sourceContext1 = new MetadataSourceContext(comparingData.Port1SourceParentInstance,
                                                               comparingData.Port1Macrofilter);
                var sourceWithContext2 = new MetadataSourceWithContext(custom2,
                                                                       comparingData.Port2SourceParentInstance,
                                                                       comparingData.Port2Macrofilter);
                return custom1.FindSynchronizationWithOtherSource(sourceContext1,
                                                                  sourceWithContext2,
                                                                  synchroFinder,
                                                                  comparingData.SearchingOutsideVariantAllowed,
                                                                  comparingData.NilSourcesSynchronizedWithEverything);
            }

            // Any other pair, such as a mix of source kinds, is left to the caller's finder
            // together with the unwrapped comparing data.
            return synchroFinder.FindArraySourcesSynchronization(comparingData);
        }

        public override string ToString()
        {
            return string.Format("PARALLEL. CONDITION: {0} ORIGINAL SOURCE: {1}", flowCondition, originalSource.ToString());
        }

        public override bool Equals(object obj)
        {
            var other = obj as ParallelMetadataSource;
            // Conditions are matched with CompareWithOtherCondition, while the wrapped sources are
            // compared with == and not Equals.
            return other != null ? this.flowCondition.CompareWithOtherCondition(other.flowCondition) && this.originalSource == other.originalSource : false;
        }

        public override int GetHashCode()
        {
            // Mixes both hashes with the factors 17 and 23, for example original 5 and condition 7
            // give (391 + 5) * 23 + 7 = 9115; large values wrap in the default unchecked context.
            return (17 * 23 + this.originalSource.GetHashCode()) * 23 + this.flowCondition.GetHashCode();
        }
    }
}
