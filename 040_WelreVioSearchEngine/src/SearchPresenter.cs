/*
 * Keeps the current search results, the selection within them, and the narrowing of those results
 * by category and phrase. SetResults must come first: it stores the full list as the unfiltered
 * source and publishes it through the model, raising ItemsChanged. FilterResults rebuilds the
 * visible list from that stored source, so repeated filtering never compounds. Selection moves by
 * index with wrap-around and raises SelectionChanged only when there are items.
 */
namespace WelreVio.SearchEngine
{
    using System;
    using System.Collections.Generic;
    using WelreVio.Program;
    using System.Linq;

    internal class SearchPresenter : ISearchPresenter
    {
        private readonly ISearchModel model;
        /// <summary>
        /// Full list from the last SetResults; FilterResults always starts from this, never from
        /// the currently shown Items.
        /// </summary>
        private IList<ModelElementHost> notFilteredResults;

        private int selectedIndex;

        public event Action SelectionChanged;

        public event Action ItemsChanged;

        public SearchParameters SearchParameters { get; private set; }

        public IList<string> MatchedKeys { get; private set; }

        public ModelElementHost SelectedItem => Items[SelectedIndex];

        public IList<ModelElementHost> Items
        {
            get => model.SearchResults;

            // Stores the list in the model before notifying, so the model already holds the new
            // list when ItemsChanged handlers run.
            private set
            {
                model.SearchResults = value;
                ItemsChanged?.Invoke();
            }
        }

        public int SelectedIndex
        {
            get => selectedIndex;

            private set
            {
                selectedIndex = value;
                // The index is stored even for an empty list, but SelectionChanged is raised only
                // if there is at least one item.
                if (Items.Any()) SelectionChanged?.Invoke();
            }
        }

        public SearchPresenter()
        {
            this.model = new SearchModel();
        }

        private bool IfElementContains(ModelElementHost item, string phrase)
        {
            // Case-insensitive substring test on both the friendly name and the details text; a
            // match in either is enough.
            return item.GetFriendlyName().ToLower().Contains(phrase.ToLower()) ||
                   item.GetDetailsInfo().ToLower().Contains(phrase.ToLower());
        }


        public void SetResults(IList<ModelElementHost> items, IList<string> searchingKeys, SearchParameters paramters)
        {
            this.SearchParameters = paramters;
            this.MatchedKeys = searchingKeys;
            this.notFilteredResults = items;
            Items = items;
        }

        public void ChangeSelection(bool ifNext)
        {
            // Steps one forward or back and leaves wrap-around to the index overload.
            ChangeSelection(SelectedIndex + (ifNext ? 1 : -1));
        }

        public void ChangeSelection(int index)
        {
            if (Items == null) return;
            // Out-of-range indexes wrap: with 5 items, 5 becomes 0 and -1 becomes 4.
            if (index >= Items.Count) SelectedIndex = 0;
            else if (index < 0) SelectedIndex = Items.Count - 1;
            else SelectedIndex = index;
        }


        public void FilterResults(FiltersParameters parameters)
        {
            // A set, so an element that matches several enabled categories appears once, for
            // example a ParameterPortal that is both a global parameter and a labeled object.
            var data = new HashSet<ModelElementHost>();

            // With no prior SetResults, or an empty result, Items is left unchanged and
            // ItemsChanged is not raised.
            if (notFilteredResults == null || !notFilteredResults.Any()) return;

            if (parameters.Filters)
            {
                data.UnionWith(notFilteredResults.Where(x => x.Type == ProgramElementType.FilterInstance));
            }

            if (parameters.Macros)
            {
                data.UnionWith(notFilteredResults.Where(x => x.IsAnyOf(ProgramElementType.Macrofilter,
                    ProgramElementType.MacrofilterVariant)));
            }

            if (parameters.QueueParameters)
            {
                // Queue category: queues themselves, ports whose parent filter is a queue access
                // block, and queue access block filter instances.
                data.UnionWith(notFilteredResults.Where(x =>
                    x.Type == ProgramElementType.Queue ||
                    (x.IsPort && x.Port is IFilterInstancePort
                                  {
                                      ParentFilter.FilterType.FilterKind: Repository
                                                                              .FilterKind.QueueAccessBlock
                                  }) ||
                    (x.Type == ProgramElementType.FilterInstance && x.FilterInstance.FilterType.FilterKind ==
                        Repository.FilterKind.QueueAccessBlock)));
            }


            if (parameters.GlobalParameters)
            {
                data.UnionWith(notFilteredResults.Where(x => x.IsAnyOf(ProgramElementType.GlobalParameter,
                                                                       ProgramElementType.ParameterPortal) ||
                                                             (x.IsPort && x.Port is IFilterInstancePort { ParentFilter.FilterType.FilterKind: Repository.FilterKind.ParameterAccessBlock }) ||
                                                             (x.Type == ProgramElementType.FilterInstance && x.FilterInstance.FilterType.FilterKind ==
                                                                 Repository.FilterKind.ParameterAccessBlock)));
            }

            if (parameters.Ports)
            {
                // Ports category: filter instances, macrofilters and queues that have ports, plus
                // the input and output port elements themselves.
                data.UnionWith(notFilteredResults.Where(x=> x is ModelElementHost { Type: ProgramElementType.FilterInstance, AreThereAnyPorts: true } or { Type: ProgramElementType.Macrofilter, AreThereAnyPorts:true } or { Type: ProgramElementType.Queue, AreThereAnyPorts: true } || x.IsAnyOf(ProgramElementType.FilterInstanceInput, ProgramElementType.FilterInstanceOutput)));
            }

            if (parameters.UserTypes)
            {
                data.UnionWith(notFilteredResults.Where(x => x.Type == ProgramElementType.UserType));
            }

            if (parameters.Labeledobjs)
            {
                data.UnionWith(notFilteredResults.Where(x => x.IsAnyOf(ProgramElementType.DataConnectionSource,
                                                                       ProgramElementType.ParameterPortal)));
            }

            if (parameters.Registers)
            {
                data.UnionWith(notFilteredResults.Where(x => x.Type == ProgramElementType.MacrofilterRegister));
            }

            // The phrase narrows the union of all enabled categories; with no category enabled the
            // result is empty whatever the phrase.
            if (!string.IsNullOrEmpty(parameters.Phrase)) data.RemoveWhere(x => !IfElementContains(x, parameters.Phrase));
            // Sorted by friendly name because the hash set has no useful order; assigning Items
            // raises ItemsChanged, while the selected index is not reset.
            Items = data.OrderBy(x => x.GetFriendlyName()).ToList();
        }
    }
}
