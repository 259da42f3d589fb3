/*
 * Base for placeholder tree nodes that stand in for content. Every IEditable query returns false,
 * and editing and removal do nothing. The context menu is taken from the parent node when that
 * node supplies one. The sort value is the largest possible int.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace WelreVio
{
    class ProjectExplorerDummyItem : ProjectExplorerItem, IEditable, IMenuItems, ISorter
    {
        public ProjectExplorerDummyItem(string text, ProjectExplorerTree parent) 
            : base(text, parent)
        {}
        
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

        public IEnumerable<ToolStripItem> GetMenuItems()
        {
            // Right-clicking a placeholder shows the parent's menu. A parent without IMenuItems
            // gives an empty array rather than null.
            if (ParentItem is IMenuItems parentIMenuItems)
            {
                return parentIMenuItems.GetMenuItems();
            }
            return new ToolStripItem[] {};
        }

        /// <summary>
        /// int.MaxValue is at least as large as every other SortValue.
        /// </summary>
        public int SortValue => int.MaxValue;
    }
}
