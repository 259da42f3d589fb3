using System;
using System.Collections.Generic;
using WelreVio.Repository;
using WelreVio.Program;


namespace WelreVio.ProgramAnalysis
{
    /// <summary>
    /// Compares <see cref="FilterInstanceOutput"/> to allow list sorting
    /// </summary>
    public class FilterOutputsComparer : IComparer<FilterInstanceOutput>
    {
        /// <summary>
        /// Compares <see cref="FilterInstanceOutput"/> objects
        /// </summary>
        /// <remarks>First list displayed configured ports, then default outputs ordered by output port order,
        /// then generated forked outputs (sorted by output port order and property)
        /// </remarks>
        public int Compare(FilterInstanceOutput x, FilterInstanceOutput y)
        {
            if (x == null && y == null)
                return 0;
            if (x == null)
                return -1;
            if (y == null)
                return 1;

            // Invalid ports keep their position in the filter's output list.
            if (!x.IsValid && !y.IsValid)
                return x.ParentFilter.Outputs.IndexOf(x).CompareTo(y.ParentFilter.Outputs.IndexOf(y));
            if(!x.IsVirtual && !y.IsVirtual)
                return x.ParentFilter.Outputs.IndexOf(x).CompareTo(x.ParentFilter.Outputs.IndexOf(y));

            // Positions are read from x's filter; the comparer assumes both outputs belong to the
            // same filter.
            var parentFilter = x.ParentFilter;

            // Virtual outputs are grouped under the real output they derive from, in that output's
            // position.
            var parentPropertyIndexX = parentFilter.Outputs.IndexOf(parentFilter.FindOutput(x.PropertyBaseName));
            var parentPropertyIndexY = parentFilter.Outputs.IndexOf(parentFilter.FindOutput(y.PropertyBaseName));
            if(parentPropertyIndexX != parentPropertyIndexY)
                return parentPropertyIndexX.CompareTo(parentPropertyIndexY);
            if (x.IsVirtual != y.IsVirtual)
                return x.IsVirtual ? 1 : -1;

            if (x.Property == y.Property)
                return 0;

            // The parent output's type, concretized by the filter's type parameter, drives the
            // property order inside one group.
            var baseType = StructAnalyzer.GetBasePortType(
                parentFilter
                    .Outputs[parentPropertyIndexX]
                    .OutputType
                    .Type,
                parentFilter.TypeParam);

            return StructOutputAnalyzer.CompareProperties(baseType, x.Property.ToString(), y.Property.ToString());
        }
    }

    /// <summary>
    /// Compares <see cref="FilterInstanceInput"/> to allow list sorting
    /// </summary>
    public class FilterInputsComparer : IComparer<FilterInstanceInput>
    {
        /// <summary>
        /// Compares <see cref="FilterInstanceInput"/> objects
        /// </summary>
        /// <remarks>First list displayed configured ports, then default inputs ordered by input port order,
        /// then generated forked inputs (sorted by input port order and property)
        /// </remarks>
        public int Compare(FilterInstanceInput x, FilterInstanceInput y)
        {
            if (x == null && y == null)
                return 0;
            if (x == null)
                return -1;
            if (y == null)
                return 1;
            // Invalid inputs keep their list order among themselves but sort after all valid
            // inputs.
            if(!x.IsValid && !y.IsValid)
                return x.ParentFilter.Inputs.IndexOf(x).CompareTo(x.ParentFilter.Inputs.IndexOf(y));
            if(!x.IsValid)
                return 1;
            if(!y.IsValid)
                return -1;
            if(!x.IsVirtual && !y.IsVirtual)
                return x.ParentFilter.Inputs.IndexOf(x).CompareTo(x.ParentFilter.Inputs.IndexOf(y));
            // Real inputs come before virtual ones when only one of the pair is virtual.
            if (x.IsVirtual != y.IsVirtual)
            {
                if (x.IsVirtual)
                    return 1;
                return -1;
            }

            var parentFilter = x.ParentFilter;

            // Virtual inputs are grouped by the position of the input they derive from, then
            // ordered by their sort value.
            var parentPropertyIndexX = parentFilter.Inputs.IndexOf(parentFilter.FindInput(x.PropertyBaseName));
            var parentPropertyIndexY = parentFilter.Inputs.IndexOf(parentFilter.FindInput(y.PropertyBaseName));
            if(parentPropertyIndexX != parentPropertyIndexY)
                return parentPropertyIndexX.CompareTo(parentPropertyIndexY);

            var xValue = StructInputAnalyzer.GetSortValue(x);
            var yValue = StructInputAnalyzer.GetSortValue(y);

            return xValue.CompareTo(yValue);
        }

    }

}
