/*
 * Runs a template-matching model editor dialog whose settings all live in a ModelManager, and
 * shows one of two embedded editors (basic or expert) at a time. Change events from the manager's
 * Parameters mark generated data as stale and, when automatic previews are on, start a preview
 * generation. The finished model is reported by the ModelCreated event and posted back to the UI
 * context before the dialog picks up edges and progress. In expert mode a second step lets the
 * user draw a reference rectangle in a shape designer, which is copied back into the parameters.
 * OK runs a full, non-preview generation behind a modal wait form and checks the model size before
 * the dialog may close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using TallaRo.Data.Dialogs.Properties;
using TallaRo.Data.Dialogs.TMEditor;
using TallaRo.Studio;
using BravaRex;
using BravaRex.Garmetra;
using BravaRex.Designers;
using BravaRexKit;
using ZENLEVIO.Forms;
using MessageBox = ZENLEVIO.Forms.MessageBox;
using Convert = BravaRex.Garmetra.Convert;
using Image = BravaRex.Image;
using Path = BravaRex.Path;
using Point = System.Drawing.Point;
using Rectangle = BravaRex.Rectangle2D;
using Region = BravaRex.Region;
using WelreVio;
using WelreVio.Data;

namespace TallaRo.Data.Dialogs
{
    /// <summary>
    /// Implements IThemeSupported through SetTheme. Every model setting is kept in
    /// _modelManager.Parameters, so most public properties below only forward to it.
    /// </summary>
    internal sealed class EditModelWindow : Form, IThemeSupported
    {
        #region private fields

        /// <summary>
        /// When false, Translate blanks the shape designer's step message and both editors get the
        /// same flag through DisplayInfoMessage.
        /// </summary>
        private bool _displayInfoMessage = true;
        /// <summary>
        /// The editor that is shown. It stays null until the constructor calls
        /// EnableBasicModelEditor, which is why DrawDiagnosticData and the Switch methods test it
        /// for null.
        /// </summary>
        private IModelEditorWindowBase _currentEditor;
        /// <summary>
        /// Which expert step is on screen. Basic mode never changes it, because both Switch methods
        /// return early for a Basic editor.
        /// </summary>
        private State _currentState;

        /// <summary>
        /// Owns parameters, generation and result data; this form subscribes to its events and
        /// disposes it in Dispose.
        /// </summary>
        private readonly ModelManager _modelManager;
        /// <summary>
        /// Edges handed over by the manager after each generation. This form owns them and
        /// DisposeEdgesPath frees the old set before a new one is stored.
        /// </summary>
        private SafeList<Path> _edgesPath;
        /// <summary>
        /// Diagnostic point from the manager, shown through the editor's DiagnosticPoint and
        /// cleared together with the edges.
        /// </summary>
        private Point2D? _point2D;

        /// <summary>
        /// Set true just before a generation starts and false in ModelCreated; read through
        /// IsGenerating.
        /// </summary>
        private volatile bool _isGenerating;
        /// <summary>
        /// Set by CancelEvent and cleared when a new generation starts. While set, diagnostics are
        /// not drawn and OK keeps the dialog open.
        /// </summary>
        private bool _workCancelled;
        /// <summary>
        /// Chooses preview or full generation. It also decides whether progress goes to the
        /// editor's button (preview) or to the wait form (full).
        /// </summary>
        private bool _generateOnlyPreview;
        /// <summary>
        /// Set when a change arrives during a running generation. ModelCreated then starts one more
        /// run, and the change handlers skip their own preview trigger while it is pending.
        /// </summary>
        private bool _needsToRegenerate;
        /// <summary>
        /// True only after a full generation that finished without cancel or error. Any region,
        /// image, property or reference-frame change clears it, which makes OK generate again.
        /// </summary>
        private bool _actualDataGenerated;

        /// <summary>
        /// Target for completion callbacks. A plain SynchronizationContext posts its work to the
        /// thread pool, so the fallback does not marshal to this thread.
        /// </summary>
        private readonly SynchronizationContext _uiContext;
        /// <summary>
        /// Modal progress form shown by OK during full generation; GenerationStateChanged closes it
        /// with OK.
        /// </summary>
        private WaitForm _waitForm;
        /// <summary>
        /// Set by LoadParameters. After that, SetResources no longer applies the complexity-level
        /// resource and passes false to the editor's SetBackgrounds.
        /// </summary>
        private bool _settingsLoaded;
        /// <summary>
        /// Taken from TemplateMatchingResource. It gates F1 and the title-bar help button; the
        /// picture button is hidden instead.
        /// </summary>
        private bool _allowHelpDisplay = true;
        /// <summary>
        /// True when any LargerEditorPointSnapSizeResource asks for it. It is passed to both
        /// editors and, through a resource, to the shape designer.
        /// </summary>
        private bool largerEditorPoint;

        #endregion

        #region designer fields

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Panel panelBottom;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Button buttonStep;
        private System.Windows.Forms.Panel panelEditRectangle;
        internal System.Windows.Forms.Label positionLabel;
        internal System.Windows.Forms.Label lblLastError;
        private AdvancedModelEditor advancedModelEditor;
        private ShapeDesigner pluginEditShapes;
        private BasicModelEditor basicModelEditor;
        private System.Windows.Forms.MenuStrip menuStripComplexLevel;
        private System.Windows.Forms.ToolStripMenuItem levelToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem basicToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem expertToolStripMenuItem;
        private System.Windows.Forms.PictureBox helpButton;

        #endregion

        #region constructor

        public EditModelWindow(ModelType type, bool experimental)
        {
            // GenerateNewModelData returns at once while this flag is set; the last line of the
            // constructor clears it.
            _initialization = true; // prevent regeneration on adding backgrounds
            InitializeComponent();

            // Captured after InitializeComponent, so OnModelCreated can post results to the thread
            // that built the form.
            _uiContext = SynchronizationContext.Current ?? new SynchronizationContext();

            helpButton.Cursor = TallaRo.Studio.Cursors.Hand;

            menuStripComplexLevel.Renderer = new DummyRenderer();

            // Show help button for tm designer dialog
            if (!BravaRexDesignersHelpers.IsPartOfBravaRexDesigners())
            {
                // Help handlers are wired only outside the designers host, so inside it the help
                // button stays hidden.
                HelpButtonClicked += EditModelWindow_HelpButtonClicked;
                HelpRequested += EditModelWindow_HelpRequested;
                helpButton.Click += EditModelWindow_HelpButtonClick;

                helpButton.Visible = true;
            }

            // The dialog starts on the region step. SwitchToRegionDefinition therefore returns
            // early until the rectangle step has been entered.
            _currentState = State.RegionDefinition;
            VisibleChanged += OnVisibleChanged;

            _modelManager = new ModelManager(type, experimental);
            _modelManager.ModelCreated += OnModelCreated;
            // Edge and update-preview changes go to UpdateDiagnosticData. Region and image changes
            // also mark data stale. Property changes only mark data stale and never start a
            // preview.
            _modelManager.Parameters.EdgesDataChanged += ModelManagerDataChanged;
            _modelManager.Parameters.PropertiesDataChanged += PropertiesDataChanged;
            _modelManager.Parameters.ReferenceFrameDataChanged += ParametersOnReferenceFrameDataChanged;
            _modelManager.Parameters.UpdatePreviewsSettingChanged += UpdatePreviewChanged;
            _modelManager.Parameters.EdgesPreviewSettingChanged += ShowEdgesChanged;
            _modelManager.Parameters.ImageDataChanged += ParametersOnImageDataChanged;
            _modelManager.Parameters.RegionDataChanged += ParametersOnRegionDataChanged;
            _modelManager.Parameters.ComplexityLevelChanged += ParametersOnComplexityLevelChanged;
            _modelManager.Parameters.AllowComplexityLevelChangeChanged += ParametersOnAllowComplexityLevelChangeChanged; ;

            // No editor is set yet, so the BasicModelEditor check inside is false and only the
            // state rules apply.
            RefreshButtonsState();

            // _generateOnlyPreview and _waitForm are still false and null here, so this call
            // touches only the error label and timer and never the unset editor.
            GenerationStateChanged();
            Translate();
            positionLabel.Text = String.Empty;

            // Both editors get the same manager, so switching levels keeps the parameters and
            // changes only the view.
            basicModelEditor.Initialize(_modelManager, this);
            advancedModelEditor.Initialize(_modelManager, this);

            // _currentEditor is null at this point, so BeforeSwitch copies nothing. The
            // ComplexityLevel write-back and preview request are harmless because _initialization
            // is still true.
            EnableBasicModelEditor();

            _initialization = false;
        }

        private void OnVisibleChanged(object sender, EventArgs eventArgs)
        {
            // ButtonCancelClick sets IsClosing, so it is reset whenever the form becomes visible
            // again.
            if (Visible) _modelManager.IsClosing = false;
        }

        private void Translate()
        {
            buttonOK.Text = Translator.Tr("&OK");
            buttonCancel.Text = Translator.Tr("&Cancel");
            buttonStep.Text = Translator.Tr("&Next") + " >";
            // Overwrites the designer's step 1 text: pluginEditShapes is used only for the
            // rectangle step, which is step 2.
            pluginEditShapes.Message = _displayInfoMessage ? Translator.Tr("Step 2/2: Select a rectangle that represents the entire object of interest (the expected result of matching).") : String.Empty;
            basicToolStripMenuItem.Text = Translator.Tr("Basic");
            expertToolStripMenuItem.Text = Translator.Tr("Expert");
        }

        #endregion

        #region public properties

        /// <summary>
        /// Comes from the active editor, so the shape changes when the complexity level switches
        /// editors.
        /// </summary>
        public RegionShape TemplateRegionShape
        {
            get
            {
                return _currentEditor.TemplateRegionShape;
            }
        }

        /// <summary>
        /// Each property from here through AllowComplexityLevelChange forwards to the same-named
        /// member of _modelManager.Parameters and keeps no state of its own.
        /// </summary>
        public int MinPyramidLevel
        {
            get { return _modelManager.Parameters.MinPyramidLevel; }
            set { _modelManager.Parameters.MinPyramidLevel = value; }
        }

        public int? MaxPyramidLevel
        {
            get { return _modelManager.Parameters.MaxPyramidLevel; }
            set { _modelManager.Parameters.MaxPyramidLevel = value; }
        }

        public float MinAngle
        {
            get { return _modelManager.Parameters.MinAngle; }
            set { _modelManager.Parameters.MinAngle = value; }
        }

        public float MaxAngle
        {
            get { return _modelManager.Parameters.MaxAngle; }
            set { _modelManager.Parameters.MaxAngle = value; }
        }

        public float AnglePrecision
        {
            get { return _modelManager.Parameters.AnglePrecision; }
            set { _modelManager.Parameters.AnglePrecision = value; }
        }

        public float MinScale
        {
            get { return _modelManager.Parameters.MinScale; }
            set { _modelManager.Parameters.MinScale = value; }
        }
        public float MaxScale
        {
            get { return _modelManager.Parameters.MaxScale; }
            set { _modelManager.Parameters.MaxScale = value; }
        }

        public float ScalePrecision
        {
            get { return _modelManager.Parameters.ScalePrecision; }
            set { _modelManager.Parameters.ScalePrecision = value; }
        }

        /// <summary>
        /// Null means no rectangle has been chosen yet. UpdateRectanglePluginData then fills in the
        /// region's bounding box, and OK in expert mode refuses a null value.
        /// </summary>
        public Rectangle? ReferenceFrame
        {
            get { return _modelManager.Parameters.ReferenceFrame; }
            set { _modelManager.Parameters.ReferenceFrame = value; }
        }

        public float SmoothingStdDev
        {
            get { return _modelManager.Parameters.SmoothingStdDev; }
            set { _modelManager.Parameters.SmoothingStdDev = value; }
        }

        public float EdgeMagnitudeThreshold
        {
            get { return _modelManager.Parameters.EdgeMagnitudeThreshold; }
            set { _modelManager.Parameters.EdgeMagnitudeThreshold = value; }
        }

        public float EdgeHysteresis
        {
            get { return _modelManager.Parameters.EdgeHysteresis; }
            set { _modelManager.Parameters.EdgeHysteresis = value; }
        }

        public float EdgeCompleteness
        {
            get { return _modelManager.Parameters.EdgeCompleteness; }
            set { _modelManager.Parameters.EdgeCompleteness = value; }
        }

        public bool ShowEdges
        {
            get { return _modelManager.Parameters.ShowEdges; }
            set { _modelManager.Parameters.ShowEdges = value; }
        }

        public bool ShowPoint
        {
            get { return _modelManager.Parameters.ShowPoint; }
            set { _modelManager.Parameters.ShowPoint = value; }
        }

        public bool UpdatePreviewsAfterModification
        {
            get { return _modelManager.Parameters.UpdatePreviewsAfterModification; }
            set { _modelManager.Parameters.UpdatePreviewsAfterModification = value; }
        }

        public ComplexityLevel ComplexityLevel
        {
            get { return _modelManager.Parameters.ComplexityLevel; }
            set { _modelManager.Parameters.ComplexityLevel = value; }
        }

        public bool AllowComplexityLevelChange
        {
            get { return _modelManager.Parameters.AllowComplexityLevelChange; }
            set { _modelManager.Parameters.AllowComplexityLevelChange = value; }
        }

        public Region TemplateRegion
        {
            get
            {
                return Convert.ToRegion(_modelManager.Parameters.RegionData, true);
            }
            set
            {
                // A zero frame width or height is rejected before any shape is built.
                if (value.FrameWidth == 0 || value.FrameHeight == 0)
                    throw new ArgumentException("Parameter is not valid. Region dimensions should be greater than 0");

                // The shape first takes the region's own frame size and then imports the region
                // into it.
                var shape = new RegionShape(value.FrameWidth, value.FrameHeight);
                shape.Import(value);

                Image img = _currentEditor.Image;
                // The check uses OR, so an image with only one nonzero side still passes. Example:
                // a 640x480 frame on an 800x600 image gives a shape size of 800x600.
                if (img != null && img.Valid && (img.Width != 0 || img.Height != 0))
                {
                    shape.Size = new System.Drawing.Size(img.Width, img.Height);
                }

                // Stored as exported struct data, the same form IsRegionEmpty later inspects
                // through its "Data" blob.
                _modelManager.Parameters.RegionData = shape.ExportData().asStruct();
            }
        }

        private bool hideSelectors = false;
        public bool HideSelectors
        {
            get { return hideSelectors; }
            set
            {
                // Unchanged values return early, so repeated SetAttribute calls do not touch the
                // controls.
                if (hideSelectors != value)
                {
                    hideSelectors = value;

                    var advancedBackgroundSelector = advancedModelEditor.BackgroundSelector;
                    var basicBackgroundSelector = basicModelEditor.BackgroundSelector;

                    // A chained assignment shows or hides both editors' selectors and their
                    // holders together.
                    basicBackgroundSelector.Visible = advancedBackgroundSelector.Visible =
                        advancedModelEditor.backgroundSelectorHolder.Visible = basicModelEditor.backgroundSelectorHolder.Visible = !value;
                }
            }
        }

        #endregion

        #region internal properties

        internal Garmetra.Data RegionData
        {
            get { return _modelManager.Parameters.RegionData; }
        }

        internal bool DisplayInfoMessage
        {
            get { return _displayInfoMessage; }
            set
            {
                // Returning on an equal value avoids resending the flag and calling Translate
                // again.
                if (_displayInfoMessage == value) return;
                _displayInfoMessage = value;

                basicModelEditor.DisplayInfoMessage = value;
                advancedModelEditor.DisplayInfoMessage = value;
                // Translate is what applies the flag to the shape designer's message.
                Translate();
            }
        }

        #endregion

        #region private properties

        private bool IsGenerating
        {
            get { return _isGenerating; }
            set
            {
                _isGenerating = value;
            }
        }

        #endregion

        #region dialog public methods

        /// <summary>
        /// Returns whatever the manager holds as its result; OK only lets the dialog close once a
        /// full generation has filled it.
        /// </summary>
        public object GetData()
        {
            return _modelManager.ResultData;
        }

        public void ClearBackgroundImages()
        {
            _currentEditor.ClearBackgroundImages();
        }

        /// <summary>
        /// Reads the complexity, template-matching, background-image and snap-size resources in
        /// that order from one list; missing kinds are skipped.
        /// </summary>
        public void SetResources(List<IDataResource> resources)
        {
            // Applied only before LoadParameters has run, so saved settings win over the resource.
            if (!_settingsLoaded)
            {
                var complexityLevelResource = resources.OfType<ComplexityLevelResource>().FirstOrDefault();
                if (complexityLevelResource != null)
                {
                    AllowComplexityLevelChange = complexityLevelResource.AllowChangingLevel;
                    var level = complexityLevelResource.Level;
                    // A level of exactly 2 selects Expert; any other number, for example 1 or 3,
                    // selects Basic.
                    _modelManager.Parameters.ComplexityLevel = level == 2 ? ComplexityLevel.Expert : ComplexityLevel.Basic;
                }
            }

            var templateMatchingResource = resources.OfType<TemplateMatchingResource>().FirstOrDefault();
            if (templateMatchingResource != null)
            {
                // One chained assignment both hides the help button and blocks F1 and title-bar
                // help.
                helpButton.Visible = _allowHelpDisplay = templateMatchingResource.AllowHelpDisplay;

                basicModelEditor.LoadImageButtonVisible = templateMatchingResource.LoadImageButtonVisible;
                advancedModelEditor.LoadImageButtonVisible = templateMatchingResource.LoadImageButtonVisible;

                // Goes through the DisplayInfoMessage setter, so both editors and the designer
                // message are updated.
                DisplayInfoMessage = templateMatchingResource.InfoTipVisible;
            }

            // Keeps only resources whose image is present and whose TypeName is "Image".
            List<BackgroundImageResource> imageResources =
                resources.OfType<BackgroundImageResource>()
                    .Where(bgImage => bgImage.Image != null && bgImage.Image.TypeName == "Image").ToList();

            // Removes every non-empty background except the one captioned with the translated
            // "Saved Image", so a saved image survives repeated calls.
            _currentEditor.BackgroundSelector.Remove(item => !item.IsEmpty && item.BackgroundImage.Caption != Translator.Tr("Saved Image"));
            _currentEditor.SetBackgrounds(imageResources, !_settingsLoaded);

            // Any single resource with the flag set turns the larger snap size on.
            largerEditorPoint = resources.OfType<LargerEditorPointSnapSizeResource>().Any(i => i.LargerEditorPointSnapSize);

            basicModelEditor.SetLargerEditorPointSnapSize(largerEditorPoint);
            advancedModelEditor.SetLargerEditorPointSnapSize(largerEditorPoint);
        }

        public BackgroundImageResource GetUsedBackgroundImage()
        {
            return _currentEditor.GetUsedBackgroundImage();
        }

        public List<IDataResource> GetResources()
        {
            // The list always has exactly one entry: the background image in use.
            return new List<IDataResource> { GetUsedBackgroundImage() };
        }

        public void BeforeDialogShow()
        {
            // Clearing history runs with generation suppressed. The finally block restores the
            // flag even if an editor throws.
            _initialization = true;
            try
            {
                advancedModelEditor.ClearHistory();
                basicModelEditor.ClearHistory();
            }
            finally
            {
                _initialization = false;
            }

            // Runs one generation attempt using the current _generateOnlyPreview value; with no
            // image or region it only shows the error text.
            GenerateNewModelData();
            RefreshButtonsState();
            SwitchToRegionDefinition();
        }

        private DialogResult ShowMessageBox(string header, string message, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(this, "", header, message, buttons, icon);
        }

        /// <summary>
        /// Passes the memory limit straight to BravaRexKit.AVL; this form keeps no copy.
        /// </summary>
        public void ControlEdgeModelLimits(int? memoryLimit)
        {
            BravaRexKit.AVL.ControlEdgeModelLimits(memoryLimit);
        }

        private void basicToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Switching to Basic asks for confirmation because parameters are reset. It does
            // nothing when changes are disallowed or Basic is already set.
            if (!AllowComplexityLevelChange || _modelManager.Parameters.ComplexityLevel == ComplexityLevel.Basic) return;
            var dialogResult = MessageBox.ShowCustom(new MessageBoxParameters()
            {
                Header = Translator.Tr("Are you sure to change complexity level?"),
                Message = Translator.Tr("Changing complexity level will reset some parameters to their default values."),
                Buttons = MessageBoxButtons.OKCancel,
                Icon = MessageBoxIcon.Exclamation,
                CustomOKText = Translator.Tr("C&ontinue")
            });
            if (dialogResult != DialogResult.OK) return;
            _modelManager.Parameters.ComplexityLevel = ComplexityLevel.Basic;
        }

        private void expertToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Switching to Expert needs no confirmation; an unchanged level is filtered out in
            // ParametersOnComplexityLevelChanged.
            if (!AllowComplexityLevelChange) return;
            _modelManager.Parameters.ComplexityLevel = ComplexityLevel.Expert;
        }

        #endregion

        #region dialog handlers

        public void ButtonRefreshClick(object sender, EventArgs e)
        {
            // The Refresh button doubles as Stop: while a generation runs, a click cancels it
            // instead of starting another.
            if (IsGenerating)
            {
                CancelEvent(this, new EventArgs());
                return;
            }

            _generateOnlyPreview = true;

            GenerateNewModelData();
        }

        private void ButtonCancelClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            // IsClosing stays set until OnVisibleChanged or OnShown resets it.
            _modelManager.IsClosing = true;

            CancelEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// buttonOK has DialogResult.OK, so the form closes after this handler unless the handler
        /// sets DialogResult to None.
        /// </summary>
        private void ButtonOkClick(object sender, EventArgs e)
        {
            // The rectangle drawn in the designer reaches the parameters only here, on a step
            // switch or on a level switch.
            if (_currentState == State.RectangleDefinition)
                UpdateRectangleParametersData();

            // Generates again only when the last full generation is stale; otherwise it goes
            // straight to the size check.
            if (!_actualDataGenerated)
            {
                // Stops any running preview first. CancelEvent calls WaitForFinishExecution, so
                // the full run below starts from an idle manager.
                CancelEvent(this, new EventArgs());

                if (!_modelManager.Parameters.ReferenceFrame.HasValue)
                {
                    // Only the expert editor requires a reference frame; basic mode continues
                    // without one.
                    if (_currentEditor is AdvancedModelEditor)
                    {
                        MessageBox.Show(this, "", Translator.Tr("Reference frame cannot be empty"), "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        DialogResult = DialogResult.None;
                        return;
                    }
                }

                _generateOnlyPreview = false;
                GenerateNewModelData();

                // Starts as Cancel, so if GenerateNewModelData did not start a run (empty image or
                // region), the check below keeps the dialog open.
                DialogResult dialogResult = DialogResult.Cancel;

                if (IsGenerating)
                {
                    if (_waitForm != null)
                    {
                        _waitForm.Dispose();
                    }

                    // An older wait form is disposed above before this one is made. CancelEvent is
                    // passed in so the wait form can stop generation.
                    _waitForm = new WaitForm(Translator.Tr("Model Definition"), Translator.Tr("Generating model data") + "...", "", CancelEvent);
                    _waitForm.SetStyle(ProgressBarStyle.Continuous);
                    // Blocks until GenerationStateChanged sets the wait form's result to OK and
                    // closes it, or the user cancels.
                    dialogResult = _waitForm.ShowDialog(this);

                    if (_modelManager.WasErrorOccurred)
                    {
                        MessageBox.Show(this, "", Translator.Tr("Model could not be created"), _modelManager.ErrorMessage, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }

                // Any outcome other than a clean OK keeps the main dialog open.
                if (dialogResult != DialogResult.OK || _modelManager.WasErrorOccurred || _workCancelled)
                {
                    DialogResult = DialogResult.None;
                }
            }

            if (DialogResult != DialogResult.None)
            {
                var modelSize = _modelManager.ModelSize;
                var cancel = false;

                // Positive infinity stands for a size that could not be measured because memory
                // ran out.
                if (modelSize == Double.PositiveInfinity)
                {
                    var msg = String.Format(Translator.Tr("The resulting template matching model is very big and its size cannot be determined due to out of memory error."));

                    if (MessageBox.Show(this, "", Translator.Tr("Do you want to continue?"), msg, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                        cancel = true;
                }
                else if (modelSize > 30E6)
                {
                    // The limit is 30,000,000 bytes, about 28.6 MB. A model of 31,457,280 bytes
                    // becomes 30 MB in the message.
                    var modelSizeMegaBytes = modelSize / (1024 * 1024);
                    var msg = String.Format(Translator.Tr("The resulting template matching model is very big ({0:0.#} MB). Performance may be limited."), modelSizeMegaBytes);

                    if (MessageBox.Show(this, "", Translator.Tr("Do you want to use large model?"), msg, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                        cancel = true;
                }

                // Declining a large model drops the data and marks it stale, so the next OK
                // generates again.
                if (cancel)
                {
                    DialogResult = DialogResult.None;
                    _modelManager.DisposeModelData();
                    _actualDataGenerated = false;
                }
            }
        }

        /// <summary>
        /// Example: in expert mode on the region step, with image and region set but no reference
        /// frame, Next is enabled and OK is not. In basic mode OK depends only on image and region.
        /// </summary>
        private void RefreshButtonsState()
        {
            var filled = !IsImageEmpty && !IsRegionEmpty;

            buttonStep.Enabled = filled || _currentState == State.RectangleDefinition;
            buttonOK.Enabled = _currentState == State.RectangleDefinition || (_modelManager.Parameters.ReferenceFrame != null && filled);
            if (_currentEditor is BasicModelEditor)
                buttonOK.Enabled = filled;
        }

        private void ParametersOnRegionDataChanged(object sender, EventArgs eventArgs)
        {
            _actualDataGenerated = false;
            // Previews start automatically only when enabled and no rerun is already queued; a
            // queued rerun picks the change up anyway.
            if (_modelManager.Parameters.UpdatePreviewsAfterModification && !_needsToRegenerate)
            {
                _generateOnlyPreview = true;
                GenerateNewModelData();
            }

            RefreshButtonsState();
        }

        /// <summary>
        /// Handles changes of pattern image
        /// </summary>
        private void ParametersOnImageDataChanged(object sender, EventArgs eventArgs)
        {
            // Buttons are refreshed before generation so they reflect the new image at once.
            RefreshButtonsState();

            _actualDataGenerated = false;

            if (_modelManager.Parameters.UpdatePreviewsAfterModification && !_needsToRegenerate)
            {
                _generateOnlyPreview = true;
                GenerateNewModelData();
            }
        }

        /// <summary>
        /// Timer ticker handler.
        /// </summary>
        private void Timer1Tick(object sender, EventArgs e)
        {
            // The timer runs only while generating and polls the manager's static progress value.
            UpdateProgressBarValue();
        }

        /// <summary>
        /// Handles CancelGeneration event.
        /// </summary>
        private void CancelEvent(object sender, EventArgs e)
        {
            // Clearing _needsToRegenerate stops ModelCreated from starting a queued run after the
            // cancel.
            _needsToRegenerate = false;
            _actualDataGenerated = false;
            _workCancelled = true;

            // CancelFilterExecution is static, so it is called on the type rather than on
            // _modelManager.
            ModelManager.CancelFilterExecution();

            // WaitForFinishExecution is called before the timer is stopped and the last progress
            // value is shown.
            _modelManager.WaitForFinishExecution();
            timer1.Enabled = false;
            UpdateProgressBarValue();

            GenerationStateChanged();
        }

        private void ShowEdgesChanged(object sender, EventArgs e)
        {
            // Only redraws the current edges; no new generation is started.
            DrawDiagnosticData();
        }

        private void UpdatePreviewChanged(object sender, EventArgs e)
        {
            ModelManagerDataChanged(sender, e);
        }

        private void OnShown(object sender, EventArgs eventArgs)
        {
            _modelManager.IsClosing = false;
            _actualDataGenerated = false;
        }

        private void UpdateDiagnosticData()
        {
            if (_modelManager.Parameters.UpdatePreviewsAfterModification && !_needsToRegenerate)
            {
                _generateOnlyPreview = true;
                GenerateNewModelData();
            }
        }

        private void ModelManagerDataChanged(object sender, EventArgs e)
        {
            UpdateDiagnosticData();
        }

        /// <summary>
        /// It is called after changing pattern properties.
        /// </summary>
        private void PropertiesDataChanged(object sender, EventArgs e)
        {
            // Property changes only make the full result stale; the preview is not regenerated.
            _actualDataGenerated = false;
        }

        /// <summary>
        /// Performs some action when model was generated.
        /// </summary>
        private void ModelCreated()
        {
            // A posted callback can arrive after the form is closed, so it exits early then.
            if (Disposing || IsDisposed)
                return;

            IsGenerating = false;
            // The previous edges are freed before ReleaseEdges hands over the new set.
            DisposeEdgesPath();
            _edgesPath = _modelManager.ReleaseEdges();
            _point2D = _modelManager.GetPoint2D;
            DrawDiagnosticData();

            if (!IsGenerating)
            {
                timer1.Enabled = false;
            }

            UpdateProgressBarValue();
            GenerationStateChanged();

            // Changes that arrived during the run were coalesced into this one extra generation.
            if (_needsToRegenerate)
            {
                GenerateNewModelData();
            }
        }

        private void OnModelCreated()
        {
            if (Disposing) return;
            // Posting instead of calling directly moves the work off whatever thread raised
            // ModelCreated.
            _uiContext.Post(o => ModelCreated(), null);
        }

        #endregion

        #region private methods

        private bool _initialization;

        private bool IsImageEmpty { get { return _modelManager.Parameters.ImageData == null; } }

        private bool IsRegionEmpty
        {
            get
            {
                var regionData = _modelManager.Parameters.RegionData;
                // A region counts as empty when it is null or its "Data" blob has zero size.
                if (regionData == null || regionData.asStruct()["Data"].asBlob().Size == 0)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Generates new Model.
        /// </summary>
        private void GenerateNewModelData()
        {
            if (_initialization)
                return;

            // Calls during a run only set flags, so any number of changes leads to one rerun from
            // ModelCreated.
            if (IsGenerating)
            {
                _actualDataGenerated = false;
                _needsToRegenerate = true;
                return;
            }

            _workCancelled = false;
            _needsToRegenerate = false;
            lblLastError.Text = "";

            // Empty input clears the diagnostics and leaves IsGenerating false, so OK skips the
            // wait form and stays open.
            if (IsImageEmpty || IsRegionEmpty)
            {
                DisposeEdgesPath();
                DrawDiagnosticData();

                var errString = IsImageEmpty ? Translator.Tr("Template image cannot be empty.") : Translator.Tr("Template region cannot be empty.");
                lblLastError.Text = errString;

                return;
            }

            // Set before the manager starts, so change events raised meanwhile are coalesced
            // instead of starting a second run.
            IsGenerating = true;
            _modelManager.GenerateNewModelData(_generateOnlyPreview);
            GenerationStateChanged();
        }

        /// <summary>
        /// Updates screen controls after changing <see cref="IsGenerating"/> flag.
        /// </summary>
        private void GenerationStateChanged()
        {
            // The manager's error message replaces the label; the empty-input text is set only on
            // the early-return path, which skips this method.
            lblLastError.Text = _modelManager.ErrorMessage;

            if (IsGenerating)
            {
                timer1.Enabled = true;
            }
            else
            {
                // Example: a full run, not cancelled and without error, gives true; any preview
                // run gives false.
                _actualDataGenerated = (!_generateOnlyPreview && !_workCancelled && !_modelManager.WasErrorOccurred);
            }

            // Preview progress and the Stop/Refresh caption live on the editor's own button; full
            // runs report to the wait form.
            if (_generateOnlyPreview)
            {
                if (IsGenerating)
                    _currentEditor.UpdateProgressBarValue(0, Translator.Tr("&Stop"));
                else
                    _currentEditor.UpdateProgressBarValue(null, Translator.Tr("&Refresh"));
            }
            else if (_waitForm != null && !IsGenerating && !_needsToRegenerate)
            {
                // The wait form closes only when no rerun is queued, so a run restarted by
                // ModelCreated keeps it open.
                _waitForm.DialogResult = DialogResult.OK;
                _waitForm.Close();
            }

            if (_modelManager.WasErrorOccurred)
            {
                _actualDataGenerated = false;
            }
        }

        /// <summary>
        /// Performs drawing of <see cref="_edgesPath"/> in the current editor.
        /// </summary>
        private void DrawDiagnosticData()
        {
            // Diagnostics are drawn only for preview runs that were not cancelled and only once an
            // editor exists.
            if (!_generateOnlyPreview || _workCancelled || _currentEditor == null)
                return;
            _currentEditor.DrawDiagnosticData(_edgesPath);
            _currentEditor.DiagnosticPoint = _point2D;
        }

        private void UpdateProgressBarValue()
        {
            // The cast truncates and the clamp caps the value, so 104.7 becomes 104 and then 100.
            var progress = (int)ModelManager.ProgressValue;

            progress = Math.Min(progress, 100);

            if (_generateOnlyPreview)
            {
                _currentEditor.UpdateProgressBarValue(progress, null);
            }
            else if (_waitForm != null)
            {
                _waitForm.SetProgressBarValue(progress);
            }
        }

        #region save/load model settings

        /// <summary>
        /// Safe to call repeatedly: the edges are freed once and then set to null.
        /// </summary>
        private void DisposeEdgesPath()
        {
            if (_edgesPath != null)
            {
                _edgesPath.Dispose();
                _edgesPath = null;
            }

            _point2D = null;
        }

        public byte[] SaveParameters()
        {
            try
            {
                // The background image in use is stored as ImageData, so the serialized settings
                // carry the template image.
                _modelManager.Parameters.ImageData = GetUsedBackgroundImage().Image;
                return _modelManager.Parameters.Serialize();
            }
            catch (Exception ex)
            {
                ShowMessageBox(Translator.Tr("Could not save model"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // Null is returned only after the error has been shown to the user.
            return null;
        }

        public void SetAttribute(string name, string value, byte[] data)
        {
            if (name == "HIDE_ALIGNMENT_AND_IMAGES")
            {
                // This comparison is ordinal and case-sensitive, so "True" hides nothing, unlike
                // HIDE_ICON below.
                HideSelectors = String.Equals("true", value);

                if (pluginEditShapes != null)
                {
                    pluginEditShapes.SetAttribute(name, value, data);
                }
            }
            else if (name == "HIDE_ICON")
            {
                var val = value.Equals("true", StringComparison.OrdinalIgnoreCase);
                ShowIcon = !val;
            }
            else if (name == "FIRST_PAGE_AT_LOAD")
            {
                // Selects the first background whose Source is Input; if there is none, the
                // selection is left as it is.
                if (value == "ReferenceImage")
                {
                    var bgImage = _currentEditor.BackgroundSelector.Items.FirstOrDefault(r => r.BackgroundImage.Source == DataResourceSourceType.Input);
                    if (bgImage != null)
                    {
                        _currentEditor.BackgroundSelector.SelectedBackgroundImage = bgImage.BackgroundImage;
                    }
                }
            }
        }

        public void LoadParameters(byte[] data)
        {
            // Loading runs with generation suppressed. The catch handles every exception, so the
            // flag is always cleared at the end.
            _initialization = true;
            try
            {
                if (_modelManager != null)
                {
                    if (data != null)
                    {
                        using (var stream = new MemoryStream(data))
                        {
                            var doc = new XmlDocument();
                            doc.Load(stream);

                            var allowComplexityLevelChange = doc.SelectSingleNode("//AllowComplexityLevelChange");
                            // A missing AllowComplexityLevelChange node means changes are allowed.
                            _modelManager.Parameters.AllowComplexityLevelChange = (allowComplexityLevelChange == null || allowComplexityLevelChange.InnerText.Equals("true", StringComparison.OrdinalIgnoreCase));
                            var complexityLevel = doc.SelectSingleNode("//ComplexityLevel");
                            // Only the exact text "Basic" selects Basic; a missing node or any
                            // other text, such as "basic", selects Expert.
                            _modelManager.Parameters.ComplexityLevel = (complexityLevel != null && complexityLevel.InnerText == "Basic") ? ComplexityLevel.Basic : ComplexityLevel.Expert;
                        }
                    }

                    // _currentEditor is read after the complexity level is applied. The editor is
                    // called with data even when data is null.
                    _currentEditor.LoadParameters(data);
                }

                _settingsLoaded = true;

                RefreshButtonsState();
            }
            catch (Exception ex)
            {
                ShowMessageBox(Translator.Tr("Could not load model"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            _initialization = false;
        }

        #endregion

        #region HelpRequested

        private void OpenHelp()
        {
            // Help opens only outside the designers host.
            if (!BravaRexDesignersHelpers.IsPartOfBravaRexDesigners())
                WelreVio.TallaRoHelp.Show("user_interface/CreatingModelsForTemplateMatching.html");
        }

        private void EditModelWindow_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            if (!_allowHelpDisplay) return;
            OpenHelp();
        }

        private void EditModelWindow_HelpButtonClicked(object sender, CancelEventArgs e)
        {
            if (!_allowHelpDisplay) return;
            OpenHelp();
            // Cancelling the event keeps the form from entering the WinForms context-help cursor
            // mode after the help page opens.
            e.Cancel = true;
        }

        private void EditModelWindow_HelpButtonClick(object sender, EventArgs e)
        {
            // This click skips _allowHelpDisplay; SetResources hides the picture button when help
            // is disallowed.
            OpenHelp();
        }
        #endregion

        /// <summary>
        /// Copies the background list, the selected index and the post-processing method from the
        /// old editor to the new one. When there is no old editor, nothing is copied.
        /// </summary>
        private void BeforeSwitch(IModelEditorWindowBase currentSelection, IModelEditorWindowBase newSelection)
        {
            if (currentSelection != null)
            {
                newSelection.BackgroundSelector.Clear(true);
                foreach (var backgroundItem in currentSelection.BackgroundSelector.Items)
                {
                    newSelection.BackgroundSelector.AddImage(backgroundItem.BackgroundImage);
                }
                newSelection.BackgroundSelector.SelectedIndex = currentSelection.BackgroundSelector.SelectedIndex;

                newSelection.PostProcessingMethod = currentSelection.PostProcessingMethod;
            }
        }

        #region Complexity level

        private void ParametersOnAllowComplexityLevelChangeChanged(object sender, EventArgs e)
        {
            menuStripComplexLevel.Visible = _modelManager.Parameters.AllowComplexityLevelChange;
        }

        private void ParametersOnComplexityLevelChanged(object sender, EventArgs eventArgs)
        {
            // The Enable methods write ComplexityLevel back from the editor, and this guard stops
            // that write from switching again.
            if (_currentEditor.ComplexityLevel == _modelManager.Parameters.ComplexityLevel)
                return;

            if (_modelManager.Parameters.ComplexityLevel == ComplexityLevel.Expert)
            {
                EnableAdvancedModelEditor();
            }
            else
            {
                // Basic mode turns automatic previews on.
                _modelManager.Parameters.UpdatePreviewsAfterModification = true;
                EnableBasicModelEditor();
            }
        }

        private void EnableBasicModelEditor()
        {
            if (_currentEditor == basicModelEditor) return;

            // Leaving the rectangle step saves the drawn rectangle first, so it is not lost.
            if (_currentState == State.RectangleDefinition)
                UpdateRectangleParametersData();

            BeforeSwitch(_currentEditor, basicModelEditor);

            advancedModelEditor.Deactivate();
            basicModelEditor.Activate();
            _currentEditor = basicModelEditor;

            basicModelEditor.Visible = true;
            advancedModelEditor.Visible = false;
            buttonStep.Visible = false;

            levelToolStripMenuItem.Text = Translator.Tr("Basic");
            levelToolStripMenuItem.Image = Resources.level_basic;
            _modelManager.Parameters.ComplexityLevel = _currentEditor.ComplexityLevel;

            UpdateDiagnosticData();

        }

        private void EnableAdvancedModelEditor()
        {
            if (_currentEditor == advancedModelEditor) return;

            // Unlike the basic switch, the editors are activated before the backgrounds are
            // copied.
            basicModelEditor.Deactivate();
            advancedModelEditor.Activate();

            BeforeSwitch(_currentEditor, advancedModelEditor);
            _currentEditor = advancedModelEditor;

            basicModelEditor.Visible = false;
            advancedModelEditor.Visible = true;
            buttonStep.Visible = true;

            levelToolStripMenuItem.Text = Translator.Tr("Expert");
            levelToolStripMenuItem.Image = Resources.level_advanced;

            // Returns to the region step so expert mode always starts on step 1.
            SwitchToRegionDefinition();
            _modelManager.Parameters.ComplexityLevel = _currentEditor.ComplexityLevel;

            UpdateDiagnosticData();
        }

        #endregion

        #region Rectangle edition

        private void ParametersOnReferenceFrameDataChanged(object sender, EventArgs eventArgs)
        {
            _actualDataGenerated = false;
            // The designer is updated only while it is on screen; otherwise the new frame is shown
            // when the rectangle step is next entered.
            if (_currentState == State.RectangleDefinition)
                UpdateRectanglePluginData();

            RefreshButtonsState();
        }

        private void UpdateRectanglePluginData()
        {
            var shape = TemplateRegionShape.RegionBoundingRectangle;
            // With no reference frame yet, the region's bounding rectangle becomes the default.
            if (_modelManager.Parameters.ReferenceFrame == null)
            {
                _modelManager.Parameters.ReferenceFrame = shape;
            }

            var parameterRectangle = _modelManager.Parameters.ReferenceFrame.Value;
            pluginEditShapes.UpdateShapes(ModelManager.GetReferenceFrameData(parameterRectangle).asOptional(), "Rectangle2D*");
        }

        private void UpdateRectangleParametersData()
        {
            if (pluginEditShapes == null)
                return;
            var pluginRectangleRaw = pluginEditShapes.GetData() as Garmetra.Data;
            // A missing or nil designer result clears the reference frame, which blocks OK in
            // expert mode.
            if (pluginRectangleRaw == null || pluginRectangleRaw.IsNil)
            {
                _modelManager.Parameters.ReferenceFrame = null;
                return;
            }

            // Origin X, Origin Y, Angle, Width and Height are passed to the Rectangle2D
            // constructor in that order.
            var pluginRectangle = pluginRectangleRaw.asOptional().Value.asStruct();
            var rect = new Rectangle(
                    pluginRectangle["Origin"].asStruct()["X"].asFloat().Value,
                    pluginRectangle["Origin"].asStruct()["Y"].asFloat().Value,
                    pluginRectangle["Angle"].asFloat().Value,
                    pluginRectangle["Width"].asFloat().Value,
                    pluginRectangle["Height"].asFloat().Value);

            _modelManager.Parameters.ReferenceFrame = rect;
        }

        /// <summary>
        /// Sets background images in shapes editor.
        /// </summary>
        private void SetBackgrounds()
        {
            var resources = new List<IDataResource>();

            // The composite is made only when a region exists and the selected background is not
            // empty.
            if (!IsRegionEmpty && !_currentEditor.BackgroundSelector.SelectedBackgroundImage.IsEmpty)
            {
                var img = TemplateRegionShape.Bitmap;
                var newImg = new Bitmap(_currentEditor.BackgroundSelector.SelectedImage);
                using (var grap = Graphics.FromImage(newImg))
                {
                    grap.CompositingMode = CompositingMode.SourceOver;
                    grap.CompositingQuality = CompositingQuality.HighSpeed;
                    // The region bitmap is drawn over a copy of the selected image with the
                    // shape's layer attributes, so the user sees the region on the image.
                    grap.DrawImage(img, new System.Drawing.Rectangle(0, 0, img.Width, img.Height), 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, TemplateRegionShape.LayerAttributes);
                }

                using (var image = new Image(newImg))
                {
                    // The composite is converted to Garmetra data before the using block disposes
                    // the Image wrapper.
                    var data = Convert.ToGarmetra(image, true).asStruct();

                    var t = new BackgroundImageResource
                    {
                        Image = data,
                        Caption = Translator.Tr("Image with region"),
                        Identifier = "Image with region",
                        IsDefault = true,
                        Enabled = true
                    };
                    resources.Add(t);

                }
                newImg.Dispose();
            }

            var imageResource = _currentEditor.BackgroundSelector.SelectedBackgroundImage;
            imageResource.Enabled = true;
            // The selected image is the default only when no composite was added.
            imageResource.IsDefault = resources.Count == 0;
            resources.Add(_currentEditor.BackgroundSelector.SelectedBackgroundImage);

            resources.Add(new LargerEditorPointSnapSizeResource(largerEditorPoint));

            // The designer receives the composite (if any), the selected image and the snap-size
            // flag.
            pluginEditShapes.SetResources(resources);
        }

        private void SwitchToRegionDefinition()
        {
            if (_currentState == State.RegionDefinition || (_currentEditor != null && _currentEditor.ComplexityLevel == ComplexityLevel.Basic))
                return;

            _currentState = State.RegionDefinition;
            SuspendLayout();

            buttonStep.Text = Translator.Tr("&Next") + " >";

            panelEditRectangle.Visible = false;
            advancedModelEditor.Visible = true;
            // The designer's post-processing choice is copied back to the expert editor.
            advancedModelEditor.PostProcessingMethod = pluginEditShapes.PostProcessingMethod;
            // The rectangle is saved to the parameters when leaving the rectangle step.
            UpdateRectangleParametersData();

            RefreshButtonsState();

            ResumeLayout(false);
            PerformLayout();
        }

        private void SwitchToRectangleDefinition()
        {
            if (_currentState == State.RectangleDefinition || (_currentEditor != null && _currentEditor.ComplexityLevel == ComplexityLevel.Basic))
                return;

            _currentState = State.RectangleDefinition;
            SuspendLayout();

            buttonStep.Text = "< " + Translator.Tr("&Prev");

            advancedModelEditor.Visible = false;
            panelEditRectangle.Visible = true;

            RefreshButtonsState();
            UpdateRectanglePluginData();

            pluginEditShapes.SuspendLayout();
            // User tools are cleared first, so entering the step repeatedly adds the bounding-box
            // button only once.
            pluginEditShapes.ClearUserTools();
            var setToRegionBounderiesButton = new ToolStripButton(Translator.Tr("Set Bounding Box"), Resources.view_mask_rect, (s, e) =>
            {
                // Replaces the designer's rectangle with the bounding box of the current region,
                // without writing to the parameters.
                pluginEditShapes.UpdateShapes(ModelManager.GetReferenceFrameData(TemplateRegionShape.RegionBoundingRectangle).asOptional(), "Rectangle2D*");
            })
            {
                ToolTipText = Translator.Tr("Set bounding box of template region as selection."),
                ImageScaling = ToolStripItemImageScaling.SizeToFit
            };
            pluginEditShapes.AddUserTool(setToRegionBounderiesButton);

            pluginEditShapes.PostProcessingMethod = _currentEditor.PostProcessingMethod;
            pluginEditShapes.CanChooseCoordinateSystem = false;
            pluginEditShapes.ResumeLayout(false);
            pluginEditShapes.PerformLayout();

            // Backgrounds are rebuilt on each entry so the composite shows the current region.
            SetBackgrounds();

            ResumeLayout(false);
            PerformLayout();
        }
        #endregion

        private void buttonStep_Click(object sender, EventArgs e)
        {
            // One button toggles between the two steps; its caption is set by the Switch methods.
            if (_currentState == State.RectangleDefinition)
            {
                SwitchToRegionDefinition();
            }
            else
            {
                SwitchToRectangleDefinition();
            }
        }
        #endregion

        /// <summary>
        /// The two steps of expert mode.
        /// </summary>
        private enum State
        {
            RegionDefinition,
            RectangleDefinition,
        }

        #region IThemeSupported
        public void SetTheme(Color foreColor, Color backColor, IconThemeSet iconTypes)
        {
            ThemeFormHelper.ChangeColors(this, foreColor, backColor);
            // The error label is set back to red after the theme recolours all controls.
            lblLastError.ForeColor = Color.Red;
        }

        #endregion

        #region disposing

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            if (disposing)
            {
                DisposeEdgesPath();

                if (_modelManager != null)
                {
                    _modelManager.Dispose();
                }

                // The shape designer is disposed here explicitly, together with the manager, the
                // edges and the wait form.
                pluginEditShapes.Dispose();

                if (_waitForm != null)
                {
                    _waitForm.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Both editors and the rectangle panel are docked to fill the same area; visibility
        /// decides which one is shown. OK and Cancel carry dialog results and act as the Accept and
        /// Cancel buttons.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditModelWindow));
            this.positionLabel = new System.Windows.Forms.Label();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.panelBottom = new System.Windows.Forms.Panel();
            this.helpButton = new System.Windows.Forms.PictureBox();
            this.buttonStep = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.lblLastError = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.panelEditRectangle = new System.Windows.Forms.Panel();
            this.pluginEditShapes = new ShapeDesigner();
            this.menuStripComplexLevel = new System.Windows.Forms.MenuStrip();
            this.levelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.basicToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.expertToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.basicModelEditor = new BasicModelEditor();
            this.advancedModelEditor = new AdvancedModelEditor();
            this.panelBottom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.helpButton)).BeginInit();
            this.panelEditRectangle.SuspendLayout();
            this.menuStripComplexLevel.SuspendLayout();
            this.SuspendLayout();
            // 
            // positionLabel
            // 
            this.positionLabel.AutoSize = true;
            this.positionLabel.Location = new System.Drawing.Point(53, 12);
            this.positionLabel.Name = "positionLabel";
            this.positionLabel.Size = new System.Drawing.Size(22, 13);
            this.positionLabel.TabIndex = 6;
            this.positionLabel.Text = "0;0";
            // 
            // panelBottom
            // 
            this.panelBottom.Controls.Add(this.helpButton);
            this.panelBottom.Controls.Add(this.buttonStep);
            this.panelBottom.Controls.Add(this.buttonCancel);
            this.panelBottom.Controls.Add(this.buttonOK);
            this.panelBottom.Controls.Add(this.positionLabel);
            this.panelBottom.Controls.Add(this.lblLastError);
            this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelBottom.Location = new System.Drawing.Point(0, 655);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.panelBottom.Size = new System.Drawing.Size(1006, 34);
            this.panelBottom.TabIndex = 0;
            // 
            // helpButton
            // 
            this.helpButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.helpButton.BackgroundImage = Resources.help_16px;
            this.helpButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.helpButton.Location = new System.Drawing.Point(5, 5);
            this.helpButton.Margin = new System.Windows.Forms.Padding(2);
            this.helpButton.Name = "helpButton";
            this.helpButton.Size = new System.Drawing.Size(16, 16);
            this.helpButton.TabIndex = 26;
            this.helpButton.TabStop = false;
            this.helpButton.Visible = false;
            // 
            // buttonStep
            // 
            this.buttonStep.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonStep.Location = new System.Drawing.Point(706, 6);
            this.buttonStep.Name = "buttonStep";
            this.buttonStep.Size = new System.Drawing.Size(94, 24);
            this.buttonStep.TabIndex = 0;
            this.buttonStep.Text = "&Next >";
            this.buttonStep.UseVisualStyleBackColor = true;
            this.buttonStep.Click += new System.EventHandler(this.buttonStep_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(906, 6);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(94, 24);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "&Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.ButtonCancelClick);
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(806, 6);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(94, 24);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "&OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.ButtonOkClick);
            // 
            // lblLastError
            // 
            this.lblLastError.AutoSize = true;
            this.lblLastError.ForeColor = System.Drawing.Color.Red;
            this.lblLastError.Location = new System.Drawing.Point(130, 12);
            this.lblLastError.Name = "lblLastError";
            this.lblLastError.Size = new System.Drawing.Size(52, 13);
            this.lblLastError.TabIndex = 3;
            this.lblLastError.Text = "Last Error";
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.Timer1Tick);
            // 
            // panelEditRectangle
            // 
            this.panelEditRectangle.Controls.Add(this.pluginEditShapes);
            this.panelEditRectangle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEditRectangle.Location = new System.Drawing.Point(0, 0);
            this.panelEditRectangle.Name = "panelEditRectangle";
            this.panelEditRectangle.Size = new System.Drawing.Size(1006, 655);
            this.panelEditRectangle.TabIndex = 0;
            this.panelEditRectangle.Visible = false;
            // 
            // pluginEditShapes
            // 
            this.pluginEditShapes.CanChooseCoordinateSystem = false;
            this.pluginEditShapes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pluginEditShapes.Location = new System.Drawing.Point(0, 0);
            this.pluginEditShapes.Message = "Step 1/2: Select a region containing characteristic edges of the object. For maximum performance this region should be as small as possible.";
            this.pluginEditShapes.MinimumSize = new System.Drawing.Size(630, 530);
            this.pluginEditShapes.Name = "pluginEditShapes";
            this.pluginEditShapes.Size = new System.Drawing.Size(1006, 655);
            this.pluginEditShapes.TabIndex = 19;
            // 
            // menuStripComplexLevel
            // 
            this.menuStripComplexLevel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.menuStripComplexLevel.BackColor = System.Drawing.SystemColors.Control;
            this.menuStripComplexLevel.Dock = System.Windows.Forms.DockStyle.None;
            this.menuStripComplexLevel.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.levelToolStripMenuItem});
            this.menuStripComplexLevel.Location = new System.Drawing.Point(922, 0);
            this.menuStripComplexLevel.Name = "menuStripComplexLevel";
            this.menuStripComplexLevel.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.menuStripComplexLevel.Size = new System.Drawing.Size(75, 24);
            this.menuStripComplexLevel.TabIndex = 20;
            this.menuStripComplexLevel.Text = "Complexity Level";
            this.menuStripComplexLevel.Visible = false;
            // 
            // levelToolStripMenuItem
            // 
            this.levelToolStripMenuItem.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.levelToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.basicToolStripMenuItem,
            this.expertToolStripMenuItem});
            this.levelToolStripMenuItem.Image = Resources.level_basic;
            this.levelToolStripMenuItem.Name = "levelToolStripMenuItem";
            this.levelToolStripMenuItem.Size = new System.Drawing.Size(67, 20);
            this.levelToolStripMenuItem.Text = "Expert";
            this.levelToolStripMenuItem.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // basicToolStripMenuItem
            // 
            this.basicToolStripMenuItem.Image = Resources.level_basic;
            this.basicToolStripMenuItem.Name = "basicToolStripMenuItem";
            this.basicToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.basicToolStripMenuItem.Text = "Basic";
            this.basicToolStripMenuItem.Click += new System.EventHandler(this.basicToolStripMenuItem_Click);
            // 
            // expertToolStripMenuItem
            // 
            this.expertToolStripMenuItem.Image = Resources.level_advanced;
            this.expertToolStripMenuItem.Name = "expertToolStripMenuItem";
            this.expertToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.expertToolStripMenuItem.Text = "Expert";
            this.expertToolStripMenuItem.Click += new System.EventHandler(this.expertToolStripMenuItem_Click);
            // 
            // basicModelEditor
            // 
            this.basicModelEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.basicModelEditor.Location = new System.Drawing.Point(0, 0);
            this.basicModelEditor.Name = "basicModelEditor";
            this.basicModelEditor.Size = new System.Drawing.Size(1006, 655);
            this.basicModelEditor.TabIndex = 20;
            // 
            // advancedModelEditor
            // 
            this.advancedModelEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.advancedModelEditor.Location = new System.Drawing.Point(0, 0);
            this.advancedModelEditor.Name = "advancedModelEditor";
            this.advancedModelEditor.Size = new System.Drawing.Size(1006, 655);
            this.advancedModelEditor.TabIndex = 0;
            // 
            // EditModelWindow
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(1006, 689);
            this.Controls.Add(this.menuStripComplexLevel);
            this.Controls.Add(this.basicModelEditor);
            this.Controls.Add(this.advancedModelEditor);
            this.Controls.Add(this.panelEditRectangle);
            this.Controls.Add(this.panelBottom);
            this.HelpButton = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStripComplexLevel;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(1000, 820);
            this.Name = "EditModelWindow";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Shown += new System.EventHandler(this.OnShown);
            this.panelBottom.ResumeLayout(false);
            this.panelBottom.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.helpButton)).EndInit();
            this.panelEditRectangle.ResumeLayout(false);
            this.menuStripComplexLevel.ResumeLayout(false);
            this.menuStripComplexLevel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
