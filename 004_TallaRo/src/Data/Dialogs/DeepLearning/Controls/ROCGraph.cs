/*
 * Draws one or more RocSeries as curves in a square chart whose axes are two RocPoint metrics
 * chosen by Mode, with the drawing handed to RocRenderer.Paint. Callers replace data with
 * ClearPoints plus SetPoints or AddSeries, then call EndUpdate, which recomputes the AUC label and
 * world bounds and repaints. The AUC text needs exactly two series, the first shown as All and the
 * second as the headline figure. Mouse moves test points against the cursor and show a tooltip for
 * the first one within a few pixels; the options button opens a menu that switches Mode.
 */
using TallaRo.Data.Dialogs.DeepLearning.Config;
using TallaRo.Data.Dialogs.Properties;
using WelreVio.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.DeepLearning.Controls
{
    public class ROCGraph : System.Windows.Forms.Panel
    {
        private readonly System.Windows.Forms.Label xLabel;
        private readonly RotatedLabel yLabel;
        private readonly System.Windows.Forms.Label aucLabel;

        /// <summary>
        /// World bounds of the plot; UpdateArea sets them and WorldToScreen maps from them.
        /// </summary>
        private double maxY;
        private double minY;
        private double maxX;
        private double minX;

        /// <summary>
        /// Set by SelectThreshold and passed unchanged to RocRenderer.Paint.
        /// </summary>
        private float? threshold;
        private ROCMode mode;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button options;
        private WelreVio.Controls.ContextMenuStrip contextMenu;

        /// <summary>
        /// Metric used for the x coordinate, derived from mode in UpdateMode.
        /// </summary>
        private TallaRo.Data.Dialogs.DeepLearning.Config.RocPoint.ValueX ValueX
        {
            get; set;
        }

        private TallaRo.Data.Dialogs.DeepLearning.Config.RocPoint.ValueY ValueY
        {
            get; set;
        }

        /// <summary>
        /// Square of side Width set in OnLayout; the plot area is this square minus Border on every
        /// side.
        /// </summary>
        protected System.Drawing.Rectangle ChartBounds { get; set; }

        /// <summary>
        /// Member order matters: the options menu casts 0, 1, 2... to ROCMode in declaration order,
        /// and shows each name with '_' replaced by '-'.
        /// </summary>
        public enum ROCMode
        {
            TPR_Precision, TPR_FPR, NMCC_F1, TPR_NFPR, TPR_NPrecision
        }

        private readonly List<RocSeries> series = new List<RocSeries>();

        /// <summary>
        /// Start at 1 so WorldToScreen has a nonzero span before UpdateArea has run.
        /// </summary>
        private double rangeY = 1;
        private double rangeX = 1;

        public ROCGraph()
        {
            // Runs before the labels below exist, and its PerformLayout can reach OnLayout while
            // xLabel is still null.
            InitializeComponent();

            // Created on components so Dispose releases it together with the context menu.
            toolTip = new RocTooltip(components);

            xLabel = new System.Windows.Forms.Label();
            xLabel.BackColor = Color.Transparent;
            xLabel.TextAlign = ContentAlignment.MiddleCenter;

            yLabel = new RotatedLabel();
            yLabel.BackColor = Color.Transparent;

            aucLabel = new System.Windows.Forms.Label();
            aucLabel.AutoSize = true;
            aucLabel.BackColor = Color.Transparent;
            toolTip.SetToolTip(aucLabel, Translator.Tr("Area under curve for images. Higher is better."));

            Controls.Add(xLabel);
            Controls.Add(yLabel);
            Controls.Add(aucLabel);

            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, false);
            DoubleBuffered = true;

            // Sets axes and labels for the default mode, TPR_Precision, the first enum member.
            UpdateMode();
        }

        public ROCGraph.ROCMode Mode
        {
            get
            {
                return mode;
            }
            set
            {
                this.mode = value;
                UpdateMode();
            }
        }

        private void UpdateMode()
        {
            // Every mode except NMCC_F1 plots Recall on y; only the x metric differs.
            if (this.mode == ROCMode.NMCC_F1)
            {
                ValueX = TallaRo.Data.Dialogs.DeepLearning.Config.RocPoint.ValueX.F1;
                ValueY = TallaRo.Data.Dialogs.DeepLearning.Config.RocPoint.ValueY.NMCC;
            }
            else if (this.mode == ROCMode.TPR_FPR)
            {
                ValueX = TallaRo.Data.Dialogs.DeepLearning.Config.RocPoint.ValueX.FPR;
                ValueY = TallaRo.Data.Dialogs.DeepLearning.Config.RocPoint.ValueY.Recall;
            }
            else if (this.mode == ROCMode.TPR_Precision)
            {
                ValueX = TallaRo.Data.Dialogs.DeepLearning.Config.RocPoint.ValueX.Precision;
                ValueY = TallaRo.Data.Dialogs.DeepLearning.Config.RocPoint.ValueY.Recall;
            }
            else if (this.mode == ROCMode.TPR_NFPR)
            {
                ValueX = TallaRo.Data.Dialogs.DeepLearning.Config.RocPoint.ValueX.NFPR;
                ValueY = TallaRo.Data.Dialogs.DeepLearning.Config.RocPoint.ValueY.Recall;
            }
            else if (this.mode == ROCMode.TPR_NPrecision)
            {
                ValueX = TallaRo.Data.Dialogs.DeepLearning.Config.RocPoint.ValueX.NPrecision;
                ValueY = TallaRo.Data.Dialogs.DeepLearning.Config.RocPoint.ValueY.Recall;
            }

            // Precision is the default label, which the later checks replace for the other x
            // metrics.
            xLabel.Text = Translator.Tr("Precision");
            if (this.ValueX == TallaRo.Data.Dialogs.DeepLearning.Config.RocPoint.ValueX.FPR)
            {
                xLabel.Text = Translator.Tr("False Positive Rate");
            }
            else if (this.ValueX == TallaRo.Data.Dialogs.DeepLearning.Config.RocPoint.ValueX.F1)
            {
                xLabel.Text = Translator.Tr("F1");
            }
            else if (this.ValueX == TallaRo.Data.Dialogs.DeepLearning.Config.RocPoint.ValueX.NFPR)
            {
                xLabel.Text = Translator.Tr("NFPR");
            }
            else if (this.ValueX == TallaRo.Data.Dialogs.DeepLearning.Config.RocPoint.ValueX.NPrecision)
            {
                xLabel.Text = Translator.Tr("N-Precision");
            }


            yLabel.Text = Translator.Tr("Recall (TPR)");
            if (this.ValueY == TallaRo.Data.Dialogs.DeepLearning.Config.RocPoint.ValueY.NMCC)
            {
                yLabel.Text = Translator.Tr("NMCC");
            }

            // AUC depends on the chosen metrics, so it is recomputed on every mode change.
            UpdateAuc();
            UpdateArea();
            Invalidate();
        }

        private int Border
        {
            // Pixel margin around the plot area, shared by painting, hit testing and coordinate
            // mapping.
            get; set;
        } = 40;

        readonly RocTooltip toolTip;

        #region AUC

        private void UpdateAuc()
        {
            // With any count other than two the label shows a dash.
            if (series.Count != 2)
            {
                aucLabel.Text = Translator.Tr("AUC: -");
                return;
            }
            var aucAll = TallaRo.Data.Dialogs.DeepLearning.Config.RocPoint.ComputeAUC(series[0].Points,
                                                            this.ValueX, this.ValueY);
            var aucPositive = TallaRo.Data.Dialogs.DeepLearning.Config.RocPoint.ComputeAUC(series[1].Points,
                                                            this.ValueX, this.ValueY);

            // G4 keeps four significant digits, e.g. 0.912345 becomes 0.9123; the second series is
            // the headline value and the first goes in parentheses as All.
            aucLabel.Text = Translator.Tr("AUC: {0} (All: {1})", String.Format("{0:G4}", aucPositive), String.Format("{0:G4}", aucAll));
        }

        #endregion

        #region Public methods

        public void ClearPoints()
        {
            // Neither repaints nor refreshes the AUC label; EndUpdate does that.
            series.Clear();
        }

        public void BeginUpdate()
        {

        }

        public void EndUpdate()
        {
            UpdateAuc();
            UpdateArea();
            Invalidate();
        }

        public void SetPoints(List<TallaRo.Data.Dialogs.DeepLearning.Config.RocPoint> newPoints, Color color, string name)
        {
            // ToList copies the list, so later changes to the caller's list do not reach the
            // chart, though the RocPoint objects are shared.
            var serie = new RocSeries()
            {
                Name = name,
                Points = newPoints.ToList(),
                Color = color,
            };
            series.Add(serie);
        }

        public void AddSeries(RocSeries series)
        {
            // Stores the series as given, without copying its point list.
            this.series.Add(series);
        }

        public void SelectThreshold(float? t)
        {
            // Only repaints; hit testing and AUC do not use the threshold.
            threshold = t;
            Invalidate();
        }

        #endregion





        #region Layout

        private void UpdateArea()
        {
            // With no series the y bounds collapse to 0..0 and the ranges keep their previous
            // values; otherwise every metric is plotted on the fixed unit square 0..1.
            if (!series.Any())
            {
                minX = 0.0;
                maxX = 1.0;
                minY = 0;
                maxY = 0.0;
                return;
            }
            else
            {
                maxX = 1;
                minX = 0;

                maxY = 1;
                minY = 0;
            }
            rangeX = maxX - minX;
            rangeY = maxY - minY;
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);

            // OnLayout runs from InitializeComponent before the constructor creates the labels.
            if (xLabel == null)
            {
                return;
            }

            // The chart is a square of side Width, so the x label sits at its bottom edge; e.g.
            // Width 300 with a 13 px label puts it at 287.
            xLabel.Top = Width - xLabel.PreferredHeight;
            xLabel.Left = 0;
            xLabel.Width = Width;
            xLabel.Height = xLabel.PreferredHeight;

            yLabel.Top = 0;
            yLabel.Left = 0;
            // The rotated label is one text line wide and as tall as the square.
            yLabel.Width = yLabel.PreferredHeight;
            yLabel.Height = Width;

            // Places the AUC text 10 px under the x label unless that would run past Bottom.
            aucLabel.Top = Math.Min(Bottom - aucLabel.PreferredHeight, xLabel.Bottom + 10);
            aucLabel.Left = 8;

            // Bounds.Width is used for both sides, so the chart stays square whatever the
            // control's height.
            ChartBounds = new Rectangle(0, 0, Bounds.Width, Bounds.Width);
        }
        #endregion

        protected override void OnMouseMove(MouseEventArgs e)
        {
            bool shown = false;

            foreach (var serie in series)
            {
                if (serie.Points == null || serie.Points.Count == 0)
                {
                    continue;
                }
                foreach (var p in serie.Points)
                {
                    System.Drawing.Point point;
                    int x, y;
                    GetPointXY(p, out x, out y);
                    // Shifts the mapped point into control coordinates by Border, plus 5 px right
                    // and up, before comparing it with the cursor.
                    point = new Point(x + 5 + Border, y - 5 + Border);

                    var dist = TallaRo.Geometry.PointToPointDistance(e.Location, point);
                    int distanceThreshold = 4;

                    // 4 px scaled for the current DPI; points farther away are skipped.
                    if (dist > TallaRo.Controls.HighDPIHelper.Rescale(distanceThreshold))
                    {
                        continue;
                    }
                    // Same point as the visible tooltip: return at once so it is not shown again
                    // on every mouse move.
                    if (toolTip.LastPoint == p)
                    {
                        return;
                    }

                    string tooltip = BuildTooltip(serie, p);
                    var position = point;

                    // Tooltip appears 24 scaled px below the point.
                    position.Y += TallaRo.Controls.HighDPIHelper.Rescale(24);
                    toolTip.LastPoint = p;
                    toolTip.Show(tooltip, Parent, position);
                    shown = true;

                    // First point in range wins; the flag breaks the outer loop too.
                    break;
                }
                if (shown)
                {
                    break;
                }
            }
            // Hides only an active tooltip, and clears LastPoint so the same point can show again
            // on the next approach.
            if (!shown)
            {
                if (toolTip.Active)
                {
                    this.toolTip.Hide(Parent);
                    this.toolTip.LastPoint = null;
                }
            }
            base.OnMouseMove(e);
        }

        private string BuildTooltip(RocSeries serie, RocPoint p)
        {
            string tooltip = "";

            // Text order: series name, blank line, y metric, x metric, threshold, then F1 without
            // a trailing newline.
            tooltip += serie.Name + Environment.NewLine + Environment.NewLine;
            if (ValueY == RocPoint.ValueY.Recall)
            {
                // G2 keeps two significant digits, e.g. 0.8765 shows as 0.88.
                tooltip += Translator.Tr("Recall") + String.Format(": {0:G2}", p.GetY(ValueY)) + Environment.NewLine;

            }
            else
            {
                // Any y metric other than Recall is labeled NMCC.
                tooltip += Translator.Tr("NMCC") + String.Format(": {0:G2}", p.GetY(ValueY)) + Environment.NewLine;
            }

            if (ValueX == RocPoint.ValueX.FPR)
            {
                tooltip += Translator.Tr("False Positive Rate") + String.Format(": {0:G2}", p.GetX(ValueX)) + Environment.NewLine;

            }
            else if (ValueX == RocPoint.ValueX.F1)
            {
                tooltip += Translator.Tr("F1") + String.Format(": {0:G2}", p.GetX(ValueX)) + Environment.NewLine;

            }
            else if (ValueX == RocPoint.ValueX.NFPR)
            {
                tooltip += Translator.Tr("NFPR") + String.Format(": {0:G2}", p.GetX(ValueX)) + Environment.NewLine;

            }
            else
            {
                // This branch takes every remaining x metric, Precision and NPrecision alike.
                tooltip += Translator.Tr("Precision") + String.Format(": {0:G2}", p.GetX(ValueX)) + Environment.NewLine;

            }

            tooltip += Translator.Tr("Threshold") + String.Format(": {0}", p.T) + Environment.NewLine;
            if (p.F1.HasValue)
            {
                tooltip += Translator.Tr("F1") + ": " + (p.F1.Value.ToString("G2") ?? "-") + " ";
            }
            else
            {
                tooltip += Translator.Tr("F1") + ": -";
            }

            return tooltip;
        }

        #region Painting
        protected override void OnPaint(PaintEventArgs e)
        {
            int border = Border;
            // Plot area size; e.g. a 300 px square with Border 40 gives 220 x 220.
            int cw = ChartBounds.Width - 2 * border;
            int ch = ChartBounds.Height - 2 * border;

            Graphics g = e.Graphics;
            RocRenderer.Paint(g, cw, ch, border, this.threshold, this.mode, this.series, DefaultFont, rangeX, rangeY, minX, minY);

            // Disabled state lays a half-transparent ButtonFace wash (alpha 128) over the finished
            // chart.
            if (!this.Enabled)
            {
                using (var b = new SolidBrush(Color.FromArgb(128, SystemColors.ButtonFace)))
                {
                    g.FillRectangle(b, Bounds);
                }
            }
            base.OnPaint(e);
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // The menu is built once, on the first click; item i carries ROCMode i in its Tag.
            if (contextMenu.Items.Count == 0)
            {
                var names = Enum.GetNames(typeof(ROCMode));
                int index = 0;
                foreach (var name in names)
                {
                    var menuMode = (ROCMode)index;
                    var item = new System.Windows.Forms.ToolStripMenuItem(name.Replace("_", "-"));
                    this.contextMenu.Items.Add(item);
                    item.Tag = menuMode;

                    // Checks only the mode current at build time; the Opening handler refreshes
                    // the checks afterwards.
                    if (mode == menuMode)
                    {
                        item.Checked = true;
                    }
                    item.Click += ItemOnClick;
                    index++;
                }
            }

            this.contextMenu.Show(MousePosition);
        }

        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            // Relies on items sitting in enum order, as button1_Click built them, so item i is
            // ROCMode i.
            for (int i = 0; i < Enum.GetNames(typeof(ROCMode)).Length; i++)
            {
                var menuMode = (ROCMode)i;
                ((System.Windows.Forms.ToolStripMenuItem)this.contextMenu.Items[i]).Checked = (menuMode == mode);
            }
        }


        private void ItemOnClick(object sender, EventArgs e)
        {
            var newMode = (ROCMode)(((System.Windows.Forms.ToolStripMenuItem)sender).Tag);
            // Goes through the Mode setter so axes, labels and AUC follow.
            Mode = newMode;
        }



        private bool GetPointXY(TallaRo.Data.Dialogs.DeepLearning.Config.RocPoint point, out int px, out int py)
        {
            // GetX/GetY can return null for a metric; WorldToScreen then returns false and leaves
            // px and py at 0.
            var wx = point.GetX(this.ValueX);
            var wy = point.GetY(this.ValueY);
            return WorldToScreen(wx, wy, out px, out py);
        }

        private bool WorldToScreen(double? wx, double? wy, out int px, out int py)
        {
            int w = ChartBounds.Width - 2 * Border;
            int h = ChartBounds.Height - 2 * Border;

            px = 0;
            py = 0;


            // Nullable arithmetic: a null coordinate makes dx or dy null, which the check below
            // catches.
            var dx = (wx - minX) / rangeX;
            var dy = (wy - minY) / rangeY;

            if (dx == null || dy == null)
            {
                return false;
            }
            float x = (float)(dx * (w));
            // Y is flipped because screen y grows downward; e.g. w=h=220 and world point (0.5,
            // 0.25) give px 110, py 165.
            float y = (float)(h - dy * (h));

            // Result is relative to the plot area; callers add Border.
            px = (int)Math.Floor(x);
            py = (int)Math.Floor(y);
            return true;
        }

        #endregion

        /// <summary>
        /// ToolTip that remembers the RocPoint it is showing, so OnMouseMove can skip repeated
        /// shows.
        /// </summary>
        class RocTooltip : System.Windows.Forms.ToolTip
        {
            public RocTooltip(System.ComponentModel.IContainer cont) : base(cont)
            {

            }
            public RocPoint LastPoint { get; set; }
        }

        /// <summary>
        /// Label drawn turned 90 degrees anticlockwise for the y axis, using DefaultFont rather
        /// than Font.
        /// </summary>
        class RotatedLabel : System.Windows.Forms.Label
        {
            protected override void OnPaint(PaintEventArgs e)
            {
                Graphics g = e.Graphics;
                StringFormat format = StringFormat.GenericTypographic;
                format.Alignment = StringAlignment.Center;
                SizeF textSize = g.MeasureString(Text, DefaultFont);

                // After rotating by -90, x runs up the label, so a rectangle from -Height with
                // width Height spans the label's full height and Center alignment centers the text
                // along it.
                g.RotateTransform(-90f);
                var rect = new RectangleF(-Height, 2f, Height, (int)textSize.Height + 2);

                Brush brush = SystemBrushes.ControlText;
                if (!Enabled)
                {
                    brush = SystemBrushes.ControlDark;
                }
                g.DrawString(Text, DefaultFont, brush, rect, format);
                // Resets so the rotation does not carry into later drawing on this Graphics.
                g.ResetTransform();
            }
        }


        /// <summary>
        /// Unlike ClearPoints it repaints, but the AUC text and bounds stay until EndUpdate or a
        /// mode change.
        /// </summary>
        internal void Clear()
        {
            series.Clear();
            this.Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                // Also disposes the tooltip and context menu, both created on components.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup for the options button, anchored bottom-right, and the initially empty
        /// mode menu that button1_Click fills.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.options = new System.Windows.Forms.Button();
            this.contextMenu = new WelreVio.Controls.ContextMenuStrip(this.components);
            this.SuspendLayout();
            // 
            // options
            // 
            this.options.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.options.BackgroundImage = Resources.draw;
            this.options.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.options.Location = new System.Drawing.Point(127, 127);
            this.options.Name = "options";
            this.options.Size = new System.Drawing.Size(23, 23);
            this.options.TabIndex = 0;
            this.options.UseVisualStyleBackColor = true;
            this.options.Click += new System.EventHandler(this.button1_Click);
            // 
            // contextMenu
            // 
            this.contextMenu.Name = "contextMenuStrip1";
            this.contextMenu.Size = new System.Drawing.Size(61, 4);
            this.contextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // ROCGraph
            // 
            this.Controls.Add(this.options);
            this.Name = "ROCGraph";
            this.Size = new System.Drawing.Size(150, 150);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
