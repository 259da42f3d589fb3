/*
 * Orders control outputs by their HMIPortPropertyAttribute SortingOrder, then by
 * PortDisplayNameComparison on their names.
 */
using System.Collections.Generic;

namespace HMI.Design.Data
{
    // compares outputs by sorting order, then by name
    class ControlOutputComparer : IComparer<ControlOutput>
    {
        #region IComparer<ControlOutput> Members

        public int Compare(ControlOutput x, ControlOutput y)
        {
            // Outputs without the attribute get int.MaxValue, so they sort after attributed ones,
            // and ties fall back to name order.
            int xIndex = x.PortAttribute != null ? x.PortAttribute.SortingOrder : int.MaxValue;
            int yIndex = y.PortAttribute != null ? y.PortAttribute.SortingOrder : int.MaxValue;
            if (xIndex < yIndex)
                return -1;
            if (xIndex > yIndex)
                return 1;
            return PortDisplayNameComparison.CompareNames(x.Name, y.Name);
        }

        #endregion
    }
}
