using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using TallaRo.Controls;
using TallaRo.Studio;

namespace TallaRo.Data.Dialogs.DeepLearning.Controls;

internal class ProgressChartControl : UserControl
{
    private IContainer components = null;

    private RadioButton onlyLastIterationsRadio;
    private RadioButton allIterationsRadio;
    private CheckBox autoYZoomCheckBox;
    private Label visibleEpochsLabel;

    private HScrollBar scroll;
    private Panel scrollPanel;

    private ProgressChartControl.ViewMode View
    {
        get
        {
            if (allIterationsRadio.Checked)
                return ViewMode.AllIterations;
            if (onlyDoneRadioBox.Checked)
                return ViewMode.OnlyProgress;
            return panAndZoomRadio.Checked ? ViewMode.FreeView : ViewMode.LastIterations;
        }
    }

    private int FiniteTotalEpochs => totalEpochs ?? StoppingConditions.LARGE_NUMBER_OF_ITERATIONS;

    private double freeViewZoom = 5.0;
    private double visibleEpochsPreciseNumber = 5;

    private double FreeViewZoom
    {
        get => freeViewZoom;
        set
        {
            this.freeViewZoom = value;
            scroll.LargeChange = (int)Math.Ceiling(value);
        }
    }

    private bool RighPanelVisible
    {
        get => rightPanel.Visible;
        set
        {
            rightPanel.Visible = value;
            linkDetails.Text = value ? Translator.Tr("Hide Chart Settings") : Translator.Tr("Show Chart Settings");
        }
    }

    private readonly ReducedPath lastTraining = new();
    private readonly ReducedPath lastValidation = new();
    private readonly ReducedPath lastGhost = new();

    private Panel rightPanel;
    private Panel linkPanel;
    private GroupBox viewGroupBox;
    private TableLayoutPanel optionsTable;
    private WelreVio.Controls.LinkLabel linkDetails;
    private RadioButton onlyDoneRadioBox;
    private Panel panel1;
    private RadioButton panAndZoomRadio;
    private NumericUpDown visibleEpochsNumber;
    private CheckBox previousResultRadio;
    private ToolTip toolTip;

    private Series trainingSeries;
    private Series validationSeries;
    private Series ghostSeries;
    private Series emptySeries;
    private Chart chart;

    private ScoreType scoreType;
    private Point startPoint;
    private bool buttonDown;
    private int freeViewOffset;
    private int previewOffset;
    private int? totalEpochs;

    public int? TotalEpoch
    {
        set => totalEpochs = value;
    }

    public List<PointD> TrainingPoints { get; set; }
    public List<PointD> ValidationPoints { get; set; }
    public List<PointD> GhostPoints { get; set; }

    private readonly SolidBrush grayBrush = new(Color.FromArgb(3, Color.Gray));
    private readonly Timer delayTimer = new();
    public int? ResumeRange { get; set; }

    public ProgressChartControl()
    {
        InitializeComponent();
        trainingSeries = chart.Series.Add("Training");
        validationSeries = chart.Series.Add("Validation");
        ghostSeries = chart.Series.Add("Previous");
        RighPanelVisible = false;
        chart.MouseWheel += chart_OnMouseWheel;
        FreeViewZoom = 5.0;
        delayTimer.Interval = 150;
        delayTimer.Tick += (sender, e) =>
        {
            delayTimer.Stop();
            UpdateSeriesChart();
        };
        chart.PrePaint += Chart_PrePaint;
    }

    private void Chart_PrePaint(object sender, ChartPaintEventArgs e)
    {
        if (!ResumeRange.HasValue)
            return;

        var area = chart.ChartAreas[0];
        var right = (float)e.ChartGraphics.GetPositionFromAxis(area.Name, AxisName.X, Math.Min(area.AxisX.Maximum, ResumeRange.Value));
        var left = (float)e.ChartGraphics.GetPositionFromAxis(area.Name, AxisName.X, Math.Max(area.AxisX.Minimum, 0.0));
        var bottom = (float)e.ChartGraphics.GetPositionFromAxis(area.Name, AxisName.Y, area.AxisY.Minimum);
        var top = (float)e.ChartGraphics.GetPositionFromAxis(area.Name, AxisName.Y, area.AxisY.Maximum);

        var topLeft = e.ChartGraphics.GetAbsolutePoint(new PointF(left, top));
        var bottomRight = e.ChartGraphics.GetAbsolutePoint(new PointF(right, bottom));
        e.ChartGraphics.Graphics.FillRectangle(grayBrush, new RectangleF(topLeft.X, topLeft.Y, bottomRight.X - topLeft.X, bottomRight.Y - topLeft.Y));
    }

    public void Retranslate()
    {
        InitSeriesLabel();
        allIterationsRadio.Text = Translator.Tr("All iterations");
        onlyLastIterationsRadio.Text = Translator.Tr("Only last iterations");
        onlyDoneRadioBox.Text = Translator.Tr("Whole progress");
        panAndZoomRadio.Text = Translator.Tr("Pan && Zoom");
        viewGroupBox.Text = Translator.Tr("View");
        autoYZoomCheckBox.Text = Translator.Tr("Automatic zoom (Y axis)");
        visibleEpochsLabel.Text = Translator.Tr("Count") + ":";
        toolTip.SetToolTip(autoYZoomCheckBox, Translator.Tr("Automatic scaling view to visible values."));
        toolTip.SetToolTip(panAndZoomRadio, Translator.Tr("Not constrained changing charts view."));
        toolTip.SetToolTip(allIterationsRadio, Translator.Tr("Shows results for all iteration range."));
        toolTip.SetToolTip(onlyDoneRadioBox, Translator.Tr("Shows only results for current progress."));
        toolTip.SetToolTip(onlyLastIterationsRadio, Translator.Tr("Reduces view to selected number of last iterations."));
        previousResultRadio.Text = Translator.Tr("Show previous results");
    }

    public void Clear()
    {
        var area = chart.ChartAreas[0];
        area.AxisX.Maximum = View == ViewMode.LastIterations ? (int)visibleEpochsNumber.Value : FiniteTotalEpochs;
        area.AxisX.Minimum = 0.0;
        trainingSeries.Points.Clear();
        ghostSeries.Points.Clear();
        validationSeries.Points.Clear();
    }

    public void PrepareCharts()
    {
        int totalCount = FiniteTotalEpochs;
        var area = chart.ChartAreas[0];
        AdjustBarCount(totalCount);

        chart.Legends[0].Docking = Docking.Bottom;
        chart.Legends[0].LegendStyle = LegendStyle.Row;

        int visibleCount = View == ViewMode.AllIterations ? totalCount : (int)visibleEpochsNumber.Value;
        area.AxisX.Maximum = visibleCount;
        area.AxisX.Minimum = 0.0;
        area.AxisX.MajorGrid.LineColor = Color.LightGray;

        if (scoreType == ScoreType.Accuracy)
            area.AxisY.Title = Translator.Tr("Accuracy") + " [%]";
        else if (scoreType == ScoreType.Error)
            area.AxisY.Title = Translator.Tr("Error");
        else if (scoreType == ScoreType.LogError)
            area.AxisY.Title = Translator.Tr("Logarithmic Error");

        area.AxisX.Title = Translator.Tr("Iterations");

        bool isError = scoreType == ScoreType.Error || scoreType == ScoreType.LogError;
        area.AxisY.Maximum = isError ? 1.0 : 100.0;
        area.AxisY.Minimum = 0.0;
        area.AxisY.LabelStyle.Format = isError ? "F3" : "F1";
        area.AxisX.LabelStyle.Format = "#";
        area.AxisY.MajorGrid.LineColor = Color.LightGray;

        trainingSeries.ChartType = SeriesChartType.Line;
        trainingSeries.IsVisibleInLegend = true;
        trainingSeries.BorderWidth = HighDPIHelper.Rescale(2);

        validationSeries.ChartType = SeriesChartType.StepLine;
        validationSeries.IsVisibleInLegend = true;
        validationSeries.BorderWidth = HighDPIHelper.Rescale(2);

        ghostSeries.ChartType = SeriesChartType.StepLine;
        ghostSeries.Color = Color.Gray;
        ghostSeries.BorderWidth = HighDPIHelper.Rescale(2);
        ghostSeries.BorderDashStyle = ChartDashStyle.Dash;
        ghostSeries.IsVisibleInLegend = false;

        emptySeries = chart.Series.Add("");
        emptySeries.IsVisibleInLegend = false;
        emptySeries.Points.Add(new DataPoint(totalCount - 1, 1.0) { IsEmpty = true });
    }

    public void InitSeriesLabel()
    {
        string validationLabel, trainingLabel, previousLabel;
        if (scoreType == ScoreType.Accuracy)
        {
            validationLabel = Translator.Tr("Validation accuracy");
            trainingLabel = Translator.Tr("Training accuracy");
            previousLabel = Translator.Tr("Previous validation accuracy");
        }
        else
        {
            validationLabel = Translator.Tr("Validation error");
            trainingLabel = Translator.Tr("Training error");
            previousLabel = Translator.Tr("Previous validation error");
        }
        trainingSeries.Name = trainingLabel;
        validationSeries.Name = validationLabel;
        ghostSeries.Name = previousLabel;
    }

    private void AdjustChartScale()
    {
        if (!trainingSeries.Points.Any())
            return;

        var area = chart.ChartAreas[0];
        double max = trainingSeries.Points.Max(p => p.YValues[0]);
        double min = trainingSeries.Points.Min(p => p.YValues[0]);

        if (scoreType != ScoreType.Accuracy && area.AxisX.Minimum == 0.0)
        {
            int initialCount = scoreType == ScoreType.LogError ? 15 : 6;
            var initialValues = trainingSeries.Points.Take(initialCount).Select(p => p.YValues[0]).ToList();
            double initialMin = initialValues.Min();
            double initialMax = initialValues.Max();
            if (max <= initialMax)
                max = Math.Min(max, GetValue(initialMin));
        }

        if (validationSeries.Points.Any())
        {
            max = Math.Max(max, validationSeries.Points.Max(p => p.YValues[0]));
            min = Math.Min(min, validationSeries.Points.Min(p => p.YValues[0]));
        }

        if (ghostSeries.Points.Any() && previousResultRadio.Checked)
        {
            max = Math.Max(max, ghostSeries.Points.Max(p => p.YValues[0]));
            min = Math.Min(min, ghostSeries.Points.Min(p => p.YValues[0]));
        }

        if (scoreType == ScoreType.Accuracy)
        {
            area.AxisY.Minimum = (int)(0.9 * min * 10.0) / 10.0;
            area.AxisY.Maximum = 100.0;
            return;
        }

        area.AxisY.Maximum = 1.1 * max;
        area.AxisY.Minimum = 0.0;
    }

    public void DelayedUpdateSeriesChart()
    {
        if (!delayTimer.Enabled)
            delayTimer.Start();
    }

    private void UpdateSeriesChart()
    {
        trainingSeries.Points.Clear();
        validationSeries.Points.Clear();
        ghostSeries.Points.Clear();

        double minimalValueToShow = 0.0;
        var area = chart.ChartAreas[0];

        if (View == ViewMode.FreeView)
        {
            minimalValueToShow = Math.Min(FiniteTotalEpochs - 1, freeViewOffset + previewOffset);
            area.AxisX.Minimum = Math.Min(FiniteTotalEpochs, freeViewOffset + previewOffset);
            area.AxisX.Maximum = Math.Min(FiniteTotalEpochs, minimalValueToShow + (int)Math.Ceiling(FreeViewZoom));
        }
        else if (View == ViewMode.LastIterations && TrainingPoints.Any())
        {
            minimalValueToShow = Math.Max(0.0, Math.Ceiling(TrainingPoints.Last().X) - (int)visibleEpochsNumber.Value);
            area.AxisX.Minimum = minimalValueToShow;
            area.AxisX.Maximum = minimalValueToShow + (int)visibleEpochsNumber.Value + 1.0;
        }
        else if (View == ViewMode.LastIterations && ValidationPoints.Any())
        {
            minimalValueToShow = Math.Max(0.0, Math.Ceiling(ValidationPoints.Last().X) - (int)visibleEpochsNumber.Value);
            area.AxisX.Minimum = minimalValueToShow;
            area.AxisX.Maximum = minimalValueToShow + (int)visibleEpochsNumber.Value + 1.0;
        }
        else
        {
            int maximumIteration = FiniteTotalEpochs;
            if (View == ViewMode.LastIterations)
                maximumIteration = (int)visibleEpochsNumber.Value;
            else if (View == ViewMode.OnlyProgress && TrainingPoints.Any())
                maximumIteration = (int)TrainingPoints.Last().X;

            area.AxisX.Minimum = 0.0;
            area.AxisX.Maximum = maximumIteration;
        }

        AdjustBarCount((int)(area.AxisX.Maximum - area.AxisX.Minimum));

        double maximum = area.AxisX.Maximum + 1.0;
        bool IsInRange(PointD point) => point.X >= minimalValueToShow - 1.0 && point.X < maximum;

        var training = TrainingPoints.Where(IsInRange).ToList();
        var validation = ValidationPoints.Where(IsInRange).ToList();
        var ghost = GhostPoints.Where(IsInRange).ToList();

        try
        {
            ReduceChart(training, false, lastTraining);
            ReduceChart(validation, true, lastValidation);
            ReduceChart(ghost, true, lastGhost);
        }
        catch
        {
            return;
        }

        foreach (var point in training)
            trainingSeries.Points.AddXY(point.X, point.Y);
        foreach (var point in validation)
            validationSeries.Points.AddXY(point.X, point.Y);
        foreach (var point in ghost)
            ghostSeries.Points.AddXY(point.X, point.Y);

        if (autoYZoomCheckBox.Checked)
            AdjustChartScale();
    }

    private void ReduceChart(List<PointD> points, bool stepChart, ReducedPath lastPath)
    {
        if (points.Count < 500)
        {
            var scaled = points.Select(p => new PointD(p.X, GetValue(p.Y))).ToList();
            points.Clear();
            points.AddRange(scaled);
            return;
        }

        const double Epsilon = 0.01f;
        int cachedCount = (int)(points.Count * 0.9f) / 100 * 100;
        var area = chart.ChartAreas[0];
        var lastPoint = points.Last();
        var firstPoint = points.First();

        double xScale = chart.ClientSize.Width / (area.AxisX.Maximum - area.AxisX.Minimum);
        double yScale = chart.ClientSize.Height / (area.AxisY.Maximum - area.AxisY.Minimum);
        var screenPoints = points
            .Select(p => new PointD((p.X - area.AxisX.Minimum) * xScale, (GetValue(p.Y) - area.AxisY.Minimum) * yScale))
            .ToList();

        float tolerance = xScale < 10.0 ? 5f : 1f;
        if (stepChart)
            tolerance /= 10f;

        points.Clear();

        if (lastPath.SourcePointsCount != cachedCount
            || Math.Abs(lastPath.MinimumX - area.AxisX.Minimum) > Epsilon
            || Math.Abs(lastPath.MaximumX - area.AxisX.Maximum) > Epsilon
            || Math.Abs(lastPath.MinimumY - area.AxisY.Minimum) > Epsilon
            || Math.Abs(lastPath.MaximumY - area.AxisY.Maximum) > Epsilon)
        {
            lastPath.Path.Clear();
            using (var source = new BravaRex.Path())
            {
                for (int i = 0; i < cachedCount; i++)
                    source.Add(new BravaRex.Point2D((float)screenPoints[i].X, (float)screenPoints[i].Y));

                lastPath.SourcePointsCount = cachedCount;
                lastPath.MinimumX = area.AxisX.Minimum;
                lastPath.MaximumX = area.AxisX.Maximum;
                lastPath.MinimumY = area.AxisY.Minimum;
                lastPath.MaximumY = area.AxisY.Maximum;
                BravaRexKit.AVL.ReducePath(source, tolerance, lastPath.Path);
            }
        }

        PathToPoints(points, xScale, yScale, area, lastPath.Path);

        using (var tail = new BravaRex.Path())
        using (var reducedTail = new BravaRex.Path())
        {
            for (int i = cachedCount; i < screenPoints.Count; i++)
                tail.Add(new BravaRex.Point2D((float)screenPoints[i].X, (float)screenPoints[i].Y));

            BravaRexKit.AVL.ReducePath(tail, tolerance, reducedTail);
            PathToPoints(points, xScale, yScale, area, tail);
        }

        points.Insert(0, new PointD(firstPoint.X, GetValue(firstPoint.Y)));
        points.Add(new PointD(lastPoint.X, GetValue(lastPoint.Y)));
    }

    private static void PathToPoints(List<PointD> points, double xScale, double yScale, ChartArea area, BravaRex.Path reduced)
    {
        foreach (var point in reduced.ToArray())
        {
            double x = point.X / xScale + area.AxisX.Minimum;
            double y = point.Y / yScale + area.AxisY.Minimum;
            points.Add(new PointD(x, y));
        }
    }

    private double GetValue(double rawValue)
    {
        if (scoreType == ScoreType.Accuracy)
            return rawValue * 100.0;
        if (scoreType == ScoreType.LogError)
            return Math.Log(rawValue + 1.0);
        return rawValue;
    }

    private void AdjustBarCount(int barCount)
    {
        var area = chart.ChartAreas[0];
        area.AxisX.IsMarksNextToAxis = true;
        area.AxisX.IntervalAutoMode = IntervalAutoMode.FixedCount;

        int interval;
        if (barCount < 15)
            interval = 1;
        else if (barCount <= 40)
            interval = 2;
        else if (barCount <= 80)
            interval = 5;
        else if (barCount <= 200)
            interval = 10;
        else if (barCount <= 400)
            interval = 20;
        else
            interval = barCount / 10;

        area.AxisX.MajorGrid.Interval = interval;
        area.AxisX.MajorTickMark.Interval = interval;
        area.AxisX.Interval = interval;
    }

    public void SetScoreType(ScoreType scoreType)
    {
        this.scoreType = scoreType;
        if (this.scoreType == ScoreType.Error || this.scoreType == ScoreType.LogError)
            autoYZoomCheckBox.Checked = true;
    }

    public void DisablePrevious()
    {
        previousResultRadio.Checked = true;
        previousResultRadio.Enabled = true;
    }

    public void ShowGhostSeries()
    {
        ghostSeries.IsVisibleInLegend = true;
    }

    public void UpdateEpochCount(bool epochCountHasValue)
    {
        visibleEpochsNumber.Maximum = FiniteTotalEpochs;
        allIterationsRadio.Enabled = epochCountHasValue;
        scroll.Maximum = FiniteTotalEpochs;
    }

    public void SetLastIterations(int count)
    {
        visibleEpochsNumber.Value = Math.Min(visibleEpochsNumber.Maximum, count);
        visibleEpochsPreciseNumber = count;
        onlyLastIterationsRadio.Checked = true;
        UpdateSeriesChart();
    }

    public void SetAlliterations()
    {
        allIterationsRadio.Checked = true;
        UpdateSeriesChart();
    }

    private void epochsNumber_ValueChanged(object sender, EventArgs e)
    {
        DelayedUpdateSeriesChart();
    }

    private void chart_SizeChanged(object sender, EventArgs e)
    {
        var area = chart.ChartAreas[0];
        float leftMargin = (float)HighDPIHelper.Rescale(60) / chart.Width * 100f;
        area.InnerPlotPosition.Height = 88f;
        area.InnerPlotPosition.Width = 100f - leftMargin - 3f;
        area.InnerPlotPosition.X = leftMargin;
        area.InnerPlotPosition.Y = 2.79255f;
    }

    private void chart_MouseDown(object sender, MouseEventArgs e)
    {
        if (e.Button != MouseButtons.Left)
            return;

        startPoint = e.Location;
        buttonDown = true;
        if (View == ViewMode.FreeView)
            chart.Cursor = TallaRo.Studio.Cursors.ClosedHand;
    }

    private void chart_MouseMove(object sender, MouseEventArgs e)
    {
        if (e.Button != MouseButtons.Left || !buttonDown)
            return;
        if (TallaRo.Geometry.PointToPointDistance(e.Location, startPoint) < 5f)
            return;

        if (View != ViewMode.FreeView)
        {
            if (View == ViewMode.LastIterations)
                FreeViewZoom = (double)visibleEpochsNumber.Value;
            panAndZoomRadio.Checked = true;
        }

        int deltaX = startPoint.X - e.X;
        float pixelsPerStep = 20f * (chart.Width / 500f);
        int steps = (int)(deltaX / pixelsPerStep);
        previewOffset = (int)(steps * Math.Max(1.0, freeViewZoom / 15.0));
        if (previewOffset + freeViewOffset < 0)
            previewOffset = -freeViewOffset;

        DelayedUpdateSeriesChart();
    }

    private void chart_MouseUp(object sender, MouseEventArgs e)
    {
        if (e.Button != MouseButtons.Left)
            return;

        if (buttonDown && View == ViewMode.FreeView)
        {
            freeViewOffset = Math.Max(0, freeViewOffset + previewOffset);
            scroll.Value = Math.Max(0, Math.Min(freeViewOffset, scroll.Maximum));
            previewOffset = 0;
            chart.Cursor = TallaRo.Studio.Cursors.OpenedHand;
            DelayedUpdateSeriesChart();
        }
        buttonDown = false;
    }

    private void chart_OnMouseWheel(object sender, MouseEventArgs e)
    {
        double steps = -e.Delta / (double)SystemInformation.MouseWheelScrollDelta;

        if (View == ViewMode.LastIterations)
        {
            visibleEpochsPreciseNumber *= Math.Pow(1.1, steps);
            visibleEpochsPreciseNumber = Math.Max(1.0, Math.Min(FiniteTotalEpochs, visibleEpochsPreciseNumber));
            visibleEpochsNumber.Value = (decimal)visibleEpochsPreciseNumber;
        }

        if (View == ViewMode.FreeView)
        {
            double zoom = FreeViewZoom * Math.Pow(1.1, steps);
            FreeViewZoom = Math.Max(1.0, Math.Min(FiniteTotalEpochs, zoom));
            DelayedUpdateSeriesChart();
        }
    }

    private void scroll_Scroll(object sender, EventArgs e)
    {
        freeViewOffset = scroll.Value;
        DelayedUpdateSeriesChart();
    }

    private void linkDetails_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        RighPanelVisible = !RighPanelVisible;
    }

    private void viewParameter_Changed(object sender, EventArgs e)
    {
        DelayedUpdateSeriesChart();
        visibleEpochsLabel.Enabled = View == ViewMode.LastIterations;
        visibleEpochsNumber.Enabled = View == ViewMode.LastIterations;
        scrollPanel.Visible = View == ViewMode.FreeView;

        if (View == ViewMode.FreeView)
            chart.Cursor = TallaRo.Studio.Cursors.OpenedHand;
        else
            chart.ResetCursor();
    }

    private void previousResultRadio_CheckedChanged(object sender, EventArgs e)
    {
        ghostSeries.Enabled = previousResultRadio.Checked;
        AdjustChartScale();
    }

    private void adjustCheck_CheckedChanged(object sender, EventArgs e)
    {
        if (autoYZoomCheckBox.Checked)
        {
            AdjustChartScale();
            return;
        }

        var area = chart.ChartAreas[0];
        area.AxisY.Maximum = scoreType == ScoreType.Error || scoreType == ScoreType.LogError ? 1.0 : 100.0;
        area.AxisY.Minimum = 0.0;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null)) components.Dispose();
        lastTraining?.Dispose();
        lastValidation?.Dispose();
        lastGhost?.Dispose();
        delayTimer?.Dispose();
        grayBrush?.Dispose();
        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea1 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
        System.Windows.Forms.DataVisualization.Charting.Legend legend1 = new System.Windows.Forms.DataVisualization.Charting.Legend();
        this.chart = new System.Windows.Forms.DataVisualization.Charting.Chart();
        this.scroll = new System.Windows.Forms.HScrollBar();
        this.scrollPanel = new System.Windows.Forms.Panel();
        this.rightPanel = new System.Windows.Forms.Panel();
        this.viewGroupBox = new System.Windows.Forms.GroupBox();
        this.optionsTable = new System.Windows.Forms.TableLayoutPanel();
        this.onlyLastIterationsRadio = new System.Windows.Forms.RadioButton();
        this.previousResultRadio = new System.Windows.Forms.CheckBox();
        this.onlyDoneRadioBox = new System.Windows.Forms.RadioButton();
        this.autoYZoomCheckBox = new System.Windows.Forms.CheckBox();
        this.panel1 = new System.Windows.Forms.Panel();
        this.visibleEpochsLabel = new System.Windows.Forms.Label();
        this.visibleEpochsNumber = new System.Windows.Forms.NumericUpDown();
        this.allIterationsRadio = new System.Windows.Forms.RadioButton();
        this.panAndZoomRadio = new System.Windows.Forms.RadioButton();
        this.linkPanel = new System.Windows.Forms.Panel();
        this.linkDetails = new WelreVio.Controls.LinkLabel();
        this.toolTip = new System.Windows.Forms.ToolTip(this.components);
        ((System.ComponentModel.ISupportInitialize)(this.chart)).BeginInit();
        this.scrollPanel.SuspendLayout();
        this.rightPanel.SuspendLayout();
        this.viewGroupBox.SuspendLayout();
        this.optionsTable.SuspendLayout();
        this.panel1.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.visibleEpochsNumber)).BeginInit();
        this.linkPanel.SuspendLayout();
        this.SuspendLayout();
        // 
        // chart
        // 
        chartArea1.InnerPlotPosition.Auto = false;
        chartArea1.InnerPlotPosition.Height = 88.4641F;
        chartArea1.InnerPlotPosition.Width = 85.4568F;
        chartArea1.InnerPlotPosition.X = 11.4045F;
        chartArea1.InnerPlotPosition.Y = 2.79255F;
        chartArea1.Name = "ChartArea1";
        this.chart.ChartAreas.Add(chartArea1);
        this.chart.Dock = System.Windows.Forms.DockStyle.Fill;
        legend1.Alignment = System.Drawing.StringAlignment.Center;
        legend1.Name = "Legend1";
        this.chart.Legends.Add(legend1);
        this.chart.Location = new System.Drawing.Point(0, 0);
        this.chart.Name = "chart";
        this.chart.Size = new System.Drawing.Size(508, 386);
        this.chart.TabIndex = 2;
        this.chart.Text = "chart1";
        this.chart.SizeChanged += new System.EventHandler(this.chart_SizeChanged);
        this.chart.MouseDown += new System.Windows.Forms.MouseEventHandler(this.chart_MouseDown);
        this.chart.MouseMove += new System.Windows.Forms.MouseEventHandler(this.chart_MouseMove);
        this.chart.MouseUp += new System.Windows.Forms.MouseEventHandler(this.chart_MouseUp);
        // 
        // scroll
        // 
        this.scroll.Dock = System.Windows.Forms.DockStyle.Fill;
        this.scroll.Location = new System.Drawing.Point(0, 0);
        this.scroll.Name = "scroll";
        this.scroll.Size = new System.Drawing.Size(508, 17);
        this.scroll.TabIndex = 25;
        this.scroll.ValueChanged += new System.EventHandler(this.scroll_Scroll);
        // 
        // scrollPanel
        // 
        this.scrollPanel.Controls.Add(this.scroll);
        this.scrollPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.scrollPanel.Location = new System.Drawing.Point(0, 386);
        this.scrollPanel.Name = "scrollPanel";
        this.scrollPanel.Size = new System.Drawing.Size(508, 17);
        this.scrollPanel.TabIndex = 25;
        this.scrollPanel.Visible = false;
        // 
        // rightPanel
        // 
        this.rightPanel.AutoSize = true;
        this.rightPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.rightPanel.BackColor = System.Drawing.SystemColors.Control;
        this.rightPanel.Controls.Add(this.viewGroupBox);
        this.rightPanel.Dock = System.Windows.Forms.DockStyle.Right;
        this.rightPanel.Location = new System.Drawing.Point(478, 0);
        this.rightPanel.Name = "rightPanel";
        this.rightPanel.Size = new System.Drawing.Size(206, 403);
        this.rightPanel.TabIndex = 22;
        this.rightPanel.Visible = false;
        // 
        // viewGroupBox
        // 
        this.viewGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.viewGroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.viewGroupBox.Controls.Add(this.optionsTable);
        this.viewGroupBox.Location = new System.Drawing.Point(8, 1);
        this.viewGroupBox.Name = "viewGroupBox";
        this.viewGroupBox.Size = new System.Drawing.Size(191, 201);
        this.viewGroupBox.TabIndex = 19;
        this.viewGroupBox.TabStop = false;
        this.viewGroupBox.Text = "View";
        // 
        // optionsTable
        // 
        this.optionsTable.AutoSize = true;
        this.optionsTable.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.optionsTable.ColumnCount = 1;
        this.optionsTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.optionsTable.Controls.Add(this.onlyLastIterationsRadio, 0, 1);
        this.optionsTable.Controls.Add(this.previousResultRadio, 0, 6);
        this.optionsTable.Controls.Add(this.onlyDoneRadioBox, 0, 3);
        this.optionsTable.Controls.Add(this.autoYZoomCheckBox, 0, 5);
        this.optionsTable.Controls.Add(this.panel1, 0, 2);
        this.optionsTable.Controls.Add(this.allIterationsRadio, 0, 4);
        this.optionsTable.Controls.Add(this.panAndZoomRadio, 0, 0);
        this.optionsTable.Location = new System.Drawing.Point(4, 21);
        this.optionsTable.Margin = new System.Windows.Forms.Padding(0);
        this.optionsTable.Name = "optionsTable";
        this.optionsTable.RowCount = 7;
        this.optionsTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.optionsTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.optionsTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.optionsTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.optionsTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.optionsTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.optionsTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.optionsTable.Size = new System.Drawing.Size(154, 164);
        this.optionsTable.TabIndex = 22;
        // 
        // onlyLastIterationsRadio
        // 
        this.onlyLastIterationsRadio.AutoSize = true;
        this.onlyLastIterationsRadio.Checked = true;
        this.onlyLastIterationsRadio.Location = new System.Drawing.Point(3, 26);
        this.onlyLastIterationsRadio.Name = "onlyLastIterationsRadio";
        this.onlyLastIterationsRadio.Size = new System.Drawing.Size(110, 17);
        this.onlyLastIterationsRadio.TabIndex = 15;
        this.onlyLastIterationsRadio.TabStop = true;
        this.onlyLastIterationsRadio.Text = "Only last iterations";
        this.onlyLastIterationsRadio.UseVisualStyleBackColor = true;
        this.onlyLastIterationsRadio.CheckedChanged += new System.EventHandler(this.viewParameter_Changed);
        // 
        // previousResultRadio
        // 
        this.previousResultRadio.AutoSize = true;
        this.previousResultRadio.Enabled = false;
        this.previousResultRadio.Location = new System.Drawing.Point(3, 144);
        this.previousResultRadio.Name = "previousResultRadio";
        this.previousResultRadio.Size = new System.Drawing.Size(129, 17);
        this.previousResultRadio.TabIndex = 20;
        this.previousResultRadio.Text = "Show previous results";
        this.previousResultRadio.UseVisualStyleBackColor = true;
        this.previousResultRadio.CheckedChanged += new System.EventHandler(this.previousResultRadio_CheckedChanged);
        // 
        // onlyDoneRadioBox
        // 
        this.onlyDoneRadioBox.AutoSize = true;
        this.onlyDoneRadioBox.Location = new System.Drawing.Point(3, 75);
        this.onlyDoneRadioBox.Name = "onlyDoneRadioBox";
        this.onlyDoneRadioBox.Size = new System.Drawing.Size(99, 17);
        this.onlyDoneRadioBox.TabIndex = 24;
        this.onlyDoneRadioBox.Text = "Whole progress";
        this.onlyDoneRadioBox.UseVisualStyleBackColor = true;
        this.onlyDoneRadioBox.CheckedChanged += new System.EventHandler(this.viewParameter_Changed);
        // 
        // autoYZoomCheckBox
        // 
        this.autoYZoomCheckBox.AutoSize = true;
        this.autoYZoomCheckBox.Location = new System.Drawing.Point(3, 121);
        this.autoYZoomCheckBox.Name = "autoYZoomCheckBox";
        this.autoYZoomCheckBox.Size = new System.Drawing.Size(101, 17);
        this.autoYZoomCheckBox.TabIndex = 18;
        this.autoYZoomCheckBox.Text = "Automatic zoom";
        this.autoYZoomCheckBox.UseVisualStyleBackColor = true;
        this.autoYZoomCheckBox.CheckedChanged += new System.EventHandler(this.adjustCheck_CheckedChanged);
        // 
        // panel1
        // 
        this.panel1.Controls.Add(this.visibleEpochsLabel);
        this.panel1.Controls.Add(this.visibleEpochsNumber);
        this.panel1.Location = new System.Drawing.Point(0, 46);
        this.panel1.Margin = new System.Windows.Forms.Padding(0);
        this.panel1.Name = "panel1";
        this.panel1.Size = new System.Drawing.Size(154, 26);
        this.panel1.TabIndex = 23;
        // 
        // visibleEpochsLabel
        // 
        this.visibleEpochsLabel.Location = new System.Drawing.Point(4, 5);
        this.visibleEpochsLabel.Name = "visibleEpochsLabel";
        this.visibleEpochsLabel.Size = new System.Drawing.Size(82, 13);
        this.visibleEpochsLabel.TabIndex = 21;
        this.visibleEpochsLabel.Text = "Count:";
        this.visibleEpochsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        // 
        // visibleEpochsNumber
        // 
        this.visibleEpochsNumber.AutoSize = false;
        this.visibleEpochsNumber.Location = new System.Drawing.Point(92, 3);
        this.visibleEpochsNumber.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
        this.visibleEpochsNumber.Name = "visibleEpochsNumber";
        this.visibleEpochsNumber.Size = new System.Drawing.Size(59, 20);
        this.visibleEpochsNumber.TabIndex = 19;
        this.visibleEpochsNumber.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
        this.visibleEpochsNumber.ValueChanged += new System.EventHandler(this.epochsNumber_ValueChanged);
        // 
        // allIterationsRadio
        // 
        this.allIterationsRadio.AutoSize = true;
        this.allIterationsRadio.Location = new System.Drawing.Point(3, 98);
        this.allIterationsRadio.Name = "allIterationsRadio";
        this.allIterationsRadio.Size = new System.Drawing.Size(81, 17);
        this.allIterationsRadio.TabIndex = 16;
        this.allIterationsRadio.Text = "All iterations";
        this.allIterationsRadio.UseVisualStyleBackColor = true;
        this.allIterationsRadio.CheckedChanged += new System.EventHandler(this.viewParameter_Changed);
        // 
        // panAndZoomRadio
        // 
        this.panAndZoomRadio.AutoSize = true;
        this.panAndZoomRadio.Location = new System.Drawing.Point(3, 3);
        this.panAndZoomRadio.Name = "panAndZoomRadio";
        this.panAndZoomRadio.Size = new System.Drawing.Size(83, 17);
        this.panAndZoomRadio.TabIndex = 25;
        this.panAndZoomRadio.TabStop = true;
        this.panAndZoomRadio.Text = "Pan && Zoom";
        this.panAndZoomRadio.UseVisualStyleBackColor = true;
        this.panAndZoomRadio.CheckedChanged += new System.EventHandler(this.viewParameter_Changed);
        // 
        // linkPanel
        // 
        this.linkPanel.BackColor = System.Drawing.SystemColors.Control;
        this.linkPanel.Controls.Add(this.linkDetails);
        this.linkPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.linkPanel.Location = new System.Drawing.Point(0, 403);
        this.linkPanel.Name = "linkPanel";
        this.linkPanel.Size = new System.Drawing.Size(684, 19);
        this.linkPanel.TabIndex = 23;
        // 
        // linkDetails
        // 
        this.linkDetails.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.linkDetails.AutoEllipsis = true;
        this.linkDetails.Location = new System.Drawing.Point(523, 3);
        this.linkDetails.Name = "linkDetails";
        this.linkDetails.Size = new System.Drawing.Size(152, 13);
        this.linkDetails.TabIndex = 21;
        this.linkDetails.TabStop = true;
        this.linkDetails.Text = "Hide Details";
        this.linkDetails.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        this.linkDetails.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkDetails_LinkClicked);
        // 
        // ProgressChartControl
        // 
        this.AutoSize = true;
        this.BackColor = System.Drawing.Color.White;
        this.Controls.Add(this.chart);
        this.Controls.Add(this.scrollPanel);
        this.Controls.Add(this.rightPanel);
        this.Controls.Add(this.linkPanel);
        this.Margin = new System.Windows.Forms.Padding(0);
        this.Name = "ProgressChartControl";
        this.Size = new System.Drawing.Size(684, 422);
        ((System.ComponentModel.ISupportInitialize)(this.chart)).EndInit();
        this.scrollPanel.ResumeLayout(false);
        this.rightPanel.ResumeLayout(false);
        this.viewGroupBox.ResumeLayout(false);
        this.viewGroupBox.PerformLayout();
        this.optionsTable.ResumeLayout(false);
        this.optionsTable.PerformLayout();
        this.panel1.ResumeLayout(false);
        this.panel1.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.visibleEpochsNumber)).EndInit();
        this.linkPanel.ResumeLayout(false);
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    #endregion

    [System.Diagnostics.DebuggerDisplay("PointD {X} {Y}")]
    internal struct PointD
    {
        public double X { get; set; }
        public double Y { get; set; }

        public PointD(double x, double y)
        {
            this.Y = y;
            this.X = x;
        }
    }

    private class ReducedPath : IDisposable
    {
        public BravaRex.Path Path { get; set; } = new BravaRex.Path();
        public int SourcePointsCount { get; set; }
        public double MinimumX { get; set; }
        public double MaximumX { get; set; }
        public double MinimumY { get; set; }
        public double MaximumY { get; set; }

        public void Dispose()
        {
            Path?.Dispose();
        }
    }
    enum ViewMode
    {
        LastIterations,
        OnlyProgress,
        AllIterations,
        FreeView
    }
 }
