/*
 * Holds the program editor's user preferences, which are read from and written to XML under the
 * XmlElement name on each property. The SettingsControl and SettingsControlProperty attributes
 * describe what a settings page needs to edit each value: caption, control type, group, section,
 * tooltip and control limits. Most values sit in a private field behind a setter that raises a
 * matching Changed event only when the stored value actually changes, or on every assignment while
 * ForceChangeEvents is true. Several setters clamp their input first. XmlIgnore members hold
 * runtime-only state that is not persisted and starts from its initializer.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Resources;
using TallaRo.Controls;
using System.Windows.Forms;

namespace WelreVio
{
    /// <summary>
    /// The object is serialized as a ProgramEditor element when it is the XML root.
    /// </summary>
    [XmlRoot("ProgramEditor")]
    [ModifiableSettingsContainer]
    public class ProgramEditorSettings : ISettings
    {
        /// <summary>
        /// These zoom bounds feed both the ProgramEditorZoom clamp and its SettingsControlProperty
        /// Minimum and Maximum, so the spin box range and the stored value agree.
        /// </summary>
        private const int MinProgramEditorZoom = 80;
        private const int MaxProgramEditorZoom = 300;

        /// <summary>
        /// Not persisted. While true, setters that test it raise their Changed event even when the
        /// value is unchanged, which lets a caller replay the current state to listeners.
        /// QuickCommandAccess, ShowArraySynchronizationInProgramEditor, ShowInstanceIndices,
        /// ProgramEditorZoom and FilterIconSize compare values only and ignore it.
        /// </summary>
        [XmlIgnore]
        public bool ForceChangeEvents { get; set; }

        #region MacrofiltersNavigator

        /// <summary>
        /// Defaults to true, so a file without this element leaves the tree view on.
        /// </summary>
        private bool navigatorTreeView = true;

        [XmlElement("MacrofiltersNavigatorExpandedTreeView")]
        [SettingsControl(Name = "Expanded tree view", ControlType = typeof(CheckBox), Group = "Macrofilter Navigator", Section = "Program Edition",
            ToolTip = "Shows parent-child relations between macrofilters. If not checked, macrofilters will be listed without any marked relations.")]
        public bool NavigatorTreeView
        {
            get { return navigatorTreeView; }
            set
            {
                // The field is written before the event fires, so handlers that read
                // NavigatorTreeView see the new value.
                if(navigatorTreeView != value || ForceChangeEvents)
                {
                    navigatorTreeView = value;
                    NavigatorTreeViewChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler NavigatorTreeViewChanged;

        /// <summary>
        /// There is no initializer, so this setting starts false, unlike its neighbours.
        /// </summary>
        private bool navigatorShowToolTips;

        [XmlElement("MacrofiltersNavigatorShowTooltips")]
        [SettingsControl(Name = "Show macrofilters preview in tooltips", ControlType = typeof(CheckBox), Group = "Macrofilter Navigator", Section = "Program Edition",
            ToolTip = "Shows the graphical previews of macrofilters as tooltips.")]
        public bool NavigatorShowToolTips
        {
            get 
            {
                return navigatorShowToolTips;
            }
            set
            {
                if(navigatorShowToolTips != value || ForceChangeEvents)
                {
                    navigatorShowToolTips = value;
                    NavigatorShowToolTipsChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler NavigatorShowToolTipsChanged;


        /// <summary>
        /// Defaults to true. The setter follows the same compare-or-force rule and raises
        /// HideMacrosListAfterSelectionChanged.
        /// </summary>
        private bool hideMacrosListAfterSelection = true;

        [XmlElement("HideMacrosListAfterSelection")]
        [SettingsControl(Name = "Auto hide macrofilter list", ControlType = typeof(CheckBox), Group = "Macrofilter Navigator", Section = "Program Edition",
            ToolTip = "Hides the expanded list of macrofilters on selection.")]
        public bool HideMacrosListAfterSelection
        {
            get 
            { 
                return hideMacrosListAfterSelection;
            }
            set 
            {
                if(hideMacrosListAfterSelection != value || ForceChangeEvents)
                {
                    hideMacrosListAfterSelection = value;
                    HideMacrosListAfterSelectionChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler HideMacrosListAfterSelectionChanged;

        #endregion

        #region ProgramEditor

        /// <summary>
        /// Comments, comment wrapping and formula wrapping all start enabled.
        /// </summary>
        private bool showComments = true;

        [XmlElement("ShowComments")]
        [SettingsControl(Name = "Show comments", ControlType = typeof(CheckBox), Group = "Program Editor", Section = "Program Edition",
            ToolTip = "Enables filter instances comments.")]
        public bool ShowComments
        {
            get
            {
                return showComments;
            }
            set
            {
                if(showComments != value || ForceChangeEvents)
                {
                    showComments = value;
                    ShowCommentsChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler ShowCommentsChanged;

        private bool wrapComments = true;

        [XmlElement("WrapComments")]
        [SettingsControl(Name = "Wrap comments", ControlType = typeof(CheckBox), Group = "Program Editor", Section = "Program Edition",
            ToolTip = "Wraps long comments or, when unchecked, clips comments to single line.")]
        public bool WrapComments
        {
            get 
            {
                return wrapComments;
            }
            set 
            {
                if(wrapComments != value || ForceChangeEvents)
                {
                    wrapComments = value;
                    WrapCommentsChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler WrapCommentsChanged;

        private bool wrapFormulas = true;

        [XmlElement("WrapFormulas")]
        [SettingsControl(Name = "Wrap formulas", ControlType = typeof(CheckBox), Group = "Program Editor", Section = "Program Edition",
            ToolTip = "Expands formula blocks to display entire formulas.")]
        public bool WrapFormulas
        {
            get
            {
                return wrapFormulas;
            }
            set
            {
                if (wrapFormulas != value || ForceChangeEvents)
                {
                    wrapFormulas = value;
                    WrapFormulasChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler WrapFormulasChanged;

        /// <summary>
        /// Starts at ShowOnSelection and is edited through a QuickCommandSelector control.
        /// </summary>
        private QuickCommandAccess quickCommandAccess = QuickCommandAccess.ShowOnSelection;

        [XmlElement("QuickCommandVisibility")]
        [SettingsControl(Name = "Block quick commands visibility: ", ControlType = typeof(QuickCommandSelector), Group = "Program Editor", Section = "Program Edition",
            ToolTip = "Defines the visibility of block quick commands (for adding new inputs and outputs).")]
        public QuickCommandAccess QuickCommandAccess
        {
            get
            {
                return quickCommandAccess;
            }
            set
            {
                // Only a real change raises the event; ForceChangeEvents has no effect here.
                if(quickCommandAccess != value)
                {
                    quickCommandAccess = value;
                    QuickCommandAccessChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler QuickCommandAccessChanged;

        /// <summary>
        /// Measured in milliseconds, starting at 500.
        /// </summary>
        private decimal toolTipDelay = 500;

        /// <summary>
        /// No SettingsControlProperty limits are given, so the NumericUpDownSettingControl keeps
        /// the 1 to 10000 range its constructor sets, which matches the clamp in the setter.
        /// </summary>
        [XmlElement("ToolTipDelay")]
        [SettingsControl(Name = "Tooltip delay [ms]:", ControlType = typeof(NumericUpDownSettingControl), Group = "Program Editor", Section = "Program Edition",
            ToolTip = "Defines a delay in milliseconds of the tooltip appearance for hovered program elements.")]
        [System.ComponentModel.DefaultValue(500)]
        public decimal ToolTipDelay
        {
            get { return toolTipDelay; }
            set
            {
                // Out-of-range input is clamped: 0 or -5 stores 1, 12000 stores 10000, and 750 is
                // kept. The comparison then runs on the clamped value, so setting 12000 twice
                // raises the event only once unless the event is forced.
                if(value <= 0)
                    value = 1;
                else if(value > 10000)
                    value = 10000;
                if(toolTipDelay != value || ForceChangeEvents)
                {
                    toolTipDelay = value;
                    ToolTipDelayChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler ToolTipDelayChanged;

        /// <summary>
        /// Shown under the Program Analysis group even though it sits in this region. It starts
        /// true and its setter ignores ForceChangeEvents.
        /// </summary>
        private bool showArraySynchronizationInProgramEditor = true;

        [XmlElement("ShowArraySynchronizationInProgramEditor")]
        [System.ComponentModel.DefaultValue(true)]
        [SettingsControl(Name = "Show array synchronization in Program Editor", ControlType = typeof(CheckBox), Group = "Program Analysis", Section = "Program Edition",
            ToolTip = "If checked, array synchronization is presented in Program Edition.")]
        public bool ShowArraySynchronizationInProgramEditor
        {
            get { return showArraySynchronizationInProgramEditor; }
            set
            {
                if(showArraySynchronizationInProgramEditor != value)
                {
                    showArraySynchronizationInProgramEditor = value;
                    ShowArraySynchronizationInProgramEditorChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler ShowArraySynchronizationInProgramEditorChanged;

        private bool showInstanceIndices = true;

        [XmlElement("ShowInstanceIndices")]
        [System.ComponentModel.DefaultValue(true)]
        [SettingsControl(Name = "Show indices of filter instances", ControlType = typeof(CheckBox), Group = "Program Editor", Section = "Program Edition",
            ToolTip = "If checked, indices of filter instances will be visible.")]
        public bool ShowInstanceIndices
        {
            get
            {
                return showInstanceIndices;
            }
            set
            {
                if(showInstanceIndices != value)
                {
                    showInstanceIndices = value;
                    ShowInstanceIndicesChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler ShowInstanceIndicesChanged;

        /// <summary>
        /// Controls whether port names carry array, conditional and optional markers. It starts
        /// true and honours ForceChangeEvents.
        /// </summary>
        private bool showPortExecutionModeModifier = true;

        [XmlElement("ShowPortExecutionModeModifier")]
        [System.ComponentModel.DefaultValue(true)]
        [SettingsControl(Name = "Show array and conditional markers on filter ports", ControlType = typeof(CheckBox), Group = "Program Editor", Section = "Program Edition",
            ToolTip = "If checked, ports that accepts or introduce array ([]), conditional (?) or optional (*) data will include appropriate information in their names.")]
        public bool ShowPortExecutionModeModifier
        {
            get { return showPortExecutionModeModifier; }
            set
            {
                if(showPortExecutionModeModifier != value || ForceChangeEvents)
                {
                    showPortExecutionModeModifier = value;
                    ShowPortExecutionModeModifierChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler ShowPortExecutionModeModifierChanged;

        /// <summary>
        /// Starts Compact, matching its DefaultValue attribute. Its metadata also sets
        /// DisabledEditions to SettingExclusion.Smart.
        /// </summary>
        private EditorViewType editorViewType = EditorViewType.Compact;

        [XmlElement("EditorViewType")]
        [DefaultValue(EditorViewType.Compact)]
        [SettingsControl(Name = "Editor view type: ", ControlType = typeof(EditorViewTypeSelector), Group = "Program Editor", Section = "Program Edition",
            ToolTip = "Enables choosing the information amount displayed in the program editor.", DisabledEditions = SettingExclusion.Smart)]
        public EditorViewType EditorViewType
        {
            get { return editorViewType; }
            set
            {
                if(editorViewType != value || ForceChangeEvents)
                {
                    editorViewType = value;
                    EditorViewTypeChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler EditorViewTypeChanged;

        /// <summary>
        /// The next three properties are runtime-only: XmlIgnore keeps them out of the file, they
        /// have no settings metadata or events, and each new instance starts from its initializer.
        /// </summary>
        [XmlIgnore]
        public bool ShowWatchesMarginLine { get; set; } = true;

        /// <summary>
        /// Computed once per instance by passing 200 through HighDPIHelper.Rescale, and not
        /// recomputed afterwards.
        /// </summary>
        [XmlIgnore]
        public int MaxWatchMarginWidth { get; set;  } = HighDPIHelper.Rescale(200);

        [XmlIgnore]
        public bool DrawWarningsIconsOnPorts { get; set; } = true;

        /// <summary>
        /// A percentage starting at 100. The spin box steps by 10 between MinProgramEditorZoom and
        /// MaxProgramEditorZoom.
        /// </summary>
        private decimal programEditorZoom = 100;
        [XmlElement("EditorZoom")]
        [SettingsControl(Name = "Editor Zoom [%]: ", ControlType = typeof(NumericUpDownSettingControl), Group = "Program Editor", Section = "Program Edition",
            ToolTip = "Defines a program editor font and image size.")]
        [DefaultValue(100)]
        [SettingsControlProperty("Minimum", MinProgramEditorZoom)]
        [SettingsControlProperty("Maximum", MaxProgramEditorZoom)]
        [SettingsControlProperty("Increment", 10)]
        public decimal ProgramEditorZoom
        {
            get 
            { 
                return programEditorZoom;
            }
            set
            {
                // The value is clamped to 80..300 before the comparison: 50 becomes 80, 350
                // becomes 300, and 120 is kept. Setting 350 while the zoom is already 300 raises
                // nothing, and ForceChangeEvents is not consulted.
                value = Math.Min(MaxProgramEditorZoom, Math.Max(MinProgramEditorZoom, value));
                if(programEditorZoom != value)
                {
                    programEditorZoom = value;
                    ProgramEditorZoomChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Derived from the zoom rather than stored: 100 gives 1.0 and 150 gives 1.5, and the clamp
        /// keeps the scale between 0.8 and 3.0. It has no event of its own, so listen to
        /// ProgramEditorZoomChanged instead.
        /// </summary>
        [XmlIgnore]
        public float ProgramEditorScale { get { return (float)ProgramEditorZoom / 100f; } }

        /// <summary>
        /// The width switches when the scale is above 2.5, that is, when the zoom is above 250. A
        /// zoom of 260 uses HighDPIHelper.Rescale(4f); a zoom of 250 or below uses Rescale(2f).
        /// </summary>
        [XmlIgnore]
        public float ProgramEditorConnectionLineWidth => ProgramEditorScale > 2.5f ? HighDPIHelper.Rescale(4f) : HighDPIHelper.Rescale(2f);

        public event EventHandler ProgramEditorZoomChanged;

        /// <summary>
        /// Starts at 6 and is persisted, but it has no SettingsControl attribute, no clamp and no
        /// change event, so any value read from XML is stored as is.
        /// </summary>
        decimal snapSize = 6;
        [XmlElement("SnapSize")]
        [DefaultValue(6)]
        public decimal SnapSize
        {
            get { return snapSize; }
            set
            {
                    snapSize = value;
            }
        }

        /// <summary>
        /// Starts Medium and is edited through an IconSizeSelector.
        /// </summary>
        private FilterIconSize filterIconSize = FilterIconSize.Medium;
        [XmlElement("FilterIconSize")]
        [SettingsControl(Name = "Filter icon size: ", ControlType = typeof(IconSizeSelector), Group = "Program Editor", Section = "Program Edition",
            ToolTip = "Defines the size of the filter icon in Program Editor.")]
        public FilterIconSize FilterIconSize
        {
            get { return filterIconSize; }
            set
            {
                if(filterIconSize != value)
                {
                    filterIconSize = value;
                    FilterIconSizeChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler FilterIconSizeChanged;

        /// <summary>
        /// Starts false and appears as a check box in the Program Editor group.
        /// </summary>
        private bool largerEditorPointSnapSize = false;

        [XmlElement("LargerEditorPointSnapSize")]
        [SettingsControl(Name = "Use larger snap size for editor points", ControlType = typeof(CheckBox), Group = "Program Editor", Section = "Program Edition",
            ToolTip = "Allows easier dragging of points in editors, useful on touchscreens.")]
        public bool LargerEditorPointSnapSize
        {
            get { return largerEditorPointSnapSize; }
            set
            {
                // The setter stores the value but raises no event, since no Changed event exists
                // for this setting. Code must read the property to see a change.
                if(largerEditorPointSnapSize != value || ForceChangeEvents)
                {
                    largerEditorPointSnapSize = value;
                }
            }
        }

        /// <summary>
        /// The field starts true, but the getter below never reads it.
        /// </summary>
        private bool canCollapseSections = true;
        [XmlIgnore]
        public bool CanCollapseSections
        {
            // Every read returns false, whatever was assigned. Assignments only update
            // canCollapseSections and raise CanCollapseSectionsChanged under the compare-or-force
            // rule, and XmlIgnore keeps the setting out of the file.
            get { return false; }
            set
            {
                if(canCollapseSections != value || ForceChangeEvents)
                {
                    canCollapseSections = value;
                    CanCollapseSectionsChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler CanCollapseSectionsChanged;

        /// <summary>
        /// This property, the editor options that follow and the Program Analysis options are plain
        /// auto-properties. They are persisted and editable but raise no change event, so readers
        /// pick up new values on their next access.
        /// </summary>
        [XmlElement("ShowConnectingDiagnosticOutputsWarning")]
        [SettingsControl(Name = "Show warning when connecting diagnostic outputs", ControlType = typeof(CheckBox), Group = "Program Editor", Section = "Program Edition",
            ToolTip = "Enables warning on creating diagnostic connections.")]
        public bool ShowConnectingDiagnosticOutputsWarning { get; set; } = true;

        [XmlElement("ShowSectionSuggestions")]
        [SettingsControl(Name = "Show section suggestions when inserting filters", ControlType = typeof(CheckBox), Group = "Program Editor", Section = "Program Edition")]
        public bool ShowSectionSuggestions { get; set; } = true;

        [XmlElement("SmoothVariantSwitch")]
        [SettingsControl(Name = "Smooth variant switch", ControlType = typeof(CheckBox), Group = "Program Editor", Section = "Program Edition",
            ToolTip = "Enables animated variants switch.")]
        public bool SmoothVariantSwitch { get; set; } = true;

        /// <summary>
        /// The 1 to 10 range reaches only the spin box, through SettingsControlProperty. The
        /// auto-property itself accepts any decimal, including one read from XML.
        /// </summary>
        [XmlElement("TabSize")]
        [System.ComponentModel.DefaultValue(4)]
        [SettingsControl(Name = "Tab size", ControlType = typeof(NumericUpDownSettingControl), Group = "Program Editor", Section = "Program Edition",
            ToolTip = "Number of spaces the tab is equal to in the inline editors, e.g. formula editor.")]
        [SettingsControlProperty("Minimum", 1)]
        [SettingsControlProperty("Maximum", 10)]
        public decimal TabSize { get; set; } = 4;

        [XmlElement("HighlightCompatiblePorts")]
        [System.ComponentModel.DefaultValue(true)]
        [SettingsControl(Name = "Highlight compatible ports while creating connections", ControlType = typeof(CheckBox), Group = "Program Editor", Section = "Program Edition",
            ToolTip = "Highlights compatible ports when either dragging global parameter or filter port.")]
        public bool HighlightCompatiblePorts { get; set; } = true;

        [XmlElement("CloseFilterOptionSelectionDialogAfterInsertion")]
        [System.ComponentModel.DefaultValue(true)]
        [SettingsControl(Name = "Close filter variant selection dialog after filter insertion", ControlType = typeof(CheckBox), Group = "Program Editor", Section = "Program Edition",
            ToolTip = "If checked, filter variant selection dialog will close after inserting one filter. Uncheck to insert multiple filters.")]
        public bool CloseFilterOptionSelectionDialogAfterInsertion { get; set; } = true;

        [XmlElement("PreservePreviewsOnMacroExtraction")]
        [System.ComponentModel.DefaultValue(true)]
        [SettingsControl(Name = "Preserve port previews when extracting macrofilter", ControlType = typeof(CheckBox), Group = "Program Editor", Section = "Program Edition",
            ToolTip = "If checked, port previews of filters extracted to new macrofilter will be preserved.")]
        public bool PreservePreviewsOnMacroExtraction { get; set; } = true;

        /// <summary>
        /// There is no initializer, so it starts false, matching DefaultValue(false).
        /// </summary>
        [XmlElement("AddGenericsAsUninstantiated")]
        [System.ComponentModel.DefaultValue(false)]
        [SettingsControl(Name = "Add generic filters as uninstantiated", ControlType = typeof(CheckBox), Group = "Program Editor", Section = "Program Edition",
            ToolTip = "If checked, generic filters will be added to program as uninstantiated, without prompting for choosing data type.")]
        public bool AddGenericsAsUninstantiated { get; set; }

        #endregion

        #region ProgramAnalysis

        /// <summary>
        /// Starts false, unlike the loading and program-start checks below, which start true.
        /// </summary>
        [XmlElement("CheckArraySyncProblemsDuringEdition")]
        [System.ComponentModel.DefaultValue(false)]
        [SettingsControl(Name = "Check array synchronization problems during program edition", ControlType = typeof(CheckBox), Group = "Program Analysis", Section = "Program Edition",
            ToolTip = "If checked, potential array synchronization problems caused by user action are detected and require confirmation.")]
        public bool CheckArraySyncProblemsDuringEdition { get; set; }

        [XmlElement("CheckArraySyncDuringLoading")]
        [System.ComponentModel.DefaultValue(true)]
        [SettingsControl(Name = "Check array synchronization during program loading", ControlType = typeof(CheckBox), Group = "Program Analysis", Section = "Program Edition",
            ToolTip = "If checked, array synchronization is verified during program loading.")]
        public bool CheckArraySyncDuringLoading { get; set; } = true;

        [XmlElement("CheckArraySyncBeforeProgramStart")]
        [System.ComponentModel.DefaultValue(true)]
        [SettingsControl(Name = "Check array synchronization before program start", ControlType = typeof(CheckBox), Group = "Program Analysis", Section = "Program Edition",
            ToolTip = "If checked, array synchronization is verified before program start.")]
        public bool CheckArraySyncBeforeProgramStart { get; set; } = true;

        [XmlElement("IgnoreWarningsInDisabledMacrofilters")]
        [System.ComponentModel.DefaultValue(false)]
        [SettingsControl(Name = "Ignore warnings in disabled macrofilters during program execution", ControlType = typeof(CheckBox), Group = "Program Analysis", Section = "Program Edition",
            ToolTip = "If checked, warnings in disabled macrofilters will be ignored during program execution.")]
        public bool IgnoreWarningsInDisabledMacrofilters { get; set; }

        #endregion

        #region Debug
        /// <summary>
        /// The entries in the Debug group also carry DebugSetting, and all of them start false.
        /// </summary>
        [DebugSetting]
        [XmlElement("ShowDebugCommands")]
        [SettingsControl(Name = "Show Debug Commands in Context Menu", ControlType = typeof(CheckBox), Group = "Debug", Section = "Program Edition",
            ToolTip = "If checked, additional debug commands will be available.")]
        [DefaultValue(false)]
        public bool ShowDebugCommands { get; set; }

        /// <summary>
        /// The only Debug entry with a backing field and a Changed event; its setter honours
        /// ForceChangeEvents.
        /// </summary>
        private bool showInternalPorts;
        [DebugSetting]
        [XmlElement("ShowInternalPorts")]
        [SettingsControl(Name = "Show Internal Ports", ControlType = typeof(CheckBox), Group = "Debug", Section = "Program Edition",
            ToolTip = "If checked, internal ports are displayed despite of their IsInternal property.")]
        [DefaultValue(false)]
        public bool ShowInternalPorts
        {
            get { return showInternalPorts; }
            set
            {
                if(showInternalPorts != value || ForceChangeEvents)
                {
                    showInternalPorts = value;
                    ShowInternalPortsChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler ShowInternalPortsChanged;

        [DebugSetting]
        [XmlElement("PaintDiagnosticInfo")]
        [SettingsControl(Name = "Paint Diagnostic Information ", ControlType = typeof(CheckBox), Group = "Debug", Section = "Program Edition",
            ToolTip = "If checked, additional diagnostic information is painted in the program editor.")]
        [DefaultValue(false)]
        public bool PaintDiagnosticInfo { get; set; }

        [DebugSetting]
        [XmlElement("ShowIntellisenseScores")]
        [SettingsControl(Name = "Show Intellisense Match Scores", ControlType = typeof(CheckBox), Group = "Debug", Section = "Program Edition",
            ToolTip = "If checked, intellisense item match score will be shown both in the QFI block intellisense and in the formulas intellisense.")]
        [DefaultValue(false)]
        public bool ShowIntellisenseScores { get; set; }

        [DebugSetting]
        [XmlElement("ShowAllCharacters")]
        [SettingsControl(Name = "Show All Characters", ControlType = typeof(CheckBox), Group = "Debug", Section = "Program Edition",
            ToolTip = "If checked, displays all characters in the formula and comment text boxes, in particular \\r, \\n, space and \\t.")]
        [DefaultValue(false)]
        public bool ShowAllCharacters { get; set; }

        /// <summary>
        /// Runtime-only, like the other XmlIgnore members, with no settings metadata; it starts
        /// false.
        /// </summary>
        [XmlIgnore]
        public bool IgnoreBlockExecutionResults { get; set; }

        #endregion
    }
}
