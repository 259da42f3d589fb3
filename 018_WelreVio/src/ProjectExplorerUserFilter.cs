/*
 * Tree node for a native user filter from the repository, labelled with the filter's name and,
 * when present, its icon, and showing its generated description as a tooltip. Its context menu
 * offers adding an instance to the program and finding usages. Both actions are passed to the
 * tree's info provider. Editing, removal and adding program elements are all disabled.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TallaRo;
using WelreVio.Repository;
using WelreVio.Resources;
using ZENLEVIO.Controls;
using ZENLEVIO.Common;
using Translator = ZENLEVIO.Common.Translator;

namespace WelreVio
{
    class ProjectExplorerUserFilter : ProjectExplorerItem, IMenuItems, IEditable, ISorter
    {
        public NativeFilterRepoItem UserRepoItem => userRepoItem;

        private readonly NativeFilterRepoItem userRepoItem;

        public ProjectExplorerUserFilter(NativeFilterRepoItem userRepoItem, ProjectExplorerTree parent)
            : base(userRepoItem.Name, false, parent)
        {
            this.userRepoItem = userRepoItem;
            // A null icon leaves the node's default image unchanged.
            if (this.userRepoItem.Icon16 != null)
            {
                Image = this.userRepoItem.Icon16;
            }
        }
        
        /// <summary>
        /// Copy used by search results. It shares the same repository item and info provider, but
        /// unlike the primary constructor it doesn't assign Image.
        /// </summary>
        public ProjectExplorerUserFilter(ProjectExplorerUserFilter projectExplorerUserFilter)
            : base(projectExplorerUserFilter.userRepoItem.Name, false, projectExplorerUserFilter.InfoProvider)
        {
            userRepoItem = projectExplorerUserFilter.userRepoItem;
        }

        /// <summary>
        /// Generated from the repository item each time the tooltip is read.
        /// </summary>
        public override string Tip => userRepoItem.GenerateDescriptionTip();

        public IEnumerable<ToolStripItem> GetMenuItems()
        {
            var res = new List<ToolStripItem>();
            
            res.AddRange(new ToolStripItem[]
            {
                new ToolStripMenuItem(Translator.Tr("Add to Program"), null, MenuItemAddToProgramClick),
                new ToolStripMenuItem(Translator.Tr("Find Instances..."), MacrofiltersNavigator.find_instance, MenuItemFindInstancesClick)
            });

            return res;
        }

        private void MenuItemAddToProgramClick(object sender, EventArgs e)
        {
            InfoProvider.OnAddFilterInstance(userRepoItem);
        }

        private void MenuItemFindInstancesClick(object sender, EventArgs e)
        {
            // Usages are searched by the filter's name string, not by the repository item itself.
            InfoProvider.OnFindItemUsages(userRepoItem.Name);
        }

        public bool CanEdit()
        {
            return false;
        }

        public bool CanRemove()
        {
            return false;
        }

        public void EditProperties()
        {

        }

        public bool CanAddProgramElements()
        {
            return false;
        }

        public void Remove()
        {
        }

        /// <summary>
        /// A fixed 301, compared with the library node's 2 and the placeholders' int.MaxValue.
        /// </summary>
        public int SortValue => 301;
    }
}
