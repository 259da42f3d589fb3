/*
 * Combines several repositories behind one IRepository. FindItem returns the first match in
 * constructor-argument order, and Items lists every child's items in that same order.
 */
using System.Collections.Generic;

namespace WelreVio.Repository
{
	public class RepositoriesHub : IRepository
	{
		private IList<IRepository> repositories;
		public RepositoriesHub(params IRepository[] repositories)
		{
			this.repositories = System.Array.AsReadOnly(repositories);
		}
		public IList<IRepository> ChildRepositories => repositories;
		public IRepoItem FindItem(string name)
		{
			foreach (IRepository repo in repositories)
			{
				IRepoItem item = repo.FindItem(name);
				if (item != null)
					return item;
			}
			return null;
		}
		public IEnumerable<IRepoItem> Items
		{
			get
			{
				foreach (var repo in repositories)
				{
					foreach (var item in repo.Items)
						yield return item;
				}
			}
		}
	}
}
