/*
 * Keeps four display options for the filter catalog: auto-closing groups, grouping filters, the
 * search bar and splitting by library. They are persisted under the FiltersCatalog element. Each
 * setter writes its field and raises the matching event when the value differs or
 * ForceChangeEvents is on, so GUIOptions.Refresh can push the current state to every subscriber.
 * Defaults come from the field initializers, and only AutoClosingFilterGroups starts off.
 */
using System;
using System.Xml.Serialization;

namespace WelreVio
{
	
	[XmlRoot("FiltersCatalog")]
    [ModifiableSettingsContainer]
    public class FilterCatalogSettings : ISettings
    {
#pragma warning disable 693
		/// <summary>
		/// Excluded from XML and from Refresh's reassignment loop; it matters only while Refresh is
		/// running.
		/// </summary>
		[XmlIgnore]
        public bool ForceChangeEvents { get; set; }
        [XmlElement("AutoClosingFilterGroups")]
        [SettingsControl(Name = "Close open groups", ControlType = typeof(System.Windows.Forms.CheckBox), Group="Filter Catalog",Section="Filters",
            ToolTip="Allows only one opened group at a time.")]
        public bool AutoClosingFilterGroups
        {
            get
            {
                return autoClosingFilterGroups;
            }
            set
            {
                // With AutoClosingFilterGroups false and no forcing, assigning false is a no-op;
                // during Refresh the same assignment raises AutoClosingFilterGroupsChanged once.
                if (autoClosingFilterGroups != value || ForceChangeEvents)
                {
                    autoClosingFilterGroups = value;
                    if (AutoClosingFilterGroupsChanged != null)
                        AutoClosingFilterGroupsChanged(this, EventArgs.Empty);
                }
            }
        }

        [XmlElement("FilterGroupingEnabled")]
        [SettingsControl(Name="Merge filters by group",ControlType=typeof(System.Windows.Forms.CheckBox),
            Group="Filter Catalog",Section="Filters",
            ToolTip="Allows ZenvaTec to combine several filters items into single convenient tool.")]
        public bool FilterGroupingEnabled
        {
            get
            {
                // Backed by groupFilters; the persisted element name FilterGroupingEnabled comes
                // from the attribute, not the field.
                return groupFilters;
            }
            set
            {
                if (groupFilters != value || ForceChangeEvents)
                {
                    groupFilters = value;
                    if (FilterGroupingEnabledChanged != null)
                        FilterGroupingEnabledChanged(this, EventArgs.Empty);
                }
            }
        }

        [XmlElement("FilterSearchBar")]
        [SettingsControl(Name="Search bar enabled",ControlType=typeof(System.Windows.Forms.CheckBox),
            Group="Filter Catalog",Section="Filters",
            ToolTip="Enables searching in the Filter Catalog.")]
        public bool FilterSearchBar
        {
            get
            {
                return filterSearchBar;
            }
            set
            {
                if (filterSearchBar != value || ForceChangeEvents)
                {
                    filterSearchBar = value;
                    if (FilterSearchBarChanged != null)
                        FilterSearchBarChanged(this, EventArgs.Empty);
                }
            }
        }

        [XmlElement("GroupFiltersByLibrary")]
        [SettingsControl(Name = "Group categories by library", ControlType = typeof(System.Windows.Forms.CheckBox), Group = "Filter Catalog", Section = "Filters",
            ToolTip = "Filters in Filters Catalog will be split by library origin.")]
        public bool GroupFiltersByLibrary
        {
            get
            {
                return groupFiltersByLibrary;
            }
            set
            {
                if (groupFiltersByLibrary != value || ForceChangeEvents)
                {
                    groupFiltersByLibrary = value;
                    if (GroupFiltersByLibraryChanged != null)
                        GroupFiltersByLibraryChanged(this, EventArgs.Empty);
                }
            }
        }

#pragma warning restore 693
        /// <summary>
        /// Handlers receive this settings object as sender and EventArgs.Empty, so they must read
        /// the new value back from the property.
        /// </summary>
        public event EventHandler AutoClosingFilterGroupsChanged;
        public event EventHandler FilterSearchBarChanged;
        public event EventHandler GroupFiltersByLibraryChanged;
        public event EventHandler FilterGroupingEnabledChanged;
        private bool filterSearchBar = true;
        private bool groupFiltersByLibrary = true;
        private bool autoClosingFilterGroups = false;
        /// <summary>
        /// These initial values apply when the object is constructed and are kept when the XML
        /// lacks the corresponding element.
        /// </summary>
        private bool groupFilters= true;
	}
}
