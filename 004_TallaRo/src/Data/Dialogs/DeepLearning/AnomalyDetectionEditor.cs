/*
 * Provides the WinForms editor for anomaly-detection samples, built on SampleEditorBase. It paints
 * a patch-size or max-translation indicator over the image canvas, draws a colored frame for the
 * model's prediction, and shows a tri-state good/bad check box in the canvas corner. A side panel
 * holds a two-histogram threshold selector and a results summary. Statistics and settings come in
 * through UpdateGeneralStatistics, ShowElementStatistics and ShowSpecificSettings. User actions
 * such as labeling, threshold edits, restoring defaults and label-and-next go out only as events,
 * so the owner must handle them and push new values back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TallaRo.Controls;
using WelreVio.Controls;
using BravaRex;
using TallaRo.Data.Dialogs.DeepLearning.Config;
using TallaRo.Data.Dialogs.DeepLearning.Controls;
using TallaRo.Data.Dialogs.DeepLearning.Controls.SampleEditor.Indicators;
using TallaRo.Data.Dialogs.Properties;
using Color = System.Drawing.Color;
using Cursor = System.Windows.Forms.Cursor;
using Image = BravaRex.Image;
using Message = System.Windows.Forms.Message;
using Panel = System.Windows.Forms.Panel;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Drawing.Size;
using SizeF = System.Drawing.SizeF;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    internal class AnomalyDetectionEditor : SampleEditorBase, IAnomalyDetectionEditor, ISamplesEditor
    {
        /// <summary>
        /// Backing field for IndicatorMode; the setter uses it to decide which of the two canvas
        /// presenters is visible.
        /// </summary>
        private IndicatorMode indicatorMode = IndicatorMode.Patch;
        
        /// <summary>
        /// Check box placed in the top-right corner of the canvas. Checked is null for an unlabeled
        /// element, true for labeled good and false for labeled bad, matching the events raised
        /// when it is clicked.
        /// </summary>
        private ElementsPresenterControl.ImageCheckBox actualCheckBox;
        
        private readonly TilePresenter tilePresenter;
        private readonly MaxTranslationPresenter maxTranslationPresenter;

        /// <summary>
        /// Statistics of the element shown now. ShowElementStatistics sets it, and each repaint
        /// reads its Predicted value to pick the frame color.
        /// </summary>
        private UnsupervisedElementStatistics currentElementStats;

        private ThresholdSelectorControl thresholdSelector;
        private ResultsWindow resultInfoPanel;
        private TableLayoutPanel resultTable;
        private System.Windows.Forms.Label selectThresholdLabel;
        private Panel thresholdPanel;
        private System.Windows.Forms.LinkLabel restoreThresholdLabel;
        
        public event EventHandler LabelAsGoodClicked;

        public IndicatorMode IndicatorMode
        {
            get => indicatorMode;
            // Patch shows only the tile presenter and MaxTranslation shows only the
            // max-translation presenter. Any other value hides both.
            set
            {
                indicatorMode = value;
                tilePresenter.Visible = indicatorMode == IndicatorMode.Patch;
                maxTranslationPresenter.Visible = indicatorMode == IndicatorMode.MaxTranslation;
                Invalidate();
            }
        }

        public event EventHandler LabelAsBadClicked;
        public event EventHandler ThresholdChangeRequested;
        public event Action DefaultThresholdRequested;

        public event Action LabelAsBadAndGoNextRequested;
        public event Action LabelAsGoodAndGoNextRequested;

        [DefaultValue(false)]
        [Browsable(false)]
        public bool FeatureSizeIndicatorVisible
        {
            get => tilePresenter.Visible;
            // This toggles the tile presenter directly, so it can override what the last
            // IndicatorMode assignment chose.
            set
            {
                tilePresenter.Visible = value;
                canvas.Invalidate();
            }
        }

        
        [DefaultValue(0)]
        [Browsable(false)]
        public int PatchSize
        {
            get => tilePresenter.Size;
            // The same size goes to both presenters, so switching IndicatorMode later shows an
            // indicator of matching size.
            set
            {
                tilePresenter.Size = value;
                maxTranslationPresenter.Size = value;
                canvas.Invalidate();
            }
        }

        public float MaxTranslation
        {
            get => maxTranslationPresenter.MaxTranslation;
            set => maxTranslationPresenter.MaxTranslation = value;
        }

        public AnomalyDetectionEditor()
        {            
            InitializeComponent();
            // Undo recording is suspended here, and the undo tools are hidden further down.
            shapesManager.SuspendUndoChanges();

            // Each presenter is hooked to the same canvas mouse-move, lost-focus and mouse-up
            // events regardless of mode, so both follow the pointer at all times.
            tilePresenter = new TilePresenter(canvas);
            canvas.MouseMove += tilePresenter.MouseMove;
            canvas.LostFocus += tilePresenter.LostFocus;
            canvas.MouseUpChain += tilePresenter.MouseUpChain;
            tilePresenter.Margin = 0.15f;
            
            maxTranslationPresenter = new MaxTranslationPresenter(canvas);
            canvas.MouseMove += maxTranslationPresenter.MouseMove;
            canvas.LostFocus += maxTranslationPresenter.LostFocus;
            canvas.MouseUpChain += maxTranslationPresenter.MouseUpChain;

            UsesHeatmap = true;
            ShowHeatmapByDefault = true;
           
            PrepareTopTools();
            PrepareAnomaliesPanel();
            PrepareThreeTabs(Translator.Tr("Labeling Anomalies"),Resources.label_classes,Tab.LabelingAnomalies);
            
            leftPanel.Visible = false;
            UndoToolsVisible = false;
            topLabel.Visible = true;
            VisibilityManager.Remove(roiSetRoiToAll);
            roiSetRoiToAll.Visible = false;

            // The check box is 50×50 scaled pixels, placed 10 scaled pixels from the top and right
            // edges. For a 500-pixel-wide canvas at 100% scaling, Left = 500 − 50 − 10 = 440. The
            // right anchor keeps it in the corner when the canvas resizes, and OnElementChanged
            // shows it only while an element is selected.
            actualCheckBox = new ElementsPresenterControl.ImageCheckBox();
            actualCheckBox.Width = HighDPIHelper.Rescale(50);
            actualCheckBox.Height = HighDPIHelper.Rescale(50);
            actualCheckBox.Left = canvas.Width - actualCheckBox.Width - HighDPIHelper.Rescale(10);
            actualCheckBox.Top = HighDPIHelper.Rescale(10);
            actualCheckBox.Visible = false;
            actualCheckBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            actualCheckBox.BackColor = Color.Transparent;
            actualCheckBox.Click += ActualCheckBox_Click;
            canvas.Controls.Add(actualCheckBox);
            
            canvas.BringToFront();
            
            InitAutoLabelButton(Tab.LabelingAnomalies);
            // This runs after InitializeComponent because it writes to labels created there.
            Retranslate();
        }
        
        private void Retranslate()
        {
            tilePresenter.Tooltip = Translator.Tr("Indicator shows selected feature size.");
            maxTranslationPresenter.Tooltip = Translator.Tr("Indicator show inspection filed (orange) and " +
                                                        "anomaly detection range (blue).");
            resultsLabel.Text = Translator.Tr("Results Analysis");
            restoreThresholdLabel.Text = Translator.Tr("Restore Values");
        }

        /// <summary>
        /// Clicking cycles the label: unlabeled becomes good, good becomes bad, and bad becomes
        /// good. The state is updated before the matching event is raised, and the event is raised
        /// with a null sender.
        /// </summary>
        private void ActualCheckBox_Click(object sender, EventArgs e)
        {
            if (actualCheckBox.Checked == null)
            {
                actualCheckBox.Checked = true;
                LabelAsGoodClicked.Invoke(null, EventArgs.Empty);
            }
            else if (actualCheckBox.Checked == true)
            {
                actualCheckBox.Checked = false;
                LabelAsBadClicked.Invoke(null, EventArgs.Empty);
            }
            else if(actualCheckBox.Checked == false)
            {
                actualCheckBox.Checked = true;
                LabelAsGoodClicked.Invoke(null, EventArgs.Empty);
            }
            actualCheckBox.Invalidate();
        }

        private void PrepareAnomaliesPanel()
        {
            // Both histograms start with empty lists so ResetHistograms and SetHistograms can
            // clear and refill them in place. Threshold drags are re-raised as
            // ThresholdChangeRequested with the selector's original sender and args.
            selectThresholdLabel.Text = Translator.Tr("Select threshold level") + ":";
            
            thresholdSelector.Histogram1.Data = new List<int>();
            thresholdSelector.Histogram2.Data = new List<int>();
            thresholdSelector.ThresholdChanged += (sender, args) => ThresholdChangeRequested?.Invoke(sender, args);
        }

        public override void OnElementChanged()
        {
            base.OnElementChanged();
            // Labeling by check box and auto-labeling are only available while an element is
            // selected.
            actualCheckBox.Visible = IsAnyElementSelected;
            autoLabelButton.Enabled = IsAnyElementSelected;
        }

        [DefaultValue(0f)]
        [Browsable(false)]
        public float T1
        {
            // T1 and T2 read and write the thresholds of the first and second histogram. Setting
            // one repaints the selector without raising ThresholdChanged from this code.
            get => thresholdSelector.Histogram1.Threshold;
            set
            {
                thresholdSelector.Histogram1.Threshold = value;
                thresholdSelector.Invalidate();
            }
        }

        [DefaultValue(0f)]
        [Browsable(false)]
        public float T2
        {
            get => thresholdSelector.Histogram2.Threshold;
            set
            {
                thresholdSelector.Histogram2.Threshold = value;
                thresholdSelector.Invalidate();
            }
        }

        protected override void CanvasOnPaint(object sender, PaintEventArgs paintEventArgs)
        {
            base.CanvasOnPaint(sender, paintEventArgs);
            // Nothing is drawn over a missing or invalid image.
            if (!(canvas.Image?.Valid ?? false))
            {
                return;
            }
            // The presenters paint while the canvas transform is active, so they work in image
            // coordinates.
            tilePresenter.Paint(paintEventArgs);
            maxTranslationPresenter.Paint(paintEventArgs);
           
            // The transform is saved and reset so the frame is drawn in control pixels whatever
            // the zoom, then restored at the end so later painting is unaffected.
            var graphicsMatrix = paintEventArgs.Graphics.Transform;
            paintEventArgs.Graphics.ResetTransform();
            
            if (currentElementStats.Predicted != null)
            {
                // Predicted true gives a green frame, false a red one, and null no frame. The
                // rectangle follows the canvas bounds, so part of the 14-pixel (scaled) pen lies
                // outside the visible area.
                using (var pen = new Pen(currentElementStats.Predicted == true ? Color.Green : Color.Red,
                    HighDPIHelper.Rescale(14)))
                {
                    paintEventArgs.Graphics.DrawRectangle(pen, 0,0, canvas.Width, canvas.Height);
                }
            }

            paintEventArgs.Graphics.Transform = graphicsMatrix;
        }

        public void ResetHistograms(bool forceRefresh)
        {
            // Restores the selector's 0–255 range used in the designer and empties both
            // histograms. With forceRefresh the control repaints at once instead of waiting for
            // the queued invalidation.
            thresholdSelector.Maximum = 255;
            thresholdSelector.Minimum = 0;
            
            thresholdSelector.Histogram1.Data.Clear();
            thresholdSelector.Histogram2.Data.Clear();

            Invalidate();
            if (forceRefresh)
            {
                Refresh();
            }
        }

        /// <summary>
        /// The selector's range comes from the positive histogram only. The loop reads the negative
        /// histogram at the same indices, so it must have at least positive.Size bins. Bin values
        /// are cast to int, which truncates, for example 3.7 becomes 3.
        /// </summary>
        public void SetHistograms(Histogram positive, Histogram negative, float t1, float t2)
        {
            thresholdSelector.Maximum = positive.DomainEnd;
            thresholdSelector.Minimum = positive.DomainStart;
            
            thresholdSelector.Histogram1.Data.Clear();
            thresholdSelector.Histogram2.Data.Clear();

            var positiveData = new List<int>();
            var negativeData = new List<int>();
            
            for (var i = 0; i < positive.Size; i++)
            {
                positiveData.Add((int) positive[i]);
                negativeData.Add((int) negative[i]);
            }
            
            thresholdSelector.Histogram1.Data.AddRange(positiveData);
            thresholdSelector.Histogram2.Data.AddRange(negativeData);
            thresholdSelector.Histogram1.Threshold = t1;
            thresholdSelector.Histogram2.Threshold = t2;
            thresholdSelector.Invalidate();
        }

        /// <summary>
        /// Accuracy becomes null when no confusion table is given. UpdateValues is called before
        /// the panel is invalidated so the repaint shows the new numbers.
        /// </summary>
        public void UpdateInfoPanel(int goodGood, int goodWeak, int goodBad, int badGood, int badWeak, int badBad,
            int all, int labeledGood, int labeledBad, ConfusionTable table)
        {
            resultInfoPanel.GoodGood = goodGood;
            resultInfoPanel.GoodWeak = goodWeak;
            resultInfoPanel.GoodBad = goodBad;
            resultInfoPanel.BadGood = badGood;
            resultInfoPanel.BadWeak = badWeak;
            resultInfoPanel.BadBad = badBad;
            resultInfoPanel.AllImages = all;
            resultInfoPanel.LabeledGood = labeledGood;
            resultInfoPanel.LabeledBad = labeledBad;
            resultInfoPanel.Accuracy = table?.Accuracy;
            resultInfoPanel.UpdateValues();
            resultInfoPanel.Invalidate();
        }

        public void UpdateGeneralStatistics(GeneralStatistics statistics)
        {
            // Statistics of any other type are ignored.
            if (!(statistics is UnsupervisedGeneralStatistics unsupervisedStats))
            {
                return;
            }

            UpdateInfoPanel(
                unsupervisedStats.GoodGoodValue,
                unsupervisedStats.GoodWeakValue,
                unsupervisedStats.GoodBadValue,
                unsupervisedStats.BadGoodValue,
                unsupervisedStats.BadWeakValue,
                unsupervisedStats.BadBadValue,
                unsupervisedStats.AllImages,
                unsupervisedStats.LabeledAsGood,
                unsupervisedStats.LabeledAsBad,
                unsupervisedStats.ConfusionTable
            );

            // Histograms are reset only when both are empty. If either one has data, both are
            // copied into the selector.
            if (unsupervisedStats.NegativeHistogram.Empty && unsupervisedStats.PositiveHistogram.Empty)
            {
                ResetHistograms(true);
            }
            else
            {
                SetHistograms(
                unsupervisedStats.PositiveHistogram,
                unsupervisedStats.NegativeHistogram,
                unsupervisedStats.T1,
                unsupervisedStats.T2);
            }

            // Both histograms are disposed once their bins have been copied, so the caller must
            // not use them after this call.
            unsupervisedStats.NegativeHistogram?.Dispose();
            unsupervisedStats.PositiveHistogram?.Dispose();
        }

        public void ShowElementStatistics(ElementStatistics elementStatistics)
        {
            if (!(elementStatistics is UnsupervisedElementStatistics unsupervisedStats))
            {
                return;
            }

            // The element's Actual label goes straight to the check box, and null shows it as
            // unlabeled. Invalidate repaints the prediction frame from the stored statistics.
            currentElementStats = unsupervisedStats;
            actualCheckBox.Checked = unsupervisedStats.Actual;
            
            Invalidate();
        }

        public void ShowSpecificSettings(AlgorithmSpecificSettings settings)
        {
            // Only unsupervised settings carry thresholds. Other settings leave T1 and T2
            // unchanged.
            if (settings is UnsupervisedAlgorithmSpecificSettings unsupervisedAlgorithmSpecificSettings)
            {
                T1 = unsupervisedAlgorithmSpecificSettings.T1;
                T2 = unsupervisedAlgorithmSpecificSettings.T2;
            }
        }

        private void RestoreThresholdLabelOnClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The link only raises the request. The thresholds change when the handler pushes new
            // values back through T1, T2 or SetHistograms.
            DefaultThresholdRequested?.Invoke();
        }
        
        protected override void OnTabChanged(Tab newTab)
        {
            base.OnTabChanged(newTab);
            // The threshold and result controls can only be used on the Results tab.
            resultTable.Enabled = newTab == Tab.Results;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Space switches an existing label between good and bad. On an unlabeled element it
            // changes nothing but still consumes the key.
            if (keyData == Keys.Space)
            {
                if (actualCheckBox.Checked == true)
                {
                    actualCheckBox.Checked = false;
                    LabelAsBadClicked.Invoke(null, EventArgs.Empty);
                }
                else if(actualCheckBox.Checked == false)
                {
                    actualCheckBox.Checked = true;
                    LabelAsGoodClicked.Invoke(null, EventArgs.Empty);
                }
                
                return true;
            }
            
             // G and B ask the owner to label the element and move to the next one. Returning true
             // keeps the key from reaching other controls.
             if (keyData == Keys.G)
            {
                LabelAsGoodAndGoNextRequested?.Invoke();
                return true;
            }

            if (keyData == Keys.B)
            {
                LabelAsBadAndGoNextRequested?.Invoke();
                return true;
            }

             // All other keys go to the base editor's shortcut handling.
             return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void Dispose(bool disposing)
        {
            // The tile presenter is disposed before the base control tears down the canvas it
            // draws on.
            tilePresenter.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the right-hand results panel: a single-column table docked at the top, holding
        /// the threshold caption, the bordered threshold selector (initial range 0–255), the
        /// restore link and the results window in that order.
        /// </summary>
        private void InitializeComponent()
        {
            this.resultTable = new System.Windows.Forms.TableLayoutPanel();
            this.selectThresholdLabel = new System.Windows.Forms.Label();
            this.thresholdPanel = new System.Windows.Forms.Panel();
            this.thresholdSelector = new ThresholdSelectorControl();
            this.restoreThresholdLabel = new WelreVio.Controls.LinkLabel();
            this.resultInfoPanel = new ResultsWindow();
            this.toolsContainer.ContentPanel.SuspendLayout();
            this.toolsContainer.SuspendLayout();
            this.toolsPanel.SuspendLayout();
            this.canvasHolder.SuspendLayout();
            this.leftPanel.SuspendLayout();
            this.classificationPanel.SuspendLayout();
            this.resultTable.SuspendLayout();
            this.thresholdPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolsContainer.ContentPanel
            // 
            this.toolsContainer.ContentPanel.Size = new System.Drawing.Size(564, 512);
            this.toolsContainer.Size = new System.Drawing.Size(564, 600);
            // 
            // canvasHolder
            // 
            this.canvasHolder.Size = new System.Drawing.Size(510, 512);
            // 
            // canvas
            // 
            this.canvas.Size = new System.Drawing.Size(500, 502);
            // 
            // classificationPanel
            // 
            this.classificationPanel.Controls.Add(this.resultTable);
            this.classificationPanel.Controls.Add(this.headerStrip);
            this.classificationPanel.Dock = System.Windows.Forms.DockStyle.Right;
            this.classificationPanel.Location = new System.Drawing.Point(564, 0);
            this.classificationPanel.Name = "resultsPanel";
            this.classificationPanel.Size = new System.Drawing.Size(236, 600);
            this.classificationPanel.TabIndex = 3;
            // 
            // resultTable
            //
            resultTable.AutoSize = true;
            this.resultTable.ColumnCount = 1;
            this.resultTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 236F));
            this.resultTable.Controls.Add(this.selectThresholdLabel, 0, 0);
            this.resultTable.Controls.Add(this.thresholdPanel, 0, 1);
            this.resultTable.Controls.Add(this.restoreThresholdLabel, 0, 2);
            this.resultTable.Controls.Add(this.resultInfoPanel, 0, 3);
            this.resultTable.Dock = System.Windows.Forms.DockStyle.Top;
            this.resultTable.Location = new System.Drawing.Point(0, 40);
            this.resultTable.Name = "resultTable";
            this.resultTable.RowCount = 3;
            this.resultTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.resultTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.resultTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.resultTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.resultTable.Size = new System.Drawing.Size(236, 560);
            this.resultTable.TabIndex = 0;
            // 
            // selectThresholdLabel
            //
            this.selectThresholdLabel.Location = new System.Drawing.Point(3, 0);
            this.selectThresholdLabel.Name = "selectThresholdLabel";
            this.selectThresholdLabel.Size = new System.Drawing.Size(194, 31);
            this.selectThresholdLabel.TabIndex = 0;
            this.selectThresholdLabel.Text = "Select threshold level:";
            this.selectThresholdLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // thresholdPanel
            //
            this.thresholdPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.thresholdPanel.Controls.Add(this.thresholdSelector);
            this.thresholdPanel.Location = new System.Drawing.Point(3, 34);
            this.thresholdPanel.Name = "thresholdPanel";
            this.thresholdPanel.Size = new System.Drawing.Size(230, 200);
            this.thresholdPanel.TabIndex = 1;
            // 
            // thresholdSelector
            //
            this.thresholdSelector.Cumulative = false;
            this.thresholdSelector.Highlighted = 0f;
            this.thresholdSelector.Location = new System.Drawing.Point(0, 0);
            this.thresholdSelector.Maximum = 255f;
            this.thresholdSelector.Minimum = 0f;
            this.thresholdSelector.Name = "thresholdSelector";
            this.thresholdSelector.Size = new System.Drawing.Size(230, 198);
            this.thresholdSelector.TabIndex = 0;
            this.thresholdSelector.Zoom = 1f;
            // 
            // restoreThresholdLabel
            //
            this.restoreThresholdLabel.Location = new System.Drawing.Point(3, 237);
            this.restoreThresholdLabel.Name = "restoreThresholdLabel";
            this.restoreThresholdLabel.Size = new System.Drawing.Size(230, 15);
            this.restoreThresholdLabel.TabIndex = 0;
            this.restoreThresholdLabel.TabStop = true;
            this.restoreThresholdLabel.Text = "Restore values";
            this.restoreThresholdLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.restoreThresholdLabel.LinkClicked += RestoreThresholdLabelOnClicked;
            // 
            // resultInfoPanel
            //
            this.resultInfoPanel.Accuracy = new double?(0D);
            this.resultInfoPanel.AllImages = 0;
            this.resultInfoPanel.AutoSize = true;
            this.resultInfoPanel.BadBad = 0;
            this.resultInfoPanel.BadGood = 0;
            this.resultInfoPanel.BadWeak = 0;
            this.resultInfoPanel.GoodBad = 0;
            this.resultInfoPanel.GoodGood = 0;
            this.resultInfoPanel.GoodWeak = 0;
            this.resultInfoPanel.LabeledBad = 0;
            this.resultInfoPanel.LabeledGood = 0;
            this.resultInfoPanel.Location = new System.Drawing.Point(3, 255);
            this.resultInfoPanel.Name = "resultInfoPanel";
            this.resultInfoPanel.Size = new System.Drawing.Size(230, 302);
            this.resultInfoPanel.TabIndex = 2;
            // AnomalyDetectionEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "AnomalyDetectionEditor";
            this.StatusBarVisible = false;
            this.toolsContainer.ContentPanel.ResumeLayout(false);
            this.toolsContainer.ResumeLayout(false);
            this.toolsContainer.PerformLayout();
            this.toolsPanel.ResumeLayout(false);
            this.canvasHolder.ResumeLayout(false);
            this.leftPanel.ResumeLayout(false);
            this.resultInfoPanel.ResumeLayout(false);
            this.resultInfoPanel.PerformLayout();
            this.thresholdPanel.ResumeLayout(false);
            this.resultTable.ResumeLayout(false);
            this.classificationPanel.ResumeLayout(false);
            this.canvasHolder.ResumeLayout(false);
            this.canvasHolder.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Explicit interface members forward to the control's own Invalidate and Focus, so callers
        /// holding only ISamplesEditor can repaint or focus the editor.
        /// </summary>
        void ISamplesEditor.Invalidate() => Invalidate();
        
        bool ISamplesEditor.Focus() => Focus();
    }
}
