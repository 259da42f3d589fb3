using System;
using System.Linq;
using WelreVio.ProgramAnalysis.MetadataSources;
using WelreVio.Program;
using WelreVio.Repository;

namespace WelreVio.ProgramAnalysis.Repo {
  /// <summary>
  /// Defines a set of ports that always have same type within single filter and information is aggregated from input that is selected using
  /// a special method.
  /// </summary>
  public class CumulativeSingleFilterSynchroRepoPortsSet : RepoPortsSet<IRepoPort> {
    #region Constructors

    /// <summary>
    /// Initializes the CumulativeSingleFilterSynchroRepoPortsSet.
    /// </summary>
    /// <param name="ports">Ports of the set: at least two non-array inputs and exactly one array output.</param>
    /// <param name="parentRepoItem">Parent repo item</param>
    public CumulativeSingleFilterSynchroRepoPortsSet(System.Collections.Generic.IEnumerable<IRepoPort> ports, IRepoItem parentRepoItem)
      : base(ports, parentRepoItem) {
        // Inputs and outputs are told apart only by the "in" and "out" name prefixes. A port with
        // neither prefix is ignored by these checks.
        IRepoPort[] ins = Ports.Where(p => p.Name.StartsWith("in")).ToArray();
        IRepoPort[] outs = Ports.Where(p => p.Name.StartsWith("out")).ToArray();
        int insLenght = ins.Length, outLenght = outs.Length;
        if (insLenght < 2 || outLenght != 1) {
          throw new ArgumentException("Cumulative Ports Set has to contain at least two inputs and exactly one output.", nameof(ports));
        }

        // All inputs must be scalars that feed the single array output.
        if (ins.Any(i => i.Type.IsArray)) {
          throw new ArgumentException("Array inputs not supported (for now) in Cumulative Ports Set.", nameof(ports));
        }

        // Single() is safe here because the count check above ensures exactly one output.
        if (!outs.Single().Type.IsArray) {
          throw new ArgumentException("Output of Cumulative Ports Set has to be array.", nameof(ports));
        }
      }
    #endregion

    #region Methods

    /// <summary>
    /// Builds the repo ports from the tag's string value.
    /// </summary>
    /// <param name="synchronizedPorts">The tag string value.</param>
    /// <param name="repoItem">The repository item.</param>
    /// <param name="inputs">The inputs.</param>
    /// <param name="outputs">The outputs.</param>
    /// <returns>
    /// The object.
    /// </returns>
    /// <exception cref="System.ArgumentException">
    /// Thrown when the ports do not form a valid cumulative set.
    /// </exception>
    public static CumulativeSingleFilterSynchroRepoPortsSet FromPortsTagString (
      string synchronizedPorts, IRepoItem repoItem, System.Collections.Generic.IList<IRepoInput> inputs, System.Collections.Generic.IList<IRepoOutput> outputs) {
      // Port names are parsed the same way as for single-filter sets. The constructor's checks
      // then apply, so a malformed tag throws ArgumentException.
      return new CumulativeSingleFilterSynchroRepoPortsSet(SingleFilterSynchroRepoPortsSet.GetPortsFromTagString(synchronizedPorts, repoItem, inputs, outputs).ToArray(), repoItem);
    }
    /// <summary>
    /// Determines whether given port is in a set of ports considered for synchronization.
    /// </summary>
    /// <remarks>
    /// Could be port that is not connected at all.
    /// </remarks>
    /// <param name="filterInstanceInput">Port that will be checked.</param>
    /// <returns>True if port is for synchronization, false otherwise.</returns>
    public bool IsPortUsedInArraySyncAnalysis(FilterInstanceInput filterInstanceInput) {
      // Matches any port in the set by name, including outputs, even though it is called with
      // inputs.
      return this.Ports.Any(port => port.Name == filterInstanceInput.Name);
    }

    internal CumulativeMetadataSource GetMetadataSource(FilterInstanceOutput outputPort) {
      return new CumulativeMetadataSource(outputPort, this);
    }

    #endregion
  }
}
