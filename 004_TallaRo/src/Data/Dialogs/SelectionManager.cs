/*
 * Tracks a current element and a set of selected elements over the provider's list, optionally
 * narrowed by a filter predicate. Filter updates intersect the selection with the filtered list,
 * and SelectElement and SelectMultipleElements reject elements outside it. Each change of current
 * element raises CurrentElementChanged, then CurrentIndexChanged with the position in the
 * unfiltered list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TallaRo.Data.Dialogs
{
    class SelectionManager : ISelectionManagerReadOnly
    {
        IElementsProvider elementsProvider;
        IElement currentElement;
        HashSet<IElement> selectedElements = new HashSet<IElement>();
        List<IElement> filteredElements = new List<IElement>();
        Func<IElement, bool> filter;

        /// <summary>
        /// Empty handlers let the events be invoked without null checks.
        /// </summary>
        public event Action<IElement> CurrentElementChanged = a => { };
        public event Action<int> CurrentIndexChanged = a => { };

        public SelectionManager(IElementsProvider elementsProvider)
        {
            this.elementsProvider = elementsProvider;
        }

        public void SetElementsProvider(IElementsProvider elementsProvider)
        {
            this.elementsProvider = elementsProvider;
            // Drops the filter but keeps current and selected elements, raising no events.
            filter = null;
            filteredElements = elementsProvider.GetElements().ToList();
        }

        public IElement CurrentElement
        {
            get { return currentElement; }
            set
            {
                // Resets the selection to just this element, or empties it for null.
                selectedElements.Clear();
                if (value != null)
                    selectedElements.Add(value);
                SetCurrentElementAndNotify(value);
            }
        }

        public int CurrentElementIndex { get { return elementsProvider.GetElements().FindIndex(el => el == currentElement); } }

        public IEnumerable<IElement> SelectedElements { get { return selectedElements; } }
        public IEnumerable<IElement> FilteredElements { get { return filteredElements; } }

        public void SetFilter(Func<IElement, bool> newFilter)
        {
            filter = newFilter;
            UpdateFilteredElements();
        }

        public Func<IElement, bool> GetFilter()
        {
            return filter;
        }

        public void UpdateFilteredElements(bool updateCurrentElement = true)
        {
            filteredElements = elementsProvider.GetElements().Where(filter ?? (e => true)).ToList();
            selectedElements.IntersectWith(filteredElements);
            // The current element moves to the first remaining selected one, or null; e.g.
            // selected {A, B} with A current and a filter rejecting A makes B current.
            if (updateCurrentElement && !filteredElements.Contains(currentElement))
            {
                SetCurrentElementAndNotify(FirstSelectedElement());
            }
        }

        public bool IsFiltered()
        {
            return filter != null;
        }

        public int AllElementsCount
        {
            get { return elementsProvider.GetElements().Count; }
        }

        public bool IsElementSelected { get { return currentElement != null; } }

        private void SetCurrentElementAndNotify(IElement element)
        {
            // Setting the same element again raises nothing.
            if (currentElement != element)
            {
                currentElement = element;
                CurrentElementChanged(currentElement);
                CurrentIndexChanged(elementsProvider.GetElements().FindIndex(el => el == element));
            }
        }

        public void SelectElement(IElement element, bool selected)
        {
            if (!filteredElements.Contains(element))
                throw new InvalidOperationException("Trying to select not existing or filtered-out element");
            if (selected)
                selectedElements.Add(element);
            else
                selectedElements.Remove(element);
            // The current element follows the first selected element in provider order, not the
            // one just toggled.
            SetCurrentElementAndNotify(FirstSelectedElement());
        }

        public void SelectMultipleElements(HashSet<IElement> toSelect)
        {
            if (!toSelect.IsSubsetOf(filteredElements))
                throw new InvalidOperationException("Trying to select not existing or filtered-out element");
            // The set is stored by reference, so a caller changing it later changes the selection.
            selectedElements = toSelect;
            SetCurrentElementAndNotify(FirstSelectedElement());
        }


        public void SelectMultipleElements(IEnumerable<IElement> toSelect)
        {
            var set = new HashSet<IElement>();
            foreach (var el in toSelect)
                set.Add(el);
            SelectMultipleElements(set);
        }

        public IElement FirstSelectedElement()
        {
            // Scans the full list, so order comes from the provider, not the hash set.
            return elementsProvider.GetElements().FirstOrDefault(e => selectedElements.Contains(e));
        }

        public IElement LastSelectedElement()
        {
            return elementsProvider.GetElements().LastOrDefault(e => selectedElements.Contains(e));
        }

        public void SelectElementAt(int index)
        {
            // Indexes the unfiltered list, so it can pick an element the filter hides.
            CurrentElement = elementsProvider.GetElements()[index];
        }

        public int FindElementIndex(IElement element)
        {
            return elementsProvider.GetElements().FindIndex(el => el == element);
        }

        public int[] GetFilteredItemsIndexes(Predicate<IElement> predicate)
        {
            // Returns positions in the unfiltered list whose element matches, ignoring the current
            // filter.
            return
                elementsProvider.GetElements().Select((el, i) => new Tuple<IElement, int>(el, i))
                .Where(t => predicate(t.Item1))
                .Select(t => t.Item2)
                .ToArray();
        }
    }
}
