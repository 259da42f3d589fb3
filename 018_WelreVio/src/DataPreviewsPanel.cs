/*
 * Manages the data preview documents shown in the main form's SandDock document area or in
 * floating windows, and keeps them in step with the program model. Initialize stores the dock
 * manager, HMI provider and editor builder and creates the two auto-preview creators.
 * SetProgramModel then subscribes to the model's change service, whose handlers pass port,
 * instance and macrofilter changes to the documents, the creators and the stored preview sets.
 * Layouts are trees of SplitLayoutSystem and DocumentLayoutSystem nodes, installed by the private
 * SetDocumentsLayout, which also rebuilds the documents list. ChangePreviewSet swaps whole layouts
 * per DataPreviewMode, saving the outgoing one as a descriptor, and the XML methods persist every
 * set plus the creators' options.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Diagnostics;

using TD.SandDock;

using TallaRo;
using ZENLEVIO.Common;
using WelreVio.Controls.ProgramEditor;

using WelreVio.Program;
using WelreVio.Data;

namespace WelreVio
{
    // Widok danych - dokuje podgląd danych do głównego okna programu.
    // Obsysa zdarzenia przeniesienia kontrolek na oddzielne okno z podglądem.
    // Może przechowywać stan przenoszonych kontrolek (czy są podczepione pod main window i w jaki sposób).
    internal class DataPreviewsPanel : Component
    {
        /// <summary>
        /// Owner of floating preview windows, the form whose toolstrip is hidden when no document
        /// is current, and the target of BeginInvoke for deferred layout checks.
        /// </summary>
        private Form parentForm;
        private IHMIServiceProvider hmiProvider;
        private IUndockedProgramEditorPanelBuilder programEditorPanelBuilder;
        private SandDockManager sandDockManager;

        /// <summary>
        /// Receives block selections through SetSelectedBlocks and serves auto-preview documents
        /// created with macroMode false. GetAutoPreviewProvider is the only place that picks
        /// between the two creators.
        /// </summary>
        private SelectionAutoPreviewCreator selectionAutoPreviewProvider;
        private MacroAutoPreviewCreator macroAutoPreviewProvider;

        /// <summary>
        /// Exclusive upper bound on a set index in ChangePreviewSet; a current set whose index is
        /// at or above it counts as having no previous set to save.
        /// </summary>
        private const int MaxPreviewSetsCount = 6;

        private ProgramModel programModel;
        /// <summary>
        /// Its numeric value also indexes previewSets. LoadViewSetsFromXml sets it to Invalid for a
        /// moment so that the following ChangePreviewSet does not return early.
        /// </summary>
        private DataPreviewMode currentPreviewSet;
        /// <summary>
        /// Indexed by (int)DataPreviewMode and grown with null slots on demand. The slot of the
        /// active set is normally null, because ChangePreviewSet clears it after loading and the
        /// live dock layout then holds that set; SaveLayoutToXml reads the live layout for that
        /// index instead.
        /// </summary>
        private List<DataPreviewsRootNodeDescriptor> previewSets = new List<DataPreviewsRootNodeDescriptor>();
        /// <summary>
        /// Every document this panel manages, docked or floating. SetDocumentsLayout replaces this
        /// list with a new instance rather than editing it.
        /// </summary>
        private List<BasePreviewDocument> documents = new List<BasePreviewDocument>();
        private BasePreviewDocument currentDocument;

        /// <summary>
        /// Used only with WM_SETREDRAW, to stop and restart painting of the document container
        /// while a layout is rebuilt.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern Int32 SendMessage(IntPtr hwnd, int msg, IntPtr WParam, IntPtr LParam);

        /// <summary>
        /// Win32 message that turns a window's redrawing off when wParam is 0 and back on when it
        /// is 1.
        /// </summary>
        private const int WM_SETREDRAW = 0x0B;

        public event PortEventHandler PortPreviewAdded;
        public event PortEventHandler PortPreviewRemoved;
        public event EventHandler CurrentDocumentViewChanged;
        public event EventHandler CurrentPreviewSetChanged;
        public event EventHandler CurrentDocumentChanged;
        public event EventHandler<PortShowRequestedEventArgs> ShowSourcePortRequested;
        public event DragEventHandler CustomDragOver;
        public event DragEventHandler CustomDragDrop;
        public event EventHandler<BasePreviewDocumentEventArgs> DocumentUndocked;
        public event EventHandler<BasePreviewDocumentEventArgs> DocumentDocked;

        /// <summary>
        /// Designer constructor; Initialize must still run before the panel is used, since the
        /// creators and the first set slot are made there.
        /// </summary>
        public DataPreviewsPanel()
        {
        }

        public DataPreviewsPanel(IContainer container)
        {
            // Registering with the container makes the container dispose this component, which
            // runs Dispose(true) and detaches the event handlers.
            container.Add(this);
        }

        /// <summary>
        /// Must run before SetProgramModel or any layout call: ResetPreviewLayouts calls Clear on
        /// both creators, and almost every layout method dereferences sandDockManager. Starts with
        /// one empty set slot and Custom1 as the current set.
        /// </summary>
        public void Initialize(Form parent, SandDockManager sandDockManager, IHMIServiceProvider hmiProvider,
            IUndockedProgramEditorPanelBuilder programEditorPanelBuilder)
        {
            this.parentForm = parent;
            this.sandDockManager = sandDockManager;
            this.hmiProvider = hmiProvider;
            this.programEditorPanelBuilder = programEditorPanelBuilder;

            selectionAutoPreviewProvider = new SelectionAutoPreviewCreator();
            macroAutoPreviewProvider = new MacroAutoPreviewCreator();

            previewSets.Add(null);
            currentPreviewSet = DataPreviewMode.Custom1;

            // Both subscriptions are undone in Dispose; the settings object is a shared instance,
            // so without that step it would keep calling this panel after disposal.
            sandDockManager.DockControlActivated += SandDockManager_DockControlActivated;
            AVSSettings.Instance.Options.PreviewsSettings.PreviewQualityChanged += PreviewsSettings_PreviewQualityChanged;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Runs even when Initialize never ran, because removing a handler that was never
                // added does nothing; sandDockManager, by contrast, may still be null and is
                // checked.
                AVSSettings.Instance.Options.PreviewsSettings.PreviewQualityChanged -= PreviewsSettings_PreviewQualityChanged;
                if (sandDockManager != null)
                {
                    sandDockManager.DockControlActivated -= SandDockManager_DockControlActivated;
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Every DataPreviewDocument in the list refreshes its rendering when the preview quality
        /// setting changes, whether docked or floating.
        /// </summary>
        private void PreviewsSettings_PreviewQualityChanged(object sender, EventArgs e)
        {
            foreach (DataPreviewDocument doc in DataPreviewWindows)
            {
                doc.UpdateViewQuality();
            }
        }

        /// <summary>
        /// Only docked previews become the current document. Floating ones get their toolstrip
        /// updated in OnDocumentUndocked instead, so activating one leaves CurrentDocument
        /// unchanged.
        /// </summary>
        private void SandDockManager_DockControlActivated(object sender, DockControlEventArgs e)
        {
            BasePreviewDocument view = e.DockControl as BasePreviewDocument;
            if (view != null && !view.IsUndocked)
            {
                this.CurrentDocument = view;
            }
        }

        /// <summary>
        /// Passing the same model does nothing. Any other model first resets every layout and
        /// stored set, so no document or descriptor built against the old model survives; the model
        /// must not be null, since its ChangeService is used right away.
        /// </summary>
        public void SetProgramModel(ProgramModel model)
        {
            if (programModel == model)
                return;

            ResetPreviewLayouts();

            // This unsubscribe block must mirror the subscribe block below handler for handler, or
            // the old model would keep raising events into this panel.
            if (programModel != null)
            {
                programModel.ChangeService.BeforePortRemoved -= ChangeService_BeforePortRemoved;
                programModel.ChangeService.BeforeInstanceRemoved -= ChangeService_BeforeInstanceRemoved;
                programModel.ChangeService.PortTypeChanged -= ChangeService_PortTypeChanged;

                programModel.ChangeService.PortNameChanged -= ChangeService_PortNameChanged;
                programModel.ChangeService.ProgramChanged -= ChangeService_ProgramChanged;

                programModel.ChangeService.InstanceChanged -= ChangeService_InstanceChanged;
                programModel.ChangeService.InputDefaultDataChanged -= ChangeService_InputDefaultDataChanged;
                programModel.ChangeService.VariantEndPortDefaultDataChanged -= ChangeService_VariantEndPortDefaultDataChanged;
                programModel.ChangeService.GlobalParameterDefaultDataChanged -= ChangeService_GlobalParameterChanged;
                programModel.ChangeService.GlobalParameterChanged -= ChangeService_GlobalParameterChanged;

                programModel.ChangeService.BeforeMacrofilterInstanceRemoved -= ChangeService_BeforeMacrofilterInstanceRemoved;
                programModel.ChangeService.BeforeMacrofilterVariantRemoved -= ChangeService_BeforeMacrofilterVariantRemoved;
                programModel.ChangeService.MacrofilterExtracted -= ChangeService_MacrofilterExtracted;
            }

            programModel = model;
            programModel.ChangeService.BeforePortRemoved += ChangeService_BeforePortRemoved;
            programModel.ChangeService.BeforeInstanceRemoved += ChangeService_BeforeInstanceRemoved;
            programModel.ChangeService.PortTypeChanged += ChangeService_PortTypeChanged;

            programModel.ChangeService.PortNameChanged += ChangeService_PortNameChanged;
            programModel.ChangeService.ProgramChanged += ChangeService_ProgramChanged;

            programModel.ChangeService.InstanceChanged += ChangeService_InstanceChanged;
            programModel.ChangeService.InputDefaultDataChanged += ChangeService_InputDefaultDataChanged;
            programModel.ChangeService.VariantEndPortDefaultDataChanged += ChangeService_VariantEndPortDefaultDataChanged;
            // Changes to a global parameter's default data and to the parameter itself share one
            // handler.
            programModel.ChangeService.GlobalParameterDefaultDataChanged += ChangeService_GlobalParameterChanged;
            programModel.ChangeService.GlobalParameterChanged += ChangeService_GlobalParameterChanged;

            programModel.ChangeService.BeforeMacrofilterInstanceRemoved += ChangeService_BeforeMacrofilterInstanceRemoved;
            programModel.ChangeService.BeforeMacrofilterVariantRemoved += ChangeService_BeforeMacrofilterVariantRemoved;
            programModel.ChangeService.MacrofilterExtracted += ChangeService_MacrofilterExtracted;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BasePreviewDocument CurrentDocument
        {
            get { return currentDocument; }
            internal set
            {
                if (currentDocument != value)
                {
                    if (currentDocument != null)
                        currentDocument.IsHighlighted = false;

                    currentDocument = value;

                    if (currentDocument != null)
                    {
                        currentDocument.IsHighlighted = true;

                        this.UpdateDocumentToolStrip(currentDocument);

                        // A document without child controls gets no focus; the null-conditional
                        // call skips it.
                        currentDocument.Controls.OfType<Control>().FirstOrDefault()?.Focus();
                    }
                    else
                    {
                        PreviewToolStripManager.HideToolStrip(parentForm);
                    }

                    if (CurrentDocumentChanged != null)
                        CurrentDocumentChanged(this, EventArgs.Empty);
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DataPreviewMode CurrentPreviewSet
        {
            get { return currentPreviewSet; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsLayoutLocked
        {
            // Auto, Macro and HMI sets have generated layouts: adding tabs, splitting,
            // double-click actions and closing docked documents are refused while one of them is
            // current. The Custom sets stay editable.
            get { return currentPreviewSet == DataPreviewMode.Auto || currentPreviewSet == DataPreviewMode.Macro || currentPreviewSet == DataPreviewMode.HMI; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal SandDockManager SandDockManager
        {
            get { return sandDockManager; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal IHMIServiceProvider HMIServiceProvider
        {
            get { return hmiProvider; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal IUndockedProgramEditorPanelBuilder ProgramEditorPanelBuilder
        {
            get { return programEditorPanelBuilder; }

        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IList<BasePreviewDocument> Documents
        {
            // The read-only wrapper is bound to the current list instance; because
            // SetDocumentsLayout assigns a new list, a wrapper obtained earlier keeps showing the
            // old documents.
            get { return documents.AsReadOnly(); }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEnumerable<DataPreviewDocument> DataPreviewWindows
        {
            // Lazy filter, evaluated again on each enumeration, so it always reflects the current
            // documents list.
            get { return documents.OfType<DataPreviewDocument>(); }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEnumerable<ManualDataPreviewDocument> ManualDataPreviewWindows
        {
            get { return documents.OfType<ManualDataPreviewDocument>(); }
        }


        private bool executionMode;
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ExecutionMode
        {
            get { return executionMode; }
            // Pushed to every existing DataPreviewDocument; documents made later by the two Create
            // methods copy the current value when they are created.
            set
            {
                if (executionMode != value)
                {
                    executionMode = value;
                    foreach (DataPreviewDocument doc in this.DataPreviewWindows)
                    {
                        doc.ExecutionMode = value;
                    }
                }
            }
        }

        public DataSourceColorProvider DataSourceColorProvider { get; set; }

        /// <summary>
        /// Counts only documents that are placed in the dock layout or floating. Any such document
        /// that is not an empty manual preview makes the layout non-empty, and so does a second
        /// empty manual one. For example, one empty manual tab plus any number of closed documents
        /// gives true, two empty tabs give false, and nothing placed at all also gives true.
        /// </summary>
        public bool IsLayoutEmpty
        {
            get
            {
                int tabbedDocCount = 0;
                foreach (BasePreviewDocument doc in documents)
                {
                    if (doc.DockSituation != DockSituation.None || doc.IsUndocked)
                    {
                        ManualDataPreviewDocument tabbedDoc = doc as ManualDataPreviewDocument;

                        if (tabbedDoc == null || !tabbedDoc.IsEmpty)
                        {
                            // Nie jest pustym dokumentem 1 lub odpiętym.
                            return false;
                        }

                        ++tabbedDocCount;

                        if (tabbedDocCount > 1)
                        {
                            // W widoku jest więcej niż jeden pusty dokument.
                            return false;
                        }
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// While true, ResumeDocsProgramChangeResponse leaves documents suspended, and
        /// ShowPortInView suspends the document it has just filled.
        /// </summary>
        public bool PreviewsVisualizationLocked { get; set; }

        /// <summary>
        /// Registers the new document with the panel but does not place it; the caller must add it
        /// to a layout system or open it. When the panel is in the suspended state the document
        /// starts suspended too, so the next ResumeDocsProgramChangeResponse resumes it with the
        /// others.
        /// </summary>
        internal ManualDataPreviewDocument CreateManualDataPreviewDocument()
        {
            ManualDataPreviewDocument doc = new ManualDataPreviewDocument(this);
            doc.ExecutionMode = this.executionMode;

            if (docsUpdateSuspended)
            {
                doc.SuspendUpdate();
            }

            this.AddDocument(doc);
            return doc;
        }

        /// <summary>
        /// Same steps as CreateManualDataPreviewDocument, for an auto document bound to a level and
        /// to either macro or selection mode.
        /// </summary>
        internal AutoDataPreviewDocument CreateAutoDataPreviewDocument(int level, bool macroMode)
        {
            AutoDataPreviewDocument doc = new AutoDataPreviewDocument(this, level, macroMode);
            doc.ExecutionMode = this.executionMode;

            if (docsUpdateSuspended)
            {
                doc.SuspendUpdate();
            }

            this.AddDocument(doc);
            return doc;
        }

        internal AutoPreviewCreator GetAutoPreviewProvider(bool macroMode)
        {
            if (macroMode)
                return macroAutoPreviewProvider;
            return selectionAutoPreviewProvider;
        }

        /// <summary>
        /// Returns the first empty manual preview in documents order. If none exists a new one is
        /// created, unless the layout is locked, in which case the result is null and callers must
        /// handle it.
        /// </summary>
        private ManualDataPreviewDocument GetFreeTabbedDocument()
        {
            ManualDataPreviewDocument freeDocument = null;

            foreach (ManualDataPreviewDocument doc in this.ManualDataPreviewWindows)
            {
                if (doc.IsEmpty)
                {
                    return doc;
                }
            }

            if (freeDocument == null && !this.IsLayoutLocked)
            {
                return this.CreateManualDataPreviewDocument();
            }

            return null;
        }

        /// <summary>
        /// An existing auto document with the same level and macro mode is brought forward instead
        /// of creating a duplicate: its floating form is activated, or the docked tab is focused.
        /// In a locked set nothing new is created. A new document either becomes the only tab when
        /// the layout is empty, or is stacked with the whole current layout in a horizontal split.
        /// </summary>
        public void ShowAutoDataPreviewWindow(int level, bool macroMode)
        {
            foreach (AutoDataPreviewDocument doc in this.documents.OfType<AutoDataPreviewDocument>())
            {
                if (doc.Level == level && doc.MacroMode == macroMode)
                {
                    if (doc.IsUndocked)
                    {
                        /// Dokument jest już otwarty - ustaw go na wierzchu
                        doc.ParentForm.Activate();
                    }
                    else
                    {
                        doc.Focus();
                    }

                    return;
                }
            }

            if (this.IsLayoutLocked)
                return;

            AutoDataPreviewDocument newDoc = this.CreateAutoDataPreviewDocument(level, macroMode);

            if (this.IsLayoutEmpty)
            {
                newDoc.OpenDocument(WindowOpenMethod.OnScreen);
                // Index 0 makes it the first tab of the group it was opened into.
                newDoc.LayoutSystem.Controls.SetChildIndex(newDoc, 0);
            }
            else
            {
                this.OpenDocumentInGlobalSplit(newDoc, Orientation.Horizontal);
                newDoc.Activate();
            }
        }

        #region Childs manipulation

        // Dodanie strony z danymi nad zakładkami głównego okna programu.
        public void AddDocument(BasePreviewDocument document)
        {
            // Null and already registered documents are ignored, so the close handlers are
            // attached only once per document.
            if (document != null && !documents.Contains(document))
            {
                document.Manager = sandDockManager;

                document.Closing += ViewClosing;
                document.Closed += ViewClosed; // ViewClosed - usuwa widok z listy widoków.

                // Closing a tab can leave the split tree without its single-child root wrapper;
                // layoutChanging schedules the check that restores it.
                document.Closed += layoutChanging;
                documents.Add(document);
            }
        }

        /// <summary>
        /// Looks for the preview toolstrip on the form that currently hosts the document, which is
        /// the floating window after undocking. If the document is null or that form has no strip,
        /// nothing happens.
        /// </summary>
        private void UpdateDocumentToolStrip(BasePreviewDocument document)
        {
            if (document == null)
            {
                return;
            }

            ToolStrip strip = PreviewToolStripManager.FindStrip(document.FindForm());
            if (strip == null)
            {
                return;
            }

            document.UpdateDocumentToolStrip(strip);
        }

        /// <summary>
        /// True when at least one DataPreviewDocument is docked; other document kinds, such as
        /// undocked program editors, do not count.
        /// </summary>
        private bool ViewContainsMainDocument()
        {
            return documents.Any(doc => doc is DataPreviewDocument && doc.IsDocked);
        }

        /// <summary>
        /// Returns at once when a docked data preview exists, while the panel itself is rebuilding
        /// the layout, or in the HMI set. Without documents or without a document container it
        /// builds a 1x1 layout, which adds an empty manual tab because no data preview remains;
        /// otherwise a new empty manual document is opened OnQuad.
        /// </summary>
        private void EnsureViewNotEmpty()
        {
            if (ViewContainsMainDocument() || isUserChangingLayout || currentPreviewSet==DataPreviewMode.HMI)
                return;
            
            if (documents.Count == 0 || sandDockManager.DocumentContainer == null)
            {
                SetDocumentsLayout(LayoutMode.Mode1x1);
                return;
            }

            ManualDataPreviewDocument doc = CreateManualDataPreviewDocument();
            doc.OpenDocument(WindowOpenMethod.OnQuad);
        }
        #endregion

        #region preview set manipulation
        /// <summary>
        /// Afterwards only Custom1 exists, both creators are empty, and listeners are told the set
        /// changed. CloseAllDocuments ends with EnsureViewNotEmpty, so the view may already hold a
        /// fresh empty tab.
        /// </summary>
        public void ResetPreviewLayouts()
        {
            CloseAllDocuments();
            previewSets.Clear();

            // Ustawiony jest Custom1
            previewSets.Add(null);
            currentPreviewSet = DataPreviewMode.Custom1;

            selectionAutoPreviewProvider.Clear();
            macroAutoPreviewProvider.Clear();

            this.OnCurrentPreviewSetChanged();
        }

        /// <summary>
        /// True while the panel rebuilds the layout itself. It turns off the close vetoes in
        /// ViewClosing, list pruning and empty-view checks in ViewClosed, EnsureViewNotEmpty, and
        /// the deferred root check in layoutChanging.
        /// </summary>
        private bool isUserChangingLayout = false;

        /// <summary>
        /// Closes every document with the flag set, so ViewClosing vetoes nothing even in locked
        /// sets. The loop runs over documents itself rather than a copy; that works because
        /// ViewClosed does not remove entries while the flag is set. Afterwards only
        /// dispose-on-close documents are dropped, so HideOnly documents stay registered for reuse.
        /// </summary>
        private void InternalClearLayout()
        {
            this.isUserChangingLayout = true;
            try
            {
                sandDockManager.DockSystemContainer.SuspendLayout();

                if (sandDockManager.DocumentContainer != null)
                {
                    sandDockManager.DocumentContainer.SuspendLayout();
                }

                foreach (BasePreviewDocument doc in documents)
                {
                    doc.CloseDocument();
                }

                documents.RemoveAll(doc => doc.CloseAction == DockControlCloseAction.Dispose);
            }
            finally
            {
                // Reset in finally so an exception from a close cannot leave the vetoes and
                // empty-view checks switched off for good.
                this.isUserChangingLayout = false;

                if (sandDockManager.DocumentContainer != null)
                {
                    sandDockManager.DocumentContainer.ResumeLayout(false);
                }

                sandDockManager.DockSystemContainer.ResumeLayout(false);
            }
        }

        /// <summary>
        /// Skipped when the container or its window handle does not exist yet; must be paired with
        /// ResumeDocumentContainerDraw, which callers do in a finally block.
        /// </summary>
        private void SuspendDocumentContainerDraw()
        {
            if (sandDockManager.DocumentContainer != null && sandDockManager.DocumentContainer.IsHandleCreated)
            {
                SendMessage(sandDockManager.DocumentContainer.Handle, WM_SETREDRAW, (IntPtr)0, IntPtr.Zero);
            }
        }

        private void ResumeDocumentContainerDraw()
        {
            if (sandDockManager.DocumentContainer != null && sandDockManager.DocumentContainer.IsHandleCreated)
            {
                // Re-enabling redraw does not repaint what was skipped; invalidating the container
                // and all its children forces that repaint.
                SendMessage(sandDockManager.DocumentContainer.Handle, WM_SETREDRAW, (IntPtr)1, IntPtr.Zero);
                sandDockManager.DocumentContainer.Invalidate(true);
            }
        }

        /// <summary>
        /// Block selection only changes what the selection creator will offer; no document is
        /// rebuilt here.
        /// </summary>
        public void SetSelectedBlocks(MacrofilterVariant variant, MacrofilterInstance instance, IEnumerable<ModelElementHost> elements)
        {
            selectionAutoPreviewProvider.SetSelectedBlocks(variant, instance, elements);
        }

        /// <summary>
        /// Passes the current macrofilter variant and instance to the macro creator used by
        /// macro-mode auto documents.
        /// </summary>
        public void SetSelectedMacro(MacrofilterVariant variant, MacrofilterInstance instance)
        {
            macroAutoPreviewProvider.SetMacroSelection(variant, instance);
        }

        /// <summary>
        /// Works on a snapshot because ViewClosed can remove documents from the list during
        /// CloseDocument. The flag is not set, so ViewClosing may refuse closes: in a locked set
        /// docked documents stay, and the last docked manual preview is kept when no other docked
        /// data preview remains.
        /// </summary>
        public void CloseAllDocuments()
        {
            this.SuspendDocumentContainerDraw();
            try
            {
                foreach (BasePreviewDocument doc in documents.ToArray())
                {
                    doc.CloseDocument();
                }

                this.EnsureViewNotEmpty();
            }
            finally
            {
                this.ResumeDocumentContainerDraw();
            }
        }

        /// <summary>
        /// Same closing rules as the parameterless overload, but the predicate chooses which
        /// documents to close and drawing is not suspended.
        /// </summary>
        public void CloseAllDocuments(Predicate<TabbedDocument> predicate)
        {
            foreach (BasePreviewDocument doc in documents.ToArray())
            {
                if (predicate(doc))
                    doc.CloseDocument();
            }

            this.EnsureViewNotEmpty();
        }

        /// <summary>
        /// Throws ArgumentNullException for null. Program editor documents get a 400x250 minimum
        /// window size. When no earlier position was stored the window uses the form's default
        /// placement. Afterwards the main area may have lost its last data preview, so
        /// EnsureViewNotEmpty runs.
        /// </summary>
        public void UndockDocument(BasePreviewDocument document)
        {
            if (document == null)
            {
                throw new ArgumentNullException("document");
            }

            // Odpięcie dokumentu spowoduje usunięcie informacji o pozycji dokumentu przed odpięciem.
            var prevRect = document.PrefferedUndockedRect;

            document.UndockDocument();

            DocumentFloatingWindow floating = new DocumentFloatingWindow(this);

            if (document is UndockedProgramEditorDocument)
                floating.MinimumSize = new System.Drawing.Size(400, 250);

            if (!prevRect.IsEmpty)
            {
                floating.StartPosition = FormStartPosition.Manual;
                floating.Bounds = prevRect;
                floating.EnsureInScreen();
            }

            floating.Document = document;
            floating.Show(parentForm);

            this.OnDocumentUndocked(document);
            this.EnsureViewNotEmpty();
        }

        /// <summary>
        /// Requires an open, docked document in a DocumentLayoutSystem and an unlocked set;
        /// otherwise nothing happens. The new empty manual tab joins the same group as the selected
        /// tab.
        /// </summary>
        public void AppendEmptyTab(BasePreviewDocument document)
        {
            if (document == null || !document.IsOpen || !document.IsDocked || IsLayoutLocked)
                return;

            DocumentLayoutSystem layoutSystem = document.LayoutSystem as DocumentLayoutSystem;
            if (layoutSystem == null)
                return;

            ManualDataPreviewDocument doc = this.CreateManualDataPreviewDocument();
            layoutSystem.Controls.Add(doc);
            layoutSystem.SelectedControl = doc;
            doc.Activate();

            this.layoutChanging(this, EventArgs.Empty);
        }

        /// <summary>
        /// Replaces the document's tab group with a two-part split: all its tabs on one side and a
        /// new empty manual preview on the other. Sizes are halved along the split: for a group of
        /// 800x600, Horizontal gives two 800x300 parts inside a new 800x600 split. The new split is
        /// inserted at the group's index before the old group is removed, so sibling order stays
        /// the same.
        /// </summary>
        public void CaptureDocumentInSplitSystem(BasePreviewDocument document, Orientation newSplitOrientation)
        {
            if (!document.IsOpen || !document.IsDocked || IsLayoutLocked)
                return;

            DocumentLayoutSystem layoutSystem = document.LayoutSystem as DocumentLayoutSystem;
            if (layoutSystem == null)
                return;

            SplitLayoutSystem splitLayoutSystem = layoutSystem.Parent;
            if (splitLayoutSystem == null)
                return;

            SizeF prevSize=layoutSystem.WorkingSize;

            int layoutIndex=splitLayoutSystem.LayoutSystems.IndexOf(layoutSystem);
            if (layoutIndex < 0)
            {
                return;
            }

            DockControl selected = layoutSystem.SelectedControl;
            
            SizeF halfSize;
            if (newSplitOrientation== Orientation.Horizontal)
                halfSize = new SizeF(prevSize.Width, prevSize.Height / 2);
            else
                halfSize = new SizeF(prevSize.Width / 2, prevSize.Height);

           

            DocumentLayoutSystem newLayout = new SandDockDPIAware.DocumentLayoutSystem_DPIAware(); 
            // Always takes Controls[0]; the loop ends only once each Add has taken the control out
            // of the old group, leaving it empty.
            while (layoutSystem.Controls.Count > 0)
            {
                newLayout.Controls.Add(layoutSystem.Controls[0]);
            }
            
            // Restores the tab that was showing before the move.
            newLayout.SelectedControl = selected;
            newLayout.WorkingSize = halfSize;

            DocumentLayoutSystem emptyLayout = new SandDockDPIAware.DocumentLayoutSystem_DPIAware();
            emptyLayout.Controls.Add(CreateManualDataPreviewDocument());
            emptyLayout.WorkingSize = halfSize;

            SplitLayoutSystem splitLayoutSystem2 = new SplitLayoutSystem();
            splitLayoutSystem2.SplitMode = newSplitOrientation;
            splitLayoutSystem2.LayoutSystems.Add(newLayout);
            splitLayoutSystem2.LayoutSystems.Add(emptyLayout);
            splitLayoutSystem2.WorkingSize = prevSize;

            splitLayoutSystem.LayoutSystems.Insert(layoutIndex, splitLayoutSystem2);
            splitLayoutSystem.LayoutSystems.Remove(layoutSystem);

            this.layoutChanging(this, EventArgs.Empty);
        }

        /// <summary>
        /// Only for a document that is neither open nor floating. The innermost root split is taken
        /// out of its parent and paired with a new group holding the document, which is given the
        /// same size so both parts get equal space. For a root of 1000x600 and Horizontal, the
        /// group is 1000x600 and the new split 1000x1200. Installing through SetDocumentsLayout
        /// adds a new root wrapper.
        /// </summary>
        public void OpenDocumentInGlobalSplit(BasePreviewDocument document, Orientation newSplitOrientation)
        {
            if (document == null || document.IsOpen || document.IsUndocked)
                return;

            SplitLayoutSystem splitLayoutSystem = getRootSplitSystem();
            
            if (splitLayoutSystem == null)
                return;

            SizeF prevSize = splitLayoutSystem.WorkingSize;

            if (splitLayoutSystem.Parent != null)
            {
                splitLayoutSystem.Parent.LayoutSystems.Remove(splitLayoutSystem);
            }

            DocumentLayoutSystem layoutSystem = new SandDockDPIAware.DocumentLayoutSystem_DPIAware();
            layoutSystem.Controls.Add(document);
            layoutSystem.SelectedControl = document;
            layoutSystem.WorkingSize = prevSize;

            SplitLayoutSystem newSplit = new SplitLayoutSystem();
            newSplit.SplitMode = newSplitOrientation;
            newSplit.LayoutSystems.Add(layoutSystem);
            newSplit.LayoutSystems.Add(splitLayoutSystem);

            if (newSplitOrientation == Orientation.Horizontal)
                newSplit.WorkingSize = new SizeF(prevSize.Width, prevSize.Height * 2);
            else
                newSplit.WorkingSize = new SizeF(prevSize.Width * 2, prevSize.Height);

            SetDocumentsLayout(newSplit); 
        }


        /// <summary>
        /// Gathers docked documents from the main container in tree order, dropping floating ones
        /// and empty manual previews. If no DataPreviewDocument is left, one empty manual document
        /// is added so the factory has something to place. The built layout replaces the current
        /// one, and the previously active tab is activated again.
        /// </summary>
        public void SetDocumentsLayout(LayoutMode layout)
        {
            DockControl activeControl = sandDockManager.ActiveTabbedDocument;
                        
            List<BasePreviewDocument> mainScreenDocuments = new List<BasePreviewDocument>(documents.Count);
            if (sandDockManager.DocumentContainer != null && sandDockManager.DocumentContainer.LayoutSystem != null)
            {
                ListLayoutDocuments(sandDockManager.DocumentContainer.LayoutSystem, mainScreenDocuments);
                mainScreenDocuments.RemoveAll(doc =>
                    {
                        return !doc.IsDocked || ((doc as ManualDataPreviewDocument) != null && ((ManualDataPreviewDocument)doc).IsEmpty);
                    });
            }

            int nonEmptyTabCount = 0;
            foreach (BasePreviewDocument doc in mainScreenDocuments)
            {
                if (doc is DataPreviewDocument)
                {
                    ++nonEmptyTabCount;
                }
            }

            if (nonEmptyTabCount < 1)
            {
                mainScreenDocuments.Add(CreateManualDataPreviewDocument());
            }

            ManualDocumentsLayoutSampler sampler = new ManualDocumentsLayoutSampler(this, mainScreenDocuments);
            SplitLayoutSystem layoutSystem = LayoutFactory.CreateLayout(layout, sampler);
            layoutSystem.Optimize();
            SetDocumentsLayout(layoutSystem);

            if (activeControl != null)
                activeControl.Activate();
        }

        /// <summary>
        /// Clears everything, then builds the given layout from documents supplied by an auto
        /// sampler in macro or selection mode; drawing is suspended throughout.
        /// </summary>
        public void SetContextPreviewLayout(LayoutMode layout, bool macroMode)
        {
            this.SuspendDocumentContainerDraw();
            try
            {
                this.InternalClearLayout();

                AutoDocumentsLayoutSampler sampler = new AutoDocumentsLayoutSampler(this, macroMode);

                SplitLayoutSystem layoutSystem = LayoutFactory.CreateLayout(layout, sampler);
                layoutSystem.Optimize();

                SetDocumentsLayout(layoutSystem);
            }
            finally
            {
                this.ResumeDocumentContainerDraw();
            }
        }

        /// <summary>
        /// Replaces the layout with a single tab group holding the document returned by the HMI
        /// provider. The model's undo engine is suspended around the rebuild and resumed in
        /// finally; with no model the null-conditional chain skips both calls.
        /// </summary>
        public void SetHMIPreviewLayout()
        {
            this.SuspendDocumentContainerDraw();
            programModel?.ChangeService?.UndoEngine?.Suspend();
            try
            {
                this.InternalClearLayout();

                SplitLayoutSystem layoutSystem = new SplitLayoutSystem();
                SandDockDPIAware.DocumentLayoutSystem_DPIAware docLayoutSystem = new SandDockDPIAware.DocumentLayoutSystem_DPIAware();
                HMIPreviewDocument document = hmiProvider.GetDocument();

                docLayoutSystem.Controls.Add(document);

                layoutSystem.LayoutSystems.Add(docLayoutSystem);
                layoutSystem.Optimize();

                SetDocumentsLayout(layoutSystem);
            }
            finally
            {
                programModel?.ChangeService?.UndoEngine?.Resume();
                this.ResumeDocumentContainerDraw();
            }
        }

        /// <summary>
        /// Wraps the layout in a new root split and installs it, creating the document container on
        /// first use. The documents list is then rebuilt from the new tree, keeping HideOnly
        /// documents and floating documents that are not in it and closing all others. Closes
        /// happen with the flag set, so nothing is vetoed and ViewClosed leaves the list alone.
        /// </summary>
        private void SetDocumentsLayout(SplitLayoutSystem layout)
        {
            isUserChangingLayout = true;

            SplitLayoutSystem systemRootContainer = CreateRootSplit(layout);

            if (sandDockManager.DocumentContainer == null)
            {   // Brak DocumentContainer w SandDockManager - należy dodać kontrolkę.

                sandDockManager.DockSystemContainer.SuspendLayout();

                // A first-time container is wired for double-click tab handling and for
                // DockingFinished, which schedules the root check after the user drags tabs.
                SandDockDPIAware.DocumentContainer_DPIAware container = new SandDockDPIAware.DocumentContainer_DPIAware();
                container.SuspendLayout();

                container.Manager = sandDockManager;
                container.LayoutSystem = systemRootContainer;
                container.MouseDoubleClick += DocContainer_MouseDoubleClick;
                container.DockingFinished += layoutChanging;

                sandDockManager.DockSystemContainer.Controls.Add(container);
                // Puts the new container first among the dock system container's child controls.
                sandDockManager.DockSystemContainer.Controls.SetChildIndex(container, 0);

                container.ResumeLayout(false);
                sandDockManager.DockSystemContainer.ResumeLayout(false);
                sandDockManager.DockSystemContainer.PerformLayout();
                container.PerformLayout();
            }
            else
            {
                sandDockManager.DocumentContainer.SuspendLayout();
                sandDockManager.DocumentContainer.LayoutSystem = systemRootContainer;
                sandDockManager.DocumentContainer.ResumeLayout();
            }

            // Documents found in the tree come first in the new list, followed by the kept
            // HideOnly and floating ones.
            List<BasePreviewDocument> previewdDocuments = new List<BasePreviewDocument>();
            ListLayoutDocuments(systemRootContainer, previewdDocuments);

            foreach (BasePreviewDocument doc in documents)
            {
                if (!previewdDocuments.Contains(doc))
                {
                    if (doc.CloseAction == DockControlCloseAction.HideOnly) // Dokument nie jest w nowym rozłożeniu, wyświetl go w dolnej części okna.
                    {
                        previewdDocuments.Add(doc);
                    }
                    else if (doc.IsUndocked) // Dokument nie jest w nowym rozłożeniu, ale ma ustawiony CloseAction dispose i został odpięty od okna - jest zatem otwarty w swoim oknie i nie można go usunąć.
                    {
                        previewdDocuments.Add(doc);
                    }
                    else
                    {
                        doc.CloseDocument();
                    }
                }
            }

            documents = previewdDocuments;

            isUserChangingLayout = false;
        }

        /// <summary>
        /// The container's root is kept as a horizontal split with this single child and the same
        /// working size. getRootSplitSystem skips such wrappers, and EnsureRootSplitPresent
        /// restores one when docking removes it.
        /// </summary>
        private SplitLayoutSystem CreateRootSplit(SplitLayoutSystem layout)
        {
            SplitLayoutSystem systemRootContainer = new SplitLayoutSystem()
            {
                SplitMode=Orientation.Horizontal,
                LayoutSystems = { layout }
            };

            systemRootContainer.WorkingSize = layout.WorkingSize;

            return systemRootContainer;
        }

        /// <summary>
        /// Runs through BeginInvoke. The scheduled flag is cleared first so a later change can
        /// schedule another check. A root with more than one child, or whose only child is not a
        /// split, is wrapped again: a root of [A, B] becomes [[A, B]].
        /// </summary>
        private void EnsureRootSplitPresent()
        {
            isRootSplitCheckSheduled = false;
            if (sandDockManager.DocumentContainer == null)
                return;

            SplitLayoutSystem mainSystem = sandDockManager.DocumentContainer.LayoutSystem;

            if (mainSystem == null || mainSystem.LayoutSystems.Count < 1)
                return;

            if (mainSystem.LayoutSystems.Count > 1 || !(mainSystem.LayoutSystems[0] is SplitLayoutSystem))
            {
                sandDockManager.DocumentContainer.SuspendLayout();
                sandDockManager.DocumentContainer.LayoutSystem = CreateRootSplit(mainSystem);
                sandDockManager.DocumentContainer.ResumeLayout();
            }
        }

        /// <summary>
        /// Descends while a split has exactly one child that is itself a split. For a root of [[[X,
        /// Y]]] it returns the split [X, Y]. It stops at a split whose only child is a tab group or
        /// that has several children, and returns null without a container.
        /// </summary>
        private SplitLayoutSystem getRootSplitSystem()
        {
            if (sandDockManager.DocumentContainer == null)
                return null;

            SplitLayoutSystem mainSystem = sandDockManager.DocumentContainer.LayoutSystem;

            while(mainSystem!=null && mainSystem.LayoutSystems.Count == 1 && mainSystem.LayoutSystems[0] is SplitLayoutSystem)
            {
                mainSystem = (SplitLayoutSystem)mainSystem.LayoutSystems[0];
            }

            return mainSystem;
        }

        /// <summary>
        /// Collapses several layout change notifications into one deferred EnsureRootSplitPresent
        /// call.
        /// </summary>
        private bool isRootSplitCheckSheduled;

        /// <summary>
        /// Ignored during the panel's own rebuilds, which install a proper root themselves.
        /// BeginInvoke posts the check to the form's message loop, so it runs after the current
        /// handler returns.
        /// </summary>
        private void layoutChanging(object sender, EventArgs e)
        {
            if (!isUserChangingLayout && !isRootSplitCheckSheduled)
            {
                this.isRootSplitCheckSheduled = true;
                parentForm.BeginInvoke(new MethodInvoker(EnsureRootSplitPresent));
            }
        }

        /// <summary>
        /// Only left double-clicks in unlocked sets count. A double-click on a preview's tab
        /// undocks it into a floating window. On the empty strip area left of the scroll buttons it
        /// adds a new empty manual tab.
        /// </summary>
        private void DocContainer_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left || this.IsLayoutLocked)
            {
                return;
            }

            DocumentContainer cont = sender as DocumentContainer;
            if (cont == null)
            {
                return;
            }

            DocumentLayoutSystem l = cont.GetLayoutSystemAt(e.Location) as DocumentLayoutSystem;
            if (l == null)
            {
                return;
            }

            BasePreviewDocument doc = l.GetControlAt(e.Location) as BasePreviewDocument;
            if (doc != null)
            {
                this.UndockDocument(doc);
                return;
            }

            // A point with X greater than the left scroll button's X is ignored; the point (0,0)
            // skips this test.
            if (!e.Location.IsEmpty)
            {
                if (e.Location.X > l.LeftScrollButtonBounds.Location.X)
                {
                    return;
                }
            }

            ManualDataPreviewDocument newDocument = this.CreateManualDataPreviewDocument();
            l.Controls.Add(newDocument);
            l.SelectedControl = newDocument;
            newDocument.Activate();

            this.layoutChanging(this, EventArgs.Empty);
        }

        /// <summary>
        /// Walks the tree depth first and appends preview documents in layout order; other dock
        /// controls are skipped, and a null layout adds nothing.
        /// </summary>
        private void ListLayoutDocuments(SplitLayoutSystem layout, List<BasePreviewDocument> list)
        {
            if (layout == null)
            {
                return;
            }

            foreach (LayoutSystemBase subLayout in layout.LayoutSystems)
            {
                SplitLayoutSystem splitSubLayout = subLayout as SplitLayoutSystem;

                if (splitSubLayout != null)
                {
                    ListLayoutDocuments(splitSubLayout, list);
                }
                else
                {
                    DocumentLayoutSystem docSubLayout = subLayout as DocumentLayoutSystem;

                    if (docSubLayout != null)
                    {
                        foreach (DockControl ctrl in docSubLayout.Controls)
                        {
                            if (ctrl is BasePreviewDocument)
                                list.Add((BasePreviewDocument)ctrl);
                        }
                    }
                }
            }
        } 
        #endregion

        #region Load/Save layout
        /// <summary>
        /// Rebuilds a split tree from its descriptor, recursing into nested splits. Stored sizes
        /// are fractions of the container, scaled by its current size or by 1000 without one, and
        /// at least 1. Along the split direction child sizes add up; across it the last child's
        /// size is used. For a Horizontal split of two 1.0 by 0.5 views in an 800x600 container,
        /// each group is 800x300 and the split 800x600.
        /// </summary>
        private SplitLayoutSystem LoadSplitLayoutFromDescription(DataPreviewsSplitNodeDescriptor desc)
        {
            SplitLayoutSystem layout = new SplitLayoutSystem();

            layout.SplitMode = desc.Orientation;
            SizeF totalSize = new SizeF(0f, 0f);

            foreach (DataPreviewsNodeDescriptor elem in desc.Items)
            {
                if (elem is DataPreviewsSplitNodeDescriptor)
                {
                    SplitLayoutSystem subSplit = LoadSplitLayoutFromDescription((DataPreviewsSplitNodeDescriptor)elem);

                    if (layout.SplitMode == Orientation.Horizontal)
                    {
                        totalSize.Width = subSplit.WorkingSize.Width;
                        totalSize.Height += subSplit.WorkingSize.Height;
                    }
                    else
                    {
                        totalSize.Width += subSplit.WorkingSize.Width;
                        totalSize.Height = subSplit.WorkingSize.Height;
                    }

                    layout.LayoutSystems.Add(subSplit);
                }
                else if (elem is DataPreviewsViewsNodeDescripotor)
                {
                    DataPreviewsViewsNodeDescripotor views = (DataPreviewsViewsNodeDescripotor)elem;

                    float width = views.Width;
                    float height = views.Height;

                    if (sandDockManager.DocumentContainer != null)
                    {
                        width *= sandDockManager.DocumentContainer.Width;
                        height *= sandDockManager.DocumentContainer.Height;
                    }
                    else
                    {
                        width *= 1000f;
                        height *= 1000f;
                    }

                    width = Math.Max(1f, width);
                    height = Math.Max(1f, height);

                    if (layout.SplitMode == Orientation.Horizontal)
                    {
                        totalSize.Width = width;
                        totalSize.Height += height;
                    }
                    else
                    {
                        totalSize.Width += width;
                        totalSize.Height = height;
                    }

                    DocumentLayoutSystem resultLayout = new SandDockDPIAware.DocumentLayoutSystem_DPIAware();
                    resultLayout.WorkingSize = new SizeF(width, height);

                    // A descriptor that yields no document is skipped, leaving the group with
                    // fewer tabs.
                    foreach (IDataPreviewDocumentDescriptor docDescriptor in views.Items)
                    {
                        BasePreviewDocument previewDocument = docDescriptor.CreateDocument(this);
                        if (previewDocument != null)
                        {
                            resultLayout.Controls.Add(previewDocument);
                        }
                    }

                    layout.LayoutSystems.Add(resultLayout);

                    // Only a positive index within range is applied; 0, -1 or an index past the
                    // tabs leaves the group's default selection.
                    if (views.ActiveTab > 0 && views.ActiveTab < resultLayout.Controls.Count)
                    {
                        resultLayout.SelectedControl = resultLayout.Controls[views.ActiveTab];
                    }
                }
            }

            layout.WorkingSize = totalSize;

            return layout;
        }

        /// <summary>
        /// Null descriptors, null items and documents that cannot be created are ignored. A hidden
        /// entry only tells the document its floating bounds and state and opens no window.
        /// Otherwise a floating window opens at the saved bounds, or at default bounds when none
        /// were saved.
        /// </summary>
        private void LoadFloatingWindowFromDescription(DataPreviewsUndockedNodeDescripotor desc)
        {
            if (desc == null || desc.Item == null)
            {
                return;
            }

            BasePreviewDocument document = desc.Item.CreateDocument(this);
            if (document == null)
            {
                return;
            }

            if (!desc.Visible)
            {
                document.NotifyUndockedState(desc.Bounds, true);
                return;
            }

            DocumentFloatingWindow floating = new DocumentFloatingWindow(this);

            if (desc.Bounds.IsEmpty)
            {
                floating.StartPosition = FormStartPosition.WindowsDefaultBounds;
            }
            else
            {
                floating.StartPosition = FormStartPosition.Manual;
                floating.Bounds = desc.Bounds;
                floating.EnsureInScreen();
            }

            floating.Document = document;
            floating.Show(parentForm);

            this.OnDocumentUndocked(document);
        }

        /// <summary>
        /// Suspends drawing, document updates and the undo engine, clears the layout, then rebuilds
        /// it from the descriptor. Each split item goes through SetDocumentsLayout, which replaces
        /// whatever came before; SaveLayoutToDescription writes at most one. Afterwards the first
        /// docked document that is its group's selected tab is opened.
        /// </summary>
        private void LoadLayoutFromDescription(DataPreviewsRootNodeDescriptor desc)
        {
            this.SuspendDocumentContainerDraw();
            SuspendDocsProgramChangeResponse();
            programModel?.ChangeService?.UndoEngine?.Suspend();

            try
            {
                this.InternalClearLayout();

                foreach (DataPreviewsNodeDescriptor elem in desc.Items)
                {
                    if (elem is DataPreviewsSplitNodeDescriptor)
                    {
                        this.SetDocumentsLayout(LoadSplitLayoutFromDescription((DataPreviewsSplitNodeDescriptor)elem));
                    }
                    else if (elem is DataPreviewsUndockedNodeDescripotor)
                    {
                        LoadFloatingWindowFromDescription((DataPreviewsUndockedNodeDescripotor)elem);
                    }
                }

                if (documents != null && documents.Count > 0)
                {
                    BasePreviewDocument doc = documents.FirstOrDefault(d => d.IsDocked && d.LayoutSystem != null && d.LayoutSystem.SelectedControl == d);

                    // Niektóre dokumenty mogły nie zostać otwarte.
                    if (doc != null)
                    {
                        doc.Open();
                    }
                }
            }
            finally
            {
                // Resumes in finally so a failing load cannot leave undo, drawing or document
                // updates suspended.
                programModel?.ChangeService?.UndoEngine?.Resume();

                this.ResumeDocumentContainerDraw();
                this.ResumeDocsProgramChangeResponse();
            }
        }

        /// <summary>
        /// Mirrors LoadSplitLayoutFromDescription: each group's size is stored as a fraction of the
        /// container, so a 400-pixel wide group in an 800-pixel container becomes 0.5; a zero
        /// container dimension stores 1. ActiveTab is -1 when no tab is selected. Only preview
        /// documents are written, and child types other than splits and tab groups are skipped.
        /// </summary>
        private DataPreviewsSplitNodeDescriptor SaveSplitSystemToDescription(SplitLayoutSystem layoutSystem)
        {
            DataPreviewsSplitNodeDescriptor desc = new DataPreviewsSplitNodeDescriptor();
            desc.Orientation = layoutSystem.SplitMode;

            foreach (LayoutSystemBase childLayout in layoutSystem.LayoutSystems)
            {
                if (childLayout is SplitLayoutSystem)
                {
                    desc.Items.Add(SaveSplitSystemToDescription((SplitLayoutSystem)childLayout));
                }
                else if (childLayout is DocumentLayoutSystem)
                {
                    DocumentLayoutSystem docLayout = (DocumentLayoutSystem)childLayout;

                    DataPreviewsViewsNodeDescripotor viewsDesc = new DataPreviewsViewsNodeDescripotor
                    {
                        Width = sandDockManager.DocumentContainer.Width != 0
                            ? (float)docLayout.Bounds.Width / sandDockManager.DocumentContainer.Width
                            : 1f,
                        Height = sandDockManager.DocumentContainer.Height != 0
                            ? (float)docLayout.Bounds.Height / sandDockManager.DocumentContainer.Height
                            : 1f,
                        ActiveTab = docLayout.Controls.IndexOf(docLayout.SelectedControl)
                    };
                    foreach (DockControl docCtrl in docLayout.Controls)
                    {
                        BasePreviewDocument previewDoc = docCtrl as BasePreviewDocument;
                        if (previewDoc != null)
                        {
                            viewsDesc.Items.Add(previewDoc.CreateDescriptor());
                        }
                    }

                    desc.Items.Add(viewsDesc);
                }
            }

            return desc;
        }

        /// <summary>
        /// The main split is written only when it has children. Each floating document is then
        /// written with its window bounds, using the restore bounds of a minimized window. An HMI
        /// document that is not placed in the layout is written as hidden only when it is flagged
        /// HWUndocked and has a non-empty stored rectangle.
        /// </summary>
        public DataPreviewsRootNodeDescriptor SaveLayoutToDescription()
        {
            DataPreviewsRootNodeDescriptor desc = new DataPreviewsRootNodeDescriptor();

            SplitLayoutSystem mainSplit = getRootSplitSystem();
            if (mainSplit != null && mainSplit.LayoutSystems.Count > 0)
            {
                desc.Items.Add(SaveSplitSystemToDescription(mainSplit));
            }

            foreach (BasePreviewDocument doc in documents)
            {
                // Okno podglądu jest odpięte.
                if (doc.IsUndocked)
                {
                    Rectangle wndRect = doc.ParentForm.WindowState == FormWindowState.Minimized
                        ? doc.ParentForm.RestoreBounds
                        : doc.ParentForm.Bounds;

                    desc.Items.Add(new DataPreviewsUndockedNodeDescripotor(doc.CreateDescriptor(), wndRect, true));
                    continue;
                }

                if (doc.DockSituation == DockSituation.None && doc is HMIPreviewDocument)
                {
                    //dodatkowa obsługa HMI, które może być odpięte do HW
                    HMIPreviewDocument hmiDoc = (HMIPreviewDocument)doc;
                    Rectangle undockedRect = hmiDoc.PrefferedUndockedRect;

                    if(hmiDoc.HWUndocked && !undockedRect.IsEmpty)
                        desc.Items.Add(new DataPreviewsUndockedNodeDescripotor(doc.CreateDescriptor(), undockedRect, false));
                }
            }

            return desc;
        }

        /// <summary>
        /// Returns null for Invalid and for values the enum does not define, so callers skip
        /// writing them.
        /// </summary>
        private string PreviewModeToString(DataPreviewMode mode)
        {
            if (!Enum.IsDefined(typeof(DataPreviewMode), mode) || mode == DataPreviewMode.Invalid)
            {
                return null;
            }
            else
            {
                return Enum.GetName(typeof(DataPreviewMode), mode);
            }
        }

        /// <summary>
        /// Matches names ignoring case. Enum.TryParse also accepts numeric text, so a digit string
        /// yields that numeric mode. Empty or unparsable text gives Invalid.
        /// </summary>
        private DataPreviewMode StringToPreviewMode(string name)
        {
            if (String.IsNullOrEmpty(name))
            {
                return DataPreviewMode.Invalid;
            }

            DataPreviewMode mode;
            if (!Enum.TryParse<DataPreviewMode>(name, true, out mode))
            {
                return DataPreviewMode.Invalid;
            }

            return mode;
        }

        /// <summary>
        /// Entries without a Name, with an unknown name or with no loaded items are skipped,
        /// leaving that slot null so the set's default layout is used. The list is padded with
        /// nulls up to the set's index, and a later entry with the same name overwrites an earlier
        /// one.
        /// </summary>
        private void LoadViewSetFromXml(XmlNode setNode)
        {
            XmlAttribute setName = setNode.Attributes["Name"];
            if (setName == null)
            {
                return;
            }

            DataPreviewMode mode = StringToPreviewMode(setName.Value);
            if (mode== DataPreviewMode.Invalid)
            {
                return;
            }

            DataPreviewsRootNodeDescriptor descriptor = new DataPreviewsRootNodeDescriptor();
            descriptor.LoadFromXml(setNode, programModel);

            if (descriptor.Items.Count == 0)
            {
                return;
            }

            int index = (int)mode;
            while (this.previewSets.Count <= index)
            {
                previewSets.Add(null);
            }

            previewSets[index] = descriptor;
        }

        /// <summary>
        /// Clears all stored sets before reading, then loads ViewSet, AutoPreviewOptions and
        /// MacroPreviewOptions children and ignores anything else. A missing or invalid Current
        /// attribute falls back to Custom1.
        /// </summary>
        private void LoadViewSetsFromXml(XmlElement setsElement)
        {
            previewSets.Clear();

            // Ustawiony jest Custom1
            previewSets.Add(null);
            currentPreviewSet = DataPreviewMode.Custom1;

            foreach (XmlNode node in setsElement.ChildNodes)
            {
                if (node.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                if (String.Equals(node.Name, "ViewSet", StringComparison.InvariantCultureIgnoreCase))
                {
                    LoadViewSetFromXml(node);
                }
                else if (String.Equals(node.Name, "AutoPreviewOptions", StringComparison.InvariantCultureIgnoreCase))
                {
                    selectionAutoPreviewProvider.LoadFromXml(node, programModel);
                }
                else if (String.Equals(node.Name, "MacroPreviewOptions", StringComparison.InvariantCultureIgnoreCase))
                {
                    macroAutoPreviewProvider.LoadFromXml(node, programModel);
                }
            }

            DataPreviewMode newMode = DataPreviewMode.Invalid;
            XmlAttribute currentSetName = setsElement.Attributes["Current"];
            if (currentSetName != null)
            {
                newMode = StringToPreviewMode(currentSetName.Value);
            }

            if (newMode == DataPreviewMode.Invalid)
            {
                newMode = DataPreviewMode.Custom1;
            }

            // Since newMode is never Invalid, ChangePreviewSet now sees a different previous set
            // and loads newMode's stored layout or its default instead of returning early.
            currentPreviewSet = DataPreviewMode.Invalid;
            this.ChangePreviewSet(newMode);
        }

        /// <summary>
        /// A Documents root is one layout, loaded into the current view without touching the stored
        /// sets; a ViewSets root holds every set and the creators' options. Root names match
        /// ignoring case, and any other root is only logged.
        /// </summary>
        public void LoadLayoutFromXml(XmlDocument document)
        {
            XmlElement root = document.DocumentElement;
            if (String.Equals(root.Name, "Documents", StringComparison.InvariantCultureIgnoreCase))
            {
                DataPreviewsRootNodeDescriptor desc = new DataPreviewsRootNodeDescriptor();
                desc.LoadFromXml(root, programModel);
                LoadLayoutFromDescription(desc);
            }
            else if (String.Equals(root.Name, "ViewSets", StringComparison.InvariantCultureIgnoreCase))
            {
                LoadViewSetsFromXml(root);
            }
            else
            {
                Log.Instance.WriteMessage(LogLevel.Info, "Invalid format of view description. Previews not loaded.");
            }
        }

        /// <summary>
        /// Writes every set slot as a ViewSet element named after its mode. The current set is read
        /// from the live layout, because its own slot is normally null; empty slots and unnamed
        /// indices are skipped. Creator options are appended when the creators return an element.
        /// </summary>
        public XmlDocument SaveLayoutToXml()
        {
            XmlDocument document = new XmlDocument();
            XmlElement setsElem = document.CreateElement("ViewSets");
            document.AppendChild(setsElem);

            string current = PreviewModeToString(currentPreviewSet);
            if (!String.IsNullOrEmpty(current))
            {
                setsElem.SetAttribute("Current", current);
            }

            for (int i = 0; i < previewSets.Count; ++i)
            {
                DataPreviewsRootNodeDescriptor desc;
                if (i == (int)currentPreviewSet)
                {
                    desc = this.SaveLayoutToDescription();
                }
                else
                {
                    desc = previewSets[i];
                }

                if (desc != null)
                {
                    string setName = PreviewModeToString((DataPreviewMode)i);
                    if (!String.IsNullOrEmpty(setName))
                    {
                        XmlElement setElem = document.CreateElement("ViewSet");
                        setElem.SetAttribute("Name", setName);
                        desc.SaveToXmlElement(setElem);
                        setsElem.AppendChild(setElem);
                    }
                }
            }

            XmlElement autoElem = selectionAutoPreviewProvider.SaveToXml(document, "AutoPreviewOptions");
            if (autoElem != null)
            {
                setsElem.AppendChild(autoElem);
            }

            XmlElement macroElem = macroAutoPreviewProvider.SaveToXml(document, "MacroPreviewOptions");
            if (macroElem != null)
            {
                setsElem.AppendChild(macroElem);
            }

            return document;
        }

        /// <summary>
        /// Auto uses a Layout1p2 selection layout, Macro a single macro-mode view, and HMI the HMI
        /// document. Any other set has all documents closed and relies on EnsureViewNotEmpty to
        /// leave a tab.
        /// </summary>
        private void LoadDefaultSetForPreviewMode(DataPreviewMode mode)
        {
            switch (mode)
            {
                case DataPreviewMode.Auto:
                    this.SetContextPreviewLayout(LayoutMode.Layout1p2, false);
                    break;
                case DataPreviewMode.Macro:
                    this.SetContextPreviewLayout(LayoutMode.Mode1x1, true);
                    break;

                case DataPreviewMode.HMI:
                    this.SetHMIPreviewLayout();
                    break;

                default:
                    this.CloseAllDocuments();
                    break;
            }
        }

        /// <summary>
        /// Throws ArgumentException unless the new index is within 0 to 5. The current set changes
        /// before loading, so IsLayoutLocked and the HMI check in EnsureViewNotEmpty already follow
        /// the new set. The live layout is saved into the old slot; the new slot is loaded and then
        /// cleared, or the mode's default is built. From Custom1 to an unused Auto: Custom1 is
        /// saved and Auto gets Layout1p2; going back stores Auto and restores Custom1.
        /// </summary>
        public void ChangePreviewSet(DataPreviewMode mode)
        {
            int prevIndex = (int)currentPreviewSet;
            int nextIndex = (int)mode;

            if (nextIndex < 0 || nextIndex >= DataPreviewsPanel.MaxPreviewSetsCount)
            {
                throw new ArgumentException("Preview set index out or valid range.");
            }

            if (prevIndex >= DataPreviewsPanel.MaxPreviewSetsCount)
            {
                prevIndex = -1;
            }

            if (prevIndex == nextIndex)
            {
                return;
            }

            while (previewSets.Count <= prevIndex || previewSets.Count <= nextIndex)
            {
                previewSets.Add(null);
            }

            currentPreviewSet = mode;

            if (prevIndex >= 0)
            {
                previewSets[prevIndex] = this.SaveLayoutToDescription();
            }

            if (previewSets[nextIndex] != null)
            {
                LoadLayoutFromDescription(previewSets[nextIndex]);
                previewSets[nextIndex] = null;
            }
            else
            {
                this.LoadDefaultSetForPreviewMode(currentPreviewSet);
            }
                      
            OnCurrentPreviewSetChanged();
        }
        #endregion

        #region Events generators
        private void OnCurrentPreviewSetChanged()
        {
            if (CurrentPreviewSetChanged != null)
            {
                CurrentPreviewSetChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// An undocked document stops being current, which hides the main form's toolstrip; its own
        /// floating window's strip is then updated.
        /// </summary>
        private void OnDocumentUndocked(BasePreviewDocument document)
        {
            if (this.CurrentDocument == document)
            {
                this.CurrentDocument = null;
            }

            this.UpdateDocumentToolStrip(document);

            if (DocumentUndocked != null)
            {
                DocumentUndocked(this, new BasePreviewDocumentEventArgs(document));
            }
        }

        internal void OnDocumentDocked(BasePreviewDocument document)
        {
            if (DocumentDocked != null)
            {
                DocumentDocked(this, new BasePreviewDocumentEventArgs(document));
            }
        }

        /// <summary>
        /// The requesting document is passed as the event sender instead of this panel.
        /// </summary>
        internal void OnDataViewShowSourcePortRequested(BasePreviewDocument sender, InstancedPort port)
        {
            if (ShowSourcePortRequested != null)
            {
                ShowSourcePortRequested(sender, new PortShowRequestedEventArgs(port));
            }
        }

        /// <summary>
        /// Drops the toolset state kept for a data view that is about to be removed.
        /// </summary>
        internal void OnBeforeDataViewRemoved(BasePreviewDocument sender, IDataView dataView)
        {
            DataViewToolsetProvider.RemoveDataViewState(dataView);
        }

        /// <summary>
        /// Only the current document or a floating one owns a visible toolstrip, so other docked
        /// documents are not refreshed.
        /// </summary>
        internal void OnDataViewTypeChanged(BasePreviewDocument sender)
        {
            if (sender == this.currentDocument || sender.IsUndocked)
            {
                UpdateDocumentToolStrip(sender);
            }
        }
        #endregion

        #region SandDock events handling
        /// Przetwarza zdarzenie zamknięcia okna.
        public void ViewClosing(object sender, DockControlClosingEventArgs e)
        {
            // Two vetoes apply only outside the panel's own rebuilds and only to docked documents
            // that are not undocking. In a locked set every close is refused. A manual preview is
            // kept when no other docked DataPreviewDocument exists: if it is the only tab, closing
            // it is cancelled.
            BasePreviewDocument view = sender as BasePreviewDocument;
            if (view == null)
            {
                return;
            }

            if (this.IsLayoutLocked && !isUserChangingLayout && view.IsDocked && !view.IsUndocking)
            {
                e.Cancel = true;
                return;
            }

            // Próba zamknację ostatniego pustego dokumentu.
            if (view is ManualDataPreviewDocument && !isUserChangingLayout && view.IsDocked && !view.IsUndocking &&
                !documents.Any(doc => doc != view && doc is DataPreviewDocument && doc.IsDocked))
            {
                e.Cancel = true;
            }
        }

        // Przetwarza zdarzenie zamknięcia widoku danych (usunięcie kontrolki z głównego okna).
        public void ViewClosed(object sender, EventArgs e)
        {
            // Outside the panel's own rebuilds, a dispose-on-close document leaves the list unless
            // it is being undocked, since then it lives on in a floating window. If no docked data
            // preview remains, EnsureViewNotEmpty is posted through BeginInvoke so it runs after
            // the current close has been handled.
            BasePreviewDocument view = sender as BasePreviewDocument;
            if (view == null)
            {
                return;
            }

            if (this.CurrentDocument==view)
                this.CurrentDocument = null;
            
            if (!isUserChangingLayout)
            {
                if (view.DocumentCloseIsAProgramModification)
                {
                    OnDocumentViewChanged();
                }

                if (view.CloseAction == DockControlCloseAction.Dispose && !view.IsUndocking)
                {
                    documents.Remove(view);
                }

                if (!ViewContainsMainDocument())
                {
                    parentForm.BeginInvoke(new MethodInvoker(EnsureViewNotEmpty));
                }
            }
        }

        internal void OnDocumentViewChanged()
        {
            if (CurrentDocumentViewChanged != null)
            {
                CurrentDocumentViewChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The sender and the Updated flag are passed through unchanged, so listeners can tell a
        /// refreshed preview from a new one.
        /// </summary>
        internal void OnPreviewAdded(object sender, InstancedPort viewPort, bool updated)
        {
            if (PortPreviewAdded != null)
            {
                PortPreviewAdded(sender, new PortEventArgs() { Port = viewPort, Updated=updated });
            }
        }

        internal void OnPreviewRemoved(InstancedPort viewPort)
        {
            if (PortPreviewRemoved != null)
            {
                PortPreviewRemoved(this, new PortEventArgs() { Port = viewPort });
            }
        }
        #endregion

        #region Child drag and drop events handling
        // Dragged over proxy from dock window.
        internal void OnChildDragEnter(DragEventArgs e)
        {
            if (CustomDragOver != null)
            {
                CustomDragOver(this, e);
            }
        }

        // Drag finished on proxy from dock window.
        internal void OnChildDragDrop(DragEventArgs e)
        {
            if (CustomDragDrop != null)
            {
                CustomDragDrop(this, e);
            }
        }
        #endregion

        #region Process program modification events.
        /// <summary>
        /// Panel-wide suspension state. Suspend and Resume act only on a real change, so repeated
        /// suspends need a single resume. Instance, port type and removal handlers suspend, and
        /// ProgramChanged resumes.
        /// </summary>
        private bool docsUpdateSuspended = false;

        private void SuspendDocsProgramChangeResponse()
        {
            if (!docsUpdateSuspended)
            {
                this.docsUpdateSuspended = true;
                foreach (DataPreviewDocument doc in this.DataPreviewWindows)
                {
                    doc.SuspendUpdate();
                }
            }
        }

        private void ResumeDocsProgramChangeResponse()
        {
            if (docsUpdateSuspended)
            {
                this.docsUpdateSuspended = false;
                // The flag is cleared even when visualization is locked, but the documents then
                // stay suspended.
                if (this.PreviewsVisualizationLocked)
                    return;

                foreach (DataPreviewDocument doc in this.DataPreviewWindows)
                {
                    doc.ResumeUpdate();
                }
            }
        }

        /// <summary>
        /// Manual documents and both creators are told about the change before documents are
        /// resumed, so they leave the suspended state only after every listener has seen it.
        /// </summary>
        private void ChangeService_ProgramChanged(object sender, ProgramChangeEventArgs e)
        {
            foreach (ManualDataPreviewDocument doc in this.ManualDataPreviewWindows)
            {
                doc.OnProgramChanged();
            }

            selectionAutoPreviewProvider.OnProgramChanged(e);
            macroAutoPreviewProvider.OnProgramChanged(e);

            ResumeDocsProgramChangeResponse();
        }

        /// <summary>
        /// Manual documents and both creators are told about the changed instance; the panel stays
        /// suspended until ProgramChanged.
        /// </summary>
        private void ChangeService_InstanceChanged(object sender, FilterInstanceEventArgs e)
        {
            SuspendDocsProgramChangeResponse();
            foreach (ManualDataPreviewDocument doc in this.ManualDataPreviewWindows)
            {
                doc.OnInstanceChanged(e.Instance);
            }

            selectionAutoPreviewProvider.InstanceChanged(e.Instance);
            macroAutoPreviewProvider.InstanceChanged(e.Instance);
        }

        private void ChangeService_PortTypeChanged(object sender, Program.PortEventArgs e)
        {
            SuspendDocsProgramChangeResponse();

            foreach (ManualDataPreviewDocument doc in this.ManualDataPreviewWindows)
            {
                doc.OnPortTypeChanged(e.Port);
            }

            selectionAutoPreviewProvider.PortTypeChanged(e.Port);
            macroAutoPreviewProvider.PortTypeChanged(e.Port);
        }

        /// <summary>
        /// Only manual documents react to a rename, and updates are not suspended.
        /// </summary>
        private void ChangeService_PortNameChanged(object sender, Program.PortEventArgs e)
        {
            foreach (ManualDataPreviewDocument doc in this.ManualDataPreviewWindows)
            {
                doc.OnPortNameChanged(e.Port);
            }
        }

        /// <summary>
        /// Views of the instance are removed from manual documents and both creators, and the
        /// stored descriptors of inactive sets get the same removal.
        /// </summary>
        private void ChangeService_BeforeMacrofilterInstanceRemoved(object sender, MacrofilterInstance instance)
        {
            SuspendDocsProgramChangeResponse();

            foreach (ManualDataPreviewDocument doc in this.ManualDataPreviewWindows)
            {
                doc.RemoveViewsOfMacrofilterInstance(instance);
            }

            selectionAutoPreviewProvider.RemoveViewsOfMacrofilterInstance(instance);
            macroAutoPreviewProvider.RemoveViewsOfMacrofilterInstance(instance);

            foreach (DataPreviewsRootNodeDescriptor desc in previewSets)
            {
                if (desc != null)
                {
                    desc.MacrofilterInstanceRemoved(instance);
                }
            }
        }

        /// <summary>
        /// Only stored descriptors of inactive sets are told; live documents are not.
        /// </summary>
        private void ChangeService_BeforeMacrofilterVariantRemoved(object sender, MacrofilterVariantEventArgs e)
        {
            foreach (DataPreviewsRootNodeDescriptor desc in previewSets)
            {
                if (desc != null)
                {
                    desc.MacrofilterVariantRemoved(e.Variant);
                }
            }
        }

        /// <summary>
        /// Unlike most handlers, every DataPreviewDocument removes its views of the port, not only
        /// manual ones; the creators and stored sets are also told.
        /// </summary>
        private void ChangeService_BeforePortRemoved(object sender, Program.PortEventArgs e)
        {
            SuspendDocsProgramChangeResponse();

            foreach (DataPreviewDocument doc in this.DataPreviewWindows)
            {
                doc.RemoveViewsOfPort(e.Port);
            }

            selectionAutoPreviewProvider.RemoveViewsOfPort(e.Port);
            macroAutoPreviewProvider.RemoveViewsOfPort(e.Port);

            foreach (DataPreviewsRootNodeDescriptor desc in previewSets)
            {
                if (desc != null)
                {
                    desc.PortRemoved(e.Port);
                }
            }
        }

        /// <summary>
        /// Only the two creators are told; documents and stored sets are left as they are.
        /// </summary>
        private void ChangeService_BeforeInstanceRemoved(object sender, FilterInstanceEventArgs e)
        {
            selectionAutoPreviewProvider.RemoveViewsOfFilterInstance(e.Instance);
            macroAutoPreviewProvider.RemoveViewsOfFilterInstance(e.Instance);
        }

        private void ChangeService_InputDefaultDataChanged(object sender, InstanceInputEventArgs e)
        {
            UpdateViewsOfPin(e.InputPort);
        }

        private void ChangeService_VariantEndPortDefaultDataChanged(object sender, VariantEndPortEventArgs endPort)
        {
            UpdateViewsOfPin(endPort.VariantEndPort);
        }

        /// <summary>
        /// Refreshes views of the parameter itself and, when it is connected, of every connection's
        /// destination port.
        /// </summary>
        private void ChangeService_GlobalParameterChanged(object sender, GlobalParameterEventArgs e)
        {
            UpdateViewsOfPin(e.GlobalParameter);
            if (e.GlobalParameter.IsConnected)
            {
                foreach (Connection c in
                        e.GlobalParameter.Connections)
                    UpdateViewsOfPin(c.DestinationPort);
            }
        }

        /// <summary>
        /// Extracting a macrofilter refreshes every data preview rather than only the affected
        /// ports.
        /// </summary>
        private void ChangeService_MacrofilterExtracted(object sender, MacrofilterEventArgs e)
        {
            UpdateAllViews();
        }
        #endregion

        public void ResetAllViews()
        {
            foreach (DataPreviewDocument doc in DataPreviewWindows)
            {
                doc.Reset();
            }
        }

        public void UpdateAllViews()
        {
            foreach (DataPreviewDocument doc in DataPreviewWindows)
            {
                doc.UpdateView();
            }
        }

        /// <summary>
        /// Every document is asked even after one reports an update; the result is true when at
        /// least one of them did.
        /// </summary>
        public bool UpdateViewsOfPin(Func<InstancedPort, bool> predicate)
        {
            bool updated = false;

            foreach (DataPreviewDocument doc in DataPreviewWindows)
            {
                if (doc.UpdateViewOfPin(predicate))
                {
                    updated = true;
                }
            }

            return updated;
        }

        /// <summary>
        /// Matches any instance of the port through OriginalPort, while the InstancedPort overload
        /// below compares one instance with ==.
        /// </summary>
        public bool UpdateViewsOfPin(Port port)
        {
            return UpdateViewsOfPin(item => item.OriginalPort == port);
        }

        public bool UpdateViewsOfPin(InstancedPort port)
        {
            return UpdateViewsOfPin(item => item == port);
        }

        /// <summary>
        /// Reuses the active manual tab unless newView is set; otherwise it takes an empty manual
        /// preview or a new one. In a locked set with no empty tab it returns without showing
        /// anything. A null instance shows the port non-instanced. A document without a parent is
        /// given the dock manager's owner form before Open.
        /// </summary>
        public void ShowPortInView(Port port, MacrofilterInstance instance, bool newView, Type viewType=null)
        {
            ManualDataPreviewDocument doc = newView ? null : sandDockManager.ActiveTabbedDocument as ManualDataPreviewDocument;
            if (doc == null)
            {
                doc = GetFreeTabbedDocument();
            }

            if (doc == null)
            {
                return;
            }

            if (instance != null)
            {
                doc.ShowPortInView(instance.GetInstancePort(port), viewType);
            }
            else
            {
                doc.ShowPortInView(InstancedPort.MakeNonInstanced(port), viewType);
            }

            if (doc.Parent == null)
            {
                doc.Parent = sandDockManager.OwnerForm;
            }
            doc.Open();

            // With visualization locked, the document is frozen right after receiving the port.
            if (PreviewsVisualizationLocked)
                doc.SuspendUpdate();

            this.OnDocumentViewChanged();
        }

        /// <summary>
        /// Checks ports shown in manual documents, compared by original port, then the stored
        /// descriptors of inactive sets; auto-preview documents are not checked.
        /// </summary>
        public bool IsPortOnPreview(Port port)
        {
            foreach (ManualDataPreviewDocument docToTest in this.ManualDataPreviewWindows)
            {
                foreach (InstancedPort preview in docToTest.PreviewedPorts)
                {
                    if (preview.OriginalPort == port)
                    {
                        return true;
                    }
                }
            }

            foreach (DataPreviewsRootNodeDescriptor desc in previewSets)
            {
                if (desc != null && desc.ContainsPort(port))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
