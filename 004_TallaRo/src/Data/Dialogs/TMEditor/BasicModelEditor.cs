/*
 * Lets the user mark one template rectangle on a canvas over a smoothed reference image and writes
 * the result into the shared parameters of a ModelManager. Initialize must run before Activate or
 * any other member that touches Parameters, because Parameters reads straight through
 * _modelManager. Activate loads defaults, image and reference frame, then subscribes to parameter
 * events; Deactivate removes the same handlers. Rectangle edits flow through RectOnChanged, which
 * rebuilds the region layer, then RegionEditorDataChanged, which pushes RegionData and
 * ReferenceFrame. _lastRegionData lets ParametersOnRegionDataChanged skip re-importing the region
 * this control wrote itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Controls;
using TallaRo.Data.Dialogs.Tools;
using TallaRo.Shapes;
using WelreVio.Data;
using Rectangle = TallaRo.Shapes.Rectangle;

namespace TallaRo.Data.Dialogs.TMEditor
{
    internal partial class BasicModelEditor : UserControl, IModelEditorWindowBase
    {
        /// <summary>
        /// Operations
        /// </summary>
        private ModelManager _modelManager;
        /// <summary>
        /// Set in Initialize and read only by SetPositionLabelText, so mouse moves over the canvas
        /// before Initialize would dereference null.
        /// </summary>
        private EditModelWindow _parentContainer;
        /// <summary>
        /// The region struct this control last wrote to Parameters.RegionData; it is compared
        /// against incoming region changes to avoid importing its own output again.
        /// </summary>
        private Garmetra.Struct _lastRegionData;
        /// <summary>
        /// Shapes on canvas
        /// </summary>
        private readonly RegionShape _templateRegionShape;
        /// <summary>
        /// Overlay layer whose bitmap DrawDiagnosticData repaints; it is sized together with the
        /// template layer whenever the image size changes.
        /// </summary>
        private readonly RegionShape _diagPrevRegion;
        /// <summary>
        /// Holds the rectangle shapes and their undo history; the Finished handler replaces index 0
        /// when a shape exists, and LoadReferenceFrameRegion clears before adding, so both paths
        /// leave one rectangle.
        /// </summary>
        private readonly ShapesManager _shapesManager;
        /// <summary>
        /// True only between Activate and Deactivate; undo-state changes push region data only
        /// while it is set, so the ResetUndo in Activate runs before it is set and pushes nothing.
        /// </summary>
        private bool _active;

        public BasicModelEditor()
        {
            InitializeComponent();

            // Tool icons are scaled for the current DPI; the Dispose method in the designer
            // partial disposes these images.
            this.editTool.Image = HighDPIHelper.ScaleImage(Data.Dialogs.Properties.Resources.Arrow);
            this.zoomToolButton.Image = HighDPIHelper.ScaleImage(Data.Dialogs.Properties.Resources.view_zoom);
            this.rectToolButton.Image = HighDPIHelper.ScaleImage(Data.Dialogs.Properties.Resources.Rectangle);
            this.panToolButton.Image = HighDPIHelper.ScaleImage(Data.Dialogs.Properties.Resources.openedHand);
            this.toolStrip.ImageScalingSize = HighDPIHelper.Rescale(new Size(16, 16));

            _active = false;
            // 512 x 512 is the fallback size also used by AssignNewSize and ImageDataChanged when
            // no valid image is loaded.
            _templateRegionShape = new RegionShape(512, 512)
            {
                Size = new Size(512, 512)
            };
            _templateRegionShape.SetLayerTransparency(0.5f);

            _diagPrevRegion = new RegionShape(512, 512)
            {
                Size = new Size(512, 512)
            };
            _diagPrevRegion.SetLayerTransparency(0.8f);

            // Created before InitializeTools because the edit tool and its bounding-box modifier
            // are built from this manager.
            _shapesManager = new ShapesManager(canvas);
            _shapesManager.ShapeSetChanged += ShapesManagerOnShapeSetChanged;
            _shapesManager.CanUndoChanged += shapeManager_CanUndoRedoChanged;
            _shapesManager.CanRedoChanged += shapeManager_CanUndoRedoChanged;

            postProcessingSelector.SelectedMethodChanged += () =>
            {
                canvas.PostProcessingMethod = postProcessingSelector.SelectedMethod;
            };

            // Layer setup is done with undo recording suspended so it cannot be undone as a user
            // edit.
            canvas.SuspendUndoChanges();
            canvas.RemoveAllLayers();
            // The template layer is added first and made current, so region edits land on it and
            // not on the diagnostic overlay.
            canvas.AddLayer(_templateRegionShape, true);
            canvas.AddLayer(_diagPrevRegion, true);
            canvas.CurrentLayer = _templateRegionShape;
            canvas.Invalidate();
            canvas.AdjustToRegion();
            canvas.ResumeUndoChanges(false);
            canvas.KeyDown += CanvasOnKeyDown;

            InitializeTools();
            Translate();
        }

        /// <summary>
        /// Hides the edge threshold slider, its label and the edge checkbox when the model type is
        /// GrayModel.
        /// </summary>
        public void Initialize(ModelManager modelManager, EditModelWindow parentContainer)
        {
            _modelManager = modelManager;
            _parentContainer = parentContainer;

            if (Parameters.ModelType == ModelType.GrayModel)
            {
                labelEdgeMagnitude.Visible = false;
                trackBarEdgeMagnitude.Visible = false;
                checkBoxShowEdges.Visible = false;
            }
        }

        /// <summary>
        /// Loads defaults, image and reference frame, syncs the checkboxes and slider labels, and
        /// only then subscribes, so the changes made during loading do not re-enter these handlers.
        /// </summary>
        public void Activate()
        {
            SetUpDefaultSettings();
            ImageDataChanged();
            LoadReferenceFrameRegion();

            ShowEdgesChanged(this, EventArgs.Empty);
            ShowPointChanged(this, EventArgs.Empty);

            ParametersOnPropertiesDataChanged(null, null);

            Parameters.PreviewImageDataChanged += RefreshBackgroundImage;
            Parameters.ImageDataChanged += ParametersOnImageDataChanged;
            Parameters.RegionDataChanged += ParametersOnRegionDataChanged;

            // The same condition guards the removal in Deactivate, so subscription and removal
            // stay paired.
            if (Parameters.ModelType == ModelType.GrayModel)
                Parameters.EdgeMagnitudeThresholdDataChanged += ParametersOnEdgeMagnitudeThresholdDataChanged;

            Parameters.MinPyramidLevelDataChanged += ParametersOnMinPyramidLevelDataChanged;
            Parameters.MinAngleDataChanged += ParametersAngleDataChanged;
            Parameters.MaxAngleDataChanged += ParametersAngleDataChanged;
            Parameters.ReferenceFrameDataChanged += ParametersReferenceFrameChanged;

            Parameters.PropertiesDataChanged += ParametersOnPropertiesDataChanged;
            Parameters.NewParametersLoaded += ParametersOnNewParametersLoaded;

            Parameters.EdgesPreviewSettingChanged += ShowEdgesChanged;
            Parameters.ShowPointSettingsChanged += ShowPointChanged;

            // switch to select tool
            rectToolButton.Checked = true;

            // The rectangle tool is checked first; when a reference frame already exists the edit
            // tool is checked after it.
            if (Parameters.ReferenceFrame != null)
                editTool.Checked = true;

            // Clears history so the loading steps above cannot be undone.
            _shapesManager.ResetUndo();

            _active = true;
        }

        /// <summary>
        /// Every handler removed here matches one added in Activate; an Activate without a matching
        /// Deactivate would leave handlers attached twice.
        /// </summary>
        public void Deactivate()
        {
            // switch to pan tool (say goodbye to current tool)
            panToolButton.PerformClick();

            Parameters.PreviewImageDataChanged -= RefreshBackgroundImage;
            Parameters.ImageDataChanged -= ParametersOnImageDataChanged;
            Parameters.RegionDataChanged -= ParametersOnRegionDataChanged;

            if (Parameters.ModelType == ModelType.GrayModel)
                Parameters.EdgeMagnitudeThresholdDataChanged -= ParametersOnEdgeMagnitudeThresholdDataChanged;

            Parameters.MinPyramidLevelDataChanged -= ParametersOnMinPyramidLevelDataChanged;
            Parameters.MinAngleDataChanged -= ParametersAngleDataChanged;
            Parameters.MaxAngleDataChanged -= ParametersAngleDataChanged;
            Parameters.ReferenceFrameDataChanged -= ParametersReferenceFrameChanged;

            Parameters.PropertiesDataChanged -= ParametersOnPropertiesDataChanged;
            Parameters.NewParametersLoaded -= ParametersOnNewParametersLoaded;

            Parameters.EdgesPreviewSettingChanged -= ShowEdgesChanged;
            Parameters.ShowPointSettingsChanged -= ShowPointChanged;

            _active = false;
        }

        /// <summary>
        /// Copies the defaults for settings that have no control here, then derives the rotation
        /// tolerance and clamps slider-backed values to their trackbar maxima (3 and 85), since
        /// assigning an out-of-range TrackBar.Value throws.
        /// </summary>
        private void SetUpDefaultSettings()
        {
            Parameters.MaxPyramidLevel = Parameters.DefaultParameters.MaxPyramidLevel;
            Parameters.SmoothingStdDev = Parameters.DefaultParameters.SmoothingStdDev;
            Parameters.EdgeHysteresis = Parameters.DefaultParameters.EdgeHysteresis;
            Parameters.AnglePrecision = Parameters.DefaultParameters.AnglePrecision;
            Parameters.MinScale = Parameters.DefaultParameters.MinScale;
            Parameters.MaxScale = Parameters.DefaultParameters.MaxScale;
            Parameters.ScalePrecision = Parameters.DefaultParameters.ScalePrecision;
            Parameters.EdgeCompleteness = Parameters.DefaultParameters.EdgeCompleteness;
            
            //Rotation Tolerance
            float refAngle = ((Parameters.ReferenceFrame ?? new BravaRex.Rectangle2D())).Angle;
            // Brings the reference angle below MaxAngle; example: angle 350 and MaxAngle 20 gives
            // 350 - 360 = -10, so tolerance = 20 - (-10) = 30.
            if (refAngle > Parameters.MaxAngle) refAngle -= 360;
            float tolerance = Parameters.MaxAngle - refAngle;
            Parameters.UpdateAngleRange(tolerance);

            if (Parameters.MinPyramidLevel > 3)
                Parameters.MinPyramidLevel = 3;

            if (Parameters.EdgeMagnitudeThreshold > 85)
                Parameters.EdgeMagnitudeThreshold = 85;
        }

        /// <summary>
        /// Refreshes all slider labels and positions from Parameters; Activate calls it with null
        /// arguments, which the called handlers never read.
        /// </summary>
        private void ParametersOnPropertiesDataChanged(object sender, EventArgs eventArgs)
        {
            if (Parameters.ModelType == ModelType.GrayModel)
                ParametersOnEdgeMagnitudeThresholdDataChanged(sender, eventArgs);

            ParametersOnMinPyramidLevelDataChanged(sender, eventArgs);
            ParametersAngleDataChanged(sender, eventArgs);
        }

        /// <summary>
        /// Replaces the designer texts with translated ones; the rotation, edge and pyramid labels
        /// are rewritten again with values by the parameter handlers.
        /// </summary>
        private void Translate()
        {
            this.referenceImageLabel.Text = Translator.Tr("Reference image") + ":";
            this.infoMessage.Message = Translator.Tr("Select a template rectangle. It should be small, but unique.");
            this.undoButton.Text = Translator.Tr("Undo");
            this.redoButton.Text = Translator.Tr("Redo");
            this.clearButton.Text = Translator.Tr("Clear");
            this.toolStripLabelScale.Text = Translator.Tr("Scale:");
            this.adjustToDataButton.Text = Translator.Tr("Adjust to Region");
            this.adjustToImageButton.Text = Translator.Tr("Adjust to Image");
            this.loadImageBtn.Text = Translator.Tr("Load Image...");
            this.labelTemplateRotation.Text = Translator.Tr("Rotation Tolerance") + ":";
            this.labelEdgeMagnitude.Text = Translator.Tr("Edge Threshold") + ":";
            this.labelMinPyrLevel.Text = Translator.Tr("Minimal Pyramid Level") + ":";
            this.checkBoxShowEdges.Text = Translator.Tr("Show edges");
            this.checkBoxShowPoint.Text = Translator.Tr("Show object center");
        }

        /// <summary>
        /// Writes to the position label owned by the parent window set in Initialize.
        /// </summary>
        public void SetPositionLabelText(string text)
        {
            _parentContainer.positionLabel.Text = text;
        }

        public ZENLEVIO.Common.PostProcessingMethod PostProcessingMethod
        {
            get => postProcessingSelector.SelectedMethod;
            set => postProcessingSelector.SetCurrentMethod(value);
        }

        public BravaRex.Designers.ComplexityLevel ComplexityLevel => BravaRex.Designers.ComplexityLevel.Basic;
        public RegionShape TemplateRegionShape => _templateRegionShape;
        public BravaRex.Image Image => canvas.Image;
        /// <summary>
        /// Drawn by canvas_Paint only while Parameters.ShowPoint is set.
        /// </summary>
        public BravaRex.Point2D? DiagnosticPoint { get; set; }
        public bool LoadImageButtonVisible { get => loadImageBtn.Visible; set => loadImageBtn.Visible = value; }
        /// <summary>
        /// Write-only; hides or shows the panel holding the info message.
        /// </summary>
        public bool DisplayInfoMessage { set => InfoHolder.Visible = value; }

        public void ClearBackgroundImages()
        {
            backgroundSelector.Clear(false);
        }

        public BackgroundImageResource GetUsedBackgroundImage()
        {
            return backgroundSelector.SelectedBackgroundImage;
        }

        public void SetBackgrounds(IEnumerable<BackgroundImageResource> images, bool selectDefault)
        {
            backgroundSelector.AddImages(images, selectDefault, true);
        }

        private void ParametersOnNewParametersLoaded(object sender, EventArgs eventArgs)
        {
            LoadReferenceFrameRegion();
        }

        /// <summary>
        /// Does nothing before Initialize. Undo recording is resumed in finally even if Deserialize
        /// throws, while the history reset after the block runs only when loading succeeds.
        /// </summary>
        public void LoadParameters(byte[] data)
        {
            if (_modelManager == null)
            {
                return;
            }

            canvas.SuspendUndoChanges();

            try
            {
                Parameters.Deserialize(data);

                // Re-applies defaults and clamping after deserialization, since loaded values may
                // exceed the slider ranges.
                SetUpDefaultSettings();

                LoadReferenceFrameRegion();


                //image
                var imageBackgroundImageResource = new BackgroundImageResource
                {
                    Image = Parameters.ImageData,
                    Caption = Translator.Tr("Saved Image"),
                    Source = DataResourceSourceType.LoadedFromName,
                };

                backgroundSelector.Remove(c => c.BackgroundImage.Caption == "Saved Image");
                // The saved image is placed at the front of the selector and selected.
                backgroundSelector.AddImage(imageBackgroundImageResource, BackgroundSelector.ImagePosition.Front);
                backgroundSelector.SelectedBackgroundImage = imageBackgroundImageResource;

                // region
                TemplateRegionShape.Clear();
                // The template layer was cleared just above; RectOnChanged rebuilds it from the
                // rectangle LoadReferenceFrameRegion added and pushes the result to Parameters.
                canvas.CurrentLayer = TemplateRegionShape;
                RectOnChanged(null, EventArgs.Empty);
                canvas.Invalidate();
            }
            finally
            {
                canvas.ResumeUndoChanges(false);
            }

            _shapesManager.ResetUndo();
        }

        /// <summary>
        /// Forwards the flag to the canvas through its IDisplay interface.
        /// </summary>
        public void SetLargerEditorPointSnapSize(bool larger)
        {
            ((IDisplay)canvas).LargerEditorPointSnapSize = larger;
        }

        public void UpdateProgressBarValue(int? value, string text)
        {
        }

        #region Control's Events

        /// <summary>
        /// With a reference frame, replaces all shapes with one rectangle imported from it; without
        /// one, clears everything and writes an empty region to Parameters.
        /// </summary>
        private void LoadReferenceFrameRegion()
        {
            var roi = Parameters.ReferenceFrame;

            if (roi != null)
            {
                if (_shapesManager.Shapes.Any())
                {
                    _shapesManager.Clear();  // reset shape list (refresh)
                }

                Rectangle rectShape = new Rectangle(canvas);
                rectShape.Changed += RectOnChanged;
                rectShape.Import(roi.Value);
                _shapesManager.AddShape(rectShape);
                // Called directly so the region layer and parameters are rebuilt from the new
                // rectangle whether or not Import or AddShape raised Changed.
                RectOnChanged(_shapesManager.Shapes.First(), EventArgs.Empty);


                rectToolButton.Checked = true;
                editTool.Checked = true;
                canvas.Invalidate();
            }
            else
            {
                // no data
                clearButton_Click(this, EventArgs.Empty);
                _templateRegionShape.Clear();
                _lastRegionData = _templateRegionShape.ExportData().asStruct();

                // _lastRegionData was set first, so the resulting RegionDataChanged sees equal
                // data and skips re-importing.
                Parameters.RegionData = _lastRegionData;
            }

        }

        /// <summary>
        /// Draws the edges.
        /// </summary>
        /// <param name="edges">The edges.</param>
        public void DrawDiagnosticData(IEnumerable<BravaRex.Path> edges)
        {
            // The overlay is cleared to transparent on every call, so old edges disappear even
            // when nothing is drawn; edges are drawn only when ShowEdges is on and the list is not
            // null.
            using (Graphics g = Graphics.FromImage(_diagPrevRegion.Bitmap))
            {
                g.Clear(Color.Transparent);
                if (Parameters.ShowEdges && edges != null)
                {
                    ModelEditorHelperClass.DrawEdges(g, edges);
                }
            }

            // update screen
            canvas.Invalidate();
        }

        public BackgroundSelector BackgroundSelector => backgroundSelector;

        #endregion

        #region life cycle

        /// <summary>
        /// Throws a NullReferenceException until Initialize has supplied the manager.
        /// </summary>
        public ParametersManager Parameters => _modelManager.Parameters;

        public void ClearEditingTool()
        {
            ClearShapes();
        }

        #endregion
        #region Tools

        /// <summary>
        /// Builds the pan, zoom, rectangle and edit tools; InitTool needs each button's Tool
        /// assigned first, which is why the rectangle and edit buttons are initialised at the end.
        /// </summary>
        private void InitializeTools()
        {
            //pan tool
            panToolButton.Tool = new RegionPanTool(canvas);
            InitTool(panToolButton);

            //zoom tool
            zoomToolButton.Tool = new ZoomTool(canvas);
            InitTool(zoomToolButton);

            //rect tool
            var shapeConfiguratorTool = new ShapeConfiguratorTool(() =>
            {
                // Each drawing gets a fresh Rectangle whose Changed event rebuilds the region
                // while it is being dragged.
                var rect = new Rectangle(canvas);
                rect.Changed += RectOnChanged;
                return rect;
            }, canvas, string.Format(Translator.Tr("Creates a new {0}"), nameof(BravaRex.Rectangle2D)), 2, 2);
            // When drawing finishes, the new shape replaces the existing one at index 0 or is
            // added, the creator is reset, the edit tool is selected and the reference frame is
            // updated from the shape.
            shapeConfiguratorTool.Finished += (s, e) =>
            {
                if (!(s is ShapeConfiguratorTool sender)) return;

                if (_shapesManager.Shapes.Any())
                {
                    _shapesManager.ReplaceShape(sender.Shape, 0);
                }
                else
                {
                    _shapesManager.AddShape(sender.Shape);
                }

                sender.Reset();
                editTool.PerformClick();
                UpdateReferenceFrame();

                canvas.Invalidate();
            };
            rectToolButton.Tool = shapeConfiguratorTool;

            //edit tool
            var rectEditor = new BoundingBoxModifier(canvas, _shapesManager);
            editTool.Tool = new ShapeModifierTool(canvas, _shapesManager, rectEditor);

            InitTool(rectToolButton);
            InitTool(editTool);
        }

        /// <summary>
        /// A change in the shape set is handled like a change of a rectangle.
        /// </summary>
        private void ShapesManagerOnShapeSetChanged(object sender, EventArgs eventArgs)
        {
            RectOnChanged(sender, eventArgs);
        }

        /// <summary>
        /// Rebuilds the template region as the union of all rectangles, each rasterised at the
        /// layer's width and height into a temporary region that is disposed after the union; then
        /// pushes the data and repaints.
        /// </summary>
        private void RectOnChanged(object sender, EventArgs eventArgs)
        {
            _templateRegionShape.Clear();

            foreach (var rect in _shapesManager.Shapes.OfType<Rectangle>())
            {
                // create the overall roi region
                using (BravaRex.Region region = new BravaRex.Region())
                {
                    BravaRexKit.AVL.CreateRectangleRegion(rect.Rectangle2D, _templateRegionShape.Width, _templateRegionShape.Height, region);
                    _templateRegionShape.Union(region);
                }
            }
            RegionEditorDataChanged();
            canvas.Invalidate();
        }

        /// <summary>
        /// Wires the tool's lifecycle and cursor events to this control, colours region-drawing
        /// tools DodgerBlue, and shows the tool description as the button tooltip.
        /// </summary>
        private void InitTool(Tools.ToolButton button)
        {
            button.Tool.Activated += ToolActivated;
            button.Tool.Deactivated += ToolDeactivated;
            button.Tool.CursorChanged += ToolCursorChanged;

            if (button.Tool is RegionDrawToolBase)
            {
                (button.Tool as RegionDrawToolBase).Color = Color.DodgerBlue;
            }

            toolTip.SetToolTip(button, button.Tool.Description);
        }

        /// <summary>
        /// Makes the tool current on the canvas and appends any tool-specific items to the tool
        /// strip; ToolDeactivated removes them again.
        /// </summary>
        private void ToolActivated(object sender, EventArgs e)
        {
            var tool = (ITool)sender;
            canvas.CurrentTool = tool;

            if (tool is RegionShapeCreatorBase)
            {
                (tool as RegionShapeCreatorBase).Color = Color.DodgerBlue;
            }

            if (tool.ToolStripItems != null)
                foreach (ToolStripItem item in tool.ToolStripItems)
                {
                    toolStrip.Items.Add(item);
                }
        }

        private void ToolDeactivated(object sender, EventArgs e)
        {
            // Designer items are tagged "Root", so only items a tool added are removed; ToList
            // copies them first because the collection is changed inside the loop.
            foreach (var item in toolStrip.Items.Cast<ToolStripItem>().Where(item => (item.Tag as string) != "Root").ToList())
            {
                toolStrip.Items.Remove(item);
            }
        }

        private void ToolCursorChanged(object sender, EventArgs e)
        {
            // Cursor changes from a tool that is not current are ignored.
            if (canvas.CurrentTool == sender)
                canvas.Cursor = ((ITool)sender).Cursor;
        }


        private void adjustToDataButton_Click(object sender, EventArgs e)
        {
            canvas.AdjustToRegion();
        }

        private void adjustToImageButton_Click(object sender, EventArgs e)
        {
            canvas.AdjustToImage();
        }

        private void scaleComboBox_ValueChanged(object sender, EventArgs e)
        {
            canvas.Scale = scaleComboBox.Value;
        }

        private void loadImageBtn_Click(object sender, EventArgs e)
        {
            // Returns null when no image was chosen, and then nothing changes.
            var newImage = ModelEditorHelperClass.LoadImage(this, backgroundSelector);

            if (newImage != null)
            {
                // The undo entry captures the selection before the switch, so undo returns to the
                // previous background.
                canvas.PushUndoableChange(new PreviewImageUndo(this, backgroundSelector.SelectedBackgroundImage));

                //update background selector
                backgroundSelector.AddImage(newImage, BackgroundSelector.ImagePosition.Front);
                backgroundSelector.SelectedBackgroundImage = newImage;
            }
        }

        #endregion
        #region Diagnostic Rectangle

        /// <summary>
        /// After undo, both layers are resized to the current image or the 512 x 512 fallback.
        /// </summary>
        private void undoButton_Click(object sender, EventArgs e)
        {
            _shapesManager.Undo();
            AssignNewSize();
        }

        private void redoButton_Click(object sender, EventArgs e)
        {
            _shapesManager.Redo();
            AssignNewSize();
        }

        /// <summary>
        /// Uses the canvas image size when it is valid; example: a valid 640 x 480 image gives both
        /// layers 640 x 480, otherwise 512 x 512.
        /// </summary>
        private void AssignNewSize()
        {
            var size = (canvas.Image?.Valid ?? false)
                ? new Size(canvas.Image.Width, canvas.Image.Height)
                : new Size(512, 512);
            _diagPrevRegion.Size = size;
            _templateRegionShape.Size = size;
        }

        private void CanvasOnKeyDown(object sender, KeyEventArgs e)
        {
            // KeyData must match exactly, so Ctrl+Shift+Z does not trigger undo.
            if (e.KeyData == (Keys.Control | Keys.Z))
            {
                undoButton_Click(sender, e);
                e.Handled = true;
            }
            else if (e.KeyData == (Keys.Control | Keys.Y))
            {
                redoButton_Click(sender, e);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Keeps the buttons in step with the history and, while active, re-pushes the region after
        /// undo or redo changed the shapes.
        /// </summary>
        private void shapeManager_CanUndoRedoChanged(object sender, EventArgs e)
        {
            undoButton.Enabled = _shapesManager.CanUndo;
            redoButton.Enabled = _shapesManager.CanRedo;

            // update after undo/redo
            if (_active)
                RegionEditorDataChanged();
        }

        /// <summary>
        /// Keeps the scale box and an active brush tool in step with canvas zoom.
        /// </summary>
        private void canvas_ScaleChanged(object sender, EventArgs e)
        {
            scaleComboBox.Value = canvas.Scale;

            if (canvas.CurrentTool is RegionBrushTool)
                (canvas.CurrentTool as RegionBrushTool).Scale = canvas.Scale;
        }


        /// <summary>
        /// Clears canvas and shapes, returns focus to the canvas for keyboard shortcuts, and
        /// deactivates the rectangle creator if it is one.
        /// </summary>
        private void clearButton_Click(object sender, EventArgs e)
        {
            canvas.Clear();
            canvas.Focus();

            ClearShapes();

            TryDeactivatePlugin(rectToolButton.Tool);
        }

        private void TryDeactivatePlugin(ITool tool)
        {
            if (tool is RegionShapeCreatorBase)
            {
                (tool as RegionShapeCreatorBase).DeactivateTool();
            }
        }

        /// <summary>
        /// No shapes clears ReferenceFrame; a first shape that is not a Rectangle leaves it
        /// unchanged.
        /// </summary>
        private void UpdateReferenceFrame()
        {
            if (!_shapesManager.Shapes.Any())
            {
                Parameters.ReferenceFrame = null;
                return;
            }

            var rect = _shapesManager.Shapes.First() as Rectangle;
            if (rect != null) Parameters.ReferenceFrame = rect.Object;
        }

        /// <summary>
        /// Imports only when the incoming data differs from what this control last exported, so its
        /// own updates are not re-imported.
        /// </summary>
        private void ParametersOnRegionDataChanged(object sender, EventArgs eventArgs)
        {
            if (_lastRegionData != Parameters.RegionData)
            {
                TemplateRegionShape.Import(Parameters.RegionData);
            }
            canvas.Invalidate();
        }

        private void ParametersOnImageDataChanged(object sender, EventArgs eventArgs)
        {
            if (ImageDataChanged())
            {
                RectOnChanged(sender, eventArgs);
            }
        }

        /// <summary>
        /// Smooths the image into a temporary image, sizes both layers to it (512 x 512 when
        /// invalid), clears the overlay and fits the view. Returns true only when the size changed;
        /// example: a 640 x 480 image after the 512 x 512 default returns true, and the caller then
        /// rebuilds the region at the new size.
        /// </summary>
        private bool ImageDataChanged()
        {
            using (BravaRex.Image smoothImage = new BravaRex.Image())
            {
                if (Parameters.ImageData != null)
                {
                    _modelManager.SmoothModelImage(Parameters.ImageData, smoothImage);
                }

                Size size = new Size(512, 512);
                if (smoothImage.Valid)
                {
                    size = new Size(smoothImage.Width, smoothImage.Height);
                }

                bool sizeChange = size != _diagPrevRegion.Size;

                _diagPrevRegion.Size = size;
                _templateRegionShape.Size = size;
                _diagPrevRegion.Clear();        // region layer size changed, move clear region to ImageData change

                canvas.Image = smoothImage;
                canvas.AdjustToImage();
                canvas.Invalidate();

                // Records the current background as an undo step only when the selector has
                // images.
                if (backgroundSelector.ItemCount > 0)
                {
                    canvas.PushUndoableChange(new PreviewImageUndo(this, backgroundSelector.SelectedBackgroundImage));
                }
                if (canvas.CanRedo)
                {
                    canvas.ResetUndo();
                }
                return sizeChange;
            }
        }

        /// <summary>
        /// Exits when no manager is set yet, since Parameters would throw; otherwise exports the
        /// region, remembers it in _lastRegionData and pushes it along with the reference frame.
        /// </summary>
        private void RegionEditorDataChanged()
        {
            if (_templateRegionShape == null || _modelManager == null)
            {
                return;
            }

            _lastRegionData = _templateRegionShape.ExportData().asStruct();

            if (_lastRegionData != null)
            {
                Parameters.RegionData = _lastRegionData;
                UpdateReferenceFrame();
            }
        }

        /// <summary>
        /// Lets the current tool remove its own shapes first, then clears the shapes manager.
        /// </summary>
        private void ClearShapes()
        {
            if (canvas.CurrentTool is ICreatorRegionBase creator)
            {
                creator.RemoveShapes();
                Refresh();
            }
            _shapesManager.Clear();
        }
        #endregion

        #region parameters

        /// <summary>
        /// Half of the angle span, rounded and clamped to the trackbar range 0..180; example:
        /// MinAngle -30 and MaxAngle 30 give 30, while a span of 400 gives 200, clamped to 180.
        /// </summary>
        private int AngleRange => Math.Min(180, Math.Max(0, (int)Math.Round((Parameters.MaxAngle - Parameters.MinAngle) / 2f)));

        private void ParametersAngleDataChanged(object sender, EventArgs eventArgs)
        {
            int angleRange = AngleRange;
            labelTemplateRotation.Text = $@"{Translator.Tr("Rotation Tolerance")}: {AngleRange}°";
            trackBarTemplateRotation.Value = angleRange;
        }

        private void ParametersOnMinPyramidLevelDataChanged(object sender, EventArgs eventArgs)
        {
            int value = Parameters.MinPyramidLevel;
            labelMinPyrLevel.Text = $@"{Translator.Tr("Minimal Pyramid Level")}: {value}";
            trackBarMinPyrLevel.Value = Parameters.MinPyramidLevel;
        }

        /// <summary>
        /// Reapplies the current tolerance through UpdateAngleRange when the reference frame
        /// changes.
        /// </summary>
        private void ParametersReferenceFrameChanged(object sender, EventArgs e)
        {
            Parameters.UpdateAngleRange(AngleRange);
        }

        private void ParametersOnEdgeMagnitudeThresholdDataChanged(object sender, EventArgs eventArgs)
        {
            // Hysteresis follows the threshold at 30 percent; example: threshold 50 gives 15.
            Parameters.EdgeHysteresis = Parameters.EdgeMagnitudeThreshold * 3 / 10f;

            // The cast truncates, so a threshold of 42.7 shows and sets 42.
            int value = (int)Parameters.EdgeMagnitudeThreshold;
            labelEdgeMagnitude.Text = $@"{Translator.Tr("Edge Threshold")}: {value}";
            trackBarEdgeMagnitude.Value = value;
        }

        /// <summary>
        /// The parameter event then writes the same value back to the slider, and assigning an
        /// unchanged TrackBar.Value raises no ValueChanged, so the round trip stops there.
        /// </summary>
        private void trackBarEdgeMagnitude_ValueChanged(object sender, EventArgs e)
        {
            Parameters.EdgeMagnitudeThreshold = trackBarEdgeMagnitude.Value;
        }

        private void trackBarTemplateRotation_ValueChanged(object sender, EventArgs e)
        {
            // The slider value is the tolerance; AngleRange reads the resulting span back as the
            // same number.
            Parameters.UpdateAngleRange(trackBarTemplateRotation.Value);
        }

        private void trackBarMinPyrLevel_ValueChanged(object sender, EventArgs e)
        {
            Parameters.MinPyramidLevel = trackBarMinPyrLevel.Value;
        }

        #endregion

        #region context menu

        /// <summary>
        /// Builds the menu from the canvas items under the cursor; a null list leaves the menu
        /// untouched, and an empty one cancels opening.
        /// </summary>
        private void viewPanelContextMenu_Opening(object sender, CancelEventArgs e)
        {
            var contextMenuItems = canvas.GetContextMenuItems(canvas.PointToClient(Cursor.Position));
            if (contextMenuItems == null) return;

            var menuItems = contextMenuItems.ToList();
            (sender as ContextMenuStrip).Items.Clear();
            e.Cancel = (menuItems.Count == 0);

            foreach (var item in menuItems)
            {
                (sender as ContextMenuStrip).Items.Add(item);
            }
        }
        #endregion
        public void ClearHistory()
        {
            canvas.ResetUndo();
        }

        /// <summary>
        /// Paints each shape; an exception from one shape is swallowed so the rest are still
        /// painted. The diagnostic point is drawn after the shapes when ShowPoint is set.
        /// </summary>
        private void canvas_Paint(object sender, PaintEventArgs e)
        {
            foreach (IShape shape in _shapesManager.Shapes)
            {
                if (shape != null)
                {
                    try
                    {
                        shape.Paint(e);
                    }
                    catch
                    {
                        // ignored
                    }
                }
            }

            if (_modelManager.Parameters.ShowPoint)
            {
                ModelEditorHelperClass.DrawDiagnosticPoint(this.DiagnosticPoint, canvas, e);
            }
        }

        private void canvas_MouseMove(object sender, MouseEventArgs e)
        {
            // Coordinates are mapped to image space and truncated to integers for the status
            // label.
            var p = canvas.GetNativePoint(e.Location, true, true);
            string posStr = $"{(int)p.X}; {(int)p.Y}";
            SetPositionLabelText(posStr);
        }

        private void canvas_MouseLeave(object sender, EventArgs e)
        {
            SetPositionLabelText(string.Empty);
        }

        private void checkBoxShowEdges_CheckedChanged(object sender, EventArgs e)
        {
            Parameters.ShowEdges = checkBoxShowEdges.Checked;
        }

        private void checkBoxShowPoint_CheckedChanged(object sender, EventArgs e)
        {
            Parameters.ShowPoint = checkBoxShowPoint.Checked;
        }

        /// <summary>
        /// Returns focus to the canvas after a tool switch so Ctrl+Z and Ctrl+Y reach
        /// CanvasOnKeyDown.
        /// </summary>
        private void ToolButtonCheckedChanged(object sender, EventArgs e)
        {
            canvas.Focus();
        }

        /// <summary>
        /// Sets the checkbox only when it differs, avoiding a CheckedChanged that would write the
        /// same value back to Parameters.
        /// </summary>
        private void ShowEdgesChanged(object sender, EventArgs e)
        {
            if (checkBoxShowEdges != null && checkBoxShowEdges.Checked != _modelManager.Parameters.ShowEdges)
                checkBoxShowEdges.Checked = _modelManager.Parameters.ShowEdges;
        }

        private void ShowPointChanged(object sender, EventArgs e)
        {
            if (checkBoxShowPoint != null && checkBoxShowPoint.Checked != _modelManager.Parameters.ShowPoint)
                checkBoxShowPoint.Checked = _modelManager.Parameters.ShowPoint;

            canvas.Invalidate();
        }

        /// <summary>
        /// A new background becomes the model image; an active shape modifier is swapped for the
        /// pan tool.
        /// </summary>
        private void backgroundSelector_SelectedBackgroundChanged(object sender, EventArgs e)
        {
            Parameters.ImageData = backgroundSelector.SelectedBackgroundImage.Image;
            if (canvas.CurrentTool is ShapeModifierTool)
            {
                panToolButton.PerformClick();
            }
        }

        /// <summary>
        /// Shows a smoothed copy of the current image without resizing layers or touching undo
        /// history, unlike ImageDataChanged.
        /// </summary>
        private void RefreshBackgroundImage(object sender, EventArgs e)
        {
            using (BravaRex.Image smoothImage = new BravaRex.Image())
            {
                if (Parameters.ImageData != null)
                {
                    _modelManager.SmoothModelImage(Parameters.ImageData, smoothImage);
                }
                canvas.Image = smoothImage;
                canvas.Invalidate();
            }
        }
    }
}
