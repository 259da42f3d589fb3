/*
 * Search-result copy of a user type node that carries a match score and the original node as
 * BaseItem. It reports no source module name.
 */
using TallaRo;
using ZENLEVIO.Controls;
using WelreVio.Program;
using WelreVio.Repository;

namespace WelreVio
{
    class ProjectExplorerResultUserTypeItem : ProjectExplorerUserTypeItem, IPeResultItem
    {
        public ProjectExplorerResultUserTypeItem(ProjectExplorerUserTypeItem item, int score) : base(item)
        {
            Score = score;
            BaseItem = item;
        }

        public int Score { get; }
        public FiltersTreeItem BaseItem { get; private set; }

        public string ResultSourceName => null;
    }
}
