/*
 * Draws one or more histograms as overlaid bar charts, one HistogramSeries per data port. Each
 * series turns its port data into histograms when the data changes and caches each histogram's
 * maximum and minimum. The view takes one shared bin width (channelSize) from the first series
 * that has data. Every bar position, hover index and value lookup is then an offset from
 * BottomAxis.Minimum counted in that width. Mouse movement sets HoveredBar, whose setter
 * invalidates the affected columns; painting then draws the bars, a translucent highlight, two
 * domain ticks and a value strip. When series disagree on bin width or alignment, the ticks, strip
 * and controls are suppressed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WelreVio.Program;
using WelreVio.Data.GarmetraLinq;
using GarmetraLib = Garmetra;
using AvlLib = BravaRex;

namespace WelreVio.Data
{
    /// <summary>
    /// Displays a number of histograms. Each data
    /// series in the chart is a separate histogram.
    /// </summary>
    public class HistogramView : Chart
    {
        /// <summary>
        /// Replaces the default accessibility object so assistive clients can query hovered bars
        /// and per-bar bounds.
        /// </summary>
        protected override AccessibleObject CreateAccessibilityInstance()
        {
            return new HistogramViewAccessibleObject(this);
        }

        #region Types

        /// <summary>
        /// Exposes one series' current histogram to accessibility clients; every property falls
        /// back to null (or 0 for Length) when the item is not a HistogramSeries.
        /// </summary>
        protected class HistogramItemAccessibleObject : ChartItemAccessibleObject
        {
            /// <summary>
            /// The cast yields null rather than throwing when the item is some other chart item,
            /// and each property below checks for that.
            /// </summary>
            private HistogramSeries HistogramSeries
            {
                get
                {
                    return Item as HistogramSeries;
                }
            }

            public float? MaximumX
            {
                get
                {
                    return HistogramSeries == null ? null : HistogramSeries.CurrentXMaximum;
                }
            }

            public float? MaximumY
            {
                get
                {
                    return HistogramSeries == null ? null : HistogramSeries.CurrentYMaximum;
                }
            }

            public float? MinimumX
            {
                get
                {
                    return HistogramSeries == null ? null : HistogramSeries.CurrentXMinimum;
                }
            }

            public float? MinimumY
            {
                get
                {
                    return HistogramSeries == null ? null : HistogramSeries.CurrentYMinimum;
                }
            }

            /// <summary>
            /// Also null when the series has no current histogram, for example an empty list or an
            /// index outside the histogram count.
            /// </summary>
            public float? DomainBegin
            {
                get
                {
                    return HistogramSeries == null || HistogramSeries.CurrentHistogram == null ? null : HistogramSeries.CurrentHistogram.DomainStart;
                }
            }

            public float? DomainEnd
            {
                get
                {
                    return HistogramSeries == null || HistogramSeries.CurrentHistogram == null ? null : HistogramSeries.CurrentHistogram.DomainEnd;
                }
            }

            public float? BinSize
            {
                get
                {
                    return HistogramSeries == null || HistogramSeries.CurrentHistogram == null ? null : HistogramSeries.CurrentHistogram.BinSize;
                }
            }

            public int Length
            {
                get
                {
                    return HistogramSeries == null ? 0 : HistogramSeries.CurrentLength;
                }
            }

            public HistogramItemAccessibleObject(Chart chart, HistogramSeries item)
                : base(chart, item)
            {
            }

            /// <summary>
            /// Returns null for any index outside 0..Size-1 instead of throwing, so callers can
            /// probe past the end.
            /// </summary>
            public double? GetValue(int index)
            {
                return HistogramSeries != null && HistogramSeries.CurrentHistogram != null && HistogramSeries.CurrentHistogram.Size > index && index >= 0 ?
                    HistogramSeries.CurrentHistogram[index] : null;
            }
        }

        /// <summary>
        /// Accessible object for one bar column, addressed by bar index in units of channelSize
        /// from BottomAxis.Minimum.
        /// </summary>
        internal class HistogramBarAccessibleObject : Control.ControlAccessibleObject
        {
            public int Index { get; private set; }

            private HistogramView HistogramView
            {
                get
                {
                    return Owner as HistogramView;
                }
            }

            /// <summary>
            /// The column runs from this bar's left edge to the next bar's left edge and spans the
            /// full chart height, then is converted to screen coordinates.
            /// </summary>
            public override Rectangle Bounds //absolute
            {
                get
                {
                    double barLocation = HistogramView.GetBarLocation(Index);
                    var rect = new RectangleF((float)barLocation, HistogramView.ChartRect.Top, (float)(HistogramView.GetBarLocation(Index + 1) - barLocation), HistogramView.ChartRect.Height);
                    return HistogramView.RectangleToScreen(Rectangle.Round(rect));
                }
            }

            public HistogramBarAccessibleObject(HistogramView view, int index)
                : base(view)
            {
                Index = index;
            }
        }

        internal class HistogramViewAccessibleObject : ChartAccessibleObject
        {
            private HistogramView HistogramView
            {
                get
                {
                    return Owner as HistogramView;
                }
            }

            public HistogramViewAccessibleObject(Chart chart)
                : base(chart)
            {
            }

            /// <summary>
            /// A new object is created on each call; nothing is cached per index.
            /// </summary>
            public ControlAccessibleObject GetBarChild(int index)
            {
                return new HistogramBarAccessibleObject(HistogramView, index);
            }

            /// <summary>
            /// Returns the header and per-series value strings of the hovered bar, or null when
            /// nothing is hovered or no series has a value there; colors are discarded.
            /// </summary>
            public string[] GetHoveredBarInfo()
            {
                string[] names;
                Color[] colors;
                return (HistogramView.HoveredBar != -1
                    && HistogramView.GetBarDetails(HistogramView.HoveredBar, out names, out colors) ? names : null);
            }
        }

        /// <summary>
        /// Holds every histogram read from one port, plus its maximum and minimum in parallel lists
        /// that share the same index.
        /// </summary>
        protected class HistogramSeries : ChartPortItem, ISeriesItem, IChartArrayItem
        {
            /// <summary>
            /// The list is reused across data updates and never shrinks; only the first
            /// histogramCount entries are live.
            /// </summary>
            private AvlLib.SafeList<AvlLib.Histogram> histograms = new AvlLib.SafeList<AvlLib.Histogram>();
            private List<double> histogramMaximas = new List<double>();
            private List<double> histogramMinimas = new List<double>();

            private int histogramCount = 0;
            private int currentIndex;
            /// <summary>
            /// Set in OnDataChanged to true when the port's root type is a list, in which case
            /// CurrentIndex selects the histogram.
            /// </summary>
            private bool arrayMode; //switch histograms (true) or chanels (false)

            #region Properties

            /// <summary>
            /// A series with no current histogram, or one whose histogram is empty, counts as empty
            /// even if the base item has data.
            /// </summary>
            public override bool IsEmpty
            {
                get
                {
                    return base.IsEmpty || CurrentHistogram == null || CurrentHistogram.Empty;
                }
            }

            public int Size
            {
                get
                {
                    return histogramCount;
                }
            }

            public int CurrentIndex
            {
                get
                {
                    return currentIndex;
                }
                set
                {
                    currentIndex = value;
                }
            }

            public bool InArrayMode
            {
                get
                {
                    return arrayMode;
                }
                set
                {
                }
            }

            public bool CanSwitchArrayMode
            {
                get
                {
                    return false;
                }
            }

            /// <summary>
            /// In array mode an out-of-range currentIndex gives null rather than an exception;
            /// outside array mode the first histogram is always used, whatever currentIndex holds.
            /// </summary>
            internal AvlLib.Histogram CurrentHistogram
            {
                get
                {
                    if (arrayMode)
                    {
                        return currentIndex >= 0 && currentIndex < histogramCount ? histograms[currentIndex] : null;
                    }
                    else
                    {
                        return histogramCount > 0 ? histograms[0] : null;
                    }
                }
            }

            public float CurrentYMaximum
            {
                get
                {
                    // Indexed like CurrentHistogram: element 0 when not in array mode.
                    return CurrentHistogram == null ? 0.0f : (float)histogramMaximas[arrayMode ? currentIndex : 0];
                }
            }

            /// <summary>
            /// Same indexing rule as CurrentYMaximum; 0 when there is no current histogram.
            /// </summary>
            public float CurrentYMinimum
            {
                get
                {
                    return CurrentHistogram == null ? 0.0f : (float)histogramMinimas[arrayMode ? currentIndex : 0];
                }
            }

            /// <summary>
            /// The X range is the histogram's domain, so bars start at DomainStart and the last bar
            /// is clipped at DomainEnd.
            /// </summary>
            public float CurrentXMaximum
            {
                get
                {
                    return CurrentHistogram == null ? 0.0f : CurrentHistogram.DomainEnd;
                }
            }

            public float CurrentXMinimum
            {
                get
                {
                    return CurrentHistogram == null ? 0.0f : CurrentHistogram.DomainStart;
                }
            }

            public int CurrentLength
            {
                get
                {
                    return CurrentHistogram == null ? 0 : CurrentHistogram.Size;
                }
            }

            public float ChannelSize
            {
                get
                {
                    return CurrentHistogram.BinSize;
                }
            }

            #endregion Properties

            public HistogramSeries(Chart chart, InstancedPort port)
                : base(chart, port)
            {

            }

            /// <summary>
            /// Walks only elements whose type is Histogram and overwrites slots from index 0
            /// upward. Example: a previous update with 5 histograms followed by one with 3 leaves
            /// slots 3 and 4 in the lists but ignored, because histogramCount becomes 3.
            /// </summary>
            protected override void OnDataChanged()
            {
                int index = 0;
                foreach (var histogramData in Data.Elements(d=>d.TypeName == "Histogram"))
                {
                    SetHistogram(index, histogramData);
                    index++;
                }
                histogramCount = index;

                // Computed after the histograms are loaded, so CurrentHistogram reflects both the
                // new count and the new mode from here on.
                arrayMode = Data != null && Data.Type.GetNotNillableRootKind() == Garmetra.TypeKind.LIST;
            }

            /// <summary>
            /// Null or nil data becomes an empty histogram with max and min 0, so indexes stay
            /// aligned with the data elements.
            /// </summary>
            private void SetHistogram(int index, Garmetra.Data h)
            {
                AvlLib.Histogram histogram;
                double max = 0.0d;
                double min = 0.0d;
                if (h != null && !h.IsNil)
                {
                    histogram = AvlLib.Garmetra.Convert.ToHistogram(h, true);

                    // Extremes use linear interpolation; an empty histogram keeps max and min at
                    // 0.
                    if (!histogram.Empty)
                    {
                        int bin;
                        float value;
                        BravaRexKit.AVL.HistogramMaximum(histogram, AvlLib.HistogramInterpolationMethod.Linear, out bin, out value, out max);
                        BravaRexKit.AVL.HistogramMinimum(histogram, AvlLib.HistogramInterpolationMethod.Linear, out bin, out value, out min);
                    }
                }
                else
                {
                    histogram = new AvlLib.Histogram();
                }

                // Appends when the slot does not exist yet, otherwise replaces in place, keeping
                // the three lists the same length.
                if (index >= histograms.Count)
                {
                    histograms.Add(histogram);
                    histogramMaximas.Add(max);
                    histogramMinimas.Add(min);
                }
                else
                {
                    histograms[index] = histogram;
                    histogramMaximas[index] = max;
                    histogramMinimas[index] = min;
                }
            }

            public override ChartItemAccessibleObject CreateAccessibleObject()
            {
                return new HistogramItemAccessibleObject(Chart, this);
            }

            public override void Dispose()
            {
                if (histograms != null)
                    histograms.Dispose();
            }
        }

        #endregion Types

        /// <summary>
        /// Histogram ports up to array rank 2 are the main use of this view. The listed scalar and
        /// profile types up to rank 1 are accepted only when chosen explicitly. Invalid or generic
        /// types, and all other types, are not supported.
        /// </summary>
        public static PortSupportType GetPortSupportLevel(Port port)
        {
            if (!port.DataType.IsValid || port.DataType.IsGeneric)
                return PortSupportType.None;
            string typeName = port.DataType.GetCoreTypeName();
            if (port.DataType.ArrayRank <= 2 && typeName == "Histogram")
            {
                return PortSupportType.Main;
            }
            else if (port.DataType.ArrayRank <= 1)
            {
                switch (typeName)
                {
                    case "Integer":
                    case "Real":
                    case "ProfileSection":
                    case "ProfileStripe":
                    case "ProfileEdge":
                    case "ProfileRidge":
                    case "Range":
                    case "Interval":
                    case "Extremum1D":
                        return PortSupportType.ExplicitOnly;
                }
            }
            return PortSupportType.None;
        }

        /// <summary>
        /// Registers the view's tools once per type; the first entry of Tools becomes the initially
        /// selected tool.
        /// </summary>
        static HistogramView()
        {
            DataViewToolset<HistogramView>.Instance.RegisterTool(new PanTool());
            DataViewToolset<HistogramView>.Instance.RegisterTool(new ZoomTool());
            DataViewToolset<HistogramView>.Instance.RegisterTool(new WindowFitter());
            DataViewToolset<HistogramView>.Instance.RegisterTool(new OriginalViewFitter());
            DataViewToolset<HistogramView>.Instance.RegisterTool(new ViewInfoOptionTool());
            DataViewToolset<HistogramView>.Instance.RegisterTool(new ViewColorSynchronizationOptionTool());
            DataViewToolset<HistogramView>.Instance.CurrentTool = DataViewToolset<HistogramView>.Instance.Tools.First();
        }

        internal override IDataViewToolset Toolset
        {
            get
            {
                return DataViewToolset<HistogramView>.Instance;
            }
        }

        #region Properties

        /// <summary>
        /// Compares bin sizes by exact float equality against the shared channelSize; series
        /// without a current histogram are ignored, and fewer than two series always pass.
        /// </summary>
        private bool HasConsistentChannels
        {
            get
            {
                return SeriesCount < 2 || Series.OfType<HistogramSeries>().All(hs => hs.CurrentHistogram == null || hs.CurrentHistogram.BinSize == channelSize);
            }
        }

        /// <summary>
        /// Checks that every non-empty series starts on the same bin grid, working in thousandths
        /// so that float starts compare as integers. Example: bin size 0.5 gives divisor 500; a
        /// start of 1.25 gives 1250 % 500 = 250, and a start of -0.25 gives ((-250 % 500) + 500) %
        /// 500 = 250, so the two align. The double modulo keeps negative starts in 0..divisor-1.
        /// </summary>
        private bool HasConsistentOverlapping
        {
            get
            {
                if (SeriesCount > 0)
                {
                    int firstIndex = 0;
                    int currentIntegerPart = 0;
                    foreach (var hs in Series.OfType<HistogramSeries>())
                    {
                        // Bin sizes with magnitude 0.001 or below are skipped, since their divisor
                        // would be zero.
                        if (!hs.IsEmpty && hs.CurrentHistogram != null && Math.Abs(hs.CurrentHistogram.BinSize) > 0.001f)
                        {
                            var divisor = Math.Abs((int)(hs.CurrentHistogram.BinSize * 1000));
                            var newIntegerPart = ((int)(hs.CurrentXMinimum * 1000) % divisor + divisor) % divisor;
                            // The first qualifying series sets the reference offset; firstIndex
                            // counts qualifying series, not series positions.
                            if (firstIndex == 0)
                            {
                                currentIntegerPart = newIntegerPart;
                            }
                            else
                            {
                                if (currentIntegerPart != newIntegerPart)
                                    return false;
                            }
                            firstIndex++;
                        }
                    }
                }
                return true;
            }
        }

        private bool IsDataConsistent
        {
            get
            {
                return HasConsistentChannels && HasConsistentOverlapping;
            }
        }

        /// <summary>
        /// The setter only acts on a real change, so repeated mouse moves over the same bar cause
        /// no repaint.
        /// </summary>
        private int HoveredBar
        {
            get
            {
                return hoveredBar;
            }
            set
            {
                if (hoveredBar != value)
                {
                    var previousHoveredBar = hoveredBar;
                    hoveredBar = value;
                    OnHoveredBarChanged(previousHoveredBar);
                }
            }
        }

        /// <summary>
        /// Controls are hidden when there is nothing to show or when the series cannot share one
        /// bar grid.
        /// </summary>
        protected override bool CanShowControls
        {
            get
            {
                return !IsDataEmpty && IsDataConsistent;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// The bottom axis is hidden because OnPaint draws its own domain ticks and value strip
        /// beneath the chart.
        /// </summary>
        protected override void InitializeAxes()
        {
            LeftAxis.Font = Font;
            LeftAxis.Options = ChartAxisOptions.CrossAsUnit | ChartAxisOptions.UnitVisible |
                                        ChartAxisOptions.LabelVisible | ChartAxisOptions.AutomaticLabelMinimum | ChartAxisOptions.AutomaticLabelMaximum;
            LeftAxis.Visible = true;

            BottomAxis.Font = Font;
            BottomAxis.Options = ChartAxisOptions.ColumnSeries;
            BottomAxis.Unit = 1.0d;
            BottomAxis.Visible = false;
        }

        protected override Chart.ISeriesItem CreateItem(InstancedPort port)
        {
            return new HistogramSeries(this, port);
        }

        /// <summary>
        /// Shared bin width used to turn bar indexes into axis values; it keeps 1.0 until some
        /// series supplies a bin size.
        /// </summary>
        private float channelSize = 1.0f;

        /// <summary>
        /// Example: with Minimum 0 and channelSize 0.5, channel 4 maps to axis value 2.0, then to
        /// screen X offset by the chart's left edge.
        /// </summary>
        private double GetBarLocation(int channel)
        {
            return BottomAxis.AxisToScreen(BottomAxis.Minimum + channel * channelSize) + ChartRect.Left;
        }

        /// <summary>
        /// Shifts drawing by the horizontal scroll offset only, since the view scrolls along X.
        /// </summary>
        protected override void OnPaintSeries(PaintEventArgs e)
        {
            e.Graphics.TranslateTransform(-AutoScrollPosition.X, 0.0f);

            double left;
            double right;
            // Screen Y of value 0, used as the common baseline for every bar.
            int zero = (int)LeftAxis.AxisToScreen(0) + ChartRect.Top;

            RectangleF hoveredBarRect = Rectangle.Empty;
            RectangleF barRect = Rectangle.Empty;
            foreach (HistogramSeries hs in Series)
            {
                if (hs.CurrentHistogram != null)
                {
                    // With editor color synchronization on and a labeled port, the series takes
                    // its pinned color and does not advance the shared color sequence.
                    var colorsSynchronization = DRAMEVANSettings.Instance.Options.PreviewsSettings.SynchronizeWithEditorColors && DataSourceHelper.HasLabel(hs.Port.OriginalPort, out var labeledPort);
                    // Hidden series still advance the color sequence, so visible series keep the
                    // same colors as when all are shown.
                    if (!hs.Visible)
                    {
                        if (!colorsSynchronization)
                        {
                            ColorSource.MoveToNextColor();
                        }
                        continue;
                    }

                    ColorSource.ResetToCurrent();
                    if (colorsSynchronization)
                    {
                        var synchronizedColorIndex = ColorSource.GetPinnedColorIndex(hs.Port.OriginalPort);
                        if (synchronizedColorIndex != null)
                        {
                            ColorSource.SetCurrentColor(ColorSource.GetColorByIndex(synchronizedColorIndex.Value));
                        }
                    }

                    // With more than one series, colors are made translucent (alpha 140) so
                    // overlapping bars stay visible.
                    if (SeriesCount > 1)
                    {
                        ColorSource.SetCurrentColor(Color.FromArgb(140, ColorSource.Color));
                    }

                    right = BottomAxis.AxisToScreen(hs.CurrentXMinimum) + ChartRect.Left;
                    // Global bar index of this series' first bin. Example: XMinimum 2.0, axis
                    // Minimum 0 and channelSize 0.5 give bar 4, which is compared with hoveredBar
                    // below.
                    int bar = (int)Math.Round((hs.CurrentXMinimum - BottomAxis.Minimum) / channelSize);
                    for (int i = 0; i < hs.CurrentHistogram.Size; i++, bar++)
                    {
                        left = right;
                        // The last bin is clamped to DomainEnd, so a domain that is not a whole
                        // number of bins yields a narrower final bar.
                        float histogramClampedRightEndpoint = Math.Min(hs.CurrentXMaximum, hs.CurrentXMinimum + (i + 1) * hs.CurrentHistogram.BinSize);
                        right = BottomAxis.AxisToScreen(histogramClampedRightEndpoint) + ChartRect.Left;

                        // Bars that end before the visible or clip area are skipped, and the loop
                        // stops at the first bar starting past it, since bars advance rightward.
                        if (right < ChartRect.Left + AutoScrollPosition.X)
                            continue;
                        if (right < e.Graphics.ClipBounds.Left)
                            continue;
                        if (left > ChartRect.Right + AutoScrollPosition.X)
                            break;
                        if (left > e.Graphics.ClipBounds.Right)
                            break;

                        barRect = RectangleF.FromLTRB((float)left, ChartRect.Bottom, (float)right, ChartRect.Bottom);
                        if (hs.CurrentHistogram != null)
                        {
                            double histogramBinValue = hs.CurrentHistogram[i];
                            // Height is the pixel distance from the zero baseline to the bin
                            // value's screen Y, and the top is placed that far above the baseline.
                            barRect.Height = (float)(zero - LeftAxis.AxisToScreen(histogramBinValue) - ChartRect.Top);
                            barRect.Y = zero - barRect.Height;
                        }

                        //DataView has an AutoScrollMinSize, which causes drawing issues for large numbers
                        if (Math.Abs(barRect.Width) > 1e6 || Math.Abs(barRect.Height) > 1e6)
                            continue;
                        e.Graphics.FillRectangle(ColorSource.Brush, barRect.Left, barRect.Top, (float)Math.Ceiling(barRect.Width), barRect.Height);
                        // Bars 3 pixels wide or less get no outline, so the black border does not
                        // cover the fill.
                        if (barRect.Width > 3)
                        {
                            e.Graphics.DrawRectangle(Pens.Black, barRect.Left, barRect.Top, (float)Math.Ceiling(barRect.Width), barRect.Height);
                        }

                        // The first series that matches sets the highlight inset by one pixel.
                        // Later series widen it to the rightmost edge and raise it to the tallest
                        // top, so the highlight covers every series' bar at that index.
                        if (hoveredBar == bar)
                        {
                            if (hoveredBarRect.IsEmpty)
                            {
                                hoveredBarRect = barRect;
                                hoveredBarRect.Y++;
                                hoveredBarRect.Height--;
                                hoveredBarRect.X++;
                                if (hoveredBarRect.Width > 1)
                                    hoveredBarRect.Width--;
                            }
                            else
                            {
                                hoveredBarRect = RectangleF.FromLTRB(barRect.Left + 1, Math.Min(hoveredBarRect.Top, barRect.Top + 1), Math.Max(barRect.Right, hoveredBarRect.Right), barRect.Bottom);
                            }
                        }
                    }
                    if (!colorsSynchronization) 
                    { 
                        ColorSource.MoveToNextColor();
                    }
                }
            }
            // The translucent white overlay is painted after all series, so it sits on top of
            // every bar in the hovered column.
            if (!hoveredBarRect.IsEmpty)
            {
                using (SolidBrush br = new SolidBrush(Color.FromArgb(128, Color.White)))
                {
                    e.Graphics.FillRectangle(br, hoveredBarRect);
                }
            }
        }

        protected override string GetInfo()
        {
            if (!IsDataConsistent)
                return ZENLEVIO.Common.Translator.Tr("Inconsistent histograms.");

            return base.GetInfo();
        }

        /// <summary>
        /// The overlays below draw on top of the base painting; they are skipped for inconsistent
        /// data, and for a near-zero channelSize, which would break the divisions.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!IsDataConsistent)
                return;
            if (IsEmpty || IsDataEmpty || Math.Abs(channelSize) < 0.001f || Series.OfType<HistogramSeries>().All(hs => hs.CurrentHistogram == null))
                return;

            // Left tick snaps to the first bar boundary at or after the scrolled left edge.
            // Example: left edge at 1.3, Minimum 0, channelSize 0.5 gives ceil(2.6) = 3, so the
            // tick lands at 1.5.
            double minBound = Math.Ceiling((BottomAxis.ScreenToAxis(AutoScrollPosition.X) - BottomAxis.Minimum) / channelSize) * channelSize + BottomAxis.Minimum;
            DrawDomainTick(minBound, e);
            // unifiedIndex is measured from BottomAxis.Minimum, so Minimum is added back before it
            // is compared to the absolute Maximum; the snapped branch adds Minimum back.
            double unifiedIndex = BottomAxis.ScreenToAxis(AutoScrollPosition.X + ChartRect.Width) - BottomAxis.Minimum;
            if (unifiedIndex + BottomAxis.Minimum > BottomAxis.Maximum)
            {
                unifiedIndex = BottomAxis.Maximum;
            }
            else
                unifiedIndex = Math.Floor(unifiedIndex / channelSize) * channelSize + BottomAxis.Minimum;
            DrawDomainTick(unifiedIndex, e);

            // The value strip is drawn last so it overlays the ticks below the hovered bar.
            DrawValuesRect(e);
        }

        /// <summary>
        /// Builds a header with the bar's half-open range followed by one formatted value per
        /// series that has a current histogram, with a parallel array of text colors. Returns false
        /// for no hover, no series, a bar outside the data range or no series with data.
        /// </summary>
        private bool GetBarDetails(int index, out string[] infoPieces, out Color[] colors)
        {
            infoPieces = null;
            colors = null;
            if (index == -1 || SeriesCount == 0)
                return false;
            var unifiedIndex = BottomAxis.DataMinimum + index * channelSize;
            if (unifiedIndex >= BottomAxis.DataMinimum && unifiedIndex < BottomAxis.DataMaximum)
            {
                infoPieces = new string[SeriesCount + 1];
                colors = new Color[SeriesCount + 1];

                // The upper bound is clamped to DataMaximum, so the last bar shows its true end
                // rather than a full bin width.
                infoPieces[0] = string.Format($"<{unifiedIndex:#0.##} - {Math.Min(unifiedIndex + channelSize, BottomAxis.DataMaximum):#0.##}): ");
                colors[0] = Color.White;

                int piece = 0;
                ResetColor();
                foreach (HistogramSeries hs in this.Series)
                {
                    var colorsSynchronization = DRAMEVANSettings.Instance.Options.PreviewsSettings.SynchronizeWithEditorColors && DataSourceHelper.HasLabel(hs.Port.OriginalPort, out var labeledPort);
                    if (hs.CurrentHistogram != null)
                    {
                        if (colorsSynchronization)
                        {
                            var synchronizedColorIndex = ColorSource.GetPinnedColorIndex(hs.Port.OriginalPort);
                            if (synchronizedColorIndex != null)
                            {
                                ColorSource.SetCurrentColor(ColorSource.GetColorByIndex(synchronizedColorIndex.Value));
                            }
                        }
                        else
                        {
                            ColorSource.ResetToCurrent();
                        }
                        // Converts the global bar index to this series' own bin index. Example:
                        // index 6, XMinimum 2, Minimum 0, channelSize 0.5 give idx = round(6 - 4)
                        // = 2; an idx outside the series reports 0.
                        int idx = (int)Math.Round(index - (hs.CurrentXMinimum - BottomAxis.Minimum) / channelSize);
                        var value = GarmetraLib.Formatter.Format((idx < 0 || idx >= hs.CurrentLength) ? 0 : hs.CurrentHistogram[idx]);
                        // A comma separator is added unless this is the slot for the last series
                        // position.
                        infoPieces[piece + 1] = string.Format($"{value}{(piece < (SeriesCount - 1) ? ", " : "")}");
                        colors[piece + 1] = ColorSource.Color;
                        piece++;
                        if (!colorsSynchronization)
                        {
                            ColorSource.MoveToNextColor();
                        }
                    }
                }
                return piece > 0;
            }
            return false;
        }

        /// <summary>
        /// Lays out the hovered bar's details as coloured text segments in a black box placed in
        /// the axis strip under the chart.
        /// </summary>
        private void DrawValuesRect(PaintEventArgs e)
        {
            if (hoveredBar != -1)
            {
                string[] pieces;
                Color[] colors;
                if (GetBarDetails(hoveredBar, out pieces, out colors))
                {
                    int[] pieceSizes = new int[pieces.Length];
                    // The starting 10 pixels give 5 pixels of padding on each side, matching the
                    // 5-pixel offset before the first segment.
                    int rectWidth = 10;
                    for (int i = 0; i < pieces.Length; i++)
                    {
                        pieceSizes[i] = TextRenderer.MeasureText(MeasurementGraphics, pieces[i], Font, Size.Empty, TextFormatFlags.NoPrefix).Width;
                        rectWidth += pieceSizes[i];
                    }

                    double left = BottomAxis.AxisToScreen(hoveredBar * channelSize + BottomAxis.Minimum) - AutoScrollPosition.X;
                    // Centres the box under the hovered bar; if it would pass the plotted data
                    // edge, it centres between the bar and that edge instead.
                    Rectangle infoRect = new Rectangle(ChartRect.Left + (int)(left + BottomAxis.UnitWidth / 2 - rectWidth / 2), ChartRect.Bottom, rectWidth, BottomAxis.BoundingRect.Height);
                    if (infoRect.Right > BottomAxis.PlottedDataSize)
                    {
                        infoRect.X = ChartRect.Left + (int)(left + Math.Abs(left - BottomAxis.PlottedDataSize) / 2 - rectWidth / 2);
                    }
                    // Finally clamps the box inside the chart horizontally, with the left edge
                    // taking priority.
                    if (infoRect.X < ChartRect.Left)
                    {
                        infoRect.X = ChartRect.Left;
                    }
                    else if (infoRect.Right > ChartRect.Right)
                    {
                        infoRect.X = ChartRect.Right - infoRect.Width;
                    }
                    e.Graphics.FillRectangle(Brushes.Black, infoRect);
                    e.Graphics.DrawRectangle(Pens.White, infoRect);

                    Rectangle valuesRect = infoRect;
                    valuesRect.X += 5;
                    for (int i = 0; i < pieces.Length; i++)
                    {
                        valuesRect.Width = pieceSizes[i];
                        var color = colors[i];
                        TextRenderer.DrawText(e.Graphics, pieces[i], Font, valuesRect, color, Color.Transparent, TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter
                            | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.NoPadding);
                        // Segments are drawn side by side at their measured widths, each in its
                        // series color.
                        valuesRect.X += valuesRect.Width;
                    }
                }
            }
        }

        /// <summary>
        /// Clamps the value into the axis range and draws a 3-pixel white tick with a centred label
        /// below the chart.
        /// </summary>
        private void DrawDomainTick(double value, PaintEventArgs e)
        {
            if (value < BottomAxis.Minimum)
            {
                value = BottomAxis.Minimum;
            }
            else if (value > BottomAxis.Maximum)
            {
                value = BottomAxis.Maximum;
            }

            int location = ChartRect.Left + (int)BottomAxis.AxisToScreen(value) - AutoScrollPosition.X;
            // Fractional values show three decimals and whole values none; for example, 2.5 prints
            // as "2.500" and 3 as "3".
            string txt = Math.Abs(value - (int)value) > 0.0001 ? value.ToString("0.000") : value.ToString("0");
            int rectWidth = TextRenderer.MeasureText(e.Graphics, txt, Font, Size.Empty, TextFormatFlags.NoPrefix).Width;
            Rectangle tickRect = new Rectangle(location - rectWidth / 2, ChartRect.Bottom + 3, rectWidth, BottomAxis.BoundingRect.Height);
            // The graphics transform offset is added before testing against the chart edges, so
            // the label stays inside the chart after the scroll translation.
            if (tickRect.Left + e.Graphics.Transform.OffsetX < ChartRect.Left)
            {
                tickRect.X = ChartRect.X - (int)e.Graphics.Transform.OffsetX;
            }
            else if (tickRect.Right + e.Graphics.Transform.OffsetX > ChartRect.Right)
            {
                tickRect.X = ChartRect.Right - rectWidth - (int)e.Graphics.Transform.OffsetX;
            }
            e.Graphics.DrawLine(Pens.White, location, ChartRect.Bottom, location, ChartRect.Bottom + 3);

            TextRenderer.DrawText(e.Graphics, txt, Font, tickRect, Color.White, Color.Transparent, TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix
                | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform);
        }

        #region Mouse and key handlers

        /// <summary>
        /// -1 means no bar is hovered; any other value is a global bar index counted from
        /// BottomAxis.Minimum.
        /// </summary>
        private int hoveredBar = -1;

        public override PortSupportType GetViewPortSupportLevel(InstancedPort port)
        {
            return HistogramView.GetPortSupportLevel(port.OriginalPort);
        }

        /// <summary>
        /// Clearing the hover invalidates the old highlight and value strip before the base
        /// handling runs.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            HoveredBar = -1;
            base.OnMouseLeave(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // A near-zero channelSize would make the bar index division blow up, so hovering is
            // ignored.
            if (IsDataEmpty || Math.Abs(channelSize) < 0.001f)
                return;

            if (e.Location.X >= ChartRect.Left && e.Location.X <= ChartRect.Right)
            {
                // Maps the pointer to an axis value relative to the left axis and the scroll
                // offset. Example: 3.2 with Minimum 0 and channelSize 0.5 gives bar floor(6.4) =
                // 6.
                var neededLocation = BottomAxis.ScreenToAxis(e.Location.X - LeftAxis.Location.X + AutoScrollPosition.X);
                if (neededLocation <= BottomAxis.Maximum)
                {
                    HoveredBar = (int)Math.Floor((neededLocation - BottomAxis.Minimum) / channelSize);
                    return;
                }
            }
            HoveredBar = -1;
        }

        /// <summary>
        /// Invalidates the old and new bar columns, rounded outward to whole pixels, and the axis
        /// strip where the value box is drawn.
        /// </summary>
        private void OnHoveredBarChanged(int previousValue)
        {
            if (previousValue != -1)
            {
                Invalidate(Rectangle.FromLTRB(ChartRect.Left + (int)Math.Floor(BottomAxis.AxisToScreen(previousValue * channelSize + BottomAxis.Minimum)) - AutoScrollPosition.X,
                    ChartRect.Top,
                    ChartRect.Left + (int)Math.Ceiling(BottomAxis.AxisToScreen((previousValue + 1) * channelSize + BottomAxis.Minimum)) - AutoScrollPosition.X,
                    ChartRect.Bottom));
            }
            if (hoveredBar != -1)
            {
                Invalidate(Rectangle.FromLTRB(ChartRect.Left + (int)Math.Floor(BottomAxis.AxisToScreen(hoveredBar * channelSize + BottomAxis.Minimum)) - AutoScrollPosition.X,
                    ChartRect.Top,
                    ChartRect.Left + (int)Math.Ceiling(BottomAxis.AxisToScreen((hoveredBar + 1) * channelSize + BottomAxis.Minimum)) - AutoScrollPosition.X,
                    ChartRect.Bottom));
            }
            if (hoveredBar != previousValue)
            {
                Invalidate(new Rectangle(ChartRect.Left, ChartRect.Bottom + 1, ChartRect.Width + 1, BottomAxis.BoundingRect.Height));
            }
        }

        #endregion

        /// <summary>
        /// Recomputes the bin width before updating controls, because CanShowControls depends on
        /// consistency checks that read channelSize.
        /// </summary>
        public override bool UpdateData(Func<InstancedPort, bool> predicate)
        {
            var res = base.UpdateData(predicate);
            UpdateChannelSize();
            UpdateControls();
            return res;
        }

        /// <summary>
        /// A new port may be the first to carry data, so the shared bin width is refreshed.
        /// </summary>
        protected override void OnPortAdded(PortModifiedEventArgs e)
        {
            base.OnPortAdded(e);
            UpdateChannelSize();
        }

        /// <summary>
        /// Takes the bin size from the first series with a non-empty current histogram, keeping the
        /// previous value when none has data. Example: channelSize 0.5 sets MaxValueCountPerUnit to
        /// 1, and 4.0 sets it to 4.
        /// </summary>
        private void UpdateChannelSize()
        {
            var firstHistogram = Series.OfType<HistogramSeries>().FirstOrDefault(s => s.CurrentLength > 0);
            if (firstHistogram != null && firstHistogram.CurrentHistogram != null)
            {
                channelSize = firstHistogram.CurrentHistogram.BinSize;
            }
            BottomAxis.MaxValueCountPerUnit = Math.Max(1, (int)Math.Floor(channelSize));
        }

        #endregion Methods
    }
}
