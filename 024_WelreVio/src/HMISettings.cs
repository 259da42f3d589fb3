/*
 * Holds two HMI editor options, the control search bar and grouping control properties into
 * categories. Both are true by default and persisted under the HMI element. Each setter raises its
 * event on a real change, or on any assignment during GUIOptions.Refresh because ForceChangeEvents
 * is set then.
 */
using System;
using System.Xml.Serialization;

namespace WelreVio
{
	[XmlRoot("HMI")]
    [ModifiableSettingsContainer]
    public class HMISettings : ISettings
    {
#pragma warning disable 693
		[XmlIgnore]
        public bool ForceChangeEvents { get; set; }
        /// <summary>
        /// These SettingsControl attributes carry no ToolTip, unlike most other settings.
        /// </summary>
        [XmlElement("ControlSearchBar")]
        [SettingsControl(Name="Search bar enabled",ControlType=typeof(System.Windows.Forms.CheckBox),Group="HMI",Section="Program Edition")]
        public bool ControlSearchBar
        {
            get { return showControlSearchBar; }
            set
            {
                // ControlSearchBar is backed by showControlSearchBar; the XML element uses the
                // property's name.
                if (showControlSearchBar != value || ForceChangeEvents)
                {
                    showControlSearchBar = value;
                    if (ControlSearchBarChanged != null)
                        ControlSearchBarChanged(this, EventArgs.Empty);
                }
            }
        }

        [XmlElement("GroupPropertiesInCategories")]
        [SettingsControl(Name="Group control properties into categories",ControlType=typeof(System.Windows.Forms.CheckBox),Group="HMI",Section="Program Edition")]
        public bool GroupPropertiesInCategories
        {
            get { return groupPropertiesInCategories; }
            set
            {
                if (groupPropertiesInCategories != value || ForceChangeEvents)
                {
                    groupPropertiesInCategories = value;
                    if (GroupPropertiesInCategoriesChanged != null)
                        GroupPropertiesInCategoriesChanged(this, EventArgs.Empty);
                }
            }
        }
#pragma warning restore 693
        /// <summary>
        /// The initializers supply the defaults when the XML lacks these elements.
        /// </summary>
        private bool groupPropertiesInCategories = true;
        private bool showControlSearchBar = true;
		public event EventHandler GroupPropertiesInCategoriesChanged;
        public event EventHandler ControlSearchBarChanged;
    }
}
