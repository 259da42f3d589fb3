/*
 * Contract for a named group of repository items that exposes its elements and a default item.
 */
using System.Collections.Generic;

namespace WelreVio.Repository
{
    public interface IRepoItemsSet
    {
        IList<IRepoItem> Elements { get; }
        IRepoItem DefaultItem { get; }
        string GroupName { get; }
    }
}
