/*
 * A sample editor for supervised feature detection, switching between a labeling tab where masks
 * are painted per class, an ROI tab and a results tab. On the labeling tab it offers class
 * selection, mask import, export and clear, and a display mode cycling single, all or no classes;
 * on the results tab it shows a heatmap for the class picked in a combo, optional label contours
 * and confusion-matrix statistics. Most actions are raised as events for the host to carry out,
 * and the host pushes results back through UpdateGeneralStatistics, ShowElementStatistics and
 * ShowSpecificSettings. A patch presenter and a grid presenter draw the patch-size indicator over
 * the canvas. Threshold edits are batched by a 30 ms one-shot timer before a heatmap is requested.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;
using System.Windows.Forms;
using TallaRo.Controls;
using TallaRo.Data.Dialogs.DeepLearning.Config;
using TallaRo.Data.Dialogs.DeepLearning.Controls;
using TallaRo.Data.Dialogs.DeepLearning.Controls.SampleEditor;
using TallaRo.Data.Dialogs.Properties;
using TallaRo.Data.Dialogs.Tools;
using WelreVio.Data;
using BravaRex;
using ZENLEVIO.Controls;
using Size = System.Drawing.Size;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    internal sealed class DetectFeaturesEditor : SampleEditorBase, IDetectFeaturesEditor
    {
        #region events
        public event EventHandler ClassesEditorButtonPressed;
        public event EventHandler DisplayModeChanged;
        #endregion

        /// <summary>
        /// The selector offers these in the order Cell, Grid, None, not in enum order; None hides
        /// both presenters.
        /// </summary>
        private enum PatchSizeIndicatorType
        {
            None,
            Cell,
            Grid
        }

        public event Action ImportButtonClicked;
        public event Action<ExportSelectionType> ExportButtonClicked;
        public event Action ToolChangeCommitted;
        public event Action<int> HeatmapChangeRequested;
        public event Action AlgorihmParametersChanged;
        /// <summary>
        /// Starts with an empty handler, so classSelector_ClassChanged can raise it without a null
        /// check.
        /// </summary>
        public event Action<string> SelectedClassChanged = item => { };

        /// <summary>
        /// Its ValueChanged writes DisplayMode, and the DisplayMode setter calls SetIndex back on
        /// it; the equality check at the top of the setter returns early if the value is already
        /// current, so a call back in stops there.
        /// </summary>
        private CyclicValueSelector<DisplayModes> displayModeSelector;
        private DisplayModes currentDisplayMode;
        private ToolStripButton maskClear;
        private ToolStripImageSeparator classesEditSeparator;
        private ToolStripImageSeparator classesEditSeparator2;
        /// <summary>
        /// While true, canvas commits are not forwarded as ToolChangeCommitted.
        /// </summary>
        private bool ignoreRegionChanges;
        /// <summary>
        /// Set around the programmatic selection in UpdateGeneralStatistics, so refilling the combo
        /// does not request a heatmap.
        /// </summary>
        private bool disableClassChangeEvent;
        /// <summary>
        /// One-shot timer that batches threshold changes; each tick stops it and requests one
        /// heatmap.
        /// </summary>
        private Timer timer;
        private ToolStripLabel classesLabel;
        private ToolStripButton maskImport;
        private ToolStripLabel maskLabel;
        private ToolStripButton maskExportButton;
        private ClassesToolStripComboBox trainedClassesCombo;
        private readonly PatchPresenter patchPresenter;
        private readonly GridPresenter gridPresenter;
        private CyclicValueSelector<PatchSizeIndicatorType> patchSizeIndicatorSelector;
        private ToolStripButton showConturs;
        /// <summary>
        /// One path list per trained class, indexed by trainedClassesCombo.SelectedIndex; this
        /// editor disposes the lists when they are replaced and in Dispose.
        /// </summary>
        private List<SafeList<Path>> masksContours;
        private SupervisedStatisticsControl confusionMatrixControl;

        [DefaultValue(DisplayModes.SingleClass)]
        [Browsable(false)]
        private DisplayModes DisplayMode
        {
            get => currentDisplayMode;

            set
            {
                if (currentDisplayMode == value)
                {
                    return;
                }

                currentDisplayMode = value;
                displayModeSelector.SetIndex(value);
                // Hiding the classes while on the labeling tab drops back to the default tool.
                if (value == DisplayModes.NoClasses && CurrentTab == Tab.MaskingFeatures)
                {
                    ResetToolToDefault();
                }

                UpdateToolsPanelState();
                DisplayModeChanged?.Invoke(this, EventArgs.Empty);

                // SingleClass shows only the region layer, AllClasses shows both the layers and
                // the region layer, and NoClasses hides both.
                LayersVisible = value == DisplayModes.AllClasses;
                RegionLayerVisible = value != DisplayModes.NoClasses;
                // Reads the field just updated, so the undo history is cleared whenever the new
                // mode shows classes.
                if (DisplayMode != DisplayModes.NoClasses)
                {
                    ClearHistory();
                }
            }
        }

        [DefaultValue(0)]
        [Browsable(false)]
        public int PatchSize
        {
            // The patch and grid presenters always share this size; the setter invalidates the
            // canvas so the indicator is redrawn at once.
            get => patchPresenter.Size;
            set
            {
                patchPresenter.Size = value;
                gridPresenter.Size = value;
                canvas.Invalidate();
            }
        }

        /// <summary>
        /// Master switch for the indicator; UpdatePatchIndicatorVisibility combines it with the
        /// selector's current value.
        /// </summary>
        public bool PatchSizeIndicatorVisible
        {
            get => patchIndicatorVisible;
            set
            {
                patchIndicatorVisible = value;
                UpdatePatchIndicatorVisibility();
            }
        }

        /// <summary>
        /// Written both by the statistics control's ThresholdChanged handler and by
        /// ShowSpecificSettings.
        /// </summary>
        [DefaultValue(128)]
        [Browsable(false)]
        public int Threshold { get; set; }
        [Browsable(false)]
        public int Tolerance { get; set; }

        /// <summary>
        /// True while the display-mode list leaves out AllClasses; UpdateGeneralStatistics flips it
        /// when the trained class count crosses one.
        /// </summary>
        private bool singleClass = true;
        private bool patchIndicatorVisible = true;
        /// <summary>
        /// Holds the user's heatmap toggle so OnTabChanged can restore it on the results tab.
        /// </summary>
        private bool heatmapVisible = true;

        public DetectFeaturesEditor()
        {
            // Runs first because the later steps use the controls it sets up, such as
            // confusionMatrixControl in PrepareStatistics.
            InitializeComponent();
            roiSelectorButton.Location = editToolButton.Location;
            roiSelectorButton.Size = editToolButton.Size;
            shapesManager.SuspendUndoChanges();
            this.patchPresenter = new PatchPresenter(canvas);
            this.gridPresenter = new GridPresenter(canvas);
            UsesHeatmap = true;
            UsesClassSelectorPanel = true;
            PrepareTopTools();
            PrepareViewTools();
            // Must follow PrepareViewTools, because it registers the patch-size selector, the
            // display-mode selector and the contour button with VisibilityManager, and those are
            // created there.
            PrepareClasses();
            PrepareStatistics();
            canvas.ChangesCommitted += OnToolChangeCommitted;

            classesEditSeparator.Visible = true;
            classesEditSeparator2.Visible = true;
            displayModeSelector.Visible = true;
            topLabel.Visible = true;
            leftPanel.Visible = true;

            CurrentTab = Tab.MaskingFeatures;
            PrepareThreeTabs(Translator.Tr("Labeling Features"), Resources.classes_tool, Tab.MaskingFeatures);
            MoveResultsToEnd();

            UpdateColorSwitchSize();
            canvas.MouseMove += this.patchPresenter.MouseMove;
            canvas.LostFocus += this.patchPresenter.LostFocus;
            canvas.MouseUpChain += this.patchPresenter.MouseUpChain;
            // Subscribed after the patch presenter's handler; ToggleHeatmapOnClick does nothing
            // once an earlier handler in the chain has set handled.
            canvas.MouseUpChain += this.ToggleHeatmapOnClick;
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(Translator.Tr("Indicator shows the selected patch size."));
            sb.AppendLine();
            sb.AppendLine(Translator.Tr("For the best results please select such size to cover\nboth a feature and the background."));
            this.patchPresenter.Tooltip = sb.ToString();
            LayersVisible = false;
            Retranslate();
            timer = new Timer()
            {
                Interval = 30
            };
            // Stops before requesting, so each Start produces exactly one RequestTrainedHeatmap
            // call.
            timer.Tick += (sender, args) =>
            {
                timer.Stop();
                RequestTrainedHeatmap();
            };
            topShowHeatmap.Click += (sender, args) =>
            {
                heatmapVisible = topShowHeatmap.Checked;
            };
        }

        private void Retranslate()
        {
            resultsLabel.Text = Translator.Tr("Results Analysis");
        }

        private void OnToolChangeCommitted(CommitSource source)
        {
            if (ignoreRegionChanges)
            {
                return;
            }
            ToolChangeCommitted?.Invoke();
        }

        /// <summary>
        /// Appends the class and mask items to the tool strip in display order, then ties each item
        /// to the tabs on which it should appear.
        /// </summary>
        private void PrepareClasses()
        {
            classesEditSeparator2 = new ToolStripImageSeparator();
            classesLabel = new ToolStripLabel()
            {
                Text = Translator.Tr("Current class") + ":"
            };

            trainedClassesCombo = new ClassesToolStripComboBox()
            {
                Size = HighDPIHelper.Rescale(new Size(100, 28))
            };
            // A selection made by the user requests the heatmap for the newly chosen trained
            // class.
            trainedClassesCombo.SelectedIndexChanged += (sender, args) =>
            {
                if (!disableClassChangeEvent)
                {
                    RequestTrainedHeatmap();
                }
            };
            trainedClassesCombo.Visible = false;

            toolStrip.Items.Add(classesEditSeparator2);
            toolStrip.Items.Add(classesLabel);
            toolStrip.Items.Add(trainedClassesCombo);

            classesEditSeparator = new ToolStripImageSeparator();
            toolStrip.Items.Add(classesEditSeparator);

            maskLabel = new ToolStripLabel(Translator.Tr("Mask") + ":");
            toolStrip.Items.Add(maskLabel);

            maskImport = new ToolStripButton();
            maskImport.Text = Translator.Tr("Import");
            maskImport.ToolTipText = Translator.Tr("Import mask from an image file...");
            maskImport.Image = Resources.import;
            maskImport.Click += (sender, args) =>
            {
                ImportButtonClicked?.Invoke();
            };
            toolStrip.Items.Add(maskImport);

            maskExportButton = new ToolStripButton();
            maskExportButton.Text = Translator.Tr("Export");
            maskExportButton.Image = Resources.export;
            maskExportButton.ToolTipText = Translator.Tr("Export mask to an image file...");
            maskExportButton.Click += (sender, args) =>
            {
                ExportButtonClicked?.Invoke(ExportSelectionType.All);
            };
            toolStrip.Items.Add(maskExportButton);

            maskClear = new ToolStripButton();
            maskClear.Text = Translator.Tr("Clear");
            maskClear.ToolTipText = Translator.Tr("Remove mask from the selected image.");
            maskClear.Image = Resources.clear;
            // Saves the active tool and falls back to the default tool while clearing. The
            // undoable change is pushed after the region is cleared, so the cleared state is one
            // undo step. The data-changed and commit notifications go out before the saved tool is
            // restored.
            maskClear.Click += (sender, args) =>
            {
                ITool tool = canvas.CurrentTool;
                ResetToolToDefault();
                this.Invalidate();
                ClearRegion();
                canvas.PushUndoableChange();
                OnRegionEditorDataChanged();
                ToolChangeCommitted?.Invoke();
                RestoreTool(tool);
            };
            toolStrip.Items.Add(maskClear);

            InitAutoAdvancedLabelButton(Tab.MaskingFeatures);

            VisibilityManager.AddItem(trainedClassesCombo, Tab.Results);
            VisibilityManager.AddItem(classesEditSeparator, Tab.MaskingFeatures);
            VisibilityManager.AddItem(classesEditSeparator2, Tab.Results);
            VisibilityManager.AddItem(classesLabel, Tab.Results);
            VisibilityManager.AddItem(maskLabel, Tab.MaskingFeatures);
            VisibilityManager.AddItem(maskImport, Tab.MaskingFeatures);
            VisibilityManager.AddItem(autoLabelButton, Tab.MaskingFeatures);
            VisibilityManager.AddItem(maskExportButton, Tab.MaskingFeatures);
            VisibilityManager.AddItem(maskClear, Tab.MaskingFeatures);
            // Tab values are combined as flags, so the indicator selector is shown on all three
            // tabs.
            VisibilityManager.AddItem(patchSizeIndicatorSelector, Tab.Roi | Tab.Results | Tab.MaskingFeatures);
            VisibilityManager.AddItem(displayModeSelector, Tab.MaskingFeatures);
            VisibilityManager.AddItem(showConturs, Tab.Results);
        }

        private void PrepareStatistics()
        {
            confusionMatrixControl.ThresholdChanged += (t) =>
            {
                UpdateThreshold(t);
            };
            confusionMatrixControl.ToleranceChanged += (t) =>
            {
                UpdateTolerance(t);
            };
        }

        /// <summary>
        /// Each change raises AlgorihmParametersChanged, but only the first one starts the timer.
        /// For example, changes at 0, 10 and 20 ms give three parameter events and one heatmap
        /// request at about 30 ms, which uses the last threshold.
        /// </summary>
        private void UpdateThreshold(int t)
        {
            Threshold = t;
            AlgorihmParametersChanged?.Invoke();
            if (!timer.Enabled)
            {
                timer.Start();
            }
        }

        /// <summary>
        /// Unlike UpdateThreshold, a tolerance change does not start the timer, so no heatmap is
        /// requested.
        /// </summary>
        private void UpdateTolerance(int tolerance)
        {
            Tolerance = tolerance;
            AlgorihmParametersChanged?.Invoke();
        }

        private void RequestTrainedHeatmap()
        {
            // Passes the combo's SelectedIndex, which is -1 when no trained class is selected.
            HeatmapChangeRequested?.Invoke(trainedClassesCombo.SelectedIndex);
            canvas.Invalidate();
        }

        /// <summary>
        /// Write-only switch that enables or disables the four mask tools together.
        /// </summary>
        [DefaultValue(false)]
        [Browsable(false)]
        private bool LayerToolsEnabled
        {
            set
            {
                maskImport.Enabled = value;
                maskExportButton.Enabled = value;
                maskClear.Enabled = value;
                autoLabelButton.Enabled = value;
            }
        }

        protected override void UpdateToolsPanelState()
        {
            // The tools panel is enabled only on the labeling tab, with classes displayed and an
            // element selected; if any one of these is missing, it is disabled.
            bool tabMask = CurrentTab == Tab.MaskingFeatures && DisplayMode != DisplayModes.NoClasses;
            bool elementMask = IsAnyElementSelected && tabMask;
            SetToolsPanelEnabled(elementMask);
        }

        public override void OnElementChanged()
        {
            base.OnElementChanged();
            // Mask tools need a selected element and a non-empty data set.
            LayerToolsEnabled = IsAnyElementSelected && IsAnyElementInDataSet;
            displayModeSelector.Enabled = CurrentTab == Tab.MaskingFeatures && IsAnyElementSelected;
            UpdatePatchIndicatorSelectorVisibility();
        }

        private void UpdatePatchIndicatorSelectorVisibility()
        {
            patchSizeIndicatorSelector.Enabled = IsAnyElementSelected && patchIndicatorVisible;
        }

        /// <summary>
        /// Display mode is decided from CurrentTab, while the tool, undo, label and button states
        /// are decided from newTab.
        /// </summary>
        protected override void OnTabChanged(Tab newTab)
        {
            ClearHistory();
            if (CurrentTab != Tab.MaskingFeatures)
            {
                // Leaving labeling forces NoClasses, which hides the class layers and the region
                // layer.
                DisplayMode = DisplayModes.NoClasses;
            }
            else
            {
                DisplayMode = DisplayModes.SingleClass;
                RegionLayerVisible = true;
                UpdateToolsPanelState();
            }

            if (newTab == Tab.MaskingFeatures && IsAnyElementSelected)
            {
                // Entering the labeling tab with a selection always makes the brush the active
                // tool.
                DeactivateCurrentTool();
                canvas.CurrentTool = brushToolButton.Tool;
                brushToolButton.PerformClick();
            }

            if (newTab != Tab.MaskingFeatures)
            {
                undoButton.Enabled = false;
                redoButton.Enabled = false;
            }

            if (newTab == Tab.MaskingFeatures)
            {
                classesLabel.Text = Translator.Tr("Class") + ":";
            }
            else
            {
                classesLabel.Text = Translator.Tr("Heatmap") + ":";
            }

            displayModeSelector.Enabled = newTab == Tab.MaskingFeatures && IsAnyElementInDataSet;
            showConturs.Enabled = newTab == Tab.Results;

            if (newTab == Tab.Results)
            {
                // Restores the user's heatmap choice, but only when an element is selected.
                SetHeatmapVisibility(heatmapVisible && IsAnyElementSelected);
            }
        }

        /// <summary>
        /// Builds the patch-size selector, the contour toggle and the display-mode selector, and
        /// places them in the tool strip relative to existing buttons.
        /// </summary>
        private void PrepareViewTools()
        {
            patchSizeIndicatorSelector = new CyclicValueSelector<PatchSizeIndicatorType>();
            patchSizeIndicatorSelector.ToolTipText = Translator.Tr("Click to change to the next patch size indicator.");
            patchSizeIndicatorSelector.Add(Translator.Tr("Cell"), Resources.indicator_cell, PatchSizeIndicatorType.Cell);
            patchSizeIndicatorSelector.Add(Translator.Tr("Grid"), Resources.indicator_table, PatchSizeIndicatorType.Grid);
            patchSizeIndicatorSelector.Add(Translator.Tr("None"), Resources.none_icon, PatchSizeIndicatorType.None);
            patchSizeIndicatorSelector.SetIndex(PatchSizeIndicatorType.Cell);
            patchSizeIndicatorSelector.ValueChanged += UpdatePatchIndicatorVisibility;
            patchSizeIndicatorSelector.AutoSize = false;
            patchSizeIndicatorSelector.Size = HighDPIHelper.Rescale(new Size(80, 28));
            patchSizeIndicatorSelector.AdjustSizeToContent();

            showConturs = new ToolStripButton();
            showConturs.Text = Translator.Tr("Labels");
            showConturs.CheckOnClick = true;
            showConturs.Image = Resources.heatmap_contour;
            showConturs.ToolTipText = Translator.Tr("Show contours of the labels used for training.");
            // Checking the contour toggle also turns the heatmap on; unchecking it leaves the
            // heatmap as it is.
            showConturs.Click += (o, a) =>
            {
                if (showConturs.Checked)
                {
                    SetHeatmapVisibility(true);
                }
                canvas.Invalidate();
            };

            displayModeSelector = new CyclicValueSelector<DisplayModes>();
            displayModeSelector.ToolTipText = Translator.Tr("Click to change to next display mode.");
            UpdateViewDisplayModes(false);
            displayModeSelector.SetIndex(DisplayModes.SingleClass);
            displayModeSelector.ValueChanged += () =>
            {
                DisplayMode = displayModeSelector.Value;
            };
            displayModeSelector.Size = HighDPIHelper.Rescale(new Size(110, 28));
            displayModeSelector.AutoSize = false;
            displayModeSelector.AdjustSizeToContent();
            int pos = toolStrip.Items.IndexOf(topShowPreprocessing) + 1;
            // Both selectors are inserted at the same position, so the second insert pushes the
            // display-mode selector one place right. The final order is topShowPreprocessing,
            // patch-size indicator, display mode.
            toolStrip.Items.Insert(pos, displayModeSelector);
            toolStrip.Items.Insert(pos, patchSizeIndicatorSelector);
            pos = toolStrip.Items.IndexOf(topShowHeatmap) + 1;
            toolStrip.Items.Insert(pos, showConturs);
        }

        private void UpdatePatchIndicatorVisibility()
        {
            UpdatePatchIndicatorSelectorVisibility();
            // At most one presenter is visible. For example, with the indicator enabled and Grid
            // selected, the grid is shown and the cell is hidden; with None, both are hidden.
            gridPresenter.Visible = patchIndicatorVisible && patchSizeIndicatorSelector.Value == PatchSizeIndicatorType.Grid;
            patchPresenter.Visible = patchIndicatorVisible && patchSizeIndicatorSelector.Value == PatchSizeIndicatorType.Cell;
            canvas.Invalidate();
        }

        /// <summary>
        /// Rebuilds the cycle as Single, optionally All, then None; AllClasses is offered only when
        /// more than one class has been trained.
        /// </summary>
        private void UpdateViewDisplayModes(bool hasMultipleClass)
        {
            displayModeSelector.Clear();
            displayModeSelector.Add(Translator.Tr("Single class"), Resources.select_single, DisplayModes.SingleClass);
            if (hasMultipleClass)
            {
                displayModeSelector.Add(Translator.Tr("All classes"), Resources.select_multiple, DisplayModes.AllClasses);
            }
            displayModeSelector.Add(Translator.Tr("No classes"), Resources.select_none, DisplayModes.NoClasses);
        }

        protected override void CanvasOnPaint(object sender, PaintEventArgs paintEventArgs)
        {
            base.CanvasOnPaint(sender, paintEventArgs);
            // Contours are drawn only on the results tab when the toggle is checked, a trained
            // class is chosen, contour data exists and the heatmap layer is not empty.
            if (IsAnyElementSelected && CurrentTab == Tab.Results && masksContours != null && !heatmapLayer.Empty &&
                showConturs.Checked && trainedClassesCombo.SelectedIndex != -1)
            {
                // Relies on masksContours having an entry for each combo index, in the same order
                // as the trained classes.
                foreach (Path path in masksContours[trainedClassesCombo.SelectedIndex])
                {
                    DrawPath(paintEventArgs.Graphics, path);
                }
            }
            // The presenters paint last, so the indicator sits above the heatmap and contours.
            patchPresenter.Paint(paintEventArgs);
            gridPresenter.Paint(paintEventArgs);
        }

        /// <summary>
        /// Acts only when invalidate is true: it refreshes the tools panel and disables the color
        /// switch and the class selector; the class list itself is left alone.
        /// </summary>
        public void ClearClasses(bool invalidate)
        {
            if (invalidate)
            {
                UpdateToolsPanelState();
                colorSwitch.Enabled = false;
                classSelector.Enabled = false;
            }
        }

        public void AddClasses(IEnumerable<TrainingClass> classesToAdd)
        {
            classSelector.AddClasses(classesToAdd);
        }

        public void SelectClass(int no)
        {
            // Re-enables the canvas and the color switch before selecting the class.
            canvas.Enabled = true;
            UpdateToolsPanelState();
            colorSwitch.Enabled = true;
            classSelector.SelectClassByIndex(no);
        }

        protected override void ClearEditor()
        {
            base.ClearEditor();
            ClearRegion();
            ResetToolToDefault();
        }

        public void TrySelectClass(int index)
        {
            if (!classSelector.CanSelectClass(index))
            {
                return;
            }
            // The commit event is raised while the old class is still selected; the tool is
            // deactivated around the switch and then restored.
            ITool changedTool = canvas.CurrentTool;
            ToolChangeCommitted?.Invoke();
            DeactivateCurrentTool();
            classSelector.SelectClassByIndex(index);
            RestoreTool(changedTool);
        }

        public void UpdateGeneralStatistics(GeneralStatistics statistics)
        {
            // Statistics that are not supervised are ignored.
            if (!(statistics is SupervisedGeneralStatistics supervisedStatistics))
            {
                return;
            }
            // For example, with singleClass true and ClassesCount 3, the list is rebuilt with
            // AllClasses. If the count later drops to 1, the selector is first set back to
            // SingleClass, so the display mode no longer points at the removed entry.
            if (singleClass && supervisedStatistics.ClassesCount > 1)
            {
                singleClass = false;
                UpdateViewDisplayModes(!singleClass);
            }
            else if (!singleClass && supervisedStatistics.ClassesCount == 1)
            {
                displayModeSelector.SetIndex(DisplayModes.SingleClass);
                singleClass = true;
                UpdateViewDisplayModes(!singleClass);
            }
            trainedClassesCombo.Items.Clear();

            foreach (TrainingClass c in supervisedStatistics.TrainedClasses)
            {
                trainedClassesCombo.Items.Add(new ClassComboBoxItem(c.Name, c.AsColor));
            }
            if (trainedClassesCombo.Items.Count > 0)
            {
                // Selects the first trained class silently, so no heatmap request is raised here.
                disableClassChangeEvent = true;
                trainedClassesCombo.SelectedIndex = 0;
                disableClassChangeEvent = false;
            }

            confusionMatrixControl.SetWholeSet(supervisedStatistics.ConfusionMatrix);
            confusionMatrixControl.SetTraining(supervisedStatistics.TestSetConfusionMatrix);
            confusionMatrixControl.SetRocPoints(supervisedStatistics.AllROCPoints, supervisedStatistics.TestROCPoints);
        }

        public void ShowElementStatistics(ElementStatistics elementStatistics)
        {
            if (!(elementStatistics is SupervisedElementStatistics d))
            {
                return;
            }
            // Takes ownership of d.Contours after disposing the previous lists.
            if (masksContours != null)
            {
                foreach (SafeList<Path> paths in masksContours)
                {
                    paths.Dispose();
                }
            }
            masksContours = d.Contours;
            // A null confusion table leaves the per-element view unchanged.
            if (d.ConfusionTable != null)
            {
                confusionMatrixControl.SetCurrent(d.ConfusionTable);
            }
        }

        public void ShowSpecificSettings(AlgorithmSpecificSettings s)
        {
            if (!(s is SupervisedAlgorithmSpecificSettings algorithmSpecificSettings))
            {
                return;
            }
            // Updates both the editor's own values and the statistics control, including the best
            // thresholds for the whole set and the test set.
            Threshold = algorithmSpecificSettings.Threshold;
            Tolerance = algorithmSpecificSettings.Tolerance;
            confusionMatrixControl.SetThreshold(algorithmSpecificSettings.Threshold);
            confusionMatrixControl.SetTolerance(algorithmSpecificSettings.Tolerance);
            confusionMatrixControl.SetBestThreshold(algorithmSpecificSettings.BestThresholdAll, algorithmSpecificSettings.BestThresholdTest);
        }

        protected override void OnBeforeTabChanged(Tab newTab)
        {
            // Requests the heatmap before base tab handling runs.
            if (newTab == Tab.Results)
            {
                RequestTrainedHeatmap();
            }
            base.OnBeforeTabChanged(newTab);
        }

        public override int? GetVisibleHeatmapIndex()
        {
            // Maps the combo's -1 to null.
            if (trainedClassesCombo.SelectedIndex == -1)
            {
                return null;
            }
            return trainedClassesCombo.SelectedIndex;
        }


        protected override void classSelector_ClassesEditorButtonPressed(object sender, EventArgs e)
        {
            ResetToolToDefault();
            ClassesEditorButtonPressed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Clears the editing tool, recolors the layer to the new class color and clears the undo
        /// history before notifying listeners of the new class name.
        /// </summary>
        protected override void classSelector_ClassChanged(string name, Color color)
        {
            ClearEditingTool();
            LayerColor = color;
            ClearHistory();
            SelectedClassChanged(name);
        }

        /// <summary>
        /// Presenters, contour lists and the timer are released regardless of disposing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            gridPresenter.Dispose();
            patchPresenter.Dispose();
            if (masksContours != null)
            {
                foreach (SafeList<Path> paths in masksContours)
                {
                    paths.Dispose();
                }
            }
            timer.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Docks the confusion-matrix control to fill the classification panel, so its layout fills
        /// the panel rather than the fixed location and size set here; layout is suspended around
        /// the setup.
        /// </summary>
        private void InitializeComponent()
        {
            this.confusionMatrixControl = new SupervisedStatisticsControl();
            this.toolsContainer.ContentPanel.SuspendLayout();
            this.toolsContainer.SuspendLayout();
            this.toolsPanel.SuspendLayout();
            this.canvasHolder.SuspendLayout();
            this.leftPanel.SuspendLayout();
            this.confusionMatrixControl.SuspendLayout();
            this.classificationPanel.SuspendLayout();
            this.SuspendLayout();
            //
            // toolsContainer.ContentPanel
            //
            this.toolsContainer.ContentPanel.Size = new Size(800, 523);
            //
            // classificationPanel
            //
            this.classificationPanel.Controls.Add(this.confusionMatrixControl);
            this.classificationPanel.Controls.Add(this.headerStrip);
            //
            // confusionMatrixControl
            //
            this.confusionMatrixControl.Location = new Point(0, 45);
            this.confusionMatrixControl.Name = "confusionMatrixControl";
            this.confusionMatrixControl.Dock = DockStyle.Fill;
            this.confusionMatrixControl.TabIndex = 3;
            this.confusionMatrixControl.Size = new Size(307, 506);
            //
            // DetectFeaturesEditor
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "DetectFeaturesEditor";
            this.StatusBarVisible = false;
            this.toolsContainer.ContentPanel.ResumeLayout(false);
            this.toolsContainer.ResumeLayout(false);
            this.toolsContainer.PerformLayout();
            this.toolsPanel.ResumeLayout(false);
            this.canvasHolder.ResumeLayout(false);
            this.leftPanel.ResumeLayout(false);
            this.confusionMatrixControl.ResumeLayout(false);
            this.classificationPanel.ResumeLayout(false);
            this.classificationPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }


        void ISamplesEditor.Invalidate()
        {
            base.Invalidate();
        }

        bool ISamplesEditor.Focus()
        {
            return base.Focus();
        }

        /// <summary>
        /// Toggles the heatmap on a left click on the results tab when an element is selected and
        /// no earlier handler took the click, then marks the click handled.
        /// </summary>
        private void ToggleHeatmapOnClick(object sender, MouseEventArgs args, ref bool handled)
        {
            if (CurrentTab != Tab.Results)
            {
                return;
            }
            if (!IsAnyElementSelected)
            {
                return;
            }
            if (handled)
            {
                return;
            }
            if (args.Button != MouseButtons.Left)
            {
                return;
            }
            topShowHeatmap.Checked = !topShowHeatmap.Checked;
            handled = true;
        }
    }
}
