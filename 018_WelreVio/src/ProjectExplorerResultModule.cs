/*
 * Search-result entry standing in for a module node. It copies the node's caption once at
 * construction, shows a folder-open icon and has no source name. It forwards context menu requests
 * to the original module node.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using WelreVio.Properties;
using ZENLEVIO.Controls;

namespace WelreVio
{
    class ProjectExplorerResultModule : FiltersTreeItem, IPeResultItem, IMenuItems
    {
        readonly int score;
        /// <summary>
        /// The caption is a snapshot, so later renames of the module node aren't reflected here.
        /// </summary>
        public ProjectExplorerResultModule(ProjectExplorerModuleItem item, int score) : base(item.Text)
        {
            this.score = score;
            Image = Properties.Resources.file_open_22px;
            BaseItem = item;
            Module = item;
        }

        public int Score => score;
        public ProjectExplorerModuleItem Module { get; private set; }
        public FiltersTreeItem BaseItem { get; private set; }
        public string ResultSourceName => null;

        public IEnumerable<ToolStripItem> GetMenuItems()
        {
            return Module.GetMenuItems();
        }
    }
}
