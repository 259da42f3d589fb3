using TallaRo.Controls;
using TallaRo.Data.Dialogs.DeepLearning;
using TallaRo.Data.Dialogs.DeepLearning.Config;
using TallaRo.Data.Dialogs.Properties;
using TallaRo.Data.Dialogs.Tools;
using WelreVio.Data;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    partial class ClassificationEditor
    {
        ToolStripButton classesEditButton;
        ToolStripImageSeparator classesEditSeparator;
        DataGridViewCellStyle boldStyleRow;
        System.Drawing.Color currentClassColor;
        System.Drawing.Color trainedClassColor;
        private ToolButton roiCreatorButton;

        public event EventHandler ClassesEditorButtonPressed;
        public event Action RemoveCurrentElementRequested;

        public ClassificationEditor()
        {
            InitializeComponent();

            roiSelectorButton.Location = editToolButton.Location;
            roiSelectorButton.Size = editToolButton.Size;
            UsesHeatmap = true;
            UseRoiDuplicate = true;

            PrepareTopTools();
            PrepareClasses();
            PrepareTwoTabs(Translator.Tr("Labeling Classes"), Resources.classes_tool);
            PrepareClassificationPanel();
            UndoToolsVisible = false;
            leftPanel.Visible = true;
            HideRegionTools();

            InitTools();

            classesEditButton.Visible = true;
            classesEditButton.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            CurrentTab = Tab.Roi;
            VisibilityManager.AddItem(classesEditButton, Tab.Roi);
            VisibilityManager.AddItem(classesEditSeparator, Tab.Roi);
            HideRoiShapeSelector = true;

            Retranslate();

            canvas.Paint += Canvas_Paint;

            int topShowHeatmapIndex = toolStrip.Items.IndexOf(topShowPreprocessing) + 1;
            toolStrip.Items.Insert(topShowHeatmapIndex, classesEditSeparator);
            toolStrip.Items.Insert(topShowHeatmapIndex + 1, classesEditButton);

            shapesManager.SuspendUndoChanges();

            SuspendLayout();

            var verticalSplitPanel = new SplitContainer();
            ((System.ComponentModel.ISupportInitialize)(verticalSplitPanel)).BeginInit();
            verticalSplitPanel.SuspendLayout();
            Controls.Remove(classificationPanel);
            Controls.Remove(toolsContainer);

            verticalSplitPanel.Panel2MinSize = HighDPIHelper.Rescale(230);
            verticalSplitPanel.Panel1MinSize = HighDPIHelper.Rescale(130);
            verticalSplitPanel.Panel2.Controls.Add(classificationPanel);
            verticalSplitPanel.Panel1.Controls.Add(toolsContainer);
            verticalSplitPanel.Dock = DockStyle.Fill;
            verticalSplitPanel.FixedPanel = FixedPanel.Panel2;
            verticalSplitPanel.Size = new System.Drawing.Size(800, 450);
            verticalSplitPanel.SplitterDistance = HighDPIHelper.Rescale(550);
            classificationPanel.Dock = DockStyle.Fill;
            Controls.Add(verticalSplitPanel);

            ((System.ComponentModel.ISupportInitialize)(verticalSplitPanel)).EndInit();
            verticalSplitPanel.ResumeLayout(false);
            ResumeLayout();

            predictionsGrid.Paint += PredictionsGrid_Paint;
        }

        void PredictionsGrid_Paint(object sender, PaintEventArgs e)
        {
            if (!predictionsGrid.Enabled)
            {
                using (var fadingBrush = new SolidBrush(System.Drawing.Color.FromArgb(128, System.Drawing.SystemColors.Control)))
                    e.Graphics.FillRectangle(fadingBrush, 0, 0, predictionsGrid.Width, predictionsGrid.Height);
            }
        }

        void InitTools()
        {
            toolsPanel.SuspendLayout();

            roiCreatorButton = new ToolButton();
            var roiCreator = new TallaRo.Shapes.ShapeConfiguratorTool(() => new TallaRo.Shapes.Rectangle(canvas), canvas, Translator.Tr("Selecting new object"), 2, 2);

            roiCreatorButton.Location = brushToolButton.Location;
            roiCreatorButton.Size = brushToolButton.Size;
            roiCreatorButton.Tool = roiCreator;
            roiCreatorButton.Image = Resources.Rectangle;
            InitToolButton(roiCreatorButton);

            roiCreator.Finished += (s, e) =>
            {
                TallaRo.Shapes.Rectangle createdRectangle = (s as TallaRo.Shapes.ShapeConfiguratorTool).Shape as TallaRo.Shapes.Rectangle;
                OnAddNewRoiRequested(createdRectangle.Rectangle2D);
                ResetToolToDefault();
                roiCreatorButton.PerformClick();
            };
            toolsPanel.Controls.Add(roiCreatorButton);

            editToolButton.Top -= 30;
            roiSelectorButton.Top -= 30;
            zoomToolButton.Top -= 30;
            panToolButton.Top -= 30;
            roiCreatorButton.Top -= 60;

            toolsPanel.ResumeLayout(true);
        }

        private void HideRegionTools()
        {
            freeHandPolygonToolButton.Visible = false;
            brushToolButton.Visible = false;
            eraserToolButton.Visible = false;
            polygonToolButton.Visible = false;
            ellipseToolButton.Visible = false;
            rectToolButton.Visible = false;
            bucketFillToolButton.Visible = false;
            colorSwitch.Visible = false;
        }


        void Canvas_Paint(object sender, PaintEventArgs e)
        {
            if (!IsAnyElementSelected)
                return;
            if (canvas.Image == null)
                return;

            System.Drawing.Color color = TallaRo.Colors.RGBColor.Blend(System.Drawing.Color.White, trainedClassColor, 0.5F);
            int lineWidth = 2;
            BravaRex.Rectangle2D rectangle = new BravaRex.Rectangle2D(0, 0, 0, canvas.Image.Width, canvas.Image.Height);

            if (trainedRoi?.CurrentType == RoiShape.Type.Rectangle)
            {
                rectangle = trainedRoi.Rectangle;
            }
            var corners = TallaRo.Geometry.GetRectangleCorners(rectangle.X, rectangle.Y, rectangle.Angle, rectangle.Width, rectangle.Height);

            if (CurrentTab == Tab.Roi)
            {
                color = currentClassColor;
                lineWidth = 2;
                corners = TallaRo.Geometry.GetRectangleCorners(roi.Rectangle.X, roi.Rectangle.Y, roi.Rectangle.Angle, roi.Rectangle.Width, roi.Rectangle.Height);
            }

            System.Drawing.PointF[] pts = canvas.ShapeSpaceToView(corners);
            var savedMatrix = e.Graphics.Transform;
            e.Graphics.ResetTransform();
            using (Pen tempPen = new Pen(color, HighDPIHelper.Rescale(lineWidth)))
                e.Graphics.DrawPolygon(tempPen, pts);
            e.Graphics.Transform = savedMatrix;
        }

        private void Retranslate()
        {
            Class.HeaderText = Translator.Tr("Class");
            Probability.HeaderText = Translator.Tr("Probability");

            topShowHeatmap.ToolTipText = Translator.Tr("Show relevance heatmap computed by the neural network.");
            topShowHeatmap.Text = Translator.Tr("Relevance Heatmap");

            accuracyLabel.Text = Translator.Tr("Accuracy") + ":";
            averageEntropyLabel.Text = Translator.Tr("Average entropy") + ":";
            currentElementLabel.Text = Translator.Tr("Predictions for selected image") + ":";
            entropyLabel.Text = Translator.Tr("Entropy") + ":";
            resultsLabel.Text = Translator.Tr("Results Analysis");
            confusionMatrixLabel.Text = Translator.Tr("Confusion matrix") + ":";
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            predictionsGrid.ForeColor = this.Enabled ? System.Drawing.Color.Black : System.Drawing.Color.Gray;
        }

        private void PrepareClasses()
        {
            classesEditSeparator = new ToolStripImageSeparator();

            classesEditButton = new ToolStripButton();
            classesEditButton.Image = Resources.draw;
            classesEditButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            classesEditButton.Click += (object sender, EventArgs events) =>
            {
                ResetToolToDefault();
                ClassesEditorButtonPressed?.Invoke(this, EventArgs.Empty);
            };
            classesEditButton.Text = Translator.Tr("Add/Remove Classes") + "...";
            this.InitAutoLabelButton(Tab.Roi);
        }

        private void PrepareClassificationPanel()
        {
            predictionsGrid.DefaultCellStyle.SelectionBackColor = predictionsGrid.DefaultCellStyle.BackColor;
            predictionsGrid.DefaultCellStyle.SelectionForeColor = predictionsGrid.DefaultCellStyle.ForeColor;
            var columnClasses = predictionsGrid.Columns[0];
            var columnProbability = predictionsGrid.Columns[1];
            columnClasses.Width = columnProbability.Width = predictionsGrid.Width / 2;
            predictionsGrid.ColumnHeadersHeight = HighDPIHelper.Rescale(predictionsGrid.ColumnHeadersHeight);

            boldStyleRow = new DataGridViewCellStyle();
            boldStyleRow.Font = new System.Drawing.Font(predictionsGrid.Font, System.Drawing.FontStyle.Bold);
        }

        protected override void UpdateToolsPanelState()
        {
            leftPanel.Enabled = IsAnyElementSelected;
            autoLabelButton.Enabled = IsAnyElementSelected;
            if (IsAnyElementSelected)
            {
                panToolButton.Enabled = true;
                zoomToolButton.Enabled = true;
                roiCreatorButton.Enabled = CurrentTab == Tab.Roi;
                roiSelectorButton.Enabled = IsAnyElementSelected;
                roiSelectorButton.BringToFront();
            }
        }

        protected override void ClearEditor()
        {
            base.ClearEditor();
            predictionsGrid.Rows.Clear();
            entropyValueLabel.Text = "-";
        }

        /// <summary>
        ///     Format: Class name - probability [%]. An item is bold if it fits <paramref name="currentClass" />. The highest
        ///     values are always on top.
        /// </summary>
        public void ShowProbabilities(System.Collections.Generic.List<Confidence> confidences, string currentClass)
        {
            predictionsGrid.Rows.Clear();
            var sorted = confidences.ToList();
            sorted.Sort(ConfidenceComparison);
            foreach (var confidence in sorted)
            {
                var newRow = predictionsGrid.Rows.Add();
                var row = predictionsGrid.Rows[newRow];
                row.Cells[0].Value = confidence.Class.ShortClassName ?? Translator.Tr("Unknown");
                row.Cells[1].Value = (confidence.Value * 100).ToString("F1") + "%";
                if (confidence.Class.Name == currentClass)
                    row.DefaultCellStyle = boldStyleRow;
            }
            predictionsGrid.ClearSelection();
        }

        int ConfidenceComparison(Confidence a, Confidence b)
        {
            return b.Value.CompareTo(a.Value);
        }
        public void ClearProbabilities(System.Collections.Generic.List<string> classes, string currentClass = null)
        {
            predictionsGrid.Rows.Clear();
            foreach (var className in classes)
            {
                var newRow = predictionsGrid.Rows.Add();
                var row = predictionsGrid.Rows[newRow];
                row.Cells[0].Value = className;
                row.Cells[1].Value = "-";
                if (className == currentClass)
                    row.DefaultCellStyle = boldStyleRow;
            }
            predictionsGrid.ClearSelection();
        }

        public void ShowConfusionMatrix(System.Collections.Generic.List<string> classes, System.Collections.Generic.List<System.Collections.Generic.List<ConfusionMatrixControl.Cell>> probabilities)
        {
            confusionMatrixControl.Labels = classes;
            confusionMatrixControl.Values = probabilities;
            confusionMatrixControl.DisplayMode = ConfusionMatrixControl.DisplayModeEnum.Integer;
            confusionMatrixControl.UpdateData();
        }

        public void UpdateGeneralStatistics(GeneralStatistics statistics)
        {
            if (statistics is ClassificationGeneralStatistics specificStatistics)
            {
                ShowConfusionMatrix(specificStatistics.Classes, specificStatistics.Cells);
                accuracyValueLabel.Text = specificStatistics.Accuracy == null ? "-" : specificStatistics.Accuracy.Value.ToString("P1");
                averageEntropyValueLabel.Text = specificStatistics.AverageEntropy == null ? "-" : specificStatistics.AverageEntropy.Value.ToString("F3");
            }
        }

        public void ShowElementStatistics(ElementStatistics elementStatistics)
        {
            ClassificationElementStatistics specificStatistics =
                (ClassificationElementStatistics)elementStatistics;
            if (specificStatistics.Element != null && specificStatistics.Confidences.Count > 0)
            {
                ShowProbabilities(
                    specificStatistics.Confidences,
                    specificStatistics.Element.TrainedClass?.Name
                );
            }
            else
            {
                ClearProbabilities(
                    specificStatistics.Classes.Select(c => c.Name).ToList(),
                    specificStatistics.Element?.TrainedClass?.Name
                );
            }

            entropyValueLabel.Text = specificStatistics.Entropy == null ? "-" : specificStatistics.Entropy.Value.ToString("F3");
            if (specificStatistics.Element != null &&
                currentClassColor != specificStatistics.Element.ActualClass.AsColor)
            {
                currentClassColor = specificStatistics.Element.ActualClass.AsColor;
                canvas.Invalidate();
            }

            if (specificStatistics.Element != null &&
                specificStatistics.Element.TrainedClass != null)
            {
                if (trainedClassColor != specificStatistics.Element.TrainedClass.AsColor)
                {
                    trainedClassColor = specificStatistics.Element.TrainedClass.AsColor;
                    canvas.Invalidate();
                }
            }
            else if (specificStatistics.Element != null)
            {
                trainedClassColor = TrainingClass.None.AsColor;
                canvas.Invalidate();
            }
        }

        public void ShowSpecificSettings(AlgorithmSpecificSettings settings)
        {
            // Classification has no specific settings
        }

        protected override void OnTabChanged(Tab newTab)
        {
            base.OnTabChanged(newTab);
            classificationPanel.Enabled = (newTab == Tab.Results);
            UpdateToolsPanelState();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Delete && CurrentTab == Tab.Roi)
            {
                RemoveCurrentElementRequested?.Invoke();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void InitializeComponent()
        {
            rightSplitPanel = new SplitContainer();
            confusionMatrixControl = new ConfusionMatrixControl();
            confusionMatrixLabel = new Label();
            currentElementLabel = new Label();
            predictionsGrid = new DataGridView();
            Class = new DataGridViewTextBoxColumn();
            Probability = new DataGridViewTextBoxColumn();
            entropyLabel = new Label();
            entropyValueLabel = new Label();
            accuracyLabel = new Label();
            accuracyValueLabel = new Label();
            averageEntropyLabel = new Label();
            averageEntropyValueLabel = new Label();
            toolsContainer.ContentPanel.SuspendLayout();
            toolsContainer.SuspendLayout();
            toolsPanel.SuspendLayout();
            canvasHolder.SuspendLayout();
            leftPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(rightSplitPanel)).BeginInit();
            rightSplitPanel.Panel1.SuspendLayout();
            rightSplitPanel.Panel2.SuspendLayout();
            rightSplitPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(predictionsGrid)).BeginInit();
            SuspendLayout();
            // 
            // toolsContainer
            // 
            toolsContainer.ContentPanel.Size = new System.Drawing.Size(550, 482);
            toolsContainer.Size = new System.Drawing.Size(550, 570);
            // 
            // canvasHolder
            // 
            canvasHolder.Size = new System.Drawing.Size(496, 482);
            // 
            // canvas
            // 
            canvas.Size = new System.Drawing.Size(486, 472);
            // 
            // leftPanel
            // 
            leftPanel.Size = new System.Drawing.Size(54, 482);
            // 
            // classificationPanel
            // 
            classificationPanel.Controls.Add(rightSplitPanel);
            classificationPanel.Controls.Add(headerStrip);
            // 
            // rightSplitPanel
            // 
            rightSplitPanel.Dock = DockStyle.Fill;
            rightSplitPanel.FixedPanel = FixedPanel.Panel1;
            rightSplitPanel.Panel1MinSize = 100;
            rightSplitPanel.Panel2MinSize = 100;
            rightSplitPanel.Location = new System.Drawing.Point(0, 40);
            rightSplitPanel.Name = "rightSplitPanel";
            rightSplitPanel.Orientation = Orientation.Horizontal;
            rightSplitPanel.Panel1.Controls.Add(confusionMatrixControl);
            rightSplitPanel.Panel1.Controls.Add(confusionMatrixLabel);
            rightSplitPanel.Panel2.AutoScroll = true;
            rightSplitPanel.Panel2.AutoScrollMinSize = new System.Drawing.Size(160, 300);
            rightSplitPanel.Panel2.Controls.Add(currentElementLabel);
            rightSplitPanel.Panel2.Controls.Add(predictionsGrid);
            rightSplitPanel.Panel2.Controls.Add(entropyLabel);
            rightSplitPanel.Panel2.Controls.Add(entropyValueLabel);
            rightSplitPanel.Panel2.Controls.Add(accuracyLabel);
            rightSplitPanel.Panel2.Controls.Add(accuracyValueLabel);
            rightSplitPanel.Panel2.Controls.Add(averageEntropyLabel);
            rightSplitPanel.Panel2.Controls.Add(averageEntropyValueLabel);
            rightSplitPanel.Panel2MinSize = 200;
            rightSplitPanel.Size = new System.Drawing.Size(250, 530);
            rightSplitPanel.SplitterDistance = 265;
            rightSplitPanel.TabIndex = 11;
            // 
            // confusionMatrixControl
            // 
            confusionMatrixControl.BorderStyle = BorderStyle.FixedSingle;
            confusionMatrixControl.DisplayMode = ConfusionMatrixControl.DisplayModeEnum.Integer;
            confusionMatrixControl.Dock = DockStyle.Fill;
            confusionMatrixControl.Labels = null;
            confusionMatrixControl.Location = new System.Drawing.Point(0, 19);
            confusionMatrixControl.Name = "confusionMatrixControl";
            confusionMatrixControl.Size = new System.Drawing.Size(250, 246);
            confusionMatrixControl.TabIndex = 3;
            confusionMatrixControl.UseVerticalHeader = true;
            confusionMatrixControl.Values = null;
            // 
            // confusionMatrixLabel
            // 
            confusionMatrixLabel.AutoSize = true;
            confusionMatrixLabel.Dock = DockStyle.Top;
            confusionMatrixLabel.Location = new System.Drawing.Point(0, 0);
            confusionMatrixLabel.Name = "confusionMatrixLabel";
            confusionMatrixLabel.Padding = new Padding(3);
            confusionMatrixLabel.Size = new System.Drawing.Size(93, 19);
            confusionMatrixLabel.TabIndex = 2;
            confusionMatrixLabel.Text = "Confusion matrix:";
            // 
            // currentElementLabel
            // 
            currentElementLabel.AutoSize = true;
            currentElementLabel.Location = new System.Drawing.Point(5, 47);
            currentElementLabel.Name = "currentElementLabel";
            currentElementLabel.Size = new System.Drawing.Size(151, 13);
            currentElementLabel.TabIndex = 10;
            currentElementLabel.Text = "Predictions for selected image:";
            // 
            // predictionsGrid
            // 
            predictionsGrid.AllowUserToAddRows = false;
            predictionsGrid.AllowUserToResizeColumns = false;
            predictionsGrid.AllowUserToResizeRows = false;
            predictionsGrid.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            predictionsGrid.BackgroundColor = System.Drawing.Color.White;
            predictionsGrid.Columns.AddRange(new DataGridViewColumn[] { Class, Probability });
            predictionsGrid.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            predictionsGrid.Location = new System.Drawing.Point(6, 66);
            predictionsGrid.MultiSelect = false;
            predictionsGrid.Name = "predictionsGrid";
            predictionsGrid.ReadOnly = true;
            predictionsGrid.RowHeadersVisible = false;
            predictionsGrid.ScrollBars = ScrollBars.Vertical;
            predictionsGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            predictionsGrid.Size = new System.Drawing.Size(240, 150);
            predictionsGrid.TabIndex = 11;
            // 
            // Class
            // 
            Class.HeaderText = "Class";
            Class.Name = "Class";
            Class.ReadOnly = true;
            Class.Resizable = DataGridViewTriState.False;
            Class.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // Probability
            // 
            Probability.HeaderText = "Probability";
            Probability.Name = "Probability";
            Probability.ReadOnly = true;
            Probability.Resizable = DataGridViewTriState.False;
            Probability.SortMode = DataGridViewColumnSortMode.NotSortable;
            Probability.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            // 
            // entropyLabel
            // 
            entropyLabel.AutoSize = true;
            entropyLabel.Location = new System.Drawing.Point(5, 221);
            entropyLabel.Name = "entropyLabel";
            entropyLabel.Size = new System.Drawing.Size(46, 13);
            entropyLabel.TabIndex = 12;
            entropyLabel.Text = "Entropy:";
            // 
            // entropyValueLabel
            // 
            entropyValueLabel.AutoSize = true;
            entropyValueLabel.Location = new System.Drawing.Point(130, 220);
            entropyValueLabel.Name = "entropyValueLabel";
            entropyValueLabel.Size = new System.Drawing.Size(10, 13);
            entropyValueLabel.TabIndex = 13;
            entropyValueLabel.Text = "-";
            // 
            // accuracyLabel
            // 
            accuracyLabel.AutoSize = true;
            accuracyLabel.Location = new System.Drawing.Point(5, 6);
            accuracyLabel.Name = "accuracyLabel";
            accuracyLabel.Size = new System.Drawing.Size(55, 13);
            accuracyLabel.TabIndex = 14;
            accuracyLabel.Text = "Accuracy:";
            // 
            // accuracyValueLabel
            // 
            accuracyValueLabel.AutoSize = true;
            accuracyValueLabel.Location = new System.Drawing.Point(130, 6);
            accuracyValueLabel.Name = "accuracyValueLabel";
            accuracyValueLabel.Size = new System.Drawing.Size(10, 13);
            accuracyValueLabel.TabIndex = 15;
            accuracyValueLabel.Text = "-";
            // 
            // averageEntropyLabel
            // 
            averageEntropyLabel.AutoSize = true;
            averageEntropyLabel.Location = new System.Drawing.Point(5, 24);
            averageEntropyLabel.Name = "averageEntropyLabel";
            averageEntropyLabel.Size = new System.Drawing.Size(88, 13);
            averageEntropyLabel.TabIndex = 16;
            averageEntropyLabel.Text = "Average entropy:";
            // 
            // averageEntropyValueLabel
            // 
            averageEntropyValueLabel.AutoSize = true;
            averageEntropyValueLabel.Location = new System.Drawing.Point(130, 24);
            averageEntropyValueLabel.Name = "averageEntropyValueLabel";
            averageEntropyValueLabel.Size = new System.Drawing.Size(10, 13);
            averageEntropyValueLabel.TabIndex = 17;
            averageEntropyValueLabel.Text = "-";
            // 
            // ClassificationEditor
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            Name = "ClassificationEditor";
            StatusBarVisible = true;
            Controls.SetChildIndex(toolsContainer, 0);
            toolsContainer.ContentPanel.ResumeLayout(false);
            toolsContainer.ResumeLayout(false);
            toolsContainer.PerformLayout();
            toolsPanel.ResumeLayout(false);
            canvasHolder.ResumeLayout(false);
            leftPanel.ResumeLayout(false);
            rightSplitPanel.Panel1.ResumeLayout(false);
            rightSplitPanel.Panel1.PerformLayout();
            rightSplitPanel.Panel2.ResumeLayout(false);
            rightSplitPanel.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(rightSplitPanel)).EndInit();
            rightSplitPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(predictionsGrid)).EndInit();
            ResumeLayout(false);
        }

        private SplitContainer rightSplitPanel;
        private ConfusionMatrixControl confusionMatrixControl;
        private Label confusionMatrixLabel;
        private Label currentElementLabel;
        private DataGridView predictionsGrid;
        private DataGridViewTextBoxColumn Class;
        private DataGridViewTextBoxColumn Probability;
        private Label entropyLabel;
        private Label entropyValueLabel;
        private Label accuracyLabel;
        private Label accuracyValueLabel;
        private Label averageEntropyLabel;
        private Label averageEntropyValueLabel;
    }
}
