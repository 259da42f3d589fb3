/*
 * Renders execution-time statistics as a self-painted panel with three parts: a text header, a
 * stacked bar chart and a legend with aligned columns. The header shows program-wide shares and
 * times for the current macro. Callers pass program totals through SetProgramExecutionTime and
 * per-item data through UpdateData, which rebuilds the sorted StatValue list and the totals,
 * resizes the control and invalidates it. Every OnPaint rebuilds the _layout list of hit
 * rectangles. OnMouseMove hit-tests _layout to set selectedElement, which the paint highlights and
 * a 250 ms one-shot timer turns into a tooltip via GetToolTip. The accessibility objects expose
 * the same _layout entries, so they reflect the last paint.
 */
using TallaRo.Colors;
using TallaRo.Controls;
using WelreVio.Execution;
using WelreVio.Program;
using ZENLEVIO.Common;
using ItemStatistics = ZENLEVIO.Forms.StatisticsForm.ItemStatistics;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace ZENLEVIO.Controls
{
    public sealed class StatisticsControl : UserControl
    {
        public StatisticsControl()
        {
            // Transparent back color needs SupportsTransparentBackColor before BackColor is set;
            // double buffering matters because the whole control repaints on every hover change.
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = Color.Transparent;
            // InitializeComponent runs next and replaces this with 255×400; after that only
            // UpdateWidth grows the width.
            MinimumSize = new Size(100, 400);
            InitializeComponent();
            // The tooltip and the timer are added to components, so disposing components in
            // Dispose disposes them too.
            toolTip = new ToolTip(components);
            toolTip.AutomaticDelay = 0;
            timer = new Timer(components)
            {
                Interval = 250,
            };

            // The bold font is captured from Font at construction time and disposed in Dispose.
            boldFont = new Font(Font, FontStyle.Bold);

            // The timer is one-shot. toolTip.Tag remembers the element whose tooltip was last
            // handled, so a tooltip is shown only when the hovered element differs from it. When
            // the selection became null, the first tick resets Tag to null without showing
            // anything.
            timer.Tick += (s, a) =>
            {
                timer.Stop();
                if (toolTip.Tag != selectedElement)
                {
                    toolTip.Tag = selectedElement;
                    if (selectedElement != null)
                    {
                        // The tooltip is placed 15 px right of and below the cursor, in client
                        // coordinates.
                        Point mousePos = PointToClient(Control.MousePosition);
                        var toolTipText = GetToolTip(selectedElement);
                        // Element types without a case in GetToolTip, such as the bold labels,
                        // produce an empty string, and no tooltip appears.
                        if (!string.IsNullOrEmpty(toolTipText))
                        {
                            toolTip.Show(toolTipText, this, new Point(mousePos.X + 15, mousePos.Y + 15));
                        }
                    }
                }
                else if (toolTip.Tag == null)
                {
                    toolTip.Hide(this);
                }
            };
        }

        /// <summary>
        /// Maps the Type strings assigned in DrawTopStatistics and OnPaint to explanatory text. For
        /// "filter" elements it also formats the StatValue's timings; unknown types return an empty
        /// string.
        /// </summary>
        private string GetToolTip(LayoutElement selectedElement)
        {
            StringBuilder sb = new StringBuilder();
            var type = selectedElement.Type;

            switch (type)
            {
                case "times":
                    sb.AppendLine(Translator.Tr("Percentage time of execution of current elements:"));
                    sb.AppendLine(Translator.Tr("Native Filters - time of execution of filter."));
                    sb.AppendLine(Translator.Tr("Data Transfers - time of communication of WelreVio with execution engine."));
                    sb.AppendLine(Translator.Tr("HMI - time spent for updating HMI."));
                    sb.AppendLine(Translator.Tr("GUI - time of synchronization WelreVio graphical execution (e.g. updating previews, animations and refreshing callstack)."));
                    sb.AppendLine(Translator.Tr("Other - Miscellaneous times like data buffering, OS interrupts etc."));
                    sb.AppendLine();
                    sb.AppendLine(Translator.Tr("NOTICE: Percentage values are computed based on time spent in main worker macrofilter. Times of other workers are ignored."));
                    break;
                case "total_times":
                    sb.AppendLine(Translator.Tr("Total program execution time is measured from program start to program end."));
                    break;
                case "average_iteration":
                    sb.AppendLine(Translator.Tr("Average time of filter execution in ACQUIRE and PROCESS sections."));
                    break;
                case "filter":
                    // For "filter" elements, Parameter is the StatValue set on chart bars, legend
                    // bars and legend column labels alike.
                    StatValue val = selectedElement.Parameter as StatValue;
                    // The synthetic "Other" entry (Index -1) has no ItemStatistics, so only its
                    // value can be shown, and it must be handled before Statistics is read.
                    if (val.IsOtherBlock)
                    {
                        sb.AppendLine(Translator.Tr("Execution times of block inputs, block outputs and internal registers."));
                        sb.AppendLine(Translator.Tr("AVG: {0:0.000}ms", val.Value));
                        sb.AppendLine();

                        // Share of the chart total, for example 2 ms out of 40 ms prints "Total
                        // 5.00%".
                        sb.AppendFormat("Total {0:0.00}%", 100.0 * val.Value / _totalFilterExecutionTime);
                        break;
                    }

                    sb.AppendLine(Translator.Tr("{0}.", val.Statistics.Instance.FullLocationDescription));

                    // Disabled items show only their location line.
                    bool disabled = val.Disabled;
                    if (!disabled)
                    {
                        // Statistics Min and Max are in seconds and are scaled to ms here, while
                        // Value is already in ms. For Initialize or Finalize items, Min is shown
                        // as their time and Value is their per-iteration amortized share.
                        if (!val.IsSpecialSection)
                        {
                            sb.AppendLine();
                            sb.AppendFormat("AVG {0:0.000} ms", val.Value);
                            sb.AppendLine();
                            sb.AppendFormat("MIN {0:0.000} ms", val.Statistics.Statistics.Min * 1000f);
                            sb.AppendLine();
                            sb.AppendFormat("MAX {0:0.000} ms", val.Statistics.Statistics.Max * 1000f);
                            sb.AppendLine();
                        }
                        else
                        {
                            sb.AppendLine();
                            sb.AppendFormat("TIME {0:0.000} ms", val.Statistics.Statistics.Min * 1000f);
                            sb.AppendLine();
                            sb.AppendFormat(" AVG (Amortized) {0:0.000} ms", val.Value);
                            sb.AppendLine();
                        }

                        sb.AppendLine();
                        sb.AppendFormat("Total {0:0.00}%", 100.0 * val.Value / _totalFilterExecutionTime);
                    }
                    break;
                case "hmi_inputs":
                    sb.AppendLine(Translator.Tr("Time spent for setting HMI inputs. It contains data transfer and types conversion times."));
                    break;
                case "hmi_outputs":
                    sb.AppendLine(Translator.Tr("Time spent for settings HMI outputs. It contains data transfer and types conversion times."));
                    break;
                case "initialize_time":
                    sb.AppendLine(Translator.Tr("Sum of execution times of all filters in INITIALIZE section."));
                    break;
                case "finalize_time":
                    sb.AppendLine(Translator.Tr("Sum of execution times of all filters in FINALIZE section."));
                    break;
                case "number_of_iterations":
                    sb.AppendLine(Translator.Tr("Number of macrofilter iterations."));
                    break;
                case "amortized_iteration":
                    sb.AppendLine(Translator.Tr("Average time of filter execution in ACQUIRE and PROCESS sections and amortized times of INITIALIZE and FINALIZE sections. Sum of times in diagram below."));
                    break;
                default:
                    break;
            }

            return sb.ToString();
        }

        /// <summary>
        /// Indicates that this program is executed in diagnostic mode.
        /// </summary>
        public bool ExecutedInDiagnosticMode
        {
            get { return _executedInDiagnosticMode; }
            set
            {
                // Repaints only on a real change. UpdateData reads this flag to reserve one extra
                // text line of height, so set it before calling UpdateData.
                if (_executedInDiagnosticMode != value)
                {
                    _executedInDiagnosticMode = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Per-macro times in milliseconds, rebuilt by UpdateData. The amortized average also
        /// includes the per-iteration share of Initialize and Finalize items.
        /// </summary>
        private double _averageIterationTime, _amortizedAverageIterationTime;
        private double _initializeSumTime, _finalizeSumTime;
        /// <summary>
        /// Largest execution count among all items; used as the divisor that spreads Initialize and
        /// Finalize times over the iterations.
        /// </summary>
        private int _maxCountExecution;
        /// <summary>
        /// Program-wide totals copied from ProgramExecutionStatistics; apart from the displayed
        /// total they are only used as ratios to _totalProgramTime.
        /// </summary>
        private float _totalNativeTime, _totalItemTime, _totalExecutorTime, _totalProgramTime;
        /// <summary>
        /// Mean execution count of the enabled Acquire and Execute items; a value of 0 makes
        /// OnPaint show the "not available" text.
        /// </summary>
        private float _iterationCount;
        private float _hmiInputs, _hmiOutputs;
        /// <summary>
        /// Time not attributed to any item, in seconds; UpdateData scales it to ms for the "Other"
        /// entry.
        /// </summary>
        private float _missedTime;
        private double _totalHMITime;
        private bool _executedInDiagnosticMode = false;

        private IContainer components;

        /// <summary>
        /// Does not invalidate, so the new values appear at the next paint, for example the one
        /// UpdateData triggers.
        /// </summary>
        public void SetProgramExecutionTime(ProgramExecutionStatistics stats, float hmiInputs, float hmiOutputs, double totalHMITime)
        {
            _totalNativeTime = (float)stats.TotalNativeTime;
            _totalItemTime = (float)stats.TotalItemTime;
            _totalExecutorTime = (float)stats.TotalExecutorInvokeTime;
            _totalProgramTime = (float)stats.TotalProgramTime;
            _hmiInputs = hmiInputs;
            _hmiOutputs = hmiOutputs;
            _totalHMITime = totalHMITime;
        }

        public void UpdateData(List<ItemStatistics> statistics, float missedTime)
        {
            // Every total is reset here except _iterationCount, which keeps its previous value
            // when no enabled Acquire or Execute item is found.
            _statValues.Clear();
            _totalFilterExecutionTime = 0;
            _averageIterationTime = 0;
            _amortizedAverageIterationTime = 0;
            _initializeSumTime = 0;
            _finalizeSumTime = 0;
            _missedTime = missedTime;

            int iterationSampleCount = 0;
            int iterationSampleCount2 = 0;
            // Max throws on an empty sequence, hence the Any check.
            _maxCountExecution = statistics.Any() ? statistics.Max(s => s.Statistics.Count) : 0;
            foreach (var item in statistics)
            {
                var st = item.Statistics;
                var name = st.Name;
                var section = item.Instance.ParentSection;
                // Comment items are left out of both the list and the totals.
                if (name == "Comment")
                {
                    continue;
                }

                bool disabled = st.Disabled;
                // Avg is in seconds; every chart value is kept in ms.
                float avg = st.Avg;
                avg *= 1000;

                // Initialize and Finalize times are spread over iterations. For example, 50 ms
                // with _maxCountExecution 100 becomes 0.5 ms, and that value goes into the
                // amortized average, the list and the chart total, whether or not the item is
                // disabled.
                if (_maxCountExecution != 0)
                {
                    if (section.IsFinalize || section.IsInitialize)
                    {
                        avg /= _maxCountExecution;
                        _amortizedAverageIterationTime += avg;
                    }
                }
                _statValues.Add(new StatValue(item.CurrentItemId, name, avg, disabled, item));
                // The chart total includes disabled items, so their bars take space and their
                // percentages use the same base.
                _totalFilterExecutionTime += avg;
                if (!disabled)
                {
                    if (section.IsAcquire || section.IsExecute)
                    {
                        _averageIterationTime += avg;
                        _amortizedAverageIterationTime += avg;
                        // The counts are summed so that _iterationCount below becomes their mean.
                        iterationSampleCount += st.Count;
                        iterationSampleCount2++;
                    }
                }

                if (section.IsInitialize)
                {
                    // Unlike the list value, the section sums use the non-amortized time, so the
                    // 50 ms example stays 50 ms here.
                    _initializeSumTime += st.Avg * 1000f;
                }

                if (section.IsFinalize)
                {
                    _finalizeSumTime += st.Avg * 1000f;
                }
            }

            // For example, three items with counts 10, 10 and 9 give 29 / 3 ≈ 9.67, which
            // DrawTopStatistics floors to 9.
            if (iterationSampleCount2 > 0)
            {
                _iterationCount = iterationSampleCount / (float)iterationSampleCount2;
            }

            // Sorting by descending Value happens before "Other" is appended, so "Other" is always
            // the last entry.
            _statValues.Sort();
            // Index -1 marks the entry as IsOtherBlock, and its ItemStatistics is null, so every
            // reader checks IsOtherBlock or Index before touching Section.
            _statValues.Add(new StatValue(-1, Translator.Tr("Other"), missedTime * 1000, false, null));
            // Missed time is added to all three totals so that it shows as a bar and counts in the
            // percentages.
            _averageIterationTime += missedTime * 1000;
            _amortizedAverageIterationTime += missedTime * 1000;
            _totalFilterExecutionTime += missedTime * 1000;

            // The header needs ten text lines plus margins, and one more line in diagnostic mode.
            int minH = textLineH * 10 + partMarginH * 2 + (ExecutedInDiagnosticMode ? textLineH : 0);

            // The height fits whichever is taller, the legend rows or the chart, and is then at
            // least the parent's height so the panel fills it.
            Height = Math.Max(minH + legendBarRowH * _statValues.Count, minH + chartH + 1);
            Height = Math.Max(Height, Parent.Height);

            Invalidate();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // Layout depends on Width, because the diagnostic text wraps to it, so every resize
            // repaints.
            Invalidate();
            base.OnSizeChanged(e);
        }

        //statics
        private static readonly int textLineH = (int)(18 * HighDPIHelper.RelativeDPI);
        /// <summary>
        /// All pixel sizes are scaled by RelativeDPI once at type load; at 150 % scaling, for
        /// example, chartH becomes 330.
        /// </summary>
        private static readonly int leftMargin = (int)(20 * HighDPIHelper.RelativeDPI);
        private static readonly int partMarginW = (int)(10 * HighDPIHelper.RelativeDPI);
        private static readonly int partMarginH = (int)(4 * HighDPIHelper.RelativeDPI);
        private static readonly int chartW = (int)(70 * HighDPIHelper.RelativeDPI);
        private static readonly int chartH = (int)(220 * HighDPIHelper.RelativeDPI);
        private static readonly int legendBarW = (int)(16 * HighDPIHelper.RelativeDPI);
        private static readonly int legendBarH = (int)(16 * HighDPIHelper.RelativeDPI);
        private static readonly int legendBarRowH = (int)(24 * HighDPIHelper.RelativeDPI);

        /// <summary>
        /// A drawn region that can be hovered, with its tooltip Type, its StatValue (for filters)
        /// and its text. == and != are not overloaded, so the comparisons in OnMouseMove and the
        /// timer are by reference, while Equals compares Type, Parameter and Rectangle but not
        /// Text.
        /// </summary>
        class LayoutElement
        {
            public string Type { get; set; }
            public object Parameter { get; set; }
            public string Text { get; set; }
            public RectangleF Rectangle { get; internal set; }

            public override bool Equals(object obj)
            {
                return obj is LayoutElement element &&
                       Type == element.Type &&
                       EqualityComparer<object>.Default.Equals(Parameter, element.Parameter) &&
                       EqualityComparer<RectangleF>.Default.Equals(Rectangle, element.Rectangle);
            }

            public override int GetHashCode()
            {
                // Standard multiply-and-add hash combining; arithmetic overflow wraps because C#
                // is unchecked by default.
                int hashCode = 1267803931;
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Type);
                hashCode = hashCode * -1521134295 + EqualityComparer<object>.Default.GetHashCode(Parameter);
                hashCode = hashCode * -1521134295 + Rectangle.GetHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// Accessible child for one _layout entry. Its Name is the element Type (or "Box" when Type
        /// is null) and its Value is the drawn text.
        /// </summary>
        public class BoxAccessibleObject : ControlAccessibleObject
        {
            readonly StatisticsControl control;
            protected Rectangle rectangle;
            readonly string name;
            readonly string text;

            public override AccessibleStates State
            {
                get
                {
                    return AccessibleStates.Default;
                }
            }

            public BoxAccessibleObject(StatisticsControl control, Rectangle rectangle, string name, string text) : base(control)
            {
                this.control = control;
                this.rectangle = rectangle;
                this.name = name;
                this.text = text;
            }

            public override Rectangle Bounds
            {
                get
                {
                    // The rectangle is stored in client coordinates and converted to screen
                    // coordinates on each call, so it follows the control if it moves.
                    return control.RectangleToScreen(rectangle);
                }
            }

            public override string Name
            {
                get { return name != null ? name : "Box"; }
            }

            public override string Value
            {
                get { return text; }
            }

            public override AccessibleObject HitTest(int x, int y)
            {
                var pos = control.PointToClient(new Point(x, y));
                if (Bounds.Contains(pos))
                    return null;

                return this;
            }

        }

        public class StatisticsControlAccessibleObject : ControlAccessibleObject
        {
            readonly StatisticsControl control;

            public override string Name
            {
                get { return "ViewPanel"; }
            }

            public override AccessibleStates State
            {
                get
                {
                    return AccessibleStates.Default;
                }
            }

            public StatisticsControlAccessibleObject(StatisticsControl control) :
                base(control)
            {
                this.control = control;
            }

            public override int GetChildCount()
            {
                // The children are the _layout entries of the most recent paint.
                return control._layout.Count;
            }

            public override Rectangle Bounds
            {
                get
                {
                    return control.RectangleToScreen(control.Bounds);
                }
            }

            public override AccessibleObject GetChild(int index)
            {
                var rect = control._layout[index];
                // A new wrapper is created on each call; Rectangle.Ceiling rounds the float
                // rectangle up to integers.
                return new BoxAccessibleObject(control, Rectangle.Ceiling(rect.Rectangle), rect.Type, rect.Text);
            }

            public override AccessibleObject HitTest(int x, int y)
            {
                var pos = control.PointToClient(new Point(x, y));
                if (!control.Bounds.Contains(pos))
                    return null;

                return this;
            }
        }

        /// <summary>
        /// Cleared at the start of every OnPaint and refilled in drawing order: header texts, chart
        /// bars, then for each legend row its bar and its five column labels.
        /// </summary>
        readonly List<LayoutElement> _layout = new List<LayoutElement>();
        ToolTip toolTip;
        Timer timer;
        LayoutElement selectedElement;

        Font boldFont;
        StatisticsControlAccessibleObject accessibleObject;

        /// <summary>
        /// Draws text and records its measured rectangle for hovering. The returned y advances by
        /// the fixed textLineH, whatever the measured height is.
        /// </summary>
        int DrawString(Graphics g, int yPos, int xPos, Brush brush, Font font, string text, string type)
        {
            PointF position = new PointF(xPos, yPos);
            var size = g.MeasureString(text, font);
            g.DrawString(text, font, brush, position);
            RectangleF textRect = new RectangleF(position, size);
            LayoutElement layoutElement = new LayoutElement();
            layoutElement.Type = type;
            layoutElement.Rectangle = textRect;
            layoutElement.Text = text;
            _layout.Add(layoutElement);
            return yPos + textLineH;

        }

        int DrawString(Graphics g, int yPos, Brush brush, Font font, string text, string type)
        {
            return DrawString(g, yPos, leftMargin, brush, font, text, type);
        }

        /// <summary>
        /// Sorted by descending value, with the "Other" entry appended last by UpdateData.
        /// </summary>
        readonly List<StatValue> _statValues = new List<StatValue>();

        /// <summary>
        /// Lays out the header. The HMI Inputs and Outputs entries form a second column on the same
        /// rows as Initialization Time and Average Iteration, so their y positions are saved while
        /// the first column is drawn. Returns the y below the header.
        /// </summary>
        int DrawTopStatistics(Graphics g, SolidBrush brushText)
        {
            int yPos = partMarginH;

            if (ExecutedInDiagnosticMode)
            {
                string info = Translator.Tr("This program is executed in diagnostic mode. Turn it off and restart the program to optimize performance.");
                yPos += 5;

                using (var brushWarningText = new SolidBrush(ForeColor))
                {
                    float xPos = leftMargin + 20 * HighDPIHelper.RelativeDPI;
                    // The warning wraps within the width from xPos to the right edge and is at
                    // most 100 px high.
                    var rect = new Rectangle((int)xPos, yPos, (int)(Width - xPos), 100);
                    var size = g.MeasureString(info, boldFont, rect.Size);

                    g.DrawImage(WelreVio.Resources.ProgramEditor.warning_16px, new Rectangle(leftMargin, yPos + partMarginH / 2, (int)(16 * HighDPIHelper.RelativeDPI), (int)(16 * HighDPIHelper.RelativeDPI)));

                    g.DrawString(info, boldFont, brushWarningText, rect);
                    UpdateWidth((int)size.Width + leftMargin + 2);
                    yPos += (int)size.Height + 5;
                }
            }

            string text = Translator.Tr("Program:");
            yPos = DrawString(g, yPos, brushText, boldFont, text, "label_program");
            text = "  " + Translator.Tr("Total: ") + _totalProgramTime.ToString("0.0") + " ms.";
            yPos = DrawString(g, yPos, brushText, Font, text, "total_times");


            // GUI time is what remains of program time outside the executor and HMI. For example,
            // program 1000, executor 800 and HMI 50 give 15 %.
            double guiTime = 100.0 * (_totalProgramTime - _totalExecutorTime - _totalHMITime) / _totalProgramTime;

            // The shares split program time by nesting. With native 600, item 700, executor 800,
            // HMI 50 and program 1000 the shares are Native 60 %, Data Transfers 10 %, HMI 5 %,
            // GUI 15 % and Other 10 %, which adds up to 100 %.
            text = "  " + Translator.Tr("Native Filters: ") + (100.0f * _totalNativeTime / _totalProgramTime).ToString("0.0") + "%, " +
                   Translator.Tr("Data Transfers: ") + (100.0f * (_totalItemTime - _totalNativeTime) / _totalProgramTime).ToString("0.0") + "%, " +
                   Translator.Tr("HMI: ") + (100.0 * _totalHMITime / _totalProgramTime).ToString("0.0") + "%, " +
                   Translator.Tr("GUI: ") + guiTime.ToString("0.0") + "%, " +
                   Translator.Tr("Other: ") + (100.0 * (_totalExecutorTime - _totalItemTime) / _totalProgramTime).ToString("0.0") + "%.";
            yPos = DrawString(g, yPos, brushText, Font, text, "times");

            yPos += 3;

            text = Translator.Tr("This macro:");
            yPos = DrawString(g, yPos, brushText, boldFont, text, "label_this_macro");

            // height, iterYpos and iterYpos2 record the rows that the second-column entries share
            // with the first column.
            int height = yPos;
            text = "  " + FormatTime(Translator.Tr("Initialization Time: "), _initializeSumTime);
            yPos = DrawString(g, yPos, brushText, Font, text, "initialize_time");
            // Each first-column width gets a 13 px gap so that the amortized text and the second
            // column do not touch it.
            int maxWidth1 = GetWidth(g, text) + 13;
            int iterYpos = yPos;
            text = "  " + FormatTime(Translator.Tr("Average Iteration: "), _averageIterationTime);
            int iterYpos2 = yPos;
            yPos = DrawString(g, yPos, brushText, Font, text, "average_iteration");
            int maxWidth2 = GetWidth(g, text) + 13;


            // The amortized average is drawn only when it differs by more than 0.01 ms. It goes on
            // the same row right after the average, at 60 % of the text alpha.
            if (Math.Abs(_amortizedAverageIterationTime - _averageIterationTime) > 0.01)
            {
                text = "(" + FormatTime("", _amortizedAverageIterationTime) + " " + Translator.Tr("amortized") + ")";
                using (var brushAmortizedText = new SolidBrush(Color.FromArgb((int)(brushText.Color.A * 0.6), brushText.Color)))
                    DrawString(g, iterYpos2, maxWidth2, brushAmortizedText, Font, text, "amortized_iteration");
                maxWidth2 += GetWidth(g, text);
            }

            // The second column starts 25 px beyond the wider of the two first-column rows.
            int maxWidth = Math.Max(maxWidth1, maxWidth2) + 25;
            text = FormatTime(Translator.Tr("HMI Inputs") + ": ", _hmiInputs);
            DrawString(g, height, maxWidth, brushText, Font, text, "hmi_inputs");
            UpdateWidth((int)g.MeasureString(text, Font).Width + maxWidth);

            text = FormatTime(Translator.Tr("HMI Outputs") + ": ", _hmiOutputs);
            DrawString(g, iterYpos, maxWidth, brushText, Font, text, "hmi_outputs");
            UpdateWidth((int)g.MeasureString(text, Font).Width + maxWidth);

            text = "  " + Translator.Tr("Number of Iterations: ") + Math.Floor(_iterationCount).ToString("0");
            yPos = DrawString(g, yPos, brushText, Font, text, "number_of_iterations");

            text = "  " + FormatTime(Translator.Tr("Finalization Time: "), _finalizeSumTime);
            yPos = DrawString(g, yPos, brushText, Font, text, "finalize_time");

            yPos += 3;

            text = Translator.Tr("Average iteration times:");
            yPos = DrawString(g, yPos, brushText, boldFont, text, "avg_iteration_times");
            // The bold label is measured with the regular font.
            UpdateWidth((int)g.MeasureString(text, Font).Width);

            return yPos;
        }

        /// <summary>
        /// Precision grows as the value shrinks: 12.34 gives "12.3", 5.678 gives "5.68", 0.5 gives
        /// "0.500" and 0.05 gives "0.0500". Values within float.Epsilon of zero print "0.0".
        /// </summary>
        private static string FormatTime(string v, double f)
        {
            return v +
                (Math.Abs(f) <= float.Epsilon ? f.ToString("0.0") :
                f > 10 ? f.ToString("0.0") :
                f > 1 ? f.ToString("0.00") :
                f > 0.1 ? f.ToString("0.000") :
                f.ToString("0.0000")) + " ms";
        }

        /// <summary>
        /// Starts at 1 but is reset to 0 and re-summed on each UpdateData call. It is the divisor
        /// for all chart heights and percentages.
        /// </summary>
        private double _totalFilterExecutionTime = 1;

        private int GetWidth(Graphics g, string s)
        {
            return (int)g.MeasureString(s, Font).Width;
        }

        /// <summary>
        /// Colors are picked by list position modulo the array length, and the chart and the legend
        /// use the same index so a bar and its legend swatch match.
        /// </summary>
        readonly Color[] _colors = {
                                         Color.Green, Color.Blue, Color.Orange, Color.Gold, Color.LightBlue, Color.LightGray,
                                         Color.Purple, Color.Tomato, Color.Turquoise, Color.Gray, Color.Honeydew, Color.GreenYellow,
                                         Color.MediumOrchid, Color.MediumSlateBlue, Color.DarkCyan, Color.Aquamarine, Color.Azure,
                                         Color.Bisque, Color.BurlyWood, Color.Chartreuse, Color.Chocolate, Color.Crimson, Color.Gainsboro,
                                         Color.Fuchsia, Color.Maroon, Color.MistyRose, Color.Olive, Color.Orchid, Color.Green, Color.Blue,
                                         Color.Aqua, Color.Aquamarine, Color.Orange, Color.Gold, Color.LightBlue, Color.LightGray,
                                         Color.Purple, Color.Tomato, Color.Turquoise, Color.Gray
                                     };

        protected override void OnPaint(PaintEventArgs e)
        {
            _layout.Clear();
            Graphics g = e.Graphics;
            // Diagnostic mode dims all text and outlines to alpha 150.
            var alpha = ExecutedInDiagnosticMode ? 150 : 255;
            using (var brushText = new SolidBrush(Color.FromArgb(alpha, ExecutedInDiagnosticMode ? ForeColor : ForeColor)))
            {
                // Shown until UpdateData has produced at least one iteration, which includes the
                // state before the first update.
                if (_totalFilterExecutionTime == 0 || _iterationCount == 0)
                {
                    g.DrawString(Translator.Tr("Statistics not available. At least one iteration has to be finished."), Font, brushText, new PointF(leftMargin, partMarginH));
                    return;
                }
                int yPos = DrawTopStatistics(g, brushText);
                yPos += partMarginH;
                using (Pen penBlackStyled = new Pen(Color.FromArgb(alpha, ForeColor), 1))
                using (Pen penGrayStyled = new Pen(Color.FromArgb(alpha, SystemColors.GrayText), 1))
                {
                    // Milliseconds per pixel. For example, a 44 ms total and chartH 220 give 0.2
                    // ms/px, so a 10 ms item becomes a 50 px bar.
                    double scale = _totalFilterExecutionTime / chartH;
                    double pos = yPos;

                    double dismissedValue = 0;
                    int executedCount = 0;

                    for (int i = 0; i < _statValues.Count; i++)
                    {
                        StatValue sv = _statValues[i];
                        Pen p = sv.Disabled ? penGrayStyled : penBlackStyled;

                        double h = sv.Value / scale;
                        // Segments of 2 px or less get no bar of their own; their pixel heights
                        // are pooled into the gray Others block drawn under the stack.
                        if (h <= 2)
                        {
                            dismissedValue += h;
                        }
                        else
                        {
                            executedCount++;
                            RectangleF rect = new RectangleF(leftMargin, (float)pos, chartW, (float)h);
                            var color = Color.FromArgb(alpha, _colors[i % _colors.Length]);


                            if (sv.IsOtherBlock)
                                color = Color.LightGray;

                            int blend = 255;
                            // IsOtherBlock is tested first because IsSpecialSection reads the null
                            // statistics of the "Other" entry. Initialize and Finalize bars are
                            // drawn slightly translucent.
                            if (!sv.IsOtherBlock && sv.IsSpecialSection)
                            {
                                blend = 200;
                            }
                            using (SolidBrush brush = new SolidBrush(Color.FromArgb(blend, color)))
                                g.FillRectangle(brush, rect);

                            if (sv.Disabled)
                            {
                                using (SolidBrush brushgrey = new SolidBrush(Color.FromArgb(200, SystemColors.Control)))
                                    g.FillRectangle(brushgrey, rect);
                            }

                            // The hovered item is compared by reference, so its bar, its legend
                            // swatch and its labels all highlight the bar together.
                            if (selectedElement?.Parameter == sv)
                            {
                                using (SolidBrush brushgrey = new SolidBrush(Color.FromArgb(60, Color.Yellow)))
                                    g.FillRectangle(brushgrey, rect);
                            }
                            g.DrawRectangle(p, rect.X, rect.Y, rect.Width, rect.Height);


                            LayoutElement layoutElement = new LayoutElement();
                            layoutElement.Type = "filter";
                            layoutElement.Parameter = sv;
                            layoutElement.Rectangle = rect;
                            _layout.Add(layoutElement);


                            pos += h;
                        }
                    }
                    // The Others block takes the pooled pixel height and is drawn only when above
                    // 0.001 px. Its label appears only if the text fits, vertically centered at
                    // pos + (dismissed − textHeight) / 2.
                    float miscelaneousPos = (float)dismissedValue;
                    if (executedCount < _statValues.Count && miscelaneousPos > 0)
                    {
                        var color = Color.FromArgb(alpha, Color.Gray);
                        if (miscelaneousPos > 0.001f)
                        {
                            RectangleF othersRect = new RectangleF(leftMargin, (float)pos, chartW, miscelaneousPos);
                            using (SolidBrush othersBrush = new SolidBrush(color))
                                g.FillRectangle(othersBrush, othersRect);
                            g.DrawRectangle(penBlackStyled, othersRect.X, othersRect.Y, othersRect.Width, othersRect.Height);
                        }
                        using (Font others = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Regular))
                        {
                            var textSize = g.MeasureString(Translator.Tr("Others"), others);
                            if (textSize.Height <= dismissedValue)
                                g.DrawString(Translator.Tr("Others"), others, brushText, leftMargin + (chartW - textSize.Width) / 2, (float)((2.0 * pos + dismissedValue - textSize.Height) / 2));
                        }
                    }

                    // Column widths are the maximum over all rows, so the legend lines up as a
                    // table.
                    int[] columnsWidth = MeasureColumns(g);
                    for (int legendIndex = 0; legendIndex < _statValues.Count; legendIndex++)
                    {
                        StatValue sv = _statValues[legendIndex];
                        Pen pen = sv.Disabled ? penGrayStyled : penBlackStyled;
                        Rectangle barRect = new Rectangle(leftMargin + partMarginW + chartW, yPos, legendBarW, legendBarH);
                        Color color = Color.FromArgb(alpha, _colors[legendIndex % _colors.Length]);
                        // Rows at or beyond the number of drawn bars get the gray of the Others
                        // block.
                        if (legendIndex >= executedCount)
                            color = Color.FromArgb(alpha, Color.Gray);
                        if (sv.IsOtherBlock)
                            color = Color.FromArgb(alpha, Color.LightGray);
                        using (SolidBrush brush = new SolidBrush(color))
                        {
                            g.FillRectangle(brush, barRect);
                        }
                        if (sv.Disabled)
                        {
                            using (SolidBrush brushgrey = new SolidBrush(Color.FromArgb(200, SystemColors.Control)))
                                g.FillRectangle(brushgrey, barRect);
                        }

                        LayoutElement layoutElement = new LayoutElement();
                        layoutElement.Type = "filter";
                        layoutElement.Parameter = sv;
                        layoutElement.Rectangle = barRect;
                        _layout.Add(layoutElement);

                        g.DrawRectangle(pen, barRect);

                        Font font = Font;
                        Color textColor = sv.Disabled ? SystemColors.GrayText : ForeColor;
                        // The || short-circuits on the "Other" entry before IsSpecialSection reads
                        // its null statistics.
                        if (sv.IsOtherBlock || sv.IsSpecialSection)
                        {
                            textColor = RGBColor.Blend(BackColor, ForeColor, 0.4f);
                        }

                        using (SolidBrush brush = new SolidBrush(Color.FromArgb(alpha, textColor)))
                        {
                            // A single text height, measured from all columns joined, keeps every
                            // label in a row on one baseline.
                            int textHeight = (int)g.MeasureString(GetColumnStrings(sv).Aggregate((a, b) => a + b), Font).Height;

                            int w = 0;
                            int i = 0;
                            foreach (string t in GetColumnStrings(sv))
                            {
                                int x = leftMargin + legendBarW + partMarginW + 5 + chartW + w;
                                int y = yPos + (legendBarH - textHeight) / 2;
                                // The first four columns are right-aligned in their width, and the
                                // name column (index 4) is left-aligned. For example, a 60 px
                                // column with 45 px text shifts the text 15 px right.
                                int additional = i != 4 ? columnsWidth[i] - GetWidth(g, t) : 0;
                                var textPos = new PointF(x + additional, y);
                                RectangleF lbl = new RectangleF(textPos, new Size(columnsWidth[i], textHeight));
                                // Hover rectangles are enlarged by 5 px on each side so the
                                // tooltip also triggers near the text.
                                lbl.Inflate(5, 5);
                                layoutElement = new LayoutElement();
                                layoutElement.Type = "filter";
                                layoutElement.Text = t;
                                layoutElement.Parameter = sv;
                                layoutElement.Rectangle = lbl;
                                _layout.Add(layoutElement);
                                g.DrawString(t, font, brush, textPos);
                                w += columnsWidth[i];
                                i++;
                            }
                            UpdateWidth(leftMargin + legendBarW + partMarginW + 6 + chartW + w);
                        }

                        yPos += legendBarRowH;
                    }
                }
            }

            base.OnPaint(e);
        }

        /// <summary>
        /// Yields exactly five columns: time, percentage, separator, "(Index)" and name with
        /// suffixes. MeasureColumns sizes its array for these five.
        /// </summary>
        private IEnumerable<string> GetColumnStrings(StatValue val)
        {
            yield return string.Format("{0:0.000} ms", val.Value);
            yield return string.Format("{0:0.00}%", 100.0 * val.Value / _totalFilterExecutionTime);
            yield return string.Format(":");
            yield return val.IsOtherBlock ? "" : string.Format("({0})", val.Index);
            var disabledInfo = "";
            if (val.Disabled)
            {
                disabledInfo = string.Format(" ({0})", Translator.Tr("Disabled"));
            }
            var amortized = "";
            // The Index check keeps IsSpecialSection from reading the null statistics of the
            // "Other" entry.
            if (val.Index != -1 && val.IsSpecialSection)
            {
                amortized = " (" + Translator.Tr("amortized") + ")";
            }
            yield return string.Format("{0}{1}{2}", val.Text, disabledInfo, amortized);
        }

        /// <summary>
        /// Only ever widens the control, by the text width plus 20 scaled pixels. Because this runs
        /// during painting, a wider size triggers OnSizeChanged and one more paint, which then
        /// finds the width sufficient.
        /// </summary>
        public void UpdateWidth(int textWidth)
        {
            int minWidth = textWidth + HighDPIHelper.Rescale(20);
            if (MinimumSize.Width < minWidth)
            {
                MinimumSize = new Size(minWidth, MinimumSize.Height);
                Width = minWidth;
            }
        }

        private int[] MeasureColumns(Graphics g)
        {
            int[] rezult = new int[5];

            for (int j = 0; j < _statValues.Count; j++)
            {
                StatValue sv = _statValues[j];
                int i = 0;
                foreach (var c in GetColumnStrings(sv))
                {
                    rezult[i] = Math.Max(rezult[i], GetWidth(g, c));
                    i++;
                }
            }

            return rezult;
        }

        /// <summary>
        /// The first _layout entry containing the cursor wins, in drawing order. _layout gets new
        /// instances on each paint, so a repaint makes the same spot count as a new selection.
        /// Restarting the timer delays the tooltip until 250 ms after the last change.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            foreach (var element in _layout)
            {
                if (element.Rectangle.Contains(e.Location))
                {
                    if (selectedElement != element)
                    {
                        selectedElement = element;
                        Invalidate();
                        timer.Stop();
                        timer.Start();
                    }
                    return;
                }
            }
            if (selectedElement != null)
            {
                selectedElement = null;
                // On leaving all elements the tooltip hides at once, and the timer tick then
                // clears toolTip.Tag.
                toolTip.Hide(this);
                timer.Stop();
                timer.Start();
                Invalidate();
            }
        }

        protected override AccessibleObject CreateAccessibilityInstance()
        {
            // Created once and reused for the control's lifetime.
            if (accessibleObject == null)
            {
                accessibleObject = new StatisticsControlAccessibleObject(this);
            }
            return accessibleObject;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            // boldFont is not in components, so it is disposed separately.
            boldFont?.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            SuspendLayout();
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Name = "StatisticsControl";
            Size = new Size(255, 400);
            MinimumSize = new Size(255, 400);
            ResumeLayout(false);
        }

        #region class StatValue

        /// <summary>
        /// One legend row and chart segment, ordered by descending Value through CompareTo.
        /// </summary>
        public class StatValue : IComparable<StatValue>
        {
            /// <summary>
            /// The item's CurrentItemId, or -1 for the synthetic "Other" entry.
            /// </summary>
            public int Index { get; private set; }
            /// <summary>
            /// Milliseconds per iteration; amortized over _maxCountExecution for Initialize and
            /// Finalize items.
            /// </summary>
            public double Value { get; private set; }
            public string Text { get; private set; }
            public bool Disabled { get; private set; }

            readonly ItemStatistics statistics;
            public ItemStatistics Statistics { get { return statistics; } }

            /// <summary>
            /// Dereferences statistics, so it must not be read on the "Other" entry, whose
            /// statistics is null.
            /// </summary>
            public MacrofilterVariantSectionType Section { get { return statistics.Instance.ParentSection.SectionType; } }
            public bool IsSpecialSection { get { return Section == MacrofilterVariantSectionType.Finalize || Section == MacrofilterVariantSectionType.Initialize; } }

            public StatValue(int index, string text, double value, bool disabled, ItemStatistics statistics)
            {
                Index = index;
                Value = value;
                Text = text;
                Disabled = disabled;
                this.statistics = statistics;
            }

            public bool IsOtherBlock
            {
                get { return Index == -1; }
            }

            public int CompareTo(StatValue obj)
            {
                // The operands are reversed to sort in descending order; for example, values 5,
                // 12, 3 sort as 12, 5, 3.
                return obj.Value.CompareTo(Value);
            }
        }

        #endregion
    }
}
