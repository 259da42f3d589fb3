/*
 * Shows a program model as a tree of top-level module, user-filter-library and attachments nodes,
 * with macrofilters, variants, registers, global parameters, queues and user types beneath them.
 * Assigning ProgramModel subscribes to the model's change service and rebuilds the tree through
 * ReloadRepository. Later change events patch single nodes in place and raise pending flags; the
 * ProgramChanged event then runs the usage, license-marker, HMI and user-type recounts once for
 * the whole batch. Drag, clipboard, keyboard and selection actions become DataObjects or public
 * events for the surrounding editor, and OnDrawItemText paints each name with right-aligned
 * counters and status icons. TopLevelTreeItems mirrors the top-level nodes, while Items can also
 * hold ProjectExplorerResult entries that handlers update or remove alongside.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using TallaRo.Controls;
using HMI;
using HMI.Design;
using HMI.Design.Data;
using ConnectionEventArgs = WelreVio.Program.ConnectionEventArgs;
using ZENLEVIO.Common;
using ZENLEVIO.Controls;
using ZENLEVIO.Forms;
using WelreVio.Expressions;
using WelreVio.Repository;
using WelreVio.Program;
using WelreVio.Execution;
using MacrofilterEventArgs = WelreVio.Program.MacrofilterEventArgs;
using MacrofilterEventHandler = WelreVio.Program.MacrofilterEventHandler;
using WelreVio.Controls.ProgramEditor;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.Windows.Forms;

using MessageBox = ZENLEVIO.Forms.MessageBox;

namespace WelreVio
{

	/// <summary>
	/// FiltersTree with groupping items in the tree.
	/// </summary>
	sealed class ProjectExplorerTree : FiltersTree, IMenuItems, ITranslatableControl
	{
        #region Members

        /// <summary>
        /// Nesting depth of SuspendSelectionEvents calls. Selection events are raised only while
        /// this is zero or below, so nested suspensions need the same number of resumes before
        /// events flow again.
        /// </summary>
        int  _suspendedEventsCounter = 0;
        /// <summary>
        /// Set when a selection change is swallowed during suspension, so that
        /// ResumeSelectionEvents can replay one SelectionChanged after the last resume instead of
        /// losing it.
        /// </summary>
        bool _hasPendingSelectionEvents = false;

        /// <summary>
        /// Mirror of the top-level nodes: modules, libraries, attachments and the trailing
        /// separator. Lookups walk this list. Code that adds or removes a top-level node has to
        /// update both this list and Items, or lookups and display drift apart.
        /// </summary>
        readonly List<FiltersTreeItem>  _topLevelTreeItems = new List<FiltersTreeItem>();

        /// <summary>
        /// Backing field for ProgramModel. It stays null until a model is assigned, and most
        /// rebuild and creation methods dereference it without checking.
        /// </summary>
        ProgramModel _programModel = null;

        private HMIControlsService hmiService = null;

        /// <summary>
        /// Deferred-work flags. Change-service handlers only set them, and
        /// ChangeServiceOnProgramChanged clears each one and runs the matching recount, so a burst
        /// of edits costs one recount of each kind rather than one per event.
        /// </summary>
        private bool hasPendingMacrofilterUsageChecking;
        private bool hasPendingUserTypeUsageChecking;
        private bool hasPendingMacrofilterFactorChecking;
        private bool hasPengingHMIChecking;

        readonly OpenFileDialog         _openFileDialog = new System.Windows.Forms.OpenFileDialog();

        /// <summary>
        /// Non-trimming, non-wrapping format used to measure item text, to draw the bracketed
        /// source of result items and to compute highlight boxes. Its measurable character ranges
        /// are replaced on every highlighted draw.
        /// </summary>
        readonly StringFormat _textFormat;
        /// <summary>
        /// Same alignment and flags as _textFormat, but trims with an ellipsis. It is used for the
        /// final item name and the right-hand counters when the row is too narrow.
        /// </summary>
        readonly StringFormat _textFormatWithEllipsis;
        readonly Image lockModuleIcon;
        readonly Image unlockModuleIcon;
        readonly Image hmiIcon;

        /// <summary>
        /// Worker-state icons. OnDrawItemText picks run for Running, pause for Paused and stop for
        /// any other state that is not None.
        /// </summary>
        private readonly Image runIcon;
        private readonly Image pauseIcon;
        private readonly Image stopIcon;

        /// <summary>
        /// Source of local user-filter libraries. ReloadRepository enumerates it without a null
        /// check, so it must be assigned before a ProgramModel is set.
        /// </summary>
        private LocalUserFiltersManager _localUserFiltersManager;

        #endregion

        #region Constructor

        /// <summary>
		/// Class constructor
		/// </summary>
		public ProjectExplorerTree()
		{
            // No search patterns at start, so result items are drawn without yellow highlight
            // boxes until a caller sets Highlights.
            Highlights = null;
            
			AllowDrop = true;

            Readonly = false;
            ProgramPaused = false;

            // Both formats centre text vertically and forbid wrapping, so every item stays on one
            // line. They differ only in trimming: this one cuts text off, the other adds an
            // ellipsis.
            _textFormat = new StringFormat()
            {
                Alignment = StringAlignment.Near,
                LineAlignment = StringAlignment.Center,
                Trimming = StringTrimming.None,
                FormatFlags = StringFormatFlags.FitBlackBox | StringFormatFlags.NoWrap | StringFormatFlags.LineLimit
            };

            _textFormatWithEllipsis = new StringFormat()
            {
                Alignment = StringAlignment.Near,
                LineAlignment = StringAlignment.Center,
                Trimming = StringTrimming.EllipsisCharacter,
                FormatFlags = StringFormatFlags.FitBlackBox | StringFormatFlags.NoWrap | StringFormatFlags.LineLimit
            };

            // Lock and unlock icons are drawn for encrypted modules; the HMI icon marks items with
            // external connections.
            lockModuleIcon = Resources.MacrofiltersNavigator.locked_module;
            unlockModuleIcon = Resources.MacrofiltersNavigator.unlocked_module;
            hmiIcon = Resources.MacrofiltersNavigator.hmi_small;

            runIcon = Properties.Resources.program_run_16px;
            pauseIcon = Properties.Resources.program_pause_16px;
            stopIcon = Properties.Resources.program_stop_16px;

            // Registers for language changes so that Retranslate runs. Dispose undoes both this
            // registration and the settings subscription below, so neither outlives the control.
            Translator.RegisterTranslation(this);
            AVSSettings.Instance.Options.ProjectExplorerSettings.MacrofiltersUsageShowChanged += ProjectExplorerSettings_MacrofiltersUsageShowChanged;
            // Temporary modifier with no problem visualizer and no image provider.
            // InitProgramModifier replaces it once those properties have been set.
            programModifier = new ProgramModifier(null, this, null, null);
        }

		#endregion

        #region Protected methods
        
        protected override void Dispose(bool disposing)
        {
            // Managed cleanup runs only on explicit disposal. Finalizer-time disposal skips it and
            // goes straight to the base class.
            if (disposing)
            {
                _textFormat.Dispose();
                _textFormatWithEllipsis.Dispose();
                // Assigning null runs the ProgramModel setter, which detaches every change-service
                // handler from the current model and returns before any rebuild.
                ProgramModel = null;

                AVSSettings.Instance.Options.ProjectExplorerSettings.MacrofiltersUsageShowChanged -= ProjectExplorerSettings_MacrofiltersUsageShowChanged;
                
                Translator.UnregisterTranslation(this);
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Indicates if the selection events can be raised.
        /// </summary>
        private bool CanRaiseSelectionEvents
        {
            // A negative count is also treated as resumed. ResumeSelectionEvents clamps the
            // counter back to zero.
            get { return _suspendedEventsCounter <= 0; }
        }
        

        /// <summary>
        /// Model of the program that is currently edited.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ProgramModel ProgramModel
        {
            get { return _programModel; }
            set
            {
                // Handlers are detached from the previous model first. This way the same handler
                // is never attached twice, and a model that is no longer shown cannot keep
                // updating this tree.
                if (_programModel != null)
                {
                    _programModel.ChangeService.MacrofilterChanged          -= new MacrofilterEventHandler(MacrofilterChanged);
                    _programModel.ChangeService.MacrofilterAdded            -= new MacrofilterEventHandler(MacrofilterAdded);
                    _programModel.ChangeService.MacrofilterRemoved          -= new MacrofilterEventHandler(MacrofilterRemoved);
                    _programModel.ChangeService.BeforeMacrofilterRemoved    -= new MacrofilterEventHandler(BeforeMacrofilterRemoved);
                    _programModel.ChangeService.BeforeMacrofilterVariantRemoved -= new MacrofilterVariantEventHandler(BeforeMacrofilterVariantRemoved);
                    _programModel.ChangeService.MacrofilterVariantAdded     -= new MacrofilterVariantEventHandler(MacrofilterVariantAdded);
                    _programModel.ChangeService.ProgramModuleAdded          -= new ProgramModuleEventHandler(ProgramModuleAdded);
                    _programModel.ChangeService.BeforeProgramModuleRemoved  -= new ProgramModuleEventHandler(BeforeProgramModuleRemoved);
                    _programModel.ChangeService.ProgramModuleChanged        -= new ProgramModuleEventHandler(ProgramModuleChanged);
                    _programModel.ChangeService.GlobalParameterAdded        -= new GlobalParameterEventHandler(GlobalParameterAdded);
                    _programModel.ChangeService.BeforePortRemoved           -= new Program.PortEventHandler(BeforeGlobalPortRemoved);
                    _programModel.ChangeService.GlobalParameterChanged     -= new GlobalParameterEventHandler(GlobalParameterChanged);
                    // Changes to a parameter's default data go to the same handler as other
                    // parameter changes, so the item and its search result are refreshed either
                    // way.
                    _programModel.ChangeService.GlobalParameterDefaultDataChanged -= new GlobalParameterEventHandler(GlobalParameterChanged);
                    _programModel.ChangeService.QueueAdded                  -= new QueueEventHandler(QueueAdded);
                    _programModel.ChangeService.QueueChanged                -= new QueueEventHandler(QueueChanged);
                    _programModel.ChangeService.ModuleUserTypeAdded         -= new ModuleUserTypeEventHandler(ModuleUserTypeAdded);
                    _programModel.ChangeService.ModuleUserTypeRemoved       -= new ModuleUserTypeEventHandler(ModuleUserTypeRemoved);
                    _programModel.ChangeService.AttachmentRemoved           -= new AttachmentEventHandler(AttachmentRemoved);
                    _programModel.ChangeService.AttachmentFileAdded         -= new AttachmentEventHandler(AttachmentFileAdded);
                    _programModel.ChangeService.StartMacrofilterChanged     -= new StartingMacrofilterEventHandler(StartMacrofilterChanged);
                    _programModel.ChangeService.MacrofilterInstanceAdded    -= new MacrofilterInstanceEventHandler(ChangeService_MacrofilterInstanceAdded);
                    _programModel.ChangeService.MacrofilterInstanceRemoved  -= new MacrofilterInstanceEventHandler(ChangeService_MacrofilterInstanceRemoved);
                    _programModel.ChangeService.ConnectionRemoved           -= ChangeServiceOnConnectionRemoved;
                    _programModel.ChangeService.ConnectionAdded            -= ChangeServiceOnConnectionAdded;
                    _programModel.ChangeService.ProgramModulePasswordChanged -= ChangeServiceOnProgramModulePasswordChanged;
                    // Lock changes reuse the password handler, which rebuilds the tree while
                    // keeping each top-level node's expanded state.
                    _programModel.ChangeService.ProgramModuleLockedChanged -= ChangeServiceOnProgramModulePasswordChanged;
                    // ProgramChanged is where the pending recount flags set by the other handlers
                    // are processed.
                    _programModel.ChangeService.ProgramChanged             -= ChangeServiceOnProgramChanged;
                    _programModel.ChangeService.InstanceAdded              -= ChangeService_InstanceAdded;
                    _programModel.ChangeService.InstanceRemoved            -= ChangeService_InstanceRemoved;
                    _programModel.ChangeService.FilterInstanceIsManuallyDisabledChanged -= ChangeService_FilterInstanceIsManuallyDisabledChanged;
                    _programModel.ChangeService.FilterTypeChanged          -= ChangeService_FilterTypeChanged;
                    _programModel.ChangeService.InstanceChanged            -= ChangeService_InstanceChanged;
                }

                _programModel = value;

                if (_programModel != null)
                {
                    // The same handler set is attached to the new model. This list has to match
                    // the removal list above exactly, or handlers leak or are missed.
                    _programModel.ChangeService.MacrofilterChanged          += new MacrofilterEventHandler(MacrofilterChanged);
                    _programModel.ChangeService.MacrofilterAdded            += new MacrofilterEventHandler(MacrofilterAdded);
                    _programModel.ChangeService.MacrofilterRemoved          += new MacrofilterEventHandler(MacrofilterRemoved);
                    _programModel.ChangeService.BeforeMacrofilterRemoved    += new MacrofilterEventHandler(BeforeMacrofilterRemoved);
                    _programModel.ChangeService.BeforeMacrofilterVariantRemoved += new MacrofilterVariantEventHandler(BeforeMacrofilterVariantRemoved);
                    _programModel.ChangeService.MacrofilterVariantAdded     += new MacrofilterVariantEventHandler(MacrofilterVariantAdded);
                    _programModel.ChangeService.ProgramModuleAdded          += new ProgramModuleEventHandler(ProgramModuleAdded);
                    _programModel.ChangeService.BeforeProgramModuleRemoved  += new ProgramModuleEventHandler(BeforeProgramModuleRemoved);
                    _programModel.ChangeService.ProgramModuleChanged        += new ProgramModuleEventHandler(ProgramModuleChanged);
                    _programModel.ChangeService.GlobalParameterAdded        += new GlobalParameterEventHandler(GlobalParameterAdded);
                    _programModel.ChangeService.BeforePortRemoved           += new Program.PortEventHandler(BeforeGlobalPortRemoved);
                    _programModel.ChangeService.GlobalParameterChanged     += new GlobalParameterEventHandler(GlobalParameterChanged);
                    _programModel.ChangeService.GlobalParameterDefaultDataChanged += new GlobalParameterEventHandler(GlobalParameterChanged);
                    _programModel.ChangeService.QueueAdded                  += new QueueEventHandler(QueueAdded);
                    _programModel.ChangeService.QueueChanged                += new QueueEventHandler(QueueChanged);
                    _programModel.ChangeService.ModuleUserTypeAdded         += new ModuleUserTypeEventHandler(ModuleUserTypeAdded);
                    _programModel.ChangeService.ModuleUserTypeRemoved       += new ModuleUserTypeEventHandler(ModuleUserTypeRemoved);
                    _programModel.ChangeService.AttachmentRemoved           += new AttachmentEventHandler(AttachmentRemoved);
                    _programModel.ChangeService.AttachmentFileAdded         += new AttachmentEventHandler(AttachmentFileAdded);
                    _programModel.ChangeService.StartMacrofilterChanged     += new StartingMacrofilterEventHandler(StartMacrofilterChanged);
                    _programModel.ChangeService.MacrofilterInstanceAdded    += new MacrofilterInstanceEventHandler(ChangeService_MacrofilterInstanceAdded);
                    _programModel.ChangeService.MacrofilterInstanceRemoved  += new MacrofilterInstanceEventHandler(ChangeService_MacrofilterInstanceRemoved);
                    _programModel.ChangeService.ConnectionRemoved           += ChangeServiceOnConnectionRemoved;
                    _programModel.ChangeService.ConnectionAdded            += ChangeServiceOnConnectionAdded;
                    _programModel.ChangeService.ProgramModulePasswordChanged += ChangeServiceOnProgramModulePasswordChanged;
                    _programModel.ChangeService.ProgramModuleLockedChanged += ChangeServiceOnProgramModulePasswordChanged;
                    _programModel.ChangeService.ProgramChanged             += ChangeServiceOnProgramChanged;
                    _programModel.ChangeService.InstanceAdded              += ChangeService_InstanceAdded;
                    _programModel.ChangeService.InstanceRemoved            += ChangeService_InstanceRemoved;
                    _programModel.ChangeService.FilterInstanceIsManuallyDisabledChanged += ChangeService_FilterInstanceIsManuallyDisabledChanged;
                    _programModel.ChangeService.FilterTypeChanged          += ChangeService_FilterTypeChanged;
                    _programModel.ChangeService.InstanceChanged            += ChangeService_InstanceChanged;
                }

                // A null model leaves the current items on screen; only the subscriptions have
                // been dropped.
                if (_programModel == null)
                {
                    return;
                }

                // The tree is rebuilt first and the four recounts run afterwards, because they
                // walk the freshly created items.
                ReloadRepository();
                UpdateMacrofiltersCount();
                UpdateUserTypesCount();
                UpdateFactorUsage();
                UpdateHMIState();

                // Expands the first item together with all of its descendants.
                if (Items.Count >= 1)
                {
                    Items[0].ExpandAll();
                }


                // Only an EditorResourceService provider is told about the new model; other
                // provider types are left untouched.
                var imagesService = ImagesProvider as EditorResourceService;
                
                if (imagesService != null)
                {
                    imagesService.ProgramModel = value;
                }
            }
        }

        private ProgramModifier programModifier;
        
        public ProgramModifier ProgramModifier
        {
            get 
            { 
                // Returns the current modifier. InitProgramModifier replaces the object rather
                // than changing it, so callers that keep a reference may end up holding the old
                // one.
                return programModifier;
            }
        }

        /// <summary>
        /// HMI service.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public HMIControlsService HMIControlsService
        {
            get
            { 
                return hmiService; 
            }
            set
            {
                // Assigning the same service again is ignored, so its EventHandlersChanged event
                // never gets a second copy of the handler.
                if (hmiService == value)
                {
                    return;
                }

                if (hmiService != null)
                {
                    hmiService.EventHandlersChanged -= HmiService_EventHandlersChanged;
                }

                hmiService = value;

                if (hmiService != null)
                {
                    // Whenever the HMI service reports changed event handlers, the usage counters
                    // of event-handler macrofilters are recomputed.
                    hmiService.EventHandlersChanged += HmiService_EventHandlersChanged;
                }
            }
        }

        public LocalUserFiltersManager LocalUserFiltersManager
        { 
            get { return _localUserFiltersManager;  }
            set
            {
                // The value is dereferenced right away, so assigning null throws. Each assignment
                // attaches the loaded, unloaded and loading-failed handlers to the new manager.
                _localUserFiltersManager = value;
                _localUserFiltersManager.UserFiltersLibraryLoaded += this.localUserFiltersManager_LibraryLoaded;
                _localUserFiltersManager.UserFiltersLibraryUnloaded += this.localUserFiltersManager_BeforeLibraryUnload;
                _localUserFiltersManager.UserFiltersLibraryLoadingFailed += this.localUserFiltersManager_UserFiltersLibraryLoadingFailed;
            }
        }

        /// <summary>
        /// Checks if any item is selected to be cut to the clipboard.
        /// </summary>
        public bool HasCutElements
        {
            get
            {
                // Looks three levels deep: top-level items, their children and their
                // grandchildren. A cut flag on anything deeper is not seen.
                return Items.Any(topItem => topItem.IsCut || topItem.Items.Any(item => item.IsCut || item.Items.Any(subItem => subItem.IsCut)));
            }
        }
        #endregion

		#region Public events

        public event FiltersCatalog.RepoItemEventHandler   AddItemFilterInstance;
        public event ImportModuleDelegate                  ImportExistingModule
        {
            add {}
            remove {}
        }
        public event ReloadProject                         ProjectReload;
        public event Action SavingProgramRequested;
		public event Action<Macrofilter> StartMacrofilter;
		public event Action<Macrofilter, MacrofilterInstance> SelectMacrofilter;
		public event Action<MacrofilterVariant, MacrofilterInstance> SelectMacrofilterVariant;
        public event Action<string> FindItemUsages;
	    public event Action<string> SwitchTrackedWorker;

	    #endregion

        #region Public methods

        /// <summary>
        /// Passed on to each user-type item this tree creates.
        /// </summary>
        public IProgramChangeMonitor ProgramChangeMonitor { get; set; }
	    /// <summary>
	    /// Search patterns highlighted in yellow on result items, matched case-insensitively. Null
	    /// turns highlighting off.
	    /// </summary>
	    public string[] Highlights { get; set; }
	    /// <summary>
	    /// Returns the live list, not a copy, so any caller that changes it also changes what the
	    /// lookups in this class see.
	    /// </summary>
	    public List<FiltersTreeItem> TopLevelTreeItems
        {
            get { return _topLevelTreeItems; }
        }

        /// <summary>
        /// Sets the readonly mode on/off.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Readonly { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ProgramPaused { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ICurrentProgramFilePathProvider ProgramFilePathProvider { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Data.IEditorResourcesProvider ImagesProvider { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Controls.ProgramEditor.IProgramProblemVisualizer ProblemVisualizer { get; set; }

        public void InitProgramModifier()
        {
	        // Call this after ProblemVisualizer and ImagesProvider are assigned. It builds a new
	        // modifier around the visualizer and copies the image provider into it.
	        programModifier = new ProgramModifier(ProblemVisualizer, this, null,  null);
          
	        programModifier.ImageProvider = ImagesProvider;
        }

        /// <summary>
        /// Creates and adds a new macrofilter.
        /// </summary>
        public void CreateNewMacro(WelreVio.Program.MacroStructure structure)
        {
            // Nothing happens in read-only mode. Otherwise the macrofilter is created in the
            // module picked by GetDefaultModule: the selected module, the parent module of the
            // selected item, or else the first top-level item. The tree item appears later through
            // the MacrofilterAdded event.
            if (!Readonly)
            {
                this.GetDefaultModule().CreateNewMacro();
            }
        }

		/// <summary>
	    /// Creates and adds a new user type.
	    /// </summary>
	    public void CreateNewUserType()
	    {
	        if (!Readonly)
	        {
	            // Uses the same target choice as CreateNewMacro. The null-conditional call does
	            // nothing when the fallback first item is not a module node.
	            var module = this.GetDefaultModule();
	            module?.CreateNewUserType();
            }
		}

        /// <summary>
        /// Creates a new program module.
        /// </summary>
        public void CreateNewModule()
        {
            // In read-only mode nothing is shown. Otherwise the method only tells the user that
            // module creation is unavailable in the running edition and logs the same text as an
            // error.
            if (Readonly)
            {
                return;
            }

            // The edition name fills the {0} placeholder of each translated message; the same text
            // goes to the dialog and to the log.
            var editionName = "OpenCV";
            MessageBox.Show(Translator.Tr("Not supported in {0} edition", editionName),
                Translator.Tr("Creating new modules is disabled in {0} edition", editionName) + ".\n" +
                Translator.Tr("To use this feature, you need to buy the Professional edition of WelreVio."),
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            Log.Instance.WriteMessage(
                TallaRo.LogLevel.Error,
                Translator.Tr("Creating new modules is disabled in {0} edition", editionName) + ". " +
                Translator.Tr("To use this feature, you need to buy the Professional edition of WelreVio.")
            );
        }

        /// <summary>
        /// Import an existing program module.
        /// </summary>
        public void ImportExistingModuleToProgram(string modulePath = null)
        {
            // No module is imported. The method shows the unavailable-feature warning and logs it
            // as an error, whether or not the tree is read-only.
            var editionName = "OpenCV";
            MessageBox.Show(Translator.Tr("Not supported in {0} edition", editionName),
                Translator.Tr("Importing modules is disabled in {0} edition", editionName) + ".\n" +
                Translator.Tr("To use this feature, you need to buy the Professional edition of WelreVio."),
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            Log.Instance.WriteMessage(
                TallaRo.LogLevel.Error,
                Translator.Tr("Importing modules is disabled in {0} edition", editionName) + ". " +
                Translator.Tr("To use this feature, you need to buy the Professional edition of WelreVio.")
            );
        }

        /// <summary>
        /// Create a new user filter library.
        /// </summary>
        /// <param name="globalFilters">true if global filter library has been selected;
        /// false if local filter library has been selected.</param>
        public void CreateNewUserFiltersLibrary(ref bool globalFilters)
        {
            // Shows and logs the unavailable-feature warning; globalFilters keeps the value the
            // caller passed in.
            var editionName = "OpenCV";
            MessageBox.Show(Translator.Tr("Not supported in {0} edition", editionName),
                Translator.Tr("User filter libraries are disabled in {0} edition", editionName) + ".\n" +
                Translator.Tr("To use this feature, you need to buy the Professional edition of WelreVio."),
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            Log.Instance.WriteMessage(
                TallaRo.LogLevel.Error,
                Translator.Tr("User filter libraries are disabled in {0} edition", editionName) + ". " +
                Translator.Tr("To use this feature, you need to buy the Professional edition of WelreVio.")
            );
        }

        /// <summary>
        /// Imports custom filters library - dll file into a program.
        /// </summary>
        /// <param name="path">Full name with path.</param>
        /// <returns>true if filters have been loaded correctly, false in other case.</returns>
        public bool ImportExistingUserFiltersLibraryToProgram(string path = null)
        {
            // Shows the same warning and log as library creation, then reports failure by
            // returning false.
            var editionName = "OpenCV";
            MessageBox.Show(Translator.Tr("Not supported in {0} edition", editionName),
                Translator.Tr("User filter libraries are disabled in {0} edition", editionName) + ".\n" +
                Translator.Tr("To use this feature, you need to buy the Professional edition of WelreVio."),
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            Log.Instance.WriteMessage(
                TallaRo.LogLevel.Error,
                Translator.Tr("User filter libraries are disabled in {0} edition", editionName) + ". " +
                Translator.Tr("To use this feature, you need to buy the Professional edition of WelreVio.")
            );
            return false;
        }

        public bool DoImportDllLibrary(ZENLEVIO.Common.UserFiltersLibraryDescription infoFromAvproj)
        {
            // Only the file name of Path64 is compared, so two libraries with the same file name
            // in different folders count as the same library.
            var fileName = Path.GetFileName(infoFromAvproj.Path64);
            // Loading is refused when either the global filter loader or the local manager rejects
            // the name. The user then sees a warning and the method returns false.
            if (!FiltersLibraryLoader.IsLibraryAllowedToBeLoaded(fileName) ||
                !this._localUserFiltersManager.IsLibraryAllowedToBeLoaded(fileName))
            {
                MessageBox.Show(TopLevelControl, 
                    "",
                    Translator.Tr("Library already loaded"),
                    Translator.Tr("Library {0} has already been loaded or is added to the project as the local user filters library.", fileName),
                    MessageBoxButtons.OK, 
                    MessageBoxIcon.Warning
                );
                return false;
            }

            // Otherwise the local manager tries the load and its result is returned. The tree
            // changes later, through the manager's loaded or loading-failed events.
            return this._localUserFiltersManager.TryToLoadNewLocalUserFiltersLibrary(infoFromAvproj);
        }

        public void AddGlobalParameter()
        {
            // Nothing happens in read-only mode. Otherwise the parameter is created in the
            // GetDefaultModule module, and its tree item appears through the GlobalParameterAdded
            // event.
            if (Readonly)
            {
                return;
            }

            var module = this.GetDefaultModule();
            module?.CreateGlobalParameter();
        }

        public void AddQueue()
        {
            // Nothing happens in read-only mode. Otherwise the queue is created in the default
            // module and appears through the QueueAdded handler.
            if (Readonly)
            {
                return;
            }

            var module = this.GetDefaultModule();
            module?.CreateQueue();
        }

        private ProjectExplorerAttachmentsModuleItem CreateAttachmentsModuleIfNotExists()
        {
            // Returns the attachments node and creates it when it is missing. In read-only mode
            // the current node is returned as is, even when that is null.
            var result = GetAttachmentsModule();

            if (Readonly)
            {
                return result;
            }

            if (result == null)
            {
                // Registering empty attachments on the model and rebuilding the tree is what
                // creates the node. It is then looked up again by type, because the rebuild
                // replaced every item.
                _programModel.SetAttachments(null);
                ReloadRepository();
            }

			return GetAttachmentsModule();
        }

        public void AddAttachment()
        {
            // Remembered so that a node created only for this call can be rolled back if the user
            // ends up adding nothing.
            var oldAttachments = GetAttachmentsModule();

            var newAttachments = this.CreateAttachmentsModuleIfNotExists();

            if (newAttachments != null)
            {
                // On success the node is expanded so the new file is visible.
                if (newAttachments.AddAttachment())
                {
                    newAttachments.ExpandAll();
                    return;
                }
                
                // Adding failed or was cancelled. A node that did not exist before is removed
                // again, the model's attachments are cleared and the tree is rebuilt; a node that
                // already existed is kept.
                if (oldAttachments == null)
                {
                    this.TopLevelTreeItems.Remove(newAttachments);
                    _programModel.ClearAttachments();
                    ReloadRepository();
                }
            }
        }

        /// <summary>
        /// Copies selected repository items to clipboard.
        /// </summary>
        public bool CopySelectedItems()
        {
            // Only macrofilters, global parameters and queues can be copied. Any other selected
            // item, or an invalid parameter or queue, makes the whole copy return false before the
            // clipboard is touched.
            var items = new List<object>();

          
            foreach (FiltersTreeItem treeItem in this.SelectedItems)
            {
                if (treeItem is ProjectExplorerMacro)
                {
                    items.Add((treeItem as ProjectExplorerMacro).Item);
                }
                else if (treeItem is ProjectExplorerExternal)
                {
                    var item = (treeItem as ProjectExplorerExternal).Item;
                    if (!item.IsValid)
                    {
                        return false;
                    }
                    items.Add(item);
                }
                else if (treeItem is ProjectExplorerQueue)
                {
                    var item = (treeItem as ProjectExplorerQueue).Item;
                    if (!item.IsValid)
                    {
                        return false;
                    }
                    items.Add(item);
                }
                else
                {
                    return false;
                }
            }

            // The helper packs all the collected model objects into one data object.
            var dataObject = CopyHelper.CopyPEItems(items);

            try
            {
                // The second argument keeps the data on the clipboard after the application exits.
                // Clipboard access can throw, for example while another process holds the
                // clipboard, so a failure is shown to the user and reported as false.
                Clipboard.SetDataObject(dataObject, true);
            }
            catch (System.Exception e)
            {
                MessageBox.Show(Translator.Tr("Clipboard operation failed"), e.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // Returns true only when the helper actually produced data.
            return dataObject != null;
        }

        /// <summary>
        /// Copies selected items from clipboard to a program module if possible.
        /// </summary>
		public void PasteSelectedImtes()
        {
            // Picks the target module: the selected module, else the selected item's parent when
            // that is a module, else the last top-level item when that is a module.
            var selected = this.SelectedItem as ProjectExplorerModuleItem;
            if (selected == null && this.SelectedItem != null && this.SelectedItem.ParentItem != null)
            {
                selected = this.SelectedItem.ParentItem as ProjectExplorerModuleItem;
            }
            if (selected == null)
            {
                selected = this.TopLevelTreeItems.Last() as ProjectExplorerModuleItem;
            }
            // Pasting is skipped when no module was found or the module is not loaded.
            if (selected != null && selected.ProgramModule.IsLoaded)
            {
                selected.Paste();
            }
        }

		/// <summary>
		/// Removes all selected nodes.
		/// </summary>
		public void RemoveSelectedItems()
		{
		    // Collects the items to delete, the module and library nodes involved, and whether any
		    // of those define user types.
		    var itemsToDelete = new List<FiltersTreeItem>();
		    var modulesToReload = new List<ProjectExplorerModuleItem>();
		    var userFilterLibrariesToReload = new List<ProjectExplorerUserFiltersLibraryItem>();
		    var isAnyUserType = false;

            foreach (FiltersTreeItem treeItem in this.SelectedItems)
		    {
				// check if cureent item has already been deleted
                var wasDeleted = false;
                // Walks up the ancestors. An item with a selected ancestor is skipped, because
                // removing the ancestor already removes it.
                for (var parent = treeItem; parent.ParentItem != null && !wasDeleted; parent = parent.ParentItem)
                {
                    wasDeleted |= this.SelectedItems.Contains(parent.ParentItem);
                }

                if (wasDeleted)
                {
                    continue;
                }

                // One item that refuses removal cancels the whole operation, before anything has
                // been deleted, so removal is never partial.
                if (treeItem is IEditable editableItem && !editableItem.CanRemove())
				{
					return;
				}

				if (treeItem is ProjectExplorerModuleItem moduleToReload)
				{
				    modulesToReload.Add(moduleToReload);
				    // Modules that contain user types switch the operation to a project reload.
				    if (moduleToReload.ProgramModule.ContainsUserTypes)
				    {
				        isAnyUserType = true;
				    }
                }
                else if (treeItem is ProjectExplorerUserFiltersLibraryItem userFiltersLibraryToReload)
				{
				    userFilterLibrariesToReload.Add(userFiltersLibraryToReload);
                    // Libraries are checked by loaded DLL path for user types they define.
                    if (UserTypeRepository.HasLibraryUserTypes(userFiltersLibraryToReload.LibInfo.LoadedDllFullPath))
				    {
				        isAnyUserType = true;
				    }
                }

                itemsToDelete.Add(treeItem);
            }

		    // modules and global filter libraries should be deleted in bigger granunctions, to avoid dependency problems
		    if (isAnyUserType)
		    {
		        // When user types are involved, the items are not removed one by one. Instead a
		        // project reload is requested, passing the module paths and library DLL paths that
		        // the reload should leave out.
		        var userFiltersLibPaths = userFilterLibrariesToReload.Select(uf => uf.LibInfo.LoadedDllFullPath).ToList();
                var modulePaths = modulesToReload.Select(m => m.ProgramModule.Path).ToList();

                OnReloadProject(modulePaths, userFiltersLibPaths);
		        return;
            }

            // All removals run inside one change-service transaction. The finally block ends it
            // even if a Remove throws, so the service is never left inside a transaction.
            _programModel.ChangeService.BeginTransaction();

		    try
		    {
		        foreach (var itemToDelete in itemsToDelete.OfType<IEditable>())
		        {
		            itemToDelete.Remove();
		        }
		    }
		    finally
		    {
		        _programModel.ChangeService.EndTransaction();
		    }
		}

        /// <summary>
        /// Resets "cut" state of all program modules.
        /// </summary>
        public void ResetCutState(FiltersTreeItemsCollection items)
        {
            // Clears the cut flag over the whole subtree by recursing into each item's children.
            foreach (FiltersTreeItem item in items)
            {
                item.IsCut = false;
                ResetCutState(item.Items);
            }
        }

        /// <summary>
        /// Sets "cut" flag to all selected program modules.
        /// </summary>
        public void CutSelectedItems()
        {
            // Old cut marks are cleared first, so only the current selection ends up marked. Only
            // macrofilters, global parameters and queues can be marked.
            ResetCutState(this.Items);

            foreach (FiltersTreeItem treeItem in this.SelectedItems)
            {
                if (treeItem is ProjectExplorerMacro)
                {
                    (treeItem as ProjectExplorerMacro).IsCut = true;
                }
                else if (treeItem is ProjectExplorerExternal)
                {
                    (treeItem as ProjectExplorerExternal).IsCut = true;
                }
                else if (treeItem is ProjectExplorerQueue)
                {
                    (treeItem as ProjectExplorerQueue).IsCut = true;
                }
            }
        }

        public bool IsMainItemSelected()
        {
            // Returns true as soon as the selection contains the main macrofilter or the main
            // module; otherwise returns false.
            foreach (FiltersTreeItem treeItem in this.SelectedItems)
            {
                if (treeItem is ProjectExplorerMacro pe && pe.Item.IsMain)
                {
                    return true;
                }
                
                if (treeItem is ProjectExplorerModuleItem moduleItem && moduleItem.ProgramModule.IsMain)
                {
                    return true;
                }
            }

            return false;
        }
		#endregion

		#region Overriden FiltersTree methods

        protected override void OnSelectionChanged()
        {
            // While events are suspended the change is swallowed and remembered. Once resumed, the
            // flag is cleared and the base class raises the event.
            if (this.CanRaiseSelectionEvents)
            {
                _hasPendingSelectionEvents = false;
                base.OnSelectionChanged();
            }
            else
            {
                _hasPendingSelectionEvents = true;
            }
        }

	    private void SuspendSelectionEvents()
        {
            // Calls nest; each one needs a matching ResumeSelectionEvents.
            _suspendedEventsCounter++;
        }

        private void ResumeSelectionEvents(bool handlePendingEvents)
        {
			// Only the outermost resume can replay the remembered change. The counter is clamped
			// at zero, so extra resumes cannot push it below zero.
			if (--_suspendedEventsCounter <= 0)
            {
                _suspendedEventsCounter = 0;
                if (handlePendingEvents && _hasPendingSelectionEvents)
                {
                    OnSelectionChanged();
                }
            }
        }
        
	    #endregion

        #region Event Handlers

	    private void MacrofilterChanged(object sender, MacrofilterEventArgs macrofilterEventArgs)
        {
            // The expanded state is read before the item is rebuilt, so the user's view survives
            // the change.
            var peM = FindMacroItem(macrofilterEventArgs.Macrofilter);
            var expanded = peM != null && peM.IsExpanded;
            // Removing and re-adding rebuilds the item's registers and variants and sorts it again
            // under its module. If the macrofilter had no item, nothing is added.
            if (RemoveMacrofilter(macrofilterEventArgs.Macrofilter, false))
            {
                var macro = AddMacrofilter(macrofilterEventArgs.Macrofilter);
                if (expanded && macro != null)
                {
                    macro.IsExpanded = true;
                }

                // The macrofilter usage, license factor and HMI recounts are scheduled only when
                // an item was actually rebuilt.
                this.hasPendingMacrofilterUsageChecking = true;
                this.hasPendingMacrofilterFactorChecking = true;
                this.hasPengingHMIChecking = true;
            }

            // The user-type recount is scheduled even when the macrofilter had no item in the
            // tree.
            this.hasPendingUserTypeUsageChecking = true;
        }

        private void MacrofilterAdded(object sender, MacrofilterEventArgs e)
        {
            // Adds the node at once and schedules all four recounts for the next ProgramChanged.
            this.AddMacrofilter(e.Macrofilter);

            this.hasPendingMacrofilterUsageChecking = true;
            this.hasPendingMacrofilterFactorChecking = true;
            this.hasPengingHMIChecking = true;
            this.hasPendingUserTypeUsageChecking = true;
        }

        private void MacrofilterRemoved(object sender, EventArgs e)
        {
            // The item was already taken out in BeforeMacrofilterRemoved, so only the counters
            // need refreshing here.
            this.hasPendingMacrofilterUsageChecking = true;
            this.hasPendingUserTypeUsageChecking = true;
        }

        private void BeforeMacrofilterRemoved(object sender, MacrofilterEventArgs macrofilterEventArgs)
        {
            // Runs before removal, while the macrofilter can still be matched. Search-result
            // entries for it are deleted rather than updated.
            this.RemoveMacrofilter(macrofilterEventArgs.Macrofilter, true);
        }

        private void MacrofilterVariantAdded(object sender, MacrofilterVariantEventArgs e)
        {
            // A variant that is already shown is ignored by AddMacrofilterVariant.
            this.AddMacrofilterVariant(e.Variant);

            this.hasPendingMacrofilterFactorChecking = true;
            this.hasPengingHMIChecking = true;
        }

        private void BeforeMacrofilterVariantRemoved(object sender, MacrofilterVariantEventArgs e)
        {
            // Runs before the variant leaves the model, while its item can still be matched.
            this.RemoveMacrofilterVariant(e.Variant);

            this.hasPendingMacrofilterFactorChecking = true;
            this.hasPengingHMIChecking = true;
        }

        private void ProgramModuleAdded(object sender, ProgramModuleEventArgs e)
        {
            // Builds the module's whole subtree at once and schedules an HMI-state refresh.
            AddModule(e.ProgramModule);
            this.hasPengingHMIChecking = true;
        }

        private void BeforeProgramModuleRemoved(object sender, ProgramModuleEventArgs e)
        {
            // Removes the module node and any search-result entry for it.
            RemoveModule(e.ProgramModule);
        }

        private void ProgramModuleChanged(object sender, ProgramModuleEventArgs e)
        {
            // Only the name is refreshed; the children are left as they are. The mirror list is
            // sorted again for lookups, and a matching module search result is renamed too.
            var peI = TopLevelTreeItems.Find(item =>
                    (item as ProjectExplorerModuleItem)?.ProgramModule == e.ProgramModule
            );
            peI.Text = e.ProgramModule.Name;
            TopLevelTreeItems.Sort(Comparison);
            var peRes = Items.OfType<ProjectExplorerResultModule>().
                FirstOrDefault(x => x.Module.ProgramModule == e.ProgramModule);
            if (peRes != null)
            {
                peRes.Text = e.ProgramModule.Name;
            }
            Invalidate();
        }

        private void localUserFiltersManager_LibraryLoaded(object sender, LocalUserFiltersManager.UserFiltersLibraryLoadingEventArgs e)
        {
            // These events are ignored while a project file is being loaded, because
            // ReloadRepository then adds the library items itself.
            if (!e.LoadingAvprojInProgress)
            {
                // A not-built placeholder for the same path is removed before the real library
                // item is added.
                this.TryToRemoveLibraryDummy(e.LibraryInfo.LoadedDllFullPath);
                this.AddNewUserFiltersLibrary(e.LibraryInfo, true);
            }
        }

        private void localUserFiltersManager_BeforeLibraryUnload(object sender, LocalUserFiltersManager.UserFiltersLibraryLoadingEventArgs e)
        {
            if (!e.LoadingAvprojInProgress)
            {
                // Removes the library node and its search result, matched by full DLL path.
                this.RemoveUserFiltersLibrary(e.LibraryInfo.LoadedDllFullPath);
            }
        }

        private void localUserFiltersManager_UserFiltersLibraryLoadingFailed(object sender, LocalUserFiltersManager.UserFiltersLibraryLoadingEventArgs e)
        {
            if (!e.LoadingAvprojInProgress)
            {
                // A library that failed to load is shown as a not-built placeholder, which
                // replaces any existing item for that path.
                this.CreateNewNotBuiltUserFiltersLibraryDummy(e.LibraryInfo, true);
            }
        }

        private void BeforeGlobalPortRemoved(object sender, Program.PortEventArgs e)
        {
            // Handles global parameters and queues alike; RemoveGlobalPort decides which kind of
            // item to remove from the port type.
            this.RemoveGlobalPort(e.Port);
            this.hasPendingUserTypeUsageChecking = true;
        }

        private void ChangeService_InstanceChanged(object sender, FilterInstanceEventArgs e)
        {
            // Only instances whose filter type is an ExpressionRepoItem schedule a user-type
            // recount; other instance changes do not.
            if (e.Instance.FilterType is ExpressionRepoItem)
            {
                this.hasPendingUserTypeUsageChecking = true;
            }
        }

        private void ChangeService_FilterTypeChanged(object sender, FilterInstanceEventArgs e)
        {
            // A changed filter type can add or drop user-type references, so a recount is
            // scheduled.
            this.hasPendingUserTypeUsageChecking = true;
        }

        private void ChangeService_FilterInstanceIsManuallyDisabledChanged(object sender, FilterInstanceEventArgs e)
        {
            // Disabling or enabling an instance only affects the license factor markers.
            this.hasPendingMacrofilterFactorChecking = true;
        }

        private void ChangeService_InstanceRemoved(object sender, FilterInstanceEventArgs e)
        {
            // Removing an instance affects both the license factor markers and user-type usage.
            this.hasPendingMacrofilterFactorChecking = true;
            this.hasPendingUserTypeUsageChecking = true;
        }

        private void ChangeService_InstanceAdded(object sender, FilterInstanceEventArgs e)
        {
            // Adding an instance schedules the same two recounts as removing one.
            this.hasPendingMacrofilterFactorChecking = true;
            this.hasPendingUserTypeUsageChecking = true;
        }

        private void ChangeServiceOnProgramChanged(object sender, ProgramChangeEventArgs e)
        {
            // Each flag is cleared before its recount runs, and the four checks are independent.
            // For example, MacrofilterAdded makes all four recounts run here, while a removed
            // filter instance triggers only the factor and user-type recounts.
            if (this.hasPendingMacrofilterUsageChecking)
            {
                this.hasPendingMacrofilterUsageChecking = false;
                this.UpdateMacrofiltersCount();
            }

            if (this.hasPendingMacrofilterFactorChecking)
            {
                this.hasPendingMacrofilterFactorChecking = false;
                this.UpdateFactorUsage();
            }

            if (this.hasPengingHMIChecking)
            {
                this.hasPengingHMIChecking = false;
                this.UpdateHMIState();
            }

            if (this.hasPendingUserTypeUsageChecking)
            {
                this.hasPendingUserTypeUsageChecking = false;
                this.UpdateUserTypesCount();
            }
        }

        private void ProjectExplorerSettings_MacrofiltersUsageShowChanged(object sender, EventArgs e)
        {
            // Runs again whenever the show-usage option is toggled in the settings.
            this.UpdateMacrofiltersCount();
        }

        private void GlobalParameterAdded(object sender, GlobalParameterEventArgs e)
        {
            // Adds the node at once and schedules a user-type recount.
            this.AddGlobalParameter(e.GlobalParameter);
            this.hasPendingUserTypeUsageChecking = true;
        }

        private void GlobalParameterChanged(object sender, GlobalParameterEventArgs e)
        {
            // Looks for the parameter's item among the direct children of module nodes.
            var peExt = TopLevelTreeItems.
                        OfType<ProjectExplorerModuleItem>().
                        SelectMany(topLevelTreeItem => topLevelTreeItem.Items.OfType<ProjectExplorerExternal>()).
                        FirstOrDefault(external => external.Item == e.GlobalParameter);
            if (peExt != null)
            {
                // Refreshes the item. If the parameter's ParentModule no longer matches the node
                // it sits under, the item is moved: the old module gets a placeholder if it is
                // left empty, and the new one takes the item in sorted order and drops its own
                // placeholder.
                peExt.Update();
                var peM = TopLevelTreeItems.
                        OfType<ProjectExplorerModuleItem>().FirstOrDefault(item => item.ProgramModule == e.GlobalParameter.ParentModule);
                if (peM != peExt.ParentItem && peM != null)
                {
                    var oldPeM = peExt.ParentItem;
                    peExt.ParentItem.Items.Remove(peExt);
                    AddEmptyModuleItem(oldPeM as ProjectExplorerModuleItem);
                    peM.Items.Add(peExt);
                    peM.Items.Sort(Comparison);
                    RemoveEmptyItem(peM);
                }
            }
            // A matching search-result entry is refreshed as well.
            var peRes = Items.OfType<ProjectExplorerResultGlobalValue>().
                        FirstOrDefault(x => x.Item == e.GlobalParameter);
            if (peRes != null)
            {
                peRes.Update();
            }
            Invalidate();
            this.hasPendingUserTypeUsageChecking = true;
        }

        private void QueueAdded(object sender, QueueEventArgs e)
        {
            // Adds the queue node under its parent module.
            this.AddQueue(e.QueuePort);

            // Only queues whose basic data type is a valid user type schedule a user-type recount.
            var type = e.QueuePort.DataType.GetBasicType();
            if (type.IsValid && type.ToGarmetraType().IsUserType)
            {
                this.hasPendingUserTypeUsageChecking = true;
            }
        }

        private void QueueChanged(object sender, QueueEventArgs e)
        {
            // Same move-between-modules logic as GlobalParameterChanged, applied to queue items.
            // Here the user-type recount is scheduled in every case.
            var peExt = TopLevelTreeItems.
                        OfType<ProjectExplorerModuleItem>().
                        SelectMany(topLevelTreeItem => topLevelTreeItem.Items.OfType<ProjectExplorerQueue>()).
                        FirstOrDefault(queue => queue.Item == e.QueuePort);
            if (peExt != null)
            {
                peExt.Update();
                var peM = TopLevelTreeItems.
                        OfType<ProjectExplorerModuleItem>().FirstOrDefault(item => item.ProgramModule == e.QueuePort.ParentModule);
                if (peM != peExt.ParentItem && peM != null)
                {
                    var oldPeM = peExt.ParentItem;
                    peExt.ParentItem.Items.Remove(peExt);
                    AddEmptyModuleItem(oldPeM as ProjectExplorerModuleItem);
                    peM.Items.Add(peExt);
                    peM.Items.Sort(Comparison);
                    RemoveEmptyItem(peM);
                }
            }
            var peRes = Items.OfType<ProjectExplorerResultQueueValue>().
                        FirstOrDefault(x => x.Item == e.QueuePort);
            if (peRes != null)
            {
                peRes.Update();
            }

            this.hasPendingUserTypeUsageChecking = true;
            Invalidate();
        }

        private void ModuleUserTypeAdded(object sender, ModuleUserTypeEventArgs e)
        {
            // Adds the user-type node under the module with the same name and schedules a recount.
            this.AddModuleUserType(e.UserType);
            this.hasPendingUserTypeUsageChecking = true;
        }

        private void ModuleUserTypeRemoved(object sender, ModuleUserTypeEventArgs e)
        {
            // Removes the user-type node and any search result for it.
            this.RemoveModuleUserType(e.UserType);
        }

        private void AttachmentRemoved(object sender, AttachmentEventArgs e)
        {
            // Removes the first attachment item found for this attachment.
            this.RemoveAttachment(e.Attachment);
        }

        private void AttachmentFileAdded(object sender, AttachmentEventArgs e)
        {
            // Appends the file to the attachments node, if one exists.
            this.AddAttachment(e.Attachment);
        }

        private void StartMacrofilterChanged(object sender, StartingMacrofilterEventArgs e)
        {
            // The start macrofilter changed. Usage counts need a recount, and the repaint updates
            // the bold or starred marking of the start macrofilter.
            this.hasPendingMacrofilterUsageChecking = true;
            Invalidate();
        }

        private void ChangeService_MacrofilterInstanceRemoved(object sender, MacrofilterInstance instance)
        {
            // Macrofilter instances change both macrofilter usage and user-type usage.
            this.hasPendingMacrofilterUsageChecking = true;
            this.hasPendingUserTypeUsageChecking = true;
        }

        private void ChangeService_MacrofilterInstanceAdded(object sender, MacrofilterInstance instance)
        {
            // Same two recounts as for a removed instance.
            this.hasPendingMacrofilterUsageChecking = true;
            this.hasPendingUserTypeUsageChecking = true;
        }

        private void ChangeServiceOnConnectionAdded(object sender, ConnectionEventArgs e)
        {
            // Only connections with an endpoint whose ParentMacro is null schedule an HMI-state
            // refresh.
            if (e.Connection.SourcePort.ParentMacro == null || e.Connection.DestinationPort.ParentMacro == null)
            {
                this.hasPengingHMIChecking = true;
            }
        }

        private void ChangeServiceOnConnectionRemoved(object sender, RemovedConnectionEventArgs removedConnectionEventArgs)
        {
            // Uses the same rule as for added connections, applied to the removed connection's
            // ports.
            if (removedConnectionEventArgs.SourcePort.ParentMacro == null || removedConnectionEventArgs.DestinationPort.ParentMacro == null)
            {
                this.hasPengingHMIChecking = true;
            }
        }

        private void ChangeServiceOnProgramModulePasswordChanged(object sender, ProgramModuleEventArgs e)
        {
            //Workaround for keeping treeitem expanded state during repository reloading
            var treeItemStrToExpanded = TopLevelTreeItems.Select(i => new { i.Text, i.IsExpanded }).ToList();
            // A locked module item hides its non-public members, so a password or lock change
            // alters what is visible, and the whole tree is rebuilt.
            this.ReloadRepository();

            //Restoring expanded state
            foreach (var item in this.TopLevelTreeItems)
            {
                // Nodes are matched by display text, and each saved entry is used only once.
                // Example: saved A open and B closed restores exactly that after the rebuild,
                // whatever the new order. Two nodes with equal text get their saved states back in
                // saved order.
                foreach (var tuple in treeItemStrToExpanded)
                {
                    if (item.Text == tuple.Text)
                    {
                        item.IsExpanded = tuple.IsExpanded;
                        treeItemStrToExpanded.Remove(tuple);
                        break;
                    }
                }
            }
        }

        public void ReloadRepository()
        {
            // Needs ProgramModel and LocalUserFiltersManager, since both are dereferenced. The
            // tree and its mirror list are cleared and rebuilt entirely from the model.
            Items.Clear();
            TopLevelTreeItems.Clear();

            // The main module is created first. The three recounts below run while it is the only
            // module node, and the ProgramModel setter repeats them after the full rebuild.
            this.TopLevelTreeItems.Add(CreateModuleItem(_programModel.MainModule));
            UpdateFactorUsage();
            UpdateMacrofiltersCount();
            UpdateUserTypesCount();

            foreach (var module in _programModel.Modules)
            {
                this.TopLevelTreeItems.Add(CreateModuleItem(module));
            }

            // Each local library becomes a real library item if it is loaded at the moment, or a
            // not-built placeholder if not. addToTree is false because this loop adds the items
            // itself.
            foreach (var libInfo in this._localUserFiltersManager.LocalUserFiltersLibraries)
            {
                FiltersTreeItem filtersTreeItem;
                if (libInfo.LibraryLoadedAtTheMoment)
                {
                    filtersTreeItem = this.AddNewUserFiltersLibrary(libInfo, false);
                }
                else
                {
                    filtersTreeItem = this.CreateNewNotBuiltUserFiltersLibraryDummy(libInfo, false);
                }
                this.TopLevelTreeItems.Add(filtersTreeItem);
            }

            // Attachment items are created only when the model has an attachments module.
            if (_programModel.HasAttachmentsModule)
            {
	            var attModule = new ProjectExplorerAttachmentsModuleItem(_programModel, this.RemoveAttachmentsDummy, this);
                this.TopLevelTreeItems.Add(attModule);

                foreach (var doc in this._programModel.Attachments.Files)
                {
                    attModule.Items.Add(new ProjectExplorerAttachment(doc, _programModel, this));
                }

                attModule.IsExpanded = true;
            }

            // An attachments node with no files gets a placeholder child.
            foreach (var attModule in this.TopLevelTreeItems.OfType<ProjectExplorerAttachmentsModuleItem>())
            {
                AddDummyAttachmentItem(attModule);
            }
            
            // Sorting before the separator is appended keeps the separator as the last entry of
            // the mirror list. Items is then filled from that list in one step.
            this.TopLevelTreeItems.Sort(Comparison);
            this.TopLevelTreeItems.Add(new ProjectExplorerSeparator());
            this.Items.AddRange(this.TopLevelTreeItems);
        }

        private ProjectExplorerModuleItem CreateModuleItem(ProgramModule module)
        {
            var peM = new ProjectExplorerModuleItem(module.ParentProgram, module, this);

            // When the module item is locked, private content is hidden: macrofilters that are not
            // public, and private global parameters and queues, are skipped. User types are listed
            // in every case.
            var isOpened = peM.IsLocked;

            foreach (var macro in module.Macrofilters)
            {
                if (macro.Access != MacroAccess.Public && isOpened)
                {
                    continue;
                }

                peM.Items.Add(CreateMacroItem(macro));
            }
            foreach (var external in module.Externals.OfType<GlobalParameterPort>())
            {
                if (external.Access == GlobalParameterAccess.Private && isOpened)
                {
                    continue;
                }

                peM.Items.Add(new ProjectExplorerExternal(external, module.ParentProgram, this));
            }
            foreach (var queue in module.Queues)
            {
                if (queue.Access == GlobalParameterAccess.Private && isOpened)
                {
                    continue;
                }

                peM.Items.Add(new ProjectExplorerQueue(queue, module.ParentProgram, this));
            }
            foreach (var userType in UserTypeRepository.GetModuleUserTypes(module))
            {
                peM.Items.Add(new ProjectExplorerUserTypeItem(ProgramModel, userType, this, ProgramChangeMonitor));
            }

            // A module with nothing to show gets a placeholder before its children are sorted.
            AddEmptyModuleItem(peM);
            peM.Items.Sort(Comparison);

            return peM;
        }

        private ProjectExplorerMacro CreateMacroItem(Macrofilter macro)
        {
            // Registers are added first. VariantStep macrofilters list every variant; Task
            // macrofilters list only their Basic variants.
            var peM = new ProjectExplorerMacro(macro, macro.ParentProgram, this);
            foreach (var reg in macro.Registers)
            {
                peM.Items.Add(new ProjectExplorerMacrofilterRegister(reg, this));
            }

            if (macro.Structure == MacroStructure.VariantStep)
            {
                // The placeholder is added only when the item has no children at all, so a
                // VariantStep with registers but no variants gets none.
                if (macro.Variants.Count == 0)
                {
                    this.AddDummyVariantItem(peM);
                }
                else
                {
                    foreach (var variant in macro.Variants)
                    {
                        peM.Items.Add(new ProjectExplorerVariantItem(variant, this));
                    }
                }
            }
            else if (macro.Structure == MacroStructure.Task)
            {
                foreach (var variant in macro.Variants)
                {
                    // A Task becomes browsable only when it has a Basic variant. Without one it is
                    // not marked browsable, and FindVariantItem skips non-browsable items.
                    if (variant.Structure == VariantStructure.Basic)
                    {
                        peM.IsBrowsable = true;
                        peM.Items.Add(new ProjectExplorerVariantItem(variant, this));
                    }
                }
            }

            // Children are sorted with the shared Comparison only when there are any.
            if (peM.Items.Count > 0)
            {
                peM.Items.Sort(Comparison);
            }

            return peM;
        }

        private void RemoveEmptyItem(FiltersTreeItem module)
        {
            //Remove empty module dummy item
            if (module.Items.Count > 1)
            {
                // This runs only when a node has more than one child, so a lone placeholder stays.
                // Example: a placeholder plus one newly added item gives two children, and the
                // placeholder is removed. Callers therefore add the real item first and then call
                // this.
                FiltersTreeItem itemToRemove = module.Items.OfType<ProjectExplorerDummyItem>().FirstOrDefault();
                if (itemToRemove != null)
                {
                    module.Items.Remove(itemToRemove);
                }

                itemToRemove = module.Items.OfType<ProjectExplorerDummyModuleItem>().FirstOrDefault();
                if (itemToRemove != null)
                {
                    module.Items.Remove(itemToRemove);
                }
            }
        }

        private void AddEmptyModuleItem(ProjectExplorerModuleItem module)
        {
            //Add empty module dummy item
            if (module.Items.Count == 0)
            {
                // A placeholder is added only to an empty node, so repeated calls never stack
                // placeholders.
                module.Items.Add(new ProjectExplorerDummyModuleItem(module.ProgramModule, this));
            }
        }

        private void AddDummyVariantItem(FiltersTreeItem module)
        {
            //Add empty module dummy item
            if (module.Items.Count == 0)
            {
                // Same rule as for modules: the variant placeholder goes only into an empty node.
                module.Items.Add(new ProjectExplorerDummyVariantItem(this));
            }
        }

        private void AddDummyAttachmentItem(FiltersTreeItem module)
        {
            //Add empty module dummy item
            if (module.Items.Count == 0)
            {
                // An attachments node without files gets one placeholder.
                module.Items.Add(new ProjectExplorerDummyAttachmentItem(this));
            }
        }

        private void AddDummyUserFiltersLibraryItem(bool isLoaded, FiltersTreeItem module)
        {
            //Add empty module dummy item
            if (module.Items.Count == 0)
            {
                // isLoaded is passed to the placeholder: true for a loaded but empty library,
                // false for a not-built one.
                module.Items.Add(new ProjectExplorerDummyUserFiltersLibraryItem(isLoaded, this));
            }
        }

        private void UpdateMacrofiltersCount()
        {
            // Nothing happens when usage display is off or no model exists. Otherwise one counter,
            // built from the whole model, computes the text for every macrofilter directly under a
            // top-level item.
            if (!AVSSettings.Instance.Options.ProjectExplorerSettings.ShowMacrofilterUsage)
            {
                return;
            }

            if (this._programModel == null)
            {
                return;
            }
            // Built once per call, because its constructor gathers the active and all-macrofilter
            // lists that every count below reads.
            var macrofilterUsageCounter = new MacrofilterUsageCounter(this._programModel);

            foreach (var item in this.TopLevelTreeItems)
            {
                foreach (var macro in item.Items.OfType<ProjectExplorerMacro>())
                {
                    macrofilterUsageCounter.CalculateMacroUseCount(macro, this.hmiService);
                }
            }
        }

        private void UpdateUserTypesCount()
        {
            var pm = this._programModel;
            if (pm?.AllUserTypes == null)
            {
                return;
            }

            // UserTypeHelper returns pairs of user type and usage count. An item with no pair gets
            // an empty string, and its counter disappears from the row.
            var tuples = UserTypeHelper.ComputeUsages(pm);

            var changed = false;

            foreach (var item in this.TopLevelTreeItems)
            {
                foreach (var userTypeItem in item.Items.OfType<ProjectExplorerUserTypeItem>())
                {
                    var tu = tuples.FirstOrDefault(t => t.Item1 == userTypeItem.UserType);
                    var newName = tu?.Item2.ToString() ?? string.Empty;
                    if (userTypeItem.UsageCount != newName)
                    {
                        changed = true;
                    }

                    userTypeItem.UsageCount = newName;
                }
            }
            // The tree is repainted only when at least one text actually changed.
            if (changed)
            {
                this.Invalidate();
            }
        }

        private void UpdateFactorUsage()
        {
            foreach (var item in this.TopLevelTreeItems)
            {
                foreach (var macroItem in item.Items.OfType<ProjectExplorerMacro>())
                {
                    // Only worker tasks and event handlers get a marker: "*" when
                    // ComputeFactorUsage returns true, otherwise empty. Other macrofilters keep
                    // whatever text they had.
                    if (macroItem.Item.IsWorkerTask || macroItem.Item.IsEventHandler)
                    {
                        macroItem.LicenseUsage = MacrofilterHelper.ComputeFactorUsage(macroItem.Item) ? "*" : "";
                    }
                }
            }
        }

        private void UpdateHMIState()
        {
            foreach (var item in this.TopLevelTreeItems)
            {
                // A top-level node is flagged when at least one of its macrofilters has external
                // ports; the flag makes OnDrawItemText draw the HMI icon.
                var hasHMIConnection = false;
                foreach (var macroItem in item.Items.OfType<ProjectExplorerMacro>())
                {
                    macroItem.HasHMIConnection = macroItem.Item.HasExternalPorts();
                    if (macroItem.HasHMIConnection)
                    {
                        hasHMIConnection = true;
                    }
                }

                if (item is ProjectExplorerItem projectExplorerItem)
                {
                    projectExplorerItem.HasHMIConnection = hasHMIConnection;
                }
            }
        }

        internal void UpdateWorkersState(ProgramExecutor executor, string workerName = null)
        {
            foreach (var item in this.TopLevelTreeItems)
            {
                foreach (var macroItem in item.Items.OfType<ProjectExplorerMacro>())
                {
                    // With workerName null every worker task is refreshed, otherwise only the one
                    // with that name. A null executor resets the state to None, which hides the
                    // worker icon.
                    if (macroItem.Item.UseType == MacroUseType.WorkerTask)
                    {
                        if (workerName == null || macroItem.Item.Name == workerName)
                        {
                            macroItem.WorkerState = executor == null ? WorkerExecutionState.None : executor.GetWorkerState(macroItem.Item.Name);
                        }
                    }
                }
            }
        }

        internal void SetTrackedWorker(string workerName)
        {
            foreach (var item in this.TopLevelTreeItems)
            {
                foreach (var macroItem in item.Items.OfType<ProjectExplorerMacro>())
                {
                    // Every macrofilter that is not Normal gets its tracked flag recomputed, so
                    // only those named workerName stay marked. A name that matches none clears
                    // them all.
                    if (macroItem.Item.UseType != MacroUseType.Normal)
                    {
                        macroItem.IsWorkerTracked = (macroItem.Item.Name == workerName);
                    }
                }
            }
        }

        private void HmiService_EventHandlersChanged(object sender, EventArgs e)
        {
            // Same guards as UpdateMacrofiltersCount. Only event-handler macrofilters are
            // recomputed here, because only their counts come from the HMI service.
            if (!AVSSettings.Instance.Options.ProjectExplorerSettings.ShowMacrofilterUsage)
            {
                return;
            }

            if (this._programModel == null)
            {
                return;
            }
            var macrofilterUsageCounter = new MacrofilterUsageCounter(this._programModel);

            foreach (var item in this.TopLevelTreeItems)
            {
                foreach (var macro in item.Items.OfType<ProjectExplorerMacro>())
                {
                    if (macro.Item.UseType == MacroUseType.EventHandler)
                    {
                        macrofilterUsageCounter.CalculateMacroUseCount(macro, this.hmiService);
                    }
                }
            }
        }

        private class MacrofilterUsageCounter
        {
            /// <summary>
            /// Snapshots of the program's active and all macrofilters, taken in the constructor. An
            /// instance is valid only while the program is unchanged, so callers create a fresh one
            /// for each pass.
            /// </summary>
            private readonly List<Macrofilter> activeMacrofilters;
            private readonly List<Macrofilter> allMacrofilters;


            public MacrofilterUsageCounter(ProgramModel program)
            {
                activeMacrofilters = MacrofilterHelper.GetAllActiveMacrofilters(program);

                this.allMacrofilters = program.AllMacrofilters.ToList();
            }

            private int GetMacrofilterActiveUsageCount(Macrofilter macrofilter)
            {
                // Counts uses of the macrofilter within the active macrofilters only.
                return MacrofilterHelper.CountMacrofilterUsageIn(macrofilter, this.activeMacrofilters);
            }

            private int GetMacrofilterAllUsageCount(Macrofilter macrofilter)
            {
                // Counts uses of the macrofilter across every macrofilter of the program.
                return MacrofilterHelper.CountMacrofilterUsageIn(macrofilter, this.allMacrofilters);
            }

            public void CalculateMacroUseCount(ProjectExplorerMacro item, HMIControlsService hmiService)
            {
                var macrofilter = item.Item;
                
                // Start and worker-task macrofilters get no counter; whatever text they had is
                // left as it is.
                if (macrofilter.IsStart || macrofilter.UseType == MacroUseType.WorkerTask)
                {
                    return;
                }

                // Checked here as well, so the text is cleared rather than computed when display
                // is off.
                if (!AVSSettings.Instance.Options.ProjectExplorerSettings.ShowMacrofilterUsage)
                {
                    item.UsageCounter = string.Empty;
                    return;
                }

                // Event handlers are counted by the HMI service. Without a service their counter
                // is blank.
                if (macrofilter.UseType == MacroUseType.EventHandler)
                {
                    if (hmiService == null)
                    {
                        item.UsageCounter = string.Empty;
                        return;
                    }

                    item.UsageCounter = hmiService.CalculateEventHandlerUseCount(macrofilter).ToString();
                    return;
                }

                var activeUsageCount = GetMacrofilterActiveUsageCount(macrofilter);
                var inactiveUsageCount = GetMacrofilterAllUsageCount(macrofilter);
                // Otherwise the text is the active usage count, with "+" appended when there are
                // no active uses but some inactive ones. Example: active 0 and all 2 give "0+";
                // active 3 and all 5 give "3"; active 0 and all 0 give "0".
                item.UsageCounter = $"{activeUsageCount}{(activeUsageCount == 0 && inactiveUsageCount > 0 ? "+" : "")}";
            }

        }
        #endregion

        private void DoDragDrop(DataObject data, DragDropEffects allowedEffects)
        {
            // The base drag operation blocks until the drop ends. Afterwards every format is set
            // to null, so the data object no longer holds the dragged items.
            base.DoDragDrop(data, allowedEffects);

            foreach (var format in data.GetFormats())
            {
                data.SetData(format, null);
            }
        }
        
        protected override void OnItemDragStart(MouseEventArgs e)
        {
            base.OnItemDragStart(e);
            // A multi-selection drags only with the left button and only when it contains no
            // module or module result. The selected tree items themselves travel as a
            // List<FiltersTreeItem>.
            if (this.SelectedItems.Count > 1)
            {
                if (e.Button != MouseButtons.Left)
                {
                    return;
                }

                var isValidMultiselection = true;
                foreach (var selectedItem in this.SelectedItems)
                {
                    if (selectedItem is ProjectExplorerModuleItem || selectedItem is ProjectExplorerResultModule)
                    {
                        isValidMultiselection = false;
                        break;
                    }
                }

                if (isValidMultiselection)
                {
                    var resultData = new DataObject();
                    resultData.SetData(typeof(List<FiltersTreeItem>), this.SelectedItems.ToList());
                    DoDragDrop(resultData, DragDropEffects.Copy | DragDropEffects.Move);
                }
            }
            else if (this.SelectedItem is ProjectExplorerMacro)
            {
                if (e.Button != MouseButtons.Left)
                {
                    return;
                }
                var peM = this.SelectedItem as ProjectExplorerMacro;
                var macrofilter = peM.Item;

                // The root main macrofilter cannot be dragged, and neither can a private
                // macrofilter of a locked module.
                if ((macrofilter.IsRoot && macrofilter.IsMain) ||
                    (macrofilter.ParentModule.IsLocked && macrofilter.Access == MacroAccess.Private))
                {
                    return;
                }

                var data = new DataObject();

                // Macrofilters travel under the IRepoItem format, the same one user filters use.
                data.SetData(typeof(IRepoItem), macrofilter);

                DoDragDrop(data, DragDropEffects.Copy | DragDropEffects.Move);
            }
            else if (this.SelectedItem is ProjectExplorerUserFilter)
            {
                if (e.Button != MouseButtons.Left)
                {
                    return;
                }
                var peUf = this.SelectedItem as ProjectExplorerUserFilter;
                var repoItem = peUf.UserRepoItem;
                var data = new DataObject();

                data.SetData(typeof(IRepoItem), repoItem);

                DoDragDrop(data, DragDropEffects.Copy | DragDropEffects.Move);
            }
            else if (this.SelectedItem is ProjectExplorerExternal)
            {
                // Global parameters can be dragged with the left or right button and allow Link as
                // well as Copy and Move. Invalid ones cannot be dragged.
                if (e.Button != MouseButtons.Left && e.Button != MouseButtons.Right)
                {
                    return;
                }
                var peO = this.SelectedItem as ProjectExplorerExternal;
                var gp = peO.Item;
                if (!gp.IsValid)
                {
                    return;
                }

                var data = new DataObject();
                // The parameter is stored under both its concrete type and its base type, so a
                // drop target that asks for either one finds it.
                data.SetData(typeof(GlobalParameterPort), gp);
                data.SetData(typeof(GlobalParameterBase), gp);

                DoDragDrop(data, DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link);
            }
            else if (this.SelectedItem is ProjectExplorerQueue)
            {
                // Queues follow the same button and validity rules as global parameters.
                if (e.Button != MouseButtons.Left && e.Button != MouseButtons.Right)
                {
                    return;
                }
                var peO = this.SelectedItem as ProjectExplorerQueue;
                var queue = peO.Item;
                if (!queue.IsValid)
                {
                    return;
                }

                var data = new DataObject();
                data.SetData(typeof(QueuePort), queue);
                
                DoDragDrop(data, DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link);
            }
            else if (this.SelectedItem is ProjectExplorerUserTypeItem)
            {
                // User types can be dragged only with the left button and only while they are
                // valid.
                if (e.Button != MouseButtons.Left)
                {
                    return;
                }
                var peO = this.SelectedItem as ProjectExplorerUserTypeItem;
                var userType = peO.UserType;
                if (!userType.IsValid)
                {
                    return;
                }

                var data = new DataObject();
                data.SetData(typeof(UserType), userType);

                DoDragDrop(data, DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link);
            }
            else if (this.SelectedItem is ProjectExplorerMacrofilterRegister)
            {
                if (e.Button != MouseButtons.Left && e.Button != MouseButtons.Right)
                {
                    return;
                }
                var peReg = this.SelectedItem as ProjectExplorerMacrofilterRegister;
                // A register drags its variant start port and allows only Link.
                var variantStartPort = peReg.Item.StartPort.Port;

                var data = new DataObject();
                data.SetData(typeof(RegisterVariantStartPort), variantStartPort);

                DoDragDrop(data, DragDropEffects.Link);
            }
        }

        protected override void OnDragEnter(DragEventArgs e)
        {
            base.OnDragEnter(e);

            // The drag is accepted when the data carries a repository item, global parameter,
            // queue, file list or tree-item list. The effect offered is whatever the source
            // allows.
            e.Effect = DragDropEffects.None;

            if (e.Data.GetDataPresent(typeof(IRepoItem)) || 
                e.Data.GetDataPresent(typeof(GlobalParameterPort)) ||
                e.Data.GetDataPresent(typeof(QueuePort)) ||
                e.Data.GetDataPresent(DataFormats.FileDrop) ||
                e.Data.GetDataPresent(typeof(List<FiltersTreeItem>)))
            {
                e.Effect = e.AllowedEffect;
            }
        }
        
        public FiltersTreeItem GetItemAtPoint(Point pos)
        {
            FiltersTreeItem result = null;
            // Hit-tests top-level nodes with each node's bounds stretched down to the next node's
            // top, so a point over a module's children resolves to that module. The last entry
            // serves only as the lower edge. Example: nodes at Y 0, 20 and 80 make Y 50 return the
            // second node.
            for (int i = 0; i < _topLevelTreeItems.Count - 1; ++i)
            {
                var bounds = _topLevelTreeItems[i].GetBoundingRectangle();
                bounds.Height = _topLevelTreeItems[i + 1].GetBoundingRectangle().Y - bounds.Y;

                if (bounds.Contains(pos))
                {
                    result = _topLevelTreeItems[i];
                    break;
                }
            }
            return result;
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);
            // The effect starts as None, and read-only mode stops there.
            e.Effect = DragDropEffects.None;

            if (this.Readonly)
            {
                return;
            }

            Point position = this.PointToClient(new Point(e.X, e.Y));

            // Without a hit the last top-level item is tried. The target is that item when it is a
            // module, otherwise its parent when that is a module.
            var item = GetItemAtPoint(position) ?? TopLevelTreeItems.Last();

            var droptarget = item as ProjectExplorerModuleItem;

            if (droptarget == null && item != null && item.ParentItem != null)
            {
                droptarget = item.ParentItem as ProjectExplorerModuleItem;
            }

            // Locked modules refuse every drop.
            if (droptarget != null && droptarget.IsLocked)
            {
                return;
            }

            // The computed target, which can be null, is passed on as the hovered item.
            this.setHoveredItem(droptarget, false);

            // An effect is assigned only in this branch, when there is no target or none of the
            // in-tree formats is present. A file list whose first entry ends in .avlib or .dll,
            // ignoring case, gets Move.
            if (droptarget == null || (!e.Data.GetDataPresent(typeof(IRepoItem)) && 
                !e.Data.GetDataPresent(typeof(GlobalParameterPort)) && 
                !e.Data.GetDataPresent(typeof(QueuePort)) &&
                !e.Data.GetDataPresent(typeof(List<FiltersTreeItem>))))
            {
                if (e.Data.GetDataPresent(DataFormats.FileDrop))
                {                    
                    string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
                    if (files.Length >= 1)
                    {
                        if (files[0].EndsWith(".avlib", StringComparison.OrdinalIgnoreCase) ||
                            files[0].EndsWith(".dll", StringComparison.OrdinalIgnoreCase))
                        {
                            if (!this.Readonly)
                            {
                                e.Effect = DragDropEffects.Move;
                            }
                        }
                    }
                }                
            }
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            // Dropping is left entirely to the base tree.
            base.OnDragDrop(e);
        }

        private bool CanMoveElementToEncryptedModule(ProjectExplorerModuleItem moduleItem, List<FiltersTreeItem> items)
        {
            // No target means false. Each macrofilter, queue or global parameter fails if its
            // module is locked, if the target refuses it, or if it already belongs to the target
            // module; the first failure ends the check.
            if (moduleItem == null)
            {
                return false;
            }

            foreach (ProjectExplorerMacro macro in items.OfType<ProjectExplorerMacro>())
            {
                if (macro.Item.ParentModule.IsLocked)
                {
                    return false;
                }

                if (!ValidateMoveToEncryptedModule(moduleItem, macro))
                {
                    return false;
                }

                if (moduleItem.ProgramModule == macro.Item.ParentModule)
                {
                    return false;
                }
            }

            foreach (ProjectExplorerQueue queue in items.OfType<ProjectExplorerQueue>())
            {
                if (queue.Item.ParentModule.IsLocked)
                {
                    return false;
                }

                if (!ValidateMoveToEncryptedModule(moduleItem, queue))
                {
                    return false;
                }

                if (moduleItem.ProgramModule == queue.Item.ParentModule)
                {
                    return false;
                }
            }

            foreach (ProjectExplorerExternal external in items.OfType<ProjectExplorerExternal>())
            {
                if (external.Item.ParentModule.IsLocked)
                {
                    return false;
                }

                if (!ValidateMoveToEncryptedModule(moduleItem, external))
                {
                    return false;
                }

                if (moduleItem.ProgramModule == external.Item.ParentModule)
                {
                    return false;
                }
            }

            return true;
        }

        private bool ValidateMoveToEncryptedModule(ProjectExplorerModuleItem moduleItem, object objectToMove)
        {
            var module = moduleItem.ProgramModule;
            string message;
            try
            {
                // An unlocked target accepts anything. A locked one asks its module, and an
                // exception thrown during the check is turned into the message.
                if (!moduleItem.IsLocked || module.CanMoveElementToModule(objectToMove, out message))
                {
                        return true;
                }
            }
            catch (Exception e)
            {
                message = e.Message;
            }

            // A refusal with a message is shown as a warning and returns false. A refusal with an
            // empty message still returns true.
            if (!String.IsNullOrEmpty(message))
            {
                MessageBox.Show(Translator.Tr("Unable to move item to encrypted module"),
                    message,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            return true;
        }

        protected override void OnItemDoubleClick(ItemMouseEventArgs e)
        {
            base.OnItemDoubleClick(e);

            // Only left-button double-clicks are passed on to the item.
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            if (e.Item is ProjectExplorerItem item)
            {
                item.OnItemDoubleClick();
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // Ctrl+Enter on a macrofilter raises AddItemFilterInstance to add an instance of it.
            // Enter with no modifier or any other combination acts like a double-click on the
            // selected item.
            if (e.KeyCode == Keys.Return)
            {
                if (e.Modifiers == Keys.Control)
                {
                    if (this.SelectedItem is ProjectExplorerMacro item)
                    {
                        this.OnAddFilterInstance(item.Item);
                    }
                }
                else
                {
                    if (this.SelectedItem is ProjectExplorerItem item)
                    {
                        item.OnItemDoubleClick();
                    }
                }
            }
        }

        protected override void OnDrawItemText(FiltersTreeItem item, Graphics g, Rectangle rect, Font font, bool hovered)
        {
            if (item is ProjectExplorerVariantItem)
            {
                MacrofilterVariant variant = (item as ProjectExplorerVariantItem).Variant;

                // Variants of private macrofilters are drawn in dim gray; hovering switches to the
                // highlight text colour.
                Color color = variant.ParentMacro.Access == MacroAccess.Private ? Color.DimGray : SystemColors.ControlText;
                if (hovered)
                {
                    color = SystemColors.HighlightText;
                }
            	// A default label is drawn in three pieces: "Name(", the label in italics, and
            	// ")", each placed after the measured width of the one before. Example: if "Name("
            	// measures 40 px and the label 30 px, the label starts at rect.Left+40 and ")" at
            	// rect.Left+70 in a 20 px box.
            	if (variant.Label.IsDefault)
                {
					TextRenderer.DrawText(g,
						String.Format("{0}(", variant.ParentMacro.Name),
						font,
						rect,
						color,
						Color.Transparent,
						TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform);
					// The prefix is measured without padding, so the italic label starts right
					// after it.
					Size s = TextRenderer.MeasureText(g,
						String.Format("{0}(", variant.ParentMacro.Name),
						font,
						Size.Empty,
						TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding);
					// The italic font is created for this draw and disposed by the using block.
					using (Font fontItalic = new Font(font, FontStyle.Italic))
					{
						Size s2 = TextRenderer.MeasureText(g,
							variant.Label.ToString(),
							fontItalic,
							Size.Empty,
							TextFormatFlags.NoPrefix);
						TextRenderer.DrawText(g,
							variant.Label.ToString(),
							fontItalic,
							new Rectangle(rect.Left + s.Width, rect.Top, s2.Width, rect.Height),
							color,
							Color.Transparent,
							TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform);
						TextRenderer.DrawText(g,
							")",
							font,
							new Rectangle(rect.Left + s.Width + s2.Width, rect.Top, 20, rect.Height),
							color,
							Color.Transparent,
							TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.NoPadding);
					}
				}
				else
				{
					// A variant whose label is not valid is drawn entirely in red as Name(Label).
					if (!variant.HasValidLabel)
					{
						TextRenderer.DrawText(g,
							String.Format("{0}({1})", variant.ParentMacro.Name, variant.Label),
							font,
							rect,
							Color.Red,
							Color.Transparent,
							TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform);
					}
					else
					{
						TextRenderer.DrawText(g,
						item.Text,
						font,
						rect,
	                    color,
	                    Color.Transparent,
	                    TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform);
					}
				}
			}
            else
            {
                // myFont may be replaced below by a new bold or italic font, which is disposed at
                // the end of the method.
                Font myFont = font;

                Brush color = SystemBrushes.ControlText;

                if (item is IPeResultItem)
                {
                    IPeResultItem resultItem = item as IPeResultItem;

                    // Result items show their source name in brackets after the measured text, in
                    // the text colour at alpha 150.
                    if (!String.IsNullOrEmpty(resultItem.ResultSourceName))
                    {
                        var sizeF = g.MeasureString(item.Text, font, rect.Width, _textFormat);
                        // The bracket starts 3 px after the text width, rounded up to whole
                        // pixels.
                        var posX = (int)System.Math.Ceiling(sizeF.Width) + 3;

                        var srcRect = new Rectangle(rect.Left + posX, rect.Top, rect.Width - posX, rect.Height);

                        if (rect.Width > 0)
                        {
                            Color c = hovered ? SystemColors.HighlightText : SystemColors.ControlText;
                            using (SolidBrush solidBrush = new SolidBrush(Color.FromArgb(150, c)))
                            {
                                g.DrawString(String.Format("[{0}]", resultItem.ResultSourceName), font, solidBrush, srcRect, _textFormat);
                            }
                        }
                    }

                    if (!hovered && Highlights != null)
                    {
                        var findRanges = new List<CharacterRange>();

                        var value = item.Text;

                        foreach (var pattern in Highlights)
                        {
                            var idx = -1;
                            // Every case-insensitive occurrence of each pattern is collected,
                            // overlaps included, because the search restarts one character after
                            // each match. Example: "aa" in "aaa" gives ranges at 0 and 1.
                            while ((idx = value.IndexOf(pattern, idx + 1, StringComparison.InvariantCultureIgnoreCase)) >= 0)
                            {
                                findRanges.Add(new CharacterRange(idx, pattern.Length));
                            }
                        }

                        // The ranges are measured with the same format and rectangle as the text,
                        // so the yellow boxes line up with the characters. They are filled before
                        // the text is drawn, so they sit underneath it.
                        _textFormat.SetMeasurableCharacterRanges(findRanges.ToArray());

                        foreach (var re in g.MeasureCharacterRanges(value, font, rect, _textFormat))
                        {
                            var reBounds = re.GetBounds(g);

                            g.FillRectangle(Brushes.Yellow, reBounds);
                        }
                    }
                }
                else if (item is ProjectExplorerMacro)
                {
                    Macrofilter macro = (item as ProjectExplorerMacro).Item;
                    if (macro != null)
                    {
                        // Tracked workers, and the start macrofilter outside read-only mode, are
                        // bold. Otherwise cut items are slate gray, disabled idle workers gray and
                        // private macrofilters dim gray, checked in that order.
                        if (((item as ProjectExplorerMacro).IsWorkerTracked) || (macro.IsStart && !this.Readonly))
                        {
                            myFont = new Font(font, FontStyle.Bold);
                        }
                        else if ((item as ProjectExplorerMacro).IsCut)
                        {
                            color = Brushes.LightSlateGray;
                        }
                        else if (macro.UseType == MacroUseType.WorkerTask)
                        {
                            if (macro.WorkerTaskDisabled && ((item as ProjectExplorerMacro).WorkerState == WorkerExecutionState.None))
                            {
                                color = Brushes.Gray;
                            }
                        }
                        else if (macro.Access == MacroAccess.Private)
                        {
                            color = Brushes.DimGray;
                        }
                    }	
                }
                else if (item is ProjectExplorerExternal)
                {
                    GlobalParameterPort gp = (item as ProjectExplorerExternal).Item;
                    // Cut global parameters are grayed out, and private ones are drawn dim gray.
                    if ((item as ProjectExplorerExternal).IsCut)
                    {
                        color = Brushes.LightSlateGray;
                    }
                    else if (gp.Access == GlobalParameterAccess.Private)
                    {
                        color = Brushes.DimGray;
                    }
                }
                else if (item is ProjectExplorerQueue)
                {
                    QueuePort queue = (item as ProjectExplorerQueue).Item;
                    // Queues follow the same colour rules as global parameters.
                    if ((item as ProjectExplorerQueue).IsCut)
                    {
                        color = Brushes.LightSlateGray;
                    }
                    else if (queue.Access == GlobalParameterAccess.Private)
                    {
                        color = Brushes.DimGray;
                    }
                }
                else if (item is ProjectExplorerDummyItem)
                {
                    // Placeholder items are drawn in italics.
                    myFont = new Font(font, FontStyle.Italic);
                }

                if (hovered)
                {
                    // When hovered, the highlight colour overrides every state colour chosen
                    // above.
                    color = SystemBrushes.HighlightText;
                }

                // Plain tree items draw their text directly. ProjectExplorerItem rows first
                // reserve space on the right for markers.
                if (!(item is ProjectExplorerItem))
                {
                    g.DrawString(item.Text, myFont, color, rect, _textFormat);
                }
                else
                {
                    // The graphics state is saved and clipped to the row, then restored after
                    // drawing, so markers cannot paint outside it.
                    var state = g.Save();
                    
                    g.IntersectClip(rect);

                    string finText = item.Text;

                    ProjectExplorerItem peItem = item as ProjectExplorerItem;
                    // rightPos is the running right edge. It starts at rect.Right, or at rect.Left
                    // plus a rescaled 60 px when the row is narrower, and each marker moves it
                    // left by its width plus 1 px.
                    var rightPos = rect.Left + Math.Max(TallaRo.Controls.HighDPIHelper.Rescale(60), rect.Width);

                    void DrawRightSidedString(string text)
                    {
                        // Draws the text right-aligned against rightPos, dim gray or the highlight
                        // colour when hovered, then moves rightPos past it.
                        var textBrush = hovered ? SystemBrushes.HighlightText : Brushes.DimGray;
                        var sizeF = g.MeasureString(text, font);
                        var itemPos = (int) System.Math.Ceiling(sizeF.Width);
                        g.DrawString(text, font, textBrush, new RectangleF(rightPos - itemPos, rect.Y, itemPos, rect.Height), _textFormatWithEllipsis);
                        rightPos -= itemPos + 1;
                    }

                    if (peItem is ProjectExplorerMacro macroItem)
                    {
                        // The worker-state icon is the outermost marker on the right.
                        if (macroItem.WorkerState != WorkerExecutionState.None)
                        {
                            var icon = macroItem.WorkerState == WorkerExecutionState.Running ? this.runIcon : 
                                       macroItem.WorkerState == WorkerExecutionState.Paused ? this.pauseIcon : 
                                       this.stopIcon;
                            
                            var iconSize = TallaRo.Controls.HighDPIHelper.Rescale(new Size(14, 14));
                            g.DrawImage(icon, rightPos - iconSize.Width, rect.Y + (rect.Height - iconSize.Height) / 2, iconSize.Width, iconSize.Height);
                            rightPos -= iconSize.Width + 1;
                        }
                        
                        // Then the tracking arrow, the usage counter and the license marker follow
                        // in that order, each further left.
                        if (macroItem.IsWorkerTracked)
                        {
                            DrawRightSidedString("➞");
                        }

                        if (!String.IsNullOrEmpty(macroItem.UsageCounter))
                        {
                            DrawRightSidedString(macroItem.UsageCounter);
                        }

                        if (!String.IsNullOrEmpty(macroItem.LicenseUsage))
                        {
                            DrawRightSidedString(macroItem.LicenseUsage);
                        }
                        
                        // In read-only mode the start macrofilter gets a trailing asterisk instead
                        // of bold text.
                        if (this.Readonly && macroItem.Item != null && macroItem.Item.IsStart)
                        {
                            finText += "*";
                        }
                    }

                    // The HMI icon is placed left of any macrofilter markers.
                    if (peItem.HasHMIConnection)
                    {
                        var size = TallaRo.Controls.HighDPIHelper.Rescale(this.hmiIcon.Size);
                        g.DrawImage(this.hmiIcon, rightPos - size.Width, rect.Y + (rect.Height - size.Height) / 2, size.Width, size.Height);
                        rightPos -= size.Width + 1;
                    }

                    // Encrypted modules show a lock or unlock icon, depending on whether the
                    // module is locked.
                    if (peItem is ProjectExplorerModuleItem modulePeItem && modulePeItem.IsEncrypted)
                    {
                        var icon = modulePeItem.ProgramModule.IsLocked ? this.lockModuleIcon : this.unlockModuleIcon;
                        var iconSize = TallaRo.Controls.HighDPIHelper.Rescale(new Size(14, 14));
                        g.DrawImage(icon, rightPos - iconSize.Width, rect.Y + (rect.Height - iconSize.Height) / 2, iconSize.Width, iconSize.Height);
                        rightPos -= iconSize.Width + 1;
                    }

                    if (peItem is ProjectExplorerUserTypeItem userTypeItem && !String.IsNullOrEmpty(userTypeItem.UsageCount))
                    {
                        DrawRightSidedString(userTypeItem.UsageCount);
                    }

                    // The name gets the space left of the markers, trimmed with an ellipsis; if
                    // the markers fill the row, no name is drawn. Example: a 200 px row with 50 px
                    // of markers leaves 150 px.
                    if (rightPos > rect.Left)
                    {
                        rect.Width = Math.Min(rect.Width, rightPos - rect.Left);
                        g.DrawString(finText, myFont, color, rect, _textFormatWithEllipsis);
                    }

                    g.Restore(state);
                }
                // Only a font created in this method is disposed; the caller's font is left alone.
                if (!Object.ReferenceEquals(myFont, font))
                {
                    myFont.Dispose();
                }
            }
        }

        private static int Comparison(FiltersTreeItem a, FiltersTreeItem b)
        {
            // ISorter items come before all other items. Two ISorters with different SortValue are
            // ordered by it. Everything else falls back to a natural text compare, so "Item2"
            // comes before "Item10".
            ISorter sa = a as ISorter;
            ISorter sb = b as ISorter;
            if (sa != null && sb == null)
            {
                return -1;
            }
            if (sa == null && sb != null)
            {
                return 1;
            }
            if (sa != null && sb != null && sa.SortValue != sb.SortValue)
            {
                return sa.SortValue.CompareTo(sb.SortValue);
            }
            else
            {
				return new Controls.NaturalSortComparer(true).Compare(a.Text, b.Text);
            }
        }
     
        private ProjectExplorerModuleItem GetDefaultModule()
        {
            // The fallback is the first top-level item, or null when it is not a module. First
            // throws on an empty list, for example before any model was loaded.
            var module = this.TopLevelTreeItems.First() as ProjectExplorerModuleItem;

            // A selected module, or the module that directly contains the selected item, takes
            // precedence over the fallback.
            if (SelectedItem != null)
            {
                if (SelectedItem is ProjectExplorerModuleItem)
                {
                    module = SelectedItem as ProjectExplorerModuleItem;
                }
                else if (SelectedItem.ParentItem is ProjectExplorerModuleItem)
                {
                    module = SelectedItem.ParentItem as ProjectExplorerModuleItem;
                }
            }
            return module;
        }

        private ProjectExplorerAttachmentsModuleItem GetAttachmentsModule()
        {
            // Returns the first attachments node, or null when there is none.
            return this.TopLevelTreeItems.OfType<ProjectExplorerAttachmentsModuleItem>().FirstOrDefault();
        }

        internal void OnAddFilterInstance(IRepoItem item)
        {
            // Raised only when there are subscribers; the event carries the repository item to
            // instantiate.
            if (AddItemFilterInstance != null)
            {
                AddItemFilterInstance(this, new FiltersCatalog.RepoItemEventArgs(item));
            }
        }

        internal void SaveProgram()
        {
            // Save requests are dropped in read-only mode.
            if (!this.Readonly && SavingProgramRequested != null)
            {
                SavingProgramRequested();
            }
        }

        internal void OnFindItemUsages(string name)
        {
            if (FindItemUsages != null)
            {
                FindItemUsages(name);
            }
        }

        internal void OnStartMacrofilter(Macrofilter macro)
        {
            if (StartMacrofilter != null)
            {
                StartMacrofilter(macro);
            }
        }

        internal void OnSelectMacrofilter(Macrofilter programItem, MacrofilterInstance instance)
        {
            if (SelectMacrofilter != null)
            {
                SelectMacrofilter(programItem, instance);
            }
        }

        internal void OnSelectMacrofilterVariant(MacrofilterVariant variant, MacrofilterInstance instance)
        {
            if (SelectMacrofilterVariant != null)
            {
                SelectMacrofilterVariant(variant, instance);
            }
        }

        internal void OnSwitchTrackedWorker(string name)
        {
            if (SwitchTrackedWorker != null)
            {
                SwitchTrackedWorker(name);
            }
        }

        internal void OnReloadProject(IEnumerable<string> modulesToIgnore, IEnumerable<string> userFiltersToIgnore)
        {
            // Passes on the module and library paths that the reload should leave out.
            if (this.ProjectReload != null)
            {
                this.ProjectReload(modulesToIgnore, userFiltersToIgnore);
            }
        }

        #region IMenuItems
        public IEnumerable<ToolStripItem> GetMenuItems()
        {
            // Each entry is disabled in read-only mode. The library and user-type entries appear
            // only when the user level is above 0.
            var items = new List<ToolStripItem>();
            
            items.Add(new ToolStripMenuItem(Translator.Tr("Create New Module..."), Properties.Resources.add_module, MenuItemCreateModuleClick)
            {
                Enabled = !Readonly,
            });

            items.Add(new ToolStripMenuItem(Translator.Tr("Import Existing Module..."), Properties.Resources.add_existingmodule, MenuItemImportExistingModuleClick)
            {
                Enabled = !Readonly,
            });

            if (AVSSettings.Instance.UserLevel > 0)
            {
                items.Add(new ToolStripSeparator());

                items.Add(new ToolStripMenuItem(Translator.Tr("Create New User Filter Library..."), Properties.Resources.add_userfilters, MenuItemCreateUserFiltersLibraryClick)
                {
                    Enabled = !Readonly,
                });

                items.Add(new ToolStripMenuItem(Translator.Tr("Import Existing User Filter Library..."), Properties.Resources.add_existinguserfilters, MenuItemImportExistingUserFiltersLibraryClick)
                {
                    Enabled = !Readonly,
                });

                items.Add(new ToolStripMenuItem(Translator.Tr("Create New User Type..."), Properties.Resources.add_user_type, MenuItemCreateUserTypeClick)
                {
                    Enabled = !Readonly,
                });
            }

            return items;
        }

        private void MenuItemCreateUserTypeClick(object sender, EventArgs eventArgs)
        {
            CreateNewUserType();
        }

        private void MenuItemCreateModuleClick(object sender, EventArgs eventArgs)
        {
            CreateNewModule();
        }

        private void MenuItemImportExistingModuleClick(object sender, EventArgs eventArgs)
        {
            ImportExistingModuleToProgram();
        }

        private void MenuItemCreateUserFiltersLibraryClick(object sender, EventArgs eventArgs)
        {
            // The library-kind result that CreateNewUserFiltersLibrary writes back is not needed
            // by the menu.
            bool isNotused = false;
            CreateNewUserFiltersLibrary(ref isNotused);
        }

        private void MenuItemImportExistingUserFiltersLibraryClick(object sender, EventArgs eventArgs)
        {
            ImportExistingUserFiltersLibraryToProgram();
        }

        #endregion

        public void SelectItems(System.Collections.IEnumerable items)
        {
            // Selection events are suspended for the whole update and resumed with false, so
            // selecting from code does not raise SelectionChanged. The finally block keeps the
            // counter balanced if a lookup throws.
            SuspendSelectionEvents();

            try
            {
                this.DeselectAll();

                // Each supported model type is mapped to its Find method. Unknown objects, and
                // objects with no item, are skipped.
                foreach (object item in items)
                {
                    FiltersTreeItem treeItem = null;
                    if (item is ProgramModule)
                    {
                        treeItem = FindModuleItem((ProgramModule)item);
                    }
                    else if (item is Macrofilter)
                    {
                        treeItem = FindMacroItem((Macrofilter)item);
                    }
                    else if (item is MacrofilterVariant)
                    {
                        treeItem = FindVariantItem((MacrofilterVariant)item);
                    }
                    else if (item is GlobalParameterPort)
                    {
                        treeItem = FindGlobalParameterItem((GlobalParameterPort)item);
                    }
                    else if (item is QueuePort)
                    {
                        treeItem = FindQueueItem((QueuePort)item);
                    }
                    else if (item is UserType)
                    {
                        treeItem = FindUserTypeItem((UserType)item);
                    }
                    else if (item is MacrofilterRegister)
                    {
                        treeItem = FindMacrofilterRegister((MacrofilterRegister)item);
                    }

                    if (treeItem != null)
                    {
                        // Each found item is selected, its ancestors expanded, and the item
                        // scrolled into view.
                        treeItem.Selected = true;
                        treeItem.EnsureExpanded();
                        treeItem.EnsureVisible(false);
                    }
                }
            }
            finally
            {
                ResumeSelectionEvents(false);
            }
        }

        #region ITranslatableControl

        public void Retranslate()
        {
            // Tooltips of parameters and queues directly under top-level nodes are rebuilt, and
            // top-level ProjectExplorerItems retranslate themselves.
            foreach (var topLevelItem in this.TopLevelTreeItems)
            {
                foreach (FiltersTreeItem subItem in topLevelItem.Items)
                {
                    if (subItem is ProjectExplorerExternal externalItem)
                    {
                        externalItem.RecreateTip();
                    }

                    if (subItem is ProjectExplorerQueue queueItem)
                    {
                        queueItem.RecreateTip();
                    }
                }

                if (topLevelItem is ProjectExplorerItem projectExplorerItem)
                {
                    projectExplorerItem.Retranslate();
                }
            }
        }

        #endregion

        private void AddModule(ProgramModule module)
        {
            // Both the mirror list and Items get the new node and are sorted with the same
            // comparison.
            var peM = CreateModuleItem(module);
            TopLevelTreeItems.Add(peM);
            Items.Add(peM);
            Items.Sort(Comparison);
            TopLevelTreeItems.Sort(Comparison);
        }

        private ProjectExplorerModuleItem FindModuleItem(ProgramModule module)
        {
            return this.TopLevelTreeItems.OfType<ProjectExplorerModuleItem>().FirstOrDefault(peModuleItem => peModuleItem.ProgramModule == module);
        }

        private void RemoveModule(ProgramModule module)
        {
            // Removes the module node from both lists and any search result that refers to the
            // module.
            var peM = FindModuleItem(module);
            if (peM != null)
            {
                Items.Remove(peM);
                TopLevelTreeItems.Remove(peM);
            }

            var peRes = Items.OfType<ProjectExplorerResultModule>().
                        FirstOrDefault(x => x.Module.ProgramModule == module);
            if (peRes != null)
            {
                Items.Remove(peRes);
            }
        }

        private void RemoveUserFiltersLibrary(string dllFullPath)
        {
            // Only the first node with the path is removed. The break also stops the foreach from
            // going on over a list that has just changed.
            foreach (var libraryItem in this.TopLevelTreeItems.OfType<ProjectExplorerUserFiltersLibraryItem>())
            {
                if (libraryItem.DllFullPath == dllFullPath)
                {
                    Items.Remove(libraryItem);
                    TopLevelTreeItems.Remove(libraryItem);
                    break;
                }
            }

            var peRes = Items.OfType<ProjectExplorerResultUserFiltersLibrary>().
                        FirstOrDefault(x => x.UserFiltersLibraryItem.DllFullPath == dllFullPath);
            if (peRes != null)
            {
                Items.Remove(peRes);
            }
        }

        private FiltersTreeItem CreateNewNotBuiltUserFiltersLibraryDummy(UserFiltersLibraryInfo info, bool addToTree)
        {
            // Any item for the same path is removed first, so each path has one entry in the tree.
            RemoveUserFiltersLibrary(info.LoadedDllFullPath);

            // RemoveLibraryDummy is handed to the placeholder as its removal callback.
            var dummy = new ProjectExplorerNotBuiltUserFiltersLibraryDummyItem(info, RemoveLibraryDummy, _localUserFiltersManager, this);
            AddDummyUserFiltersLibraryItem(false, dummy);

            // addToTree is false when ReloadRepository adds the node itself.
            if (addToTree)
            {
                TopLevelTreeItems.Add(dummy);
                Items.Add(dummy);
                Items.Sort(Comparison);
                TopLevelTreeItems.Sort(Comparison);
            }

            return dummy;
        }

        private void RemoveLibraryDummy(ProjectExplorerNotBuiltUserFiltersLibraryDummyItem itm)
        {
            Items.Remove(itm);
            TopLevelTreeItems.Remove(itm);

            // If unloading from the loader reports false, the library is also dropped from the
            // local manager.
            if (!FiltersLibraryLoader.UnloadLibraryFrom(itm.DllFullPath))
            {
                _localUserFiltersManager.RemoveLocalUserFiltersLibrary(itm.DllFullPath, false);
            }
        }

        private void TryToRemoveLibraryDummy(string dllFullPath)
        {
            // Searches Items and returns right after the removal, so the enumeration does not
            // continue over a changed collection.
            foreach (FiltersTreeItem item in this.Items)
            {
                var dummy = item as ProjectExplorerNotBuiltUserFiltersLibraryDummyItem;
                if (dummy != null && dummy.DllFullPath == dllFullPath)
                {
                    RemoveLibraryDummy(dummy);
                    return;
                }
            }
        }

        private FiltersTreeItem AddNewUserFiltersLibrary(UserFiltersLibraryInfo libInfo, bool addToTree)
        {
            // Any existing entry for the path is replaced. Its children are the repository filters
            // registered under the library name and the user types found by DLL path; an empty
            // library gets a loaded placeholder.
            RemoveUserFiltersLibrary(libInfo.LoadedDllFullPath);

            var peLib = new ProjectExplorerUserFiltersLibraryItem(libInfo.LibraryName, libInfo, _localUserFiltersManager, this);

            foreach (var repoItem in NativeFiltersRepository.Instance.FindItemsFromLibrary(libInfo.LibraryName))
            {
                peLib.Items.Add(new ProjectExplorerUserFilter(repoItem, this));
            }

            foreach (var userType in UserTypeRepository.GetLibraryUserTypes(libInfo.LoadedDllFullPath))
            {
                peLib.Items.Add(new ProjectExplorerUserTypeItem(ProgramModel, userType, this, ProgramChangeMonitor));
            }

            AddDummyUserFiltersLibraryItem(true, peLib);

            if (addToTree)
            {
                TopLevelTreeItems.Add(peLib);
                Items.Add(peLib);
                Items.Sort(Comparison);
                TopLevelTreeItems.Sort(Comparison);
            }

            return peLib;
        }

        private ProjectExplorerQueue FindQueueItem(QueuePort port)
        {
            // Only direct children of module nodes are searched; library nodes and search results
            // are not.
            foreach (ProjectExplorerModuleItem module in this.TopLevelTreeItems.OfType<ProjectExplorerModuleItem>())
            {
                foreach (ProjectExplorerQueue queueItem in module.Items.OfType<ProjectExplorerQueue>())
                {
                    if (queueItem.Item == port)
                    {
                        return queueItem;
                    }
                }
            }

            return null;
        }

        private ProjectExplorerExternal FindGlobalParameterItem(GlobalParameterPort port)
        {
            // Same search as FindQueueItem, matching global parameter items.
            foreach (ProjectExplorerModuleItem module in this.TopLevelTreeItems.OfType<ProjectExplorerModuleItem>())
            {
                foreach (ProjectExplorerExternal externalItem in module.Items.OfType<ProjectExplorerExternal>())
                {
                    if (externalItem.Item == port)
                    {
                        return externalItem;
                    }
                }
            }

            return null;
        }

        private ProjectExplorerUserTypeItem FindUserTypeItem(UserType type)
        {
            // User types defined by libraries are not found, because only module nodes are
            // searched.
            foreach (ProjectExplorerModuleItem module in this.TopLevelTreeItems.OfType<ProjectExplorerModuleItem>())
            {
                foreach (ProjectExplorerUserTypeItem userTypeItem in module.Items.OfType<ProjectExplorerUserTypeItem>())
                {
                    if (userTypeItem.UserType == type)
                    {
                        return userTypeItem;
                    }
                }
            }

            return null;
        }

        private ProjectExplorerMacrofilterRegister FindMacrofilterRegister(MacrofilterRegister register)
        {
            // Registers are searched one level below the macrofilters of each module.
            foreach (ProjectExplorerModuleItem module in this.TopLevelTreeItems.OfType<ProjectExplorerModuleItem>())
            {
                foreach (ProjectExplorerMacro macroItem in module.Items.OfType<ProjectExplorerMacro>())
                {
                    foreach (ProjectExplorerMacrofilterRegister regitem in macroItem.Items.OfType<ProjectExplorerMacrofilterRegister>())
                    {
                        if (regitem.Item == register)
                        {
                            return regitem;
                        }
                    }
                }
            }

            return null;
        }

        private void RemoveGlobalPort(Port externalPort)
        {
            // Global parameter and queue items are removed from every module that shows them. An
            // emptied module gets its placeholder back, and a matching search result is removed.
            // Other port types are ignored.
            if (externalPort is GlobalParameterPort item)
            {
                foreach (ProjectExplorerModuleItem module in this.TopLevelTreeItems.OfType<ProjectExplorerModuleItem>())
                {
                    ProjectExplorerExternal peExt = module.Items.OfType<ProjectExplorerExternal>().FirstOrDefault(external => external.Item == item);
                    if (peExt != null)
                    {
                        module.Items.Remove(peExt);
                        AddEmptyModuleItem(module);
                    }
                }
                var peRes = Items.OfType<ProjectExplorerResultGlobalValue>().
                            FirstOrDefault(x => x.Item == externalPort);
                if (peRes != null)
                {
                    Items.Remove(peRes);
                }
                Invalidate();
            }
            else if (externalPort is QueuePort queuePort)
            {
                foreach (ProjectExplorerModuleItem module in this.TopLevelTreeItems.OfType<ProjectExplorerModuleItem>())
                {
                    ProjectExplorerQueue peExt = module.Items.OfType<ProjectExplorerQueue>().FirstOrDefault(queue => queue.Item == queuePort);
                    if (peExt != null)
                    {
                        module.Items.Remove(peExt);
                        AddEmptyModuleItem(module);
                    }
                }
                var peRes = Items.OfType<ProjectExplorerResultQueueValue>().
                            FirstOrDefault(x => x.Item == externalPort);
                if (peRes != null)
                {
                    Items.Remove(peRes);
                }
                Invalidate();
            }
        }

        private void RemoveAttachmentsDummy(ProjectExplorerAttachmentsModuleItem itm)
        {
            // Callback given to the attachments node; it takes the node out of both lists.
            Items.Remove(itm);
            TopLevelTreeItems.Remove(itm);
        }

        private void RemoveAttachment(Attachment documentation)
        {
            var att = this.TopLevelTreeItems.OfType<ProjectExplorerAttachmentsModuleItem>();
            foreach (var m in att)
            {
                // Only the first matching item is removed, then the method returns; the node gets
                // a placeholder if it is left empty.
                var peDoc = m.Items.OfType<ProjectExplorerAttachment>().Where(doc => doc.Item == documentation).ToList();

                foreach (var doc in peDoc)
                {
                    m.Items.Remove(doc);

                    this.AddDummyAttachmentItem(m);
                    return;
                }
            }
        }

        private void AddAttachment(Attachment documentation)
        {
            // Without an attachments node the file is not shown, and only the repaint below
            // happens.
            ProjectExplorerAttachmentsModuleItem peM = this.GetAttachmentsModule();
            if (peM != null)
            {
                peM.Items.Add(new ProjectExplorerAttachment(documentation, _programModel, this));
                peM.Items.Sort(Comparison);
                RemoveEmptyItem(peM);
            }
            // Parent is dereferenced, so the control has to be parented by the time this runs.
            this.Parent.Invalidate();
        }

        private void AddGlobalParameter(GlobalParameterPort globalParameter)
        {
            // The item goes under the node of the parameter's ParentModule; a parameter with no
            // shown module only triggers a repaint.
            ProjectExplorerModuleItem peM = this.FindModuleItem(globalParameter.ParentModule);
            if (peM != null)
            {
                ProjectExplorerExternal peO = new ProjectExplorerExternal(globalParameter, _programModel, this);
                peM.Items.Add(peO);
                RemoveEmptyItem(peM);
                peM.Items.Sort(Comparison);
            }
            this.Parent.Invalidate();
        }

        private void AddQueue(QueuePort queuePort)
        {
            // Queues are placed like global parameters, under their ParentModule's node.
            ProjectExplorerModuleItem peM = this.FindModuleItem(queuePort.ParentModule);
            if (peM != null)
            {
                var peO = new ProjectExplorerQueue(queuePort, _programModel, this);
                peM.Items.Add(peO);
                RemoveEmptyItem(peM);
                peM.Items.Sort(Comparison);
            }
            this.Parent.Invalidate();
        }

        private void AddModuleUserType(ModuleUserType userType)
        {
            // A null argument throws. The module node is matched by Name rather than by reference.
            if (userType == null)
            {
                throw new ArgumentNullException("userType");
            }
            ProjectExplorerModuleItem peM = this.TopLevelTreeItems.OfType<ProjectExplorerModuleItem>().FirstOrDefault(i => i.ProgramModule.Name == userType.Module.Name);
            if (peM != null)
            {
                ProjectExplorerUserTypeItem peO = new ProjectExplorerUserTypeItem(_programModel, userType, this, ProgramChangeMonitor);
                peM.Items.Add(peO);
                RemoveEmptyItem(peM);
                peM.Items.Sort(Comparison);
            }
            this.Parent.Invalidate();
        }

        private void RemoveModuleUserType(ModuleUserType userType)
        {
            if (userType == null)
            {
                throw new ArgumentNullException("userType");
            }

            // Uses the same name-based module match as AddModuleUserType, then also removes any
            // matching search-result entry.
            ProjectExplorerModuleItem peM = this.TopLevelTreeItems.OfType<ProjectExplorerModuleItem>().FirstOrDefault(i => i.ProgramModule.Name == userType.Module.Name);
            if (peM != null)
            {
                peM.Items.Remove(peM.Items.Find(i => (i as ProjectExplorerUserTypeItem)?.UserType == userType));
                RemoveEmptyItem(peM);
            }

            var item = Items.OfType<ProjectExplorerResultUserTypeItem>().Where(resultItem => resultItem.UserType == userType).FirstOrDefault();
            if (item != null)
            {
                Items.Remove(item);
            }

            Parent.Invalidate();
        }

        private ProjectExplorerMacro FindMacroItem(Macrofilter macrofilter)
        {
            // Only macrofilters directly under module nodes are found.
            foreach (ProjectExplorerModuleItem module in this.TopLevelTreeItems.OfType<ProjectExplorerModuleItem>())
            {
                foreach (ProjectExplorerMacro macroItem in module.Items.OfType<ProjectExplorerMacro>())
                {
                    if (macroItem.Item == macrofilter)
                    {
                        return macroItem;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Removes a macrofilter from the project explorer.
        /// </summary>
        /// <param name="macrofilter">a macrofilter to remove.</param>
        /// <param name="removeFromSearchResult">if the value is true, the macrofilter will be removed from the search results;
        /// if the value is false, the search results will be updated instead of removed.</param>
        private bool RemoveMacrofilter(Macrofilter macrofilter, bool removeFromSearchResult)
        {
            // Returns true when a tree item existed. It is removed, and a placeholder added if
            // needed, only when its parent is a module node.
            bool result = false;
            ProjectExplorerMacro peM = FindMacroItem(macrofilter);
            if (peM != null)
            {
                var module = peM.ParentItem;
                if (module is ProjectExplorerModuleItem)
                {
                    module.Items.Remove(peM);
                    AddEmptyModuleItem(module as ProjectExplorerModuleItem);
                }
                result = true;
            }

            // The search result is removed when removeFromSearchResult is true; otherwise it is
            // refreshed.
            var peRes = Items.OfType<ProjectExplorerResultMacro>().
                        FirstOrDefault(x => x.Item == macrofilter);
            if (peRes != null)
            {
                if(removeFromSearchResult)
                {
                    Items.Remove(peRes);
                }
                else
                {
                    peRes.Update();
                }
            }

            Invalidate();
            return result;
        }

        private ProjectExplorerMacro AddMacrofilter(Macrofilter macro)
        {
            // Returns null when the macrofilter's module has no node. An existing item is returned
            // instead of creating a duplicate.
            var peM = this.TopLevelTreeItems.OfType<ProjectExplorerModuleItem>().FirstOrDefault(myItem => myItem.ProgramModule == macro.ParentModule);

            if (peM == null)
            {
                return null;
            }

            var peMf = peM.Items.OfType<ProjectExplorerMacro>().FirstOrDefault(peItem => peItem.Item == macro);

            if (peMf == null)
            {
                peMf = CreateMacroItem(macro);
                peM.Items.Add(peMf);
                RemoveEmptyItem(peM);
                peM.Items.Sort(Comparison);
            }

            return peMf;
        }

        private void AddMacrofilterVariant(MacrofilterVariant variant)
        {
            // The variant is placed through its module node and then its parent macrofilter; if
            // either is missing, nothing happens.
            var peM = this.TopLevelTreeItems.OfType<ProjectExplorerModuleItem>().FirstOrDefault(myItem => myItem.ProgramModule == variant.ParentModule);
            
            if (peM != null)
            {
                var peMacro = peM.Items.OfType<ProjectExplorerMacro>().FirstOrDefault(mi => mi.Item == variant.ParentMacro);

                if (peMacro != null)
                {
                    if(peMacro.Items.OfType<ProjectExplorerVariantItem>().Any(item => item.Variant == variant))
                    {
                        //when called from undo/redo we may try to add existing variant
                        return;
                    }

                    // Any Basic variant makes its macrofilter browsable, matching CreateMacroItem.
                    if (variant.Structure == VariantStructure.Basic)
                    {
                        peMacro.IsBrowsable = true;
                    }
                    peMacro.Items.Add(new ProjectExplorerVariantItem(variant, this));
                    RemoveEmptyItem(peMacro);
                    peMacro.Items.Sort(Comparison);
                }
            }
        }

        private ProjectExplorerVariantItem FindVariantItem(MacrofilterVariant variant)
        {
            foreach (ProjectExplorerModuleItem module in this.TopLevelTreeItems.OfType<ProjectExplorerModuleItem>())
            {
                foreach (ProjectExplorerMacro macroItem in module.Items.OfType<ProjectExplorerMacro>())
                {
                    // Non-browsable macrofilters are skipped, so their variants are not found.
                    if (macroItem.IsBrowsable)
                    {
                        foreach (ProjectExplorerVariantItem variantItem in macroItem.Items.OfType<ProjectExplorerVariantItem>())
                        {
                            if (variantItem.Variant == variant)
                            {
                                return variantItem;
                            }
                        }
                    }
                }
            }
            return null;
        }

        private void RemoveMacrofilterVariant(MacrofilterVariant variant)
        {
            foreach (ProjectExplorerModuleItem module in this.TopLevelTreeItems.OfType<ProjectExplorerModuleItem>())
            {
                foreach (ProjectExplorerMacro macroItem in module.Items.OfType<ProjectExplorerMacro>().Where(peMacro => peMacro.IsBrowsable))
                {
                    // ToList copies the matches before removal. Only the first match is removed
                    // before the method returns.
                    foreach (ProjectExplorerVariantItem variantItem in macroItem.Items.OfType<ProjectExplorerVariantItem>().Where(peVariant => peVariant.Variant == variant).ToList())
                    {
                        macroItem.Items.Remove(variantItem);

                        // A VariantStep left empty gets its placeholder back, and a Task with no
                        // children left stops being browsable.
                        if (macroItem.Item.Structure == MacroStructure.VariantStep)
                        {
                            AddDummyVariantItem(macroItem);
                        }

                        if (macroItem.Item.Structure == MacroStructure.Task && macroItem.Items.Count == 0)
                        {
                            macroItem.IsBrowsable = false;
                        }

                        return;
                    }
                }
            }
        }
    }
}
