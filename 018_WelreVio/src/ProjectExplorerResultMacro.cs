/*
 * Search-result copy of a macro node that holds a match score and the original node. Update
 * refreshes the caption and the icon from the macro. The source name is the macro's parent module.
 */
using TallaRo;
using WelreVio.Program;
using ZENLEVIO.Controls;

namespace WelreVio
{
    class ProjectExplorerResultMacro : ProjectExplorerMacro, IPeResultItem
    {
        readonly int score;
        public ProjectExplorerResultMacro(ProjectExplorerMacro item, int score) : base(item)
        {
            this.score = score;
            BaseItem = item;
        }

        /// <summary>
        /// Re-reads the name and the 16-pixel icon so that the result stays in step with the macro
        /// it shows.
        /// </summary>
        public void Update()
        {
            Text = Item.Name;
            if (BaseItem is ProjectExplorerMacro)
            {
                Image = (BaseItem as ProjectExplorerMacro).Item.Icon16;
            }
        }

        public int Score => score;
        public string ResultSourceName => Item.ParentModule.Name;
        public FiltersTreeItem BaseItem { get; private set; }
    }
}
