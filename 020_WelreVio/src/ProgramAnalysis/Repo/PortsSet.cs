using WelreVio.Program;

namespace WelreVio.ProgramAnalysis.Repo {
  /// <summary>
  /// Class holding collection of ports. Currently only incapsulation of List(IPort)
  /// to provide unique types at runtime.
  /// </summary>
  public class PortsSet : GenericPortsSet<Port> {
    /// <summary>
    /// Non-generic set of plain ports with its own runtime type.
    /// </summary>
    public PortsSet(System.Collections.Generic.IEnumerable<Port> ports) : base(ports) {
    }
  }
}
