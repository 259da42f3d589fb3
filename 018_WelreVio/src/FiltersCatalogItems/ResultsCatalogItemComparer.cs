/*
 * Sorts search results by descending score; ties and items without a score fall back to the base
 * browsable-then-text order.
 */
using System.Collections.Generic;
using ZENLEVIO.Controls;

namespace WelreVio.FiltersCatalogItems
{
    class ResultsCatalogItemComparer : FilterCatalogItemComparer, IComparer<FiltersTreeItem>
    {
        /// <summary>
        /// Listing IComparer again makes calls through that interface reach this hiding method
        /// instead of the base one.
        /// </summary>
        public new int Compare(FiltersTreeItem x, FiltersTreeItem y)
        {
            IResultItem resultX = x as IResultItem;
            IResultItem resultY = y as IResultItem;

            if (resultX != null && resultY != null && resultX.Score != resultY.Score)
            {
                if (resultX.Score >= resultY.Score)
                    return -1;
                else
                    return 1;
            }
            return base.Compare(x, y);
        }
    }
}
