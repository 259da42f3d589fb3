/*
 * Hosts a region drawing editor: a ViewPanel canvas with tool buttons on the left, a tool strip
 * above for undo, clear, frame size and scale, and a status bar below. InitializeTools gives each
 * ToolButton its tool and needs at least one primary layer added first, because the drawing tools
 * bind to primaryLayers[0]. Tool events pass through the shared ToolsManager into Tool_Activated,
 * Tool_Deactivated and the status and cursor handlers, which drive the canvas, the dynamic tool
 * strip items and the side panel. The color switch decides whether tools draw or erase, and each
 * color change recolors the button icons. Frame size edits, undo, redo and layer size changes are
 * turned into the RegionEditor events raised to the owner.
 */
using BravaRex;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Data;
using TallaRo.Data.Dialogs.Tools;
using TallaRo.Shapes;
using ZENLEVIO.Common;
using ZENLEVIO.Controls;
using IDisplay = TallaRo.Data.IDisplay;
using Size = System.Drawing.Size;
using ContextMenuStrip = System.Windows.Forms.ContextMenuStrip;
using TallaRo.Controls;
using WelreVio.Controls;
using TallaRo.Data.Dialogs.Properties;

namespace TallaRo.Data.Dialogs.RegionEditor
{
    /// <summary>
    /// Owns the canvas, its layers and the tool buttons. Outside callers add layers, call
    /// InitializeTools, set the background and listen to the RegionEditor events; most of the state
    /// below exists to keep the buttons, the canvas tool and the text boxes in step with one
    /// another.
    /// </summary>
    internal class RegionEditorControl : UserControl
    {
        private System.ComponentModel.IContainer components;

        #region tool buttons
        protected ColorSwitch colorSwitch;
        protected Panel toolsPanel;
        protected ToolButton freeHandPolygonToolButton;
        protected ToolButton brushToolButton;
        protected ToolButton eraserToolButton;
        protected ToolButton polygonToolButton;
        protected ToolButton ellipseToolButton;
        protected ToolButton rectToolButton;
        protected ToolButton panToolButton;
        protected ToolButton editToolButton;
        protected ToolButton bucketFillToolButton;

        #endregion
        #region canvas
        protected Panel canvasHolder;
        protected ViewPanel canvas;
        private ContextMenuStrip viewPanelContextMenu;
        protected ToolButton zoomToolButton;
        private Panel bottomPanel;
        private Label toolStatusLabel;
        private Label positionLabel;
        private ToolTip toolTip;
        private FlowLayoutPanel currentToolPanel;
        protected WelreVio.Controls.ToolStrip toolStrip;
        private ToolStripButton fitRegionToImage;
        private ToolStripLabel toolStripLabelWidth;
        private EnteredToolStripTextBox txtWidth;
        private ToolStripLabel toolStripLabelHeight;
        private EnteredToolStripTextBox txtHeight;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripLabel toolStripLabelScale;
        protected ScaleComboBox scaleComboBox;
        private ToolStripButton adjustToDataButton;
        private ToolStripButton adjustToImageButton;
        protected ToolStripButton adjustToContentButton;
        /// <summary>
        /// Created once in the constructor and handed to the rectangle, ellipse and polygon creator
        /// tools, so those three tools work on the same buffer object.
        /// </summary>
        private readonly Garmetra.Struct regionBuffer;
        /// <summary>
        /// Set and cleared by the canvas MouseEnter and MouseLeave handlers; tool status text is
        /// written to the status label only while this is true.
        /// </summary>
        private bool isMouseOnCanvas;

        #endregion

        /// <summary>
        /// Gates RegionEditorUndoStateChanged: canvas undo and redo availability is forwarded to
        /// listeners only after SetActive(true).
        /// </summary>
        private bool _active;
        /// <summary>
        /// Last status reported by any tool, kept so canvas_MouseEnter can show it again after
        /// MouseLeave has blanked the label.
        /// </summary>
        private string currentToolStatus;
        protected Panel leftPanel;
        /// <summary>
        /// Holds the editable shapes of the shape creator tools; they are painted first in
        /// canvas_Paint and dropped by ClearEditingTool.
        /// </summary>
        private readonly ShapesManager shapesManager;
        /// <summary>
        /// Frozen overlay shapes painted above everything else; the list is filled only through
        /// AddStaticShape and emptied only through ClearStaticShapes.
        /// </summary>
        private readonly List<Shape> staticShapes = new List<Shape>();
        private bool isRegionFrameEditable = true;
        protected ToolStripButton undoButton;
        protected ToolStripButton redoButton;
        protected ToolStripSeparator toolStripSeparatorAfterUndoTools;
        protected ToolStripButton clearButton;
        protected ToolStripSeparator toolStripSeparatorAfterClearTool;
        protected PostProcessingMethodSelectorToolStripButton postProcessingSelector;
        /// <summary>
        /// Re-entrancy guard for txtSize_TextChanged, which writes back into the same text boxes
        /// whose TextChanged event calls it.
        /// </summary>
        private bool ignoreTextChanged;
        /// <summary>
        /// Brush size shared by the brush and the eraser across tool switches: DeactivateTool saves
        /// it from the brush, Tool_Activated pushes it back, and InitializeBrushSize derives it
        /// from the first primary layer.
        /// </summary>
        private int commonBrushSize = 5;
        /// <summary>
        /// Collects the Activated, Deactivated, StatusChanged and CursorChanged events of every
        /// registered tool and button and re-raises them as the Tool* events handled below.
        /// </summary>
        protected ToolsManager ToolsManager = new ToolsManager();

        public RegionEditorControl()
        {
            InitializeComponent();
            // Scales the tool strip icon size with the screen DPI, e.g. a RelativeDPI of 1.5 gives
            // 24 by 24 pixel icons instead of 16 by 16.
            toolStrip.ImageScalingSize = new Size((int)(16 * HighDPIHelper.RelativeDPI), (int)(16 * HighDPIHelper.RelativeDPI));
			// A null transform makes RecolorImage return only DPI-scaled copies, so the buttons
			// start with their stock colors until UpdateToolColor runs.
			UpdateIcons(null, false);

			// Keeps the canvas post-processing method in step with the selector; the
			// PostProcessingMethod property setter reaches the canvas through this handler as
			// well.
			postProcessingSelector.SelectedMethodChanged += () => { canvas.PostProcessingMethod = postProcessingSelector.SelectedMethod; };

            Retranslate();
            _active = false;

            regionBuffer = Garmetra.Type.Env.GetType("Region").NewData().asStruct();

            // The shapes manager and the canvas undo hooks are wired after InitializeComponent,
            // because the canvas does not exist before it runs.
            shapesManager = new ShapesManager(this.canvas);
            canvas.LayerUndo += Canvas_OnLayerUndo;
            canvas.LayerRedo += Canvas_OnLayerRedo;
            canvas.BeforeLayerRedo += Canvas_BeforeLayerRedo;
        }

        /// <summary>
        /// Replaces every tool button image. The old bitmaps are disposed first because
        /// RecolorImage returns a new bitmap on each call, and calling this on every color change
        /// would otherwise keep leaking GDI handles. Pan, edit, zoom and eraser icons are never
        /// recolored; the six region tools are recolored and, when inverted is true, switched to
        /// their erase variants.
        /// </summary>
        private void UpdateIcons(HSVTransform color, bool inverted)
        {
            panToolButton.Image?.Dispose();
            editToolButton.Image?.Dispose();
            zoomToolButton.Image?.Dispose();
            eraserToolButton.Image?.Dispose();
            freeHandPolygonToolButton.Image?.Dispose();
            brushToolButton.Image?.Dispose();
            polygonToolButton.Image?.Dispose();
            ellipseToolButton.Image?.Dispose();
            rectToolButton.Image?.Dispose();
            bucketFillToolButton.Image?.Dispose();

            panToolButton.Image = null;
            editToolButton.Image = null;
            zoomToolButton.Image = null;
            eraserToolButton.Image = null;
            freeHandPolygonToolButton.Image = null;
            brushToolButton.Image = null;
            polygonToolButton.Image = null;
            ellipseToolButton.Image = null;
            rectToolButton.Image = null;
            bucketFillToolButton.Image = null;

            panToolButton.Image = RecolorImage(Resources.openedHand, null);
            editToolButton.Image = RecolorImage(Resources.Arrow, null);
            zoomToolButton.Image = RecolorImage(Resources.view_zoom, null);
            eraserToolButton.Image = RecolorImage(Resources.Eraser, null);

            if (!inverted)
            {
                freeHandPolygonToolButton.Image = RecolorImage(Resources.free_hand_polygon, color);
                brushToolButton.Image = RecolorImage(Resources.Brush, color);
                polygonToolButton.Image = RecolorImage(Resources.FilledPolygon, color);
                ellipseToolButton.Image = RecolorImage(Resources.Ellipse, color);
                rectToolButton.Image = RecolorImage(Resources.Rectangle, color);
                bucketFillToolButton.Image = RecolorImage(Resources.bucket, color);
            }
            else
            {
                freeHandPolygonToolButton.Image = RecolorImage(Resources.free_hand_polygonErase, color);
                brushToolButton.Image = RecolorImage(Resources.BrushErase, color);
                polygonToolButton.Image = RecolorImage(Resources.FilledPolygonErase, color);
                ellipseToolButton.Image = RecolorImage(Resources.EllipseErase, color);
                rectToolButton.Image = RecolorImage(Resources.RectangleErase, color);
                bucketFillToolButton.Image = RecolorImage(Resources.bucket_clear, color);
            }
        }

        /// <summary>
        /// Runs after a canvas redo and only reports the data change; tool buttons were already
        /// restored by Canvas_BeforeLayerRedo.
        /// </summary>
        void Canvas_OnLayerRedo(object sender, EventArgs eventArgs)
        {

            OnRegionEditorDataChanged();
        }

        /// <summary>
        /// Restores tool buttons before the redo is applied, so the editing shapes of the current
        /// creator are removed before the canvas layer changes again.
        /// </summary>
        void Canvas_BeforeLayerRedo(object sender, EventArgs args)
        {
            RestoreTools();
        }

        /// <summary>
        /// After an undo, the editing shapes would no longer match the layer, so they are dropped
        /// first and the change is then reported to listeners.
        /// </summary>
        void Canvas_OnLayerUndo(object sender, EventArgs args)
        {
            RestoreTools();
            OnRegionEditorDataChanged();
        }

        /// <summary>
        /// Removes the editing overlay, then, if the edit button was checked, re-checks the
        /// rectangle, ellipse or polygon button whose tool, or whose editing tool, is still the
        /// canvas tool. ClearEditingTool only disables the edit button and does not uncheck it,
        /// which is why Checked can still be read afterwards.
        /// </summary>
        private void RestoreTools()
        {
            ClearEditingTool();

            if (editToolButton.Checked)
            {
                TryRestoreShapeTool(rectToolButton);
                TryRestoreShapeTool(ellipseToolButton);
                TryRestoreShapeTool(polygonToolButton);
            }
        }

        /// <summary>
        /// Shows or hides the width and height boxes with their labels and separator, the
        /// fit-to-image button and the adjust-to-region and adjust-to-image buttons together. The
        /// adjust-to-content button and scale box stay visible. Setting the current value again
        /// does nothing.
        /// </summary>
        [Browsable(false)]
        public bool IsRegionFrameEditable
        {
            get { return isRegionFrameEditable; }
            set
            {
                if (isRegionFrameEditable != value)
                {
                    txtWidth.Visible = value;
                    txtHeight.Visible = value;
                    toolStripLabelWidth.Visible = value;
                    toolStripLabelHeight.Visible = value;
                    toolStripSeparator3.Visible = value;

                    fitRegionToImage.Visible = value;
                    adjustToDataButton.Visible = value;
                    adjustToImageButton.Visible = value;

                    isRegionFrameEditable = value;
                }
            }
        }

        [DefaultValue(true),Browsable(false)]
        public bool StatusBarVisible
        {
            get { return bottomPanel.Visible; }
            set { bottomPanel.Visible = value; }
        }

        public float CanvasScale
        {
            get { return canvas.Scale; }
            set { canvas.Scale = value; }
        }

        [Browsable(false)]
        public PointF CanvasCenter
        {
            get { return canvas.Center; }
            set { canvas.Center = value; }
        }

        [DefaultValue(true)]
        public bool CoordinateSystemVisible
        {
            get { return canvas.CoordinateSystemVisible; }
            set { canvas.CoordinateSystemVisible = value; }
        }

        [DefaultValue(true)]
        public bool ShowGrid
        {
            get { return canvas.GridEnabled; }
            set { canvas.GridEnabled = value; }
        }

        [Browsable(false)]
        public bool CanRedo => canvas.CanRedo;

        [Browsable(false)]
        public PostProcessingMethod PostProcessingMethod
        {
            get { return postProcessingSelector.SelectedMethod; }
            set { postProcessingSelector.SetCurrentMethod(value); }
        }

        /// <summary>
        /// Color1 of the color switch is the drawing color of the region. Setting it also recolors
        /// the current canvas layer, if there is one, and calls UpdateToolColor with
        /// postCommitChange true, so a shape being edited by a creator tool takes the new color at
        /// once.
        /// </summary>
        [Browsable(false)]
        public Color LayerColor
        {
            get { return colorSwitch.Color1; }
            set
            {
                colorSwitch.Color1 = value;

                if (canvas.CurrentLayer != null)
                    canvas.CurrentLayer.Color = value;

                colorSwitch.Invalidate();
                UpdateToolColor(true);
            }
        }

        [DefaultValue(false),Browsable(false)]
        public bool PostProcessingToolVisible
        {
            get
            {
                return postProcessingSelector.Visible;
            }
            set
            {
                postProcessingSelector.Visible = value;
            }
        }

        /// <summary>
        /// Until this is called with true, undo state changes on the canvas update the undo and
        /// redo buttons but raise no RegionEditorUndoStateChanged.
        /// </summary>
        public void SetActive(bool value)
        {
            _active = value;
        }

        /// <summary>
        /// Only the brush, rectangle creator and pan tool types are recognized; any other type
        /// leaves the selection unchanged. Checking the button passes through the CheckedChanged
        /// handler attached in InitToolButton.
        /// </summary>
        public void SelectTool(Type type)
        {
            if (typeof(RegionBrushTool) == type)
                brushToolButton.Checked = true;
            else if (typeof(RegionRectangleCreatorTool) == type)
                rectToolButton.Checked = true;
            else if (typeof(RegionPanTool) == type)
                panToolButton.Checked = true;
        }

        public void InsertToolStripItem(ToolStripItem item)
        {
            toolStrip.Items.Add(item);
        }

        public void ClearStaticShapes()
        {
            staticShapes.Clear();
        }
        internal void AddStaticShape(Shape item)
        {
            staticShapes.Add(item);
        }

        /// <summary>
        /// Wraps a single point as a frozen Shapes.Point bound to the canvas; frozen shapes are
        /// painted as an overlay and are not meant to be edited.
        /// </summary>
        public void AddStaticShape(BravaRex.Point2D point)
        {
            var p = new Shapes.Point(canvas)
            {
                X = point.X,
                Y = point.Y,
                Frozen = true
            };

            AddStaticShape(p);
        }

        /// <summary>
        /// Same as the point overload, but the coordinates come from importing the given data into
        /// a new Shapes.Point.
        /// </summary>
        public void AddStaticShape(Garmetra.Data shapeData)
        {
            var p = new Shapes.Point(canvas);
            p.Import(shapeData);
            p.Frozen = true;

            AddStaticShape(p);
        }

        /// <summary>
        /// Each static shape is stroked twice, first with a 4 pixel gray pen and then a 2 pixel
        /// yellow pen (both scaled by DPI), which gives a yellow line with a gray border. A shape
        /// that throws while painting is skipped and the rest are still drawn.
        /// </summary>
        private void DrawStaticShapes(PaintEventArgs args)
        {
            if (staticShapes.Count > 0)
            {
                using (var bgPen = new Pen(Brushes.Gray, 4 * HighDPIHelper.RelativeDPI))
                using (var fgPen = new Pen(Brushes.Yellow, 2 * HighDPIHelper.RelativeDPI))
                {
                    foreach (var item in staticShapes)
                    {
                        try
                        {
                            item.Paint(args, bgPen);
                            item.Paint(args, fgPen);
                        }
                        catch { }
                    }
                }
            }
        }

        /// <summary>
        /// Paint order matters: the shape manager's editing shapes are drawn first and the static
        /// shapes last, so static overlays stay on top. A null or failing shape is skipped without
        /// stopping the paint.
        /// </summary>
        private void canvas_Paint(object sender, PaintEventArgs e)
        {
            foreach (IShape shape in shapesManager.Shapes)
            {
                if (shape != null)
                {
                    try
                    {
                        shape.Paint(e);
                    }
                    catch { }
                }
            }

            DrawStaticShapes(e);
        }

        /// <summary>
        /// Must run after AddPrimaryLayer: the brush, eraser, rectangle, ellipse, polygon and free
        /// hand tools all take primaryLayers[0], and an empty list throws here. Pan, zoom and
        /// bucket fill are not bound to a layer. Every tool except pan and zoom reports
        /// DataChanged, and the three shape creators also report CurrentToolChanged, which enables
        /// the edit button, and RegionModified.
        /// </summary>
        public void InitializeTools()
        {
            panToolButton.Tool = new RegionPanTool(canvas);
            InitToolButton(panToolButton);

            zoomToolButton.Tool = new ZoomTool(canvas);
            InitToolButton(zoomToolButton);

            var brushTool = new RegionBrushTool(canvas, primaryLayers[0]);
            brushToolButton.Tool = brushTool;
            brushTool.DataChanged += this.OnRegionEditorDataChanged;
            InitToolButton(brushToolButton);

            var eraserTool = new EraserTool(canvas, primaryLayers[0]);
            eraserToolButton.Tool = eraserTool;
            eraserTool.DataChanged += this.OnRegionEditorDataChanged;
            InitToolButton(eraserToolButton);

            var rectangleCreatorTool = new RegionRectangleCreatorTool(canvas, shapesManager, primaryLayers[0],
                regionBuffer);
            rectToolButton.Tool = rectangleCreatorTool;
            rectangleCreatorTool.CurrentToolChanged += this.CurrentToolChanged;
            rectangleCreatorTool.DataChanged += this.OnRegionEditorDataChanged;
            rectangleCreatorTool.RegionModified += this.OnRegionEditorRegionModified;

            InitToolButton(rectToolButton);

            var ellipseCreatorTool = new RegionEllipseCreatorTool(canvas, shapesManager, primaryLayers[0], regionBuffer);
            ellipseToolButton.Tool = ellipseCreatorTool;
            ellipseCreatorTool.CurrentToolChanged += this.CurrentToolChanged;
            ellipseCreatorTool.DataChanged += this.OnRegionEditorDataChanged;
            ellipseCreatorTool.RegionModified += this.OnRegionEditorRegionModified;
            InitToolButton(ellipseToolButton);

            var polygonCreatorTool = new RegionPolygonCreatorTool(canvas, shapesManager, primaryLayers[0], regionBuffer);
            polygonToolButton.Tool = polygonCreatorTool;
            polygonCreatorTool.CurrentToolChanged += this.CurrentToolChanged;
            polygonCreatorTool.DataChanged += this.OnRegionEditorDataChanged;
            polygonCreatorTool.RegionModified += this.OnRegionEditorRegionModified;

            InitToolButton(polygonToolButton);

            var freeHandPolygonCreatorTool = new RegionFreeHandPolygonTool(canvas, primaryLayers[0]);
            freeHandPolygonToolButton.Tool = freeHandPolygonCreatorTool;
            freeHandPolygonCreatorTool.DataChanged += this.OnRegionEditorDataChanged;
            InitToolButton(freeHandPolygonToolButton);

            var bucketFillTool = new RegionBucketFillTool(canvas);
            bucketFillToolButton.Tool = bucketFillTool;
            bucketFillTool.DataChanged += this.OnRegionEditorDataChanged;
            InitToolButton(bucketFillToolButton);
        }

        /// <summary>
        /// Raised whenever a tool changes layer data and after undo or redo; virtual so a derived
        /// editor can react before or instead of raising the event.
        /// </summary>
        public virtual void OnRegionEditorDataChanged()
        {
            if (RegionEditorDataChanged != null)
                RegionEditorDataChanged(this, EventArgs.Empty);
        }

        public void OnRegionEditorRegionModified()
        {
            if (RegionEditorRegionModified != null)
                RegionEditorRegionModified(this, EventArgs.Empty);
        }

        public void OnEditorUndoStateChanged()
        {
            if (RegionEditorUndoStateChanged != null)
                RegionEditorUndoStateChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// A shape creator reports here the tool that now edits its shape. The edit button is
        /// enabled and checked and then takes that tool, which makes Tool_Activated treat that tool
        /// as the edit tool and keep the editing shapes.
        /// </summary>
        protected void CurrentToolChanged(ITool tool)
        {
			editToolButton.Enabled = true;
			editToolButton.Checked = true;

			editToolButton.Tool = tool;
        }

        /// <summary>
        /// Leaves a shape modifier tool by clicking the pan button, so the switch passes through
        /// the same button and ToolsManager path as a user click.
        /// </summary>
        public void DeactivateShapeModifierTool()
        {
            if (canvas.CurrentTool is ShapeModifierTool)
            {
                panToolButton.PerformClick();
            }
        }

        /// <summary>
        /// Attaches the tool's events to the ToolsManager for each tool, but subscribes this
        /// control to the manager's events only once. Without the ToolsManagerInitialized flag
        /// every registered tool would add another set of handlers and each activation would be
        /// handled several times.
        /// </summary>
        protected void InitTool(ITool tool)
        {
            tool.Activated += this.ToolsManager.OnActivated;
            tool.Deactivated += this.ToolsManager.OnDeactivated;
            tool.StatusChanged += this.ToolsManager.OnStatusChanged;
            tool.CursorChanged += this.ToolsManager.OnCursorChanged;

            ToolsManager.RegisterTool(tool);
            if (!ToolsManagerInitialized)
            {
                ToolsManager.ToolActivated += this.Tool_Activated;
                ToolsManager.ToolDeactivated += this.Tool_Deactivated;
                ToolsManager.ToolStatusChanged += this.Tool_StatusChanged;
                ToolsManager.ToolCursorChanged += this.Tool_CursorChanged;
                ToolsManager.ToolButtonCheckedChanged += this.Tool_ButtonCheckedChanged;

                ToolsManagerInitialized = true;
            }
        }

        /// <summary>
        /// The button must already have its Tool set. The manager is hooked to the button's
        /// CheckedChanged event, the icon colors are refreshed for whatever tool is current, and
        /// the tool's Description becomes the tooltip.
        /// </summary>
        protected void InitToolButton(ToolButton button)
        {
            InitTool(button.Tool);
            button.CheckedChanged += this.ToolsManager.OnButtonCheckedChanged;
            button.Manager = ToolsManager;

            UpdateToolColor(false);
            toolTip.SetToolTip(button, button.Tool.Description);
        }

        private void Tool_CursorChanged(object sender, EventArgs e)
        {
            if (canvas.CurrentTool != sender)
            {
                // Ignore the change because this is not the active tool.
                return;
            }

            canvas.Cursor = ((ITool)sender).Cursor;
        }

        /// <summary>
        /// The status is always stored, even while the mouse is off the canvas, so it can be shown
        /// on the next MouseEnter.
        /// </summary>
        private void Tool_StatusChanged(object sender, EventArgs e)
        {
            currentToolStatus = ((ITool)sender).Status;

            if (isMouseOnCanvas == true)
            {
                toolStatusLabel.Text = currentToolStatus;
            }
        }

        /// <summary>
        /// Makes the tool current on the canvas and adapts the surrounding UI to it. The brush gets
        /// the canvas scale and the shared brush size. The tool's own tool strip items are appended
        /// and tagged so DeactivateTool can find them, its controls are sized to the side panel
        /// width minus the panel margin, and the panel is hidden when it holds no controls.
        /// </summary>
        private void Tool_Activated(object sender, EventArgs e)
        {
            ITool tool = (ITool)sender;

            canvas.CurrentTool = tool;
            UpdateToolColor(false);

            var brushToolButton = tool as RegionBrushTool;
            if (brushToolButton != null)
            {
                brushToolButton.Scale = canvas.Scale;
                brushToolButton.Size = commonBrushSize;
            }

            if (tool.ToolStripItems != null)
            {
                foreach (var item in tool.ToolStripItems)
                {
                    item.Tag = "Dynamic"; // Sets dynamic tool strip item. They'll be removed after deactivating the tool.
                    toolStrip.Items.Add(item);

                }
            }

            if (tool.Controls != null)
            {
                foreach (Control control in tool.Controls)
                {
                    control.Width = currentToolPanel.ClientSize.Width - currentToolPanel.Margin.Horizontal;
                    currentToolPanel.Controls.Add(control);
                }
            }

            currentToolPanel.Visible = currentToolPanel.Controls.Count > 0;

            // Any tool other than the edit tool ends the editing of shapes. If the activation came
            // from a shape creator whose button is not checked, for example one activated from
            // code, its button is checked so the buttons match the canvas tool.
            if (sender != editToolButton.Tool)
            {
                ClearEditingTool();


                if (sender == rectToolButton.Tool && !rectToolButton.Checked)
                {
                    rectToolButton.Checked = true;
                }


                if (sender == polygonToolButton.Tool && !polygonToolButton.Checked)
                {
                    polygonToolButton.Checked = true;
                }


                if (sender == ellipseToolButton.Tool && !ellipseToolButton.Checked)
                {
                    ellipseToolButton.Checked = true;
                }

            }

        }

        /// <summary>
        /// Only buttons holding a RegionShapeCreatorBase are considered; the button is checked when
        /// the canvas tool is either that creator or the editing tool it created.
        /// </summary>
        private void TryRestoreShapeTool(ToolButton tool)
        {
            var restoredTool = tool.Tool as RegionShapeCreatorBase;

            if (restoredTool == null)
                return;

            if (restoredTool == canvas.CurrentTool ||
                restoredTool.EditingTool == canvas.CurrentTool)
                tool.Checked = true;
        }

        /// <summary>
        /// The edit button loses its tool and is disabled. If the canvas tool is a creator, its
        /// shapes are removed and the control repainted, and the shape manager is emptied in any
        /// case.
        /// </summary>
        public void ClearEditingTool()
        {
            editToolButton.Tool = null;
            editToolButton.Enabled = false;


            var currentOperator = canvas.CurrentTool as ICreatorRegionBase;
            if (currentOperator != null)
            {
                currentOperator.RemoveShapes();
                this.Refresh();
            }

            shapesManager.Clear();
        }

        /// <summary>
        /// Every tool strip item tagged Dynamic is removed, whichever tool added it; the matches
        /// are copied with ToList first because the Items collection is changed inside the loop.
        /// The tool's side panel controls are removed, and a brush stores its size back into
        /// commonBrushSize so the next activation starts from it.
        /// </summary>
        protected void DeactivateTool(ITool tool)
        {
            foreach (ToolStripItem item in toolStrip.Items.Cast<ToolStripItem>().Where(item => (item.Tag as String) == "Dynamic").ToList())
                toolStrip.Items.Remove(item);

            if (tool.Controls != null)
            {
                foreach (Control c in tool.Controls)
                {
                    if (c != null)
                        currentToolPanel.Controls.Remove(c);
                }
            }

            var brushButtonTool = tool as RegionBrushTool;
            if (brushButtonTool != null)
            {
                commonBrushSize = brushButtonTool.Size;

            }
        }

        private void Tool_Deactivated(object sender, EventArgs e)
        {
            DeactivateTool(sender as ITool);
        }

        /// <summary>
        /// Each primary layer is unsubscribed from SizeChanged before the list is cleared, so
        /// removed layers no longer push undo steps or update the size boxes.
        /// </summary>
        public void RemoveAllLayers()
        {
            foreach (var item in primaryLayers)
            {
                item.SizeChanged -= region_SizeChanged;
            }

            canvas.RemoveAllLayers();
            primaryLayers.Clear();
        }

        /// <summary>
        /// Index 0 is the layer the tools, InitializeBrushSize, ImportPrimaryLayer and
        /// ExportPrimaryLayer work on; only primary layers are watched for size changes.
        /// </summary>
        private readonly List<RegionShape> primaryLayers = new List<RegionShape>();

        internal void AddPrimaryLayer(RegionShape region)
        {
            canvas.AddLayer(region, true);
            primaryLayers.Add(region);
            region.SizeChanged += region_SizeChanged;
        }

        /// <summary>
        /// A secondary layer is shown on the canvas but is not added to primaryLayers, so it gets
        /// no SizeChanged handling and is never the target of the tools.
        /// </summary>
        internal void AddSecondaryLayer(RegionShape region)
        {
            canvas.AddLayer(region, true);
        }

        public void InvalidateCanvas()
        {
            canvas.Invalidate();
        }

        public enum AdjustmentType
        {
            Region,
            Image,
            Content,
            Nothing

        }

        /// <summary>
        /// Static, so the last adjust button pressed in any instance decides what
        /// AdjustCanvasDefault does in every instance; it starts as Content.
        /// </summary>
        private static AdjustmentType defaultAdjustmentType = AdjustmentType.Content;

        public void AdjustCanvas(AdjustmentType type)
        {
            switch (type)
            {
                case AdjustmentType.Region:
                    canvas.AdjustToRegion();
                    break;
                case AdjustmentType.Image:
                    canvas.AdjustToImage();
                    break;
                case AdjustmentType.Content:
                    canvas.AdjustToContent();
                    break;
                case AdjustmentType.Nothing:
                    canvas.AdjustToNothing();
                    break;
            }
        }

        public void AdjustCanvasDefault()
        {
            AdjustCanvas(defaultAdjustmentType);
        }

        /// <summary>
        /// Derives one size for brush and eraser from the larger side of the first primary layer
        /// divided by 20 and clamped to 1..300. For a 1000 by 400 layer that is 50; for 10 by 10 it
        /// is 0 and rises to 1; for 8000 by 100 it is 400 and falls to 300. Nothing changes if
        /// either tool is missing or no layer exists.
        /// </summary>
        public void InitializeBrushSize()
        {
            var brush = brushToolButton.Tool as RegionBrushTool;
            var eraser = eraserToolButton.Tool as EraserTool;
            if (brush != null && eraser != null && primaryLayers.Any())
            {
                commonBrushSize = Math.Min(300, Math.Max(1, Math.Max(primaryLayers[0].Width, primaryLayers[0].Height) / 20));
                brush.Size = eraser.Size = commonBrushSize;
            }
        }

        /// <summary>
        /// A layer size change becomes an undo step: through the creator tool when a shape creator
        /// is current, so it can record its own state, and through the canvas otherwise. The canvas
        /// is then redrawn and the size boxes refreshed.
        /// </summary>
        private void region_SizeChanged(object sender, EventArgs e)
        {
            var currentTool = canvas.CurrentTool as RegionShapeCreatorBase;
            if (currentTool != null)
            {
                currentTool.PushUndoChange();
            }
            else
            {

                canvas.PushUndoableChange();
            }
            canvas.Invalidate();
            UpdateRegionFrameSizeTextbox();
        }

        private DialogResult ShowMessageBox(string header, string message, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return ZENLEVIO.Forms.MessageBox.Show(this, "", header, message, buttons, icon);
        }

        /// <summary>
        /// Zero or negative sizes are ignored. A ModifierAndCreatorTool is left first by clicking
        /// pan. If the canvas rejects the new size by throwing, the previous size is set again and
        /// the error shown, so the frame is not left half changed.
        /// </summary>
        private void UpdateRegionFrameSize(int width, int height)
        {
            if (width > 0 && height > 0)
            {
                var prevWidth = canvas.RegionFrameSize.Width;
                var prevHeight = canvas.RegionFrameSize.Height;

                try
                {
                    if (canvas.CurrentTool is ModifierAndCreatorTool)
                    {
                        panToolButton.PerformClick();
                    }
                    canvas.RegionFrameSize = new Size(width, height);
                }
                catch (Exception ex)
                {
                    canvas.RegionFrameSize = new Size(prevWidth, prevHeight);
                    ShowMessageBox(Translator.Tr("Could not set region size to {0} x {1}.", width, height), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private void UpdateRegionFrameSizeTextbox()
        {
            txtWidth.Text = canvas.RegionFrameSize.Width.ToString();
            txtHeight.Text = canvas.RegionFrameSize.Height.ToString();
        }

        /// <summary>
        /// During initialization the frame is not resized to the image and the view is not
        /// adjusted; otherwise the frame takes the image size, e.g. a 640 by 480 image gives a 640
        /// by 480 frame, and adjustCanvas moves the view onto the image. The fit button is enabled
        /// only while an image is set.
        /// </summary>
        public void SetBackground(BravaRex.Image image, bool initialization, bool adjustCanvas)
        {
            canvas.Image = image;
            fitRegionToImage.Enabled = image != null;

            if (image != null && !initialization)
                UpdateRegionFrameSize(image.Width, image.Height);

            UpdateRegionFrameSizeTextbox();

            if (!initialization && adjustCanvas)
                canvas.AdjustToImage();

            canvas.Invalidate();
        }

        public BravaRex.Image GetBackground()
        {
            return canvas.Image;
        }

        public void SetBackgroundInfo(string info)
        {
            canvas.BackgroundInfo = info;
        }

        public void SuspendUndoChanges()
        {
            canvas.SuspendUndoChanges();
        }

        /// <summary>
        /// Pairs with SuspendUndoChanges; pushLastChange is passed to the canvas unchanged.
        /// </summary>
        public void ResumeUndoChanges(bool pushLastChange)
        {
            canvas.ResumeUndoChanges(pushLastChange);
        }

        /// <summary>
        /// Raised by tools on data changes and after canvas undo or redo.
        /// </summary>
        public event EventHandler RegionEditorDataChanged;
        /// <summary>
        /// Raised only by the rectangle, ellipse and polygon creator tools.
        /// </summary>
        public event EventHandler RegionEditorRegionModified;
        /// <summary>
        /// Raised when canvas undo or redo availability changes, and only while the control is
        /// active.
        /// </summary>
        public event EventHandler RegionEditorUndoStateChanged;

        internal void PushUndoableChange()
        {
            canvas.PushUndoableChange();
        }

        internal void PushUndoableChange(IUndoStep undoStep)
        {
            canvas.PushUndoableChange(undoStep);
        }

        public void ResetUndo()
        {
            canvas.ResetUndo();
        }

        /// <summary>
        /// Asks each shape creator tool, when its button holds one, to deactivate.
        /// </summary>
        public void TryDeactivatePlugins()
        {
            (ellipseToolButton.Tool as RegionShapeCreatorBase)?.DeactivateTool();
            (polygonToolButton.Tool as RegionShapeCreatorBase)?.DeactivateTool();
            (rectToolButton.Tool as RegionShapeCreatorBase)?.DeactivateTool();
        }

        /// <summary>
        /// Moves focus to the canvas after a user clicks a tool button, so keys reach the canvas.
        /// ResetToolToDefault sets isAutomaticSelection while it unchecks buttons, so those changes
        /// do not steal focus.
        /// </summary>
        private void Tool_ButtonCheckedChanged(object sender, EventArgs e)
        {
            if (this.isAutomaticSelection)
                return;

            canvas.Focus();
        }

        private void colorSwitch_CurrentColorChanged(object sender, EventArgs e)
        {
            UpdateToolColor(true);
        }

        /// <summary>
        /// Drawing tools paint White while the switch is on Color1 and Transparent otherwise, which
        /// makes them draw or erase. Creator tools receive the current color; with postCommitChange
        /// true the color is also applied to their existing shape and the control repainted. The
        /// bucket fill is set to primary when the foreground part is selected.
        /// </summary>
        private void UpdateToolColor(bool postCommitChange)
        {
            var drawTool = canvas.CurrentTool as RegionDrawToolBase;
            if (drawTool != null)
            {
                if (colorSwitch.CurrentColor == colorSwitch.Color1)
                {
                    drawTool.Color = Color.White;
                }
                else
                {
                    drawTool.Color = Color.Transparent;
                }
            }

            var creatorTool = canvas.CurrentTool as ICreatorRegionBase;
            if (creatorTool != null)
            {
                if (postCommitChange == false)
                    creatorTool.Color = colorSwitch.CurrentColor;
                else
                {
                    creatorTool.SetColorAndApplyChanges(colorSwitch.CurrentColor);
                    this.Refresh();
                }
            }

            var bucketFillTool = canvas.CurrentTool as RegionBucketFillTool;
            if (bucketFillTool != null)
            {
                bucketFillTool.IsPrimaryColor = (colorSwitch.Current == ColorSwitchPart.Foreground) ? true : false;
            }

            // The icon transform is the difference between the HSV of Color1 and the fixed values
            // below. For a Color1 hue of 0, H becomes -209.5, which RecolorImage then adds to the
            // hue of the affected icon pixels.
            var colorDifference = new ComplexColor(colorSwitch.Color1);

            var hsv = new HSVTransform();
            hsv.H = colorDifference.HSV.H - 209.5F;
            hsv.V = colorDifference.HSV.V - 0.98F;
            hsv.S = colorDifference.HSV.S - 0.9F;

            // The background part of the switch selects the erase icon set.
            UpdateIcons(hsv, (colorSwitch.Current == ColorSwitchPart.Foreground) ? false : true);
        }

        /// <summary>
        /// Holds signed offsets added to H, S and V of icon pixels, not an absolute color.
        /// </summary>
        private class HSVTransform
        {
            public float H;

            public float S;

            public float V;
        }

        /// <summary>
        /// Always works on a DPI-scaled copy, so the resource bitmap is never written. Pixels are
        /// read and written as four bytes each in B, G, R, A order. Only pixels whose hue lies
        /// within 20 of 209 are changed: the offsets are added, the hue is wrapped back into 0..360
        /// and S and V are clamped to 0..1, and alpha is kept. Example: a pixel of hue 200 with H
        /// offset -209.5 gives -9.5, wrapped to 350.5.
        /// </summary>
        private unsafe System.Drawing.Image RecolorImage(Bitmap img, HSVTransform color)
        {
            if (color == null)
            {
                return HighDPIHelper.ScaleImage(img);
            }

            Bitmap newImg = HighDPIHelper.ScaleImage(img);
            var data = newImg.LockBits(
                    new System.Drawing.Rectangle(0, 0, newImg.Width, newImg.Height),
                    System.Drawing.Imaging.ImageLockMode.ReadWrite,
                    newImg.PixelFormat
                );
            var ptr = data.Scan0;

            for (int y = 0; y < newImg.Height; y++)
            {
                for (int x = 0; x < newImg.Width; x++)
                {
                    byte b = *((byte*)ptr + 0);
                    byte g = *((byte*)ptr + 1);
                    byte r = *((byte*)ptr + 2);
                    byte a = *((byte*)ptr + 3);

                    var originalColor = Color.FromArgb(a, r, g, b);

                    var actualColor = new ComplexColor(originalColor).HSV;
                    if (Math.Abs(actualColor.H -209)<=20)
                    {
                        actualColor.H = actualColor.H + color.H;

                        if (actualColor.H > 360.0F)
                        {
                            actualColor.H = actualColor.H - 360.0F;
                        }
                        if (actualColor.H < 0.0F)
                        {
                            actualColor.H = actualColor.H + 360.0F;
                        }

                        actualColor.V = actualColor.V + color.V;
                        actualColor.V = Math.Max(0, Math.Min(actualColor.V, 1));

                        actualColor.S = actualColor.S + color.S;
                        actualColor.S = Math.Max(0, Math.Min(actualColor.S, 1));

                        var newColor = new ComplexColor(actualColor).RGB;

                        byte a1 = (byte)Math.Max(0, Math.Min(255, (int)originalColor.A));
                        byte r1 = (byte)Math.Max(0, Math.Min(255, (int)newColor.R));
                        byte g1 = (byte)Math.Max(0, Math.Min(255, (int)newColor.G));
                        byte b1 = (byte)Math.Max(0, Math.Min(255, (int)newColor.B));

                        // set
                        *((byte*)ptr + 0) = b1;
                        *((byte*)ptr + 1) = g1;
                        *((byte*)ptr + 2) = r1;
                        *((byte*)ptr + 3) = a1;
                    }
                    // move to next pixel
                    ptr += 4;
                }
            }

            newImg.UnlockBits(data);
            return newImg;
        }


        /// <summary>
        /// Switches to pan before clearing, so no creator keeps shapes that refer to the cleared
        /// content, and then gives focus back to the canvas.
        /// </summary>
        private void clearButton_Click(object sender, EventArgs e)
        {
            this.panToolButton.PerformClick();
            canvas.Clear();
            canvas.Focus();
        }

        /// <summary>
        /// Returns when there is no image, since a null image makes the null-coalesced test true,
        /// or when it is not valid, and also when the frame already has the image size. A creator
        /// tool is left through pan, and any pending size preview of the pan tool is cleared after
        /// the resize.
        /// </summary>
        private void fitRegionToImage_Click(object sender, EventArgs e)
        {
            if (!canvas.Image?.Valid ?? true)
                return;

            var imageSize = new Size(canvas.Image.Width, canvas.Image.Height);
            if (canvas.RegionFrameSize == imageSize)
                return;

            if (canvas.CurrentTool is ICreatorRegionBase)
            {
                panToolButton.PerformClick();
            }

            canvas.RegionFrameSize = imageSize;
            var panTool = canvas.CurrentTool as RegionPanTool;
            if (panTool != null)
            {
                panTool.SizePreview = RectangleF.Empty;
            }
        }

        /// <summary>
        /// Keeps the scale box and the brush's scale in step with zoom changes made on the canvas
        /// itself, such as by the zoom tool.
        /// </summary>
        private void canvas_ScaleChanged(object sender, EventArgs e)
        {
            scaleComboBox.Value = canvas.Scale;
            RegionBrushTool regionBrushTool = canvas.CurrentTool as RegionBrushTool;
            if (regionBrushTool!=null)
            {
                regionBrushTool.Scale = canvas.Scale;
            }
        }

        /// <summary>
        /// Each adjust button also becomes the default used by AdjustCanvasDefault.
        /// </summary>
        private void adjustToContentButton_Click(object sender, EventArgs e)
        {
            canvas.AdjustToContent();
            defaultAdjustmentType = AdjustmentType.Content;
        }

        private void adjustToDataButton_Click(object sender, EventArgs e)
        {
            canvas.AdjustToRegion();
            defaultAdjustmentType = AdjustmentType.Region;
        }

        private void adjustToImageButton_Click(object sender, EventArgs e)
        {
            canvas.AdjustToImage();
            defaultAdjustmentType = AdjustmentType.Image;
        }

        private void scaleComboBox_ValueChanged(object sender, EventArgs e)
        {
            canvas.Scale = scaleComboBox.Value;
        }

        /// <summary>
        /// Shows the pointer position in canvas coordinates, truncated to whole numbers, e.g. 12.8
        /// and -3.4 show as "12; -3".
        /// </summary>
        private void canvas_MouseMove(object sender, MouseEventArgs e)
        {
            PointF p = canvas.GetNativePoint(e.Location, true, true);
            positionLabel.Text = string.Format("{0}; {1}", (int)p.X, (int)p.Y);
        }

        private void canvas_MouseLeave(object sender, EventArgs e)
        {
            positionLabel.Text = "";
            toolStatusLabel.Text = "";
            isMouseOnCanvas = false;
        }

        private void canvas_MouseEnter(object sender, EventArgs e)
        {
            isMouseOnCanvas = true;
            toolStatusLabel.Text = currentToolStatus;
        }

        /// <summary>
        /// Shared by CanUndoChanged and CanRedoChanged, so both buttons are refreshed whichever
        /// flag changed.
        /// </summary>
        private void canvas_CanUndoRedoChanged(object sender, EventArgs e)
        {
            undoButton.Enabled = canvas.CanUndo;
            redoButton.Enabled = canvas.CanRedo;

            if(_active)
                OnEditorUndoStateChanged();
        }

        /// <summary>
        /// An undo or redo can change the frame size, so the size boxes are refreshed afterwards.
        /// </summary>
        private void undoButton_Click(object sender, EventArgs e)
        {
            canvas.Undo();
            UpdateRegionFrameSizeTextbox();
        }

        private void redoButton_Click(object sender, EventArgs e)
        {
            canvas.Redo();
            UpdateRegionFrameSizeTextbox();
        }

        /// <summary>
        /// Sizes up to 17000 on both sides pass without asking; a larger width or height needs the
        /// user to confirm with OK.
        /// </summary>
        public bool AskAboutTooBigRegion(int width, int height)
        {
            if (width <= 17000 && height <= 17000)
                return true;

            return ShowMessageBox(Translator.Tr("Are you sure to use such large region size?"),
                    Translator.Tr("This may result in reduced editor performance."), MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK;
        }

        /// <summary>
        /// Commits the typed size when focus leaves a size box. An unchanged size returns at once;
        /// a declined confirmation or unparsable text falls through so the boxes show the real
        /// frame size again and the pan preview is cleared.
        /// </summary>
        private void txtSize_Leave(object sender, EventArgs e)
        {
            int width = 0;
            int height = 0;

            if (int.TryParse(txtWidth.Text, out width) && int.TryParse(txtHeight.Text, out height))
            {
                if (canvas.RegionFrameSize == new Size(width, height))
                    return;

                if (AskAboutTooBigRegion(width, height))
                {
                    UpdateRegionFrameSize(width, height);
                }
            }

            UpdateRegionFrameSizeTextbox();

            var panTool = canvas.CurrentTool as RegionPanTool;
            if (panTool != null)
            {
                panTool.SizePreview = RectangleF.Empty;
            }
        }

        /// <summary>
        /// Live preview while typing, only with the pan tool current and a size box focused. The
        /// guard flag stops the write-back to the boxes from running this again, and the finally
        /// block clears it even on the early returns. Preview sides are capped at 65535, e.g.
        /// typing 100000 shows a 65535 preview and rewrites the box to 65535; if setting the
        /// preview throws, the previous preview is kept.
        /// </summary>
        private void txtSize_TextChanged(object sender, EventArgs e)
        {
            if (ignoreTextChanged)
                return;
            try
            {
                ignoreTextChanged = true;
                var panTool = canvas.CurrentTool as RegionPanTool;
                if (panTool == null)
                    return;

                if (!txtHeight.Focused && !txtWidth.Focused)
                    return;

                int width = 0;
                int height = 0;
                if (!int.TryParse(txtWidth.Text, out width) || !int.TryParse(txtHeight.Text, out height))
                    return;

                if (canvas.RegionFrameSize == new Size(width, height))
                    return;

                if (width <= 0 || height <= 0)
                    return;

                var oldPreviewSize = panTool.SizePreview;

                try
                {
                    panTool.SizePreview = new RectangleF(0, 0, Math.Min(ushort.MaxValue, width),
                    Math.Min(ushort.MaxValue, height));
                    canvas.Invalidate();
                    canvas.Update();
                }
                catch (Exception)
                {
                    panTool.SizePreview = oldPreviewSize;
                    canvas.Invalidate();
                    canvas.Update();
                }

                if (width != (int)panTool.SizePreview.Width)
                {
                    txtWidth.Text = ((int)panTool.SizePreview.Width).ToString();
                }

                if (height != (int)panTool.SizePreview.Height)
                {
                    txtHeight.Text = ((int)panTool.SizePreview.Height).ToString();
                }

            }
            finally
            {
                ignoreTextChanged = false;
            }
        }

        /// <summary>
        /// Enter commits the size like leaving the box, but without the unchanged-size check;
        /// Escape only restores the text from the real frame size.
        /// </summary>
        private void txtSize_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Enter)
            {
                int width = 0;
                int height = 0;

                if (int.TryParse(txtWidth.Text, out width) && int.TryParse(txtHeight.Text, out height) && AskAboutTooBigRegion(width, height))
                {
                    UpdateRegionFrameSize(width, height);
                }

                UpdateRegionFrameSizeTextbox();

                var panTool = canvas.CurrentTool as RegionPanTool;
                if (panTool != null)
                {
                    panTool.SizePreview = RectangleF.Empty;
                }
            }
            else if (e.KeyData == Keys.Escape)
            {
                UpdateRegionFrameSizeTextbox();
            }
        }

        /// <summary>
        /// The menu is rebuilt from the canvas for the point under the cursor each time it opens. A
        /// null source or an empty list cancels opening, so no empty menu is shown; the items are
        /// copied into a list first so the count is known before the menu is refilled.
        /// </summary>
        private void canvasContextMenu_Opening(object sender, CancelEventArgs e)
        {
            var mouseLocation = (this.canvas.PointToClient(Cursor.Position));

            var source = canvas.GetContextMenuItems(mouseLocation);

            if (source == null)
            {
                e.Cancel = true;
                return;
            }

            var list = new List<ToolStripItem>(source);
            ((ContextMenuStrip)sender).Items.Clear();
            e.Cancel = list.Count == 0;

            foreach (var item in list)
            {
                ((ContextMenuStrip)sender).Items.Add(item);
            }
        }

        /// <summary>
        /// Throws when no primary layer exists; the import is recorded as one undo step on the
        /// canvas.
        /// </summary>
        public void ImportPrimaryLayer(BravaRex.Region shape)
        {
            if (primaryLayers.Count == 0)
                throw new Exception("Layers are not created.");

            primaryLayers[0].Import(shape);
            canvas.PushUndoableChange();
        }


        public BravaRex.Region ExportPrimaryLayer()
        {
            if (primaryLayers.Count == 0)
                throw new Exception("Layers are not created.");

            return primaryLayers[0].ExportRegion();
        }

        /// <summary>
        /// B selects the brush and E the eraser through their buttons, after the base handler has
        /// run.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            if (e.KeyCode == Keys.B)
            {
                brushToolButton.PerformClick();
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.E)
            {
                eraserToolButton.PerformClick();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Key-down and key-up messages are routed to OnKeyDown and OnKeyUp here, so the tool
        /// shortcuts are seen before the focused child control. When a shortcut sets Handled the
        /// message is consumed; any other key goes on to the base handling.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            var e = new KeyEventArgs(keyData);

            switch (msg.Msg)
            {
                case 0x0100://WM_KEYDOWN
                    OnKeyDown(e);
                    break;
                case 0x0101://WM_KEYUP
                    OnKeyUp(e);
                    break;
                default:
                    break;
            }

            if (e.Handled)
            {
                return true;
            }
            else
            {
                return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        public void SetLargerEditorPointSnapSize(bool larger)
        {
            ((IDisplay)canvas).LargerEditorPointSnapSize = larger;
        }

        /// <summary>
        /// Puts the default tool, possibly null if SetDefaultTool was never called, on the canvas
        /// and unchecks every tool button. isAutomaticSelection is held for the duration so the
        /// unchecking does not move focus, and the finally block clears it even if a step throws.
        /// </summary>
        public void ResetToolToDefault()
        {
            try
            {
                this.isAutomaticSelection = true;
                canvas.CurrentTool = defaultTool;
                canvas.ResetCursor();

                foreach (var button in this.toolsPanel.Controls.OfType<ToolButton>())
                {
                    button.Checked = false;
                }
            }
            finally
            {
                this.isAutomaticSelection = false;
            }
        }

        private ITool defaultTool;

        public void SetDefaultTool(ITool tool)
        {
            this.defaultTool = tool;
        }

        /// <summary>
        /// The current tool gets its Deactivate call before it is removed from the canvas, then the
        /// default tool is installed.
        /// </summary>
        public void DeactivateCurrentTool()
        {
            canvas.CurrentTool?.Deactivate();
            canvas.CurrentTool = null;

            canvas.ResetCursor();
            this.ResetToolToDefault();
        }

        /// <summary>
        /// True only while ResetToolToDefault changes the buttons from code.
        /// </summary>
        protected bool isAutomaticSelection;
        /// <summary>
        /// Set after the first InitTool subscribes this control to the ToolsManager events.
        /// </summary>
        private bool ToolsManagerInitialized;

        /// <summary>
        /// The button images come from RecolorImage and are owned by this control, so they are
        /// disposed here along with the designer components; the null checks cover buttons that
        /// were never created.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            brushToolButton?.Image?.Dispose();
            ellipseToolButton?.Image?.Dispose();
            rectToolButton?.Image?.Dispose();
            freeHandPolygonToolButton?.Image?.Dispose();
            polygonToolButton?.Image?.Dispose();
            zoomToolButton?.Image?.Dispose();
            eraserToolButton?.Image?.Dispose();
            editToolButton?.Image?.Dispose();
            panToolButton?.Image?.Dispose();
            bucketFillToolButton?.Image?.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Runs once from the constructor; the tool button tooltips are set separately in
        /// InitToolButton from each tool's description.
        /// </summary>
        private void Retranslate()
        {
            adjustToDataButton.ToolTipText = Translator.Tr("Adjust view to Region Frame.");
            adjustToImageButton.ToolTipText = Translator.Tr("Adjust view to Image.");
            adjustToContentButton.ToolTipText = Translator.Tr("Adjust view to Content.");
            undoButton.ToolTipText = Translator.Tr("Undo");
            redoButton.ToolTipText = Translator.Tr("Redo");
            clearButton.ToolTipText = Translator.Tr("Clear");
            fitRegionToImage.ToolTipText = Translator.Tr("Adjust region frame size to the selected background image.");
            toolTip.SetToolTip(colorSwitch, Translator.Tr("Current Drawing Mode (Drawing/Erasing)"));
            toolStripLabelWidth.Text = Translator.Tr("Width") + ":";
            toolStripLabelHeight.Text = Translator.Tr("Height") + ":";
            toolStripLabelScale.Text = Translator.Tr("Scale") + ":";
        }

        #region Component Designer generated code

        /// <summary>
        /// Designer layout and event wiring. Both size boxes send Enter and TextChanged to
        /// txtSize_TextChanged, plus Leave and KeyDown, and accept at most six characters. The
        /// canvas sends CanUndoChanged and CanRedoChanged to one handler. The edit and fit-to-image
        /// buttons start disabled, and the color switch starts on its foreground part with Color1
        /// DodgerBlue and Color2 Transparent.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.txtWidth = new EnteredToolStripTextBox();
            this.txtHeight = new EnteredToolStripTextBox();
            this.leftPanel = new System.Windows.Forms.Panel();
            this.currentToolPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.toolsPanel = new System.Windows.Forms.Panel();
            this.colorSwitch = new ColorSwitch();
            this.zoomToolButton = new ToolButton();
            this.toolStatusLabel = new System.Windows.Forms.Label();
            this.freeHandPolygonToolButton = new ToolButton();
            this.bucketFillToolButton = new ToolButton();
            this.brushToolButton = new ToolButton();
            this.eraserToolButton = new ToolButton();
            this.polygonToolButton = new ToolButton();
            this.ellipseToolButton = new ToolButton();
            this.rectToolButton = new ToolButton();
            this.panToolButton = new ToolButton();
            this.editToolButton = new ToolButton();
            this.canvasHolder = new System.Windows.Forms.Panel();
            this.canvas = new ViewPanel();
            this.viewPanelContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.bottomPanel = new System.Windows.Forms.Panel();
            this.positionLabel = new System.Windows.Forms.Label();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.toolStrip = new WelreVio.Controls.ToolStrip();
            this.undoButton = new System.Windows.Forms.ToolStripButton();
            this.redoButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparatorAfterUndoTools = new System.Windows.Forms.ToolStripSeparator();
            this.clearButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparatorAfterClearTool = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabelWidth = new System.Windows.Forms.ToolStripLabel();
            this.toolStripLabelHeight = new System.Windows.Forms.ToolStripLabel();
            this.fitRegionToImage = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabelScale = new System.Windows.Forms.ToolStripLabel();
            this.scaleComboBox = new ScaleComboBox();
            this.adjustToContentButton = new System.Windows.Forms.ToolStripButton();
            this.adjustToImageButton = new System.Windows.Forms.ToolStripButton();
            this.adjustToDataButton = new System.Windows.Forms.ToolStripButton();
            this.postProcessingSelector = new ZENLEVIO.Controls.PostProcessingMethodSelectorToolStripButton();
            this.leftPanel.SuspendLayout();
            this.toolsPanel.SuspendLayout();
            this.canvasHolder.SuspendLayout();
            this.bottomPanel.SuspendLayout();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtWidth
            // 
            this.txtWidth.Margin = new System.Windows.Forms.Padding(2, 1, 2, 2);
            this.txtWidth.MaxLength = 6;
            this.txtWidth.Name = "txtWidth";
            this.txtWidth.Size = new System.Drawing.Size(45, 37);
            this.txtWidth.Enter += new System.EventHandler(this.txtSize_TextChanged);
            this.txtWidth.Leave += new System.EventHandler(this.txtSize_Leave);
            this.txtWidth.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtSize_KeyDown);
            this.txtWidth.TextChanged += new System.EventHandler(this.txtSize_TextChanged);
            // 
            // txtHeight
            // 
            this.txtHeight.Margin = new System.Windows.Forms.Padding(2, 1, 2, 2);
            this.txtHeight.MaxLength = 6;
            this.txtHeight.Name = "txtHeight";
            this.txtHeight.Size = new System.Drawing.Size(45, 37);
            this.txtHeight.Enter += new System.EventHandler(this.txtSize_TextChanged);
            this.txtHeight.Leave += new System.EventHandler(this.txtSize_Leave);
            this.txtHeight.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtSize_KeyDown);
            this.txtHeight.TextChanged += new System.EventHandler(this.txtSize_TextChanged);
            // 
            // leftPanel
            // 
            this.leftPanel.Controls.Add(this.currentToolPanel);
            this.leftPanel.Controls.Add(this.toolsPanel);
            this.leftPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.leftPanel.Location = new System.Drawing.Point(0, 0);
            this.leftPanel.Name = "leftPanel";
            this.leftPanel.Size = new System.Drawing.Size(54, 630);
            this.leftPanel.TabIndex = 13;
            // 
            // currentToolPanel
            // 
            this.currentToolPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.currentToolPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.currentToolPanel.Location = new System.Drawing.Point(0, 415);
            this.currentToolPanel.Name = "currentToolPanel";
            this.currentToolPanel.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.currentToolPanel.Size = new System.Drawing.Size(54, 185);
            this.currentToolPanel.TabIndex = 2;
            // 
            // toolsPanel
            // 
            this.toolsPanel.Controls.Add(this.colorSwitch);
            this.toolsPanel.Controls.Add(this.zoomToolButton);
            this.toolsPanel.Controls.Add(this.freeHandPolygonToolButton);
            this.toolsPanel.Controls.Add(this.brushToolButton);
            this.toolsPanel.Controls.Add(this.eraserToolButton);
            this.toolsPanel.Controls.Add(this.polygonToolButton);
            this.toolsPanel.Controls.Add(this.ellipseToolButton);
            this.toolsPanel.Controls.Add(this.rectToolButton);
            this.toolsPanel.Controls.Add(this.panToolButton);
            this.toolsPanel.Controls.Add(this.editToolButton);
            this.toolsPanel.Controls.Add(this.bucketFillToolButton);
            this.toolsPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.toolsPanel.Location = new System.Drawing.Point(0, 0);
            this.toolsPanel.Name = "toolsPanel";
            this.toolsPanel.Size = new System.Drawing.Size(54, 445);
            this.toolsPanel.TabIndex = 1;
            // 
            // colorSwitch
            // 
            this.colorSwitch.BackColor = System.Drawing.Color.Transparent;
            this.colorSwitch.Current = ColorSwitchPart.Foreground;
            this.colorSwitch.Color1 = System.Drawing.Color.DodgerBlue;
            this.colorSwitch.Color2 = System.Drawing.Color.Transparent;
            this.colorSwitch.Dock = System.Windows.Forms.DockStyle.Top;
            this.colorSwitch.Location = new System.Drawing.Point(0, 0);
            this.colorSwitch.Name = "colorSwitch";
            this.colorSwitch.Padding = new System.Windows.Forms.Padding(6);
            this.colorSwitch.Size = new System.Drawing.Size(54, 41);
            this.colorSwitch.TabIndex = 0;
            this.colorSwitch.CurrentColorChanged += new System.EventHandler(this.colorSwitch_CurrentColorChanged);
            // 
            // zoomToolButton
            // 
            this.zoomToolButton.Appearance = System.Windows.Forms.Appearance.Button;
            this.zoomToolButton.Location = new System.Drawing.Point(12, 127);
            this.zoomToolButton.Name = "zoomToolButton";
            this.zoomToolButton.Size = new System.Drawing.Size(30, 30);
            this.zoomToolButton.TabIndex = 1;
            this.zoomToolButton.TipLabel = this.toolStatusLabel;
            this.zoomToolButton.Tool = null;
            this.zoomToolButton.UseVisualStyleBackColor = true;
            // 
            // toolStatusLabel
            // 
            this.toolStatusLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.toolStatusLabel.AutoEllipsis = true;
            this.toolStatusLabel.Location = new System.Drawing.Point(106, 8);
            this.toolStatusLabel.Name = "toolStatusLabel";
            this.toolStatusLabel.Size = new System.Drawing.Size(635, 13);
            this.toolStatusLabel.TabIndex = 3;
            // 
            // freeHandPolygonToolButton
            // 
            this.freeHandPolygonToolButton.Appearance = System.Windows.Forms.Appearance.Button;
            this.freeHandPolygonToolButton.Location = new System.Drawing.Point(12, 371);
            this.freeHandPolygonToolButton.Name = "freeHandPolygonToolButton";
            this.freeHandPolygonToolButton.Size = new System.Drawing.Size(30, 30);
            this.freeHandPolygonToolButton.TabIndex = 6;
            this.freeHandPolygonToolButton.TipLabel = this.toolStatusLabel;
            this.freeHandPolygonToolButton.Tool = null;
            this.freeHandPolygonToolButton.UseVisualStyleBackColor = true;
            // 
            // bucketFillToolButton
            // 
            this.bucketFillToolButton.Appearance = System.Windows.Forms.Appearance.Button;
            this.bucketFillToolButton.Location = new System.Drawing.Point(12, 407);
            this.bucketFillToolButton.Name = "bucketFillToolButton";
            this.bucketFillToolButton.Size = new System.Drawing.Size(30, 30);
            this.bucketFillToolButton.TabIndex = 6;
            this.bucketFillToolButton.TipLabel = this.toolStatusLabel;
            this.bucketFillToolButton.Tool = null;
            this.bucketFillToolButton.UseVisualStyleBackColor = true;
            // 
            // brushToolButton
            // 
            this.brushToolButton.Appearance = System.Windows.Forms.Appearance.Button;
            this.brushToolButton.Location = new System.Drawing.Point(12, 213);
            this.brushToolButton.Name = "brushToolButton";
            this.brushToolButton.Size = new System.Drawing.Size(30, 30);
            this.brushToolButton.TabIndex = 2;
            this.brushToolButton.TipLabel = this.toolStatusLabel;
            this.brushToolButton.Tool = null;
            this.brushToolButton.UseVisualStyleBackColor = true;
            // 
            // eraserToolButton
            // 
            this.eraserToolButton.Appearance = System.Windows.Forms.Appearance.Button;
            this.eraserToolButton.Location = new System.Drawing.Point(12, 177);
            this.eraserToolButton.Name = "eraserToolButton";
            this.eraserToolButton.Size = new System.Drawing.Size(30, 30);
            this.eraserToolButton.TabIndex = 2;
            this.eraserToolButton.TipLabel = this.toolStatusLabel;
            this.eraserToolButton.Tool = null;
            this.eraserToolButton.UseVisualStyleBackColor = true;
            // 
            // polygonToolButton
            // 
            this.polygonToolButton.Appearance = System.Windows.Forms.Appearance.Button;
            this.polygonToolButton.Location = new System.Drawing.Point(12, 335);
            this.polygonToolButton.Name = "polygonToolButton";
            this.polygonToolButton.Size = new System.Drawing.Size(30, 30);
            this.polygonToolButton.TabIndex = 5;
            this.polygonToolButton.TipLabel = this.toolStatusLabel;
            this.polygonToolButton.Tool = null;
            this.polygonToolButton.UseVisualStyleBackColor = true;
            // 
            // ellipseToolButton
            // 
            this.ellipseToolButton.Appearance = System.Windows.Forms.Appearance.Button;
            this.ellipseToolButton.Location = new System.Drawing.Point(12, 299);
            this.ellipseToolButton.Name = "ellipseToolButton";
            this.ellipseToolButton.Size = new System.Drawing.Size(30, 30);
            this.ellipseToolButton.TabIndex = 4;
            this.ellipseToolButton.TipLabel = this.toolStatusLabel;
            this.ellipseToolButton.Tool = null;
            this.ellipseToolButton.UseVisualStyleBackColor = true;
            // 
            // rectToolButton
            // 
            this.rectToolButton.Appearance = System.Windows.Forms.Appearance.Button;
            this.rectToolButton.Location = new System.Drawing.Point(12, 263);
            this.rectToolButton.Name = "rectToolButton";
            this.rectToolButton.Size = new System.Drawing.Size(30, 30);
            this.rectToolButton.TabIndex = 3;
            this.rectToolButton.TipLabel = this.toolStatusLabel;
            this.rectToolButton.Tool = null;
            this.rectToolButton.UseVisualStyleBackColor = true;
            // 
            // panToolButton
            // 
            this.panToolButton.Appearance = System.Windows.Forms.Appearance.Button;
            this.panToolButton.Location = new System.Drawing.Point(12, 91);
            this.panToolButton.Name = "panToolButton";
            this.panToolButton.Size = new System.Drawing.Size(30, 30);
            this.panToolButton.TabIndex = 0;
            this.panToolButton.TipLabel = this.toolStatusLabel;
            this.panToolButton.Tool = null;
            this.panToolButton.UseVisualStyleBackColor = true;
            // 
            // editToolButton
            // 
            this.editToolButton.Appearance = System.Windows.Forms.Appearance.Button;
            this.editToolButton.Enabled = false;
            this.editToolButton.Location = new System.Drawing.Point(12, 55);
            this.editToolButton.Name = "editToolButton";
            this.editToolButton.Size = new System.Drawing.Size(30, 30);
            this.editToolButton.TabIndex = 0;
            this.editToolButton.TipLabel = this.toolStatusLabel;
            this.editToolButton.Tool = null;
            this.editToolButton.UseVisualStyleBackColor = true;
            this.editToolButton.CheckedChanged += new System.EventHandler(this.Tool_ButtonCheckedChanged);
            // 
            // canvasHolder
            // 
            this.canvasHolder.BackColor = System.Drawing.Color.Transparent;
            this.canvasHolder.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.canvasHolder.Controls.Add(this.canvas);
            this.canvasHolder.Dock = System.Windows.Forms.DockStyle.Fill;
            this.canvasHolder.Location = new System.Drawing.Point(54, 40);
            this.canvasHolder.Name = "canvasHolder";
            this.canvasHolder.Padding = new System.Windows.Forms.Padding(4);
            this.canvasHolder.Size = new System.Drawing.Size(746, 530);
            this.canvasHolder.TabIndex = 14;
            // 
            // canvas
            // 
            this.canvas.BackColor = System.Drawing.Color.Black;
            this.canvas.ContextMenuStrip = this.viewPanelContextMenu;
            this.canvas.CoordinateSystemVisible = true;
            this.canvas.Dock = System.Windows.Forms.DockStyle.Fill;
            this.canvas.GridEnabled = true;
            this.canvas.Location = new System.Drawing.Point(4, 4);
            this.canvas.Name = "canvas";
            this.canvas.RegionFrameSize = new System.Drawing.Size(0, 0);
            this.canvas.Scale = 1F;
            this.canvas.Size = new System.Drawing.Size(736, 520);
            this.canvas.TabIndex = 2;
            this.canvas.Tag = "XC";
            this.canvas.CanUndoChanged += new System.EventHandler(this.canvas_CanUndoRedoChanged);
            this.canvas.CanRedoChanged += new System.EventHandler(this.canvas_CanUndoRedoChanged);
            this.canvas.ScaleChanged += new System.EventHandler(this.canvas_ScaleChanged);
            this.canvas.Paint += new System.Windows.Forms.PaintEventHandler(this.canvas_Paint);
            this.canvas.MouseEnter += new System.EventHandler(this.canvas_MouseEnter);
            this.canvas.MouseLeave += new System.EventHandler(this.canvas_MouseLeave);
            this.canvas.MouseMove += new System.Windows.Forms.MouseEventHandler(this.canvas_MouseMove);
            // 
            // viewPanelContextMenu
            // 
            this.viewPanelContextMenu.Name = "viewPanelContextMenu";
            this.viewPanelContextMenu.Size = new System.Drawing.Size(61, 4);
            this.viewPanelContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.canvasContextMenu_Opening);
            // 
            // bottomPanel
            // 
            this.bottomPanel.BackColor = System.Drawing.Color.Transparent;
            this.bottomPanel.Controls.Add(this.toolStatusLabel);
            this.bottomPanel.Controls.Add(this.positionLabel);
            this.bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.bottomPanel.Location = new System.Drawing.Point(54, 570);
            this.bottomPanel.Name = "bottomPanel";
            this.bottomPanel.Padding = new System.Windows.Forms.Padding(2);
            this.bottomPanel.Size = new System.Drawing.Size(746, 30);
            this.bottomPanel.TabIndex = 3;
            // 
            // positionLabel
            // 
            this.positionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.positionLabel.AutoSize = true;
            this.positionLabel.Location = new System.Drawing.Point(9, 8);
            this.positionLabel.Name = "positionLabel";
            this.positionLabel.Size = new System.Drawing.Size(0, 13);
            this.positionLabel.TabIndex = 2;
            // 
            // toolStrip
            // 
            this.toolStrip.AutoSize = false;
            this.toolStrip.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.undoButton,
            this.redoButton,
            this.toolStripSeparatorAfterUndoTools,
            this.clearButton,
            this.toolStripSeparatorAfterClearTool,
            this.toolStripLabelWidth,
            this.txtWidth,
            this.toolStripLabelHeight,
            this.txtHeight,
            this.fitRegionToImage,
            this.toolStripSeparator3,
            this.toolStripLabelScale,
            this.scaleComboBox,
            this.adjustToContentButton,
            this.adjustToImageButton,
            this.adjustToDataButton,
            this.postProcessingSelector});
            this.toolStrip.Location = new System.Drawing.Point(54, 0);
            this.toolStrip.Margin = new System.Windows.Forms.Padding(0, 0, 0, 10);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.toolStrip.Size = new System.Drawing.Size(746, 40);
            this.toolStrip.TabIndex = 15;
            this.toolStrip.Text = "toolStrip";
            // 
            // undoButton
            // 
            this.undoButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.undoButton.Image = Resources.undo;
            this.undoButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.undoButton.Margin = new System.Windows.Forms.Padding(10, 1, 2, 2);
            this.undoButton.Name = "undoButton";
            this.undoButton.Size = new System.Drawing.Size(23, 37);
            this.undoButton.Text = "toolStripButton1";
            this.undoButton.Click += new System.EventHandler(this.undoButton_Click);
            // 
            // redoButton
            // 
            this.redoButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.redoButton.Image = Resources.redo;
            this.redoButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.redoButton.Margin = new System.Windows.Forms.Padding(2, 1, 0, 2);
            this.redoButton.Name = "redoButton";
            this.redoButton.Size = new System.Drawing.Size(23, 37);
            this.redoButton.Text = "toolStripButton2";
            this.redoButton.Click += new System.EventHandler(this.redoButton_Click);
            // 
            // toolStripSeparatorAfterUndoTools
            // 
            this.toolStripSeparatorAfterUndoTools.Margin = new System.Windows.Forms.Padding(2, 1, 2, 2);
            this.toolStripSeparatorAfterUndoTools.Name = "toolStripSeparatorAfterUndoTools";
            this.toolStripSeparatorAfterUndoTools.Size = new System.Drawing.Size(6, 37);
            // 
            // clearButton
            // 
            this.clearButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.clearButton.Image = Resources.clear;
            this.clearButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.clearButton.Margin = new System.Windows.Forms.Padding(2, 1, 0, 2);
            this.clearButton.Name = "clearButton";
            this.clearButton.Size = new System.Drawing.Size(23, 37);
            this.clearButton.Text = "toolStripButton3";
            this.clearButton.Click += new System.EventHandler(this.clearButton_Click);
            // 
            // toolStripSeparatorAfterClearTool
            // 
            this.toolStripSeparatorAfterClearTool.Margin = new System.Windows.Forms.Padding(2, 1, 2, 2);
            this.toolStripSeparatorAfterClearTool.Name = "toolStripSeparatorAfterClearTool";
            this.toolStripSeparatorAfterClearTool.Size = new System.Drawing.Size(6, 37);
            // 
            // toolStripLabelWidth
            // 
            this.toolStripLabelWidth.Margin = new System.Windows.Forms.Padding(2, 1, 2, 2);
            this.toolStripLabelWidth.Name = "toolStripLabelWidth";
            this.toolStripLabelWidth.Size = new System.Drawing.Size(42, 37);
            this.toolStripLabelWidth.Text = "Width:";
            // 
            // toolStripLabelHeight
            // 
            this.toolStripLabelHeight.Margin = new System.Windows.Forms.Padding(2, 1, 2, 2);
            this.toolStripLabelHeight.Name = "toolStripLabelHeight";
            this.toolStripLabelHeight.Size = new System.Drawing.Size(46, 37);
            this.toolStripLabelHeight.Text = "Height:";
            // 
            // fitRegionToImage
            // 
            this.fitRegionToImage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.fitRegionToImage.Enabled = false;
            this.fitRegionToImage.Image = Resources.fitRegionToImage;
            this.fitRegionToImage.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.fitRegionToImage.Margin = new System.Windows.Forms.Padding(2, 1, 0, 2);
            this.fitRegionToImage.Name = "fitRegionToImage";
            this.fitRegionToImage.Size = new System.Drawing.Size(23, 37);
            this.fitRegionToImage.Text = "fitRegionToImage";
            this.fitRegionToImage.Click += new System.EventHandler(this.fitRegionToImage_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Margin = new System.Windows.Forms.Padding(2, 1, 2, 2);
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 37);
            // 
            // toolStripLabelScale
            // 
            this.toolStripLabelScale.Margin = new System.Windows.Forms.Padding(2, 1, 2, 2);
            this.toolStripLabelScale.Name = "toolStripLabelScale";
            this.toolStripLabelScale.Size = new System.Drawing.Size(37, 37);
            this.toolStripLabelScale.Text = "Scale:";
            // 
            // scaleComboBox
            // 
            this.scaleComboBox.Margin = new System.Windows.Forms.Padding(2, 1, 2, 2);
            this.scaleComboBox.Name = "scaleComboBox";
            this.scaleComboBox.Size = new System.Drawing.Size(95, 37);
            this.scaleComboBox.ValueChanged += new System.EventHandler(this.scaleComboBox_ValueChanged);
            // 
            // adjustToContentButton
            // 
            this.adjustToContentButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.adjustToContentButton.Image = Resources.adjustToContent;
            this.adjustToContentButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.adjustToContentButton.Margin = new System.Windows.Forms.Padding(2, 1, 2, 2);
            this.adjustToContentButton.Name = "adjustToContentButton";
            this.adjustToContentButton.Size = new System.Drawing.Size(23, 37);
            this.adjustToContentButton.Text = "toolStripButton5";
            this.adjustToContentButton.Click += new System.EventHandler(this.adjustToContentButton_Click);
            // 
            // adjustToImageButton
            // 
            this.adjustToImageButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.adjustToImageButton.Image = Resources.adjustToImage;
            this.adjustToImageButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.adjustToImageButton.Margin = new System.Windows.Forms.Padding(2, 1, 2, 2);
            this.adjustToImageButton.Name = "adjustToImageButton";
            this.adjustToImageButton.Size = new System.Drawing.Size(23, 37);
            this.adjustToImageButton.Text = "toolStripButton5";
            this.adjustToImageButton.Click += new System.EventHandler(this.adjustToImageButton_Click);
            // 
            // adjustToDataButton
            // 
            this.adjustToDataButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.adjustToDataButton.Image = Resources.adjustToElements;
            this.adjustToDataButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.adjustToDataButton.Margin = new System.Windows.Forms.Padding(2, 1, 2, 2);
            this.adjustToDataButton.Name = "adjustToDataButton";
            this.adjustToDataButton.Size = new System.Drawing.Size(23, 37);
            this.adjustToDataButton.Text = "toolStripButton4";
            this.adjustToDataButton.Click += new System.EventHandler(this.adjustToDataButton_Click);
            // 
            // RegionEditorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.canvasHolder);
            this.Controls.Add(this.toolStrip);
            this.Controls.Add(this.bottomPanel);
            this.Controls.Add(this.leftPanel);
            this.Name = "RegionEditorControl";
            this.Size = new System.Drawing.Size(800, 600);
            this.leftPanel.ResumeLayout(false);
            this.toolsPanel.ResumeLayout(false);
            this.canvasHolder.ResumeLayout(false);
            this.bottomPanel.ResumeLayout(false);
            this.bottomPanel.PerformLayout();
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
