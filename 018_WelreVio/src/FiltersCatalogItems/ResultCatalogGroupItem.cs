/*
 * Search-result node that wraps an existing group node together with the group member that
 * matched, plus its score. Text, image, elements and the source label come from the wrapped group.
 * DefaultItem, GroupName and both category properties come from the matched item instead of the
 * group's own default.
 */
using System.Collections.Generic;
using WelreVio.Repository;
using ZENLEVIO.Controls;
using ZENLEVIO.Common;

namespace WelreVio.FiltersCatalogItems
{
    internal class ResultCatalogGroupItem : FilterCatalogBaseItem, IResultItem, IRepoItemsSet
    {
        private readonly int score;
        private readonly FilterCatalogGroupItem group;
        /// <summary>
        /// The matched member, returned by DefaultItem; ParentCategoryName and LibraryCategoryName
        /// need it to be non-null.
        /// </summary>
        private readonly IRepoItem suggest;

        public ResultCatalogGroupItem(FilterCatalogGroupItem group, IRepoItem suggest, int score)
            : base(group.Text)
        {
            this.Image = group.Image;
            this.group = group;
            this.score = score;
            this.suggest = suggest;
        }

        public IRepoItem Suggest
        {
            get { return suggest; }
        }

        public FilterCatalogGroupItem Group
        {
            get { return group; }
        }

        public int Score
        {
            get { return score; }
        }

        public string ResultSourceName
        {
            get
            {
                if (!string.IsNullOrEmpty(group.ParentCategoryName))
                    return group.ParentCategoryName;
                return group.LibraryCategoryName;
            }
        }

        public override string Tip
        {
            get
            {
                // The tip still follows the group's own default member, not the suggested one, and
                // is empty for a group with no members.
                if (group.DefaultItem != null)
                    return Translator.Tr(group.DefaultItem.Group.GroupTip);
                return "";
            }
            set {  }
        }

        public IRepoItem DefaultItem
        {
            get { return suggest; }
        }

        public IList<IRepoItem> Elements
        {
            // Returns the same read-only view the group exposes, so members added to the group
            // later show up here too.
            get { return group.Elements; }
        }

        public string GroupName
        {
            get
            {
                return DefaultItem == null ? null : DefaultItem.Group.Name;
            }
        }

        public override string ParentCategoryName
        {
            get { return DefaultItem.Category; }
        }

        public override string LibraryCategoryName
        {
            get { return DefaultItem.LibraryCategoryName; }
        }
    }
}
