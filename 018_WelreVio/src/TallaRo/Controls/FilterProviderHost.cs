/*
 * Wraps one of three repository shapes (a single item, an item set, or a grouped set) in a value
 * type so one field can hold any of them. Each constructor rejects null, so only the default
 * struct value is empty. The typed accessors throw InvalidOperationException for another shape, so
 * callers should check Type first. The section checks flatten sets and groups to their items and
 * test whether any item has the given default section.
 */
using System;
using System.Diagnostics;
using System.Linq;

using WelreVio.Program;
using WelreVio.Repository;

namespace TallaRo.Controls
{
    [DebuggerDisplay("{DebugDisplay,nq}")]
    public struct FilterProviderHost
    {
        /// <summary>
        /// Null only in default(FilterProviderHost), since every constructor throws on null.
        /// </summary>
        private readonly object item;


        public bool IsEmpty => item == null;
        public IRepoItem RepoItem => item as IRepoItem ?? throw new InvalidOperationException();
        public IRepoItemsSet RepoItemSet => item as IRepoItemsSet ?? throw new InvalidOperationException();
        public IGrouppedItemSet GrouppedItemSet => item as IGrouppedItemSet ?? throw new InvalidOperationException();

        public FilterProviderHostType Type
        {
            get
            {
                // Cases are tested in order, so an object implementing several interfaces reports
                // the first match, e.g. RepoItem over ItemSet.
                switch (item)
                {
                    case null:
                        return FilterProviderHostType.Unknown;

                    case IRepoItem _:
                        return FilterProviderHostType.RepoItem;

                    case IRepoItemsSet _:
                        return FilterProviderHostType.ItemSet;

                    case IGrouppedItemSet _:
                        return FilterProviderHostType.GrouppedItemSet;

                    default:
                        return FilterProviderHostType.Unknown;

                }
            }
        }


        public bool IsAquisitionItem => IsRepoItemDefaultForSection(item, MacrofilterVariantSectionType.Acquire);
        public bool IsInitializationItem => IsRepoItemDefaultForSection(item, MacrofilterVariantSectionType.Initialize);


        /// <summary>
        /// True when any contained repo item's DefaultSection equals section; a null item, an
        /// unknown shape or a set with no elements gives false.
        /// </summary>
        private static bool IsRepoItemDefaultForSection(object item, MacrofilterVariantSectionType section)
        {
            switch (item)
            {
                case IRepoItem repoItem:
                    return IsRepoItemDefaultForSection(repoItem);

                case IRepoItemsSet repoItemSet:
                    return repoItemSet.Elements.Any(IsRepoItemDefaultForSection);

                case IGrouppedItemSet grouppedItemSet:
                    // Flattens the elements of every set in the group, so a group of sets holding
                    // three and zero items checks three items.
                    return grouppedItemSet.Items.SelectMany(set => set.Elements).Any(IsRepoItemDefaultForSection);

                default:
                    return false;
            }

            // This local function captures section so that Any can take it as a method group.
            bool IsRepoItemDefaultForSection(IRepoItem repoItem) => repoItem.DefaultSection == section;
        }

        public string DebugDisplay
        {
            get
            {
                switch (item)
                {
                    case IRepoItem repoItem:
                        return repoItem.Name;

                    case IRepoItemsSet repoItemSet:
                        return repoItemSet.GroupName;

                    case IGrouppedItemSet grouppedItemSet:
                        // Shows the first set's group name, or blank when there are no sets,
                        // followed by the total count of sets.
                        return $"Group {grouppedItemSet.Items.FirstOrDefault()?.GroupName} ({grouppedItemSet.Items.Count} more)";

                    default:
                        return "Empty";
                }
            }
        }

        public FilterProviderHost(IRepoItem repoItem)
        {
            item = repoItem ?? throw new ArgumentNullException(nameof(repoItem));
        }

        public FilterProviderHost(IRepoItemsSet repoItemSet)
        {
            item = repoItemSet ?? throw new ArgumentNullException(nameof(RepoItemSet));
        }

        public FilterProviderHost(IGrouppedItemSet grouppedItemSet)
        {
            item = grouppedItemSet ?? throw new ArgumentNullException(nameof(grouppedItemSet));
        }
    }
}
