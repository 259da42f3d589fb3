using System.Collections.Generic;
using System.Linq;
using TallaRo.Results;

namespace TallaRo.Controls
{
    /// <summary>
    /// Column with the editors of a validated observer's limit (<see cref="ILimitable"/>).
    /// </summary>
    public class LimitsColumn : ElementsGridColumn
    {
        private static IResultLimit GetLimit(IGridRow row) => (row.RowDescription.Observer as ILimitable)?.Limit;

        /// <summary>
        /// Rows that can be validated and whose observer has a limit.
        /// </summary>
        protected override bool IsRowSupported(IGridRow row)
        {
            return !row.RowDescription.IsEmpty && row.RowDescription.CanValidate && GetLimit(row)?.Presenter != null;
        }

        protected internal override IEnumerable<CellElement> GetCellElements(IGridRow row)
        {
            return IsRowSupported(row) ? GetLimit(row).Presenter.CellElements : Enumerable.Empty<CellElement>();
        }
    }
}
