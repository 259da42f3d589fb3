using System;
using TallaRo.Controls;

namespace TallaRo.Results
{
    /// <summary>
    /// The expected values of a validated result, edited in the grid through its presenter.
    /// </summary>
    public interface IResultLimit
    {
        /// <summary>
        /// Asked before a change; a handler returning false vetoes it.
        /// </summary>
        event Func<bool> CanChange;

        event Action<IResultLimit> Changed;

        LimitPresenter Presenter { get; }

        bool IsEmpty { get; }

        /// <summary>
        /// Builds the presenter's cell elements again from the value.
        /// </summary>
        void InvalidatePresenter();

        /// <summary>
        /// The limit as text of a port attribute.
        /// </summary>
        string ToAttributeContent();
    }

    /// <summary>
    /// An observer with a limit.
    /// </summary>
    public interface ILimitable
    {
        IResultLimit Limit { get; }
    }
}
