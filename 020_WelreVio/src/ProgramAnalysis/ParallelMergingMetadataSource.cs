/*
 * Merges the metadata of parallel sources that meet at one filter instance output, and judges
 * array synchronization against another such source. Two instances are equal when their ports are
 * equal. Synchronization is only reported as known between sources whose filters share a
 * repository type: components are paired by position and the synchronization finder is asked about
 * each pair.
 */
using WelreVio.Program;
using WelreVio.ProgramAnalysis.MetadataSources;
using WelreVio.Repository;
using System.Collections.Generic;
using System.Linq;
using System.Text;


namespace WelreVio.ProgramAnalysis
{
    class ParallelMergingMetadataSource : MergingMetadataSource
    {
        public ParallelMergingMetadataSource(IEnumerable<ParallelMetadataSource> components, FilterInstanceOutput commonPort)
            : base(components.ToList<MetadataSource>(), commonPort)
        {
        }

        /// <summary>
        /// Repository item of the filter owning the common port; the constructor takes that port as
        /// a FilterInstanceOutput, which the cast relies on.
        /// </summary>
        public IRepoItem RepoItem { get { return ((FilterInstanceOutput)CommonPort).ParentFilter.FilterType; } }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder("PARALLEL MERGING. ");
            sb.Append(base.ToString());
            return sb.ToString();
        }

        public override bool Equals(object obj)
        {
            ParallelMergingMetadataSource o = obj as ParallelMergingMetadataSource;
            // Equality looks at Port alone, so the component lists are not compared.
            return o != null && Port == o.Port;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        internal override ArraysSynchronization FindSynchronizationWithOtherSource(MetadataSourceContext sourceContext,
            MetadataSourceWithContext otherMetadataSourceWithContext,
            ISynchronizationFinder synchroFinder,
            bool searchinOutsideVariantAllowed,
            bool nilSourcesSynchronizedWithEverything)
        {
            ParallelMergingMetadataSource other = otherMetadataSourceWithContext.Source as ParallelMergingMetadataSource;
            // Any other kind of source, including a null one, gives Unknown.
            if (other == null)
            {
                return ArraysSynchronization.Unknown;
            }

            if (RepoItem != other.RepoItem)
            {
                return ArraysSynchronization.Unknown;
            }

            // Components are paired by index, and the first pair that is not Synchronized decides
            // the result. For example, if pair 0 is Synchronized and pair 1 is Unknown, Unknown is
            // returned without checking pair 2. With no components the result is Synchronized.
            for (int i = 0; i < Components.Count; i++)
            {
                MetadataSource thisComponent = Components[i];
                MetadataSource otherComponent = other.Components[i];

                MetadataSourcesComparingData comparingData = new MetadataSourcesComparingData(
                    thisComponent, otherComponent, sourceContext, otherMetadataSourceWithContext.Context, searchinOutsideVariantAllowed, false);

                ArraysSynchronization synchroState = synchroFinder.FindArraySourcesSynchronization(comparingData);
                if (synchroState != ArraysSynchronization.Synchronized)
                {
                    return synchroState;
                }
            }

            return ArraysSynchronization.Synchronized;
        }
    }
}
