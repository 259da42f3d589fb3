/*
 * Common tree-item base for catalog nodes: every subclass must report the category and library
 * category it belongs to, and may pass a browsable flag through to the tree item.
 */
using ZENLEVIO.Controls;

namespace WelreVio.FiltersCatalogItems
{
    internal abstract class FilterCatalogBaseItem : FiltersTreeItem
    {
        public abstract string ParentCategoryName { get; }
        public abstract string LibraryCategoryName { get; }

        public FilterCatalogBaseItem(string text)
            : base(text)
        {
        }

        public FilterCatalogBaseItem(string text, bool browsable)
            : base(text, browsable)
        {
        }
    }
}
