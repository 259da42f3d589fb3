/*
 * Read-only view of a selection over elements: the current element, the selected and filtered
 * sets, the active filter, and a change event for the current element.
 */
using System;
using System.Collections.Generic;

namespace TallaRo.Data.Dialogs
{
    public interface ISelectionManagerReadOnly
    {
        IElement CurrentElement { get; }
        IEnumerable<IElement> SelectedElements { get; }
        IEnumerable<IElement> FilteredElements { get; }

        bool IsFiltered();
        Func<IElement, bool> GetFilter();

        int AllElementsCount { get; }
        bool IsElementSelected { get; }

        IElement FirstSelectedElement();
        IElement LastSelectedElement();

        event Action<IElement> CurrentElementChanged;
    }
}
