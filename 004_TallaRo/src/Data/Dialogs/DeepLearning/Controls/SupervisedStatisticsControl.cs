/*
 * Shows pixel-classification statistics (recall, precision, F1, false positive rate) for the
 * current image, all images and the test set as percentages, plots two ROC series, and lets the
 * user pick a threshold (1 to 255) and a tolerance (0 to 4) with track bars. The host pushes
 * values in through the Set methods and Clear, and learns of user edits through ThresholdChanged
 * and ToleranceChanged. The suspendEvent flag separates the two directions, so values the host
 * sets are not reported back to it. The restore links move the threshold track bar to the best
 * thresholds given by SetBestThreshold, and that move is reported as a user edit.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Data.Dialogs.DeepLearning.Config;
using BravaRex;
namespace TallaRo.Data.Dialogs.DeepLearning.Controls
{
    public partial class SupervisedStatisticsControl : UserControl
    {
        /// <summary>
        /// While true, the ValueChanged handlers skip raising their events, so values set by
        /// SetThreshold, SetTolerance or Clear do not come back to the host as user edits.
        /// </summary>
        private bool suspendEvent;

        public event Action<int> ThresholdChanged;
        public event Action<int> ToleranceChanged;

        /// <summary>
        /// Best thresholds for all images and for test images. Null disables the matching link and
        /// makes a click on it do nothing.
        /// </summary>
        int? bestThreshold = null;
        int? bestThreshold2 = null;
        public SupervisedStatisticsControl()
        {
            InitializeComponent();
            Retranslate();
            toolTip1.AutoPopDelay = 15000;

            // Outside trunk builds the tolerance controls are only hidden; they are still created
            // and still take part in layout.
            if (!VersionInformation.IsTrunk)
            {
                toleranceLabel.Visible = false;
                toleranceSelector.Visible = false;
            }
        }
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);

            // The null check covers layout that runs before InitializeComponent has created the
            // child controls. The minimum scroll height keeps the tolerance track bar plus a 20 px
            // margin reachable when the control is shorter than its content.
            if (restoreLink != null)
            {
                AutoScroll = true;
                AutoScrollMinSize = new System.Drawing.Size(0, toleranceSelector.Bottom + 20);
            }
        }
        private void Retranslate()
        {
            // Environment.NewLine fills {0}, so each column header wraps onto two lines inside its
            // 40 px header row.
            column1Label.Text = Translator.Tr("Current {0} Image", Environment.NewLine) + " [%]";
            column2Label.Text = Translator.Tr("All {0} Images", Environment.NewLine) + " [%]";
            column3Label.Text = Translator.Tr("Test {0} Set", Environment.NewLine) + " [%]";
            precLabel.Text = Translator.Tr("Precision");
            recallLabel.Text = Translator.Tr("Recall");
            f1Label.Text = Translator.Tr("F1");
            UpdateSelectorLabels();
            restoreLink.Text = Translator.Tr("Select best F1 for All images");
            restoreLink2.Text = Translator.Tr("Select best F1 for Test images");

            toolTip1.SetToolTip(precLabel, Translator.Tr("Percentage of pixels correctly classified as feature to\n" +
                "all classified pixels as feature."));
            toolTip1.SetToolTip(recallLabel, Translator.Tr("Percentage of pixels correctly classified as background to\n" +
                "all pixels classified as background."));
            toolTip1.SetToolTip(f1Label, Translator.Tr("F1 score is a harmonic mean of Recall and Precision."));
            toolTip1.SetToolTip(fprLabel, Translator.Tr("False positive rate is a ratio of wrongly classified pixels number\n" +
                "to all pixels classified as background."));
            toolTip1.SetToolTip(restoreLink, Translator.Tr("Select threshold for best F1 score."));
        }

        private void UpdateSelectorLabels()
        {
            thresholdLabel.Text = Translator.Tr("Threshold") + ": " + thresholdSelector.Value;
            toleranceLabel.Text = Translator.Tr("Tolerance") + ": " + toleranceSelector.Value;
        }

        /// <summary>
        /// Turns a ratio into a percentage with two decimals. Null carries through the
        /// multiplication and gives "-"; for example, 0.8734 becomes 87.34, shown as "87.34".
        /// </summary>
        string DtoProc(double? d)
        {
            var v = d * 100;
            return v?.ToString("F2") ?? "-";
        }

        /// <summary>
        /// A null table resets all four cells of the column to "-". Clear relies on this for all
        /// three columns.
        /// </summary>
        public void SetCurrent(ConfusionTable table)
        {
            currentRecal.Text = DtoProc(table?.Recall);
            currentPrec.Text = DtoProc(table?.Precision);
            currentF1.Text = DtoProc(table?.F1Score);
            currentFPR.Text = DtoProc(table?.FalsePositiveRate);
        }
        public void SetWholeSet(ConfusionTable table)
        {
            setRecall.Text = DtoProc(table?.Recall);
            setPrec.Text = DtoProc(table?.Precision);
            setF1.Text = DtoProc(table?.F1Score);
            setFPR.Text = DtoProc(table?.FalsePositiveRate);
        }

        public void SetTraining(ConfusionTable table)
        {
            trainingRecall.Text = DtoProc(table?.Recall);
            trainingPrec.Text = DtoProc(table?.Precision);
            trainingF1.Text = DtoProc(table?.F1Score);
            trainingFPR.Text = DtoProc(table?.FalsePositiveRate);
        }

        public void SetThreshold(int value)
        {
            try
            {
                suspendEvent = true;
                // The track bar minimum is 1, so 0 is shown as 1. The graph still receives the
                // value exactly as passed.
                thresholdSelector.Value = Math.Max(1, value);
                rocGraph1.SelectThreshold(value);
            }
            finally
            {
                // The finally block resets the flag even if a setter throws, so later user edits
                // are still reported.
                suspendEvent = false;
            }

            UpdateSelectorLabels();
        }
        public void SetTolerance(int value)
        {
            try
            {
                suspendEvent = true;
                toleranceSelector.Value = value;
            }
            finally
            {
                suspendEvent = false;
            }

            UpdateSelectorLabels();
        }

        /// <summary>
        /// Each link is enabled only while its threshold has a value.
        /// </summary>
        public void SetBestThreshold(int? thresholdAll, int? bestThresholdTest)
        {
            bestThreshold = thresholdAll;
            bestThreshold2 = bestThresholdTest;
            restoreLink.Enabled = thresholdAll.HasValue;
            restoreLink2.Enabled = bestThreshold2.HasValue;
        }

        internal void SetRocPoints(List<RocPoint> allPoints, List<RocPoint> testPoints)
        {
            // A null allPoints clears the whole graph, whatever testPoints holds. Otherwise both
            // series are replaced inside a single BeginUpdate/EndUpdate pair.
            if (allPoints != null)
            {
                rocGraph1.BeginUpdate();
                rocGraph1.ClearPoints();
                rocGraph1.SetPoints(allPoints, Color.DarkGreen, Translator.Tr("All Images"));
                rocGraph1.SetPoints(testPoints, Color.DarkBlue, Translator.Tr("Test Images"));
                rocGraph1.EndUpdate();
            }
            else
            {
                rocGraph1.Clear();
            }
        }

        /// <summary>
        /// The labels and the graph marker follow every change; only the event to the host depends
        /// on suspendEvent.
        /// </summary>
        private void thresholdSelector_ValueChanged(object sender, EventArgs e)
        {
            if (!suspendEvent)
            {
                ThresholdChanged?.Invoke(thresholdSelector.Value);
            }
            UpdateSelectorLabels();
            rocGraph1.SelectThreshold(thresholdSelector.Value);
        }

        private void toleranceSelector_ValueChanged(object sender, EventArgs e)
        {
            UpdateSelectorLabels();
            if (!suspendEvent)
            {
                ToleranceChanged?.Invoke(toleranceSelector.Value);
            }
        }

        private void restoreLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (bestThreshold.HasValue)
            {
                // This assignment runs thresholdSelector_ValueChanged with suspendEvent false, so
                // the host receives ThresholdChanged with the best value, raised to at least 1.
                thresholdSelector.Value = Math.Max(1, bestThreshold.Value);
            }
        }

        private void restoreLink2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (bestThreshold2.HasValue)
            {
                thresholdSelector.Value = Math.Max(1, bestThreshold2.Value);
            }
        }

        /// <summary>
        /// Clear resets the threshold to 128 without raising ThresholdChanged. The ValueChanged
        /// handler still moves the graph marker. The three statistics columns are then blanked.
        /// </summary>
        public void Clear()
        {
            suspendEvent = true;
            thresholdSelector.Value = 128;
            suspendEvent = false;
            bestThreshold = null;

            SetCurrent(null);
            SetWholeSet(null);
            SetTraining(null);

        }
    }
}
