/*
 * Orders tree items so browsable ones come first, negating the bool comparison because false sorts
 * before true, then by culture-aware text comparison.
 */
using System.Collections.Generic;
using ZENLEVIO.Controls;

namespace WelreVio.FiltersCatalogItems
{
    class FilterCatalogItemComparer : IComparer<FiltersTreeItem>
    {
        public int Compare(FiltersTreeItem x, FiltersTreeItem y)
        {
            int sub;
            sub = x.IsBrowsable.CompareTo(y.IsBrowsable);
            if (sub != 0)
                return -sub;
            return x.Text.CompareTo(y.Text);
        }
    }
}
