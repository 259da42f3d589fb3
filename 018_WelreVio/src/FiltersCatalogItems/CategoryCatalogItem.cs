/*
 * A browsable catalog node for one filter category that reports back the category name and library
 * category name it was built with.
 */
using WelreVio.Repository;
using global::Settings;

namespace WelreVio.FiltersCatalogItems
{
    internal class CategoryCatalogItem : FilterCatalogBaseItem
    {
        private string categoryName;
        private string libraryCategoryName;

        /// <summary>
        /// Passing true as the browsable flag sorts this node ahead of filter leaves, which pass
        /// false, under FilterCatalogItemComparer.
        /// </summary>
        public CategoryCatalogItem(string name, string categoryName, string libraryCategoryName)
            : base(name, true)
        {
            this.categoryName = categoryName;
            this.libraryCategoryName = libraryCategoryName;
        }

        public override string ParentCategoryName
        {
            get { return categoryName; }
        }

        public override string LibraryCategoryName
        {
            get { return libraryCategoryName; }
        }
    }
}
