/*
 * Shows the progress of a model training run in a window. The caller feeds progress reports to
 * SetProgress, which updates the progress bar, the status text and the memory figure. For the
 * training stage it also appends training and validation points to lists that the chart draws.
 * Finish, Abort, window closing and met stop conditions all raise StopRequested through
 * StopTraining. The window can be closed only after FinishWork, or ShowError which calls it, marks
 * the run finished. Earlier results are loaded either as a comparison series or, when resuming, as
 * earlier validation points that move the epoch count forward.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Controls;
using TallaRo.Data.Dialogs.DeepLearning.Communication;
using TallaRo.Data.Dialogs.DeepLearning.Controls;

#pragma warning disable

namespace TallaRo.Data.Dialogs.DeepLearning
{
    /// <summary>
    /// Progress window driven from outside through ITrainingProgressForm and the public methods
    /// below. All state lives in the fields that follow and is changed only on the form's own
    /// calls.
    /// </summary>
    internal sealed class TrainingProgressForm : Form, ITrainingProgressForm
    {
        // -----------------------------------------------------------------------------------------
        // CONSTANTS
        // -----------------------------------------------------------------------------------------

        private double singleEpochTime;
        private int? totalEpochs; // null for when we don't know number of epochs (or even if there will be particular epochs at all)

        // "rewind" series charts if resuming (in this case, these values are non-zero)
        private int previousEpochs = 0;
        private bool resume = false;

        // -----------------------------------------------------------------------------------------
        // INSTANCE FIELDS
        // -----------------------------------------------------------------------------------------

        private Stopwatch stopwatch = new Stopwatch();
        /// <summary>
        /// Ticks once per second after Start and only refreshes the time labels.
        /// </summary>
        private Timer timeUpdateTimer = new Timer();

        /// <summary>
        /// Fractional epoch position of the latest step, used as the X coordinate of new chart
        /// points; NaN until the first step that carries Step.
        /// </summary>
        private double epochsAdvancement = double.NaN;
        private ScoreType scoreType;

        //flags
        private bool errorOccurred;
        private bool finished;
        private bool isTrainingStarted;

        /// <summary>
        /// Set once the "training_classify" stage is seen, so the Finish button then requests
        /// CancelPostTrainingInference instead of UserCancelled.
        /// </summary>
        private bool performingPostTrainingClassification = false;

        private List<ProgressChartControl.PointD> trainingPoints = new List<ProgressChartControl.PointD>();
        private List<ProgressChartControl.PointD> validationPoints = new List<ProgressChartControl.PointD>();
        /// <summary>
        /// Comparison series filled only by ImportGhostPoints, with X starting at 1.
        /// </summary>
        private List<ProgressChartControl.PointD> ghostPoints = new List<ProgressChartControl.PointD>();

        /// <summary>
        /// Started in the constructor and never reset, so it measures the whole life of the window;
        /// shown as elapsed time and passed to the stop-condition check.
        /// </summary>
        private Stopwatch trainingTime = new Stopwatch();

        /// <summary>
        /// null until a button is pressed; Finish sets true and Abort sets false, which picks the
        /// extra message FinishWork shows after a non-graceful stop.
        /// </summary>
        private bool? modelSaved = null;

        /// <summary>
        /// One entry per completed epoch, added only when a validation value arrives with
        /// Step.Current equal to Step.Total.
        /// </summary>
        private List<float> validationScores = new List<float>();
        
        private List<float> trainingScores = new List<float>();

        /// <summary>
        /// Set when stop conditions are met, after which HandleTrainingStep drops every further
        /// training report.
        /// </summary>
        private bool ignorePointsAfterStopRequested;
        /// <summary>
        /// Set by StopTraining and keeps the Finish button disabled on later steps.
        /// </summary>
        private bool pendingStop;

        /// <summary>
        /// Phase number of the previous step; a smaller phase means the run went back, and the
        /// point lists are emptied.
        /// </summary>
        private int lastEpoch = -1;

        private System.ComponentModel.IContainer components;
        private StoppableProgressBar progressBar;
        private ProgressChartControl chart;
        private Button stopButton;
        private Button abortButton;
        private Label statusLabel;
        private Label estimatedTimeLeftLabel;
        private Label iterationLabel;
        private Button okButton;
        private FlowLayoutPanel timePanel;
        private Label estimatedLabel;
        private Label trainingLabel;
        private Label validationLabel;
        private Label validationValueLabel;
        private Label trainingValueLabel;
        private TableLayoutPanel tableLayoutPanel;
        private Label ghostValueLabel;
        private Label ghostLabel;
        private Panel topPanel;
        private Panel progressPanel;
        private Panel buttonsPanel;
        private TableLayoutPanel formTable;
        private Panel scoresPanel;
        private ToolTip toolTip;
        private FlowLayoutPanel elapsedTimePanel;
        private Label elapsedTimeLabel;
        private Label elapsedLabel;
        private Label memoryValue;
        private Label memoryLabel;

        /// <summary>
        /// Both events start with a no-op handler, so invoking them without subscribers does not
        /// hit a null delegate.
        /// </summary>
        public event Action<CheckStoppingEventArgs> CheckStoppingConditions = a => { };
        public event Action<StopReason> StopRequested = a => { };

        /// <summary>
        /// The order matters. The point lists are handed to the chart before the chart is prepared,
        /// and Retranslate runs before the epoch setup and the chart update.
        /// </summary>
        public TrainingProgressForm(ScoreType scoreType, int? epochCount, bool resume, bool automaticMode)
        {
            this.scoreType = scoreType;
            this.resume = resume;

            InitializeComponent();

            chart.GhostPoints = ghostPoints;
            chart.TrainingPoints = trainingPoints;
            chart.ValidationPoints = validationPoints;

            chart.SetScoreType(scoreType);
            chart.InitSeriesLabel();

            Retranslate();

            // Stores the epoch count and prepares the chart for a known or unknown number of
            // epochs.
            UpdateStuffRelatedToEpochsCount(epochCount);

            AutoSize = false;
            ControlBox = false;

            // With no score there is nothing to plot, so the chart and score rows are hidden;
            // otherwise the window is kept tall enough for the chart.
            if (scoreType == ScoreType.None)
            {
                this.HideChart();
            }
            else
            {
                MinimumSize = new Size(MinimumSize.Width, 670);
            }

            UpdateSeriesChart();

            timeUpdateTimer.Interval = 1000;
            timeUpdateTimer.Tick += (sender, args) => UpdateTime();

            // Marquee until a report with a Step gives the bar a real range.
            progressBar.Marquee = true;

            trainingTime.Start();

            if (DLSettings.Instance.UseCustomIcon)
            {
                Icon = DLSettings.Instance.CustomIcon;
            }

            if (automaticMode)
            {
                chart.SetAlliterations();
            }
        }

        /// <summary>
        /// Collapses the form to the progress and button rows. The height is capped at 130 and the
        /// minimum height is rescaled for the screen DPI.
        /// </summary>
        private void HideChart()
        {
            topPanel.Visible = false;
            formTable.RowStyles[0].SizeType = SizeType.AutoSize;
            this.MaximumSize = new Size(1500, 130);
            scoresPanel.Visible = false;
            this.MinimumSize = new Size(MinimumSize.Width, HighDPIHelper.Rescale(130));
        }
        
        /// <summary>
        /// Called from the constructor and again from ImportValidationPoints, so the chart is
        /// rebuilt whenever the total epoch count changes.
        /// </summary>
        private void UpdateStuffRelatedToEpochsCount(int? epochCount)
        {
            totalEpochs = epochCount;
            chart.TotalEpoch = epochCount;
            
            chart.PrepareCharts();
            chart.UpdateEpochCount(epochCount.HasValue);
        }

        /// <summary>
        /// Sets every visible text through Translator. Score labels read "accuracy" only for
        /// ScoreType.Accuracy; every other type, including None, uses "error" wording.
        /// </summary>
        private void Retranslate()
        {
            stopButton.Text   = Translator.Tr("Finish");
            abortButton.Text  = Translator.Tr("Abort");
            statusLabel.Text  = Translator.Tr("Preparing") + "..";
            okButton.Text     = Translator.Tr("&OK");

            estimatedLabel.Text = Translator.Tr("Estimated time for all iterations left") + ":";
            Text = Translator.Tr("Training Progress");
            elapsedLabel.Text = Translator.Tr("Elapsed time") + ":";

            toolTip.SetToolTip(estimatedLabel, Translator.Tr("Estimated time left for training all iterations set by user in model properties."));
            toolTip.SetToolTip(stopButton, Translator.Tr("Finishes training with current state ad saves the model."));
            toolTip.SetToolTip(abortButton, Translator.Tr("Stops training without saving model."));

            string validationText, trainingText, previousValidationText;
            if (scoreType == ScoreType.Accuracy)
            {
                validationText = Translator.Tr("Validation accuracy");
                trainingText = Translator.Tr("Training accuracy");
                previousValidationText = Translator.Tr("Previous validation accuracy");
            }
            else
            {
                validationText = Translator.Tr("Validation error");
                trainingText = Translator.Tr("Training error");
                previousValidationText = Translator.Tr("Previous validation error");
            }

            memoryLabel.Text = Translator.Tr("Memory used") + ":";
            trainingLabel.Text   = trainingText;
            ghostLabel.Text      = previousValidationText;
            validationLabel.Text = validationText;

            chart.Retranslate();
        }

        // -----------------------------------------------------------------------------------------
        // PROGRESS HANDLING
        // -----------------------------------------------------------------------------------------

        private void UpdateTime()
        {
            var elapsedMilliseconds = stopwatch.ElapsedMilliseconds;
            var trainingTimeSpan = TimeSpan.FromMilliseconds(trainingTime.ElapsedMilliseconds);
            if (totalEpochs.HasValue)
            {
                var estimatedTimeLeft = TimeSpan.FromMilliseconds(singleEpochTime * (totalEpochs.Value - previousEpochs) - elapsedMilliseconds);
                // A negative or sub-second estimate, for example after the last epoch, shows
                // placeholder dashes instead.
                if (estimatedTimeLeft.TotalSeconds < 1)
                {
                    estimatedTimeLeftLabel.Text = "--:--:--";
                }
                else
                {
                    // Hours come from TotalHours, so runs longer than a day show more than 24
                    // hours instead of wrapping.
                    estimatedTimeLeftLabel.Text = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)Math.Floor(estimatedTimeLeft.TotalHours), estimatedTimeLeft.Minutes, estimatedTimeLeft.Seconds);
                }
                estimatedTimeLeftLabel.Visible = true;
                estimatedLabel.Visible = true;
            }
            else
            {
                estimatedTimeLeftLabel.Visible = false;
                estimatedLabel.Visible = false;
            }

            if (trainingTimeSpan.TotalSeconds < 1)
            {
                elapsedTimeLabel.Text = "--:--:--";
                return;
            }
            else
            {
                elapsedTimeLabel.Text = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)Math.Floor(trainingTimeSpan.TotalHours), trainingTimeSpan.Minutes, trainingTimeSpan.Seconds);    
            }
        }

        public void Clear()
        {
            chart.Clear();
            progressBar.Value = 0;
        }

        /// <summary>
        /// training is the flag from SetProgress and is stored as isTrainingStarted. The next
        /// training step reads it, so the stopwatch restarts only on the first training report
        /// after a non-training one.
        /// </summary>
        private void UpdateStatus(string stage, Advancement advancement, bool training)
        {
            isTrainingStarted = training;
            timePanel.Visible = training;
            iterationLabel.Visible = training;
            string totalCount = "";
            // The total is left out only while training with an unknown epoch count. So the text
            // reads "[3/10]" normally but just "[3]" for open-ended training.
            if (! training || totalEpochs.HasValue)
            {
                totalCount = "/" + advancement.Total;
            }
            statusLabel.Text = stage + string.Format("... [{0}{1}]", advancement.Current, totalCount);
        }

        public void SetMarque(bool value)
        {
            progressBar.Marquee = value;
        }

        /// <summary>
        /// Handles one report: bar range and value, stage-specific handling, memory use, then the
        /// status line.
        /// </summary>
        public void SetProgress(ProgressInfo progressInfo)
        {
            bool isTraining = false;

            // While in "classify" the marquee is left as it was, and the branch below turns it
            // off.
            if (progressInfo.Stage != "classify") // less annoying stage name displayed after training
                progressBar.Marquee = !progressInfo.Step.HasValue;

            if (progressInfo.Step.HasValue)
            {
                progressBar.Maximum = progressInfo.Step.GetValueOrDefault().Total;
                // The value is clamped to Total, because a progress bar value above its maximum is
                // not accepted.
                progressBar.Value   = Math.Min(progressInfo.Step.GetValueOrDefault().Current, progressInfo.Step.GetValueOrDefault().Total);
                iterationLabel.Text = string.Format("{0}/{1}", progressInfo.Step.GetValueOrDefault().Current, progressInfo.Step.GetValueOrDefault().Total);
            }

            if (progressInfo.Stage == "training_classify")
            {
                progressBar.Marquee = false;
                stopButton.Enabled = true;
                this.performingPostTrainingClassification = true;
            }
            else if (progressInfo.Stage == "training")
            {
                isTraining = true;
                this.HandleTrainingStep(progressInfo);
            }
            else if (progressInfo.Stage == "classify") // backward compatibility 
            {
                progressBar.Marquee = false;
            }

            string memoryFree, memoryUsed;
            int memFree, memUsed;
            // Memory is shown only when both statistics exist and parse as integers. For example,
            // used 3000 and free 1000 gives 3000 / 4000 * 100, shown as "75.00%".
            if (progressInfo.Statistics.TryGetValue("memory_free", out memoryFree) && 
                progressInfo.Statistics.TryGetValue("memory_used", out memoryUsed) && 
                int.TryParse(memoryFree, out memFree) && int.TryParse(memoryUsed, out memUsed))
            {
                if (!memoryLabel.Visible)
                    memoryLabel.Visible = true;
                if (!memoryValue.Visible)
                    memoryValue.Visible = true;

                var usedRatio = (float)memUsed / (memFree + memUsed) * 100f;
                memoryValue.Text = $"{usedRatio:F2}%";
            }

            UpdateStatus(progressInfo.GetStageName(), progressInfo.Phase, isTraining);
        }

        /// <summary>
        /// Turns a training report into chart points and score entries, updates the timing
        /// estimate, and may trigger the stop-condition check.
        /// </summary>
        private void HandleTrainingStep(ProgressInfo progressInfo)
        {
            // don't handle points if stop was requested
            if (ignorePointsAfterStopRequested)
                return;

            // isTrainingStarted still holds the previous report's state here, because SetProgress
            // updates it only after this method returns.
            if (! isTrainingStarted)
                stopwatch.Restart();

            if (progressInfo.IsInValidationPhase())
            {
                progressBar.Marquee = true;
            }

            if (progressInfo.Step.HasValue)
            {
                // Phase is 1-based, so phase 3 at step 50 of 200 gives 2 + 0.25 = 2.25 epochs.
                epochsAdvancement = (progressInfo.Phase.Current - 1) + (double)progressInfo.Step.GetValueOrDefault().Current / progressInfo.Step.GetValueOrDefault().Total;
                if (progressInfo.Phase.Current < lastEpoch) // we are rewinding series chart
                {
                    trainingPoints.Clear();
                    validationPoints.Clear();
                }
                // previousEpochs is non-zero only when resuming, so only the epochs of this run
                // divide the elapsed time. For example, 135000 ms over 2.25 epochs gives 60000 ms
                // per epoch.
                var advanceSinceLastUpdate = epochsAdvancement - previousEpochs;
                if (advanceSinceLastUpdate > 0)
                {
                    singleEpochTime = stopwatch.ElapsedMilliseconds / advanceSinceLastUpdate;
                }
            }

            double trainingValue = 0;
            // If the report has no Step, points keep the last epochsAdvancement, which is NaN
            // before any step.
            if (progressInfo.ReadOtherParameterDouble("TrainingValue", out trainingValue))
            {
                if (!trainingPoints.Any())
                    trainingPoints.Add(new ProgressChartControl.PointD(epochsAdvancement, trainingValue));
                trainingPoints.Add(new ProgressChartControl.PointD(epochsAdvancement, trainingValue));
                trainingValueLabel.Text = GetFormattedValue(trainingValue);
            }

            double validationValue = 0;
            if (progressInfo.ReadOtherParameterDouble("ValidationValue", out validationValue))
            {
                validationPoints.Add(new ProgressChartControl.PointD(epochsAdvancement, validationValue));
                UpdateValidationLabel(validationValue);

                // Scores for the stop check are recorded only at the epoch's last step, pairing
                // the validation value with the latest training point.
                if (progressInfo.Step.HasValue && progressInfo.Step.GetValueOrDefault().Current == progressInfo.Step.GetValueOrDefault().Total)
                {
                    validationScores.Add((float) validationValue);
                    var lastTrainingPoint = trainingPoints.Last();
                    trainingScores.Add((float) lastTrainingPoint.Y);
                    this.CheckStoppingConditionsAndMaybeStopTraining();
                }

            }

            if (progressInfo.Step.HasValue)
            {
                lastEpoch = progressInfo.Phase.Current;
            }

            UpdateSeriesChart();

            UpdateTime();
            
            // Finish is first enabled once a validation point exists, and stays off once a stop
            // has been requested.
            if (validationPoints.Any())
            {
                stopButton.Enabled = !pendingStop;
            }
        }

        /// <summary>
        /// Shows the current validation value next to the best so far: the minimum for Error and
        /// LogError, the maximum otherwise.
        /// </summary>
        private void UpdateValidationLabel(double validationValue)
        {
            if (!validationPoints.Any())
            {
                return;
            }

            double bestResult;
            if (scoreType == ScoreType.Error || scoreType == ScoreType.LogError)
            {
                bestResult = validationPoints.Min(dp => dp.Y);
            }
            else
            {
                bestResult = validationPoints.Max(dp => dp.Y);
            }

            // Extra decimals are chosen from the smaller of the current and best values after
            // scaling. For example, an error of 0.0003 is below 0.0005 and is shown with F5 as
            // "0.00030". Accuracy always ends as F1, because GetFormattedValue overrides the
            // format.
            string forcedFormat = null;
            var scaled = GetValue(Math.Min(validationValue, bestResult));
            if (scaled < 0.0005)
            {
                forcedFormat = "F5";
            }
            else if (scaled < 0.005)
            {
                forcedFormat = "F4";
            }

            var formattedCurrent = GetFormattedValue(validationValue, forcedFormat);
            var formattedBest = GetFormattedValue(bestResult, forcedFormat);
            validationValueLabel.Text = Translator.Tr("{0} (best {1})", formattedCurrent, formattedBest);
        }

        /// <summary>
        /// Ends the run in the UI: stops timing, fills the bar and enables OK. Setting finished is
        /// what lets the form close.
        /// </summary>
        public void FinishWork(bool isGraceful)
        {
            timeUpdateTimer.Stop();
            stopwatch.Stop();
            okButton.Enabled = true;
            stopButton.Enabled = false;
            progressBar.Enabled = false;
            timePanel.Visible = false;
            iterationLabel.Visible = false;
            progressBar.Value = progressBar.Maximum;
            finished = true;
            if (progressBar.Marquee)
                progressBar.Marquee = false;
            // Graceful ends say "finished". Other ends add the model message chosen by the last
            // button pressed, and errors override both.
            if (!errorOccurred)
            {
                if (isGraceful) statusLabel.Text = Translator.Tr("Training finished.");
                else
                {
                    string progressModelMessage;
                    if (modelSaved == true)
                        progressModelMessage = " " + Translator.Tr("New model accepted.");
                    else if (modelSaved == false)
                        progressModelMessage = " " + Translator.Tr("New model rejected");
                    else
                        progressModelMessage = "";

                    statusLabel.Text = Translator.Tr("Training stopped.") + progressModelMessage;
                }
            }
            else statusLabel.Text = Translator.Tr("An error occurred during training.");
        }

        /// <summary>
        /// Resets the estimate stopwatch and the epoch position and starts the one-second timer.
        /// Only Abort is usable until validation points arrive.
        /// </summary>
        public void Start()
        {
            stopwatch.Reset();
            stopwatch.Start();
            epochsAdvancement = double.NaN;
            okButton.Enabled = false;
            stopButton.Enabled = false;
            abortButton.Enabled = true;
            progressBar.Enabled = true;
            timeUpdateTimer.Start();
        }

        /// <summary>
        /// Disposes the designer's component container (the tooltip) and the chart alongside it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
                chart.Dispose();
            }
            base.Dispose(disposing);
        }

        // -----------------------------------------------------------------------------------------
        // CALLBACKS
        // -----------------------------------------------------------------------------------------

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TrainingProgressForm));
            this.stopButton = new System.Windows.Forms.Button();
            this.abortButton = new System.Windows.Forms.Button();
            this.statusLabel = new System.Windows.Forms.Label();
            this.estimatedTimeLeftLabel = new System.Windows.Forms.Label();
            this.iterationLabel = new System.Windows.Forms.Label();
            this.okButton = new System.Windows.Forms.Button();
            this.timePanel = new System.Windows.Forms.FlowLayoutPanel();
            this.estimatedLabel = new System.Windows.Forms.Label();
            this.trainingLabel = new System.Windows.Forms.Label();
            this.validationLabel = new System.Windows.Forms.Label();
            this.validationValueLabel = new System.Windows.Forms.Label();
            this.trainingValueLabel = new System.Windows.Forms.Label();
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.ghostValueLabel = new System.Windows.Forms.Label();
            this.ghostLabel = new System.Windows.Forms.Label();
            this.memoryValue = new System.Windows.Forms.Label();
            this.memoryLabel = new System.Windows.Forms.Label();
            this.topPanel = new System.Windows.Forms.Panel();
            this.chart = new TallaRo.Data.Dialogs.DeepLearning.Controls.ProgressChartControl();
            this.progressPanel = new System.Windows.Forms.Panel();
            this.progressBar = new TallaRo.Data.Dialogs.DeepLearning.Controls.StoppableProgressBar();
            this.buttonsPanel = new System.Windows.Forms.Panel();
            this.formTable = new System.Windows.Forms.TableLayoutPanel();
            this.scoresPanel = new System.Windows.Forms.Panel();
            this.elapsedTimePanel = new System.Windows.Forms.FlowLayoutPanel();
            this.elapsedTimeLabel = new System.Windows.Forms.Label();
            this.elapsedLabel = new System.Windows.Forms.Label();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.timePanel.SuspendLayout();
            this.tableLayoutPanel.SuspendLayout();
            this.topPanel.SuspendLayout();
            this.progressPanel.SuspendLayout();
            this.buttonsPanel.SuspendLayout();
            this.formTable.SuspendLayout();
            this.scoresPanel.SuspendLayout();
            this.elapsedTimePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // stopButton
            // 
            this.stopButton.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.stopButton.BackColor = System.Drawing.SystemColors.Control;
            this.stopButton.Location = new System.Drawing.Point(555, 5);
            this.stopButton.Name = "stopButton";
            this.stopButton.Size = new System.Drawing.Size(75, 23);
            this.stopButton.TabIndex = 4;
            this.stopButton.Text = "&Stop";
            this.stopButton.UseVisualStyleBackColor = true;
            this.stopButton.Click += new System.EventHandler(this.stopButton_Click);
            // 
            // abortButton
            // 
            this.abortButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.abortButton.BackColor = System.Drawing.SystemColors.Control;
            this.abortButton.Location = new System.Drawing.Point(3, 5);
            this.abortButton.Name = "abortButton";
            this.abortButton.Size = new System.Drawing.Size(75, 23);
            this.abortButton.TabIndex = 4;
            this.abortButton.Text = "&Abort";
            this.abortButton.UseVisualStyleBackColor = true;
            this.abortButton.Click += new System.EventHandler(this.abortButton_Click);
            // 
            // statusLabel
            // 
            this.statusLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.statusLabel.AutoSize = true;
            this.statusLabel.Location = new System.Drawing.Point(11, 6);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(58, 13);
            this.statusLabel.TabIndex = 5;
            this.statusLabel.Text = "Preparing..";
            // 
            // estimatedTimeLeftLabel
            // 
            this.estimatedTimeLeftLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.estimatedTimeLeftLabel.Location = new System.Drawing.Point(201, 0);
            this.estimatedTimeLeftLabel.Name = "estimatedTimeLeftLabel";
            this.estimatedTimeLeftLabel.Size = new System.Drawing.Size(68, 13);
            this.estimatedTimeLeftLabel.TabIndex = 7;
            this.estimatedTimeLeftLabel.Text = "--:--:--";
            this.estimatedTimeLeftLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // iterationLabel
            // 
            this.iterationLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.iterationLabel.Location = new System.Drawing.Point(1179, -74);
            this.iterationLabel.Name = "iterationLabel";
            this.iterationLabel.Size = new System.Drawing.Size(196, 13);
            this.iterationLabel.TabIndex = 8;
            this.iterationLabel.Text = "-";
            this.iterationLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.BackColor = System.Drawing.SystemColors.Control;
            this.okButton.Enabled = false;
            this.okButton.Location = new System.Drawing.Point(636, 5);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 0;
            this.okButton.Text = "&OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_click);
            // 
            // timePanel
            // 
            this.timePanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.timePanel.Controls.Add(this.estimatedTimeLeftLabel);
            this.timePanel.Controls.Add(this.estimatedLabel);
            this.timePanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.timePanel.Location = new System.Drawing.Point(430, 7);
            this.timePanel.Name = "timePanel";
            this.timePanel.Size = new System.Drawing.Size(272, 21);
            this.timePanel.TabIndex = 9;
            this.timePanel.Visible = false;
            // 
            // estimatedLabel
            // 
            this.estimatedLabel.AutoSize = true;
            this.estimatedLabel.Location = new System.Drawing.Point(117, 0);
            this.estimatedLabel.Name = "estimatedLabel";
            this.estimatedLabel.Size = new System.Drawing.Size(78, 13);
            this.estimatedLabel.TabIndex = 10;
            this.estimatedLabel.Text = "Estimated time:";
            // 
            // trainingLabel
            // 
            this.trainingLabel.AutoSize = true;
            this.trainingLabel.Location = new System.Drawing.Point(3, 0);
            this.trainingLabel.Name = "trainingLabel";
            this.trainingLabel.Size = new System.Drawing.Size(10, 13);
            this.trainingLabel.TabIndex = 10;
            this.trainingLabel.Text = "-";
            // 
            // validationLabel
            // 
            this.validationLabel.AutoSize = true;
            this.validationLabel.Location = new System.Drawing.Point(3, 20);
            this.validationLabel.Name = "validationLabel";
            this.validationLabel.Size = new System.Drawing.Size(10, 13);
            this.validationLabel.TabIndex = 11;
            this.validationLabel.Text = "-";
            // 
            // validationValueLabel
            // 
            this.validationValueLabel.AutoSize = true;
            this.validationValueLabel.Location = new System.Drawing.Point(181, 20);
            this.validationValueLabel.Name = "validationValueLabel";
            this.validationValueLabel.Size = new System.Drawing.Size(10, 13);
            this.validationValueLabel.TabIndex = 13;
            this.validationValueLabel.Text = "-";
            // 
            // trainingValueLabel
            // 
            this.trainingValueLabel.AutoSize = true;
            this.trainingValueLabel.Location = new System.Drawing.Point(181, 0);
            this.trainingValueLabel.Name = "trainingValueLabel";
            this.trainingValueLabel.Size = new System.Drawing.Size(10, 13);
            this.trainingValueLabel.TabIndex = 12;
            this.trainingValueLabel.Text = "-";
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.tableLayoutPanel.ColumnCount = 2;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 46.11399F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 53.88601F));
            this.tableLayoutPanel.Controls.Add(this.ghostValueLabel, 1, 2);
            this.tableLayoutPanel.Controls.Add(this.ghostLabel, 0, 2);
            this.tableLayoutPanel.Controls.Add(this.validationValueLabel, 1, 1);
            this.tableLayoutPanel.Controls.Add(this.trainingLabel, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.validationLabel, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.trainingValueLabel, 1, 0);
            this.tableLayoutPanel.Controls.Add(this.memoryValue, 1, 3);
            this.tableLayoutPanel.Controls.Add(this.memoryLabel, 0, 3);
            this.tableLayoutPanel.Location = new System.Drawing.Point(11, 7);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 4;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel.Size = new System.Drawing.Size(386, 76);
            this.tableLayoutPanel.TabIndex = 20;
            // 
            // ghostValueLabel
            // 
            this.ghostValueLabel.AutoSize = true;
            this.ghostValueLabel.Location = new System.Drawing.Point(181, 40);
            this.ghostValueLabel.Name = "ghostValueLabel";
            this.ghostValueLabel.Size = new System.Drawing.Size(10, 13);
            this.ghostValueLabel.TabIndex = 15;
            this.ghostValueLabel.Text = "-";
            this.ghostValueLabel.Visible = false;
            // 
            // ghostLabel
            // 
            this.ghostLabel.AutoSize = true;
            this.ghostLabel.Location = new System.Drawing.Point(3, 40);
            this.ghostLabel.Name = "ghostLabel";
            this.ghostLabel.Size = new System.Drawing.Size(10, 13);
            this.ghostLabel.TabIndex = 14;
            this.ghostLabel.Text = "-";
            this.ghostLabel.Visible = false;
            // 
            // memoryValue
            // 
            this.memoryValue.AutoSize = true;
            this.memoryValue.Location = new System.Drawing.Point(181, 60);
            this.memoryValue.Name = "memoryValue";
            this.memoryValue.Size = new System.Drawing.Size(10, 13);
            this.memoryValue.TabIndex = 17;
            this.memoryValue.Text = "-";
            this.memoryValue.Visible = false;
            // 
            // memoryLabel
            // 
            this.memoryLabel.AutoSize = true;
            this.memoryLabel.Location = new System.Drawing.Point(3, 60);
            this.memoryLabel.Name = "memoryLabel";
            this.memoryLabel.Size = new System.Drawing.Size(10, 13);
            this.memoryLabel.TabIndex = 16;
            this.memoryLabel.Text = "-";
            this.memoryLabel.Visible = false;
            // 
            // topPanel
            // 
            this.topPanel.AutoSize = true;
            this.topPanel.BackColor = System.Drawing.Color.White;
            this.topPanel.Controls.Add(this.chart);
            this.topPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.topPanel.Location = new System.Drawing.Point(0, 0);
            this.topPanel.Margin = new System.Windows.Forms.Padding(0);
            this.topPanel.MinimumSize = new System.Drawing.Size(662, 400);
            this.topPanel.Name = "topPanel";
            this.topPanel.Size = new System.Drawing.Size(714, 410);
            this.topPanel.TabIndex = 22;
            // 
            // chart
            // 
            this.chart.AutoSize = true;
            this.chart.BackColor = System.Drawing.Color.White;
            this.chart.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chart.GhostPoints = null;
            this.chart.Location = new System.Drawing.Point(0, 0);
            this.chart.Margin = new System.Windows.Forms.Padding(0);
            this.chart.Name = "chart";
            this.chart.ResumeRange = null;
            this.chart.Size = new System.Drawing.Size(714, 410);
            this.chart.TabIndex = 2;
            this.chart.TrainingPoints = null;
            this.chart.ValidationPoints = null;
            // 
            // progressPanel
            // 
            this.progressPanel.AutoSize = true;
            this.progressPanel.Controls.Add(this.iterationLabel);
            this.progressPanel.Controls.Add(this.statusLabel);
            this.progressPanel.Controls.Add(this.progressBar);
            this.progressPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.progressPanel.Location = new System.Drawing.Point(0, 410);
            this.progressPanel.Margin = new System.Windows.Forms.Padding(0);
            this.progressPanel.Name = "progressPanel";
            this.progressPanel.Size = new System.Drawing.Size(714, 55);
            this.progressPanel.TabIndex = 23;
            // 
            // progressBar
            // 
            this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar.Location = new System.Drawing.Point(11, 25);
            this.progressBar.Marquee = false;
            this.progressBar.Maximum = 0;
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(694, 16);
            this.progressBar.TabIndex = 1;
            // 
            // buttonsPanel
            // 
            this.buttonsPanel.BackColor = System.Drawing.SystemColors.ControlDark;
            this.buttonsPanel.Controls.Add(this.okButton);
            this.buttonsPanel.Controls.Add(this.stopButton);
            this.buttonsPanel.Controls.Add(this.abortButton);
            this.buttonsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonsPanel.Location = new System.Drawing.Point(0, 555);
            this.buttonsPanel.Margin = new System.Windows.Forms.Padding(0);
            this.buttonsPanel.Name = "buttonsPanel";
            this.buttonsPanel.Size = new System.Drawing.Size(714, 32);
            this.buttonsPanel.TabIndex = 24;
            // 
            // formTable
            // 
            this.formTable.ColumnCount = 1;
            this.formTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.formTable.Controls.Add(this.topPanel, 0, 0);
            this.formTable.Controls.Add(this.progressPanel, 0, 1);
            this.formTable.Controls.Add(this.buttonsPanel, 0, 3);
            this.formTable.Controls.Add(this.scoresPanel, 0, 2);
            this.formTable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.formTable.Location = new System.Drawing.Point(0, 0);
            this.formTable.Name = "formTable";
            this.formTable.RowCount = 4;
            this.formTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.formTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.formTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.formTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.formTable.Size = new System.Drawing.Size(714, 587);
            this.formTable.TabIndex = 25;
            // 
            // scoresPanel
            // 
            this.scoresPanel.Controls.Add(this.elapsedTimePanel);
            this.scoresPanel.Controls.Add(this.tableLayoutPanel);
            this.scoresPanel.Controls.Add(this.timePanel);
            this.scoresPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scoresPanel.Location = new System.Drawing.Point(0, 465);
            this.scoresPanel.Margin = new System.Windows.Forms.Padding(0);
            this.scoresPanel.Name = "scoresPanel";
            this.scoresPanel.Size = new System.Drawing.Size(714, 90);
            this.scoresPanel.TabIndex = 26;
            // 
            // elapsedTimePanel
            // 
            this.elapsedTimePanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.elapsedTimePanel.Controls.Add(this.elapsedTimeLabel);
            this.elapsedTimePanel.Controls.Add(this.elapsedLabel);
            this.elapsedTimePanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.elapsedTimePanel.Location = new System.Drawing.Point(430, 28);
            this.elapsedTimePanel.Name = "elapsedTimePanel";
            this.elapsedTimePanel.Size = new System.Drawing.Size(272, 21);
            this.elapsedTimePanel.TabIndex = 11;
            // 
            // elapsedTimeLabel
            // 
            this.elapsedTimeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.elapsedTimeLabel.Location = new System.Drawing.Point(201, 0);
            this.elapsedTimeLabel.Name = "elapsedTimeLabel";
            this.elapsedTimeLabel.Size = new System.Drawing.Size(68, 13);
            this.elapsedTimeLabel.TabIndex = 7;
            this.elapsedTimeLabel.Text = "--:--:--";
            this.elapsedTimeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // elapsedLabel
            // 
            this.elapsedLabel.AutoSize = true;
            this.elapsedLabel.Location = new System.Drawing.Point(125, 0);
            this.elapsedLabel.Name = "elapsedLabel";
            this.elapsedLabel.Size = new System.Drawing.Size(70, 13);
            this.elapsedLabel.TabIndex = 10;
            this.elapsedLabel.Text = "Elapsed time:";
            // 
            // TrainingProgressForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(714, 587);
            this.Controls.Add(this.formTable);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(700, 150);
            this.Name = "TrainingProgressForm";
            this.Text = "Training Progress";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.TrainingProgressForm_FormClosing);
            this.Load += new System.EventHandler(this.TrainingProgressForm_Load);
            this.timePanel.ResumeLayout(false);
            this.timePanel.PerformLayout();
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.topPanel.ResumeLayout(false);
            this.topPanel.PerformLayout();
            this.progressPanel.ResumeLayout(false);
            this.progressPanel.PerformLayout();
            this.buttonsPanel.ResumeLayout(false);
            this.buttonsPanel.PerformLayout();
            this.elapsedTimePanel.ResumeLayout(false);
            this.elapsedTimePanel.PerformLayout();
            this.scoresPanel.ResumeLayout(false);
            this.scoresPanel.PerformLayout();
            this.formTable.ResumeLayout(false);
            this.formTable.PerformLayout();
            this.scoresPanel.ResumeLayout(false);
            this.elapsedTimePanel.ResumeLayout(false);
            this.elapsedTimePanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #region ITrainingProgressForm members

        /// <summary>
        /// Explicit interface members below only forward to the Form's own event, Show, IsDisposed
        /// and Close.
        /// </summary>
        event EventHandler ITrainingProgressForm.Closed
        {
            add { Closed += value; }
            remove { Closed -= value; }
        }

        void ITrainingProgressForm.Show(IWin32Window window)
        {
            Show(window);
        }

        bool ITrainingProgressForm.IsDisposed
        {
            get { return IsDisposed; }
        }

        void ITrainingProgressForm.Close()
        {
            Close();
        }

        #endregion

        private void okButton_click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Finish keeps the current model, so the stop reason depends on whether post-training
        /// classification is already running.
        /// </summary>
        private void stopButton_Click(object sender, EventArgs e)
        {
            if (this.performingPostTrainingClassification)
            {
                this.StopTraining(StopReason.CancelPostTrainingInference);
            }
            else
            {
                this.StopTraining(StopReason.UserCancelled);
            }
            modelSaved = true;
        }

        private void abortButton_Click(object sender, EventArgs e)
        {
            StopTraining(StopReason.Abort);
            modelSaved = false;
        }

        /// <summary>
        /// Raises the request once and disables both buttons, so further clicks cannot send a
        /// second request.
        /// </summary>
        private void StopTraining(StopReason reason)
        {
            if (StopRequested != null)
            {
                StopRequested(reason);
                pendingStop = true;
                stopButton.Enabled = false;
                abortButton.Enabled = false;
            }
        }

        /// <summary>
        /// Gives the subscriber the total training time and the per-epoch score lists. Any
        /// exception from the handler is discarded, and the decision then rests on whatever
        /// ShouldStop holds.
        /// </summary>
        private void CheckStoppingConditionsAndMaybeStopTraining()
        {
            var e = new CheckStoppingEventArgs();
            e.TrainingTime = trainingTime.Elapsed;
            e.ValidationScores = validationScores;
            e.TrainingScores = trainingScores;
            try
            {
                CheckStoppingConditions(e);
            }
            catch
            {}

            if (e.ShouldStop)
            {
                // Later training reports are ignored from here on, so the chart stops at the point
                // where the condition was met.
                this.ignorePointsAfterStopRequested = true;
                StopTraining(StopReason.StopConditionsMet);

                // Need to do it again, so that these are enabled even if user disabled them.
                stopButton.Enabled = true;
                abortButton.Enabled = true;
            }
        }

        // -----------------------------------------------------------------------------------------
        // ERRORS
        // -----------------------------------------------------------------------------------------
        private DialogResult ShowMessageBox(string header, string message, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // Every dialog uses the same translated window title and this form as its owner.
            return ZENLEVIO.Forms.MessageBox.Show(this, Translator.Tr("Deep Learning Editor"), header, message, buttons, icon);
        }

        private DialogResult ShowMessageBox(ZENLEVIO.Forms.MessageBoxParameters parameters)
        {
            parameters.Owner = this;
            parameters.Title = Translator.Tr("Deep Learning Editor");
            return ZENLEVIO.Forms.MessageBox.ShowCustom(parameters);
        }

        /// <summary>
        /// Marks the error before FinishWork, so the status line shows the error text instead of a
        /// finish message.
        /// </summary>
        public void ShowError(string message)
        {
            progressBar.Enabled = false;
            errorOccurred = true;
            FinishWork(false);

            // Two known messages get a short translated header with no body. Any other message,
            // including the disconnect text, is shown in full under a generic header.
            switch (message)
            {
                case "Not enough training data provided.":
                    ShowMessageBox(Translator.Tr("Not enough training data"), "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;
                case "Model or batch size is too large for your hardware.":
                    ShowMessageBox(Translator.Tr("Model is too large for your hardware"), "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;
                default:
                    ShowMessageBox(Translator.Tr("Error during training"), message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;
            }

        }

        // -----------------------------------------------------------------------------------------
        // PROGRESS CHART
        // -----------------------------------------------------------------------------------------
        public void Disconnect()
        {
            ShowError(Translator.Tr("Service disconnected."));
        }

        private void UpdateSeriesChart()
        {
            // Only schedules a redraw; several calls in a short time may cause a single repaint.
            this.chart.DelayedUpdateSeriesChart(); // throttled
        }

        private void TrainingProgressForm_Load(object sender, EventArgs e)
        {
            CenterToParent();
        }

        /// <summary>
        /// Closing before the run has finished is always cancelled. If Finish is still usable,
        /// closing is treated as a user stop request.
        /// </summary>
        private void TrainingProgressForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!finished && stopButton.Enabled) {
                this.StopTraining(StopReason.UserCancelled);
            }
            e.Cancel = !finished;
        }

        /// <summary>
        /// Loads results from an earlier model as a comparison series with X = 1, 2, 3 and so on.
        /// Its label shows the best value: the maximum for Accuracy, the minimum for every other
        /// score type.
        /// </summary>
        public void ImportGhostPoints(List<float> values)
        {
            if (values == null) return;
            int i = 0;
            foreach (var v in values)
            {
                i++;
                ghostPoints.Add(new ProgressChartControl.PointD(i, v));
            }
            ghostValueLabel.Text = "-";
            ghostLabel.Visible = true;
            ghostValueLabel.Visible = true;
            this.chart.ShowGhostSeries();

            // An empty list leaves the label at "-", because Max and Min are not called on an
            // empty sequence.
            if (ghostPoints.Count > 0)
            {
                double best;
                if (scoreType == ScoreType.Accuracy)
                    best = ghostPoints.Max(p => p.Y);
                else
                    best = ghostPoints.Min(p => p.Y);
                ghostValueLabel.Text = GetFormattedValue(best);
            }
            this.chart.DisablePrevious();
            UpdateSeriesChart();
        }

        /// <summary>
        /// When resuming, earlier validation values become the first points, numbered from 1. For
        /// example, 10 values set ResumeRange to 10 and pass (int)(10 * 1.3f) = 13 to
        /// SetLastIterations.
        /// </summary>
        public void ImportValidationPoints(List<float> values)
        {
            if (values == null) return;
            int i = 0;
            foreach (var v in values)
            {
                i++;
                validationPoints.Add(new ProgressChartControl.PointD(i, v));
            }
            this.chart.SetLastIterations((int)(values.Count*1.3f));
            this.chart.ResumeRange = values.Count;

            // The total epoch count grows by the earlier count, and a null total stays null.
            // previousEpochs then removes those epochs from the rate and time-left calculations.
            totalEpochs += values.Count;
            previousEpochs = values.Count;

            UpdateStuffRelatedToEpochsCount(totalEpochs);

            UpdateSeriesChart();
        }

        /// <summary>
        /// The resume flag from the constructor chooses how earlier results are read.
        /// </summary>
        public void ParsePreviousResults(List<float> values)
        {
            if (!resume)
                this.ImportGhostPoints(values);
            else
                this.ImportValidationPoints(values); 
     
        }

        // =========================================================================================
        // HELPER METHODS
        // -----------------------------------------------------------------------------------------

        private double GetValue(double rawValue)
        {
            if (scoreType == ScoreType.Accuracy)
            {
                return rawValue * 100;
            }
            if (scoreType == ScoreType.LogError)
            {
                return Math.Log(rawValue + 1);
            }
            return rawValue;
        }

        /// <summary>
        /// F3 is the default and is used unless a format is forced, but Accuracy always uses F1
        /// with a percent sign. For example, 0.873 is shown as "87.3%".
        /// </summary>
        private string GetFormattedValue(double rawValue, string forcedFormat = null)
        {
            var format = forcedFormat ?? "F3";
            var value = GetValue(rawValue);
            string unit = "";
            if (scoreType == ScoreType.Accuracy)
            {
                format = "F1";
                unit = "%";
            }
            return value.ToString(format) + unit;
        }
    }
}
