/*
 * Search-result copy of a global value node. It carries a match score, keeps the original node as
 * BaseItem and reports the owning module's name as its source.
 */
using WelreVio.Program;
using ZENLEVIO.Controls;

namespace WelreVio
{
    class ProjectExplorerResultGlobalValue : ProjectExplorerExternal, IPeResultItem
    {
        public ProjectExplorerResultGlobalValue(ProjectExplorerExternal item, int score) : base(item)
        {
            Score = score;
            BaseItem = item;
        }

        public int Score { get; }

        public string ResultSourceName => ((Port)Item).ParentModule.Name;
        public FiltersTreeItem BaseItem { get; private set; }
    }
}
