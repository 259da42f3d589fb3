/*
 * Holds the options of the Results window, which are saved as XML under the Results element and
 * shown in the View settings. Each setter raises its Action event only when the value changes or
 * ForceChangeEvents is true. The four ShowOnly check boxes are not stored on their own; each one
 * reads or toggles a single flag of ContentFilter, so only that combined value is saved and only
 * ResultsContentFilterChanged reports their changes.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace WelreVio
{
    [XmlRoot("Results")]
    [ModifiableSettingsContainer]
    public class ResultsSettings : ISettings
    {
        /// <summary>
        /// Defaults: a flat list with labels, no statistics columns, contents from the current
        /// macrofilter, and only visible textual outputs.
        /// </summary>
        private bool flatList = true;
        private bool useLabels = true;
        private bool showStatistics = false;
        private ResultsContentMode resultsContentMode = ResultsContentMode.CurrentMacrofilter;
        private ResultsContentFilter resultsContentFilter = ResultsContentFilter.Visible | ResultsContentFilter.Textual;

        /// <summary>
        /// When true, setters raise their events even if the value is unchanged, which lets
        /// listeners be refreshed with the current state.
        /// </summary>
        [XmlIgnore]
        public bool ForceChangeEvents { get; set; }

        /// <summary>
        /// These events take no arguments, so listeners read the new value back from this object.
        /// </summary>
        public event Action FlatListChanged;

        public event Action ShowStatisticsChanged;

        public event Action UseLabelsChanged;

        public event Action ResultsContentModeChanged;

        public event Action ResultsContentFilterChanged;

        [XmlElement("FlatList")]
        [SettingsControl(Name = "Flat view", ControlType = typeof(CheckBox), Group = "View", Section = "Results", ToolTip = "If checked, outputs are arranged in a flat list in the results. Otherwise, outputs are only displayed in a tree layout according to their logical relationship to their parent outputs.")]
        public bool FlatList
        {
            get
            {
                return flatList;
            }
            set
            {
                if (flatList != value || ForceChangeEvents)
                {
                    flatList = value;
                    FlatListChanged?.Invoke();
                }
            }
        }

        [XmlElement("ShowStatistics")]
        [SettingsControl(Name = "Show statistics columns", ControlType = typeof(CheckBox), Group = "View", Section = "Results", ToolTip = "If checked, statistics-related columns are displayed.")]
        public bool ShowStatistics
        {
            get
            {
                return showStatistics;
            }
            set
            {
                if (showStatistics != value || ForceChangeEvents)
                {
                    showStatistics = value;
                    ShowStatisticsChanged?.Invoke();
                }
            }
        }

        [XmlElement("UseLabels")]
        [SettingsControl(Name = "Use output labels", ControlType = typeof(CheckBox), Group = "View", Section = "Results", ToolTip = "If checked, labeled outputs are presented as their Data Source Labels. Otherwise, original output name is used.")]
        public bool UseLabels
        {
            get
            {
                return useLabels;
            }
            set
            {
                if (useLabels != value || ForceChangeEvents)
                {
                    useLabels = value;
                    UseLabelsChanged?.Invoke();
                }
            }
        }

        [XmlElement("ResultsContentMode")]
        [SettingsControl(Name = "Contents", ControlType = typeof(ResultsContentModeSelector), Group = "View", Section = "Results", ToolTip = "Defines the source for the results control contents. Either the selected filters or all filters in the current macrofilter (variant).")]
        public ResultsContentMode Mode
        {
            get
            {
                return resultsContentMode;
            }
            set
            {
                if (resultsContentMode != value || ForceChangeEvents)
                {
                    resultsContentMode = value;
                    ResultsContentModeChanged?.Invoke();
                }
            }
        }

        /// <summary>
        /// This element is the only stored form of the four ShowOnly options, and it has no control
        /// of its own in the dialog.
        /// </summary>
        [XmlElement("ResultsContentFilter")]
        public ResultsContentFilter ContentFilter
        {
            get
            {
                return resultsContentFilter;
            }
            set
            {
                if (resultsContentFilter != value || ForceChangeEvents)
                {
                    resultsContentFilter = value;
                    ResultsContentFilterChanged?.Invoke();
                }
            }
        }

        [XmlIgnore]
        [SettingsControl(Name = "Show only visible outputs", ControlType = typeof(CheckBox), Group = "View", Section = "Results", ToolTip = "If checked, hidden outputs are also hidden in the results.")]
        public bool ShowOnlyVisible
        {
            // True only when the Visible bit is set, whatever the other bits are.
            get => (ContentFilter & ResultsContentFilter.Visible) == ResultsContentFilter.Visible;
            // This goes through the ContentFilter setter, so a real change raises
            // ResultsContentFilterChanged. For example, from Visible|Textual, setting this to
            // false leaves Textual and raises the event, while setting it to true changes nothing
            // and stays silent unless ForceChangeEvents is set.
            set
            {
                if (value)
                    ContentFilter |= ResultsContentFilter.Visible;
                else
                    ContentFilter &= ~ResultsContentFilter.Visible;
            }
        }

        [XmlIgnore]
        [SettingsControl(Name = "Show only textual outputs", ControlType = typeof(CheckBox), Group = "View", Section = "Results", ToolTip = "If checked, only outputs of textual data type (e.g. String, Integer, Real, etc.) are shown in the results.")]
        public bool ShowOnlyTextual
        {
            // Checks only the Textual bit, so Visible|Textual reads as true.
            get => (ContentFilter & ResultsContentFilter.Textual) == ResultsContentFilter.Textual;
            // Clearing the flag with AND NOT leaves the other three flags as they are.
            set
            {
                if (value)
                    ContentFilter |= ResultsContentFilter.Textual;
                else
                    ContentFilter &= ~ResultsContentFilter.Textual;
            }
        }

        [XmlIgnore]
        [SettingsControl(Name = "Show only checked outputs", ControlType = typeof(CheckBox), Group = "View", Section = "Results", ToolTip = "If checked, only outputs which are checked.")]
        public bool ShowOnlyChecked
        {
            // Checked is not in the default filter, so this reads false until it is set.
            get => (ContentFilter & ResultsContentFilter.Checked) == ResultsContentFilter.Checked;
            set
            {
                if (value)
                    ContentFilter |= ResultsContentFilter.Checked;
                else
                    ContentFilter &= ~ResultsContentFilter.Checked;
            }
        }

        [XmlIgnore]
        [SettingsControl(Name = "Show only labeled outputs", ControlType = typeof(CheckBox), Group = "View", Section = "Results", ToolTip = "If checked, only outputs which have the label defined.")]
        public bool ShowOnlyLabeled
        {
            // Tests only the Labeled bit.
            get => (ContentFilter & ResultsContentFilter.Labeled) == ResultsContentFilter.Labeled;
            set
            {
                if (value)
                    ContentFilter |= ResultsContentFilter.Labeled;
                else
                    ContentFilter &= ~ResultsContentFilter.Labeled;
            }
        }
    }
}
