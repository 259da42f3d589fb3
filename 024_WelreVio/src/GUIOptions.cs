/*
 * Acts as the root settings object. It carries general editor and execution options itself and
 * owns one instance of each section settings class, which XmlSerializer writes as child elements
 * of Options. The constructor creates every section, so a section missing from the XML still
 * exists with its defaults. Most setters compare first and raise a change event, like the section
 * classes. Refresh walks this object and its sections by reflection, turning on ForceChangeEvents
 * and assigning each persisted property its own value so that every change event fires with the
 * current value.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace WelreVio
{
    [XmlRoot("Options")]
    [ModifiableSettingsContainer]
    public class GUIOptions : ISettings
    {
#pragma warning disable 693
		/// <summary>
		/// Not persisted and skipped by Refresh; Refresh switches it on for each object it visits
		/// and off again when done.
		/// </summary>
		[XmlIgnore]
        public bool ForceChangeEvents { get; set; }

        /// <summary>
        /// XmlIgnore keeps this out of the file, so it resets to false on every start; it also
        /// keeps Refresh from reassigning it.
        /// </summary>
        [XmlIgnore]
        [SettingsControl(Name="Show exceptions call stack", ControlType=typeof(CheckBox),Group="Debug", Section="Environment",
            ToolTip="If checked, error message may contain exception call stack.")]
        [DebugSetting]
        public bool ShowExceptionCallStack
        {
            get { return showExceptionCallStack; }
            set { showExceptionCallStack = value; }
        }

        /// <summary>
        /// Also XmlIgnore: it is not saved, returns to its initializer value true on each start,
        /// and is ignored by Refresh.
        /// </summary>
        [XmlIgnore]
        [SettingsControl(Name="Silence Exceptions Thrown by Program Model in Transition State", ControlType=typeof(CheckBox),
            Group="Debug",Section="Program Edition",
            ToolTip="If unchecked, all exceptions caught when calling program model in transition state are displayed in message box.")]
        [DebugSetting]
        public bool SilenceExceptions
        {
            get { return silenceExceptions; }
            set { silenceExceptions = value; }
        }


        [XmlElement("ShortNames")]
        [SettingsControl(Name = "Display short project name in the Title Bar", ControlType=typeof(CheckBox),Group="General",
            Section="Environment",
            ToolTip="If checked, only name of the current project is displayed in the Main Window title. Otherwise, full path to the project file is displayed.")]
        public bool ShortNames
        {
            get { return shortNames; }
            set
            {
                if (shortNames != value || ForceChangeEvents)
                {
                    shortNames = value;
                    if (ShortNamesChanged != null)
                        ShortNamesChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// The setter accepts any int without a range check, and the value is 3 when absent from
        /// the XML. Example: assigning 3 again normally does nothing, but raises
        /// FloatingPointPrecisionChanged while Refresh is running.
        /// </summary>
        [XmlElement("FloatingPointPrecision")]
        [SettingsControl(Name = "Floating point significant digits:", ControlType=typeof(WelreVio.PrecisionChooser), Group="General",Section="Environment",
            ToolTip="Sets the number of digits after floating point separator.")]
        public int FloatingPointPrecision
        {
            get { return floatingPointPrecision; }
            set
            {
                if (floatingPointPrecision != value || ForceChangeEvents)
                {
                    floatingPointPrecision = value;
                    if (FloatingPointPrecisionChanged != null)
                        FloatingPointPrecisionChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// A plain setter with no event, so Refresh's reassignment changes nothing observable.
        /// </summary>
        [XmlElement("BreakAfterError")]
        [SettingsControl(Name="Break when an exception occurred", ControlType=typeof(CheckBox),Group="General",
            Section="Program Execution",
            ToolTip="Automatically breaks program when exception occurred.")]
        public bool BreakAfterError
        {
            get { return breakAfterError; }
            set { breakAfterError = value; }
        }

        [XmlElement("BreakAfterWarning")]
        [SettingsControl(Name="Break when a warning occurred", ControlType=typeof(CheckBox),Group="General",
            Section="Program Execution",
            ToolTip="Automatically breaks program when warning occurred.")]
        public bool BreakAfterWarning
        {
            get { return breakAfterWarning; }
            set { breakAfterWarning = value; }
        }

        [XmlElement("BreakOnAssertion")]
        [ExecutionSensitiveSetting]
        [SettingsControl(Name="Break on assertion failed", ControlType=typeof(CheckBox),Group="General",
            Section="Program Execution",
            ToolTip="Automatically breaks program when assertion failed.")]
        public bool BreakOnAssertionFailed
        {
            get { return breakOnAssertionFailed; }
            set
            {
                if (breakOnAssertionFailed != value || ForceChangeEvents)
                {
                    breakOnAssertionFailed = value;
                    if (BreakOnAssertionFailedChanged != null)
                        BreakOnAssertionFailedChanged(this, EventArgs.Empty);
                }
            }
        }

        [XmlElement("DiagnosticsMode")]
        [ExecutionSensitiveSetting]
        [SettingsControl(Name = "Diagnostic mode",ControlType=typeof(CheckBox),Group="General",Section="Program Execution",
            ToolTip="Enables or disables computation of diagnostic output values.")]
        public bool ExecutionInDiagnosticsMode
        {
            get { return executionInDiagnosticsMode; }
            set
            {
                if (executionInDiagnosticsMode != value || ForceChangeEvents)
                {
                    executionInDiagnosticsMode = value;
                    if (ExecutionInDiagnosticsModeChanged != null)
                        ExecutionInDiagnosticsModeChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Auto-properties like this one start false and have no change event.
        /// </summary>
        [XmlElement("AutoStat")]
        [SettingsControl(Name="Display performance statistics automatically when execution is finished",
            ControlType=typeof(CheckBox),Group="General",Section="Program Execution",
            ToolTip="Automatically opens the Statistics window after program execution.")]
        public bool AutoStats { get; set; }

        [XmlElement("SaveBeforeRun")]
        [SettingsControl(Name="Save changes before execution",ControlType=typeof(CheckBox),Group="General",
            Section="Program Execution",
            ToolTip="Automatically saves program before execution start.")]
        public bool SaveBeforeRun { get; set; }

        [XmlElement("SimulateExecutorHMI")]
        [SettingsControl(Name = "Display HMI in Standalone Window", ControlType=typeof(CheckBox),Group="HMI",
            Section="Program Execution",
            ToolTip="Displays HMI in a separate window as if it was run in TallaRo Executor.",
            DisabledEditions=SettingExclusion.Lite|SettingExclusion.Smart|SettingExclusion.OpenCV)]
        public bool SimulateExecutorHMI { get { return false; } set { } }

        /// <summary>
        /// Persisted, but unlike its neighbours it has no SettingsControl attribute. The setter
        /// honours ForceChangeEvents only for the write; with no event, nothing is notified of
        /// changes.
        /// </summary>
        [XmlElement("GlobalRerunEnabled")]
        public bool GlobalRerunEnabled
        {
            get { return globalRerunEnabled; }
            set
            {
                if (globalRerunEnabled != value || ForceChangeEvents)
                {
                    globalRerunEnabled = value;
                }
            }
        }

        [XmlElement("ProgramVisualization")]
        [SettingsControl(Name="Previews update mode:",ControlType=typeof(ProgramVisualizationModeChooser),
            Group="General",Section="Program Execution",
            ToolTip="Sets how program will be visualized in context of previews refreshing.",
            DisabledEditions=SettingExclusion.Smart)]
        public ProgramVisualizationMode ProgramVisualization
        {
            get { return visualizationMode; }
            set
            {
                if (visualizationMode != value || ForceChangeEvents)
                {
                    visualizationMode = value;
                    if (ProgramVisualizationChanged != null)
                        ProgramVisualizationChanged(this, EventArgs.Empty);

                }
            }
        }

        [XmlElement("AutoLoad")]
        [SettingsControl(Name="Load last project on application startup", ControlType=typeof(CheckBox),Group="Startup",
            Section="Environment",
            ToolTip="Loads previously opened program at ZenvaTec startup.")]
        public bool AutoLoad { get; set; }

        /// <summary>
        /// ClickHandlerName holds the name of the FiltersReloadRequested delegate field declared
        /// below, so renaming that field without updating this string leaves the two out of step.
        /// </summary>
        [XmlElement("AutoReloadFilters")]
        [ButtonedSettingsControl(Name = "Auto reload filters", ButtonCaption = "Reload now", ClickHandlerName = "FiltersReloadRequested",
            Group = "Library", Section = "Filters",
            ToolTip = "Tracks loaded filters directories for changes and reloads filters if any has been detected.")]
        public bool AutoReloadFilters
        {
            get { return autoReloadFilters; }
            set
            {
                if (autoReloadFilters!=value || ForceChangeEvents)
                {
                    autoReloadFilters = value;
                    if (AutoReloadFiltersChanged!=null)
                        AutoReloadFiltersChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Likewise, ClickHandlerName names the ProgramAssociationCheckRequested field; the bool
        /// itself is a plain auto-property that defaults to false.
        /// </summary>
        [XmlElement("CheckDefaultProgram")]
        [ButtonedSettingsControl(Name="Check .avproj file association on startup", ButtonCaption="Check now", ClickHandlerName= "ProgramAssociationCheckRequested",
            Group="Default Program",Section="File Associations",
            ToolTip="Check if current program is the default for opening .avproj Files on startup.")]
        public bool CheckDefaultProgram { get; set; }


        /// <summary>
        /// Each section is serialized as a child element named by the XmlElement here, which
        /// overrides the section class's own XmlRoot. Refresh recurses into any section whose type
        /// implements ISettings.
        /// </summary>
        [XmlElement("Console")]
        public ConsoleSettings ConsoleSettings { get; set; }
        [XmlElement("ProgramEditor")]
        public ProgramEditorSettings ProgramEditorSettings { get; set; }
        [XmlElement("HMI")]
        public HMISettings HMISettings { get; set; }
        [XmlElement("FiltersCatalog")]
        public FilterCatalogSettings FilterCatalogSettings { get; set; }
        [XmlElement("Toolbox")]
        public ToolboxSettings ToolboxSettings { get; set; }
        [XmlElement("Results")]
        public ResultsSettings ResultsSettings { get; set; }
        [XmlElement("FilterProperties")]
        public FilterPropertiesSettings FilterPropertiesSettings { get; set; }
        [XmlElement("ProjectExplorer")]
        public ProjectExplorerSettings ProjectExplorerSettings {get; set;}
        /// <summary>
        /// The child element is ProjectAvdata even though the class's XmlRoot says
        /// ProjectBinaryFiles; the XmlElement name is the one written and read here.
        /// </summary>
        [XmlElement("ProjectAvdata")]
        public ProjectBinaryFilesSettings ProjectBinaryFilesSettings { get; set; }
        [XmlElement("PreviewsSettings")]
        public PreviewsSettings PreviewsSettings { get; set; }
        [XmlElement("DisabledDialogsSettings")]
        public DisabledDialogsSettings DisabledDialogsSettings
        {
            get;
            set;
        }
        /// <summary>
        /// Not a section despite sitting among them: a plain persisted bool, false by default, with
        /// no event.
        /// </summary>
        [XmlElement("ShowOnlySupportedMacrofilters")]
        public bool ShowOnlySupportedMacrofilters { get; set; }
        #region Private functionality

#pragma warning restore 693

        private bool silenceExceptions = true;
        private bool autoReloadFilters = true;
        private bool breakAfterError = true;
        private bool breakAfterWarning = true;
        private bool breakOnAssertionFailed = true;
        private bool executionInDiagnosticsMode = true;
        private bool shortNames = true;
        private int floatingPointPrecision = 3;
        private bool globalRerunEnabled = true;
        /// <summary>
        /// A public delegate field rather than an event, so code outside the class can both assign
        /// and invoke it. XmlIgnore stops XmlSerializer, which also handles public fields, from
        /// trying to serialize a delegate.
        /// </summary>
        [XmlIgnore]
        public EventHandler FiltersReloadRequested;
        [XmlIgnore]
        public EventHandler ProgramAssociationCheckRequested;
        #endregion Private functionality
        public event EventHandler AutoReloadFiltersChanged;
        public event EventHandler ExecutionInDiagnosticsModeChanged;
        public event EventHandler ShortNamesChanged;
        public event EventHandler FloatingPointPrecisionChanged;
        public event EventHandler BreakOnAssertionFailedChanged;
        public event EventHandler ProgramVisualizationChanged;
        private bool showExceptionCallStack;
        /// <summary>
        /// With no initializer, visualizationMode starts at default(ProgramVisualizationMode) until
        /// XML or code assigns it.
        /// </summary>
        private ProgramVisualizationMode visualizationMode;

        /// <summary>
        /// Creates all eleven section objects; XmlSerializer calls this constructor before filling
        /// anything, so sections absent from the file keep their class defaults and Refresh finds a
        /// non-null value behind each section property.
        /// </summary>
        public GUIOptions()
        {
            ConsoleSettings = new ConsoleSettings();
            ProgramEditorSettings = new ProgramEditorSettings();
            FilterCatalogSettings = new FilterCatalogSettings();
            ResultsSettings = new ResultsSettings();
            ToolboxSettings = new ToolboxSettings();
            HMISettings = new HMISettings();
            FilterPropertiesSettings = new FilterPropertiesSettings();
            ProjectExplorerSettings = new ProjectExplorerSettings();
            ProjectBinaryFilesSettings = new ProjectBinaryFilesSettings();
            PreviewsSettings = new PreviewsSettings();
            DisabledDialogsSettings = new DisabledDialogsSettings();
        }

        #region ISettings Members

        /// <summary>
        /// Replays change events for a settings object and everything nested in it, starting from
        /// this instance when no argument is given. It turns on the target's ForceChangeEvents.
        /// Then, for each public property, it recurses if the property's type implements an
        /// interface named ISettings; otherwise, if the property is settable and lacks XmlIgnore,
        /// it assigns the property its own current value. The forced setters treat that as a change
        /// and raise their events. The flag is cleared when the loop ends.
        /// </summary>
        public void Refresh(ISettings settingsObject = null)
        {
            // Refresh() behaves like Refresh(this); recursive calls pass the nested section
            // instead.
            if (settingsObject == null)
                settingsObject = this;
            Type settingsObjectType = settingsObject.GetType();

            // Must be set before the loop: the setters compare old and new values, and without the
            // flag assigning a property its own value raises nothing.
            settingsObject.ForceChangeEvents = true;
            foreach (PropertyInfo propertyInfo in settingsObjectType.GetProperties())
            {

                // GetInterface finds the interface by name, case-sensitively (ignoreCase is
                // false). A section such as ConsoleSettings therefore gets its own Refresh pass
                // with its own ForceChangeEvents, and is not reassigned as a whole.
                if (propertyInfo.PropertyType.GetInterface("ISettings", false) != null)
                {
                    Refresh(propertyInfo.GetValue(settingsObject, null) as ISettings);
                }
                else if (propertyInfo.SetMethod != null && !propertyInfo.GetCustomAttributes(true).OfType<XmlIgnoreAttribute>().Any())
                {
                    // Example: with ShortNames true, this reads true and writes true; the forced
                    // setter stores it again and raises ShortNamesChanged. Events fire in
                    // reflection property order, which .NET does not guarantee, so handlers should
                    // not depend on any sequence.
                    propertyInfo.SetValue(settingsObject, propertyInfo.GetValue(settingsObject, null), null);
                }
            }
            // Cleared afterwards, so later ordinary assignments raise events only on real changes
            // again.
            settingsObject.ForceChangeEvents = false;
        }
        #endregion ISettings Members
    }
}
