/*
 * Pairs a sorted port set with a separate base port, which the constructor stores as given without
 * sorting.
 */
using System.Collections.Generic;

namespace WelreVio.Repository
{
    public class AlignedRepoPortSet : RepoPortsSet<IRepoPort>
    {
        public IRepoPort BasePort { get; private set; }

        public AlignedRepoPortSet(IRepoPort basePort, IEnumerable<IRepoPort> ports, IRepoItem parentRepoItem) : base(ports, parentRepoItem)
        {
            this.BasePort = basePort;
        }
    }
}
