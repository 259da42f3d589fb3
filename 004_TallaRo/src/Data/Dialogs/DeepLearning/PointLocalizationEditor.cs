/*
 * Provides the point-labeling editor for a point localization training set: ground-truth points
 * appear as circles on the canvas and as rows in a side list, and predicted points appear as
 * crosses with a score label. User actions (adding, removing, moving, reclassifying, importing or
 * exporting points) are not applied to the data directly; they are passed on through the base
 * editor's On...Requested and On...Changed calls. The data comes back through
 * ShowElementStatistics, which rebuilds both shape lists and the list box from the statistics'
 * Masks and Results. The canvas and the list box each drive the other's selection, so the
 * ignoreChange flag and temporary handler removal stop one selection change from echoing back. The
 * current tab decides what can be seen and edited: Work allows editing, Roi freezes the points,
 * and Results shows only the predictions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Controls;
using TallaRo.Data.Dialogs.DeepLearning.Config;
using TallaRo.Data.Dialogs.DeepLearning.Controls;
using TallaRo.Data.Dialogs.Tools;
using TallaRo.Shapes;
using TallaRo.Data.Dialogs.Properties;
using WelreVio.Controls;
using BravaRex;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using Matrix = System.Drawing.Drawing2D.Matrix;
using ToolStripMenuItem = System.Windows.Forms.ToolStripMenuItem;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    /// <summary>
    /// Owns two shape lists: locations for labeled points and results for predicted points. Both
    /// are rebuilt together with objectsListBox each time statistics arrive.
    /// </summary>
    class PointLocalizationEditor : ObjectLocationBaseEditor, IPointLocalizationEditor
    {
        /// <summary>
        /// Shapes for labeled points, in the same order as the LocationObject entries of the last
        /// Masks list. They are drawn as circles sized from FeatureSize and Downsample.
        /// </summary>
        private readonly List<LocationWithClass> locations = new List<LocationWithClass>();

        /// <summary>
        /// Shapes for predicted points (ResultLocationWithClass), built from the statistics'
        /// Results. They are visible only on the Results tab.
        /// </summary>
        private readonly List<LocationWithClass> results = new List<LocationWithClass>();

        private readonly ToolButton addToolButton = new ToolButton();

        private readonly ToolButton removeToolButton = new ToolButton();

        private readonly ToolButton pointEditTool = new ToolButton();

        /// <summary>
        /// Tool behind pointEditTool and the default canvas tool. It moves points through the joint
        /// modifier and reports each completed drag through ChangeCommitted.
        /// </summary>
        private readonly CustomRemoveShapeModifier shapeModifier;

        private readonly ClassesMenu classesMenu = new ClassesMenu();

        private readonly Font boldFont = new Font(DefaultFont, FontStyle.Bold);

        private ToolStripButton pointsImportButton;

        private ToolStripLabel pointsLabel;

        private SampleEditorBase.ToolStripImageSeparator pointsSeparator;

        private ToolStripDropDownButton pointsExportButton;

        /// <summary>
        /// Re-entrancy guard: set while this editor changes selection itself, so
        /// ShapesManagerOnSelectionChanged ignores the selection events that change causes.
        /// </summary>
        private bool ignoreChange;

        private ToolStripItem exportCurrentClassButton;

        private ToolStripItem exportAllClassesButton;

        /// <summary>
        /// Object last passed to SelectObject. Delete, the remove button and list highlighting all
        /// act on it.
        /// </summary>
        private TrainingObject selectedObject;

        private Panel pointsPanel;

        private Label label;

        private ListBoxWithColors objectsListBox;

        private Button removeInstanceButton;

        private Button changeInstanceClassButton;

        private ToolTip toolTip1;

        private IContainer components;

        private TabControl tabControl1;

        private TabPage tabPage1;

        private TabPage tabPage2;

        private Panel mapPanel;

        private PictureBox helpBox;

        private MeanAveragePresenter predictionsGrid;

        private Label mapLabel;


        public PointLocalizationEditor()
        {
            InitializeComponent();
            UsesClassSelectorPanel = true;
            // Shapes must be created before PrepareTools runs, because PrepareTools assigns
            // shapeModifier to pointEditTool and makes it the default canvas tool.
            PrepareThreeTabs(Translator.Tr("Labeling Points"),
                Resources.label_classes, Tab.Work);
            PrepareTopTools();
            PreparePointsPanel();
            PrepareImportExport();
            classesMenu.ClassSelected += ClassesMenuOnClassSelected;
            classesMenu.Menu.ShowCheckMargin = false;
            UndoToolsVisible = false;
            leftPanel.Visible = true;
            CurrentTab = Tab.Work;
            // The joint modifier is the only modifier the custom tool wraps, so dragging a point's
            // joint is the only edit the canvas supports.
            var modifier =
                new JointModiferWithoutTools(canvas, shapesManager);
            shapeModifier = new CustomRemoveShapeModifier(canvas,
                shapesManager,
                new IShapeModifier[] { modifier }, this);
            // A value changed from the modifier's property context menu is treated the same as a
            // finished drag.
            modifier.PropertyContextMenuValueChanged += (sender,
                args) => ChangeCommitted();
            ((IDisplay)canvas).LargerEditorPointSnapSize = true;
            PrepareTools();
            classificationPanel.AutoScroll = true;
            classificationPanel.AutoScrollMargin = new Size(0, 50);
            Retranslate();

            // A disabled help icon is grayed out by painting a half-transparent layer of the
            // control color over it; an enabled icon is painted normally.
            helpBox.Paint += (sender, args) =>
            {
                if (helpBox.Enabled)
                {
                    return;
                }

                using (var b = new SolidBrush(Color.FromArgb(128, SystemColors.Control)))
                {
                    args.Graphics.FillRectangle(b, 0, 0, helpBox.Width, helpBox.Height);
                }
            };
            // Moves the points and results panels out of the designer's tab control into
            // classificationPanel, then removes the tab control itself from the layout.
            mapPanel.Parent.Controls.Remove(mapPanel);
            pointsPanel.Parent.Controls.Remove(pointsPanel);
            tabControl1.Parent.Controls.Remove(tabControl1);
            pointsPanel.Dock = DockStyle.None;
            mapPanel.Dock = DockStyle.None;
            // The header strip is removed and added again last. WinForms docks the controls of a
            // collection in reverse order, so the header takes its edge before the two fill panels
            // share what is left.
            classificationPanel.Controls.Remove(headerStrip);
            classificationPanel.Controls.Add(pointsPanel);
            classificationPanel.Controls.Add(mapPanel);
            classificationPanel.Controls.Add(headerStrip);
            // Both panels fill the same area; OnTabChanged brings one of them to the front.
            pointsPanel.Dock = DockStyle.Fill;
            mapPanel.Dock = DockStyle.Fill;
            mapPanel.PerformLayout();
            predictionsGrid.PerformLayout();
        }

        /// <summary>
        /// Point under the cursor while the remove tool is active. LocationWithClass.Paint outlines
        /// it in red.
        /// </summary>
        private LocationWithClass HoveredPoint { get; set; }

        /// <summary>
        /// FeatureSize and Downsample set the radius of each labeled point circle;
        /// ShowSpecificSettings assigns them.
        /// </summary>
        private int FeatureSize { get; set; }

        private int Downsample { get; set; }

        private void Retranslate()
        {
            mapLabel.Text = Translator.Tr("Training Average Precision") + ":";
            resultsLabel.Text = Translator.Tr("Tools");
            label.Text = Translator.Tr("Selected Points") + ":";

            toolTip1.SetToolTip(helpBox,
                Translator.Tr(
                    "Average Precision is a measure of how the points found after\n a training match the points marked by a user (Ground Truth)."));
            toolTip1.SetToolTip(removeInstanceButton, Translator.Tr("Remove selected point."));
            toolTip1.SetToolTip(changeInstanceClassButton, Translator.Tr("Change point class."));
        }

        /// <summary>
        /// Adds the Points section to the tool strip: an Import button and an Export drop-down with
        /// Current Class and All Classes entries. These items are shown only on the Work tab.
        /// </summary>
        private void PrepareImportExport()
        {
            pointsSeparator = new SampleEditorBase.ToolStripImageSeparator();
            toolStrip.Items.Add(pointsSeparator);
            pointsLabel = new ToolStripLabel(Translator.Tr("Points") + ":");
            toolStrip.Items.Add(pointsLabel);
            pointsImportButton = new ToolStripButton();
            pointsImportButton.Text = Translator.Tr("Import");
            pointsImportButton.ToolTipText = Translator.Tr("Import points from a CSV file...");
            pointsImportButton.Image = Resources.import;
            pointsImportButton.Click += (sender, args) =>
            {
                // Each handler does nothing when no element is selected; OnElementChanged also
                // disables these buttons in that state.
                if (!IsAnyElementSelected)
                {
                    return;
                }
                OnImportButtonClicked();
            };
            toolStrip.Items.Add(pointsImportButton);
            pointsExportButton = new ToolStripDropDownButton();
            pointsExportButton.Text = Translator.Tr("Export");
            pointsExportButton.ToolTipText = Translator.Tr("Export points to a CSV file...");
            pointsExportButton.Image = Resources.export;
            exportCurrentClassButton = pointsExportButton.DropDownItems.Add(Translator.Tr("Current Class"));
            exportCurrentClassButton.Image = Resources.export;
            exportCurrentClassButton.Click += (sender, args) =>
            {
                if (!IsAnyElementSelected)
                {
                    return;
                }
                OnExportButtonClicked(ExportSelectionType.SelectedOnly);
            };
            exportAllClassesButton = pointsExportButton.DropDownItems.Add(Translator.Tr("All Classes"));
            exportAllClassesButton.Image = Resources.export;
            exportAllClassesButton.Click += (sender, args) => 
            {
                if (!IsAnyElementSelected)
                {
                    return;
                }
                OnExportButtonClicked(ExportSelectionType.All);
            };
            toolStrip.Items.Add(pointsExportButton);
            // InitAutoLabelButton is called here so the auto-label button follows the import and
            // export items on the strip.
            InitAutoLabelButton(Tab.Work);
            VisibilityManager.AddItem(pointsImportButton, Tab.Work, false);
            VisibilityManager.AddItem(pointsExportButton, Tab.Work, false);
            VisibilityManager.AddItem(pointsSeparator, Tab.Work, false);
            VisibilityManager.AddItem(pointsLabel, Tab.Work, false);
        }


        /// <summary>
        /// Replaces the base editor's shape tools with three point tools: edit (shapeModifier), add
        /// and remove. All other drawing tools are hidden, and undo recording is suspended.
        /// </summary>
        private void PrepareTools()
        {
            // pointEditTool takes the place and size of the hidden editToolButton.
            editToolButton.Parent.Controls.Add(pointEditTool);
            toolsPanel.SuspendLayout();
            colorSwitch.Visible = false;
            pointEditTool.Location = editToolButton.Location;
            pointEditTool.Size = editToolButton.Size;
            pointEditTool.Image = HighDPIHelper.ScaleImage(Resources.Arrow);
            pointEditTool.Tool = shapeModifier;
            InitToolButton(pointEditTool);
            toolsPanel.Controls.Add(pointEditTool);
            // Each new button sits 40 DPI-rescaled pixels below the one above it: add below zoom,
            // and remove below add.
            addToolButton.Location = new Point(zoomToolButton.Location.X, zoomToolButton.Location.Y + HighDPIHelper.Rescale(40, null));
            addToolButton.Size = editToolButton.Size;
            addToolButton.Image = HighDPIHelper.ScaleImage(Resources.Arrow);
            addToolButton.Tool = new PointCreatorTool(canvas, this);
            addToolButton.Image = HighDPIHelper.ScaleImage(Resources.addPoint);
            toolsPanel.Controls.Add(addToolButton);
            InitToolButton(addToolButton);
            removeToolButton.Location = new Point(addToolButton.Location.X,
                addToolButton.Location.Y + HighDPIHelper.Rescale(40, null));
            removeToolButton.Size = editToolButton.Size;
            removeToolButton.Image = HighDPIHelper.ScaleImage(Resources.Arrow);
            removeToolButton.Tool = new PointRemoveTool(canvas, this);
            removeToolButton.Image = HighDPIHelper.ScaleImage(Resources.removePoint);
            toolsPanel.Controls.Add(removeToolButton);
            InitToolButton(removeToolButton);
            toolsPanel.ResumeLayout();
            pointEditTool.BringToFront();
            // Edit is both the initial tool and the default that ResetToolToDefault returns to.
            canvas.CurrentTool = pointEditTool.Tool;
            SetDefaultTool(pointEditTool.Tool);
            shapesManager.SelectionChanged += ShapesManagerOnSelectionChanged;
            shapesManager.SuspendUndoChanges();
            shapeModifier.ChangeCommitted += ChangeCommitted;

            editToolButton.Visible = false;
            // Every visible button moves up 56 pixels together, so their spacing stays the same.
            var offset = 56;
            pointEditTool.Top -= offset;
            panToolButton.Top -= offset;
            zoomToolButton.Top -= offset;
            addToolButton.Top -= offset;
            removeToolButton.Top -= offset;

            // The ROI selector takes the edit tool's position after the shift, so it appears where
            // the edit button is.
            roiSelectorButton.Location = pointEditTool.Location;
            roiSelectorButton.Size = pointEditTool.Size;
            freeHandPolygonToolButton.Visible = false;
            brushToolButton.Visible = false;
            eraserToolButton.Visible = false;
            polygonToolButton.Visible = false;
            ellipseToolButton.Visible = false;
            rectToolButton.Visible = false;
            bucketFillToolButton.Visible = false;
        }

        /// <summary>
        /// Runs when a drag or a context-menu change ends on a point. If the point now has exactly
        /// the same location as another labeled point, it goes back to its InitialPosition. Either
        /// way an update is requested with the resulting location.
        /// </summary>
        private void ChangeCommitted()
        {
            var selected = shapesManager.SelectedShapes.OfType<LocationWithClass>().FirstOrDefault();
            // Nothing is selected after some mouse-ups; that case has nothing to commit.
            if (selected == null)
            {
                return;
            }
            var objectData = new LocationObjectData();
            objectData.Location = selected.ExportAsLocation();
            foreach (var shape in locations)
            {
                // Locations are compared for exact equality. For example, dropping a point on
                // (40,25) while another point is at (40,25) reverts it, but dropping it on (40,26)
                // keeps it.
                if (shape.ExportAsLocation() == objectData.Location && shape != selected)
                {
                    objectData.Location = selected.InitialPosition;
                    selected.Import(selected.InitialPosition);
                    break;
                }
            }

            OnObjectUpdateRequested(objectData, selected.LocationObject);
            // Records the object's current point as the new baseline, so the next overlap reverts
            // only to this position.
            selected.InitialPosition = selected.LocationObject.Point;
        }


        /// <summary>
        /// Passes a canvas selection on to the list and the host. Only the first selected point
        /// counts, and every other labeled point is deselected so at most one stays selected.
        /// </summary>
        private void ShapesManagerOnSelectionChanged(object sender, EventArgs e)
        {
            if (ignoreChange)
            {
                return;
            }
            var activeShape = shapesManager.Shapes
                .OfType<LocationWithClass>()
                .FirstOrDefault(p => p.Selected);

            // Selection on the Roi and Results tabs is not passed on.
            if (CurrentTab != Tab.Work)
            {
                return;
            }

            try
            {
                // Setting Selected on shapes can raise SelectionChanged again; the flag turns
                // those nested calls into no-ops.
                ignoreChange = true;
                
                foreach (var shape in locations)
                {
                    shape.Selected = shape == activeShape;
                }

                // activeShape is null when no point is selected, so the host then receives a null
                // object.
                OnSelectedObjectChanged(activeShape?.LocationObject);
            }
            finally
            {
                ignoreChange = false;
            }
        }


        /// <summary>
        /// Wires the point list: a right-click selects the row under the cursor and opens a menu
        /// with Remove and the class list, and the two buttons below the list do the same actions.
        /// </summary>
        private void PreparePointsPanel()
        {
            objectsListBox.SelectedValueChanged += OnObjectsListBoxOnSelectedValueChanged;
            objectsListBox.MouseDown += (sender, args) =>
            {
                if (objectsListBox.Items.Count == 0)
                {
                    return;
                }
                if (args.Button != MouseButtons.Right)
                {
                    return;
                }
                // IndexFromPoint returns -1 for a click below the last row; no menu opens then.
                var clickedIndex = objectsListBox.IndexFromPoint(args.Location);
                if (clickedIndex == -1)
                {
                    return;
                }
                objectsListBox.SelectedIndex = clickedIndex;
                var remove = new ToolStripMenuItem(Translator.Tr("Remove point"));
                remove.Click += (o, eventArgs) => RemoveInstance();
                var menu = new WelreVio.Controls.ContextMenuStrip();
                menu.Items.Add(remove);
                menu.Items.Add(new ToolStripSeparator());
                // The class items are rebuilt from the current classes and moved into the new
                // menu, so they always list the present classes.
                UpdateClassesMenu();
                foreach (var item in classesMenu.Menu.Items.Cast<ToolStripMenuItem>().ToList())
                {
                    menu.Items.Add(item);
                }
                menu.Show(objectsListBox, args.Location);
            };
            removeInstanceButton.Click += (sender, args) => RemoveInstance();
            changeInstanceClassButton.Click += (sender, args) =>
            {
                UpdateClassesMenu();
                classesMenu.Menu.Show(pointsPanel, new Point(changeInstanceClassButton.Left, changeInstanceClassButton.Bottom));
            };
            // Finishes the layout that was suspended in InitializeComponent.
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Rebuilds the class menu from classesItems as new TrainingClass objects that copy each
        /// class's name and color.
        /// </summary>
        private void UpdateClassesMenu()
        {
            List<TrainingClass> items = classesItems.Select(i => new TrainingClass(i.Name, i.Color)).ToList();
            classesMenu.UpdateContent(null, items);
        }

        private void ClassesMenuOnClassSelected(TrainingClass trainingClass)
        {
            OnSetCurrentObjectClassRequested(trainingClass);
            // Repaints the list so the row shows the new class color.
            objectsListBox.Invalidate();
        }

        /// <summary>
        /// The list drives the selection: the selected wrapper's object goes to the host, with
        /// ignoreChange set so the canvas does not echo it back.
        /// </summary>
        private void OnObjectsListBoxOnSelectedValueChanged(object sender, EventArgs args)
        {
            var item = objectsListBox.SelectedItem as TrainingObjectWrapper;
            try
            {
                ignoreChange = true;
                OnSelectedObjectChanged(item?.Object);
            }
            finally
            {
                ignoreChange = false;
            }
        }

        /// <summary>
        /// Removes the object chosen through SelectObject, then enables the instance buttons only
        /// if the list still has a selected row.
        /// </summary>
        private void RemoveInstance()
        {
            OnRemoveSelectedObjectRequested(selectedObject);
            UpdateInstanceButtonsState(objectsListBox.SelectedItem != null);
        }

        /// <summary>
        /// Canvas tools are enabled only on the Work tab, and only when an element is selected.
        /// </summary>
        protected override void UpdateToolsPanelState()
        {
            SetToolsPanelEnabled(IsAnyElementSelected &&
                                 CurrentTab == Tab.Work);
        }

        public override void OnElementChanged()
        {
            base.OnElementChanged();
            pointsImportButton.Enabled = IsAnyElementSelected;
            pointsExportButton.Enabled = IsAnyElementSelected;
            autoLabelButton.Enabled = IsAnyElementSelected;
        }

        /// <summary>
        /// Clears history, then sets visibility and locking for the new tab. Labeled points are
        /// hidden on Results and frozen on Roi, and are deselected on entering Roi. Predicted
        /// points are shown only on Results.
        /// </summary>
        protected override void OnTabChanged(Tab newTab)
        {
            ClearHistory();
            if (newTab == Tab.Roi)
            {
                foreach (var point in locations)
                {
                    point.Selected = false;
                }
            }
            foreach (var point in locations)
            {
                point.Hidden = (newTab == Tab.Results);
                point.Frozen = (newTab == Tab.Roi);
            }

            foreach (var resultPoint in results)
            {
                resultPoint.Hidden = !(newTab == Tab.Results);
            }

            addToolButton.Enabled = (newTab == Tab.Work);
            removeToolButton.Enabled = (newTab == Tab.Work);
            pointsPanel.Enabled = (newTab == Tab.Work);
            // pointsPanel and mapPanel fill the same area, so bringing one to the front decides
            // which one is shown.
            if (newTab == Tab.Work || newTab == Tab.Roi)
            {
                pointsPanel.BringToFront();
            }
            if (newTab == Tab.Results)
            {
                mapPanel.BringToFront();
            }
            predictionsGrid.Enabled = (newTab == Tab.Results);
            resultsLabel.Text = (newTab == Tab.Results) ? Translator.Tr("Results Analysis") : Translator.Tr("Tools");
            UpdateToolsPanelState();
        }

        /// <summary>
        /// Empties the region, results grid and all point shapes, restores the default tool, and
        /// disables the instance buttons.
        /// </summary>
        protected override void ClearEditor()
        {
            base.ClearEditor();
            ClearRegion();
            predictionsGrid.Clear();
            ResetToolToDefault();
            ClearResultInstances();
            UpdateInstanceButtonsState(false);
        }

        /// <summary>
        /// Shapes are taken from the shape manager before the lists are cleared, because clearing
        /// the lists first would leave no references to remove.
        /// </summary>
        private void ClearResultInstances()
        {
            shapesManager.RemoveShapes(locations);
            shapesManager.RemoveShapes(results);
            objectsListBox.Items.Clear();
            results.Clear();
            locations.Clear();
            canvas.Invalidate();
        }

        public void UpdateGeneralStatistics(GeneralStatistics statistics)
        {
        }

        /// <summary>
        /// Statistics other than ObjectDetectionElementStatistics are ignored. Otherwise the grid,
        /// the list and both shape lists are rebuilt while shape-set events and undo recording are
        /// paused, then the canvas is repainted once.
        /// </summary>
        public void ShowElementStatistics(ElementStatistics elementStatistics)
        {
            if (!(elementStatistics is ObjectDetectionElementStatistics s))
            {
                return;
            }

            predictionsGrid.ShowStatistics(s, classesItems.Select(ci => ci.Name).ToList());
            shapesManager.SuspendShapeSetEvents();
            shapesManager.SuspendUndoChanges();
            // Rebuilds the list before the shapes, and both use the same Masks order.
            UpdateObjectsList(s.Masks);
            UpdatePointsList(s.Masks, locations);
            UpdateResultPointsList(s.Results, results);
            shapesManager.ResumeUndoChanges(false);
            shapesManager.ResumeSelectionEvents(true);
            canvas.Invalidate();
        }

        /// <summary>
        /// Creates a circle shape for each LocationObject in masks, skipping other object types.
        /// The shape is hidden on Results, frozen everywhere except Work, and selected if it wraps
        /// selectedObject.
        /// </summary>
        private void UpdatePointsList(List<TrainingObject> masks, List<LocationWithClass> pointsList)
        {
            shapesManager.RemoveShapes(pointsList);
            pointsList.Clear();
            foreach (var point in masks.OfType<LocationObject>())
            {
                // This constructor overload takes a BravaRex.Location and stores it as
                // InitialPosition, which ChangeCommitted reverts to.
                var pointShape = new LocationWithClass(canvas, point.Point, point.Class, point, this);
                pointsList.Add(pointShape);
                shapesManager.AddShape(pointShape);
                pointShape.Hidden = (CurrentTab == Tab.Results);
                pointShape.Frozen = !(CurrentTab == Tab.Work);
                pointShape.Selected = (point == selectedObject);
            }
        }

        /// <summary>
        /// Same as UpdatePointsList, but it builds frozen cross-and-score shapes that are visible
        /// only on the Results tab.
        /// </summary>
        private void UpdateResultPointsList(List<TrainingObject> masks, List<LocationWithClass> pointsList)
        {
            shapesManager.RemoveShapes(pointsList);
            pointsList.Clear();
            foreach (var point in masks.OfType<LocationObject>())
            {
                var pointShape = new ResultLocationWithClass(canvas, point.Point, point.Class, point, this);
                pointsList.Add(pointShape);
                shapesManager.AddShape(pointShape);
                pointShape.Hidden = !(CurrentTab == Tab.Results);
            }
        }

        /// <summary>
        /// Fills the list with one wrapper per mask and restores the highlight on selectedObject.
        /// Both selection handlers are removed for the duration, so the refill does not send
        /// selection changes to the host.
        /// </summary>
        private void UpdateObjectsList(List<TrainingObject> masks)
        {
            objectsListBox.SelectedValueChanged -= OnObjectsListBoxOnSelectedValueChanged;
            shapesManager.SelectionChanged -= ShapesManagerOnSelectionChanged;
            objectsListBox.BeginUpdate();
            try
            {
                var list = masks.ToList();
                // UpdateList is given only a count. The loop then writes each object into the
                // wrapper at the same index, so item i always wraps masks[i].
                objectsListBox.UpdateList(list.Count);
                for (int i = 0; i < list.Count; i++)
                {
                    ((TrainingObjectWrapper)objectsListBox.Items[i]).Object = list[i];
                }

                if (selectedObject != null && objectsListBox.Items.Count > 0)
                {
                    // IndexOf returns -1 when the selected object is no longer in masks, and a
                    // SelectedIndex of -1 clears the list selection.
                    var selectedIndex = masks.IndexOf(selectedObject);
                    objectsListBox.SelectedIndex = selectedIndex;
                }
            }
            finally
            {
                objectsListBox.EndUpdate();
                objectsListBox.SelectedValueChanged += OnObjectsListBoxOnSelectedValueChanged;
                shapesManager.SelectionChanged += ShapesManagerOnSelectionChanged;
            }
        }

        /// <summary>
        /// Settings of other types are ignored. A repaint is needed because the circle size depends
        /// on FeatureSize and Downsample.
        /// </summary>
        public void ShowSpecificSettings(AlgorithmSpecificSettings settings)
        {
            if (settings is PointLocalizationSpecificSettings s)
            {
                FeatureSize = s.FeatureSize;
                Downsample = s.Downsample;
                canvas.Invalidate();
            }
        }

        private void UpdateInstanceButtonsState(bool state)
        {
            removeInstanceButton.Enabled = state;
            changeInstanceClassButton.Enabled = state;
        }

        /// <summary>
        /// A left double-click adds a point only on the Work tab with the edit tool active. The add
        /// tool adds points with single clicks instead.
        /// </summary>
        private void canvas_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            if (CurrentTab != Tab.Work)
            {
                return;
            }
            if (canvas.CurrentTool != shapeModifier)
            {
                return;
            }
            var clickedPoint = canvas.GetNativePoint(e.Location);
            // Truncation moves toward zero; for example, (12.7, 5.2) becomes (12, 5).
            AddPoint(Point.Truncate(clickedPoint));
        }

        private void AddPoint(Point point)
        {
            //If there is any point on the image, and we click near it, 
            //we do not want to create a new point
            if (locations.Any())
            {
                var clickedPointF = new PointF(point.X, point.Y);
                // Requests no point when the nearest existing point is closer than 2 image pixels.
                // For example, with a point at (10,10), a click at (11,11) lies about 1.41 away
                // and is ignored, while a click at (12,10) adds a point.
                if(locations.Min(p => Geometry.PointToPointDistance(new PointF(p.X, p.Y), clickedPointF)) < 2f)
                {
                    return;
                }
            }
            var locationObject = new LocationObjectData();
            locationObject.Location = new BravaRex.Location(point.X, point.Y);
            OnAddNewObjectRequested(locationObject);
        }

        /// <summary>
        /// Called with the object to select. Repeating the current object does nothing. Otherwise
        /// the shapes and the list row are synchronized with the selection handlers removed, so the
        /// host is not told of a change it started.
        /// </summary>
        public void SelectObject(TrainingObject trainingObject)
        {
            if (trainingObject == selectedObject)
            {
                return;
            }
            selectedObject = trainingObject;
            shapesManager.SelectionChanged -= ShapesManagerOnSelectionChanged;
            objectsListBox.SelectedValueChanged -= OnObjectsListBoxOnSelectedValueChanged;
            try
            {
                foreach (var point in locations)
                {
                    point.Selected = (selectedObject == point.LocationObject);
                }

                // The row is found by reference; when no row matches, the list selection is
                // cleared and the instance buttons are disabled.
                var newSelected = objectsListBox.Items.OfType<TrainingObjectWrapper>().FirstOrDefault(it => it.Object == selectedObject);
                objectsListBox.SelectedItem = newSelected;
                UpdateInstanceButtonsState(newSelected != null);
            }
            finally
            {
                shapesManager.SelectionChanged += ShapesManagerOnSelectionChanged;
                objectsListBox.SelectedValueChanged += OnObjectsListBoxOnSelectedValueChanged;
            }
        }

        /// <summary>
        /// After the base restores a tool, a point tool also gets its button clicked and is reset
        /// and activated. isAutomaticSelection marks these clicks as programmatic.
        /// </summary>
        protected override void RestoreTool(ITool currentTool)
        {
            base.RestoreTool(currentTool);
            isAutomaticSelection = true;
            try
            {
                if (currentTool is PointCreatorTool)
                {
                    addToolButton.PerformClick();
                    currentTool.Reset();
                    currentTool.Activate();
                }
                if (currentTool is PointRemoveTool)
                {
                    removeToolButton.PerformClick();
                    currentTool.Reset();
                    currentTool.Activate();
                }
            }
            finally
            {
                isAutomaticSelection = false;
            }
        }

        protected override void classSelector_ClassChanged(string name, Color color)
        {
            OnSelectedClassChanged(name);
        }

        protected override void classSelector_ClassesEditorButtonPressed(object sender, EventArgs e)
        {
            ResetToolToDefault();
            OnClassesEditorButtonPressed(this, EventArgs.Empty);
        }

        /// <summary>
        /// The button images are disposed here because PrepareTools created them as scaled copies
        /// for these buttons.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            boldFont?.Dispose();
            classesMenu?.Dispose();
            addToolButton?.Image?.Dispose();
            removeToolButton?.Image?.Dispose();
            predictionsGrid?.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: builds a two-page tab control holding the points panel and the results
        /// panel. The constructor later moves both panels into classificationPanel and removes the
        /// tab control.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            tabControl1 = new TabControl();
            tabPage1 = new TabPage();
            pointsPanel = new Panel();
            objectsListBox = new ListBoxWithColors();
            label = new Label();
            removeInstanceButton = new Button();
            changeInstanceClassButton = new Button();
            tabPage2 = new TabPage();
            mapPanel = new Panel();
            helpBox = new PictureBox();
            predictionsGrid = new MeanAveragePresenter();
            mapLabel = new Label();
            toolTip1 = new ToolTip(components);
            toolsContainer.ContentPanel.SuspendLayout();
            toolsContainer.SuspendLayout();
            toolsPanel.SuspendLayout();
            canvasHolder.SuspendLayout();
            leftPanel.SuspendLayout();
            tabControl1.SuspendLayout();
            tabPage1.SuspendLayout();
            pointsPanel.SuspendLayout();
            tabPage2.SuspendLayout();
            mapPanel.SuspendLayout();
            ((ISupportInitialize)helpBox).BeginInit();
            SuspendLayout();

            toolsContainer.ContentPanel.Size = new Size(1022, 602);
            toolsContainer.Size = new Size(1022, 690);
            canvasHolder.Size = new Size(968, 602);
            canvas.Size = new Size(958, 592);
            canvas.MouseDoubleClick += canvas_MouseDoubleClick;
            leftPanel.Size = new Size(54, 602);

            classificationPanel.Controls.Add(tabControl1);
            classificationPanel.Controls.Add(headerStrip);
            classificationPanel.Dock = DockStyle.Right;
            classificationPanel.Location = new Point(1022, 0);
            classificationPanel.Name = "classificationPanel";
            classificationPanel.Size = new Size(220, 660);
            classificationPanel.TabIndex = 3;

            tabControl1.Controls.Add(tabPage1);
            tabControl1.Controls.Add(tabPage2);
            tabControl1.Dock = DockStyle.Fill;
            tabControl1.Location = new Point(0, 40);
            tabControl1.Margin = new Padding(0);
            tabControl1.Name = "tabControl1";
            tabControl1.SelectedIndex = 0;
            tabControl1.Size = new Size(220, 620);
            tabControl1.TabIndex = 11;

            tabPage1.Controls.Add(pointsPanel);
            tabPage1.Location = new Point(4, 22);
            tabPage1.Name = "tabPage1";
            tabPage1.Padding = new Padding(3);
            tabPage1.Size = new Size(212, 594);
            tabPage1.TabIndex = 0;
            tabPage1.Text = "Points&Roi";
            tabPage1.UseVisualStyleBackColor = true;

            pointsPanel.Controls.Add(removeInstanceButton);
            pointsPanel.Controls.Add(changeInstanceClassButton);
            pointsPanel.Controls.Add(objectsListBox);
            pointsPanel.Controls.Add(label);
            pointsPanel.Location = new Point(0, 0);
            pointsPanel.Name = "pointsPanel";
            pointsPanel.Size = new Size(220, 249);
            pointsPanel.TabIndex = 0;

            objectsListBox.DrawMode = DrawMode.OwnerDrawVariable;
            objectsListBox.IndexColumnVisible = true;
            objectsListBox.Location = new Point(3, 23);
            objectsListBox.Name = "objectsListBox";
            objectsListBox.Size = new Size(211, 185);
            objectsListBox.TabIndex = 1;

            label.Location = new Point(5, 4);
            label.Name = "label";
            label.Size = new Size(100, 18);
            label.TabIndex = 0;
            label.Text = "Selected Points:";

            removeInstanceButton.BackgroundImage = Resources.del_image;
            removeInstanceButton.BackgroundImageLayout = ImageLayout.Stretch;
            removeInstanceButton.Enabled = false;
            removeInstanceButton.Location = new Point(5, 213);
            removeInstanceButton.Name = "removeInstanceButton";
            removeInstanceButton.Size = new Size(24, 24);
            removeInstanceButton.TabIndex = 5;

            changeInstanceClassButton.BackgroundImage = Resources.label_classes;
            changeInstanceClassButton.BackgroundImageLayout = ImageLayout.Stretch;
            changeInstanceClassButton.Enabled = false;
            changeInstanceClassButton.Location = new Point(31, 213);
            changeInstanceClassButton.Name = "changeInstanceClassButton";
            changeInstanceClassButton.Size = new Size(24, 24);
            changeInstanceClassButton.TabIndex = 6;

            tabPage2.Controls.Add(mapPanel);
            tabPage2.Location = new Point(4, 22);
            tabPage2.Name = "tabPage2";
            tabPage2.Padding = new Padding(3);
            tabPage2.Size = new Size(212, 594);
            tabPage2.TabIndex = 1;
            tabPage2.Text = "Results";
            tabPage2.UseVisualStyleBackColor = true;

            mapPanel.Controls.Add(helpBox);
            mapPanel.Controls.Add(predictionsGrid);
            mapPanel.Controls.Add(mapLabel);
            mapPanel.Dock = DockStyle.Fill;
            mapPanel.Location = new Point(3, 3);
            mapPanel.Name = "mapPanel";
            mapPanel.Size = new Size(206, 588);
            mapPanel.TabIndex = 9;

            helpBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            helpBox.Image = Resources.help_16px;
            helpBox.Location = new Point(182, 4);
            helpBox.Name = "helpBox";
            helpBox.Size = new Size(16, 16);
            helpBox.SizeMode = PictureBoxSizeMode.Zoom;
            helpBox.TabIndex = 9;
            helpBox.TabStop = false;

            predictionsGrid.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            predictionsGrid.Enabled = false;
            predictionsGrid.Location = new Point(3, 27);
            predictionsGrid.Name = "predictionsGrid";
            predictionsGrid.Size = new Size(198, 262);
            predictionsGrid.TabIndex = 3;

            mapLabel.Location = new Point(3, 6);
            mapLabel.Name = "mapLabel";
            mapLabel.Size = new Size(143, 18);
            mapLabel.TabIndex = 8;
            mapLabel.Text = "Training Average Precision:";

            AutoScaleDimensions = new SizeF(6f, 13f);
            Name = "PointLocalizationEditor";
            Size = new Size(1242, 690);
            toolsContainer.ContentPanel.ResumeLayout(false);
            toolsContainer.ResumeLayout(false);
            toolsContainer.PerformLayout();
            toolsPanel.ResumeLayout(false);
            canvasHolder.ResumeLayout(false);
            leftPanel.ResumeLayout(false);
            tabControl1.ResumeLayout(false);
            tabPage1.ResumeLayout(false);
            pointsPanel.ResumeLayout(false);
            pointsPanel.PerformLayout();
            tabPage2.ResumeLayout(false);
            mapPanel.ResumeLayout(false);
            ((ISupportInitialize)helpBox).EndInit();
            ResumeLayout(false);
        }

        /// <summary>
        /// Add tool: a completed left click on the Work tab requests a new point at the clicked
        /// image position, subject to AddPoint's minimum distance. Escape returns to the default
        /// tool.
        /// </summary>
        private class PointCreatorTool : ToolBase
        {
            private readonly PointLocalizationEditor editor;
            private bool wasButtonDown;

            public PointCreatorTool(ViewPanel viewPanel, PointLocalizationEditor editor) : base(viewPanel)
            {
                this.editor = editor;
                defaultCursor = Cursors.Cross;
            }

            public override string Description => Translator.Tr("Adds a new point to the training set.");

            protected override void Dispose(bool disposing)
            {
            }


            /// <summary>
            /// Records that the press began under this tool, so a release from a press that began
            /// under another tool is ignored.
            /// </summary>
            public override bool OnMouseDown(MouseEventArgs e)
            {
                wasButtonDown = true;
                return base.OnMouseDown(e);
            }

            public override bool OnMouseUp(MouseEventArgs e)
            {
                if (!wasButtonDown)
                {
                    return base.OnMouseUp(e);
                }
                wasButtonDown = false;
                if (e.Button != MouseButtons.Left)
                {
                    return base.OnMouseUp(e);
                }

                if (editor.CurrentTab != Tab.Work)
                {
                    return base.OnMouseUp(e);
                }

                // Converts control coordinates to image coordinates before truncating to whole
                // pixels.
                var clickedPoint = editor.canvas.GetNativePoint(e.Location);
                editor.AddPoint(Point.Truncate(clickedPoint));
                return base.OnMouseUp(e);
            }


            public override void OnKeyUp(KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Escape)
                {
                    e.Handled = true;
                    editor.ResetToolToDefault();
                }
                else
                {
                    base.OnKeyUp(e);
                }
            }
        }

        /// <summary>
        /// Remove tool: hovering outlines the point under the cursor in red, and a left click on
        /// the Work tab requests removal of that point. Escape returns to the default tool.
        /// </summary>
        private class PointRemoveTool : ToolBase
        {
            private readonly PointLocalizationEditor editor;
            private bool wasButtonDown;

            public PointRemoveTool(ViewPanel viewPanel, PointLocalizationEditor editor) : base(viewPanel)
            {
                this.editor = editor;
                defaultCursor = Cursors.Cross;
            }

            public override string Description => Translator.Tr("Removing point from the training set.");

            protected override void Dispose(bool disposing)
            {
            }

            public override bool OnMouseMove(MouseEventArgs e)
            {
                // Checks every LocationWithClass shape in the manager, which also covers result
                // shapes because they derive from it; the first one containing the cursor is
                // marked as hovered.
                foreach (var point in editor.shapesManager.Shapes.OfType<LocationWithClass>())
                {
                    var clickedPoint = editor.canvas.GetNativePoint(e.Location);

                    if (point.ContainsPoint(clickedPoint))
                    {
                        editor.HoveredPoint = point;
                        editor.canvas.Invalidate();
                        return true;
                    }
                }

                // Repaints only when the hover actually clears, not on every move over empty
                // space.
                if (editor.HoveredPoint != null)
                {
                    editor.HoveredPoint = null;
                    editor.canvas.Invalidate();
                }
                return base.OnMouseMove(e);
            }

            public override bool OnMouseDown(MouseEventArgs e)
            {
                wasButtonDown = true;
                return base.OnMouseDown(e);
            }

            public override bool OnMouseUp(MouseEventArgs e)
            {
                if (!wasButtonDown)
                {
                    return base.OnMouseUp(e);
                }
                wasButtonDown = false;
                if (e.Button != MouseButtons.Left)
                {
                    return base.OnMouseUp(e);
                }

                if (editor.CurrentTab != Tab.Work)
                {
                    return base.OnMouseUp(e);
                }
                var pointRemoved = false;

                // Removes at most one point per click: the first shape that contains the release
                // position.
                foreach (var point in editor.shapesManager.Shapes.OfType<LocationWithClass>())
                {
                    var clickedPoint = editor.canvas.GetNativePoint(e.Location);

                    if (point.ContainsPoint(clickedPoint))
                    {
                        editor.OnRemoveSelectedObjectRequested(point.LocationObject);
                        pointRemoved = true;
                        break;
                    }
                }
                if (pointRemoved)
                {
                    // Clears the hover because the hovered shape is about to be rebuilt away.
                    editor.HoveredPoint = null;
                }

                return base.OnMouseUp(e);
            }

            public override void OnKeyUp(KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Escape)
                {
                    e.Handled = true;
                    editor.ResetToolToDefault();
                }
                else
                {
                    base.OnKeyUp(e);
                }
            }
        }

        /// <summary>
        /// Joint modifier that adds no items to the tool strip.
        /// </summary>
        private class JointModiferWithoutTools : JointsModifier
        {
            public JointModiferWithoutTools(IDisplay display, ShapesManager shapesManager)
                : base(display, shapesManager)
            {
            }

            public override IEnumerable<ToolStripItem> GetToolStripItems()
            {
                yield break;
            }
        }

        /// <summary>
        /// Edit tool that wraps the joint modifier. It passes Delete on to the editor as a removal
        /// request and reports completed mouse edits through ChangeCommitted.
        /// </summary>
        private class CustomRemoveShapeModifier : ShapeModifierTool
        {
            private readonly PointLocalizationEditor editor;

            public Action ChangeCommitted;

            public CustomRemoveShapeModifier(IDisplay display, ShapesManager shapesManager,
                ICollection<IShapeModifier> supportedModifiers, PointLocalizationEditor editor) :
                base(display, shapesManager, supportedModifiers)
            {
                this.editor = editor;
            }

            public override void OnKeyDown(KeyEventArgs e)
            {
                switch (e.KeyData)
                {
                    case Keys.Delete:
                        // Removes the editor's selectedObject, whatever shape the modifier itself
                        // has selected.
                        editor.OnRemoveSelectedObjectRequested(editor.selectedObject);
                        e.Handled = true;
                        break;
                    // The A key returns early, so the base tool never receives it.
                    case Keys.A:
                        return;
                    default:
                        base.OnKeyDown(e);
                        break;
                }
            }

            public override IEnumerable<ToolStripItem> GetContextMenuItems(Point location)
            {
                var result = new List<ToolStripItem>();
                if (CurrentModifier != null)
                {
                    // The current modifier receives the location in shape space, not in control
                    // coordinates.
                    result.AddRange(CurrentModifier.GetContextMenuItems(display.ViewToShapeSpace(location), out _));
                }

                foreach (var item in result)
                {
                    yield return item;
                }
            }

            /// <summary>
            /// ChangeCommitted fires only when the base reports that it handled the release, so
            /// plain clicks that change nothing commit nothing.
            /// </summary>
            public override bool OnMouseUp(MouseEventArgs e)
            {
                var retVal = base.OnMouseUp(e);
                if (retVal)
                {
                    ChangeCommitted?.Invoke();
                }
                return retVal;
            }
        }

        /// <summary>
        /// Canvas shape for one labeled point. It keeps the LocationObject it came from, for
        /// identity checks, and the position that overlap reverts to.
        /// </summary>
        internal class LocationWithClass : TallaRo.Shapes.Location
        {
            [Browsable(false)]
            protected TrainingClass Class { get; set; }

            [Browsable(false)]
            public LocationObject LocationObject { get; }

            [Browsable(false)]
            protected PointLocalizationEditor Parent { get; set; }

            /// <summary>
            /// Last committed position. ChangeCommitted restores it when a drag lands exactly on
            /// another point.
            /// </summary>
            [Browsable(false)]
            public BravaRex.Location InitialPosition { get; set; }

            public LocationWithClass(ViewPanel canvas, BravaRex.Location location, TrainingClass @class, LocationObject point, PointLocalizationEditor parent) : this(canvas, new Point(location.X, location.Y), @class, point, parent)
            {
                InitialPosition = location;
            }

            public LocationWithClass(ViewPanel canvas, Point location, TrainingClass @class, LocationObject locationObject, PointLocalizationEditor parent) : base(canvas)
            {
                Class = @class;
                LocationObject = locationObject;
                X = location.X;
                Y = location.Y;
                Parent = parent;
            }

            /// <summary>
            /// Draws a circle centered on the point, filled when selected. The circle is gray when
            /// frozen and red when hovered by the remove tool, with hover taking priority.
            /// </summary>
            public override void Paint(PaintEventArgs e)
            {
                if (Hidden || Class == null)
                    return;

                // The radius is FeatureSize × 2^Downsample / 2 image pixels. For example,
                // FeatureSize 32 and Downsample 2 give 32 × 4 / 2 = 64, so the circle is 128 image
                // pixels across before zoom.
                int marginSize = (int) (Parent.FeatureSize * Math.Pow(2, Parent.Downsample)) / 2;
                var inPanelTopLeft = ((ViewPanel)Display)
                    .ShapeToControl(X - marginSize, Y - marginSize);
                var inPanelBottomRight = ((ViewPanel)Display)
                    .ShapeToControl(X + marginSize, Y + marginSize);
                var width = inPanelBottomRight.X - inPanelTopLeft.X;
                var height = inPanelBottomRight.Y - inPanelTopLeft.Y;
                // When the on-screen circle is wider or taller than 10000 pixels, neither the fill
                // nor the outline is drawn; only the base shape is painted.
                var marginTooBig = width > 10000 || height > 10000;
                var rect = new RectangleF(inPanelTopLeft, new SizeF(width, height));
                Color color = Class?.AsColor ?? Color.Red;
                Matrix oldTransform = e.Graphics.Transform;
                SmoothingMode oldSmoothingMode = e.Graphics.SmoothingMode;
                try
                {
                    // The corners are already in control coordinates through ShapeToControl, so
                    // the world transform is cleared and then restored in finally.
                    e.Graphics.ResetTransform();
                    e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
                    if (Selected)
                    {
                        using (SolidBrush brush = new SolidBrush(Color.FromArgb(120, color)))
                        {
                            if (!marginTooBig)
                            {
                                e.Graphics.FillEllipse(brush, rect);
                            }
                        }
                    }
                    var penColor = color;
                    if (Frozen)
                    {
                        penColor = Color.Gray;
                    }
                    if (Parent.HoveredPoint == this)
                    {
                        penColor = Color.Red;
                    }

                    using (Pen outerPen = new Pen(penColor, 2))
                    {
                        if (!marginTooBig)
                            e.Graphics.DrawEllipse(outerPen, rect);
                    }
                }
                finally
                {
                    e.Graphics.SmoothingMode = oldSmoothingMode;
                    e.Graphics.Transform = oldTransform;
                }
                base.Paint(e);
            }
        }


        /// <summary>
        /// Predicted point: a frozen shape drawn as a cross with a score label instead of a circle.
        /// </summary>
        internal class ResultLocationWithClass : LocationWithClass
        {
            public ResultLocationWithClass(ViewPanel canvas, BravaRex.Location location, TrainingClass @class,
                LocationObject point, PointLocalizationEditor parent) : base(canvas, location, @class, point, parent)
            {
                Frozen = true;
            }

            /// <summary>
            /// Unlike the base shape, this Paint never calls base.Paint, so only the cross and the
            /// label are drawn.
            /// </summary>
            public override void Paint(PaintEventArgs e)
            {
                if (Hidden || Class == null)
                {
                    return;
                }

                var oldTransform = e.Graphics.Transform;
                e.Graphics.ResetTransform();
                var color = Class?.AsColor ?? Color.Red;
                try
                {
                    var inPanelTopLeft = Parent.canvas.ShapeToControl(X, Y);
                    using (var pen = new Pen(color, 3))
                    {
                        // Draws a cross with arms 8 control pixels long in each direction, with a
                        // 3-pixel pen, so its size stays the same at any zoom.
                        e.Graphics.DrawLine(pen, inPanelTopLeft.X - 8, inPanelTopLeft.Y, inPanelTopLeft.X + 8, inPanelTopLeft.Y);
                        e.Graphics.DrawLine(pen, inPanelTopLeft.X, inPanelTopLeft.Y - 8, inPanelTopLeft.X, inPanelTopLeft.Y + 8);
                    }

                    // The score is shown as a percentage with one decimal, using invariant
                    // formatting; for example, 0.873 becomes "87.3%".
                    var value = LocationObject.Score*100;
                    var text = value.ToString("F1", CultureInfo.InvariantCulture) + "%";
                    var textSize = e.Graphics.MeasureString(text, DefaultFont);
                    // The label box is centered horizontally on the point and starts 9 pixels
                    // below it, just under the cross.
                    var textRect = new RectangleF(inPanelTopLeft.X - textSize.Width/2, inPanelTopLeft.Y + 9, textSize.Width,
                        textSize.Height);
                    using (var b = new SolidBrush(Color.FromArgb(110, Color.Black)))
                    {
                        using (StringFormat drawFormat = new StringFormat())
                        {
                            drawFormat.Alignment = StringAlignment.Center;
                            drawFormat.LineAlignment = StringAlignment.Center;
                            e.Graphics.FillRectangle(b, textRect);
                            e.Graphics.DrawString(text, DefaultFont, Brushes.White, textRect, drawFormat);
                        }
                    }
                }
                finally
                {
                    e.Graphics.Transform = oldTransform;
                }
            }
        }
    }
}
