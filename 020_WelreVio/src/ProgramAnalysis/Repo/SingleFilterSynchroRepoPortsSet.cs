/*
 * Models one filter's group of repository ports whose arrays must share a size, built from a
 * space-separated port-name string. Ports are classified by name prefix only: "in" means input,
 * and "out" or "diag" means output. The set supports membership and containment checks, and it can
 * derive new sets by excluding ports, by dropping ports that are not arrays after generic
 * instantiation, or by merging in extra ports. Equality compares the parent item and the ports as
 * unordered sets.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using WelreVio.Program;
using WelreVio.Repository;

namespace WelreVio.ProgramAnalysis.Repo
{
    [DebuggerDisplay("{ToString()} ({GetType().Name, nq})")]
    public class SingleFilterSynchroRepoPortsSet : RepoPortsSet<IRepoPort>
    {
        public SingleFilterSynchroRepoPortsSet(IEnumerable<IRepoPort> ports, IRepoItem parentRepoItem): base(ports, parentRepoItem)
        {
        }

        public bool ContainsAnyInput => this.Ports.Any(p => p.Name.StartsWith("in"));

        public bool ContainsAnyOutput => this.Ports.Any(p => p.Name.StartsWith("out") || p.Name.StartsWith("diag"));

        /// <summary>
        /// The prefix filter is combined with OfType, so a port counts only when its name prefix
        /// and its interface agree.
        /// </summary>
        public IEnumerable<IRepoInput> Inputs => this.Ports.Where(p => p.Name.StartsWith("in")).OfType<IRepoInput>();

        public IEnumerable<IRepoOutput> Outputs => this.Ports.Where(p => p.Name.StartsWith("out") || p.Name.StartsWith("diag")).OfType<IRepoOutput>();

        public IEnumerable<IRepoOutput> OutputsDiagnostic => this.Ports.Where(p => p.Name.StartsWith("diag")).OfType<IRepoOutput>();

        public IEnumerable<IRepoOutput> OutputsRegular => this.Ports.Where(p => p.Name.StartsWith("out")).OfType<IRepoOutput>();

        public static SingleFilterSynchroRepoPortsSet FromPortsTagString(string synchronizedPorts, IRepoItem repoItem, IList<IRepoInput> inputs, IList<IRepoOutput> outputs)
        {
            return new SingleFilterSynchroRepoPortsSet(GetPortsFromTagString(synchronizedPorts, repoItem, inputs, outputs).ToArray(), repoItem);
        }

        public SingleFilterSynchroRepoPortsSet Clone()
        {
            return new SingleFilterSynchroRepoPortsSet(this.Ports, this.ParentRepoItem);
        }

        public bool ContainsAnyOfPorts(IEnumerable<IRepoPort> ports)
        {
            return this.Ports.Intersect(ports).Any();
        }

        public bool ContainsOtherSet(SingleFilterSynchroRepoPortsSet other)
        {
            return other.Ports.All(op => Ports.Contains(op));
        }

        public bool ContainsPort(IRepoPort port)
        {
            return Ports.Contains(port);
        }

        public bool ContainsPort(string portName)
        {
            return this.Ports.Any(repoPort => repoPort.Name == portName);
        }

        /// <summary>
        /// Returns null rather than an empty set when every port is excluded. Callers must handle
        /// null.
        /// </summary>
        public SingleFilterSynchroRepoPortsSet CreateNewSetExcludingPorts(IEnumerable<IRepoPort> portsToExclude)
        {
            var newPorts = this.Ports.Except(portsToExclude).ToArray();

            return newPorts.Length > 0 ? new SingleFilterSynchroRepoPortsSet(newPorts, this.ParentRepoItem) : null;
        }

        /// <summary>
        /// Non-generic ports are always kept. A generic port is kept only if concretizing it with
        /// instantiationType gives an array, quasi-array or array-convertible type. With
        /// Uninstantiated, every generic port is dropped. For example, ports in1 (generic) and out1
        /// (fixed) give a set with only out1. If no ports remain, the result is null.
        /// </summary>
        public SingleFilterSynchroRepoPortsSet CreateSetWithRemovedNonArrayPortsArterInstantiation(PinDataType instantiationType, DataTypeConversionsProvider conversionsProvider)
        {
            if (!instantiationType.IsValid)
            {
                throw new ArgumentException("Invalid data type", nameof(instantiationType));
            }

            var newPorts = new List<IRepoPort>();
            foreach (var repoPort in this.Ports)
            {
                if (repoPort.Type.IsGeneric)
                {
                    PinDataType instantiatedType = null;
                    if (instantiationType != PinDataType.Uninstantiated)
                    {
                        instantiatedType = repoPort.Type.TryConcretize(instantiationType);
                    }

                    if (instantiatedType != null && instantiatedType.IsArrayQuasiArrayOrAutoConvertableToArray(conversionsProvider))
                    {
                        newPorts.Add(repoPort);
                    }
                }
                else
                {
                    newPorts.Add(repoPort);
                }
            }

            if (newPorts.Count < 1)
                return null;

            return new SingleFilterSynchroRepoPortsSet(newPorts.ToArray(), this.ParentRepoItem);
        }

        /// <summary>
        /// Order and duplicates are ignored: {in1, out1} equals {out1, in1, out1} when both sets
        /// have the same parent. The parent is compared by reference.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as SingleFilterSynchroRepoPortsSet;
            if (other == null)
                return false;

            if (this.ParentRepoItem != other.ParentRepoItem)
                return false;

            return !this.Ports.Except(other.Ports).Any() && !other.Ports.Except(this.Ports).Any();
        }

        public override int GetHashCode()
        {
            // Hashing by parent alone agrees with Equals, because equal sets always share a
            // parent.
            return ParentRepoItem.GetHashCode();
        }

        /// <summary>
        /// The base set never claims an input. Derived set types can override this to take part in
        /// IsInputUsedInArraySyncAnalysis.
        /// </summary>
        public virtual bool IsPortUsedInArraySyncAnalysis(FilterInstanceInput filterInstanceInput)
        {
            return false;
        }

        public void MergePorts(IRepoPort[] portsToMerge)
        {
            // Union keeps the existing ports first and skips ports already present, so merging is
            // idempotent.
            this.Ports = this.Ports.Union(portsToMerge).ToArray();
        }

        public override string ToString()
        {
            return $"Ports({Ports.Length}): {string.Join(", ", Ports.Select(port => port.Name))}. Parent: {this.ParentRepoItem.Name}.";
        }

        /// <summary>
        /// Splits on single spaces, with no bracket trimming, and needs at least two tokens. For
        /// example, "in1 out1" gives [in1, out1]. An unknown name makes First throw
        /// InvalidOperationException, and an unknown prefix throws ApplicationException.
        /// </summary>
        public static IEnumerable<IRepoPort> GetPortsFromTagString(string synchronizedPorts, IRepoItem repoItem, IList<IRepoInput> inputs, IList<IRepoOutput> outputs)
        {
            var result = new List<IRepoPort>();
            var portsArray = synchronizedPorts.Split(' ');
            if (portsArray.Length < 2)
            {
                throw new InvalidOperationException("Too few synchronized ports in filter " + repoItem.Name);
            }

            foreach (var port in portsArray)
            {
                if (port.StartsWith("in"))
                {
                    var input = inputs.First(inp => inp.Name == port);
                    result.Add(input);
                }
                else if (port.StartsWith("out") || port.StartsWith("diag"))
                {
                    var output = outputs.First(outp => outp.Name == port);
                    result.Add(output);
                }
                else
                {
                    throw new ApplicationException("Unknown port kind in array synchronization information");
                }
            }

            return result;
        }
    }
}
