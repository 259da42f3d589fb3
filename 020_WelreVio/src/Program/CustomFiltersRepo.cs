/*
 * Singleton repository holding a fixed list of block templates: an expression template, read and
 * write global parameter access items, the queue operation items and the comment block. The list
 * is built once in the private constructor, made read-only, and then served by Items and searched
 * by FindItem.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using WelreVio.Repository;

namespace WelreVio.Program
{
    public class CustomFiltersRepo : IRepository
    {
        private IList<CustomFilterType> templates;

        #region Singleton

        private CustomFiltersRepo ()
        {
            var customFilters = new List<CustomFilterType>();
            
            // get templates for Program-related filters
            var exprFilter = new ExpressionRepoTemplate("Empty Formula");
            customFilters.Add(exprFilter);
            // Read and Write give two separate items of the same class.
            customFilters.Add( new GlobalParameterAccessRepoItem( GlobalParameterAccessBlockKind.Read ) );
            customFilters.Add( new GlobalParameterAccessRepoItem( GlobalParameterAccessBlockKind.Write ) );
            customFilters.Add(new QueuePushRepoItem(null));
            customFilters.Add(new QueuePopRepoItem(null));
            customFilters.Add(new QueueSizeRepoItem(null));
            customFilters.Add(new QueuePeekRepoItem(null));
            customFilters.Add(new QueueFlushRepoItem(null));
            customFilters.Add(new QueuePop_TimeoutRepoItem(null));
            customFilters.Add(new QueuePeek_TimeoutRepoItem(null));

            var sticky = new CommentBlockRepoItem();
            customFilters.Add(sticky);

            // The read-only wrapper stops callers from changing the list through Items.
            templates = customFilters.AsReadOnly();
        }

        public IRepoItem FindItem(string name)
        {
            // Linear scan returning the first template whose Name matches exactly, or null.
            foreach (var t in templates)
            {
                if (t.Name == name)
                    return t;
            }
            return null;
        }

        public IEnumerable<IRepoItem> Items
        {
            get { return templates; }
        }

		[SuppressMessage("Microsoft.Naming", "CA1804:RemoveUnusedLocals")]
		private static CustomFiltersRepo instance;

        public static CustomFiltersRepo Instance
        {
            get
            {
                // Built on first access and reused afterwards.
                if (instance == null)
                    instance = new CustomFiltersRepo ();
                return instance;
            }
        }

        #endregion
    }
}
