/*
 * Search-result version of a filter leaf that adds a score and a source label, preferring the
 * parent category over the library category.
 */
using WelreVio.Repository;
using global::Settings;
using ZENLEVIO.Common;

namespace WelreVio.FiltersCatalogItems
{
    internal class ResultCatalogItem : FilterCatalogItem, IResultItem
    {
        int score;

        public ResultCatalogItem(IRepoItem repoItem, int score)
            : base(repoItem)
        {
            this.score = score;
        }
        
        public int Score
        {
            get { return score; }
        }

        public string ResultSourceName
        {
            get
            {
                if (!string.IsNullOrEmpty(ParentCategoryName)) return ParentCategoryName;
                return LibraryCategoryName;
            }
        }

        public override string Tip
        {
            // Puts a translated "From: <category>" line and a blank line before the lazily
            // generated description from FilterCatalogItem.
            get { return string.Format("{2}: {0}\r\n\r\n{1}", RepoItem.Category, base.Tip, Translator.Tr("From")); }
            set { base.Tip = value; }
        }
    }
}
