using System.Linq;
using WelreVio.ProgramAnalysis.MetadataSources;
using WelreVio.Program;
using WelreVio.Repository;

namespace WelreVio.ProgramAnalysis.Repo {
  /// <summary>
  /// Trivial implementation of parallel filters synchronization.
  /// User ports should be marked with SynchronizedPorts tag
  /// and its type should be classifiable and element
  /// type of input type.
  /// </summary>
  public class ParallelFiltersSynchroRepoPortsSet : ParallelFiltersSynchroRepoPortsSetGeneric<IRepoPort> {
    #region Constructors

    public ParallelFiltersSynchroRepoPortsSet(System.Collections.Generic.IEnumerable<IRepoPort> ports, IRepoItem parentRepoItem)
      : base(ports, parentRepoItem) {
    }
    #endregion

    /// <summary>
    /// Null when the set has no input port.
    /// </summary>
    public virtual IRepoInput FirstInput {
      get { return this.Ports.FirstOrDefault(p => p is IRepoInput) as IRepoInput; }
    }

    public override MetadataSource GetMetadataSource(IMetadataSourceLibrary metadataSourceLibrary, FilterInstance filterInstance) {
      // Metadata follows the set's first port. If the library has no source for it, an elementary
      // source on that port is used.
      IRepoPort theOnlyPort = this.Ports.First();
      Port theOnlyInstancePort = filterInstance.FindPort(theOnlyPort.Name);
      return metadataSourceLibrary.GetMetadataSource(theOnlyInstancePort) ??
        new ElementaryMetadataSource(theOnlyInstancePort);
    }
  }
}
