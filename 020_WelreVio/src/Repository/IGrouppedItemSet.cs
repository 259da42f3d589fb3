using System.Collections.Generic;

namespace WelreVio.Repository
{
    /// <summary>
    /// Interface for item repositories with logically grouped data.
    /// </summary>
    public interface IGrouppedItemSet
    {
        /// <summary>
        /// Gets list of repository items.
        /// </summary>
        IList<IRepoItemsSet> Items { get; }
    }
}
