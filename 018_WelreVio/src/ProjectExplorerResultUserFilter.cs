/*
 * Search-result copy of a user filter node that adds a match score and keeps the original as
 * BaseItem. User filters have no source module, so ResultSourceName is null.
 */
using TallaRo;
using ZENLEVIO.Controls;
using WelreVio.Program;
using WelreVio.Repository;

namespace WelreVio
{
    class ProjectExplorerResultUserFilter : ProjectExplorerUserFilter, IPeResultItem
    {
        readonly int score;
        public ProjectExplorerResultUserFilter(ProjectExplorerUserFilter item, int score) : base(item)
        {
            this.score = score;
            BaseItem = item;
        }

        public int Score => score;
        public FiltersTreeItem BaseItem { get; private set; }
        public string ResultSourceName => null;
        
    }
}
