using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using WelreVio.Program;

namespace WelreVio.ProgramAnalysis.Repo {
  /// <summary>
  /// Class holding collection of ports.
  /// Currently only incapsulation of List(IPort) to provide unique types at runtime.
  /// </summary>
  [DebuggerDisplay("{ToDebugString()} ({GetType().Name, nq})")]
  public class GenericPortsSet<T> : IEnumerable<T> where T : Port{
    /// <summary>
    /// Always holds a read-only list. Each change builds a new list, so lists handed out earlier
    /// through Ports or an enumerator keep their contents.
    /// </summary>
    private IList<T>ports; 

    #region Constructors

    public GenericPortsSet() {
      this.ports = new List<T>(0).AsReadOnly();
    }

    public GenericPortsSet(System.Collections.Generic.IEnumerable<T> ports) {
      // Copies the source, so later changes to the caller's sequence do not affect the set.
      this.ports = ports.ToList().AsReadOnly();
    }
    #endregion

    #region Properties

    public IList<T> Ports {
      get { return this.ports; }
    }
    #endregion

    /// <summary>Gets the count of ports.</summary>
    public int Count {
      get { return this.ports.Count; }
    }

    public T this[int key] {
      get { return this.ports[key]; }
    }

    public static GenericPortsSet<T> CreateSinglePortSet(T port) {
      return new GenericPortsSet<T>(new T[] { port });
    }

    #region Methods

    /// <summary>
    /// Provides the enumerator for ports.
    /// </summary>
    /// <returns>
    /// The collection of ports.
    /// </returns>
    public IEnumerator<T> GetEnumerator () {
      return this.ports.GetEnumerator();
    }
    #endregion

    public void AddIfNotContains (T port) {
      // Uses the type's default equality, not name matching. Each Add still copies the whole list.
      if (!this.ports.Contains(port)) {
        this.Add(port);
      }
    }

    public void Add (T port) {
      List<T> newPorts = new List<T>(this.ports);
      newPorts.Add(port);
      this.ports = newPorts.AsReadOnly();
    }

    public void AddRange (IEnumerable<T> portsToAdd) {
      List<T> newPorts = new List<T>(this.ports);
      newPorts.AddRange(portsToAdd);
      this.ports = newPorts.AsReadOnly();
    }

    /// <summary>
    /// Returns how many ports were removed, as List.RemoveAll does. The list is replaced even when
    /// the count is 0.
    /// </summary>
    public int RemoveAll (Predicate<T> match) {
      List<T> newPorts = new List<T>(this.ports);
      int result = newPorts.RemoveAll(match);
      this.ports = newPorts.AsReadOnly();
      return result;
    }

    public string ToDebugString () {
      return string.Format("[{0}]: {1}", this.ports.Count, string.Join("; ", this.ports.Select(p => p.FullLocationDescription)));
    }


    #region Explicit interface implementations

    /// <summary>
    /// Provides the enumerator for ports.
    /// </summary>
    /// <returns>
    /// The collection of ports.
    /// </returns>
    IEnumerator IEnumerable.GetEnumerator () {
      return this.GetEnumerator();
    }
    #endregion
  }
}
