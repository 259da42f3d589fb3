/*
 * Catalog leaf that wraps one repository item; its display name and icon come from that item, and
 * its tooltip is generated from the item on first read and then cached.
 */
using WelreVio.Repository;
using global::Settings;

namespace WelreVio.FiltersCatalogItems
{
    internal class FilterCatalogItem : FilterCatalogBaseItem
    {
        IRepoItem repoItem;

        public FilterCatalogItem(IRepoItem repoItem)
            : base(DataHelper.VisualizeFilterName(repoItem), false)
        {
            this.repoItem = repoItem;
            base.Tip = null; // auto-generate description later
            if (repoItem.Icon16 != null)
                this.Image = repoItem.Icon16;
        }

        public IRepoItem RepoItem { get { return repoItem; } }

        public override string ParentCategoryName
        {
            get { return repoItem == null ? null : repoItem.Category; }
        }

        public override string LibraryCategoryName
        {
            get { return repoItem == null ? null : repoItem.LibraryCategoryName; }
        }

        public override string Tip
        {
            get
            {
                // A null or empty stored tip triggers generation, so the description is built once
                // and reused. The setter below discards any assigned value.
                if (string.IsNullOrEmpty(base.Tip))
                    base.Tip = repoItem.GenerateDescriptionTip();

                return base.Tip;
            }
            set { }
        }
    }
}
