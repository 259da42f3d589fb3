/*
 * Lookup contract over repository items, which can be enumerated or found by name.
 */
using System.Collections.Generic;

namespace WelreVio.Repository
{
    public interface IRepository
    {
        IRepoItem FindItem(string name);
        IEnumerable<IRepoItem> Items { get; }
    }
}
