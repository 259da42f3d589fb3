/*
 * Event data carrying one repository item, which only this class can set.
 */
using System;
using WelreVio.Repository;
namespace WelreVio
{
    public class RepoItemEventArgs : EventArgs
    {
        public IRepoItem RepoItem { get; private set; }
        public RepoItemEventArgs(IRepoItem repoItem)
        {
            this.RepoItem = repoItem;
        }
    }
}
