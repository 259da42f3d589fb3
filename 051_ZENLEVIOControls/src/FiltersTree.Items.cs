/*
 * Flags that item positions and heights must be recomputed before next use.
 */
namespace ZENLEVIO.Controls
{
    partial class FiltersTree
    {
        private bool itemsLayoutInvalidated;
    }
}
