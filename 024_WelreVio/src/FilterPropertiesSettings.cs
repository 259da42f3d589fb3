/*
 * Holds a single flag, on by default and persisted under FilterProperties, for showing context
 * help at the bottom of the filter properties window. Its setter raises IsBottomHelpVisibleChanged
 * on a real change or whenever ForceChangeEvents is set, which lets GUIOptions.Refresh replay it.
 */
using System;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace WelreVio
{
   
	[XmlRoot("FilterProperties")]
    [ModifiableSettingsContainer]
    public class FilterPropertiesSettings : ISettings
    {
#pragma warning disable 693
		[XmlIgnore]
        public bool ForceChangeEvents { get; set; }
        [XmlElement("IsBottomHelpVisible")]
        [SettingsControl(Name = "Show context help", ControlType=typeof(CheckBox),Group="Filter Properties",Section="Filters",
            ToolTip="Shows help for current selected property at the bottom of the Filter Properties window.")]
        public bool IsBottomHelpVisible
        {
            get { return isBottomHelpVisible; }
            set
            {
                // A forced assignment of the unchanged value still fires the event.
                if (isBottomHelpVisible != value || ForceChangeEvents)
                {
                    isBottomHelpVisible = value;
                    if (IsBottomHelpVisibleChanged != null)
                        IsBottomHelpVisibleChanged(this, EventArgs.Empty);
                }
            }
        }

#pragma warning restore 693
        private bool isBottomHelpVisible = true;
		public event EventHandler IsBottomHelpVisibleChanged;
	}
}
