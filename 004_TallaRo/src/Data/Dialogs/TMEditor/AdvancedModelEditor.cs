/*
 * A WinForms control for editing a model's template region drawn over a reference image. It has
 * two region layers: an editable primary layer, exposed as TemplateRegionShape, and a secondary
 * diagnostic overlay that DrawDiagnosticData paints. Initialize must run before Activate, because
 * Activate uses the properties data manager that Initialize creates. Activate first copies the
 * current parameters into the UI with undo recording suspended, then subscribes to parameter
 * events; Deactivate removes those same subscriptions. Edits made in the editor are exported into
 * Parameters.RegionData, and incoming RegionData is imported back unless it is the same instance
 * this control just exported.
 */
namespace TallaRo.Data.Dialogs.TMEditor
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    using BravaRex.Designers;

    using ZENLEVIO.Common;
    using ZENLEVIO.Controls;

    using TallaRo.Controls;
    using TallaRo.Data.Dialogs.RegionEditor;
    using TallaRo.Data.Dialogs.Tools;

    using WelreVio.Data;

    /// <summary>
    /// Always reports ComplexityLevel.Expert. The window works through the shared parameters object
    /// of the ModelManager passed to Initialize.
    /// </summary>
    internal class AdvancedModelEditor : UserControl, IModelEditorWindowBase
    {
        #region fields

        /// <summary>
        /// Null until Initialize runs, so handlers that need it return early or are not yet
        /// subscribed.
        /// </summary>
        private ModelManager _modelManager;
        private EditModelWindow _parentContainer;

        /// <summary>
        /// Created in Initialize; its handlers are attached in Activate and detached in Deactivate
        /// and Dispose.
        /// </summary>
        private PropertiesDataManager _propertiesDataManager;
        /// <summary>
        /// Holds the struct last exported from the region. ParametersOnRegionDataChanged compares
        /// it by reference so that the control's own export, echoed back through RegionData, is not
        /// imported again.
        /// </summary>
        private Garmetra.Struct _lastRegionData;

        /// <summary>
        /// Primary, editable layer at 0.5 transparency. It is resized to the reference image
        /// whenever the image data changes.
        /// </summary>
        private readonly RegionShape region;
        /// <summary>
        /// Secondary overlay at 0.8 transparency. Its bitmap is repainted by DrawDiagnosticData and
        /// cleared on every image change.
        /// </summary>
        private readonly RegionShape _diagPrevRegion;

        private ToolStripItem loadImageButton;

        /// <summary>
        /// Drawn as a static shape only while Parameters.ShowPoint is on.
        /// </summary>
        private BravaRex.Point2D? diagnosticPoint;

        #endregion

        private System.ComponentModel.IContainer components;
        private Label referenceImageLabel;
        internal BackgroundSelector backgroundSelector;        
        private Panel InfoHolder;
        private InfoMessage infoMessage;
        private Panel rightEditProperties;
        private PropertiesControl properties;
        private TableLayoutPanel tableLayoutPanel;
        private Panel RefreshPanel;
        private ProgressBar progressBar;
        private Label labelProgress;
        private Button buttonRefresh;
        private CheckBox checkBoxShowEdges;
        private CheckBox chbxUpdatePrevievs;
        public Panel backgroundSelectorHolder;
        private CheckBox checkBoxShowPoint;
        private RegionEditorControl regionEditorControl;

        #region .ctor

        /// <summary>
        /// Both layers start at 512×512, which is also the fallback size used when no valid image
        /// is loaded.
        /// </summary>
        public AdvancedModelEditor()
        {

            InitializeComponent();

            this.region = new RegionShape(512, 512) { Size = new Size(512, 512) };
            this.region.SetLayerTransparency(0.5f);

            this._diagPrevRegion = new RegionShape(512, 512) { Size = new Size(512, 512) };
            this._diagPrevRegion.SetLayerTransparency(0.8f);

            this.properties.Manager[ColumnName.Value].Width = HighDPIHelper.Rescale(160);
            this.properties.HideColumn(ColumnName.Type);

            this.properties.DisabledHeaderMenu = true;
            this.properties.HidingDisabled = true;

            // Undo recording is suspended while the layers are replaced and the canvas is fitted,
            // so this setup does not become an undo step.
            this.regionEditorControl.SuspendUndoChanges();
            this.regionEditorControl.RemoveAllLayers();
            this.regionEditorControl.AddSecondaryLayer(_diagPrevRegion);
            this.regionEditorControl.AddPrimaryLayer(region);

            this.regionEditorControl.InvalidateCanvas();
            this.regionEditorControl.AdjustCanvas(RegionEditorControl.AdjustmentType.Region);
            this.regionEditorControl.ResumeUndoChanges(false);

            this.InsertLoadImageButton();

            // All three editor events go to one handler, so drawing, undo/redo and direct
            // modifications each re-export the region into the parameters.
            this.regionEditorControl.RegionEditorDataChanged += this.RegionRegionEditorControlOnRegionRegionEditorDataChanged;
            this.regionEditorControl.RegionEditorUndoStateChanged += this.RegionRegionEditorControlOnRegionRegionEditorDataChanged;
            this.regionEditorControl.RegionEditorRegionModified += this.RegionRegionEditorControlOnRegionRegionEditorDataChanged;

            this.regionEditorControl.InitializeTools();
        }

        /// <summary>
        /// Creates a separator and a text-only button and appends them to the editor's tool strip.
        /// Translate and LoadImageButtonVisible dereference loadImageButton, so this has to run
        /// first; the constructor calls it.
        /// </summary>
        public void InsertLoadImageButton()
        {
            var spacer = new ToolStripSeparator();
            spacer.Name = "toolStripSeparator3";
            spacer.Size = new System.Drawing.Size(6, 42);

            this.loadImageButton = new ToolStripButton();
            this.loadImageButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.loadImageButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.loadImageButton.Name = "loadImageButton";
            this.loadImageButton.Size = new System.Drawing.Size(82, 39);
            this.loadImageButton.Text = "Load Image...";
            this.loadImageButton.Click += this.loadImageBtn_Click;

            this.regionEditorControl.InsertToolStripItem(spacer);
            this.regionEditorControl.InsertToolStripItem(this.loadImageButton);
        }

        #endregion

        #region IModelEditorWindowBase Members
        /// <summary>
        /// Stores the manager and parent, builds the properties binding, applies localized texts
        /// and selects the rectangle creator as the starting tool.
        /// </summary>
        public void Initialize(ModelManager modelManager, EditModelWindow parentContainer)
        {
            this._modelManager = modelManager;
            this._parentContainer = parentContainer;
            this._propertiesDataManager = new PropertiesDataManager(this._modelManager, this.properties);

            // Gray models have no edge preview, so the edges checkbox and the refresh/progress row
            // are hidden.
            if (this._modelManager.Parameters.ModelType == ModelType.GrayModel)
            {
                this.checkBoxShowEdges.Visible = false;
                this.RefreshPanel.Visible = false;
            }

            // Translate reads ModelType, so it must come after _modelManager is assigned.
            this.Translate();
            this.regionEditorControl.SelectTool(typeof(RegionRectangleCreatorTool));
        }
        /// <summary>
        /// Each Activate must be paired with a Deactivate: += adds a handler again even if it is
        /// already attached, and the handlers would then run twice per event.
        /// </summary>
        public void Activate()
        {
            try
            {
                // The handlers are called directly with dummy arguments to copy the current state
                // into the UI. Undo recording is suspended meanwhile, so this initial sync is not
                // recorded.
                this.regionEditorControl.SuspendUndoChanges();

                this._propertiesDataManager.UpdateProperties(null, null);
                this.ParametersOnImageDataChanged(this, EventArgs.Empty);
                this.ParametersOnRegionDataChanged(this, EventArgs.Empty);
                this.ShowEdgesChanged(this, EventArgs.Empty);
                this.ShowPointChanged(this, EventArgs.Empty);
            }
            finally
            {
                regionEditorControl.ResumeUndoChanges(false);
            }

            this._modelManager.Parameters.PropertiesDataChanged += this._propertiesDataManager.UpdateProperties;
            this.properties.PropertyChanged += this._propertiesDataManager.DataChanged;

            this.Parameters.PreviewImageDataChanged += this.RefreshBackgroundImage;
            this.Parameters.ImageDataChanged += this.ParametersOnImageDataChanged;
            this.Parameters.RegionDataChanged += this.ParametersOnRegionDataChanged;
            this.Parameters.EdgesPreviewSettingChanged += this.ShowEdgesChanged;
            this.Parameters.ShowPointSettingsChanged += this.ShowPointChanged;
            this.Parameters.UpdatePreviewsSettingChanged += this.UpdatePreviewChanged;

            this.regionEditorControl.SetActive(true);
        }
        /// <summary>
        /// Removes exactly the handlers Activate added, then lets the editor close its plugins and
        /// marks it inactive.
        /// </summary>
        public void Deactivate()
        {
            this.Parameters.PropertiesDataChanged -= this._propertiesDataManager.UpdateProperties;
            this.properties.PropertyChanged -= this._propertiesDataManager.DataChanged;

            this.Parameters.PreviewImageDataChanged -= this.RefreshBackgroundImage;
            this.Parameters.ImageDataChanged -= this.ParametersOnImageDataChanged;
            this.Parameters.RegionDataChanged -= this.ParametersOnRegionDataChanged;
            this.Parameters.EdgesPreviewSettingChanged -= this.ShowEdgesChanged;
            this.Parameters.ShowPointSettingsChanged -= this.ShowPointChanged;
            this.Parameters.UpdatePreviewsSettingChanged -= this.UpdatePreviewChanged;

            this.regionEditorControl.TryDeactivatePlugins();
            this.regionEditorControl.SetActive(false);
        }
        /// <summary>
        /// A null argument leaves that part unchanged. For example, (40, null) sets the bar to 40
        /// and the label to "40%" and keeps the button caption. The bar keeps the WinForms default
        /// range of 0 to 100, and values outside that range throw.
        /// </summary>
        public void UpdateProgressBarValue(int? value, string text)
        {
            if (value != null)
            {
                this.progressBar.Value = value.Value;
                this.labelProgress.Text = $@"{value.Value}%";
            }

            if (text != null)
            {
                this.buttonRefresh.Text = text;
            }
        }

        public PostProcessingMethod PostProcessingMethod
        {
            get
            {
                return this.regionEditorControl.PostProcessingMethod;
            }
            set
            {
                this.regionEditorControl.PostProcessingMethod = value;
            }
        }
        public ComplexityLevel ComplexityLevel
        {
            get { return ComplexityLevel.Expert; }
        }
        public RegionShape TemplateRegionShape
        {
            get
            {
                return this.region;
            }
        }
        public ParametersManager Parameters
        {
            get
            {
                return this._modelManager.Parameters;
            }
        }
        /// <summary>
        /// The setter redraws static shapes immediately. Setting null removes the marker.
        /// </summary>
        public BravaRex.Point2D? DiagnosticPoint
        {
            get
            {
                return this.diagnosticPoint;
            }
            set
            {
                this.diagnosticPoint = value;
                this.UpdateStaticShapes();
            }
        }
        /// <summary>
        /// Does nothing before Initialize. The parameters are deserialized and the stored image is
        /// shown as the front "Saved Image" entry, replacing any earlier entry with that caption,
        /// all while undo recording is suspended.
        /// </summary>
        public void LoadParameters(byte[] data)
        {
            if (this._modelManager == null)
            {
                return;
            }

            this.regionEditorControl.SuspendUndoChanges();
            try
            {
                this._modelManager.Parameters.Deserialize(data);
                
                var img = new BackgroundImageResource
                {
                    Image = this._modelManager.Parameters.ImageData,
                    Caption = Translator.Tr("Saved Image"),
                    Source = DataResourceSourceType.File
                };
                this.backgroundSelector.Remove(item => item.BackgroundImage.Caption == "Saved Image");
                this.backgroundSelector.AddImage(img, BackgroundSelector.ImagePosition.Front);
                this.backgroundSelector.SelectedBackgroundImage = img;

                this.regionEditorControl.InvalidateCanvas();
                this.regionEditorControl.OnRegionEditorDataChanged();
                this.regionEditorControl.InitializeBrushSize();
            }
            finally
            {
                this.regionEditorControl.ResumeUndoChanges(false);

            }

             // Pushed only after recording resumes, so the loaded background becomes an undo step.
             this.regionEditorControl.PushUndoableChange(new PreviewImageUndo(this, this.backgroundSelector.SelectedBackgroundImage));
        }

        public void SetLargerEditorPointSnapSize(bool larger)
        {
            this.regionEditorControl.SetLargerEditorPointSnapSize(larger);
        }
        public BravaRex.Image Image
        {
            get
            {
                return this.regionEditorControl.GetBackground();
            }
        }
        public BackgroundSelector BackgroundSelector
        {
            get
            {
                return this.backgroundSelector;
            }
        }

        /// <summary>
        /// Toggles the button created by InsertLoadImageButton.
        /// </summary>
        public bool LoadImageButtonVisible
        {
            get { return this.loadImageButton.Visible; }
            set { this.loadImageButton.Visible = value; }
        }
        /// <summary>
        /// Write-only; it hides or shows the whole panel that holds the step message.
        /// </summary>
        public bool DisplayInfoMessage
        {
            set { this.InfoHolder.Visible = value; }
        }
        #endregion

        #region event handlers

        /// <summary>
        /// Sets the edge-based step message by default and replaces it with the pixel-pattern
        /// message for gray models.
        /// </summary>
        private void Translate()
        {
            this.referenceImageLabel.Text = Translator.Tr("Reference image") + @":";
            this.infoMessage.Message =
                    Translator.Tr(
                        "Step 1/2: Select a region containing characteristic edges of the object. For maximum performance this region should be as small as possible.");

            if (this._modelManager.Parameters.ModelType == ModelType.GrayModel)
            {
                this.infoMessage.Message =
                        Translator.Tr(
                            "Step 1/2: Select a region containing characteristic pixel patterns of the object. For maximum performance this region should be as small as possible.");
            }

            this.loadImageButton.Text = Translator.Tr("Load Image...");

            this.chbxUpdatePrevievs.Text = Translator.Tr("Update preview after each modification");
            this.checkBoxShowEdges.Text = Translator.Tr("Show edges");
            this.checkBoxShowPoint.Text = Translator.Tr("Show object center");
            this.buttonRefresh.Text = Translator.Tr("Refresh");
        }
        
        public void SetBackgrounds(IEnumerable<BackgroundImageResource> images, bool selectDefault)
        {
            this.backgroundSelector.AddImages(images, selectDefault, true);
        }
        public BackgroundImageResource GetUsedBackgroundImage()
        {
            return this.backgroundSelector.SelectedBackgroundImage;
        }
        public void ClearBackgroundImages()
        {
            this.backgroundSelector.Clear(false);
        }

        /// <summary>
        /// Records the outgoing image as an undo step before the switch, but only while the current
        /// index is below the item count. For example, an empty selector (0 items, index 0) pushes
        /// nothing.
        /// </summary>
        private void backgroundSelector_BeforeSelectedBackgroundChanged(object sender, EventArgs e)
        {
            if (this.backgroundSelector.SelectedIndex < this.backgroundSelector.ItemCount)
            {
                this.regionEditorControl.PushUndoableChange(new PreviewImageUndo(this, this.backgroundSelector.SelectedBackgroundImage));
            }
        }

        /// <summary>
        /// Copies the newly selected image into the parameters and ends any active shape
        /// modification.
        /// </summary>
        private void backgroundSelector_SelectedBackgroundChanged(object sender, EventArgs e)
        {
            this._modelManager.Parameters.ImageData = this.backgroundSelector.SelectedBackgroundImage.Image;
            this.regionEditorControl.DeactivateShapeModifierTool();
        }

        /// <summary>
        /// Smooths the stored image into a temporary image. With no image data, or an invalid
        /// result, both layers fall back to 512×512; otherwise they take the image's size, so a
        /// 1280×1024 image gives 1280×1024 layers.
        /// </summary>
        private void ParametersOnImageDataChanged(object sender, EventArgs eventArgs)
        {
            using (var image = new BravaRex.Image())
			{
                if (this._modelManager.Parameters.ImageData != null)
                {
                    this._modelManager.SmoothModelImage(this._modelManager.Parameters.ImageData, image);
                }

                var regionCameraSize = new Size(512, 512);
                if (image.Valid)
                {
                    regionCameraSize = new Size(image.Width, image.Height);
                }

                try
                {
                    this.regionEditorControl.SuspendUndoChanges();

                    this._diagPrevRegion.Size = regionCameraSize;
                    this.region.Size = regionCameraSize;
                    // The old diagnostic overlay no longer matches the new image, so it is wiped.
                    this._diagPrevRegion.Clear();
                }
                finally
                {
                    this.regionEditorControl.ResumeUndoChanges(false);
                }

                this.regionEditorControl.SetBackground(image, false, true);
                // With an empty selector there is no image to record, so no undo step is pushed.
                if (this.backgroundSelector.ItemCount > 0)
                {
                    this.regionEditorControl.PushUndoableChange(new PreviewImageUndo(this, this.backgroundSelector.SelectedBackgroundImage));
                }
                // Redo entries from before the image change are discarded.
                if (this.regionEditorControl.CanRedo)
                {
                    this.regionEditorControl.ResetUndo();
                }
            }
        }
        /// <summary>
        /// The canvas is invalidated even when the import is skipped, so a change the control made
        /// itself still repaints.
        /// </summary>
        private void ParametersOnRegionDataChanged(object sender, EventArgs eventArgs)
        {
            if (!ReferenceEquals(this._lastRegionData, this._modelManager.Parameters.RegionData))
            {
                this.TemplateRegionShape.Import(this._modelManager.Parameters.RegionData);
            }
            this.regionEditorControl.InvalidateCanvas();
        }
        /// <summary>
        /// Swaps only the background. Unlike ParametersOnImageDataChanged, it does not resize the
        /// layers or touch undo history. With no image data, an empty image is passed.
        /// </summary>
        private void RefreshBackgroundImage(object sender, EventArgs e)
        {
            using (var image = new BravaRex.Image())
            {
                if (this._modelManager.Parameters.ImageData != null)
                {
                    // refresh preview
                    this._modelManager.SmoothModelImage(this._modelManager.Parameters.ImageData, image);
                }

                this.regionEditorControl.SetBackground(image, false, false);
            }
        }

        private void ShowEdgesChanged(object sender, EventArgs e)
        {
            // The comparison stops a loop: setting Checked raises CheckedChanged, which writes
            // ShowEdges back to the parameters.
            if (this.checkBoxShowEdges != null && this.checkBoxShowEdges.Checked != this._modelManager.Parameters.ShowEdges)
            {
                this.checkBoxShowEdges.Checked = this._modelManager.Parameters.ShowEdges;
            }
        }
        private void ShowPointChanged(object sender, EventArgs e)
        {
            if (this.checkBoxShowPoint != null && this.checkBoxShowPoint.Checked != this._modelManager.Parameters.ShowPoint)
            {
                this.checkBoxShowPoint.Checked = this._modelManager.Parameters.ShowPoint;
            }

            // Runs even when the checkbox is already in sync, so the marker always follows
            // ShowPoint.
            this.UpdateStaticShapes();
            this.regionEditorControl.InvalidateCanvas();
        }

        /// <summary>
        /// Clears before adding, so turning ShowPoint off or setting DiagnosticPoint to null
        /// removes the marker.
        /// </summary>
        private void UpdateStaticShapes()
        {
            this.regionEditorControl.ClearStaticShapes();

            if (this.Parameters.ShowPoint)
            {
                if (this.DiagnosticPoint != null)
                {
                    this.regionEditorControl.AddStaticShape(this.DiagnosticPoint.Value);
                }
            }
        }

        private void UpdatePreviewChanged(object sender, EventArgs e)
        {
            // No guard is needed here: CheckBox raises CheckedChanged only when the value actually
            // changes, so writing the same value back stops there.
            this.chbxUpdatePrevievs.Checked = this._modelManager.Parameters.UpdatePreviewsAfterModification;
        }

        private void RegionRegionEditorControlOnRegionRegionEditorDataChanged(object sender, EventArgs e)
        {
            // Editor events can fire before Initialize; those are ignored because there are no
            // parameters to write to yet.
            if (this.region == null || this._modelManager == null)
                return;

            // Stored before the assignment below, so the RegionDataChanged handler it triggers
            // recognizes this instance by reference.
            this._lastRegionData = this.region.ExportData().asStruct();

            if (this._lastRegionData != null)
            {
                this.Parameters.RegionData = _lastRegionData;
            }
        }

        /// <summary>
        /// These three handlers push checkbox state into the parameters; the matching *Changed
        /// handlers carry changes the other way.
        /// </summary>
        private void chbxUpdatePrevievs_CheckedChanged(object sender, EventArgs e)
        {
            this.Parameters.UpdatePreviewsAfterModification = this.chbxUpdatePrevievs.Checked;
        }

        private void checkBoxShowEdges_CheckedChanged(object sender, EventArgs e)
        {
            this.Parameters.ShowEdges = this.checkBoxShowEdges.Checked;
        }

        private void checkBoxShowPoint_CheckedChanged(object sender, EventArgs e)
        {
            this.Parameters.ShowPoint = this.checkBoxShowPoint.Checked;
        }

        /// <summary>
        /// Every call clears the overlay to transparent. Edges are drawn only when ShowEdges is on
        /// and edges is not null, so passing null simply erases the overlay.
        /// </summary>
        public void DrawDiagnosticData(IEnumerable<BravaRex.Path> edges)
        {
            using (var g = Graphics.FromImage(this._diagPrevRegion.Bitmap))
            {
                g.Clear(Color.Transparent);

                if (this._modelManager.Parameters.ShowEdges && edges != null)
                {
                    ModelEditorHelperClass.DrawEdges(g, edges);
                }
            }
            this.regionEditorControl.InvalidateCanvas();
        }

        private void AdvancedModelEditor_SizeChanged(object sender, EventArgs e)
        {
            var panelSize = this.tableLayoutPanel.Size;
            // The grid gets the space above the checkbox table, capped at 348 rescaled for DPI.
            // For example, a 495-pixel panel with a 123-pixel table leaves 372, and the cap of 348
            // wins when Rescale leaves 348 unchanged.
            this.properties.Size = new Size(this.properties.Size.Width, Math.Min(this.rightEditProperties.Size.Height - panelSize.Height, HighDPIHelper.Rescale(348)));
            // Every resize also switches the editor to the pan tool.
            this.regionEditorControl.SelectTool(typeof(RegionPanTool));
        }
        
        private void loadImageBtn_Click(object sender, EventArgs e)
        {
            // When the helper returns null, the selector is left unchanged.
            var img = ModelEditorHelperClass.LoadImage(this, this.backgroundSelector);
            if (img != null)
            {
                this.backgroundSelector.AddImage(img, BackgroundSelector.ImagePosition.Front);
                this.backgroundSelector.SelectedBackgroundImage = img;
            }
        }

        private void buttonRefresh_Click(object sender, EventArgs e)
        {
            // Forwards to the parent window, so it depends on Initialize having set
            // _parentContainer.
            this._parentContainer.ButtonRefreshClick(sender, e);
        }

        public void ClearEditingTool()
        {
            this.regionEditorControl.ClearEditingTool();
        }
        public void ClearHistory()
        {
            this.regionEditorControl.ResetUndo();
        }
        #endregion
        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Grid handlers are detached only on an explicit dispose with components present. The
            // region and the editor's background are disposed regardless of the disposing flag.
            if (disposing && (components != null))
            {
                components.Dispose();

                // Guarded because Initialize, which creates the data manager, may never have run.
                if (_propertiesDataManager != null)
                {
                    this._modelManager.Parameters.PropertiesDataChanged -= this._propertiesDataManager.UpdateProperties;
                    this.properties.PropertyChanged -= this._propertiesDataManager.DataChanged;
                }
            }

            this.region?.Dispose();

            this.regionEditorControl?.GetBackground()?.Dispose();
            this.regionEditorControl?.Dispose();

            base.Dispose(disposing);
        }
        /// <summary>
        /// Designer layout: the editor fills the space left by the image strip and info row at the
        /// top and a fixed 281-pixel right column. All three checkboxes start checked.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.backgroundSelectorHolder = new Panel();
            this.backgroundSelector = new BackgroundSelector();
            this.referenceImageLabel = new Label();
            this.InfoHolder = new Panel();
            this.infoMessage = new InfoMessage();
            this.rightEditProperties = new Panel();
            this.tableLayoutPanel = new TableLayoutPanel();
            this.checkBoxShowPoint = new CheckBox();
            this.RefreshPanel = new Panel();
            this.progressBar = new ProgressBar();
            this.labelProgress = new Label();
            this.buttonRefresh = new Button();
            this.chbxUpdatePrevievs = new CheckBox();
            this.checkBoxShowEdges = new CheckBox();
            this.properties = new PropertiesControl();
            this.regionEditorControl = new RegionEditorControl();
            this.backgroundSelectorHolder.SuspendLayout();
            this.InfoHolder.SuspendLayout();
            this.rightEditProperties.SuspendLayout();
            this.tableLayoutPanel.SuspendLayout();
            this.RefreshPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // backgroundSelectorHolder
            // 
            this.backgroundSelectorHolder.Controls.Add(this.backgroundSelector);
            this.backgroundSelectorHolder.Controls.Add(this.referenceImageLabel);
            this.backgroundSelectorHolder.Dock = DockStyle.Top;
            this.backgroundSelectorHolder.Location = new Point(0, 0);
            this.backgroundSelectorHolder.Name = "backgroundSelectorHolder";
            this.backgroundSelectorHolder.Padding = new Padding(8, 3, 8, 8);
            this.backgroundSelectorHolder.Size = new Size(1000, 102);
            this.backgroundSelectorHolder.TabIndex = 1;
            // 
            // backgroundSelector
            // 
            this.backgroundSelector.BackColor = SystemColors.Window;
            this.backgroundSelector.Dock = DockStyle.Fill;
            this.backgroundSelector.Location = new Point(8, 24);
            this.backgroundSelector.Name = "backgroundSelector";
            this.backgroundSelector.Size = new Size(984, 70);
            this.backgroundSelector.TabIndex = 7;
            this.backgroundSelector.Text = "backgroundSelector";
            this.backgroundSelector.SelectedBackgroundChanged += this.backgroundSelector_SelectedBackgroundChanged;
            this.backgroundSelector.BeforeSelectedBackgroundChanged += this.backgroundSelector_BeforeSelectedBackgroundChanged;
            // 
            // referenceImageLabel
            // 
            this.referenceImageLabel.AutoSize = true;
            this.referenceImageLabel.Dock = DockStyle.Top;
            this.referenceImageLabel.Location = new Point(8, 3);
            this.referenceImageLabel.Name = "referenceImageLabel";
            this.referenceImageLabel.Padding = new Padding(0, 5, 0, 3);
            this.referenceImageLabel.Size = new Size(91, 21);
            this.referenceImageLabel.TabIndex = 8;
            this.referenceImageLabel.Text = "Reference image:";
            // 
            // InfoHolder
            // 
            this.InfoHolder.AutoSize = true;
            this.InfoHolder.Controls.Add(this.infoMessage);
            this.InfoHolder.Dock = DockStyle.Top;
            this.InfoHolder.Location = new Point(0, 102);
            this.InfoHolder.Margin = new Padding(0);
            this.InfoHolder.Name = "InfoHolder";
            this.InfoHolder.Size = new Size(1000, 37);
            this.InfoHolder.TabIndex = 3;
            // 
            // infoMessage
            // 
            this.infoMessage.AutoScroll = true;
            this.infoMessage.AutoSize = true;
            this.infoMessage.Dock = DockStyle.Top;
            this.infoMessage.Location = new Point(0, 0);
            this.infoMessage.Message = "Step 1/2";
            this.infoMessage.Name = "infoMessage";
            this.infoMessage.Size = new Size(1000, 37);
            this.infoMessage.TabIndex = 2;
            // 
            // rightEditProperties
            // 
            this.rightEditProperties.AutoSize = true;
            this.rightEditProperties.Controls.Add(this.tableLayoutPanel);
            this.rightEditProperties.Controls.Add(this.properties);
            this.rightEditProperties.Dock = DockStyle.Right;
            this.rightEditProperties.Location = new Point(665, 0);
            this.rightEditProperties.MaximumSize = new Size(281, 530);
            this.rightEditProperties.MinimumSize = new Size(281, 0);
            this.rightEditProperties.Name = "rightEditProperties";
            this.rightEditProperties.Size = new Size(281, 495);
            this.rightEditProperties.TabIndex = 1;
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 1;
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel.Controls.Add(this.checkBoxShowPoint, 0, 3);
            this.tableLayoutPanel.Controls.Add(this.RefreshPanel, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.chbxUpdatePrevievs, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.checkBoxShowEdges, 0, 2);
            this.tableLayoutPanel.Dock = DockStyle.Top;
            this.tableLayoutPanel.Location = new Point(0, 348);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 5;
            this.tableLayoutPanel.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 17F));
            this.tableLayoutPanel.Size = new Size(281, 123);
            this.tableLayoutPanel.TabIndex = 30;
            // 
            // checkBoxShowPoint
            // 
            this.checkBoxShowPoint.AutoSize = true;
            this.checkBoxShowPoint.Checked = true;
            this.checkBoxShowPoint.CheckState = CheckState.Checked;
            this.checkBoxShowPoint.Location = new Point(3, 84);
            this.checkBoxShowPoint.Name = "checkBoxShowPoint";
            this.checkBoxShowPoint.Size = new Size(118, 17);
            this.checkBoxShowPoint.TabIndex = 31;
            this.checkBoxShowPoint.Text = "Show object center";
            this.checkBoxShowPoint.UseVisualStyleBackColor = true;
            this.checkBoxShowPoint.CheckedChanged += this.checkBoxShowPoint_CheckedChanged;
            // 
            // RefreshPanel
            // 
            this.RefreshPanel.AutoSize = true;
            this.RefreshPanel.Controls.Add(this.progressBar);
            this.RefreshPanel.Controls.Add(this.labelProgress);
            this.RefreshPanel.Controls.Add(this.buttonRefresh);
            this.RefreshPanel.Dock = DockStyle.Fill;
            this.RefreshPanel.Location = new Point(3, 3);
            this.RefreshPanel.Name = "RefreshPanel";
            this.RefreshPanel.Size = new Size(275, 29);
            // 
            // progressBar
            // 
            this.progressBar.Location = new Point(3, 3);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new Size(130, 23);
            this.progressBar.Style = ProgressBarStyle.Continuous;
            this.progressBar.TabIndex = 26;
            // 
            // labelProgress
            // 
            this.labelProgress.AutoSize = true;
            this.labelProgress.Font = new Font("Microsoft Sans Serif", 14F, FontStyle.Regular, GraphicsUnit.Point, 238);
            this.labelProgress.Location = new Point(142, 3);
            this.labelProgress.Name = "labelProgress";
            this.labelProgress.Size = new Size(35, 24);
            this.labelProgress.TabIndex = 27;
            this.labelProgress.Text = "0%";
            // 
            // buttonRefresh
            // 
            this.buttonRefresh.Location = new Point(197, 3);
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Size = new Size(75, 23);
            this.buttonRefresh.TabIndex = 22;
            this.buttonRefresh.Text = "&Refresh";
            this.buttonRefresh.UseVisualStyleBackColor = true;
            this.buttonRefresh.Click += this.buttonRefresh_Click;
            // 
            // chbxUpdatePrevievs
            // 
            this.chbxUpdatePrevievs.AutoSize = true;
            this.chbxUpdatePrevievs.Checked = true;
            this.chbxUpdatePrevievs.CheckState = CheckState.Checked;
            this.chbxUpdatePrevievs.Location = new Point(3, 38);
            this.chbxUpdatePrevievs.Name = "chbxUpdatePrevievs";
            this.chbxUpdatePrevievs.Size = new Size(211, 17);
            this.chbxUpdatePrevievs.TabIndex = 25;
            this.chbxUpdatePrevievs.Text = "Update preview after each modification";
            this.chbxUpdatePrevievs.UseVisualStyleBackColor = true;
            this.chbxUpdatePrevievs.CheckedChanged += this.chbxUpdatePrevievs_CheckedChanged;
            // 
            // checkBoxShowEdges
            // 
            this.checkBoxShowEdges.AutoSize = true;
            this.checkBoxShowEdges.Checked = true;
            this.checkBoxShowEdges.CheckState = CheckState.Checked;
            this.checkBoxShowEdges.Location = new Point(3, 61);
            this.checkBoxShowEdges.Name = "checkBoxShowEdges";
            this.checkBoxShowEdges.Size = new Size(85, 17);
            this.checkBoxShowEdges.TabIndex = 28;
            this.checkBoxShowEdges.Text = "Show edges";
            this.checkBoxShowEdges.UseVisualStyleBackColor = true;
            this.checkBoxShowEdges.CheckedChanged += this.checkBoxShowEdges_CheckedChanged;
            // 
            // properties
            // 
            this.properties.AllowDrop = true;
            this.properties.BackColor = SystemColors.Window;
            this.properties.ContextMenuDisabled = false;
            this.properties.Dock = DockStyle.Top;
            this.properties.DrawBorder = false;
            this.properties.DetailedTypeInfoInHelp = false;
            this.properties.HidingDisabled = true;
            this.properties.HighlightOddRows = false;
            this.properties.ImageProvider = null;
            this.properties.ContextHelpVisible = true;
            this.properties.Location = new Point(0, 0);
            this.properties.Margin = new Padding(4);
            this.properties.Name = "properties";
            this.properties.ScrollbarValue = 0;
            this.properties.HelpButtonVisible = false;
            this.properties.SimpleTooltips = false;
            this.properties.Size = new Size(281, 348);
            this.properties.TabIndex = 1;
            // 
            // regionEditorControl
            // 
            this.regionEditorControl.Dock = DockStyle.Fill;
            this.regionEditorControl.Name = "regionEditorControl";
            this.regionEditorControl.AutoSize = true;
            this.regionEditorControl.IsRegionFrameEditable = false;
            this.regionEditorControl.CoordinateSystemVisible = false;
            // 
            // AdvancedModelEditor
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.regionEditorControl);
            this.Controls.Add(this.rightEditProperties);
            this.Controls.Add(this.InfoHolder);
            this.Controls.Add(this.backgroundSelectorHolder);
            this.Name = "AdvancedModelEditor";
            this.Size = new Size(1000, 676);
            this.SizeChanged += this.AdvancedModelEditor_SizeChanged;
            this.backgroundSelectorHolder.ResumeLayout(false);
            this.backgroundSelectorHolder.PerformLayout();
            this.InfoHolder.ResumeLayout(false);
            this.InfoHolder.PerformLayout();
            this.rightEditProperties.ResumeLayout(false);
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.RefreshPanel.ResumeLayout(false);
            this.RefreshPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
