/*
 * Builds a browsable tree of repository filters in a WinForms control and runs a scored text
 * search over it. createCatalog skips items that are not accessible to the end user or are
 * private, and puts the rest into library buckets. When grouping is on, it attaches options to
 * group nodes. It then nests nodes under "::"-separated category paths, filling topLevelTreeItems
 * for display and a flat searchableItems list for searching. A search either looks up one item by
 * exact name after a leading '!' or parses a FiltersSearchDesc, scores every searchable item and
 * shows the sorted results until ClearResults restores the catalog. Changing a grouping property
 * rebuilds the catalog from loadedRepository and keeps the expanded categories, while the tree's
 * mouse and key handlers raise the control's events for activation, help, dragging and closing the
 * search.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using WelreVio.FiltersCatalogItems;
using WelreVio.Repository;
using ZENLEVIO.Common;
using static ZENLEVIO.Controls.FiltersTree;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace WelreVio
{
    using WelreVio.Controls;
    using static ZENLEVIO.Common.Translator;
    using ZENLEVIO.Controls;
    using System.Drawing;

    public class FiltersCatalog : UserControl
    {
        /// <summary>
        /// Multiplier for name and tag match scores in both score calculations, so a description
        /// hit counts twice as much as port match points, which are added unscaled.
        /// </summary>
        private const int ItemDescriptionSearchWeight = 2;
        private const int ItemPortsSearchWeight = 1;

        /// <summary>
        /// Repository most recently passed to LoadRepository; while it is null, ReloadRepository
        /// does nothing and a '!' lookup cancels.
        /// </summary>
        private IRepository loadedRepository;

        /// <summary>
        /// Catalog view roots, in display order per library bucket: a separator when the bucket has
        /// a name, then its root categories, then its uncategorized items; LoadRepository and
        /// ClearResults put these into the tree.
        /// </summary>
        private readonly List<FiltersTreeItem> topLevelTreeItems = new List<FiltersTreeItem>();
        /// <summary>
        /// Flat list that PerformSearch scores: every filter and group node createCatalog placed or
        /// held back for user level, followed by every category node of every bucket, nested ones
        /// included.
        /// </summary>
        private readonly List<FiltersTreeItem> searchableItems = new List<FiltersTreeItem>();
        private bool groupFiltersByLibrary = true;
        private bool groupFilters;
        /// <summary>
        /// Set when Return activates an item so keyboard auto-repeat cannot activate it again;
        /// cleared on Return key-up or when the tree loses focus.
        /// </summary>
        private bool supressKeyboardSelection;

        private System.ComponentModel.IContainer components;
        private FiltersCatalogTree filtersTree;
        
        public event RepoItemEventHandler FilterItemDoubleClick;
        public event RepoItemEventHandler ItemHelpRequested;
        public event EventHandler SearchCancelRequested;
        public event EventHandler ShowCatalogCategoryRequested;
        public event KeyPressEventHandler TypingStarted;
        /// <summary>
        /// Returns whether the host closed the search; only a true result makes the tree treat
        /// Escape as handled.
        /// </summary>
        public event Func<bool> CloseSearchRequested;
        public event EventHandler<IDataObject> DragStart;
        /// <summary>
        /// Subscriptions go straight to the inner tree's ItemDragEnd, so the tree raises this event
        /// and this control never does.
        /// </summary>
        public event EventHandler<DragEndEventArgs> DragEnd { add { filtersTree.ItemDragEnd += value; } remove { filtersTree.ItemDragEnd -= value; } }

        public FiltersCatalog()
        {
            InitializeComponent();   
        }

        [DefaultValue(true)]
        public bool GroupFiltersByLibrary
        {
            get { return groupFiltersByLibrary; }
            set
            {
                // Only a real change rebuilds, because ReloadRepository recreates every node.
                if (groupFiltersByLibrary != value)
                {
                    groupFiltersByLibrary = value;
                    // Rebuilds from loadedRepository while keeping expanded categories; before any
                    // repository is loaded nothing happens.
                    ReloadRepository();    
                }
            }
        }

        [DefaultValue(false)]
        public bool GroupFilters
        {
            get { return groupFilters; }
            set
            {
                if (groupFilters != value)
                {
                    groupFilters = value;
                    ReloadRepository();
                }
            }
        }

        /// <summary>
        /// Passes through to the tree; ShowItemInCategory also reads it to collapse everything
        /// before revealing a node.
        /// </summary>
        [DefaultValue(false), Browsable(true)]
        public bool AutoClosingGroups
        {
            get { return filtersTree.AutoClosingGroups; }
            set { filtersTree.AutoClosingGroups = value; }
        }

        public void CloseAllGroups()
        {
            filtersTree.ColapseAll();
        }

        /// <summary>
        /// Reflects what the tree shows now, which may be search results rather than the catalog.
        /// </summary>
        public bool IsEmpty { get { return filtersTree.Items.Count == 0; } }

        /// <summary>
        /// Returns the node for a "::" path inside one library bucket, creating it and any missing
        /// ancestors. Keys are the trimmed path lower-cased invariantly, so every spelling of a
        /// path that differs only in letter case or outer spaces, tabs and colons shares one node.
        /// Blank or null names give null, which makes the caller treat the item as uncategorized.
        /// </summary>
        private CategoryCatalogItem getCategory(string name, LibraryCategory source, ICollection<string> expandedCategories)
        {
            if (name == null)
                return null;

            // Strips spaces, tabs and colons at both ends, so "Image::" becomes "Image" and the
            // path can never begin with ':'.
            name = name.Trim(' ', '\t', ':');
            if (name == string.Empty)
                return null;

            CategoryCatalogItem category;

            var key = name.ToLowerInvariant();
            if (source.Categories.TryGetValue(key, out category))
                return category;

            FiltersTreeItem parent = null;
            string parentName = null;

            // Example: "A::B::C" splits at the last "::", the recursion creates "A" and then
            // "A::B", and this node is titled "C" with parent name "A::B".
            int idx = name.LastIndexOf("::");
            if (idx > 0)
            {
                parentName = name.Substring(0, idx);
                parent = getCategory(parentName, source, expandedCategories);
                // The node text keeps only the last segment, while ParentCategoryName keeps the
                // prefix; saveExpansionState joins them back into the same key.
                name = name.Substring(idx + 2).Trim(' ', '\t', ':');
            }

            category = new CategoryCatalogItem(name, parentName, source.LibraryCategoryName);
            // Every level is registered under its full-path key, so later items with the same path
            // reuse the node, and createCatalog can sort all levels and pick roots from this one
            // dictionary.
            source.Categories.Add(key, category);

            if (parent != null)
                parent.Items.Add(category);

            // Keys built by saveExpansionState match these keys, so a rebuild reopens the
            // categories that were open before.
            if (expandedCategories != null && expandedCategories.Contains(key))
                category.IsExpanded = true;

            return category;
        }

        /// <summary>
        /// Rebuilds both lists from scratch in one pass over the items, then emits each bucket
        /// sorted. Items above the user level get nodes that stay out of the tree but are added to
        /// the search list.
        /// </summary>
        private void createCatalog(IEnumerable<IRepoItem> items, ICollection<string> expandedCategories)
        {
            // Settings are read once so the whole pass uses one consistent configuration.
            bool categorize = GroupFiltersByLibrary;
            bool groupFilters = GroupFilters;
            UserLevel userLevel = AVSSettings.Instance.UserLevel;

            topLevelTreeItems.Clear();
            searchableItems.Clear();

            // Buckets are keyed by library label; with library grouping off, one bucket with an
            // empty key and a null name collects everything and produces no separator.
            var libCats = new Dictionary<string, LibraryCategory>();
            if (!categorize)
                libCats.Add(string.Empty, new LibraryCategory(null));

            foreach (IRepoItem item in items)
            {
                if (!RepoItemHelpers.IsItemAccessibleToEndUser(item))
                    continue;

                //MacroAccess.Private means that the item is supposed to not be accessible from the repostiory
                if (item.Access == MacroAccess.Private)
                    continue;

                // Native filters use the label "Category (SourceLibrary)", so one category from
                // two source libraries yields two buckets.
                string libCatKey = categorize ? item.LibraryCategoryName : string.Empty;

                var nativeItem = item as NativeFilterRepoItem;
                if (nativeItem != null)
                    libCatKey = categorize ? nativeItem.LibraryCategoryName + " (" + nativeItem.SourceLibraryName + ")" : string.Empty;

                LibraryCategory libCat;
                if (!libCats.TryGetValue(libCatKey, out libCat))
                {
                    libCat = new LibraryCategory(libCatKey);
                    libCats.Add(libCatKey, libCat);
                }

                FilterCatalogBaseItem targetCategory;
                // An item joins a group only when grouping is on, it has an assigned group and its
                // user level is within the current one; otherwise it gets its own
                // FilterCatalogItem.
                if (groupFilters && item.Group.Assigned && item.UserLevel <= userLevel)
                {
                    FilterCatalogGroupItem fg;

                    // Groups are keyed by name within the bucket, and the node is built from the
                    // first option met, default or not.
                    if (!libCat.Groups.TryGetValue(item.Group.Name, out fg))
                    {
                        fg = new FilterCatalogGroupItem(item);
                        libCat.Groups.Add(item.Group.Name, fg);
                    }

                    // Only the default option puts the group node into a category; other options
                    // are attached to the group and get no node or search entry of their own.
                    if (item.Group.IsDefault)
                    {
                        fg.AddDefaultOption(item);
                        targetCategory = fg;
                    }
                    else
                    {
                        fg.AddOption(item);
                        targetCategory = null;
                    }
                }
                else
                {
                    targetCategory = new FilterCatalogItem(item);
                }

                if (targetCategory != null)
                {
                    // Items above the user level are kept out of the tree but still reach the
                    // search list below, where their score is reduced.
                    if (item.UserLevel <= userLevel)
                    {
                        CategoryCatalogItem category = getCategory(item.Category, libCat, expandedCategories);

                        // A node that already has a parent is logged and skipped, so it is neither
                        // moved nor added to the search list again.
                        if (targetCategory.HasParent)
                        {
                            Log.Error("Filter " + item.Name + " is already assigned to group: " + targetCategory.ParentItem.Text + ". Review filter configuration.");
                            continue;
                        }

                        // Items without a category sit at the top level of their bucket.
                        if (category != null)
                            category.Items.Add(targetCategory);
                        else
                            libCat.NonCategorizedItems.Add(targetCategory);
                    }

                    searchableItems.Add(targetCategory);
                }
            }

            var comparer = new FilterCatalogItemComparer();
            // Buckets are emitted in key order; the empty key of the ungrouped bucket sorts first.
            foreach (KeyValuePair<string, LibraryCategory> pair in libCats.OrderBy(pair => pair.Key))
            {
                LibraryCategory libCat = pair.Value;

                if (!string.IsNullOrEmpty(libCat.LibraryCategoryName))
                    topLevelTreeItems.Add(new FiltersTreeSeparatorItem(libCat.LibraryCategoryName));

                // Categories holds every level, so this sorts the children of nested categories
                // too.
                libCat.NonCategorizedItems.Sort(comparer);
                foreach (var cat in libCat.Categories.Values)
                    cat.Items.Sort(comparer);

                // Only categories without a parent node go to the top; nested ones are reached
                // through their parents.
                topLevelTreeItems.AddRange(
                    libCat.Categories.Values
                        .Where(cat => cat.ParentItem == null)
                        .OrderBy(cat => (FiltersTreeItem)cat, comparer)
                );

                // Within each bucket, uncategorized items follow the root categories.
                topLevelTreeItems.AddRange(libCat.NonCategorizedItems);
                searchableItems.AddRange(libCat.Categories.Values);
            }
        }


        /// <summary>
        /// Same flow as searchBox_Search, but reports an empty query by setting canceled instead of
        /// raising SearchCancelRequested; canceled is only ever set to true here.
        /// </summary>
        internal void Search(string text, ref bool canceled)
        {
            // A '!' followed by at least one more character switches to exact-name lookup; a lone
            // "!" goes to the query parser.
            if (text.Length > 1 && text[0] == '!')
            {
                string filterName = text.Substring(1).Trim();

                if (filterName == string.Empty || loadedRepository == null)
                {
                    canceled = true;
                    return;
                }

                // The tree is cleared first, so a name with no match leaves it empty.
                filtersTree.Items.Clear();

                // Scans loadedRepository.Items directly, so this can show items the catalog skips,
                // such as private or inaccessible ones and ones above the user level.
                IRepoItem match = loadedRepository.Items.FirstOrDefault(item => String.Equals(item.Name, filterName, StringComparison.InvariantCultureIgnoreCase));
                if (match != null)
                {
                    filtersTree.Items.Add(new FilterCatalogItem(match));
                }

                return;
            }

            FiltersSearchDesc desc = FiltersSearchDesc.Parse(text);

            // A query needs plain, input or output words; exclusion words alone cancel.
            if ((desc.words == null) && (desc.inputWords == null) && (desc.outputWords == null))
            {
                canceled = true;
                return;
            }

            // Gives the scorer the level above which items score less.
            desc.level = AVSSettings.Instance.UserLevel;

            filtersTree.Items.Clear();

            //Needed to update filter tree before calculating search (for example color mismatch)
            Update();

            filtersTree.Items.AddRange(PerformSearch(desc));
            // Highlights get the plain words with case-insensitive duplicates removed; a query
            // with only port words clears them.
            filtersTree.Highlights = (desc.words != null) ? desc.words.Distinct(StringComparer.InvariantCultureIgnoreCase).ToArray() : null;
        }

        /// <summary>
        /// When nothing is selected, selects the first non-separator item so keyboard navigation
        /// starts on a real entry.
        /// </summary>
        internal void FocusOnTree()
        {
            this.filtersTree.Focus();
            if (filtersTree.SelectedItem == null && filtersTree.Items.Count > 0)
            {
                filtersTree.SelectedItem = filtersTree.Items.FirstNonSeparator();
                filtersTree.SelectedItem.EnsureVisible(false);
            }
        }

        /// <summary>
        /// Restores the catalog view; the same node objects are re-added, so expansion state
        /// survives a search.
        /// </summary>
        internal void ClearResults()
        {
            filtersTree.Items.Clear();
            filtersTree.Highlights = null;
            filtersTree.Items.AddRange(topLevelTreeItems);
        }

        /// <summary>
        /// The catalog is built before it is added to the tree, and the repository is recorded last
        /// so ReloadRepository can rebuild from it.
        /// </summary>
        private void LoadRepository(IRepository repo, ICollection<string> expandedCategories)
        {
            topLevelTreeItems.Clear();
            filtersTree.Items.Clear();
            createCatalog(repo.Items, expandedCategories);
            filtersTree.Items.AddRange(topLevelTreeItems);
            loadedRepository = repo;
        }

        /// <summary>
        /// A first load carries no expansion state, so every category starts collapsed.
        /// </summary>
        public void LoadRepository(IRepository repo)
        {
            LoadRepository(repo, null);
        }

        /// <summary>
        /// Collects lower-case full paths of expanded categories in the same form getCategory uses
        /// as keys, e.g. parent "Image" and text "Blur" give "image::blur". It descends into every
        /// category, expanded or not, but into no other node type.
        /// </summary>
        private void saveExpansionState(IEnumerable<FiltersTreeItem> items, ISet<string> expandedCategories)
        {
            foreach (var item in items)
            {
                var category = item as CategoryCatalogItem;
                if (category != null)
                {
                    if (category.IsExpanded)
                    {
                        var name = category.Text;
                        if (!string.IsNullOrEmpty(category.ParentCategoryName))
                            name = category.ParentCategoryName.TrimEnd() + "::" + name.TrimStart();

                        // Invariant lower-casing matches the ToLowerInvariant key in getCategory.
                        name = name.Trim(' ', '\t', ':').ToLower(CultureInfo.InvariantCulture);
                        expandedCategories.Add(name);
                    }

                    saveExpansionState(category.Items, expandedCategories);
                }
            }
        }

        public void ReloadRepository()
        {
            HashSet<string> expandedCategories = null;
            // Expansion is gathered only when a catalog exists; otherwise null is passed and
            // nothing is reopened.
            if (topLevelTreeItems.Count > 0)
            {
                expandedCategories = new HashSet<string>();
                saveExpansionState(topLevelTreeItems, expandedCategories);
            }

            if (loadedRepository != null)
                LoadRepository(loadedRepository, expandedCategories);
        }

        #region Private members

        /// <summary>
        /// Depth-first search that descends into browsable nodes and compares only non-browsable
        /// ones, returning the first group whose name matches exactly.
        /// </summary>
        private FilterCatalogGroupItem FindCatalogGroupItemIn(IEnumerable<FiltersTreeItem> list, string groupName)
        {
            foreach (FiltersTreeItem item in list)
            {
                if (item.IsBrowsable)
                {
                    FilterCatalogGroupItem r = FindCatalogGroupItemIn(item.Items, groupName);
                    if (r != null)
                        return r;
                }
                else
                {
                    var it = item as FilterCatalogGroupItem;
                    if (it != null && it.GroupName == groupName)
                        return it;
                }
            }
            return null;
        }

        /// <summary>
        /// Same walk as the group search, matching the node whose RepoItem is the same object
        /// reference.
        /// </summary>
        private FilterCatalogItem FindCatalogItemIn(IEnumerable<FiltersTreeItem> list, IRepoItem repoItem)
        {
            foreach (FiltersTreeItem item in list)
            {
                if (item.IsBrowsable)
                {
                    FilterCatalogItem r = FindCatalogItemIn(item.Items, repoItem);
                    if (r != null)
                        return r;
                }
                else
                {
                    var it = item as FilterCatalogItem;
                    if (it != null && it.RepoItem == repoItem)
                        return it;
                }
            }
            return null;
        }

        /// <summary>
        /// Unlike the other finders, it tests each node before descending, so categories are found
        /// at any depth; text, parent name and library name must all be equal ordinally.
        /// </summary>
        private CategoryCatalogItem FindCategoryItemIn(IEnumerable<FiltersTreeItem> list, string categoryName, string parentCategory, string parentLibrary)
        {
            foreach (FiltersTreeItem item in list)
            {
                var it = item as CategoryCatalogItem;
                if (it != null && it.Text == categoryName && it.ParentCategoryName == parentCategory && it.LibraryCategoryName == parentLibrary)
                    return it;

                if (item.IsBrowsable)
                {
                    CategoryCatalogItem r = FindCategoryItemIn(item.Items, categoryName, parentCategory, parentLibrary); 
                    if (r != null)
                        return r;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds a context menu according to the node type. Its handlers act on
        /// filtersTree.SelectedItem rather than on the item passed here.
        /// </summary>
        private void PopupItemContextMenu(Point location, FiltersTreeItem item)
        {
            var cms = new ContextMenuStrip();

            if (item is FilterCatalogItem)
                cms.Items.Add(new ToolStripMenuItem(Tr("Display Filter's Help"), Properties.Resources.help_main_16px, this.menuItemHelp_Click, Keys.F1));

            if (item is IRepoItemsSet)
                cms.Items.Add(new ToolStripMenuItem(Tr("Display Group's Help"), Properties.Resources.help_main_16px, this.menuItemHelp_Click, Keys.F1));

            // Browsable nodes can collapse the whole tree.
            if (item.IsBrowsable)
                cms.Items.Add(new ToolStripMenuItem(Tr("Close All Groups"), null, this.menuItemCloseGroups_Click));

            // The separator is added only when a help or collapse entry comes before it.
            if (cms.Items.Count > 0)
                cms.Items.Add(new ToolStripSeparator());

            // This entry is always added, so the menu is always shown.
            cms.Items.Add(new ToolStripMenuItem(Tr("Go to Library Catalog"), null, this.menuItemGoToCategory_Click));

            if (cms.Items.Count > 0)
                cms.Show(filtersTree, location);
        }

        /// <summary>
        /// A filter sends its repo item; a group sends RepoItemsSetEventArgs, whose RepoItem is the
        /// group's default option.
        /// </summary>
        private void menuItemHelp_Click(object sender, EventArgs e)
        {
            if (ItemHelpRequested != null)
            {
                var item = filtersTree.SelectedItem as FilterCatalogItem;

                if (item != null)
                {
                    this.ItemHelpRequested(this, new RepoItemEventArgs(item.RepoItem));
                }

                var itemSet = filtersTree.SelectedItem as IRepoItemsSet;

                if (itemSet != null)
                {
                    this.ItemHelpRequested(this, new RepoItemsSetEventArgs(itemSet));
                }
            }
        }

        /// <summary>
        /// Tells the user when the selection has no node in the catalog, e.g. an item above the
        /// user level that only search can find.
        /// </summary>
        private void menuItemGoToCategory_Click(object sender, EventArgs e)
        {
            var item = filtersTree.SelectedItem as FilterCatalogBaseItem;
            if (item == null)
                return;

            if (!ShowItemInCategory(item))
                MessageBox.Show(this, Tr("This item is not visible in the Filter Catalog in the current Studio configuration."),
                                Tr("Category not available"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        private void menuItemCloseGroups_Click(object sender, EventArgs e)
        {
            filtersTree.ColapseAll();
        }

        /// <summary>
        /// Only left double-clicks act: a filter or group is reported through
        /// FilterItemDoubleClick, and a category search result is revealed in the catalog.
        /// </summary>
        private void filtersTree_ItemDoubleClick(object sender, ItemMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                var filterItem = e.Item as FilterCatalogItem;
                if (filterItem != null)
                {
                    if (FilterItemDoubleClick != null)
                        FilterItemDoubleClick(this, new RepoItemEventArgs(filterItem.RepoItem));
                    return;
                }

                var itemSet = e.Item as IRepoItemsSet;
                if (itemSet != null)
                {
                    if (FilterItemDoubleClick != null)
                    {
                        // A group with one element reports that element; otherwise its default
                        // option.
                        if (itemSet.Elements.Count == 1)
                            FilterItemDoubleClick(this, new RepoItemEventArgs(itemSet.Elements.First()));
                        else
                            FilterItemDoubleClick(this, new RepoItemEventArgs(itemSet.DefaultItem));
                    }
                    return;
                }

                var resultCategoryItem = e.Item as ResultCatalogCategory;
                if (resultCategoryItem != null)
                {
                    ShowItemInCategory(resultCategoryItem);
                }
            }
        }

        /// <summary>
        /// Only filters and groups start a drag, carrying data under the type's name as format and
        /// allowing only Copy; DragStart is raised before DoDragDrop, which blocks until the drop
        /// ends.
        /// </summary>
        private void filtersTree_ItemDragStart(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;

            DataObject dataObject = new DataObject();

            FilterCatalogItem filterItem = this.filtersTree.SelectedItem as FilterCatalogItem;
            if(filterItem != null)
            {
                // SetData with a Type stores the item under that type's full name, so drop targets
                // look it up by typeof(IRepoItem).
                dataObject.SetData(typeof(IRepoItem), filterItem.RepoItem);
                OnDragStart(dataObject);
                filtersTree.DoDragDrop(dataObject, DragDropEffects.Copy);
                return;
            }
            
            IRepoItemsSet item = this.filtersTree.SelectedItem as IRepoItemsSet;
            if (item != null)
            {
                // A one-element group is dragged as a plain IRepoItem, so targets handle it like a
                // single filter.
                if (item.Elements.Count == 1)
                {
                    dataObject.SetData(typeof(IRepoItem), item.Elements.First());
                    OnDragStart(dataObject);
                }
                else
                {
                    //item represents multiple filters
                    dataObject.SetData(typeof(IRepoItemsSet), item);
                    // Groups with several options are sent as the whole set under the
                    // IRepoItemsSet format.
                    OnDragStart(dataObject);
                }

                filtersTree.DoDragDrop(dataObject, DragDropEffects.Copy);
                return;
            }
        }

        private void OnDragStart(IDataObject data)
        {
            DragStart?.Invoke(this, data);
        }

        /// <summary>
        /// Same flow as Search, but signals an empty query by raising SearchCancelRequested.
        /// </summary>
        private void searchBox_Search(object sender, SearchBox.SearchEventArgs e)
        {
            string text = e.SearchText;

            if (text.Length > 1 && text[0] == '!')
            {
                string filterName = text.Substring(1).Trim();

                if (filterName == string.Empty || loadedRepository == null)
                {
                    SearchCancelRequested?.Invoke(this, EventArgs.Empty);
                    return;
                }

                filtersTree.Items.Clear();

                IRepoItem match = loadedRepository.Items.FirstOrDefault(item => String.Equals(item.Name, filterName, StringComparison.InvariantCultureIgnoreCase));
                if (match != null)
                {
                    filtersTree.Items.Add(new FilterCatalogItem(match));
                }

                return;
            }

            FiltersSearchDesc desc = FiltersSearchDesc.Parse(text);

            if ((desc.words == null) && (desc.inputWords == null) && (desc.outputWords == null))
            {
                SearchCancelRequested?.Invoke(this, EventArgs.Empty);
                return;
            }

            desc.level = AVSSettings.Instance.UserLevel;

            filtersTree.Items.Clear();

            //Needed to update filter tree before calculating search (for example color mismatch)
            Update();

            filtersTree.Items.AddRange(PerformSearch(desc));
            filtersTree.Highlights = (desc.words != null) ? desc.words.Distinct(StringComparer.InvariantCultureIgnoreCase).ToArray() : null;
        }

        /// <summary>
        /// Splits an item's Tags string into separate tags, e.g. "blur, smooth;denoise" gives
        /// "blur", "smooth" and "denoise".
        /// </summary>
        static readonly char[] TagSeparators = new[] { ' ', '\t', ',', ';', '.' };

        /// <summary>
        /// Each active part of the query must match or the item scores 0. Plain words are weighted
        /// by 2, and port scores are added as they are. Example: words 300 give 600, and an input
        /// match of 40 gives 640. One level above the user level gives (640+1)/2 = 320; two or more
        /// levels give (640+2)/3 = 214.
        /// </summary>
        private int CalculateSearchScoreForItem(FiltersSearchDesc desc, IRepoItem item, out string bestTag)
        {
            int score = 0;
            if (desc.words != null)
            {
                int wordsMatch = MatchSearchItem(item.Name, item.Tags, desc.words, out bestTag);
                if (wordsMatch == 0)
                    return 0;
                score += ItemDescriptionSearchWeight * wordsMatch;
            }
            else
            {
                bestTag = null;
            }

            // Exclusion words are tested against the name only, as case-insensitive substrings,
            // not against tags.
            if (desc.notWords != null)
            {
                if (ContainsAnyWord(item.Name, desc.notWords))
                    return 0;
            }

            if (desc.inputWords != null)
            {
                int inputsMatch = MatchSearchRepoPorts(item.Inputs, desc.inputWords);
                if (inputsMatch == 0)
                    return 0;
                score += inputsMatch;
            }

            if (desc.outputWords != null)
            {
                int outputsMatch = MatchSearchRepoPorts(item.Outputs, desc.outputWords);
                if (outputsMatch == 0)
                    return 0;
                score += outputsMatch;
            }

            // Levels are compared as integers; both reductions round up, so a positive score never
            // drops to 0.
            if (item.UserLevel > desc.level)
            {
                //for UL lower than the current mode, we don't give any penalisation
                //that means that when current UL is Advanced and the result is Guru, we decrease the score multiplier by 2/3
                //if the current UL is Basic: Guru results will mulitply the score by 1/3 and Advanced: results by 1/2
                if ((int)item.UserLevel - (int)desc.level > 1)
                    score = (score + 2) / 3;//Guru level items will have score 3 times lower
                else
                    score = (score + 1) / 2;//Advanced items will have score 2 times lower
            }

            return score;
        }

        /// <summary>
        /// Scores group and category names on plain words only, with no tags or ports. Example: a
        /// name match of 300 gives 600, or 300 when the query also has input or output words.
        /// </summary>
        private int CalculateSearchScoreForNamedItem(FiltersSearchDesc desc, string itemName)
        {
            int score = 0;
            if (desc.words != null)
            {
                score += ItemDescriptionSearchWeight * MatchSearchItem(itemName, desc.words);

                if (desc.inputWords != null || desc.outputWords != null)
                    score /= 2; // divide by 2 to prevent mixed inputs/outputs search overflow for a category
            }

            if (desc.notWords != null)
            {
                if (ContainsAnyWord(itemName, desc.notWords))
                    return 0;
            }

            return score;
        }

        /// <summary>
        /// Scores every searchable node and returns result nodes sorted by
        /// ResultsCatalogItemComparer. Filters and groups are tested before the
        /// FilterCatalogBaseItem fallback, because both are FilterCatalogBaseItem too and would
        /// otherwise be scored by text alone.
        /// </summary>
        private List<FiltersTreeItem> PerformSearch(FiltersSearchDesc desc)
        {
            List<FiltersTreeItem> results = new List<FiltersTreeItem>();

            foreach (FiltersTreeItem item in searchableItems)
            {
                var repoItem = item as FilterCatalogItem;
                if (repoItem != null)
                {
                    if (repoItem.RepoItem != null)
                    {
                        string bestTag;
                        int score = CalculateSearchScoreForItem(desc, repoItem.RepoItem, out bestTag);

                        if (score > 0)
                        {
                            // A winning tag is shown after the name, e.g. "Blur (smooth)".
                            var resultItem = new ResultCatalogItem(repoItem.RepoItem, score);
                            if (!string.IsNullOrEmpty(bestTag))
                                resultItem.Text = string.Format("{0} ({1})", resultItem.Text, bestTag);

                            results.Add(resultItem);
                        }
                    }
                    continue;
                }

                var groupItem = item as FilterCatalogGroupItem;
                if (groupItem != null)
                {
                    // The group scores as its best element; ties keep the earlier element, and
                    // index 0 stays selected when no element scores.
                    IList<IRepoItem> elements = groupItem.Elements;
                    int score = 0;
                    int bestElement = 0;
                    string bestTag= null;

                    for (int i = 0; i < elements.Count; i++)
                    {
                        string bt;
                        int s = CalculateSearchScoreForItem(desc, elements[i], out bt);
                        if (s > score)
                        {
                            score = s;
                            bestElement = i;
                            bestTag = bt;
                        }
                    }

                    // The group name is read through the default option's group and scored like a
                    // category name.
                    int defaultScore = CalculateSearchScoreForNamedItem(desc, groupItem.DefaultItem.Group.Name);

                    // When the name wins, only the score changes; the chosen element and its tag
                    // still come from the element loop.
                    if (defaultScore > score)//verify match egainst group name (uses the same weight)
                        score = defaultScore;

                    if (score > 0)
                    {
                        var resultItem = new ResultCatalogGroupItem(groupItem, groupItem.Elements[bestElement], score);
                        if (!string.IsNullOrEmpty(bestTag))
                            resultItem.Text = string.Format("{0} ({1})", resultItem.Text, bestTag);

                        results.Add(resultItem);
                    }

                    continue;
                }

                // Any other base item, in practice the categories appended by createCatalog,
                // scores on its text alone.
                var categoryItem = item as FilterCatalogBaseItem;
                if (categoryItem != null)
                {
                    int score = CalculateSearchScoreForNamedItem(desc, categoryItem.Text);
                    if (score > 0)
                    {
                        var resultItem = new ResultCatalogCategory(categoryItem.Text, score, categoryItem.ParentCategoryName, categoryItem.LibraryCategoryName);
                        results.Add(resultItem);
                    }

                    continue;
                }
            }

            results.Sort(new ResultsCatalogItemComparer());
            return results;
        }

        /// <summary>
        /// Case-insensitive substring test; true on the first word found anywhere in the text.
        /// </summary>
        private bool ContainsAnyWord(string text, string[] words)
        {
            foreach (string w in words)
                if (-1 != text.IndexOf(w, StringComparison.InvariantCultureIgnoreCase))
                    return true;
            return false;
        }

        /// <summary>
        /// Scores every occurrence of every word in the name and scales the sum by the squared
        /// share of words that matched. Example: "GaussianBlur" with "blur" matches at index 8,
        /// bounded at both ends, giving 900. The case-sensitive check fails, so there is no bonus,
        /// and 900*4/12 + 900 = 1200.
        /// </summary>
        private int MatchSearchItem(string name, string[] words)
        {
            int score = 0;

            int numWordsMatch = 0;
            foreach (string word in words)
            {
                int idx = -1;
                bool matched = false;
                // The search restarts one past the last hit, so repeated and overlapping
                // occurrences each add points.
                while (-1 != (idx = name.IndexOf(word, idx + 1, StringComparison.InvariantCultureIgnoreCase)))
                {
                    matched = true;
                    // A start boundary is the name start, a space or '_' before it, or an
                    // uppercase letter or digit following a lowercase one (camel case).
                    bool wordIsOnSeparateBegin = (idx == 0 || char.IsWhiteSpace(name, idx - 1) || name[idx - 1] == '_' ||
                                                    (char.IsUpper(name, idx) && char.IsLower(name, idx - 1)) || (char.IsDigit(name, idx) && char.IsLower(name, idx - 1)));
                    // An end boundary is the name end, a space or '_' after it, a digit after a
                    // non-digit, or an uppercase letter followed by a lowercase one; the length
                    // guard keeps the index lookahead inside the name.
                    bool wordIsOnSeparateEnd = (idx + word.Length == name.Length || char.IsWhiteSpace(name, idx + word.Length) || name[idx + word.Length] == '_' ||
                                                (char.IsDigit(name, idx + word.Length) && !char.IsDigit(name, idx + word.Length - 1)) ||
                                                (name.Length > idx + word.Length + 1 && char.IsUpper(name, idx + word.Length) && char.IsLower(name, idx + word.Length + 1)));
                    // Searches a window exactly one word long at idx with case-sensitive
                    // comparison, so it is true only when the hit also matches in letter case.
                    bool wordIsAtBegin = (idx == name.IndexOf(word, idx, word.Length, StringComparison.InvariantCulture));

                    // Base points: 1000 for a whole word at the start, 900 for a whole word
                    // elsewhere, 700 or 600 when only the start is bounded, and 100 for a bare
                    // substring.
                    int wordScore = (wordIsOnSeparateBegin && wordIsOnSeparateEnd) ? ((idx == 0) ? 1000 : 900) :
                                        (wordIsOnSeparateBegin) ? ((idx == 0) ? 700 : 600) : 100;

                    // A case-exact hit gets half its base again, e.g. 1000 becomes 1500.
                    if (wordIsAtBegin)
                        wordScore += wordScore / 2;
                    // Adds the base plus the base times the share of the name the word covers, in
                    // integer arithmetic.
                    score += wordScore * word.Length / name.Length + wordScore;
                }
                if (matched)
                    numWordsMatch++;
            }

            if (score == 0)
                return 0;

            // Example: two query words with one matched turn 1200 into 1200*1*1/4 = 300.
            return score * numWordsMatch * numWordsMatch / (words.Length * words.Length);
        }

        /// <summary>
        /// Scores the name and each tag token with the same matcher and returns the better score; a
        /// tag is reported only when it strictly beats the name.
        /// </summary>
        private int MatchSearchItem(string name, string tags, string[] words, out string bestTag)
        {
            int nameScore = MatchSearchItem(name, words);
            int tagsScore = 0;
            string tag = null;
            if (!string.IsNullOrEmpty(tags))
            {
                string[] words2 = tags.Split(TagSeparators, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < words2.Length; i++)
                {
                    // A tag scores about two thirds of a name match, rounded: a case-exact whole
                    // tag "smooth" for "smooth" scores 3000 as a name, and (6000+2)/3 = 2000 here;
                    // on ties the first tag is kept.
                    int expr = (MatchSearchItem(words2[i], words) * 2 + 2) / 3;
                    if (expr > tagsScore)
                    {
                        tagsScore = expr;
                        tag = words2[i];
                    }
                }
            }

            if (tagsScore > nameScore)
            {
                bestTag = tag;
                return tagsScore;
            }
            else
            {
                bestTag = null; // don't match tags if tag score is lower than name score
                return nameScore;
            }
        }

        /// <summary>
        /// For each query word, adds points over all ports, then scales them; any word that matches
        /// no port makes the whole result 0. Example: "Image" wanted once, with ports typed "Image"
        /// named "inImage" and "Integer" named "inValue". The first port gives 150*5/5 + 30*5/7 =
        /// 171 and the second gives nothing, so the divisor is 1 and the result is (171+1)/2 = 86.
        /// </summary>
        private int MatchSearchRepoPorts(IEnumerable<IRepoPort> ports, FiltersSearchWord[] words)
        {
            // An item without this kind of port can never match a port word.
            if (ports == null)
                return 0;

            int score = 0;

            foreach (FiltersSearchWord wordData in words)
            {
                string word = wordData.word;

                int portScore = 0;
                int numPortsMatch = 0;
                int numWordsMatch = 0;

                foreach (IRepoPort port in ports)
                {
                    numPortsMatch++;
                    // Type names are matched first; the port name only adds a small extra when the
                    // type already matched.
                    string typeName = port.Type.GetTypeName();

                    int typeMatchPos;
                    if (-1 != (typeMatchPos = typeName.IndexOf(word, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        // 150 when the type name starts with the word, otherwise 110, scaled by
                        // the share of the type name covered; a short word on a long name can
                        // truncate to 0.
                        portScore += ((typeMatchPos == 0) ? 150 : 110) * word.Length / typeName.Length;
                        numWordsMatch++;
                        if (-1 != port.Name.IndexOf(word, StringComparison.InvariantCultureIgnoreCase))
                            portScore += 30 * word.Length / port.Name.Length;
                    }
                    else
                    {
                        // A name-only match earns 100 scaled by the share of the port name
                        // covered.
                        if (-1 != port.Name.IndexOf(word, StringComparison.InvariantCultureIgnoreCase))
                        {
                            portScore += 100 * word.Length / port.Name.Length;
                            numWordsMatch++;
                        }
                    }
                }

                // Points that truncated to 0 also fail the whole item, not just this word.
                if (portScore < 1 || numWordsMatch < 1)
                    return 0;

                // keep maximum score in case if word is also a name fragment
                portScore /= Math.Abs(numWordsMatch - wordData.numOccurrences) + 1;

                // Divides by the number of ports visited, matching or not, rounding up, so items
                // with many ports gain no advantage from their count.
                portScore = (portScore + numPortsMatch - 1) / numPortsMatch;
                score += portScore;
            }

            return score;
        }

        /// <summary>
        /// Finds the catalog node for the current selection in topLevelTreeItems, not in the tree's
        /// current contents, so it works while results are shown. When found, it raises
        /// ShowCatalogCategoryRequested, selects the node, expands its ancestors and scrolls to it.
        /// Returns false when nothing matches, as for items above the user level that were never
        /// placed.
        /// </summary>
        private bool ShowItemInCategory(FilterCatalogBaseItem item)
        {
            if (item == null)
                return false;

            FiltersTreeItem newSelected;

            // A group is found through its default option's group name and a filter by repo item
            // reference; only other selections use the item argument's category fields.
            IRepoItemsSet items = filtersTree.SelectedItem as IRepoItemsSet;
            if (items != null)
            {
                newSelected = FindCatalogGroupItemIn(topLevelTreeItems, items.DefaultItem.Group.Name);
            }
            else
            {
                var selected = filtersTree.SelectedItem as FilterCatalogItem;
                if (selected != null)
                    newSelected = FindCatalogItemIn(topLevelTreeItems, selected.RepoItem);
                else
                    newSelected = FindCategoryItemIn(topLevelTreeItems, item.Text, item.ParentCategoryName, item.LibraryCategoryName);
            }

            if (newSelected == null)
                return false;

            // Raised only when a node was found, before the tree selection changes.
            ShowCatalogCategoryRequested?.Invoke(this, EventArgs.Empty);

            // When groups close automatically, everything is collapsed first so only the path to
            // the new node stays open.
            if (AutoClosingGroups)
                filtersTree.ColapseAll();

            filtersTree.SelectedItem = newSelected;
            // Opens every ancestor so the selected node can be on screen.
            newSelected.EnsureExpanded();
        
            // A category is opened and scrolled into view; a leaf first brings its parent into
            // view, then itself.
            if (newSelected.IsBrowsable)
            {
                newSelected.IsExpanded = true;
                newSelected.EnsureVisible(true);
            }
            else
            {
                if (newSelected.ParentItem != null)
                    newSelected.ParentItem.EnsureVisible(true);
                newSelected.EnsureVisible(false);
            }

            return true;
        }

        /// <summary>
        /// Right-click opens the context menu at the click point.
        /// </summary>
        private void filtersTree_ItemClick(object sender, ItemMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                PopupItemContextMenu(e.Location, e.Item);
        }

        /// <summary>
        /// Forwards typed characters with the tree as sender.
        /// </summary>
        private void filtersTree_KeyPress(object sender, KeyPressEventArgs e)
        {
            TypingStarted?.Invoke(sender, e);
        }

        /// <summary>
        /// Return activates the selected filter, category result or group once per key press.
        /// Escape asks the host to close the search, and the Apps key opens the context menu under
        /// the selected item.
        /// </summary>
        private void filtersTree_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                FilterCatalogItem catItem = filtersTree.SelectedItem as FilterCatalogItem;
                if (catItem != null)
                {
                    // Activation happens only on the first KeyDown; repeats are still swallowed so
                    // the tree does not react to them.
                    if (!supressKeyboardSelection)
                    {
                        supressKeyboardSelection = true;
                        if (FilterItemDoubleClick != null)
                            FilterItemDoubleClick(this, new RepoItemEventArgs(catItem.RepoItem));
                    }
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }

                var resultCategory = filtersTree.SelectedItem as ResultCatalogCategory;
                if (resultCategory != null)
                {
                    if (!supressKeyboardSelection)
                    {
                        supressKeyboardSelection = true;
                        ShowItemInCategory(resultCategory);
                    }
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }

                IRepoItemsSet itemsSet = filtersTree.SelectedItem as IRepoItemsSet;
                if (itemsSet != null)
                {
                    if (!supressKeyboardSelection)
                    {
                        supressKeyboardSelection = true;
                        if (itemsSet.Elements.Count == 1)
                            FilterItemDoubleClick?.Invoke(this, new RepoItemEventArgs(itemsSet.Elements.First()));
                        else
                            FilterItemDoubleClick?.Invoke(this, new RepoItemEventArgs(itemsSet.DefaultItem));
                    }
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                    return;
                }
            }
            else if (e.KeyCode == Keys.Escape)
            {
                // A missing handler or a false result leaves Escape to the tree; with several
                // subscribers only the last result counts.
                if (CloseSearchRequested?.Invoke() == true)
                {
                    e.SuppressKeyPress = true;
                    e.Handled = true;
                    return;
                }
            }
            else if(e.KeyCode == Keys.Apps)
            {
                // The item is scrolled into view first so its bounding rectangle places the menu
                // on screen.
                FiltersTreeItem item = filtersTree.SelectedItem;
                if (item != null)
                {
                    item.EnsureVisible(false);

                    var rect = item.GetBoundingRectangle();

                    // Example: a row with Left 10 and Width 90 places the menu at x 40, on the
                    // row's bottom edge.
                    Point where = new Point(rect.Left + rect.Width / 3, rect.Bottom);

                    PopupItemContextMenu(where, item);

                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Releasing Return re-enables keyboard activation.
        /// </summary>
        private void filtersTree_KeyUp(object sender, KeyEventArgs e)
        {
            if (supressKeyboardSelection && e.KeyCode == Keys.Return)
                supressKeyboardSelection = false;
        }

        /// <summary>
        /// Cleared here too, because a Return released while focus is elsewhere would leave
        /// activation blocked.
        /// </summary>
        private void filtersTree_LostFocus(object sender, EventArgs e)
        {
            supressKeyboardSelection = false;
        }

        /// <summary>
        /// Marking Escape as an input key sends it to the tree's KeyDown instead of the form's
        /// dialog-key processing.
        /// </summary>
        private void filtersTree_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
                e.IsInputKey = true;
        }

        /// <summary>
        /// F1 on a filter or group is marked handled even with no subscriber; on any other node the
        /// request goes to this control's own HelpRequested handling.
        /// </summary>
        private void filtersTree_HelpRequested(object sender, HelpEventArgs e)
        {
            var selectedFilter = filtersTree.SelectedItem as FilterCatalogItem;

            if (selectedFilter != null)
            {
                e.Handled = true;

                if (ItemHelpRequested != null)
                {
                    ItemHelpRequested.Invoke(this, new RepoItemEventArgs(selectedFilter.RepoItem));
                }
            }
            else
            {
                if (filtersTree.SelectedItem is IRepoItemsSet)
                {
                    e.Handled = true;

                    if (ItemHelpRequested != null)
                    {
                        ItemHelpRequested.Invoke(this, new RepoItemsSetEventArgs(filtersTree.SelectedItem as IRepoItemsSet));
                    }
                }
                else
                {
                    OnHelpRequested(e);
                }
            }
        }
        #endregion Private members
        /// <summary>
        /// Per-bucket build state used only while createCatalog runs.
        /// </summary>
        private class LibraryCategory
        {
            public readonly string LibraryCategoryName;
            /// <summary>
            /// Keyed by the lower-case full category path, holding nodes of every depth.
            /// </summary>
            public readonly Dictionary<string, CategoryCatalogItem> Categories;
            public readonly List<FiltersTreeItem> NonCategorizedItems;

            /// <summary>
            /// Created on first access through Groups, so buckets without groups never allocate it.
            /// </summary>
            private Dictionary<string, FilterCatalogGroupItem> groups;

            public LibraryCategory(string libraryCategoryName)
            {
                this.LibraryCategoryName = libraryCategoryName;
                Categories = new Dictionary<string, CategoryCatalogItem>();
                NonCategorizedItems = new List<FiltersTreeItem>();
            }

            public Dictionary<string, FilterCatalogGroupItem> Groups
            {
                get
                {
                    if (groups == null)
                        groups = new Dictionary<string, FilterCatalogGroupItem>();
                    return groups;
                }
            }
        }

        /// <summary>
        /// Wheel up (positive Delta) scrolls the tree back one step and wheel down forward one
        /// step, whatever the delta size; the event is then marked handled.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            this.filtersTree.ScrollItems(-Math.Sign(e.Delta));
            ((HandledMouseEventArgs)e).Handled = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the tree and wires its handlers; it runs in the constructor, before any member
        /// that touches filtersTree can be used.
        /// </summary>
        private void InitializeComponent()
        {
            this.filtersTree = new FiltersCatalogTree();
            this.SuspendLayout();
            // 
            // filtersTree
            // 
            this.filtersTree.AutoScrollOnExpansion = true;
            this.filtersTree.DrawBrowseableItemBackground = false;
            this.filtersTree.Dock = DockStyle.Fill;
            this.filtersTree.Highlights = null;
            this.filtersTree.Location = new Point(0, 29);
            this.filtersTree.Name = "filtersTree";
            this.filtersTree.Size = new Size(224, 314);
            this.filtersTree.TabIndex = 0;
            this.filtersTree.ItemClick += new ItemMouseEventHandler(this.filtersTree_ItemClick);
            this.filtersTree.ItemDoubleClick += new ItemMouseEventHandler(this.filtersTree_ItemDoubleClick);
            this.filtersTree.ItemDragStart += new MouseEventHandler(this.filtersTree_ItemDragStart);
            this.filtersTree.HelpRequested += new HelpEventHandler(this.filtersTree_HelpRequested);
            this.filtersTree.KeyDown += new KeyEventHandler(this.filtersTree_KeyDown);
            this.filtersTree.KeyPress += new KeyPressEventHandler(this.filtersTree_KeyPress);
            this.filtersTree.KeyUp += new KeyEventHandler(this.filtersTree_KeyUp);
            this.filtersTree.LostFocus += new EventHandler(this.filtersTree_LostFocus);
            this.filtersTree.PreviewKeyDown += new PreviewKeyDownEventHandler(this.filtersTree_PreviewKeyDown);
            // 
            // FiltersCatalog
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.filtersTree);
            this.Name = "FiltersCatalog";
            this.Size = new Size(224, 343);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Handler type for the filter activation and help events.
        /// </summary>
        public delegate void RepoItemEventHandler(object sender, RepoItemEventArgs e);

        /// <summary>
        /// Carries the filter the user activated or asked help for.
        /// </summary>
        public class RepoItemEventArgs : EventArgs
        {
            private IRepoItem repoItem;
            public RepoItemEventArgs(IRepoItem repoItem)
            {
                this.repoItem = repoItem;
            }
            public IRepoItem RepoItem { get { return repoItem; } }
        }

        public class RepoItemsSetEventArgs : RepoItemEventArgs
        {
            private readonly IRepoItemsSet repoItemSet;

            /// <summary>
            /// The base receives the set's default option, so handlers that read only RepoItem
            /// still get one filter.
            /// </summary>
            public RepoItemsSetEventArgs(IRepoItemsSet repoItemSet) : base(repoItemSet.DefaultItem)
            {
                this.repoItemSet = repoItemSet;
            }

            public IRepoItemsSet RepoItemSet { get { return repoItemSet; } }
        }
    }
}
