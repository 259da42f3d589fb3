/*
 * Search-result entry for a user filters library node. It takes the node's caption at construction
 * and stores the node both as BaseItem and as the typed UserFiltersLibraryItem. It has no source
 * name.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using WelreVio.Properties;
using ZENLEVIO.Controls;

namespace WelreVio
{
    class ProjectExplorerResultUserFiltersLibrary : FiltersTreeItem, IPeResultItem, IMenuItems
    {
        readonly int score;
        public ProjectExplorerResultUserFiltersLibrary(ProjectExplorerUserFiltersLibraryItem item, int score) : base(item.Text)
        {
            this.score = score;
            BaseItem = item;
            UserFiltersLibraryItem = item;
        }

        public int Score => score;
        public ProjectExplorerUserFiltersLibraryItem UserFiltersLibraryItem { get; private set; }
        public FiltersTreeItem BaseItem { get; private set; }
        public string ResultSourceName => null;
        
        public IEnumerable<ToolStripItem> GetMenuItems()
        {
            if (BaseItem is ProjectExplorerUserFiltersLibraryItem item)
            {
                // GetMenuItems is virtual, so a wrapped not-built library node supplies its own
                // overridden menu here.
                return item.GetMenuItems();
            }
            return new ToolStripItem[] { };
        }
    }
}
