/*
 * Provides the base calibration page: a zoomable canvas that shows the current element's image
 * under a translucent overlay layer, a toolstrip with editing, pan and measure tools, and a
 * right-hand tab area for parameters and statistics. Subclasses override the virtual hooks
 * (ShowElementData, RenderStrings, GetParameters, SetParameters, Reset,
 * SelectionManagerOnCurrentIndexChanged) and raise ParametersChanged through OnParametersChanged.
 * SetSelectionManager must be called before the element helpers are used, and before painting with
 * the measure tool active, because both dereference selectionManager. Each paint draws an info box
 * in screen pixels, then the reprojection error segments scaled x1 or x25, then the shapes held by
 * the ShapesManager. Measure results arrive through MeasureTool.ScanPerformed and are stored in
 * fields that the next paint reads.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Controls;
using TallaRo.Data.Dialogs.RegionEditor;
using TallaRo.Data.Dialogs.Tools;
using TallaRo.Data.Dialogs.Properties;
using TallaRo.Shapes;
using BravaRex;
using Path = BravaRex.Path;
using Size = System.Drawing.Size;
using Point = System.Drawing.Point;
using Matrix = System.Drawing.Drawing2D.Matrix;
using Translator = TallaRo.Data.Dialogs.Translator;
using ZENLEVIO.Controls;

namespace TallaRo.Data.Dialogs.CalibrationV2
{
	internal partial class PageControl : UserControl
	{
		/// <summary>
		/// Pens and brushes are built once per control, with widths passed through the DPI helper,
		/// and are released in Dispose. The first FromArgb argument is the alpha value, so every
		/// pen here is translucent.
		/// </summary>
		protected readonly Pen darkPen
			= new Pen(Color.FromArgb(75, Color.Black), HighDPIHelper.Rescale(1));

		/// <summary>
		/// Marks selected points in DrawPoint, while lightPen marks unselected ones.
		/// </summary>
		protected readonly Pen orangePen 
			= new Pen(Color.FromArgb(220, Color.Orange), HighDPIHelper.Rescale(3));

		protected readonly Pen violetPen
			= new Pen(Color.FromArgb(220, Color.DarkViolet), HighDPIHelper.Rescale(1));

        protected readonly Pen darkVioletPen
            = new Pen(Color.FromArgb(130, Color.Black), HighDPIHelper.Rescale(2));

		/// <summary>
		/// The constructor gives this pen the triangular end cap from CreateSegmentCap, so each
		/// error segment ends in an arrowhead.
		/// </summary>
		protected readonly Pen vectorPen
			= new Pen(Color.FromArgb(220, Color.Red), HighDPIHelper.Rescale(2));

		protected readonly Pen lightPen
			= new Pen(Color.FromArgb(240, Color.LimeGreen), HighDPIHelper.Rescale(2));

		protected readonly Pen labeledPen
			= new Pen(Color.FromArgb(240, Color.DodgerBlue), HighDPIHelper.Rescale(2));

		protected readonly Brush shadowBrush
			= new SolidBrush(Color.FromArgb(110, Color.Black));

		private readonly Brush textBrush
			= new SolidBrush(Color.LightGreen);

		/// <summary>
		/// Mirrors the showDetails button. When false, canvas_Paint skips the info box and
		/// canvas_MouseMove stops tracking the cursor.
		/// </summary>
		private bool showImageDetails = true;
		/// <summary>
		/// Pixel width of the info box. -1 means it has not been measured yet and forces a new
		/// measurement on the next paint.
		/// </summary>
		private int textBoxSize = -1;

		protected readonly List<ToolStripButton> tools = new List<ToolStripButton>();
		internal readonly ImageLayer overlay;

		/// <summary>
		/// Count of non-empty info lines from the last measurement. It sets the height of the
		/// shadow box.
		/// </summary>
		private int linesCount;
		/// <summary>
		/// Cursor position in image coordinates from GetNativePoint. It is shown with two decimals.
		/// </summary>
		private PointF cursorLocation;

		private string imageFileName;
		private Size? imageSize;

		/// <summary>
		/// Last measure-tool results. They stay null until a scan reports them and are cleared by
		/// Reset.
		/// </summary>
		private float? length;
		private int? stripesCount;

		protected SelectionManager selectionManager;
		protected IElementsProvider elementsProvider;

		/// <summary>
		/// Concatenated info lines from the previous measurement. Text is measured again only when
		/// this differs.
		/// </summary>
		private string lastSting;

		private readonly CustomLineCap vectorCap;

		/// <summary>
		/// Error segments painted in x1 or x25 mode. Null or empty draws nothing.
		/// </summary>
		protected List<Segment2D> segments;

		protected readonly ShapesManager manager;
		protected readonly MeasureTool measureTool;

		/// <summary>
		/// While true, OnParametersChanged raises nothing, so subclasses can fill controls without
		/// notifying listeners.
		/// </summary>
		protected bool suppressParametersChangedEvent;

		/// <summary>
		/// DrawTick skips points beyond this bound in control pixels, DrawSegment skips segments
		/// beyond it in shape units, and DrawPath clamps points to it.
		/// </summary>
		private readonly int maxPixelValue = 300000;

		private bool statisticsVisible = true;

		/// <summary>
		/// Hides the statistics tab by removing it from TabPages and re-adds it at the end when set
		/// back to true. The Contains checks make repeated sets harmless.
		/// </summary>
		[System.ComponentModel.DefaultValue(true)]
		public bool StatisticsVisible
		{
			get { return statisticsVisible; }
			set
			{
				statisticsVisible = value;
				if (!value)
				{
					if (tabControl1.TabPages.Contains(statisticsTab))
						tabControl1.TabPages.Remove(statisticsTab);
				}
				else if (!tabControl1.TabPages.Contains(statisticsTab))
				{
					tabControl1.TabPages.Add(statisticsTab);
				}
			}
		}

		/// <summary>
		/// Top pane of the horizontally split right container. The tab control sits in the bottom
		/// pane.
		/// </summary>
		public Panel ImagesPanel
		{
			get { return rightcontainer.Panel1; }
		}

		/// <summary>
		/// InitializeComponent must run before any line that touches designer fields. The tools and
		/// the ShapesManager are created only after the canvas exists.
		/// </summary>
		protected PageControl()
		{
			// Dashes 5 units long with gaps of 3, in multiples of the pen width.
			violetPen.DashPattern = new float[] {5, 3};

            DoubleBuffered = true;

			InitializeComponent();
			toolStrip.ImageScalingSize = HighDPIHelper.Rescale(new Size(16, 16));

            rightcontainer.AutoScroll = true;
            rightcontainer.Panel2.AutoScroll = true;
		    // Panel2 shows scrollbars once it is shorter than the first tab page's client height.
		    UpdateAutoScrollbars(tabControl1.TabPages[0].ClientSize.Height);
            // The canvas side takes all of the width except the right container.
            splitContainer1.SplitterDistance = Width - rightcontainer.Width;
		    rightcontainer.Panel1MinSize = HighDPIHelper.Rescale(100);
		    rightcontainer.Panel2MinSize = HighDPIHelper.Rescale(430);
		    rightcontainer.SplitterDistance = HighDPIHelper.Rescale(264);

			canvas.Focus();
			Retranslate();
			manager = new ShapesManager(canvas);
		    vectorCap = CreateSegmentCap();
			vectorPen.CustomEndCap = vectorCap;

			if (!IsInDesignMode())
			{
				// Translucent lime layer drawn over the image. Reset and ClearBackground remove
				// its bitmap.
				overlay = new ImageLayer {Color = Color.FromArgb(80, Color.LimeGreen)};
                canvas.AddLayer(overlay, true);
			}

		    canvas.DrawRegionFrame = false;
			canvas.DrawBackgroundGrid = true;
            canvas.Paint += canvas_Paint;
			canvas.ScaleChanged += CanvasOnScaleChanged;

		    postProcessingSelector.SelectedMethodChanged += () =>
		        canvas.PostProcessingMethod = postProcessingSelector.SelectedMethod;

		    // Only these three buttons take part in the check-state sync in SelectTool. The arrow
		    // button has no Tag, so choosing it sets CurrentTool to null.
		    tools.AddRange(new[]
			{
				arrowToolButton,
				handToolButton,
				measureToolButton
			});

			handToolButton.Tag = new RegionPanTool(canvas);

			measureTool = new MeasureTool(canvas);
			measureTool.ScanPerformed += MeasureToolOnScanPerformed;
			measureToolButton.Tag = measureTool;

			// The combo's ValueChanged handler pushes its value into canvas.Scale.
			scaleComboBox.Value = 1f;
		}

		/// <summary>
		/// Only the height matters for vertical scrolling; the width stays fixed at 50.
		/// </summary>
		protected void UpdateAutoScrollbars(int height)
		{
			rightcontainer.Panel2.AutoScrollMinSize = new Size(50, height);
		}

		/// <summary>
		/// Stores the scan results that canvas_Paint shows while the measure tool is active.
		/// </summary>
		private void MeasureToolOnScanPerformed()
		{
			length = measureTool.Length;
			stripesCount = measureTool.StripesCount;
		}

		/// <summary>
		/// The toolstrip buttons display images only, so the Text set here acts as their tooltip.
		/// </summary>
		private void Retranslate()
		{
			parametersPage.Text = Translator.Tr("Parameters");
			statisticsTab.Text = Translator.Tr("Results && Statistics");

			arrowToolButton.Text = Translator.Tr(@"Default editing tool.");
			handToolButton.Text = Translator.Tr(@"Pan and zoom tool.");
			measureToolButton.Text = Translator.Tr(@"Measuring distance and black stripes count.");

			zoomInButton.Text = Translator.Tr(@"Zoom in.");
			zoomOutButton.Text = Translator.Tr(@"Zoom out.");
			scaleLabel.Text = Translator.Tr(@"Scale") + @":";
			adjustToImageButton.Text = Translator.Tr(@"Adjust zoom to the image size.");
		    errorSegmentsButton.Text = x25ToolStripMenuItem.ToolTipText = Translator.Tr("Show reprojection errors segments (x25).");
		    x1ToolStripMenuItem.ToolTipText = Translator.Tr("Show reprojection errors segments.");
		    noneToolStripMenuItem.ToolTipText = Translator.Tr("Hide reprojection errors segments.");
            errorSegmentsButton.Text = Translator.Tr("Show reprojection errors segments (x25).");
			showDetails.Text = Translator.Tr(@"Show/hide image details.");

		    noneToolStripMenuItem.Text = Translator.Tr(@"None");

			tip.SetToolTip(resetButton, Translator.Tr(@"Resets result of current page."));
		}

		/// <summary>
		/// Draws a dark corner mark and then a square centred on the point. Example, where
		/// Rescale(n) returns n: a point at (50,40) gives a vertical mark at x=53 from y=39 to 42,
		/// a horizontal mark at y=43 from x=49 to 52, and a square from (46,36) of size 8 by 8.
		/// </summary>
		protected void DrawPoint(Graphics g, Point2D shapePoint, bool isSelected)
		{
			g.CompositingMode = CompositingMode.SourceOver;

			PointF point = canvas.ShapeToControl(shapePoint.ToPointF());
			g.DrawLine(darkPen, (int) Math.Round(point.X) + HighDPIHelper.Rescale(3), (int) Math.Round(point.Y) - HighDPIHelper.Rescale(1),
				(int) Math.Round(point.X) + HighDPIHelper.Rescale(3), (int) Math.Round(point.Y) + HighDPIHelper.Rescale(2));
			g.DrawLine(darkPen, (int) Math.Round(point.X) - HighDPIHelper.Rescale(1), (int) Math.Round(point.Y) + HighDPIHelper.Rescale(3),
				(int) Math.Round(point.X) + HighDPIHelper.Rescale(2), (int) Math.Round(point.Y) + HighDPIHelper.Rescale(3));

			Pen pen = isSelected ? orangePen : lightPen;

			var size = HighDPIHelper.Rescale(4);
			g.DrawRectangle(pen, (int)Math.Round(point.X) - size, (int)Math.Round(point.Y) - size, size * 2, size * 2);
		}

		/// <summary>
		/// Draws an X with arms 6 scaled pixels long. NaN coordinates are skipped. Point.Ceiling
		/// rounds the control position up before the bound check.
		/// </summary>
		protected void DrawTick(Graphics g, Point2D shapePoint, Pen colorPen)
		{
			g.CompositingMode = CompositingMode.SourceOver;

		    if (float.IsNaN(shapePoint.X) || float.IsNaN(shapePoint.Y))
		        return;

			Point point = Point.Ceiling(canvas.ShapeToControl(shapePoint.ToPointF()));

			if (Math.Abs(point.X) > maxPixelValue || Math.Abs(point.Y) > maxPixelValue)
				return;

		    var length = HighDPIHelper.Rescale(6);
			g.DrawLine(colorPen, point.X + length, point.Y + length, point.X - length, point.Y - length);
			g.DrawLine(colorPen, point.X + length, point.Y - length, point.X - length, point.Y + length);
		}

		/// <summary>
		/// Needs at least two points. The transform is reset so that ShapeToControl output is used
		/// directly as control pixels, and it is restored afterwards.
		/// </summary>
		protected void DrawPath(Graphics g, Path path)
		{
			if(path.Empty || path.Size == 1)
				return;

			g.CompositingMode = CompositingMode.SourceOver;

			Matrix oldTransform = g.Transform;
			g.ResetTransform();

			PointF[] points = new PointF[path.Size];
			for(int i=0; i<path.Size; i++)
			{
				Point2D origPoint = path[i];

				// Clamping keeps the sign, so an X of -400000 becomes -300000.
				if (Math.Abs(origPoint.X) > maxPixelValue)
					origPoint.X = Math.Sign(origPoint.X)*maxPixelValue;
				if (Math.Abs(origPoint.Y) > maxPixelValue)
					origPoint.Y = Math.Sign(origPoint.Y)*maxPixelValue;

				points[i] = canvas.ShapeToControl(origPoint.ToPointF());
			}
			// Closed paths also join the last point back to the first.
			if (path.Closed)
				g.DrawPolygon(Pens.Lime, points);
			else
				g.DrawLines(Pens.Lime, points);
		
			g.Transform = oldTransform;
		}

		/// <summary>
		/// Draws from the start point toward the end point, multiplied by scale. Example: an error
		/// of (0.4, 0.3) with scale 25 ends at an offset of (10, 7.5) shape units.
		/// </summary>
		protected void DrawSegment(Graphics g, Segment2D shapeSegment, float scale)
		{
			g.CompositingMode = CompositingMode.SourceOver;

		    if (float.IsNaN(shapeSegment.X1) || float.IsNaN(shapeSegment.X2) || float.IsNaN(shapeSegment.Y1) || float.IsNaN(shapeSegment.Y2))
		        return;

            if (Math.Abs(shapeSegment.X1) > maxPixelValue || Math.Abs(shapeSegment.Y1) > maxPixelValue || Math.Abs(shapeSegment.X2) > maxPixelValue || Math.Abs(shapeSegment.Y2) > maxPixelValue)
				return;

	        float deltaX = shapeSegment.X2 - shapeSegment.X1;
	        float deltaY = shapeSegment.Y2 - shapeSegment.Y1;

	        // Longer segments are shortened to 3000 units before scaling. A delta of (6000, 0)
	        // becomes (3000, 0).
	        if (shapeSegment.Length > 3000)
	        {
		        deltaX = deltaX/shapeSegment.Length*3000;
		        deltaY = deltaY/shapeSegment.Length*3000;
	        }

	        PointF point1 = canvas.ShapeToControl(new PointF(shapeSegment.X1, shapeSegment.Y1));
            PointF point2 = canvas.ShapeToControl(new PointF(shapeSegment.X1 + deltaX*scale, shapeSegment.Y1+deltaY*scale));
            
			g.DrawLine(vectorPen, (int)Math.Round(point1.X), (int)Math.Round(point1.Y), (int)Math.Round(point2.X), (int)Math.Round(point2.Y));
		}

		/// <summary>
		/// Returns false, so the constructor creates the overlay.
		/// </summary>
		public static bool IsInDesignMode()
		{
			return false;
        }

		/// <summary>
		/// Keeps the combo in step when the canvas zoom changes through other means.
		/// </summary>
		private void CanvasOnScaleChanged(object sender, EventArgs eventArgs)
		{
			scaleComboBox.Value = canvas.Scale;
		}

		/// <summary>
		/// Lets subclasses add or replace info lines. Null entries are skipped. Aggregate without a
		/// seed throws on an empty list, so at least one entry must remain.
		/// </summary>
		protected virtual void RenderStrings(ref List<string> strings)
		{
		}

		/// <summary>
		/// Invariant culture keeps the decimal separator a dot.
		/// </summary>
		private string format(float f)
		{
			return f.ToString("F2", CultureInfo.InvariantCulture);
		}

		protected virtual void canvas_Paint(object sender, PaintEventArgs e)
		{
			Matrix oldTransform = e.Graphics.Transform;
			ViewPanel panel = sender as ViewPanel;
			e.Graphics.ResetTransform();

			if (showImageDetails)
			{
				string fileName = null;
				if (imageFileName != null)
					fileName = Translator.Tr(@"Name") + ": " + imageFileName;

				string size = null;
				if (panel?.Image?.Valid == true)
					size = Translator.Tr(@"Size") + $@": {panel.Image.Width}x{panel.Image.Height}";

				string x = format(cursorLocation.X);
				string y = format(cursorLocation.Y);
				string pointPosString = @"X: " + x + @" Y: " + y;

				List<string> strings = new List<string> {fileName, size, pointPosString};

				RenderStrings(ref strings);

				// Measure lines appear only while the measure tool is current and an element is
				// selected. The comparison is by reference against the button's Tag.
				if (canvas.CurrentTool == measureToolButton.Tag && IsElementSelected())
				{
					if (length != null)
					{
						string s = Translator.Tr(@"Length") + @": " + format(length.Value);
						if (measureTool.Transform != null)
							s += " mm";
						else
							s += " px";

						strings.Add(s);
					}
					if (stripesCount != null)
					{
						strings.Add(Translator.Tr(@"Dark stripes count") + $@": {stripesCount.Value}");
					}
				}

				string print = strings.Aggregate((a, b) => a + b);

				// The box width is the widest line plus 10 pixels.
				if (print != lastSting || textBoxSize == -1)
				{
					linesCount = 0;
					textBoxSize = -1;
					foreach (string s in strings)
					{
						if (!String.IsNullOrEmpty(s))
						{
							SizeF lineSize = e.Graphics.MeasureString(s, DefaultFont);
							textBoxSize = Math.Max(textBoxSize, (int)lineSize.Width + 10);
							++linesCount;
						}
					}

					lastSting = print;
				}

				// Text starts at y=10 and advances 14 scaled pixels per line. Three lines at 100%
				// give a box 62 pixels tall.
				int h = 10;

				e.Graphics.FillRectangle(shadowBrush, 0, 0, textBoxSize + 6, linesCount * HighDPIHelper.Rescale(14) + 20);

				foreach (string s in strings)
				{
					if (!String.IsNullOrEmpty(s))
					{
						e.Graphics.DrawString(s, DefaultFont, textBrush, 10, h);
						h += HighDPIHelper.Rescale(14);
					}
				}
			}

			// Restored before the segments and shapes are drawn. DrawSegments resets the transform
			// again on its own.
			e.Graphics.Transform = oldTransform;

		    DrawSegments(segments, e);

		    // Other panels that use this handler get the info box and segments but no shapes.
		    if (sender == canvas)
		        foreach (IShape shape in manager.Shapes)
		            shape.Paint(e);
		}

	    /// <summary>
	    /// Draws nothing in None mode. x1 uses scale 1, otherwise 25.
	    /// </summary>
	    protected void DrawSegments(List<Segment2D> segmentsList, PaintEventArgs e)
	    {
		    if (segmentsList != null && segmentsList.Any())
		    {
			    if (x1ToolStripMenuItem.Checked || x25ToolStripMenuItem.Checked)
			    {
				    Graphics q = e.Graphics;
				    q.CompositingMode = CompositingMode.SourceOver;
				    Matrix oldtransform = q.Transform;
				    q.ResetTransform();

				    float scale = 25;
				    if (x1ToolStripMenuItem.Checked)
					    scale = 1;
				    foreach (Segment2D sg in segmentsList)
				    {
					    DrawSegment(e.Graphics, sg, scale);
				    }

				    q.Transform = oldtransform;
			    }
		    }
	    }

        /// <summary>
        /// A null element or image clears and repaints the canvas. Otherwise the image is replaced,
        /// and the view is refitted only on first load or when the element changed. In every case
        /// an active measure tool rescans.
        /// </summary>
        public virtual void ShowElementData(ElementData element, bool elementChanged)
		{
			if (element?.Image == null)
			{
				canvas.Image?.Dispose();
				canvas.Image = null;
				canvas.Invalidate();

				if (canvas.CurrentTool == measureTool)
					measureTool.Rescan();

				return;
			}

		    imageFileName = element.FileName;
			imageSize = element.Size;

		    // True when there is no image or the current one is not valid.
		    bool firstLoad = !canvas.Image?.Valid ?? true;

            canvas.Image?.Dispose();
            // The canvas is assigned from inside a using block, so the BravaRex image is disposed
            // right after assignment. This only works if the canvas setter keeps its own copy.
            using (BravaRex.Image image = new BravaRex.Image((Bitmap) element.Image))
                canvas.Image = image;

			if (firstLoad || elementChanged)
				AdjustToContentAndImage();
			else
				canvas.Invalidate();

			if (canvas.CurrentTool == measureTool)
				measureTool.Rescan();
		}

		/// <summary>
		/// An image smaller than the canvas in both dimensions is fitted and then shrunk by 5%, so
		/// a scale of 2.0 becomes 1.9. Otherwise the canvas adjusts to its content.
		/// </summary>
		protected void AdjustToContentAndImage()
		{
			if (canvas.Image?.Valid != true)
				return;

			if (canvas.Image.Width < canvas.Width && canvas.Image.Height < canvas.Height)
			{
				canvas.AdjustToImage();
				canvas.Scale -= 0.05f*canvas.Scale;
			}
			else
				canvas.AdjustToContent();
		}

		/// <summary>
		/// Must be called before the helpers below, which throw on a null selectionManager.
		/// </summary>
		public void SetSelectionManager(SelectionManager newManager, IElementsProvider newProvider)
		{
			selectionManager = newManager;
			selectionManager.CurrentIndexChanged += SelectionManagerOnCurrentIndexChanged;
			elementsProvider = newProvider;
		}

		protected bool IsElementSelected()
		{
			return selectionManager.CurrentElement != null;
		}

		protected int GetCurrentElementIndex()
		{
			return selectionManager.CurrentElementIndex;
		}

		protected void SelectElementAt(int index)
		{
			selectionManager.SelectElementAt(index);
		}

		protected int[] GetElementsIndexes(Predicate<IElement> predicate)
		{
			return selectionManager.GetFilteredItemsIndexes(predicate);
		}

		protected int FilteredElementsCount()
		{
			return selectionManager.FilteredElements.Count();
		}

		protected int AllElementsCount()
		{
			return selectionManager.AllElementsCount;
		}

		/// <summary>
		/// Hook raised when the selection manager's current index changes.
		/// </summary>
		protected virtual void SelectionManagerOnCurrentIndexChanged(int index)
		{
		}

		private void zoomIn_Click(object sender, EventArgs e)
		{
			canvas.Zoom(ZoomDirection.In, 1f);
		}

		private void zoomOut_Click(object sender, EventArgs e)
		{
			canvas.Zoom(ZoomDirection.Out, 1f);
		}

		private void adjustToImage_Click(object sender, EventArgs e)
		{
			AdjustToContentAndImage();
		}

		private void showDetails_Click(object sender, EventArgs e)
		{
			showImageDetails = showDetails.Checked;
			canvas.Invalidate();
		}

		private void scaleComboBox_ValueChanged(object sender, EventArgs e)
		{
			canvas.Scale = scaleComboBox.Value;
		}

		/// <summary>
		/// The previous tool is deactivated first. A button is checked only when its Tag is the new
		/// tool. A null tool restores the default cursor.
		/// </summary>
		private void SelectTool(ITool tool)
		{
			canvas.CurrentTool?.Deactivate();

			canvas.CurrentTool = tool;

			foreach (ToolStripButton button in tools)
				button.Checked = button.Tag == tool;

			if (tool == null)
				canvas.ResetCursor();
		}

		protected void toolClicked(object sender, EventArgs e)
		{
			object tool = (sender as ToolStripButton)?.Tag;
			SelectTool(tool as ITool);
		}

		/// <summary>
		/// Updates the cursor position only while details are shown, then repaints the sending
		/// panel.
		/// </summary>
		protected void canvas_MouseMove(object sender, MouseEventArgs e)
		{
			if (!showImageDetails)
				return;

			ViewPanel panel = sender as ViewPanel;
			if (panel == null)
				return;

			cursorLocation = panel.GetNativePoint(e.Location, true, true);

			panel.Invalidate();
		}

        /// <summary>
        /// Hooks for subclasses to read their controls into a ParametersSet and to fill them from
        /// one.
        /// </summary>
        public virtual void GetParameters(ref ParametersSet ps)
        {
        }

        public virtual void SetParameters(ParametersSet ps)
        {
        }

        public event Func<bool> ComputeClicked;

        public event Action ParametersChanged;
        public event Action ClearRequested;

        /// <summary>
        /// Returns false when nobody is subscribed. With several subscribers, the result comes from
        /// the last one invoked.
        /// </summary>
        public virtual bool OnComputeClicked()
		{
            return ComputeClicked?.Invoke() ?? false;
		}

	    /// <summary>
	    /// Keeps the three modes exclusive. It repaints only when the sender became checked, since
	    /// unchecking also raises CheckedChanged. It then shows the icon and text of the checked
	    /// mode.
	    /// </summary>
	    private void errorVectorModeChanged(object sender, EventArgs e)
	    {
		    ToolStripMenuItem clickedItem = (ToolStripMenuItem)sender;

			x25ToolStripMenuItem.CheckedChanged -= errorVectorModeChanged;
		    x1ToolStripMenuItem.CheckedChanged -= errorVectorModeChanged;
		    noneToolStripMenuItem.CheckedChanged -= errorVectorModeChanged;     //needed to avoid stack overflow
		    foreach (ToolStripMenuItem item in errorSegmentsButton.DropDownItems.OfType<ToolStripMenuItem>())
		    {
			    if (item.Checked && item != clickedItem)
				    item.Checked = false;
		    }
		    x25ToolStripMenuItem.CheckedChanged += errorVectorModeChanged;
		    x1ToolStripMenuItem.CheckedChanged += errorVectorModeChanged;
		    noneToolStripMenuItem.CheckedChanged += errorVectorModeChanged;    //end here

			if (clickedItem.Checked)
		    {
				canvas.Invalidate();
		    }
		    if (x25ToolStripMenuItem.Checked)
		    {
				errorSegmentsButton.Image = Properties.Resources.error_segments_25;
				errorSegmentsButton.Text = x25ToolStripMenuItem.ToolTipText;
		    }
		    else if (x1ToolStripMenuItem.Checked)
		    {
				errorSegmentsButton.Image = Properties.Resources.error_segments;
			    errorSegmentsButton.Text = x1ToolStripMenuItem.ToolTipText;
		    }
		    else if (noneToolStripMenuItem.Checked)
		    {
                errorSegmentsButton.Image = Properties.Resources.error_segments_none;
				errorSegmentsButton.Text = noneToolStripMenuItem.ToolTipText;
		    }
	    }

	    private void generateButton_Click(object sender, EventArgs e)
	    {
		    OnComputeClicked();
	    }

	    /// <summary>
	    /// Triangle with its tip at the line's end and a base 3.6 units back. Cap units scale with
	    /// the pen width, so a 2 pixel pen gives a 7.2 pixel arrowhead.
	    /// </summary>
	    private CustomLineCap CreateSegmentCap()
	    {
		    GraphicsPath path = new GraphicsPath();
		    path.AddPolygon(new []
		    {
			    new PointF(0, 0),
			    new PointF(-1.8f, -3.6f),
			    new PointF(1.8f, -3.6f),
		    });

		    var cap = new CustomLineCap(path, null);
		    path.Dispose();

		    return cap;
	    }

		/// <summary>
		/// The central way for subclasses to raise ParametersChanged, honouring
		/// suppressParametersChangedEvent.
		/// </summary>
		protected void OnParametersChanged()
        {
            if (!suppressParametersChangedEvent)
                ParametersChanged?.Invoke();
            
        }

        public virtual void ResetModel(ImageSetType type)
		{
		}

		/// <summary>
		/// Disposes the image and the overlay bitmap, then clears the file name, size, segments and
		/// measure results.
		/// </summary>
		public virtual void Reset()
		{
			canvas.Image?.Dispose();
			canvas.Image = null;

			overlay.Bitmap?.Dispose();
			overlay.Bitmap = null;
            
			imageFileName = null;
			imageSize = null;
		    segments = null;
            length = null;
		    stripesCount = null;
		}

	    /// <summary>
	    /// Asks the canvas for items at the cursor, in canvas coordinates. A null or empty result
	    /// cancels opening. Items are copied into a list before the menu's own items change.
	    /// </summary>
	    private void contextMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
	    {
		    var items = canvas.GetContextMenuItems(canvas.PointToClient(Cursor.Position));
		    if (items == null)
		    {
			    e.Cancel = true;
			    return;
		    }

		    var list = new List<ToolStripItem>(items);
		    ((ContextMenuStrip)sender).Items.Clear();
		    e.Cancel = list.Count == 0;
		    foreach (ToolStripItem item in list)
			    ((ContextMenuStrip) sender).Items.Add(item);
	    }

	    private void resetButton_Click(object sender, EventArgs e)
	    {
		    ClearRequested?.Invoke();
	    }

	    /// <summary>
	    /// Unlike Reset, this drops the overlay bitmap without disposing it and keeps the file
	    /// name, segments and measure results.
	    /// </summary>
	    public virtual void ClearBackground()
	    {
		    canvas.Image?.Dispose();
		    canvas.Image = null;
		    overlay.Bitmap = null;
	    }

	    /// <summary>
	    /// Cycles x25, then x1, then None, then back to x25. OfType skips the separator. Each
	    /// Checked change runs errorVectorModeChanged, which updates the icon.
	    /// </summary>
	    private void errorSegmentsButton_ButtonClick(object sender, EventArgs e)
	    {
		    List<ToolStripMenuItem> list = errorSegmentsButton.DropDownItems.OfType<ToolStripMenuItem>().ToList();

			int index = list.FindIndex(i => i.Checked);
		    list[index].Checked = false;
		    list[(index + 1) % list.Count].Checked = true;

	    }

	    /// <summary>
	    /// Clicking an already checked item leaves it checked, so one mode always stays selected.
	    /// </summary>
	    private void ModeClicked(object sender, EventArgs e)
	    {
		    ((ToolStripMenuItem) sender).Checked = true;
	    }

	    /// <summary>
	    /// Releases the drawing resources and the canvas image whatever the value of the disposing
	    /// flag.
	    /// </summary>
	    protected override void Dispose(bool disposing)
	    {
		    if (disposing && components != null)
			    components.Dispose();

		    overlay?.Dispose();
		    orangePen?.Dispose();
		    lightPen?.Dispose();
		    violetPen?.Dispose();
		    darkVioletPen?.Dispose();
		    vectorPen?.Dispose();
		    textBrush?.Dispose();
		    darkPen?.Dispose();
		    shadowBrush?.Dispose();
		    vectorCap?.Dispose();
		    canvas.Image?.Dispose();

		    base.Dispose(disposing);
	    }
	}
}
