/*
 * Fills a grouped list view with repository filter items in one of two ways: from prepared item
 * sets, one header per set, or from a flat item list grouped by each filter's group name. Both
 * paths hide items above the configured user level and check whether any filter has a description
 * icon, which switches every element to the larger layout. Each item is wrapped in a
 * FilterOptionListViewElement whose drag event is forwarded through ItemDragStarted. Both paths
 * end by selecting an element; the flat path also sorts its groups and realigns the layout.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using WelreVio.Repository;
using WelreVio.Properties;
using ZENLEVIO.Common;

namespace WelreVio.Toolbox
{
    internal class FilterOptionListView : ListView
    {
        /// <summary>
        /// Raised with the drag data of whichever element starts a drag; every element built by
        /// Init relays its own event here.
        /// </summary>
        public Action<DataObject> ItemDragStarted;

        /// <summary>
        /// Last fallback image for an element that has neither a description icon nor Icon48.
        /// </summary>
        public Image MissingFilterIcon { get; set; }
        /// <summary>
        /// Header text for the catch-all group of the flat Init; when null or empty the translated
        /// "Elements" text is used instead.
        /// </summary>
        public string ForcedGroupName { get; set; }

        /// <summary>
        /// Builds one group per non-empty set; repainting stays suspended throughout and the
        /// finally block restores it even if building throws.
        /// </summary>
        public void Init( IEnumerable<WelreVio.Repository.IRepoItemsSet> items )
        {
            DisableRepaint();
            try
            {
                var hasIcons = false;

                // Per group name, true when elements should be labelled by their shared group's
                // option text rather than by their own names.
                var useNames = new Dictionary<string, bool>();
                foreach ( var item in items )
                {
                    
                    useNames[item.GroupName] = true;

                    // A set with exactly one element always keeps item names.
                    if ( item.Elements.Count == 1 ) useNames[item.GroupName] = false;

                    string name = null;
                    foreach ( var filter in item.Elements.OfType<NativeFilterRepoItem>() )
                    {
                        if ( filter.IconDescription != null )
                            hasIcons = true;

                        if ( filter.Group.Assigned == false )
                            useNames[item.GroupName] = false;
                        else
                        {
                            // Native filters naming different groups, e.g. "Blur" then "Sharpen",
                            // switch the set back to item names; name holds the first group name
                            // seen in this set.
                            if ( name != null && name != filter.Group.Name )
                                useNames[item.GroupName] = false;

                            if ( name == null )
                                name = filter.Group.Name;
                        }
                    }
                }

                foreach ( var set in items )
                {
                    // Only items whose user level does not exceed the configured one are shown,
                    // and a set left empty gets no header.
                    var actualElements = set.Elements.Where( i => (int)i.UserLevel <= (int)AVSSettings.Instance.UserLevel ).ToList();

                    if ( actualElements.Count == 0 )
                        continue;

                    var group = AddGroup( set.GroupName );
                    group.Collapsed = false;
                    group.AlwaysOpen = true;
                    group.HeaderStyle = ListViewGroup.ListViewHeaderStyle.TextOnly;

                    foreach ( var element in actualElements )
                    {
                        Image courseImage = null;
                        var   noLite      = false;

                        if ( element is NativeFilterRepoItem filter )
                        {
                            // Once any filter in any set has a description icon, every native
                            // filter takes its own description icon, falling back to Icon48 and
                            // then MissingFilterIcon when it has none.
                            if(hasIcons)
                              courseImage = filter.IconDescription;
                            noLite      = filter.IsDisabledInLite;
                        }

                        var image = courseImage ?? element.Icon48 ?? MissingFilterIcon;
                        // The flag is inverted because the element's parameter means "show item
                        // names": useNames true here gives option-text labels.
                        var viewElement = new FilterOptionListViewElement( this, element, !useNames[set.GroupName], image, hasIcons, noLite );
                        viewElement.ItemDragStarted += o => ItemDragStarted?.Invoke( o );
                        group.AddItem( viewElement );
                    }
                }

                SelectFirstElement();
            }
            finally
            {
                EnableRepaint();
            }
        }

        /// <summary>
        /// Flat variant: groups items by group name, gathers the rest into one catch-all group and
        /// selects repoItem if it is among the shown filters.
        /// </summary>
        public void Init( IEnumerable<IRepoItem> items, IRepoItem repoItem, bool editing)
        {
            bool force = false, hasIcons = false;
            var allElements = new List<IRepoItem>();
            // Items whose category starts with "Unapproved" are dropped, unless every item is
            // unapproved, in which case all of them are kept.
            if ( items.All( f => f.Category.StartsWith( "Unapproved", StringComparison.OrdinalIgnoreCase ) ) )
            {
                allElements = items.ToList();
            }
            else
            {
                foreach ( var i in items )
                {
                    if ( !i.Category.StartsWith( "Unapproved", StringComparison.OrdinalIgnoreCase ) )
                        allElements.Add( i );
                }
            }

            bool selected = false;
            bool allHasGroup = true;
            string unnamedGroupName = "";
            var    groupsCount = new Dictionary<string, int>();
            var    groups = new Dictionary<string, ListViewGroup>();
            // While editing, repoItem stays in the list even when its user level is above the
            // configured one.
            allElements = allElements.Where( item => (int)item.UserLevel <= (int)AVSSettings.Instance.UserLevel || editing && item == repoItem ).ToList();
            // Clear runs before any group is added, so each call replaces the previous content.
            Clear();
            foreach ( var filter in allElements.OfType<NativeFilterRepoItem>() )
            {
                if ( !filter.Group.Assigned )
                    allHasGroup = false;

                if ( filter.IconDescription != null )
                    hasIcons = true;
            }

            // A catch-all group exists only if some native filter has no assigned group; force
            // then labels every element by its item name.
            if ( !allHasGroup)
            {
                if ( !string.IsNullOrEmpty( ForcedGroupName ) )
                    unnamedGroupName = ForcedGroupName;
                else
                    unnamedGroupName = "Elements".Tr();

                var group = new ListViewGroup(this, unnamedGroupName);
                groups[unnamedGroupName] = group;
                AddGroup( group );
                force = true;
            }

            foreach ( var filter in allElements.Where( filter => !string.IsNullOrEmpty( filter.Group.Name ) ) )
            {
                if ( !groupsCount.ContainsKey( filter.Group.Name ) )
                    groupsCount[filter.Group.Name] = 0;
                groupsCount[filter.Group.Name]++;
            }

            // With a catch-all group present, a name used by only one item gets no group of its
            // own: counts Blur 3 and Sharpen 1 create only a Blur group, and the Sharpen filter
            // lands in the catch-all group.
            foreach ( var key in groupsCount.Keys.Where(key => groupsCount[key] > (allHasGroup ? 0 : 1)) )
            {
                var group = new ListViewGroup(this, key);
                groups[key] = group;
                AddGroup( group );
            }

            // Only native filters become elements; other items only count toward group sizes.
            foreach ( var filter in allElements.OfType<NativeFilterRepoItem>() )
            {
                Image courseImage = null;
                if ( hasIcons )
                    courseImage = filter.IconDescription;
                var image   = courseImage ?? filter.Icon48 ?? MissingFilterIcon;
                var element = new FilterOptionListViewElement( this, filter, force, image, hasIcons, filter.IsDisabledInLite);
                element.ItemDragStarted += dataObject => ItemDragStarted?.Invoke( dataObject );
                ListViewGroup group;
                if ( filter.Group.Name == null || !groups.ContainsKey( filter.Group.Name ) )
                    group = groups[unnamedGroupName];
                else
                    group = groups[filter.Group.Name];
                group.AddItem( element );

                // When the filter is repoItem, its group and element are selected and the fallback
                // selection at the end is skipped.
                if ( filter != repoItem ) continue;

                SelectGroup( group );
                Select( element );
                selected = true;
            }

            foreach ( var group in Groups )
            {
                group.Collapsed  = false;
                group.AlwaysOpen = true;
                group.HeaderStyle = ListViewGroup.ListViewHeaderStyle.TextOnly;

                // Named groups are ordered by each item's group order and the catch-all group by
                // the default Sort; when every filter has a group, unnamedGroupName is empty, so
                // groups with a non-empty name take the order branch.
                if ( group.Name != unnamedGroupName && group.Elements.All( g => g is FilterOptionListViewElement ) )
                {
                    group.Sort( (a, b) => (((FilterOptionListViewElement) a).Item.Group.Order).CompareTo( ((FilterOptionListViewElement) b).Item.Group.Order ) );
                    continue;
                }

                group.Sort();
            }

            if ( !selected )
                SelectFirstElement();

            // This variant does not suspend repainting; it recomputes positions and invalidates
            // once at the end.
            RealignElements();
            Invalidate();
        }
    }
}
