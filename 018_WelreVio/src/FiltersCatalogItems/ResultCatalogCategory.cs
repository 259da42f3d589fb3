/*
 * Search-result node for a whole category. It carries a score for result ordering and names its
 * source for the tree's "[source]" label. Its tooltip defaults to a translated "Filters category"
 * text and gains a "From: category" line when a category name was given.
 */
using WelreVio.Repository;
using global::Settings;
using ZENLEVIO.Common;

namespace WelreVio.FiltersCatalogItems
{
    internal class ResultCatalogCategory : FilterCatalogBaseItem, IResultItem
    {
        int score;
        string categoryName;
        string libraryCategoryName;

        public ResultCatalogCategory(string name, int score, string categoryName, string libraryCategoryName)
            : base(name)
        {
            this.Image = Properties.Resources.file_open_22px;

            this.score = score;
            this.categoryName = categoryName;
            this.libraryCategoryName = libraryCategoryName;
        }

        public int Score
        {
            get { return score; }
        }

        public override string ParentCategoryName
        {
            get { return categoryName; }
        }

        public override string LibraryCategoryName
        {
            get { return libraryCategoryName; }
        }

        public string ResultSourceName
        {
            get
            {
                // Prefers the parent category and falls back to the library category when the
                // parent is null or empty.
                if (!string.IsNullOrEmpty(categoryName)) return categoryName;
                return libraryCategoryName;
            }
        }

        public override string Tip
        {
            get
            {
                if (string.IsNullOrEmpty(base.Tip))
                    base.Tip = Translator.Tr("Filters category");

                // A tip assigned through the setter is kept, because the default only replaces an
                // empty value.
                if (string.IsNullOrEmpty(categoryName))
                    return base.Tip;

                // The placeholders are reordered: category "Image" with tip "Filters category"
                // yields "From: Image", a blank line, then "Filters category".
                return string.Format("{2}: {0}\r\n\r\n{1}", categoryName, base.Tip, Translator.Tr("From"));
            }
            set { base.Tip = value; }
        }
    }
}
