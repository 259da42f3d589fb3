/*
 * Base for an item's port collection, sorted once at construction: names starting "in" come first,
 * then "out", then the rest, each group by name. For example, size, outA, inB and inA become inA,
 * inB, outA, size.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace WelreVio.Repository
{
    [DebuggerDisplay("{ToString()} ({GetType().Name, nq})")]
    public abstract class RepoPortsSet<T> where T : IRepoPort
    {
        private T[] ports;
        private readonly IRepoItem parentRepoItem;


        public IRepoItem ParentRepoItem
        {
            get { return parentRepoItem; }
        }

        public T[] Ports
        {
            get { return ports; }
            // Subclasses can replace the array, and no reordering is applied to it then.
            protected set { ports = value; }
        }

        public RepoPortsSet(IEnumerable<T> ports, IRepoItem parentRepoItem)
        {
            Ports = (from port in ports
                     orderby port.Name.StartsWith("in") ? 0 : (port.Name.StartsWith("out") ? 1 : 2), port.Name
                     select port).ToArray();
            this.parentRepoItem = parentRepoItem;
        }
    }
}
