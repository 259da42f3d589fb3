/*
 * Port set whose ports are repo outputs, with a separate set of related inputs kept alongside
 * them. It replaces the base parallel source with a ParallelSynchroInputsSetDataSource built from
 * an elementary source on the first output and a ParallelSynchroInputsSetCondition.
 */
using System.Linq;
using WelreVio.ProgramAnalysis.FlowConditions;
using WelreVio.ProgramAnalysis.MetadataSources;
using WelreVio.Program;
using WelreVio.Repository;

namespace WelreVio.ProgramAnalysis.Repo {
  /// <summary>
  /// Defines a set of ports that can have different metadata output only
  /// if elements are for the same iteration.
  /// </summary>
  /// <remarks>
  /// Not take any part in parallel synchronization.
  /// </remarks>
  public class ParallelSynchroInputsSet :
    ParallelFiltersSynchroRepoPortsSetGeneric<IRepoOutput> {
    public ParallelSynchroInputsSet(System.Collections.Generic.IEnumerable<IRepoOutput> synchroOutputs, IRepoItem parentRepoItem, System.Collections.Generic.IEnumerable<IRepoInput> inputsSet)
      : base(synchroOutputs, parentRepoItem) {
      // The inputs are copied into an array once, so later enumeration, for example in ToString,
      // does not rerun a lazy sequence.
      this.InputsSet = inputsSet.ToArray();
    }

    public System.Collections.Generic.IEnumerable<IRepoInput> InputsSet { get; }

    public override MetadataSource GetMetadataSource(IMetadataSourceLibrary metadataSourceLibrary, FilterInstance filterInstance) {
      // Only the first output is used; an empty ports set makes First throw.
      IRepoOutput theOnlyPort = this.Ports.First();
      FilterInstanceOutput filterInstanceOutput = filterInstance.FindOutput(theOnlyPort);
      return new ElementaryMetadataSource(filterInstanceOutput);
    }

    public override string ToString() {
      return this.ParentRepoItem.Name + "; Outs: " + string.Join(",", Ports.Select((p) => p.Name)) + "; CondInps: " + string.Join(",", InputsSet.Select((i) => i.Name));
    }

    public override int GetHashCode () {
      // The hash depends only on the parent repo item, so all sets from the same item share a hash
      // code.
      return this.ParentRepoItem.GetHashCode();
    }

    internal override ParallelMetadataFlowCondition CreateParallelMetadataFlowCondition(FilterInstance filterInstance, FilterInstanceOutput filterOutput,
      IMetadataSourceLibrary metadataSourceLibrary) {
      return new ParallelSynchroInputsSetCondition(this, filterOutput, metadataSourceLibrary);
    }

    /// <summary>
    /// This override skips the base check that the output belongs to the set and always builds the
    /// synchro-inputs source.
    /// </summary>
    internal override ParallelMetadataSource CreateParallelSource(FilterInstanceOutput filterOutput, IMetadataSourceLibrary metadataSourceLibrary) {
      FilterInstance filterInstance = filterOutput.ParentFilter;
      return new ParallelSynchroInputsSetDataSource(
        GetMetadataSource(metadataSourceLibrary, filterInstance),
        (ParallelSynchroInputsSetCondition)CreateParallelMetadataFlowCondition(filterInstance, filterOutput, metadataSourceLibrary));
    }
  }
}
