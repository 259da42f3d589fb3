/*
 * Builds the shared deep-learning sample editor on top of the region editor. The constructor moves
 * the base toolstrip and canvas into a ToolStripContainer with a breadcrumb strip, adds the
 * region, secondary, heatmap and ROI layers to the canvas, and adds ROI and result buttons that
 * VisibilityManager groups by tab. The ROI is edited through a dashed rectangle or ellipse held by
 * shapesManager. Each edit goes through OnRoiChanged into the roi field and the dimming roiLayer,
 * and RoiChanged reports it. Host code calls OnBeforeElementChanged before OnElementChanged,
 * supplies images through SetBackground, SetPreprocessedImage and SetHeatmapLayer, and subclasses
 * react through the virtual tab and class-selector hooks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Colors;
using TallaRo.Controls;
using TallaRo.Data.Dialogs.DeepLearning.Config;
using TallaRo.Data.Dialogs.DeepLearning.Controls;
using TallaRo.Data.Dialogs.DeepLearning.Controls.SampleEditor;
using TallaRo.Data.Dialogs.DeepLearning.SampleEditor;
using TallaRo.Data.Dialogs.RegionEditor;
using TallaRo.Data.Dialogs.Tools;
using TallaRo.Shapes;
using Point = System.Drawing.Point;
using BravaRex;
using BravaRexKit;
using ZENLEVIO.Common;
using ZENLEVIO.Controls;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    partial class SampleEditorBase
    {
        /// <summary>
        /// Events the owning dialog subscribes to. They are raised from toolstrip clicks, ROI edits
        /// and associated-shape selection, and each is invoked with ?. so a missing subscriber is
        /// skipped.
        /// </summary>
        public event EventHandler RoiChanged;
        public event EventHandler SetRoiToAllClicked;
        public event EventHandler ClassifyClicked;
        public event EventHandler ClassifyAllClicked;
        public event Action OpenGridSearchClicked;
        public event Action<Rectangle2D?> AddNewRoiRequested;
        public event Action GenerateReportClicked;
        public event Action<RoiShape> AssociatedShapeSelected;
        public event Action<bool> AutoMarkingRequested;

        /// <summary>
        /// Enable heatmap view mode options.
        /// </summary>
        protected bool UsesHeatmap { set { useHeatmap = value; } }

        /// <summary>
        /// Heatmap is visible automatically when 'Results' tab is opened.
        /// </summary>
        protected bool ShowHeatmapByDefault { set { showHeatmapByDefault = value; } }

        /// <summary>
        /// Enable ROI duplication button and separator.
        /// </summary>
        protected bool UseRoiDuplicate
        {
            // Shows or hides the duplicate-ROI button and its separator now. It also adds them to,
            // or removes them from, the Roi tab group in VisibilityManager, so later tab switches
            // follow the same choice.
            set
            {
                roiSeparator3.Visible = value;
                addRoiButton.Visible = value;

                if (value)
                {
                    VisibilityManager.AddItem(roiSeparator3, Tab.Roi);
                    VisibilityManager.AddItem(addRoiButton, Tab.Roi);
                }
                else
                {
                    VisibilityManager.Remove(roiSeparator3);
                    VisibilityManager.Remove(addRoiButton);
                }
            }
        }

        /// <summary>
        /// Enable class selector panel above the canvas.
        /// </summary>
        protected bool UsesClassSelectorPanel
        {
            // classSelector is created hidden in PrepareClassSelector. Once it is visible,
            // ChangeTab enables it only on tabs other than Roi and Results.
            set { classSelector.Visible = value; }
        }

        /// <summary>
        /// Determines which group of controls is visible, based on currently selected tab.
        /// </summary>
        [DefaultValue(Tab.None)]
        protected Tab CurrentTab
        {
            get { return currentTab; }
            // OnBeforeTabChanged runs while currentTab still holds the old tab, so overrides can
            // still see which tab is being left. ChangeTab then runs with the field already
            // updated. Setting the same tab again does nothing.
            set
            {
                if (currentTab != value)
                {
                    OnBeforeTabChanged(value);
                    currentTab = value;
                    ChangeTab(value);
                }
            }
        }

        protected bool LayersVisible
        {
            get { return layers.Visible; }
            set { layers.Visible = value; }
        }

        protected bool RegionLayerVisible
        {
            get { return regionLayer.Visible; }
            set { regionLayer.Visible = value; }
        }

        /// <summary>
        /// Exposes the primary editable layer, which is the one the canvas drawing tools write to,
        /// for ImportActiveLayer and GetCurrentLayer.
        /// </summary>
        public RegionShape SampleRegionLayer => regionLayer;

        /// <summary>
        /// Shapes created by ShowAssociatedRois. The list is also checked by electionChanged and
        /// ChangeTab, so it must stay in step with the shapes registered in shapesManager.
        /// </summary>
        private List<AssociatedRoiShape> associatedRoiShapes = new List<AssociatedRoiShape>();

        /// <summary>
        /// Maps toolstrip items to the tab that shows them. Items registered here are switched on
        /// or off by ShowControls in ChangeTab.
        /// </summary>
        protected readonly VisibilityManager VisibilityManager = new VisibilityManager();
        protected ToolStripButton topShowHeatmap = new ToolStripButton();
        protected ToolStripButton topShowPreprocessing = new ToolStripButton();

        /// <summary>
        /// Font and brush for the "results not available" overlay in CanvasOnPaint. The brush is a
        /// grey at alpha 180, so the image under it stays faintly visible.
        /// </summary>
        private Font resultsFont = new Font(SystemFonts.DefaultFont.FontFamily, 12, FontStyle.Bold);
        private Brush resultsBrush = new SolidBrush(Color.FromArgb(180, Color.Gray));

        #region Controls and methods

        /// <summary>
        /// <see cref="SampleEditorBase"/> constructor.
        /// </summary>
        protected SampleEditorBase()
        {
            // The order matters here. PrepareToolStrips needs the designer controls, and
            // PrepareClassSelector needs the toolsContainer that PrepareToolStrips creates.
            InitializeComponent();

            PrepareToolStrips();
            PrepareClassSelector();

            // shapesManager has to exist before PrepareRoiTools, which registers the dashed
            // rectangle and ellipse with it and builds the modifier tools on it.
            shapesManager = new ShapesManager(canvas);
            canvas.Paint += CanvasOnPaint;
            canvas.DoubleClick += new EventHandler((sender, args) =>
            {
                // A double-click opens the ROI editor only on the Roi tab, and only when a valid
                // image is loaded.
                if (currentTab == Tab.Roi && (canvas.Image?.Valid ?? false))
                    ShowRoiEditor();
            });

            // The 100 by 100 size is only a starting value. SetBackground resizes every layer to
            // the loaded image.
            regionLayer = new RegionShape(100, 100)
            {
                LayerName = "Primary layer"
            };
            AddPrimaryLayer(regionLayer);

            layers = new RegionShapeArray(100, 100)
            {
                LayerName = "Secondary layers"
            };
            canvas.AddLayer(layers, true);

            heatmapLayer = new HeatmapLayer()
            {
                LayerName = "Heatmap layer",
                Visible = false
            };
            // Besides the primary region layer, three layers are added in this order: secondary
            // regions, heatmap (hidden until results are shown) and ROI. The ROI layer uses black
            // at alpha 120, so the area it covers is dimmed.
            canvas.AddLayer(heatmapLayer, true);
            roiLayer = new RegionShape(100, 100)
            {
                Color = Color.FromArgb(120, 0, 0, 0),
                LayerName = "Roi layer"
            };
            canvas.AddLayer(roiLayer, true);

            // Drawing tools edit the primary layer, not the secondary, heatmap or ROI layers.
            canvas.CurrentLayer = regionLayer;
            PrepareRoiTools();
            PrepareResults();

            PrepareCanvas();

            clearButton.Visible = false;
            toolStripSeparatorAfterClearTool.Visible = false;
            // The base clear tool and its separator are hidden, and the post-processing tool is
            // shown. PrepareTopTools places its view buttons right after postProcessingSelector.
            PostProcessingToolVisible = true;

            adjustToContentButton.AutoSize = false;
            adjustToContentButton.Height = HighDPIHelper.Rescale(35);

            scaleComboBox.AutoSize = false;
            scaleComboBox.Width = HighDPIHelper.Rescale(75);
            canvas.Scale = 1;

            // The handler name is kept as it stands. It reacts to associated ROI shapes being
            // clicked.
            shapesManager.SelectionChanged += electionChanged;

            generateReportButton = new ToolStripButton();
            generateReportButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            generateReportButton.Image = Properties.Resources.save_report;
            generateReportButton.Click += (s, a) => GenerateReportClicked?.Invoke();
            generateReportButton.ToolTipText = Translator.Tr("Save report to a file") + "...";

            openGridSearchTool = new ToolStripButton();
            openGridSearchTool.DisplayStyle = ToolStripItemDisplayStyle.Image;
            openGridSearchTool.ToolTipText = Translator.Tr("Open automatic training window") + "...";
            openGridSearchTool.Image = Properties.Resources.grid_search;
            openGridSearchTool.Click += (s, a) => OpenGridSearchClicked?.Invoke();

            // Each insert at index 2 pushes the items before it to the right. The final order at
            // indexes 2, 3 and 4 is separator, report button, grid-search button.
            toolStrip.Items.Insert(2, openGridSearchTool);
            toolStrip.Items.Insert(2, generateReportButton);
            toolStrip.Items.Insert(2, new ToolStripImageSeparator());

            InitAccessibleNames();
        }

        /// <summary>
        /// These names are fixed identifiers, not translated text, so they stay the same in every
        /// UI language.
        /// </summary>
        private void InitAccessibleNames()
        {
            openGridSearchTool.AccessibleName = "#SampleEditorBaseName_OpenGridSearch_Button";
            generateReportButton.AccessibleName = "#SampleEditorBaseName_GenerateReportButton";
            canvas.AccessibleName = "#SampleEditorBaseName_Canvas";
            ellipseToolButton.AccessibleName = "#SampleEditorBaseName_EllipseRoiShape";
            rectToolButton.AccessibleName = "#SampleEditorBaseName_RectangleRoiShape";
            roiSelectorButton.AccessibleName = "#SampleEditorBaseName_RoiSelectorButton";
            topShowHeatmap.AccessibleName = "#SampleEditorBaseName_ShowHeatmapButton";
            topShowPreprocessing.AccessibleName = "#SampleEditorBaseName_ShowPrepocessingButton";
        }

        /// <summary>
        /// Runs on every selection change in shapesManager. It only acts when associated shapes
        /// exist and at least one is selected. The active tool is reset, and the last selected
        /// shape's ROI is passed to AssociatedShapeSelected.
        /// </summary>
        private void electionChanged(object sender, EventArgs e)
        {
            if (!associatedRoiShapes.Any())
                return;

            var selected = shapesManager.Shapes.OfType<AssociatedRoiShape>().Where(
                    (ars) => ars.Selected
                );
            if (!selected.Any())
                return;

            ResetToolToDefault();
            AssociatedShapeSelected?.Invoke(selected.Last().Roi.Shape);
        }

        /// <summary>
        /// Width and height are swapped from panToolButton on purpose: the switch is sized with its
        /// height equal to the button's width and its width equal to the button's height. Docking
        /// is turned off first so the explicit size and left edge take effect.
        /// </summary>
        protected void UpdateColorSwitchSize()
        {
            colorSwitch.Dock = DockStyle.None;
            colorSwitch.Height = panToolButton.Width;
            colorSwitch.Width = panToolButton.Height;
            colorSwitch.Left = panToolButton.Left;
        }

        /// <summary>
        /// Moves canvasHolder, leftPanel and toolStrip out of the control's own collection and into
        /// a ToolStripContainer. The content panel holds the canvas and tools, and the top panel
        /// holds the breadcrumbs and toolbar. Layout is suspended around the rebuild and resumed at
        /// the end.
        /// </summary>
        private void PrepareToolStrips()
        {
            Controls.Remove(canvasHolder);
            Controls.Remove(leftPanel);
            Controls.Remove(toolStrip);

            breadcrumbsStrip = new BreadcrumbToolStrip();
            breadcrumbsStrip.GripStyle = ToolStripGripStyle.Hidden;

            toolsContainer = new ToolStripContainer();
            toolsContainer.ContentPanel.SuspendLayout();
            toolsContainer.TopToolStripPanel.SuspendLayout();
            SuspendLayout();

            toolsContainer.ContentPanel.Controls.Add(canvasHolder);
            toolsContainer.ContentPanel.Controls.Add(leftPanel);
            toolsContainer.ContentPanel.Size = new System.Drawing.Size(800, 372);

            toolsContainer.Dock = DockStyle.Fill;
            toolsContainer.Size = new System.Drawing.Size(800, 450);

            toolsContainer.TopToolStripPanel.Controls.Add(breadcrumbsStrip);
            toolsContainer.TopToolStripPanel.Controls.Add(toolStrip);

            toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            toolStrip.Stretch = true;
            toolStrip.RenderMode = ToolStripRenderMode.Professional;
            toolStrip.Items[0].Margin = new Padding(2);
            breadcrumbsStrip.Stretch = true;
            breadcrumbsStrip.RenderMode = ToolStripRenderMode.Professional;

            // Clicking a breadcrumb goes through the CurrentTab setter, so tab-change hooks run
            // the same way as a programmatic switch.
            breadcrumbsStrip.TabChanged += (tab) => { CurrentTab = tab; };

            Controls.Add(toolsContainer);

            toolsContainer.ContentPanel.ResumeLayout(false);
            toolsContainer.TopToolStripPanel.ResumeLayout(false);
            toolsContainer.ResumeLayout(false);
            toolsContainer.PerformLayout();

            // WinForms docks controls in reverse z-order. After these two calls toolsContainer is
            // at index 0 and classificationPanel at index 1. The right-docked panel therefore
            // takes its 250 pixels first, and the Fill container gets the rest.
            Controls.SetChildIndex(classificationPanel, 0);
            Controls.SetChildIndex(toolsContainer, 0);
            ResumeLayout(false);
        }

        private void PrepareClassSelector()
        {
            // The selector is docked at the top of the content panel above the canvas. It stays
            // hidden until a subclass sets UsesClassSelectorPanel.
            classSelector = new ClassSelectorPanel();
            toolsContainer.ContentPanel.Controls.Add(classSelector);

            classSelector.Dock = DockStyle.Top;
            classSelector.Location = new Point(0, 0);
            classSelector.Name = "classSelector";
            classSelector.Size = new System.Drawing.Size(800, 28);
            classSelector.TabIndex = 0;
            classSelector.ClassesEditorButtonPressed += classSelector_ClassesEditorButtonPressed;
            classSelector.ClassChanged += classSelector_ClassChanged;
            classSelector.Visible = false;
        }

        /// <summary>
        /// Creates three breadcrumbs and puts them into a <see cref="BreadcrumbToolStrip"/>.
        /// </summary>
        protected void PrepareThreeTabs(string firstName, System.Drawing.Image firstIcon, Tab firstTab)
        {
            // Builds the three tabs in order: the caller's first tab, Region of Interest, then
            // Training Results.
            var adjustBreadCrumb = new Crumb(firstName, firstIcon, firstTab);
            var roiBreadCrumb = new Crumb(Translator.Tr("Region of Interest"),
                Properties.Resources.roi_tool, Tab.Roi);
            var classifyBreadCrumb = new Crumb(Translator.Tr("Training Results"),
                Properties.Resources.results_tool, Tab.Results);

            breadcrumbsStrip.AddCrumbs(adjustBreadCrumb, roiBreadCrumb, classifyBreadCrumb);
        }

        /// <summary>
        /// Creates two breadcrumbs and puts them into a <see cref="BreadcrumbToolStrip"/>.
        /// </summary>
        protected void PrepareTwoTabs(string name, System.Drawing.Image icon)
        {
            // Builds a two-tab layout in which the caller's name and icon label the Roi tab,
            // followed by Training Results.
            var roiBreadCrumb = new Crumb(name, icon, Tab.Roi);
            var classifyBreadCrumb = new Crumb(Translator.Tr("Training Results"),
                Properties.Resources.results_tool, Tab.Results);

            breadcrumbsStrip.AddCrumbs(roiBreadCrumb, classifyBreadCrumb);
        }

        /// <summary>
        /// Configures the canvas.
        /// </summary>
        private void PrepareCanvas()
        {
            // Repeats the canvas flags already set in InitializeComponent and applies the base
            // editor defaults. The tool panel starts disabled until OnElementChanged finds a
            // selection.
            canvas.DrawBackgroundGrid = true;
            canvas.DrawRegionFrame = false;
            canvas.DrawBackgroundFrame = false;
            canvas.CoordinateSystemVisible = false;

            IsRegionFrameEditable = false;
            StatusBarVisible = false;
            SetToolsPanelEnabled(false);

            LayerColor = Color.DodgerBlue;
            InitializeTools();
            SetActive(true);

            ShowGrid = false;
        }

        /// <summary>
        /// Builds the View group, with a separator, a label and the Pre-processing and Heatmap
        /// toggles. Subclasses call it after setting UsesHeatmap, because the heatmap toggle is
        /// registered with VisibilityManager only when useHeatmap is already true.
        /// </summary>
        protected virtual void PrepareTopTools()
        {
            topSeparator = new ToolStripImageSeparator();
            topLabel = new ToolStripLabel(Translator.Tr("View") + ":");

            topShowHeatmap.ToolTipText = Translator.Tr("Show heatmap computed by the neural network.");
            topShowHeatmap.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            topShowHeatmap.Text = Translator.Tr("Heatmap");
            topShowHeatmap.Image = Properties.Resources.heatmap;
            topShowHeatmap.Checked = false;
            topShowHeatmap.CheckOnClick = true;
            topShowHeatmap.Visible = false;
            // Toggling the button shows or hides the heatmap layer through SetHeatmapVisibility,
            // which also keeps the button's checked state in step with the layer.
            topShowHeatmap.CheckedChanged += (s, args) =>
            {
                SetHeatmapVisibility(topShowHeatmap.Checked);
                canvas.Invalidate();
            };

            if (useHeatmap)VisibilityManager.AddItem(topShowHeatmap, Tab.Results, false);

            topShowPreprocessing.ToolTipText = Translator.Tr("Show/hide pre-processing view.");
            topShowPreprocessing.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            topShowPreprocessing.Text = Translator.Tr("Pre-processing");
            topShowPreprocessing.Image = Properties.Resources.preprocessing;
            topShowPreprocessing.CheckOnClick = true;
            topShowPreprocessing.Visible = true;
            // Switching the view calls UpdateBackground again, which chooses between
            // preprocessedImage and currentBackground.
            topShowPreprocessing.CheckedChanged += (s, args) =>
            {
                UpdateBackground();
                Invalidate();
            };

            // The items are inserted at the same index in reverse order, so they end up as
            // separator, label, Pre-processing, Heatmap right after postProcessingSelector.
            var idx = toolStrip.Items.IndexOf(postProcessingSelector) + 1;
            toolStrip.Items.Insert(idx, topShowHeatmap);
            toolStrip.Items.Insert(idx, topShowPreprocessing);
            toolStrip.Items.Insert(idx, topLabel);
            toolStrip.Items.Insert(idx, topSeparator);
        }

        protected override CreateParams CreateParams
        {
            get
            {
                var createParams = base.CreateParams;
                // WS_EX_COMPOSITED makes Windows paint the window and all its children
                // double-buffered, bottom to top. This cuts flicker when tabs swap many toolstrip
                // items.
                createParams.ExStyle |= Win32Wrappers.WS_EX_COMPOSITED;
                return createParams;
            }
        }

        #endregion Controls and methods

        #region ROI

        /// <summary>
        /// Gets or sets the picked ROI. Checks if the ROI is never set to null.
        /// </summary>
        [Browsable(false)]
        public RoiShape Roi
        {
            get { return roi; }
            // The getter returns the stored shape. The setter goes through OnRoiSet so the dashed
            // editing shapes and the dimming layer are synchronised with the new ROI.
            set { OnRoiSet(value); }
        }

        /// <summary>
        /// Sets the ROI properly.
        /// </summary>
        protected void OnRoiSet(RoiShape value)
        {
            // The flag stops OnRoiChanged, which ChangeRoiType calls, from raising RoiChanged for
            // a value the caller has just supplied. The finally block clears the flag even if
            // ChangeRoiType throws.
            try
            {
                disableRoiNotification = true;
                roi = value;
                // ChangeRoiType returns at once when no valid image is loaded. In that case only
                // the direct imports below update the dashed shapes.
                ChangeRoiType(roi.CurrentType);

                if (roi.CurrentType == RoiShape.Type.Rectangle)
                    rectangle.Import(roi.Rectangle);
                else if (roi.CurrentType == RoiShape.Type.Ellipse)
                    ellipse.Import(roi.Ellipse);

                ShowRoiLayer();
            }
            finally
            {
                disableRoiNotification = false;
            }
        }

        [Browsable(false)]
        public RoiShape TrainedRoi
        {
            get { return trainedRoi; }
            // Only the Results tab displays trainedRoi, so the dimming layer is redrawn right away
            // only when that tab is open.
            set
            {
                trainedRoi = value;
                if (currentTab == Tab.Results)
                    ShowRoiLayer();
            }
        }

        /// <summary>
        /// Changes the ROI type, without changing the currently selected shape.
        /// </summary>
        /// <param name="newRoiType">ROI type.</param>
        private void ChangeRoiType(RoiShape.Type newRoiType)
        {
            // Every later step needs the image size or an editable canvas, so without a valid
            // image the type is left unchanged.
            if (!(canvas.Image?.Valid ?? false)) return;

            roi.CurrentType = newRoiType;

            // None means "whole image". With the default Rectangle type it becomes a rectangle
            // from the origin of image width by height, for example 640 by 480 for such an image.
            // Any other default throws.
            if (newRoiType == RoiShape.Type.None)
            {
                if (DefaultRoiType == RoiShape.Type.Rectangle)
                {
                    rectangle.Import(0, 0, 0, this.canvas.Image.Width, this.canvas.Image.Height);
                    roi.CurrentType = RoiShape.Type.Rectangle;
                }
                else
                {
                    throw new InvalidOperationException("Invalid ROI type");
                }
            }
            else if (newRoiType == RoiShape.Type.Ellipse)
                ellipse.Import(roi.Rectangle);
            else
                rectangle.Import(roi.Rectangle);

            // Updates the toolbar check marks without raising any events.
            CurrentRoiType = roi.CurrentType;

            if (currentTab == Tab.Roi)
            {
                ShowRoiShape(roi.CurrentType);
                canvas.CurrentTool = roiModifierTool;
            }

            // OnRoiChanged writes the dashed shape back into roi and redraws the dimming layer.
            // ClearHistory afterwards keeps undo from stepping back across a type change.
            OnRoiChanged();
            canvas.Invalidate();
            ClearHistory();
        }

        private void ShowRoiShape(RoiShape.Type? type)
        {
            // A null or None type shows the rectangle, matching how ChangeRoiType converts None
            // into a full-image rectangle.
            var ellipseSelected = type == RoiShape.Type.Ellipse;
            var rectangleSelected = type == RoiShape.Type.None || type == RoiShape.Type.Rectangle;

            this.ellipse.Hidden = !ellipseSelected;
            this.ellipse.Selected = ellipseSelected;
            this.rectangle.Hidden = !rectangleSelected;
            this.rectangle.Selected = rectangleSelected;
        }

        #endregion ROI

        #region Communication with SampleTabs

        /// <summary>
        /// Determines whether results are available to be displayed.
        /// </summary>
        protected bool AreResultsAvailable()
        {
            // Without a heatmap, results are always treated as available. With a heatmap, they
            // count as available only once a heatmap has been loaded.
            if (!useHeatmap)
            {
                return true;
            }

            return !heatmapLayer.Empty;
        }

        /// <summary>
        /// Canvas paint method. Paints associated ROIs and info that results are not available.
        /// </summary>
        protected virtual void CanvasOnPaint(object sender, PaintEventArgs paintEventArgs)
        {
            // Paints the shapes managed by shapesManager, including the dashed ROI shapes and the
            // associated ROI rectangles, and skips null and hidden entries.
            foreach (var shape in shapesManager.Shapes)
            {
                if (shape == null)
                    continue;

                if (shape.Hidden)
                    continue;

                shape.Paint(paintEventArgs);
            }

            // Shows info that results are not available when current tab is Results and there are
            // no results
            if (CurrentTab == Tab.Results && !AreResultsAvailable())
            {
                Graphics g = paintEventArgs.Graphics;

                // The transform is reset so the overlay fills the canvas in control pixels
                // whatever the zoom or pan. The old matrix is put back afterwards so later
                // painting is unaffected.
                System.Drawing.Drawing2D.Matrix oldMatrix = g.Transform;
                g.ResetTransform();

                using (StringFormat sf = new StringFormat())
                {
                    sf.Alignment = StringAlignment.Center;
                    sf.LineAlignment = StringAlignment.Center;

                    g.FillRectangle(
                        this.resultsBrush,
                        0,
                        0,
                        this.canvas.Width,
                        this.canvas.Height);

                    g.DrawString(
                        Translator.Tr("Results are not available yet."),
                        this.resultsFont,
                        Brushes.White,
                        new RectangleF(
                            0,
                            0,
                            this.canvas.Width,
                            this.canvas.Height),
                        sf);
                }

                g.Transform = oldMatrix;
            }
        }

        #endregion

        #region ROI tools

        /// <summary>
        /// Layers created once in the constructor and resized in SetBackground. roiLayer holds the
        /// area outside the ROI, and regionLayer is the user-editable annotation layer.
        /// </summary>
        private readonly RegionShape roiLayer;
        protected readonly HeatmapLayer heatmapLayer;
        protected readonly RegionShapeArray layers;
        private readonly RegionShape regionLayer;
        protected ToolStripLabel topLabel;
        protected ToolStripButton openGridSearchTool;
        protected ToolStripImageSeparator topSeparator;

        protected readonly ShapesManager shapesManager;

        /// <summary>
        /// The tool active before an element change, captured in OnBeforeElementChanged and
        /// reactivated by RestoreTool in OnElementChanged.
        /// </summary>
        private ITool previousTool;

        /// <summary>
        /// Set through UsesHeatmap and ShowHeatmapByDefault. They are read by PrepareTopTools,
        /// ChangeTab, OnElementChanged and AreResultsAvailable.
        /// </summary>
        private bool useHeatmap;
        private bool showHeatmapByDefault;

        /// <summary>
        /// Initializes ROI tools.
        /// </summary>
        private void PrepareRoiTools()
        {
            roi = new RoiShape();

            roiSeparator2 = new ToolStripImageSeparator();
            toolStrip.Items.Add(roiSeparator2);

            // Both dashed shapes start from a default Rectangle2D and are always kept in
            // shapesManager. ShowRoiShape and HideRoiEditor only change their Hidden and Selected
            // flags.
            rectangle = new DashedRectangle(canvas);
            rectangle.Import(new BravaRex.Rectangle2D());
            ellipse = new DashedEllipse(canvas);
            ellipse.Import(new BravaRex.Rectangle2D());

            shapesManager.AddShape(rectangle);
            shapesManager.AddShape(ellipse);

            roiShapeLabel = new ToolStripLabel(Translator.Tr("Shape") + ":");
            toolStrip.Items.Add(roiShapeLabel);

            roiRectangleButton = new ToolStripButton(Translator.Tr("Rectangle shape"));
            roiRectangleButton.Image = Properties.Resources.Rectangle;
            roiRectangleButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            roiRectangleButton.Checked = true;
            // Both shape buttons go through ChangeRoiType, which keeps the current ROI rectangle
            // and converts it to the other shape.
            roiRectangleButton.Click += (sender, args) => ChangeRoiType(RoiShape.Type.Rectangle);
            roiRectangleButton.Visible = false;
            toolStrip.Items.Add(roiRectangleButton);

            roiEllipseButton = new ToolStripButton(Translator.Tr("Ellipse shape"));
            roiEllipseButton.Image = Properties.Resources.Ellipse;
            roiEllipseButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            roiEllipseButton.Click += (sender, args) => ChangeRoiType(RoiShape.Type.Ellipse);
            roiEllipseButton.Visible = false;
            toolStrip.Items.Add(roiEllipseButton);

            roiSeparator = new ToolStripImageSeparator();
            toolStrip.Items.Add(roiSeparator);

            roiLabel = new ToolStripLabel(Translator.Tr("ROI") + ":");
            toolStrip.Items.Add(roiLabel);

            roiResetButton = new ToolStripButton(Translator.Tr("Set Default"));
            roiResetButton.Click += ResetRoiButtonOnClick;
            roiResetButton.Image = Properties.Resources.select;
            roiResetButton.Visible = false;
            roiResetButton.ToolTipText = Translator.Tr("Select ROI which covers entire image.");
            toolStrip.Items.Add(roiResetButton);

            roiSetRoiToAll = new ToolStripButton(Translator.Tr("Set This ROI to All Images"));
            roiSetRoiToAll.ToolTipText = Translator.Tr("Set currently selected ROI to all images in dataset.");
            // The owner applies the ROI to every sample. The canvas is repainted afterwards in
            // case the current sample's view changed.
            roiSetRoiToAll.Click += (sender, args) =>
            {
                SetRoiToAllClicked?.Invoke(sender, args);
                canvas.Invalidate();
            };
            roiSetRoiToAll.Visible = false;
            roiSetRoiToAll.Image = Properties.Resources.select;
            toolStrip.Items.Add(roiSetRoiToAll);

            roiSeparator3 = new ToolStripImageSeparator();
            toolStrip.Items.Add(roiSeparator3);

            addRoiButton = new ToolStripButton(Translator.Tr("Add Object"));
            addRoiButton.Image = Properties.Resources.add;
            addRoiButton.ToolTipText = Translator.Tr("Creates a new object using this same image.");
            addRoiButton.Click += (s, args) =>
            {
                // A null argument asks the owner to create the new object itself.
                // OnAddNewRoiRequested passes a specific rectangle instead.
                AddNewRoiRequested?.Invoke(null);
            };
            toolStrip.Items.Add(addRoiButton);

            addRoiButton.Visible = false;
            roiSeparator3.Visible = false;

            // Only the first managed shape is hidden here. ShowRoiShape and HideRoiEditor set both
            // ROI shapes' visibility later on.
            shapesManager.Shapes.First().Hidden = true;

            boundingBoxModifier = new BoundingBoxModifier(canvas, shapesManager);
            roiModifierTool = new NotDeletableModifierTool(canvas, shapesManager, boundingBoxModifier);
            roiModifierTool.CursorChanged += (sender, args) => canvas.Cursor = roiModifierTool.Cursor;
            // A committed drag or resize, and a value changed in the bounding-box context menu,
            // both go through OnRoiChanged, so roi and the dimming layer always follow the dashed
            // shape.
            roiModifierTool.ChangeCommitted += OnRoiChanged;
            boundingBoxModifier.PropertyContextMenuValueChanged += (o, a) => OnRoiChanged();

            roiSelectorButton = new ToolButton();
            // The ROI tool button sits exactly over the edit tool button and starts behind it.
            // ShowRoiEditor brings it to the front on the Roi tab, and HideRoiEditor sends it
            // back.
            roiSelectorButton.Location = editToolButton.Location;
            roiSelectorButton.Size = editToolButton.Size;
            roiSelectorButton.Image = HighDPIHelper.ScaleImage(Properties.Resources.change_roi);
            roiSelectorButton.Tool = roiModifierTool;
            InitToolButton(roiSelectorButton);
            toolsPanel.Controls.Add(roiSelectorButton);
            roiSelectorButton.SendToBack();

            VisibilityManager.AddItem(roiResetButton, Tab.Roi);
            VisibilityManager.AddItem(roiShapeLabel, Tab.Roi);
            VisibilityManager.AddItem(roiSetRoiToAll, Tab.Roi);
            VisibilityManager.AddItem(roiLabel, Tab.Roi);
            VisibilityManager.AddItem(roiResetButton, Tab.Roi);
            VisibilityManager.AddItem(roiEllipseButton, Tab.Roi);
            VisibilityManager.AddItem(roiRectangleButton, Tab.Roi);
            VisibilityManager.AddItem(roiSeparator, Tab.Roi);
            VisibilityManager.AddItem(roiSeparator2, Tab.Roi);
        }

        /// <summary>
        /// Being called whenever a layer is changed. This notifys main dialog.
        /// </summary>
        private void OnRoiChanged()
        {
            // Copies the visible dashed shape into roi. A shape with a characteristic point beyond
            // ±70000 is replaced by Import(0, 0, 0, 50, 50) before copying, so roi never holds
            // such coordinates.
            if (roi.CurrentType == RoiShape.Type.Rectangle)
            {
                if (!IsRectangleValid(rectangle.Rectangle2D))
                {
                    rectangle.Import(0, 0, 0, 50, 50);
                }
                roi.Set(rectangle.Rectangle2D);
            }
            else
            {
                if (!IsRectangleValid(ellipse.Rectangle2D))
                {
                    ellipse.Import(0, 0, 0, 50, 50);
                }
                roi.Set(new Ellipse(ellipse.Rectangle2D));
            }

            // Listeners are notified only for user edits. OnRoiSet suppresses the event while it
            // loads a ROI.
            if (!disableRoiNotification)
                RoiChanged?.Invoke(this, EventArgs.Empty);

            ShowRoiLayer();
        }

        private bool IsRectangleValid(Rectangle2D rectangle)
        {
            // The points collected into ps are each checked against ±70000. For example, a point
            // at X = 70001 or Y = -70001 makes the rectangle invalid.
            var ps = new List<Point2D>();
            AVL.RectangleCharacteristicPoints(rectangle, null, null, null, null, null, null, null, null, null, ps);

            const int BIG = 70000;
            const int SMALL = -70000;

            return !ps.Any(p => p.X > BIG || p.Y > BIG || p.X < SMALL || p.Y < SMALL);
        }

        private void ResetRoiButtonOnClick(object sender, EventArgs eventArgs)
        {
            if (!(canvas.Image?.Valid ?? false)) return;

            // Passing None resets the ROI to the full image as a rectangle. The OnRoiChanged and
            // ShowRoiLayer calls after it repeat steps ChangeRoiType has already taken.
            ChangeRoiType(RoiShape.Type.None);
            OnRoiChanged();
            ShowRoiLayer();
            canvas.Invalidate();
        }

        private void SetAssociatedRoisVisible(Tab newTab)
        {
            // On other tabs every associated shape is hidden. On the Roi tab only shapes whose
            // Roi.IsActual is true are shown, and on Results only those where it is false.
            var associatedRoisHidden = newTab != Tab.Roi && newTab != Tab.Results;
            foreach (var ars in associatedRoiShapes)
            {
                ars.Hidden = associatedRoisHidden;
                if (!associatedRoisHidden)
                {
                    if (newTab == Tab.Roi)
                        ars.Hidden = !ars.Roi.IsActual;
                    else
                        ars.Hidden = ars.Roi.IsActual;
                }
            }
        }

        /// <summary>
        /// Removes the shapes from shapesManager but leaves associatedRoiShapes as it is.
        /// ShowAssociatedRois clears the list when it rebuilds it.
        /// </summary>
        private void ClearAssociatedRois()
        {
            foreach (var ars in associatedRoiShapes)
            {
                shapesManager.RemoveShape(ars);
            }
        }

        /// <summary>
        /// Hides and deselects both dashed shapes and returns the canvas to the default tool, so
        /// ROI editing cannot go on outside the Roi tab.
        /// </summary>
        protected void HideRoiEditor()
        {
            roiSelectorButton.SendToBack();
            rectangle.Hidden = true;
            rectangle.Selected = false;
            ellipse.Hidden = true;
            ellipse.Selected = false;
            DeactivateCurrentTool();
            ResetToolToDefault();
        }

        protected void ShowRoiEditor()
        {
            // The selector button is shown even without an image. The shape setup below runs only
            // when a valid image is loaded.
            roiSelectorButton.BringToFront();
            roiSelectorButton.Enabled = true;

            if (!(canvas.Image?.Valid ?? false)) return;

            shapesManager.ClearSelection();
            DeactivateCurrentTool();
            canvas.CurrentTool = roiModifierTool;

            // The dashed shape matching the ROI type is loaded from roi and made visible. A type
            // of None leaves both shapes unchanged.
            if (roi.CurrentType == RoiShape.Type.Rectangle)
            {
                rectangle.Import(roi.Rectangle);
                ShowRoiShape(RoiShape.Type.Rectangle);
                canvas.CurrentTool = roiModifierTool;
            }

            if (roi.CurrentType == RoiShape.Type.Ellipse)
            {
                ellipse.Import(roi.Ellipse);
                ShowRoiShape(RoiShape.Type.Ellipse);
                canvas.CurrentTool = roiModifierTool;
            }
        }

        protected void ChangeTab(Tab newTab)
        {
            // Layout and drawing are suspended while many items change visibility and tools
            // switch, then resumed together at the end.
            this.SuspendLayout();
            WinTools.SuspendDrawing(this);
            VisibilityManager.ShowControls(newTab);

            if (newTab == Tab.Roi)
                ShowRoiEditor();
            else
                HideRoiEditor();

            SetAssociatedRoisVisible(newTab);

            bool movingToResults = newTab == Tab.Results;
            // On Results with associated shapes, the modifier tool becomes the default so those
            // shapes can be clicked and selected, which feeds electionChanged.
            if (movingToResults && associatedRoiShapes.Any())
            {
                canvas.CurrentTool = roiModifierTool;
                SetDefaultTool(roiModifierTool);
            }

            // The heatmap is shown automatically only when Results is opened with a selected
            // element and ShowHeatmapByDefault is set. Any other tab hides it.
            if (useHeatmap)
                SetHeatmapVisibility(movingToResults && IsAnyElementSelected && showHeatmapByDefault);

            if (classSelector.Visible)
                classSelector.Enabled = newTab != Tab.Results && newTab != Tab.Roi;

            OnTabChanged(newTab);
            // Redraws the dimming layer for the new tab, using roi on most tabs and trainedRoi on
            // Results.
            ShowRoiLayer();
            this.ResumeLayout();
            WinTools.ResumeDrawing(this);
        }

        protected void SetHeatmapVisibility(bool value)
        {
            // Setting Checked raises CheckedChanged, which calls this method again. This guard
            // ends that loop once both the button and the layer match the value.
            if ((this.topShowHeatmap.Checked == value) && (this.heatmapLayer.Visible == value))
            {
                return;
            }
            this.topShowHeatmap.Checked = value;
            this.heatmapLayer.Visible = this.topShowHeatmap.Checked;
            this.Invalidate();
        }

        protected virtual void OnTabChanged(Tab newTab)
        {
        }

        /// <summary>
        /// The editing tool is cleared before the field changes, so no half-finished stroke carries
        /// over into the new tab.
        /// </summary>
        protected virtual void OnBeforeTabChanged(Tab newTab)
        {
            ClearEditingTool();
        }

        protected void ShowRoiLayer()
        {
            if (!(canvas.Image?.Valid ?? false)) return;
            int width = canvas.Image.Width;
            int height = canvas.Image.Height;
            // Results shows the ROI the model was trained with; every other tab shows the ROI
            // being edited. The ROI is rendered at image size, and the complement of that region
            // is imported into roiLayer, so everything outside the ROI is dimmed. Without a ROI, a
            // freshly constructed region is imported instead.
            RoiShape roiShape = roi;

            if (CurrentTab == Tab.Results)
                roiShape = trainedRoi;

            using (var roiRegion = new BravaRex.Region())
            {
                using (var inverseRoiRegion = new BravaRex.Region())
                {
                    if (roiShape != null)
                    {
                        roiShape.Render(width, height, roiRegion);
                        AVL.RegionComplement(roiRegion, inverseRoiRegion);
                        roiLayer.Import(inverseRoiRegion);
                    }
                    else
                    {
                        roiLayer.Import(inverseRoiRegion);
                    }
                }
            }
        }

        /// <summary>
        /// Pushes the pending canvas change first, then resets the undo stack, so the current state
        /// becomes the base that undo cannot go past.
        /// </summary>
        protected void ClearHistory()
        {
            canvas.PushUndoableChange();
            canvas.ResetUndo();
        }

        #endregion

        #region Background and heatmap

        public void SetHeatmapLayer(BravaRex.Image img)
        {
            // A null image clears the heatmap layer. Otherwise the image is converted to a Bitmap
            // and handed to the layer.
            if (img == null)
            {
                heatmapLayer.Clear();
                return;
            }
            Bitmap bitmap = ImageHelpers.ConvertBravarexImageToBitmap(img);
            heatmapLayer.SetBitmap(bitmap);
            canvas.Invalidate();
        }

        public void UpdateBackground()
        {
            // Chooses the image shown based on the Pre-processing toggle, using the base
            // SetBackground overload with both flags false.
            if (IsPreprocessingViewModeSelected)
                SetBackground(preprocessedImage, false, false);
            else
                SetBackground(currentBackground, false, false);
        }

        public void SetBackground(BravaRex.Image image)
        {
            // A null image releases both owned images and empties the canvas.
            if (image == null)
            {
                currentBackground?.Dispose();
                currentBackground = null;
                preprocessedImage?.Dispose();
                preprocessedImage = null;
                canvas.Image = null;
                return;
            }

            // The previous size is 0 by 0 when there is no background, so the first image always
            // fits the view. For example, loading 640 by 480 after another 640 by 480 image keeps
            // the current zoom.
            System.Drawing.Size oldSize = new System.Drawing.Size(currentBackground?.Width ?? 0, currentBackground?.Height ?? 0);

            currentBackground?.Dispose();
            // The control owns currentBackground, built from the argument. It disposes the
            // previous one here and the last one in Dispose.
            currentBackground = new BravaRex.Image(image);
            UpdateBackground();

            // The annotation layer is cleared for the new image. The owner repopulates it with
            // ImportActiveLayer.
            regionLayer.Clear();

            // The size is read from canvas.Image, which UpdateBackground has just set. Every layer
            // is then resized to it.
            System.Drawing.Size newSize = new System.Drawing.Size(canvas.Image.Width, canvas.Image.Height);
            if (newSize != oldSize)
            {
                AdjustCanvas(AdjustmentType.Content);
            }

            roiLayer.Size = newSize;
            regionLayer.Size = newSize;
            heatmapLayer.Size = newSize;
            layers.Size = newSize;

            ShowRoiLayer();
        }

        public void SetPreprocessedImage(BravaRex.Image image)
        {
            preprocessedImage?.Dispose();
            // Replaces and owns the preprocessed image. It is only displayed when UpdateBackground
            // next runs with the Pre-processing view selected.
            preprocessedImage = new BravaRex.Image(image);
        }

        public void SetToolsPanelEnabled(bool enabled)
        {
            try
            {
                // Disabling the panel still leaves pan and zoom usable while an element is
                // selected. The ROI tool button is enabled only on the Roi tab with a selection.
                // Any exception raised here is discarded.
                foreach (Control control in toolsPanel.Controls)
                {
                    control.Enabled = enabled;
                }

                if (!enabled && IsAnyElementSelected)
                {
                    panToolButton.Enabled = true;
                    zoomToolButton.Enabled = true;
                }

                roiSelectorButton.Enabled = currentTab == Tab.Roi && IsAnyElementSelected;
            }
            catch
            {
            }
        }

        public void ImportLayers(IEnumerable<BravaRex.Region> regions, Color[] colors)
        {
            // Replaces the secondary layers with the given regions, passing the colors to the
            // layer with them.
            layers.Import(regions, colors);
        }

        public void ClearLayers()
        {
            layers.Clear();
            Invalidate();
        }

        #endregion

        #region Results

        /// <summary>
        /// Removing the four result items and adding them again moves them to the end of the
        /// toolbar, after any items added since PrepareResults.
        /// </summary>
        protected void MoveResultsToEnd()
        {
            toolStrip.Items.Remove(resultLabel);
            toolStrip.Items.Remove(resultClassifyAllButton);
            toolStrip.Items.Remove(resultClassifyButton);
            toolStrip.Items.Remove(resultSeparator);

            toolStrip.Items.Add(resultSeparator);
            toolStrip.Items.Add(resultLabel);
            toolStrip.Items.Add(resultClassifyButton);
            toolStrip.Items.Add(resultClassifyAllButton);
        }

        /// <summary>
        /// Initializes parts of user's interface related to displaying results.
        /// </summary>
        private void PrepareResults()
        {
            resultSeparator = new ToolStripImageSeparator();
            toolStrip.Items.Add(resultSeparator);
            resultLabel = new ToolStripLabel(Translator.Tr("Evaluate") + ":");
            toolStrip.Items.Add(resultLabel);
            resultClassifyButton = new ToolStripButton(Translator.Tr("This Image"));
            resultClassifyButton.ToolTipText = Translator.Tr("Evaluate selected image.");
            resultClassifyButton.Image = Properties.Resources.classify;
            resultClassifyButton.Visible = false;
            toolStrip.Items.Add(resultClassifyButton);

            // The heatmap is cleared and the control repainted at once, so the old result is gone
            // before the owner starts evaluating.
            resultClassifyButton.Click += (sender, args) =>
            {
                ClearHeatmap();
                this.Invalidate();
                this.Refresh();
                ClassifyClicked?.Invoke(this, EventArgs.Empty);
            };

            resultClassifyAllButton = new ToolStripButton(Translator.Tr("All Images"));
            resultClassifyAllButton.ToolTipText = Translator.Tr("Evaluate all images in dataset.");
            resultClassifyAllButton.Image = Properties.Resources.classify;
            resultClassifyAllButton.Visible = false;
            toolStrip.Items.Add(resultClassifyAllButton);
            resultClassifyAllButton.Click += (sender, args) =>
            {
                ClearHeatmap();
                this.Invalidate();
                this.Refresh();
                ClassifyAllClicked?.Invoke(this, EventArgs.Empty);
            };

            // The result controls are visible only on the Results tab.
            VisibilityManager.AddItem(resultClassifyAllButton, Tab.Results);
            VisibilityManager.AddItem(resultLabel, Tab.Results);
            VisibilityManager.AddItem(resultClassifyButton, Tab.Results);
            VisibilityManager.AddItem(resultSeparator, Tab.Results);
        }

        public void ClearHeatmap()
        {
            heatmapLayer.Clear();
        }

        public void ImportActiveLayer(BravaRex.Region activeRegion)
        {
            // The import is made the new undo base, so the user cannot undo back to the previous
            // sample's region.
            SampleRegionLayer.Import(activeRegion);
            ClearHistory();
        }

        public BravaRex.Region GetCurrentLayer()
        {
            return SampleRegionLayer.ExportRegion();
        }

        public void ShowResultTab()
        {
            // Switches tabs through the breadcrumb strip, so its TabChanged handler sets
            // CurrentTab and the usual hooks run.
            breadcrumbsStrip.ChangeTab(Tab.Results);
        }

        #endregion

        #region Tool restorement

        protected virtual void RestoreTool(ITool currentTool)
        {
            // isAutomaticSelection stays true while the tool buttons are clicked from code and is
            // cleared in finally even on early return. Nothing is restored when no element is
            // selected.
            isAutomaticSelection = true;
            try
            {
                if (!IsAnyElementSelected)
                {
                    return;
                }
                // The matching tool button is clicked to reselect it, and the tool is then reset
                // and activated. Other tool types are left as they are.
                if (currentTool is EraserTool)
                {
                    eraserToolButton.PerformClick();
                    currentTool.Reset();
                    currentTool.Activate();
                    return;
                }
                if (currentTool is RegionBrushTool)
                {
                    brushToolButton.PerformClick();
                    currentTool.Reset();
                    currentTool.Activate();
                }
                if (currentTool is RegionFreeHandPolygonTool)
                {
                    freeHandPolygonToolButton.PerformClick();
                    currentTool.Reset();
                    currentTool.Activate();
                }
                if (currentTool is RegionRectangleCreatorTool)
                {
                    rectToolButton.PerformClick();
                    currentTool.Reset();
                    currentTool.Activate();
                }
            }
            finally
            {
                isAutomaticSelection = false;
            }
        }

        /// <summary>
        /// Clears Editor. Empty image and empty region.
        /// </summary>
        protected virtual void ClearEditor()
        {
            // Disables undo and redo, empties the canvas and its image, hides the ROI editor and
            // removes the associated shapes from shapesManager.
            redoButton.Enabled = false;
            undoButton.Enabled = false;
            canvas.Clear();
            canvas.Image = null;
            HideRoiEditor();
            ClearAssociatedRois();
        }

        protected virtual void UpdateToolsPanelState()
        {
        }

        #endregion

        #region Element selection handling

        public void OnBeforeElementChanged()
        {
            // Must be called before OnElementChanged, because RestoreTool there reactivates the
            // tool stored here.
            previousTool = canvas.CurrentTool;
            DeactivateCurrentTool();
        }

        /// <summary>
        /// Determines the availability of the tools based on the selected elements.
        /// </summary>
        public virtual void OnElementChanged()
        {
            // Whole-dataset actions need only a non-empty dataset. Per-image actions and the view
            // toggles also need a selected element.
            resultClassifyAllButton.Enabled = IsAnyElementInDataSet;
            resultClassifyButton.Enabled = IsAnyElementSelected && IsAnyElementInDataSet;

            AllElementsToolsEnabled = IsAnyElementInDataSet;
            RoiElementToolsEnabled = IsAnyElementSelected;

            if (useHeatmap)
                topShowHeatmap.Enabled = IsAnyElementSelected;

            topShowPreprocessing.Enabled = IsAnyElementSelected;

            UpdateToolsPanelState();
            ClearHistory();

            // With an empty dataset, or a dataset with nothing selected, the editor is cleared.
            // Otherwise the ROI editor is reopened on the Roi tab, or the previous tool is
            // restored on other tabs.
            if (!IsAnyElementInDataSet)
            {
                ClearEditor();
                ResetToolToDefault();
            }
            else if (IsAnyElementInDataSet && !IsAnyElementSelected)
            {
                ClearEditor();
                ResetToolToDefault();
            }
            else
            {
                if (currentTab == Tab.Roi)
                    ShowRoiEditor();
                else
                    RestoreTool(previousTool);
            }
        }

        /// <summary>
        /// This method is called by SelectionManager after new value is selected
        /// </summary>
        public void OnElementShown()
        {
            // Once the new element's image is valid on the Roi tab, the dashed ROI shape is loaded
            // again for it.
            if (currentTab == Tab.Roi)
                if (canvas.Image?.Valid ?? false)
                    ShowRoiEditor();
        }

        protected void ClearRegion()
        {
            regionLayer.Clear();
        }

        protected void DrawPath(Graphics g, BravaRex.Path path, float scaleX = 1f, float scaleY = 1, Color? baseColor = null, Color? shadowColor = null)
        {
            // Paths with zero or one point are skipped, because polygons and lines need at least
            // two points.
            if (path.Empty || path.Size == 1)
            {
                return;
            }

            g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            System.Drawing.Drawing2D.Matrix oldMatrix = g.Transform;
            g.ResetTransform();

            // Each path point is scaled, then mapped to control pixels. For example, with scaleX
            // 0.5 the point (100, 40) maps from shape point (50, 40).
            PointF[] points = new PointF[path.Size];
            for (int i = 0; i < path.Size; i++)
            {
                Point2D p = path[i];
                points[i] = this.canvas.ShapeToControl(p.X * scaleX, p.Y * scaleY);
            }

            // A 4-pixel shadow, grey by default, is drawn first, and a 2-pixel line, white by
            // default, on top of it. Closed paths become polygons and open paths become polylines.
            using (var shadow = new Pen(shadowColor ?? Color.Gray, 4))
            {
                if (path.Closed)
                {
                    g.DrawPolygon(shadow, points);
                }
                else
                {
                    g.DrawLines(shadow, points);
                }
            }

            using (var pen = new Pen(baseColor ?? Color.White, 2))
            {
                if (path.Closed)
                {
                    g.DrawPolygon(pen, points);
                }
                else
                {
                    g.DrawLines(pen, points);
                }
            }
            g.Transform = oldMatrix;
        }

        /// <summary>
        /// Used to visualize where exactly are other, associated elements used for training.
        /// </summary>
        public void ShowAssociatedRois(IEnumerable<AssociatedRoi> rois)
        {
            // Earlier associated shapes are removed and the list is cleared before the new set is
            // built.
            foreach (var ars in associatedRoiShapes)
            {
                shapesManager.RemoveShape(ars);
            }
            associatedRoiShapes.Clear();

            foreach (var roi in rois)
            {
                var shape = roi.Shape;
                AssociatedRoiShape ars = null;
                // The fill uses the element's class color at alpha 200. The shadow is that color
                // scaled by 0.5 at alpha 122.
                var fillColor = Color.FromArgb(200, roi.Element.ActualClass.AsColor);
                var shadowColor = Color.FromArgb(122, ((Color)fillColor).Scale(0.5f));

                switch (shape.CurrentType)
                {
                    // Ellipse ROIs throw NotSupportedException. None becomes a rectangle covering
                    // the element's whole image.
                    case RoiShape.Type.Ellipse:
                        throw new NotSupportedException();
                    case RoiShape.Type.Rectangle:
                        var xd = new AssociatedRoiShape(canvas, fillColor, shadowColor, roi);
                        xd.Import(shape.Ellipse);
                        ars = xd;
                        break;
                    case RoiShape.Type.None:
                        var xd2 = new AssociatedRoiShape(canvas, fillColor, shadowColor, roi);
                        xd2.Import(new Rectangle2D(0, 0, 0, roi.Element.ImageSize.Width, roi.Element.ImageSize.Height));
                        ars = xd2;
                        break;
                }

                if (ars != null)
                {
                    associatedRoiShapes.Add(ars);
                    shapesManager.AddShape(ars);

                    // Applies the same per-tab visibility rule as SetAssociatedRoisVisible, so new
                    // shapes match the tab already open.
                    var associatedRoisHidden = CurrentTab != Tab.Roi && CurrentTab != Tab.Results;
                    ars.Hidden = associatedRoisHidden;
                    if (!associatedRoisHidden)
                    {
                        if (currentTab == Tab.Roi)
                            ars.Hidden = !ars.Roi.IsActual;
                        else
                            ars.Hidden = ars.Roi.IsActual;
                    }
                }
            }
        }

        protected void OnAddNewRoiRequested(Rectangle2D roi)
        {
            AddNewRoiRequested?.Invoke(roi);
        }

        protected void OnAutoMarkRequested(bool advanced)
        {
            AutoMarkingRequested?.Invoke(advanced);
        }

        /// <summary>
        /// A colored rectangle that keeps the AssociatedRoi it was built from, so electionChanged
        /// can report that ROI's shape.
        /// </summary>
        class AssociatedRoiShape : Controls.Shapes.ColorRectangle
        {
            public AssociatedRoi Roi { get; private set; }

            public AssociatedRoiShape(IDisplay display, Color color, Color shadowColor, AssociatedRoi roi) : base(display, color, shadowColor)
            {
                this.Roi = roi;
            }
        }

        /// <summary>
        /// A fixed-size image label used in place of a toolstrip separator. It is 6 by 20 pixels,
        /// with the separator image centred.
        /// </summary>
        internal class ToolStripImageSeparator : ToolStripLabel
        {
            public ToolStripImageSeparator()
            {
                AutoSize = false;
                DisplayStyle = ToolStripItemDisplayStyle.Image;
                Image = Properties.Resources.separator;
                Width = 6;
                Height = 20;
                Padding = new Padding(2);
                Margin = new Padding(2);
                ImageAlign = ContentAlignment.MiddleCenter;
            }
        }

        public virtual void OnNewElementsAdded(List<TrainingElement> elements)
        {
        }

        #endregion

        #region Auto marking

        protected void InitAutoLabelButton(Tab tab)
        {
            // Adds a plain Auto Label button that always requests non-advanced marking. It is
            // registered for the given tab and starts hidden.
            autoMarkSeparator = new ToolStripSeparator();
            this.toolStrip.Items.Add(autoMarkSeparator);

            autoLabelButton = new ToolStripButton();
            autoLabelButton.Text = Translator.Tr("Auto Label");
            autoLabelButton.Image = Properties.Resources.auto_mark;

            autoLabelButton.Click += (s, a) => OnAutoMarkRequested(false);

            autoLabelButton.ToolTipText = Translator.Tr("Use already trained model to automatically label current images.");

            this.toolStrip.Items.Add(this.autoLabelButton);
            VisibilityManager.AddItem(autoLabelButton, tab, false);
            VisibilityManager.AddItem(autoMarkSeparator, tab, false);
        }

        /// <summary>
        /// The split button's main part requests non-advanced marking, and its Configure item
        /// requests advanced marking. The button starts hidden and is shown only on the given tab.
        /// </summary>
        protected void InitAutoAdvancedLabelButton(Tab tab)
        {
            autoMarkSeparator = new ToolStripSeparator();
            this.toolStrip.Items.Add(autoMarkSeparator);

            var autoLabelSplit = new ToolStripSplitButton();
            autoLabelSplit.Text = Translator.Tr("Auto Label");
            autoLabelSplit.Image = Properties.Resources.auto_mark;

            autoLabelSplit.Click += (s, a) =>
            {
                if (autoLabelSplit.DropDownButtonPressed) // hack: drop down button is expanded on left mouse click as well
                    return;
                OnAutoMarkRequested(false);
            };

            var configureToolStripMenuItem = autoLabelSplit.DropDownItems.Add(Translator.Tr("Configure") + "...");
            configureToolStripMenuItem.Click += (s, a) => OnAutoMarkRequested(true);

            this.autoLabelButton = autoLabelSplit;

            this.toolStrip.Items.Add(this.autoLabelButton);
            VisibilityManager.AddItem(autoLabelButton, tab, false);
            VisibilityManager.AddItem(autoMarkSeparator, tab, false);

            autoLabelButton.ToolTipText =
                Translator.Tr("Use already trained model to automatically label current images.");
            configureToolStripMenuItem.ToolTipText = Translator.Tr("Change options of automatic labeling.");
        }

        /// <summary>
        /// Returns null by default; subclasses may override it to report a visible heatmap.
        /// </summary>
        public virtual int? GetVisibleHeatmapIndex()
        {
            return null;
        }

        #endregion

        /// <summary>
        /// Empty hooks for the class selector and for clearing annotations. Subclasses that use
        /// them override them.
        /// </summary>
        protected virtual void classSelector_ClassesEditorButtonPressed(object sender, EventArgs e)
        {
        }

        protected virtual void classSelector_ClassChanged(string name, Color color)
        {
        }

        public virtual void ClearAnnotations()
        {
        }
    }
}
