/*
 * Abstract base for port sets that tie a filter's outputs to parallel metadata flow. Subclasses
 * supply the metadata source. CreateParallelSource pairs that source with a flow condition to form
 * a ParallelMetadataSource. By default the flow condition depends on the filter type, and no input
 * takes part in array-sync analysis unless a subclass overrides that.
 */
using System;
using System.Linq;
using WelreVio.ProgramAnalysis.FlowConditions;
using WelreVio.Program;
using WelreVio.Repository;

namespace WelreVio.ProgramAnalysis.Repo {
  public abstract class ParallelFiltersSynchroRepoPortsSetGeneric<T> : RepoPortsSet<T> where T : IRepoPort {
    protected ParallelFiltersSynchroRepoPortsSetGeneric(System.Collections.Generic.IEnumerable<T> ports, IRepoItem parentRepoItem)
      : base(ports, parentRepoItem) {
    }

    public abstract MetadataSource GetMetadataSource(IMetadataSourceLibrary metadataSourceLibrary, FilterInstance filterInstance);

    public virtual bool IsPortUsedInArraySyncAnalysis(FilterInstanceInput filterInstanceInput) {
      return false;
    }

    internal virtual ParallelMetadataFlowCondition CreateParallelMetadataFlowCondition(FilterInstance filterInstance,
      FilterInstanceOutput filterOutput, IMetadataSourceLibrary metadataSourceLibrary) {
      return new FilterParallelMetadataFlowCondition(filterInstance.FilterType, filterOutput);
    }

    internal virtual ParallelMetadataSource CreateParallelSource(FilterInstanceOutput filterOutput, IMetadataSourceLibrary metadataSourceLibrary) {
      FilterInstance filterInstance = filterOutput.ParentFilter;
      // Only an output whose repo name belongs to this set is accepted. Any other output causes a
      // MetadataAnalysisException that wraps an ApplicationException.
      if (Ports.Any(p => p.Name == filterOutput.OutputType.Name)) {
        // The metadata source and the flow condition are created separately; both use the virtual
        // hooks, so subclasses can change either one.
        MetadataSource metadataSource = GetMetadataSource(metadataSourceLibrary, filterInstance);
        ParallelMetadataFlowCondition tmpMdFlowCondition =
          CreateParallelMetadataFlowCondition(filterInstance, filterOutput, metadataSourceLibrary);
        return new ParallelMetadataSource(metadataSource, tmpMdFlowCondition);
      } else {
        throw new MetadataAnalysisException(new ApplicationException("Can't create parallel source for given output."));
      }
    }
  }
}
