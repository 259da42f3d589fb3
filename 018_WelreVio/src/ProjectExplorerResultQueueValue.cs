/*
 * Search-result copy of a queue node. It carries a match score, keeps the original node as
 * BaseItem and names the owning module as its source.
 */
using WelreVio.Program;
using ZENLEVIO.Controls;

namespace WelreVio
{
    class ProjectExplorerResultQueueValue : ProjectExplorerQueue, IPeResultItem
    {
        public ProjectExplorerResultQueueValue(ProjectExplorerQueue item, int score) : base(item)
        {
            Score = score;
            BaseItem = item;
        }

        public int Score { get; }

        public string ResultSourceName => ((Port)Item).ParentModule.Name;
        public FiltersTreeItem BaseItem { get; private set; }
    }
}
