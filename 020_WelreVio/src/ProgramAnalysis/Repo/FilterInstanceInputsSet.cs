using System.Collections.Generic;
using WelreVio.Program;

namespace WelreVio.ProgramAnalysis.Repo {
  /// <summary>
  /// Class holding collection of ports.
  /// Currently only incapsulation of List(IPort) to provide unique types at runtime.
  /// </summary>
  internal class FilterInstanceInputsSet : GenericPortsSet<FilterInstanceInput> {
    /// <summary>
    /// Typed subclass so that input sets can be told apart from other port sets by runtime type.
    /// </summary>
    public FilterInstanceInputsSet() {
    }

    public FilterInstanceInputsSet(IEnumerable<FilterInstanceInput> inputs) : base(inputs) {
    }
  }
}
