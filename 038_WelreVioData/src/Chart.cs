/*
 * Turns port data into a scrollable chart with a left and a bottom axis, a legend panel and range
 * overlays, and is completed by subclasses that supply the series items and their painting. Each
 * added port becomes one entry in the shared items list. Scalar, interval and profile-feature
 * types become value ranges, "Range" types become index ranges mapped through the single series,
 * and every other type goes to the subclass's CreateItem. After any data change, UpdateArrayMode,
 * UpdateIndexRanges, UpdateDomains and UpdateInfo rebuild paging, axis extents and legend entries
 * in that order, and UpdateContents fits the axes into the client area. The nested tools turn
 * mouse and key input into horizontal panning and zooming of the bottom axis.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Linq;
using System.Reflection;
using System.Diagnostics;

using ZENLEVIO.Common;
using TallaRo.Studio;
using WelreVio.Controls;
using WelreVio.Program;
using WelreVio.Data.GarmetraLinq;
using TallaRo.Data.Visualization;

using Pens = System.Drawing.Pens;
using Point = System.Drawing.Point;
using Color = System.Drawing.Color;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Drawing.Size;
using Cursor = System.Windows.Forms.Cursor;
using Cursors = System.Windows.Forms.Cursors;
using Image = System.Drawing.Image;
using DockStyle = System.Windows.Forms.DockStyle;
using LayoutEventArgs = System.Windows.Forms.LayoutEventArgs;
using Garmetra;
using WelreVio;

namespace WelreVio.Data
{
	#region Abstract DataViewChart
	public abstract class Chart : DataViewBase
	{
		protected const float EPSYLON = 1e-6f;
		/// <summary>
		/// Backing field for ArrayMode. UpdateArrayMode declares a local variable with the same
		/// name, so inside that method the name refers to the local and not to this field.
		/// </summary>
		private bool arrayMode = false;
		private ArrayHandlingMenu arrayHandler;
		/// <summary>
		/// Width in pixels of the whole plotted data along the bottom axis, which can be wider than
		/// chartRect when scrolling is possible. UpdateContents sets it to zero when the data is
		/// flagged inconsistent or either axis has an empty domain; ContentRectangle and Zoom read
		/// it.
		/// </summary>
		private int contentWidth;

		/// <summary>
		/// Plot area in client coordinates, refreshed from ScrollableArea on every UpdateContents
		/// pass; painting of series and ranges is clipped to it and the white border is drawn
		/// around it.
		/// </summary>
		private Rectangle chartRect;
		/// <summary>
		/// When true, UpdateContents reports a content width of zero, so nothing is scrollable.
		/// </summary>
		private bool inconsistentData = false;
        private enum ZoomDirection { In, Out };
        
        #region Toolset
        internal abstract IDataViewToolset Toolset { get; }
        #endregion

        protected abstract void InitializeAxes();
		protected abstract ISeriesItem CreateItem(InstancedPort port);
		protected abstract void OnPaintSeries(PaintEventArgs e);

        protected override AccessibleObject CreateAccessibilityInstance()
        {
            return new ChartAccessibleObject(this);
        }

        #region toolset
        protected virtual IDataViewManualTool CurrentManualTool
        {
            get
            {
                return Toolset.CurrentTool as IDataViewManualTool;
            }
        }
        #endregion

        #region Axes
        private ChartAxis leftAxis;
		public ChartAxis LeftAxis
		{
			get { return leftAxis; }
		}
		private ChartAxis bottomAxis;
		public ChartAxis BottomAxis
		{
			get { return bottomAxis; }
		}
		/// <summary>
		/// The setter only repaints; contentWidth takes the new flag into account the next time
		/// UpdateContents runs, for example on the next layout pass.
		/// </summary>
		protected bool InconsistentData
		{
			get { return inconsistentData; }
			set
			{
				inconsistentData = value;
				Invalidate(false);
			}
		}
		#endregion

		#region Items
		/// <summary>
		/// Ordered list of every chart item, both series and range overlays. Its order sets the
		/// legend order, the order in which palette colours are handed out and the accessibility
		/// child indices, and portDetails_PortMoveRequested reorders it.
		/// </summary>
		protected List<IChartItem> items = new List<IChartItem>();
		protected int SeriesCount
		{
			get { return items.Count(i => i is ISeriesItem); }
		}
		protected IEnumerable<ISeriesItem> Series
		{
			get { return items.OfType<ISeriesItem>(); }
		}
		protected IEnumerable<RangeCollectionItem> Ranges
		{
			get { return items.OfType<RangeCollectionItem>(); }
		}
		/// <summary>
		/// True when there are no items or when every item reports IsEmpty; in that case OnPaint
		/// draws only the text from GetInfo and the scroll bar stays hidden.
		/// </summary>
		protected bool IsDataEmpty
		{
			get
			{
				return items.Count != 0 ? items.All(item => item.IsEmpty) : true;
			}
		}
		#endregion

		#region ColorSource
		private ColorSource colorSource;
		internal ColorSource ColorSource
		{
			get { return colorSource; }
		}
		#endregion

		#region ArrayMode
		/// <summary>
		/// Only UpdateArrayMode sets this property. A real change shows or hides the page selector
		/// through OnArrayModeChanged, while setting the same value again does nothing.
		/// </summary>
		public bool ArrayMode
		{
			get { return arrayMode; }
			private set
			{
				if (arrayMode != value)
				{
					arrayMode = value;
					OnArrayModeChanged();
				}
			}
		}
		#endregion

		#region ZoomMode
		/// <summary>
		/// Starts as FitToWindow. Zoom switches it to Manual, and OnZoomModeChanged then skips any
		/// rescale so the user's zoom level is kept.
		/// </summary>
		private ChartSizeMode zoomMode = ChartSizeMode.FitToWindow;
		private ChartSizeMode ZoomMode
		{
			get { return zoomMode; }
			set
			{
				if (zoomMode != value)
				{
					zoomMode = value;
					OnZoomModeChanged();
				}
			}
		}
		#endregion

		internal Rectangle ChartRect
		{
			get { return chartRect; }
		}

        /// <summary>
        /// Derived charts can override this. Here it hides the horizontal scroll bar and blocks
        /// zooming while there is no data to show.
        /// </summary>
        protected virtual bool CanShowControls
        {
            get
            {
                return !IsDataEmpty;
            }
        }

        #region InfoManagement
        private PortDetails portDetails;
		#endregion

		#region initialization
		public Chart()
		{
			// Both axes exist before InitializeAxes runs, so the subclass can configure them.
			// Their layout is suspended for that call so the settings are applied in one step
			// afterwards.
			leftAxis = new ChartAxis(ChartAxisType.Left, this);
			bottomAxis = new ChartAxis(ChartAxisType.Bottom, this);
			SetStyle(ControlStyles.Opaque, false);

            leftAxis.SuspendLayout();
            bottomAxis.SuspendLayout();
            InitializeAxes();
            leftAxis.ResumeLayout(false);
            bottomAxis.ResumeLayout(false);

			colorSource = new ColorSource();
			UserTranslation = true;

			//scroll bars
			VScrollBarVisibility = ScollBarVisibility.AlwaysHide;

			//default options
			ShowViewInfo = true;

            SubscribeToToolset();
            UpdateCursor();

            UpdatePalette();
            // The settings object is a static instance, so this subscription keeps the chart
            // reachable until Dispose removes the handler again.
            DRAMEVANSettings.Instance.Options.PreviewsSettings.SynchronizeWithEditorColorsChanged += PreviewsSettings_SynchronizeWithEditorColorsChanged;
		}

        private void PreviewsSettings_SynchronizeWithEditorColorsChanged(object sender, System.EventArgs e)
        {
            UpdatePalette();
            Invalidate();
        }

		/// <summary>
		/// Creates the page selector for array data, docked to the top and hidden until array mode
		/// starts. It also creates the legend panel, anchored top-left and placed by LayoutInfo,
		/// and wires both panels' events to the handlers below.
		/// </summary>
		protected override void InitializeComponents()
		{
			this.SuspendLayout();
			base.InitializeComponents();

            BackColor = Color.Black;
            Padding = new Padding(5, 10, 5, 5);
            this.arrayHandler = new ArrayHandlingMenu();
            portDetails = new PortDetails(this);
            

            // 
            // arrayHanlder
            // 
            this.arrayHandler.AutoSize = true;
            this.arrayHandler.Cursor = Cursors.Arrow;
            this.arrayHandler.Dock = DockStyle.Top;
            this.arrayHandler.Location = new Point(0, 0);
            this.arrayHandler.Name = "arrayHandler";
            this.arrayHandler.Size = new Size(320, 23);
            this.arrayHandler.TabIndex = 0;
            this.arrayHandler.Visible = false;
            this.arrayHandler.CurrentPage = 0;
            this.arrayHandler.IndexChanged += this.arrayHander_IndexChanged;

            //
            //portDetails
            //
            this.portDetails.Visible = false;
            this.portDetails.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            this.portDetails.RemoveRequested += this.portDetails_RemoveRequested;
            this.portDetails.PreferredSizeChanged += this.portDetails_PreferredSizeChanged;
            this.portDetails.PortNavigationRequested += this.portDetails_PortNavigationRequested;
            this.portDetails.PortMoveRequested += this.portDetails_PortMoveRequested;
            this.portDetails.VisibilityToggled += this.portDetails_VisibilityToggled;
            this.portDetails.ArrayHandlingClicked += this.PortDetails_ArrayHandlingClicked;


            // 
            // DataViewChart
            // 
            this.Controls.Add(this.arrayHandler);
            this.Controls.Add(this.portDetails);
         
            this.ResumeLayout(false);
            this.PerformLayout();
		}
		#endregion

		/// <summary>
		/// Places the legend panel just below the page selector while array mode is on, so the two
		/// do not overlap, and at the top edge otherwise. The preferred size is recomputed first so
		/// the panel fits its current entries.
		/// </summary>
		private void LayoutInfo()
		{
			this.SuspendLayout();
			portDetails.SetPreferredSize();
			portDetails.Location = new Point(0, this.ArrayMode ? this.arrayHandler.Height : 0);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#region Events handling
		private void portDetails_VisibilityToggled(object sender, PortEventArgs e)
		{
			var item = FindPortItem(e.Port);
			if (item != null)
			{
				// Only the item's flag is flipped here; the axis domains are not recomputed, so
				// the axes keep their extent while the item is hidden.
				item.Visible = !item.Visible;
				UpdateInfo();
				Invalidate();
			}
		}

		private void PortDetails_ArrayHandlingClicked(object sender, PortEventArgs e)
		{
			// Only array-capable items that allow switching react. An item switched into array
			// mode while the chart is already paging takes the current page, so it shows the same
			// index as the others. UpdateArrayMode runs before the domains and the legend are
			// rebuilt, so those steps see the settled paging state.
			var item = FindPortItem(e.Port) as IChartArrayItem;
			if (item != null && item.CanSwitchArrayMode)
			{
				item.InArrayMode = !item.InArrayMode;
				if (item.InArrayMode && arrayMode)
				{
					item.CurrentIndex = this.arrayHandler.CurrentPage;
				}
				UpdateArrayMode();
				UpdateDomains();
				UpdateInfo();
				Invalidate();
			}
		}

		private void portDetails_PortNavigationRequested(object sender, PortEventArgs e)
		{
			OnPortNavigationRequested(e);
		}

		private void portDetails_PreferredSizeChanged(object sender, System.EventArgs e)
		{
			LayoutInfo();
		}

		private void portDetails_RemoveRequested(object sender, PortEventArgs e)
		{
			RemovePort(e.Port);
		}

		/// <summary>
		/// Moves one legend entry onto another. The target index is read before the moving item is
		/// removed, so with [A,B,C] moving A onto C gives [B,C,A], and moving C onto A gives
		/// [C,A,B]. Canceled tells the legend whether the move took place; it is set when either
		/// port has no item.
		/// </summary>
		private void portDetails_PortMoveRequested(object sender, PortMoveEventArgs e)
		{
			var movingItem = FindPortItem(e.MovingPort);
			var targetItem = FindPortItem(e.TargetPort);
			if (movingItem != null && targetItem != null)
			{
				var idx = items.IndexOf(targetItem);
				items.Remove(movingItem);
				items.Insert(idx, movingItem);
				UpdateInfo();
				Invalidate();
				e.Canceled = false;
			}
			else
			{
				e.Canceled = true;
			}
		}
		#endregion

		#region Layout Management
		/// <summary>
		/// Shrinks the base client area from the top by the page selector's height when array mode
		/// is on. The plot area then starts right of the left axis, is as wide as the bottom axis
		/// length and leaves room below for the bottom axis. While either axis is still null, only
		/// the array-adjusted client area is returned.
		/// </summary>
		protected override Rectangle ComputeScrollableArea()
		{
			var clientRect = base.ComputeScrollableArea();
			if (ArrayMode)
			{
				var hdr = arrayHandler.Height;
				clientRect.Y += hdr;
				clientRect.Height -= hdr;
			}

			if (leftAxis == null || bottomAxis == null)
				return clientRect;

			return new Rectangle(
				clientRect.Left + leftAxis.BoundingRect.Width,
				clientRect.Top,
				Math.Max(0, bottomAxis.Length),
				Math.Max(0, clientRect.Height - clientRect.Top + Padding.Top - bottomAxis.BoundingRect.Height));
		}

		/// <summary>
		/// Every layout pass fits the axes to the new size again and updates the scroll bar's
		/// visibility.
		/// </summary>
		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			UpdateContents();
			UpdateControls();
		}

		/// <summary>
		/// The scroll bar is shown only when it is enabled and CanShowControls allows it.
		/// </summary>
		protected void UpdateControls()
		{
			if (CanUpdate)
			{
				HorizontalScrollBar.Visible = HorizontalScrollBar.Enabled && CanShowControls;
			}
		}

		/// <summary>
		/// Collects paging state from items that are in array mode. The page count is the largest
		/// Size among them and the current page is the first such item's CurrentIndex. For example,
		/// sizes 3 and 5 with indices 2 and 4 give Count 5 and CurrentPage 2. When ArrayMode was
		/// already true, OnArrayModeChanged does not run, so the items are not synchronised to the
		/// page again.
		/// </summary>
		protected void UpdateArrayMode()
		{
			if (!CanUpdate)
				return;

			bool arrayMode = false;
			int arrayCount = 0;
			int arrayIndex = -1;
			foreach (var item in items.OfType<IChartArrayItem>())
			{
				if (item.InArrayMode)
				{
					arrayMode = true;
					arrayCount = Math.Max(arrayCount, item.Size);
					if (arrayIndex < 0)
					{
						arrayIndex = item.CurrentIndex; //on first item
					}
				}
			}
			if (arrayMode)
			{
				this.arrayHandler.Count = arrayCount;
				this.arrayHandler.CurrentPage = arrayIndex;
				this.ArrayMode = true;
			}
			else
			{
				this.ArrayMode = false;
			}
		}

		/// <summary>
		/// Horizontal first, then vertical with permission to relayout contents. Both do nothing
		/// while no item has data.
		/// </summary>
		protected void UpdateDomains()
		{
			if (!CanUpdate)
				return;

			UpdateHDomain();
			UpdateVDomain(true);
		}

		/// <summary>
		/// The X extent is the union over non-empty series with xmin &lt; xmax, and the axis unit
		/// is the first such series' ChannelSize; in debug builds an assertion checks that the
		/// other series use the same size. Range overlays can widen this extent and add margins. If
		/// the result is still empty the domain falls back to 0..1, and a unit of zero or less
		/// becomes 1.
		/// </summary>
		protected void UpdateHDomain()
		{
			if (IsDataEmpty)
				return;

			float min = 0, max = 1, size = 1;
			bool minmaxInitialized = false;
			foreach (var serie in Series)
			{
				if (serie.IsEmpty)
					continue;

				var xmin = serie.CurrentXMinimum;
				var xmax = serie.CurrentXMaximum;
				if (xmin < xmax)
				{
					if (!minmaxInitialized)
					{
						min = xmin;
						max = xmax;
						size = serie.ChannelSize;
						minmaxInitialized = true;
					}
					else
					{
						Debug.Assert(size == serie.ChannelSize);
						min = Math.Min(min, xmin);
						max = Math.Max(max, xmax);
					}
				}
			}
			float constMinimum, constMaximum;
			if (GetConstantsExtrema(out constMinimum, out constMaximum))
			{
				// prevMin holds the series minimum, or 0 when no series contributed, and serves as
				// the grid origin for the column snap below.
				float prevMin = min;
				if (minmaxInitialized)
				{
					min = Math.Min(constMinimum, min);
					max = Math.Max(constMaximum, max);
				}
				else
				{
					min = constMinimum;
					max = constMaximum;
					minmaxInitialized = true;
				}
				// Margins are 10% of the span, or 1 when the span is below 0.001. The left margin
				// is added only when some overlay value is at or below zero; the right margin is
				// always added. Example: series 0..10 and ranges -2..12 give -2..12, span 14,
				// margin 1.4, so the domain becomes -3.4..13.4.
				var margin = Math.Abs(max - min) < 0.001f ? 1f : (max - min) * 0.1f; //10% margins
				if (constMinimum <= 0 || constMaximum <= 0)
				{
					min -= margin;
				}
				max += margin;
				if ((bottomAxis.Options & ChartAxisOptions.ColumnSeries) != 0)
				{
					// Snaps the left edge down onto the column grid that starts at prevMin.
					// Continuing the example with size 1 and prevMin 0, floor(-3.4) gives -4.
					min = (float)Math.Floor((min - prevMin) / size) * size + prevMin;
				}
			}
			if (min >= max)
			{
				min = 0;
				max = 1;
			}
			if (size <= 0)
			{
				size = 1;
			}
			BottomAxis.SuspendLayout();

			bottomAxis.DataMinimum = min;
			bottomAxis.DataMaximum = max;
			bottomAxis.Unit = size;

			// when profiles with different sizes then contents must be re-evaluated
			var subl = BottomAxis.ResumeLayout(true);
			// A relayout of contents is triggered when the axis's ResumeLayout returns true, or
			// when neither the series nor the ranges supplied an extent.
			if (subl || !minmaxInitialized)
			{
				UpdateContents();
			}
		}

		/// <summary>
		/// Sets the left axis domain from the series' Y extents. When none exist, or both ends are
		/// 0, it uses 0..1 without margins. It returns true only when allowContentsUpdate is true,
		/// ResumeLayout returns true and UpdateContents ran; with false it only sets the domain and
		/// returns false.
		/// </summary>
		protected bool UpdateVDomain(bool allowContentsUpdate)
		{
			if (IsDataEmpty)
				return false;

			float min, max;
			bool minSet = true;
			if (!GetSeriesVExtrema(out min, out max) || (min == 0 && max == 0))
			{
				min = 0;
				max = 1;
				minSet = false;
			}
			LeftAxis.SuspendLayout();
			if (minSet)
			{
				// Example: Y 2..7 gives a span of 5 and a margin of 0.5, so the domain is
				// 1.5..7.5. For column series the bottom stays at the 0 forced by
				// GetSeriesVExtrema and only the top grows, to 7.7.
				float margin = Math.Abs(max - min) < 0.001f ? 1f : (max - min) * 0.1f; //10% margins
				if ((leftAxis.Options & ChartAxisOptions.ColumnSeries) == 0)
				{
					min -= margin;
				}
				max += margin;
			}
			leftAxis.DataMinimum = min;
			leftAxis.DataMaximum = max;

			allowContentsUpdate &= leftAxis.ResumeLayout(true);
			if (allowContentsUpdate)
			{
				UpdateContents();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Uses the data source label when the port's label source has one, and the port name
		/// otherwise. A suffix is then added, checked in this order: Nil, missing or NULL data,
		/// ambiguous index range. Only the first matching suffix is added.
		/// </summary>
		private string GetPortItemInfo(IPortItem item)
		{
			var labelPort = DataSourceHelper.GetLabelSource(item.Port.OriginalPort);
			string str;
			ILabelablePort labelPortTemp = null;
			if (labelPort != null && (labelPortTemp = labelPort) != null && labelPortTemp.HasLabel)
				str = labelPortTemp.DataSourceLabel;
			else
				str = item.Port.Name;
			if (item.IsNil)
			{
				return string.Format("{0} (Nil)", str);
			}
			if (item.Data == null || item.Data.TypeKind == Garmetra.TypeKind.NULL)
			{
				return string.Format("{0} {1}", str, Translator.Tr("(No data)"));
			}
			var amb = item as IndexRangeCollectionItem;
			if (amb != null && amb.IsAmbiguous)
			{
				return string.Format("{0} {1}", str, Translator.Tr("(Ambiguous)"));
			}
			return str;
		}

		/// <summary>
		/// Rebuilds the legend entries. It calls ResetColor first and then walks the series and
		/// then the ranges in list order, which is the same palette walk that painting does, so
		/// each legend swatch matches the drawn colour. With a single item no swatch is shown, or a
		/// mixed swatch for an array-capable series not in array mode. With several items each
		/// entry gets the current palette colour.
		/// </summary>
		private void UpdateInfo()
		{
			if (!CanUpdate)
				return;

			// PortCount counts every item, range overlays included, so one series plus one range
			// already counts as multiple ports.
			bool multiplePorts = PortCount > 1;
			ResetColor();

			foreach (var serie in Series)
			{

                bool currentTone = true;
                var portItem = serie as IPortItem;
                if (portItem != null)
                {
                    var arrayItem = serie as IChartArrayItem;

                    PortDetails.LegendColor colored;
                    Color color;

                    if (!multiplePorts)
                    {
                        if (arrayItem != null && arrayItem.CanSwitchArrayMode && !arrayItem.InArrayMode)
                        {
                            colored = PortDetails.LegendColor.Mix;
                            color = Color.Empty;
                        }
                        else
                        {
                            colored = PortDetails.LegendColor.None;
                            color = Color.Empty;
                        }
                    }
                    else
                    {
                        colored = PortDetails.LegendColor.Solid;
                        ColorSource.ResetToCurrent();
                        ILabelablePort label = null;
                        if (DataSourceHelper.HasLabel(portItem.Port.OriginalPort, out label))
                        {
                            // A labelled port with a pinned colour shows that colour and does not
                            // move the palette forward, so the next unpinned series takes the
                            // palette slot it would otherwise have used.
                            var pinnedColorIndex = ColorSource.GetPinnedColorIndex(portItem.Port.OriginalPort);
                            if (pinnedColorIndex != null)
                            {
                                ColorSource.SetCurrentColor(ColorSource.GetColorByIndex((int)pinnedColorIndex, false, false));
                                currentTone = false;
                            }
                        }
                        color = ColorSource.Color;
                    }

                    portDetails.SetPortInfo(portItem.Port, GetPortItemInfo(portItem), colored, color, true, arrayItem != null && arrayItem.CanSwitchArrayMode, arrayItem != null && arrayItem.InArrayMode);
                }

                if (currentTone)
                {
                    ColorSource.MoveToNextColor();
                }
			}

			foreach (var range in Ranges)
			{
                ColorSource.ResetToCurrent();
                var currentTone = true;
                ILabelablePort label = null;
                if (DataSourceHelper.HasLabel(range.Port.OriginalPort, out label))
                {
                    var color = ColorSource.GetPinnedColorIndex(range.Port.OriginalPort);
                    if (color != null)
                    {
                        ColorSource.SetCurrentColor(ColorSource.GetColorByIndex((int)color, false, false));
                        currentTone = false;
                    }
                }
                // Range overlays always get a solid swatch, even when they are the only item.
                portDetails.SetPortInfo(range.Port, GetPortItemInfo(range), PortDetails.LegendColor.Solid, ColorSource.Color, true);

                if (currentTone)
                {
                    ColorSource.MoveToNextColor();
                }
			}
			LayoutInfo();
		}

		/// <summary>
		/// Flattens both ends of every pair from non-empty range items. Values [(3,3),(1,5)] give
		/// min 1 and max 5. When there are no pairs the infinities remain and the method returns
		/// false.
		/// </summary>
		private bool GetConstantsExtrema(out float min, out float max)
		{
			min = float.PositiveInfinity;
			max = float.NegativeInfinity;
			foreach (float val in Ranges.Where(it => !it.IsEmpty && it.Value != null).SelectMany(i => i.Value).SelectMany(i => new[] { i.Item1, i.Item2 }))
			{
				if (val < min)
					min = val;
				if (val > max)
					max = val;
			}
			return !float.IsInfinity(min) && !float.IsInfinity(max);
		}

		/// <summary>
		/// Unions CurrentYMinimum..CurrentYMaximum over non-empty series, skipping a series whose
		/// minimum exceeds its maximum.
		/// </summary>
		protected bool GetSeriesVExtrema(out float leftMin, out float leftMax)
		{
			leftMin = float.PositiveInfinity;
			leftMax = float.NegativeInfinity;

			if (IsDataEmpty)
				return false;

			bool minmaxInitialized = false;
			foreach (var serie in Series)
			{
				if (serie.IsEmpty)
					continue;

				float sLeftMin = serie.CurrentYMinimum, sLeftMax = serie.CurrentYMaximum;
				if (sLeftMin > sLeftMax)
					continue;

				if (!minmaxInitialized)
				{
					leftMin = sLeftMin;
					leftMax = sLeftMax;

					minmaxInitialized = true;
				}
				else
				{
					leftMin = Math.Min(leftMin, sLeftMin);
					leftMax = Math.Max(leftMax, sLeftMax);
				}
			}
			// Column series always start at 0. If every value is negative, for example -5..-2,
			// this yields 0..-2, the final check fails, and UpdateVDomain falls back to 0..1.
			if ((leftAxis.Options & ChartAxisOptions.ColumnSeries) != 0)
			{
				leftMin = 0;
			}
			return minmaxInitialized && !float.IsInfinity(leftMin) && !float.IsInfinity(leftMax) && leftMin <= leftMax;
		}

		/// <summary>
		/// Fits the axes into the client area. One pass sizes the axes, reads the resulting plot
		/// rectangle, places the axes on its edges and updates the scroll bars. The loop repeats
		/// when the scrollable area at the end of a pass differs from the one at its start, for
		/// example when a scroll bar appears and takes space, and stops after at most six passes.
		/// </summary>
		private void UpdateContents()
		{
			if (ClientRectangle.Size.IsEmpty)
				return;

			if (leftAxis == null || bottomAxis == null)
				return;

			//sometimes loop may be needed to have axis set properly (relative to scrollbars)
			int iterations = 0;
			while (true)
			{
				iterations++;

				//compute basic rectangles
				Rectangle scrollableArea = this.ScrollableArea;

				//reload clientPanel (space for axis)
				Rectangle availableRect = base.ComputeScrollableArea();
				// The left axis first gets the full height minus the page selector strip and one
				// and a half font heights. After chartRect is known, its length is set again to
				// the plot height.
				leftAxis.Length = availableRect.Height - (ArrayMode ? arrayHandler.Height : 0) - (int)(1.5f * Font.Height);

				//set length for x-axis
				bottomAxis.SuspendLayout();
				// The bottom axis gets the width left beside the left axis. With ExpandToFit set,
				// data narrower than that length is rescaled to fill it.
				bottomAxis.Length = availableRect.Width - leftAxis.BoundingRect.Width;
				//if there is space to spare then claim it
				if (((int)bottomAxis.Options & (int)ChartAxisOptions.ExpandToFit) > 0 && bottomAxis.PlottedDataSize < bottomAxis.Length)
				{
					bottomAxis.Rescale(ChartAxisScaleChangeType.Fit);
				}
				bottomAxis.ResumeLayout(true);
				if (inconsistentData || leftAxis.DataMaximum <= leftAxis.DataMinimum || bottomAxis.DataMaximum <= bottomAxis.DataMinimum)
				{
					contentWidth = 0;
				}
				else
				{
					contentWidth = bottomAxis.PlottedDataSize;
				}
				chartRect = ScrollableArea;

				//and setup axis translations
				leftAxis.Location = chartRect.Location;
				leftAxis.Length = chartRect.Height;
				bottomAxis.Location = new Point(chartRect.Left, chartRect.Bottom);

				UpdateScrollbars();

				if (UpdateVDomain(false))
				{
					if (iterations < 5)
						continue;
				}
				// ComputeScrollableArea is called again here so the check uses the axis sizes from
				// this pass.
				if (scrollableArea == ComputeScrollableArea() || iterations > 5)
					break;
			}
		}

		/// <summary>
		/// Applies Original or FitToWindow to the bottom axis scale and lays the contents out
		/// again. Manual returns early because Zoom does its own rescale and relayout.
		/// </summary>
		private void OnZoomModeChanged()
		{
			if (zoomMode == ChartSizeMode.Manual)
				return;
			switch (zoomMode)
			{
				case ChartSizeMode.Original:
					bottomAxis.Rescale(ChartAxisScaleChangeType.Default);
					break;
				case ChartSizeMode.FitToWindow:
					bottomAxis.Rescale(ChartAxisScaleChangeType.Fit);
					break;
			}
			
			UpdateContents();
			Invalidate(false);
		}

		/// <summary>
		/// Zooms the bottom axis while keeping the data under the cursor in place. point is the
		/// cursor's fraction of the plot width, and handlePointRelatively is the matching fraction
		/// of the whole content. After the rescale, the scroll offset puts that content fraction
		/// back under the cursor.
		/// </summary>
		private void Zoom(ZoomDirection zoomDirection, Point location)
		{
            if (!CanShowControls)
            {
                return;
            }

			ZoomMode = ChartSizeMode.Manual;
			var point = (location.X - LeftAxis.Location.X) / (float)chartRect.Width;
			var handlePointRelatively = (float)(AutoScrollPosition.X + chartRect.Width * point) / contentWidth;
			if (zoomDirection == ZoomDirection.Out)
			{
				bottomAxis.Rescale(ChartAxisScaleChangeType.RelativeDown);
			}
			else
			{
				bottomAxis.Rescale(ChartAxisScaleChangeType.RelativeUp);
			}
			UpdateContents();
			Invalidate(false);
			// Example: plot width 400, cursor 100 px in (point 0.25), scroll 0, content 400, so
			// the content fraction is 0.25. Zooming in to content 800 gives scroll 800*0.25 -
			// 400*0.25 = 100, capped at 800 - 400.
			var scrollPoint = Math.Min(contentWidth - chartRect.Width, (int)Math.Round(contentWidth * handlePointRelatively - chartRect.Width * point));
			AutoScrollPosition = new Point(scrollPoint, 0);
		}
		#endregion

		#region IDataView implementation

		public override IEnumerable<InstancedPort> Ports
		{
			get { return items.OfType<IPortItem>().Select(ci => ci.Port); }
		}

		/// <summary>
		/// Counts every item, range overlays included, not only series.
		/// </summary>
		public override int PortCount
		{
			get { return items.Count; }
		}

		public override Rectangle ContentRectangle
		{
			get { return new Rectangle(Point.Empty, new Size(contentWidth, chartRect.Height)); }
		}

		/// <summary>
		/// Copies the port's current data into the item while the stream is locked; the lock is
		/// released when the using block ends. It returns false, and keeps the item's previous
		/// data, when LockDataStream returns null.
		/// </summary>
		private bool UpdateItemData(IPortItem item)
		{
			using (ZENLEVIO.Common.PortStreamRef stream = item.Port.LockDataStream(50))
			{
				if (stream == null)
					return false;
				item.Data = stream.GarmetraData;
				return true;
			}
		}

		/// <summary>
		/// A null predicate refreshes every port. The follow-up steps run only when at least one
		/// item received data. Index ranges are refreshed after the array state because their
		/// mapping reads the series' data.
		/// </summary>
		public override bool UpdateData(Func<InstancedPort, bool> predicate)
		{
			bool anyUpdated = false;
			foreach (var chartItem in items)
			{
				var item = chartItem as IPortItem;
				if (item != null
					&& (predicate == null || predicate(item.Port))
					&& UpdateItemData(item))
				{
					anyUpdated = true;
				}
			}
			if (anyUpdated)
			{
				UpdateArrayMode();
				UpdateIndexRanges();
				UpdateDomains();
				UpdateInfo();
				Invalidate(false);
				UpdateControls();
			}
			return anyUpdated;
		}

		/// <summary>
		/// Index ranges convert indices through the single series' scale and offset, so they are
		/// converted again whenever series data changes.
		/// </summary>
		private void UpdateIndexRanges()
		{
			foreach (var item in Ranges.OfType<IndexRangeCollectionItem>())
				item.Update();
		}

		/// <summary>
		/// The item is rebuilt because AddPortItem chooses the item class from the port's data
		/// type. The rebuilt item is appended, so it moves to the end of the legend and of the
		/// colour order.
		/// </summary>
		public override void UpdatePortType(InstancedPort port)
		{
			if (FindPortItem(port) == null)
				return;

			SuspendPortEvents();
			//for sure
			RemovePortItem(port);
			AddPortItem(port);
			ResumePortEvents(false);
		}

		public override void UpdatePortName(InstancedPort port)
		{
			this.UpdateInfo();
			base.UpdatePortName(port);
		}

		/// <summary>
		/// Clears every item's data but keeps the items; axis domains and the legend are not
		/// recomputed here.
		/// </summary>
		public override void Reset()
		{
			foreach (var item in items)
				item.Data = null;
			Invalidate();
		}

		public override void Clear()
		{
			// The list is copied first because RemoveItem changes items while it is enumerated.
			foreach (var item in items.ToList())
				RemoveItem(item);
		}

		private void ClearSeries()
		{
			foreach (var serie in Series.ToList())
				RemoveItem(serie);
			Invalidate();
		}

		/// <summary>
		/// Items backed by a port go through RemovePort so the port removal follows the normal port
		/// path. Other items are dropped here and the domains, paging and controls are refreshed.
		/// </summary>
		protected void RemoveItem(IChartItem item)
		{
			if (item is IPortItem)
			{
				RemovePort((item as IPortItem).Port);
				return;
			}

			if (items.Remove(item))
			{
				UpdateDomains();
				UpdateArrayMode();
				UpdateControls();
				Invalidate();
			}
		}

		protected override void OnPortAdded(PortModifiedEventArgs e)
		{
			SuspendPortEvents();
			// IsDataUpdated reports whether the new port's data could be read right away.
			e.IsDataUpdated = AddPortItem(e.Port);
			base.OnPortAdded(e);
			ResumePortEvents(false);
		}

		/// <summary>
		/// Picks the item class from the port's core type name. If CreateItem returns null the port
		/// is not added and the method returns false. An item whose stream cannot be locked is
		/// still added, but without data, and the axis domains are not recomputed.
		/// </summary>
		private bool AddPortItem(InstancedPort port)
		{
			var name = port.DataType.GetCoreTypeName();
			IChartItem result;
			if (name == "Integer" || name == "Real" || name == "Interval" || name == "ProfileSection" || name == "ProfileStripe" || name == "ProfileEdge" || name == "ProfileRidge" || name == "Extremum1D")
			{
				result = new ValueRangeCollectionItem(this, port);
			}
			else if (name == "Range")
			{
				result = new IndexRangeCollectionItem(this, port);
			}
			else
			{
				result = CreateItem(port);
			}
			if (result == null)
				return false;

			// A new array-capable item joins the current page when the chart is already paging.
			if (arrayMode && result is IChartArrayItem)
			{
				((IChartArrayItem)result).CurrentIndex = this.arrayHandler.CurrentPage; //after add
			}

			items.Add(result);
			portDetails.AddPort(port);

			bool updated = false;
			using (ZENLEVIO.Common.PortStreamRef stream = port.LockDataStream(50))
			{
				if (stream != null)
				{
					result.Data = stream.GarmetraData;
					updated = true;
				}
			}
			// Runs even without data, because a new series changes whether existing index ranges
			// are ambiguous.
			UpdateIndexRanges();
			if (updated)
			{
				UpdateDomains();
				UpdateArrayMode();
			}
			UpdateControls();
			UpdateInfo();
			Invalidate();
			return updated;
		}

		/// <summary>
		/// Returns the first port item whose port equals the given one under the == operator, or
		/// null when there is none.
		/// </summary>
		private IPortItem FindPortItem(InstancedPort port)
		{
			var item = items.FirstOrDefault(i => (i is IPortItem) && (
				(i as IPortItem).Port == port));
			return item as IPortItem;
		}

		/// <summary>
		/// An unknown port yields 0. ArrayNavigation is reported only when the item can switch
		/// modes and is in array mode.
		/// </summary>
		public override PortViewFlags GetPortFlags(InstancedPort port)
		{
			var item = FindPortItem(port);
			if (item == null)
			{
				return 0;
			}
			var res = PortViewFlags.None;
			if (!item.Visible)
			{
				res |= PortViewFlags.Hidden;
			}
			var arrayItem = item as IChartArrayItem;
			if (arrayItem != null && arrayItem.CanSwitchArrayMode && arrayItem.InArrayMode)
			{
				res |= PortViewFlags.ArrayNavigation;
			}
			return res;
		}

		/// <summary>
		/// Applies flags restored from outside. Visibility and array mode are mirrored into the
		/// legend, and paging is recomputed for array-capable items.
		/// </summary>
		public override void SetPortFlags(InstancedPort port, PortViewFlags value)
		{
			var item = FindPortItem(port);
			if (item != null)
			{
				item.Visible = (value & PortViewFlags.Hidden) == 0;
				portDetails.SetPortVisible(port, item.Visible);
				var arrayItem = item as IChartArrayItem;
				if (arrayItem != null)
				{
					arrayItem.InArrayMode = (value & PortViewFlags.ArrayNavigation) != 0;
					portDetails.SetPortArrayHandling(port, arrayItem.CanSwitchArrayMode, arrayItem.InArrayMode);
					UpdateArrayMode();
				}
				if (this.CanUpdate)
				{
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Chart state is rebuilt before the base handler runs, so base listeners see the chart
		/// without the port.
		/// </summary>
		protected override void OnPortRemoved(PortRemovedEventArgs e)
		{
			RemovePortItem(e.Port);
			UpdateIndexRanges();
			UpdateDomains();
			UpdateArrayMode();
			UpdateControls();
			UpdateInfo();
			Invalidate();
			base.OnPortRemoved(e);
		}

		private void RemovePortItem(InstancedPort port)
		{
			// Every item bound to the port is removed and disposed, not only the first; the list
			// is copied so removal does not disturb the enumeration.
			foreach (var item in items.Where(p => p is IPortItem && (p as IPortItem).Port == port).ToList())
			{
				items.Remove(item);
				item.Dispose();
			}
			portDetails.RemovePort(port);
		}
		#endregion

		#region IDataView layout

		protected override void OnShowViewInfoChanged()
		{
			portDetails.Visible = ShowViewInfo;
			if (ShowViewInfo)
			{
				LayoutInfo();
			}
			base.OnShowViewInfoChanged();
		}
		#endregion

		#region IDataView state management
		/// <summary>
		/// The ViewOptions element is written only when the info is shown or the panel is
		/// collapsed; with both false nothing is stored, and LoadViewState then leaves the current
		/// values unchanged.
		/// </summary>
		public override void SaveViewState(XmlElement node)
		{
			if (ShowViewInfo || portDetails.Collapsed)
			{
				XmlElement optionsEl = node.OwnerDocument.CreateElement("ViewOptions");
				optionsEl.SetAttribute("ShowInfo", ShowViewInfo.ToString());
				optionsEl.SetAttribute("CollapseInfo", portDetails.Collapsed.ToString());
				node.AppendChild(optionsEl);
			}
		}

		/// <summary>
		/// A missing element, an empty attribute or an unparsable attribute leaves the current
		/// setting as it is.
		/// </summary>
		public override void LoadViewState(XmlElement node)
		{
			XmlElement optionsEl = node["ViewOptions"];
			if (optionsEl != null)
			{
				string val = optionsEl.GetAttribute("ShowInfo");
				bool bval;
				if (!string.IsNullOrEmpty(val) && bool.TryParse(val, out bval))
				{
					ShowViewInfo = bval;
				}
				val = optionsEl.GetAttribute("CollapseInfo");
				if (!string.IsNullOrEmpty(val) && bool.TryParse(val, out bval))
				{
					portDetails.Collapsed = bval;
				}
			}
		}

		/// <summary>
		/// Hides the info panel, expands it and returns the zoom to fit the window, which rescales
		/// the axis only if the mode was different.
		/// </summary>
		public override void ResetViewState()
		{
			ShowViewInfo = false;
			portDetails.Collapsed = false;
			ZoomMode = ChartSizeMode.FitToWindow;
		}
		#endregion

		/// <summary>
		/// The Update methods return early while CanUpdate is false, so this catches up on every
		/// change made while updates were suspended.
		/// </summary>
		protected override void OnUpdateResumed()
		{
			base.OnUpdateResumed();
			UpdateDomains();
			UpdateArrayMode();
			UpdateInfo();
			UpdateControls();
			Invalidate();
		}

		/// <summary>
		/// Unpins every colour, then pins palette indices for labelled ports while synchronisation
		/// with editor colours is on and a colour provider is set. Among the series only
		/// ChartPortItem instances take part; all range overlays do. A chart with exactly one item
		/// resets the palette with different arguments from the multi-item case.
		/// </summary>
		protected void ResetColor()
		{
			ColorSource.UnpinAll();
			IEnumerable<InstancedPort> ports = Series.OfType<ChartPortItem>().Select(s => s.Port);
			ports = ports.Concat(Ranges.Select(r => r.Port));
			foreach (var port in ports)
			{
				ILabelablePort label = null;
				if (DRAMEVANSettings.Instance.Options.PreviewsSettings.SynchronizeWithEditorColors && DataSourceColorProvider != null && DataSourceHelper.HasLabel(port.OriginalPort, out label))
				{
					ColorSource.PinColorIndex(port.OriginalPort, DataSourceColorProvider.GetLabelColorIndex(label));
				}
			}
			if (PortCount == 1)
			{
				colorSource.Reset(-1, true, false, false);
			}
			else
			{
				this.colorSource.Reset();
			}
		}

		/// <summary>
		/// Draws each range pair as a translucent band with edge lines across the full plot height.
		/// A zero-width pair, such as a single Integer value, draws only one line. Hidden ranges
		/// still advance the palette, so the colours of the others do not shift when one is
		/// toggled.
		/// </summary>
		private void OnPaintConstants(PaintEventArgs e)
		{
			if (!Ranges.Any())
				return;

			colorSource.Pen.Width = 1;

			// A wide, half-transparent white line is drawn under each one-pixel coloured line so
			// the edge stays visible over the series.
			using (var whitePen = new Pen(Color.FromArgb(120, Color.White), 3f))
			{
				foreach (var serie in Ranges)
				{
					ColorSource.ResetToCurrent();
					ILabelablePort label = null;
					// Here currentTone is true for labeled ports with a pinned color, and the
					// palette moves forward for all others, as in UpdateInfo.
					var currentTone = DataSourceHelper.HasLabel(serie.Port.OriginalPort, out label);
					if (currentTone)
					{
						var color = ColorSource.GetPinnedColorIndex(serie.Port.OriginalPort);
						currentTone = color != null;
						if (color != null)
						{
							ColorSource.SetCurrentColor(ColorSource.GetColorByIndex((int)color, false, false));
						}
					}
					if (!serie.IsEmpty && serie.Value != null)
					{
						if (serie.Visible)
						{
							foreach (var value in serie.Value)
							{
								// Pairs are in axis units; AxisToScreen plus chartRect.Left gives
								// client X before the scroll translation set up in OnPaint.
								int x1 = (int)bottomAxis.AxisToScreen(value.Item1) + chartRect.Left;
								int x2 = (int)bottomAxis.AxisToScreen(value.Item2) + chartRect.Left;
								int left = Math.Min(x1, x2);
								int right = Math.Max(x1, x2);
								if (e.Graphics.ClipBounds.IntersectsWith(new RectangleF(left, chartRect.Top, right - left, chartRect.Height)))
								{
									if (x1 != x2)
									{
										using (var brush = new SolidBrush(Color.FromArgb(128, colorSource.Color)))
										{
											e.Graphics.FillRectangle(brush, x1, chartRect.Top, x2 - x1, chartRect.Height);
										}
										e.Graphics.DrawLine(whitePen, x1, chartRect.Top, x1, chartRect.Bottom);
										e.Graphics.DrawLine(colorSource.Pen, x1, chartRect.Top, x1, chartRect.Bottom);
									}
									e.Graphics.DrawLine(whitePen, x2, chartRect.Top, x2, chartRect.Bottom);
									e.Graphics.DrawLine(colorSource.Pen, x2, chartRect.Top, x2, chartRect.Bottom);
								}
							}
						}
					}
					if (!currentTone)
						colorSource.MoveToNextColor();
				}
			}
		}

		/// <summary>
		/// When GetInfo returns text, only that text is drawn, centred. Otherwise the chart paints,
		/// in order, the left axis, the bottom axis shifted by the scroll offset, the series
		/// clipped to chartRect, the range overlays clipped and shifted, and a border. The clip and
		/// transform are restored after each step.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			var info = GetInfo();
			if (!string.IsNullOrEmpty(info))
			{
				TextRenderer.DrawText(
					e.Graphics, info, Font, ClientRectangle, Color.White, Color.Transparent,
					TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix |
					TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform |
					TextFormatFlags.VerticalCenter);
				return;
			}

			if (chartRect.Width > 0 && chartRect.Height > 0)
			{
				RectangleF rect;
				System.Drawing.Drawing2D.Matrix matrix;

				rect = e.Graphics.ClipBounds;
				matrix = e.Graphics.Transform;

				//1 axisy
				if (leftAxis.Visible)
				{
					leftAxis.Paint(e);
				}
				if (bottomAxis.Visible)
				{
					// Limits the bottom axis drawing to the span of the left axis and plot,
					// extended down by the bottom axis's height, and shifts it by the horizontal
					// scroll offset.
					e.Graphics.IntersectClip(new Rectangle(leftAxis.BoundingRect.Left, leftAxis.BoundingRect.Top,
						chartRect.Width + leftAxis.BoundingRect.Width,
						chartRect.Height + bottomAxis.BoundingRect.Height));
					e.Graphics.TranslateTransform(-this.AutoScrollPosition.X, 0);

					bottomAxis.Paint(e);

					e.Graphics.Transform = matrix;
					e.Graphics.SetClip(rect);
				}
				//2 serie
				ResetColor();

				// ResetColor runs just before the series so the palette walk starts from the same
				// state as in UpdateInfo.
				if (e.Graphics.ClipBounds.IntersectsWith(chartRect))
				{
					e.Graphics.IntersectClip(chartRect);
					OnPaintSeries(e);

					e.Graphics.Transform = matrix;
					e.Graphics.SetClip(rect);
				}
				//3 constans
				e.Graphics.IntersectClip(chartRect);
				// Range overlays are shifted by the scroll offset here, so OnPaintConstants works
				// in content coordinates.
				e.Graphics.TranslateTransform(-this.AutoScrollPosition.X, 0);

				OnPaintConstants(e);

				e.Graphics.Transform = matrix;
				e.Graphics.SetClip(rect);

				//4 otaczajacy rect
				e.Graphics.DrawRectangle(Pens.White, chartRect);
			}
		}

		#region mouse/key events
		/// <summary>
		/// Each mouse and key event is passed to the current manual tool first and then to the base
		/// handler.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (CurrentManualTool != null)
			{
				CurrentManualTool.MouseDown(this, e);
			}
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (CurrentManualTool != null)
			{
				CurrentManualTool.MouseUp(this, e);
			}
			base.OnMouseUp(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (CurrentManualTool != null)
			{
				CurrentManualTool.MouseMove(this, e);
			}
			base.OnMouseMove(e);
		}

		protected override void OnMouseCaptureChanged(System.EventArgs e)
		{
			// The tool is told only when capture is lost, not when it is gained.
			if (!this.Capture && CurrentManualTool != null)
			{
				CurrentManualTool.MouseLost(this, e);
			}
			base.OnMouseCaptureChanged(e);
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			if (CurrentManualTool != null)
			{
				CurrentManualTool.MouseWheel(this, e);
			}
			base.OnMouseWheel(e);
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			if (CurrentManualTool != null)
			{
				CurrentManualTool.MouseDoubleClick(this, e);
			}
			base.OnMouseDoubleClick(e);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (CurrentManualTool != null)
			{
				CurrentManualTool.KeyDown(this, e);
			}
			base.OnKeyDown(e);
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			if (CurrentManualTool != null)
			{
				CurrentManualTool.KeyUp(this, e);
			}
			base.OnKeyUp(e);
		}

		/// <summary>
		/// Both axes always draw with the chart's font.
		/// </summary>
		protected override void OnFontChanged(System.EventArgs e)
		{
			leftAxis.Font = bottomAxis.Font = Font;
			base.OnFontChanged(e);
		}
		#endregion

		/// <summary>
		/// Acts only when the synchronisation setting differs from the colour source's mode, and
		/// then rebuilds the legend colours.
		/// </summary>
		private void UpdatePalette()
		{
			if (this.colorSource.SynchronizedMode != DRAMEVANSettings.Instance.Options.PreviewsSettings.SynchronizeWithEditorColors)
			{
				this.colorSource.SynchronizedMode = DRAMEVANSettings.Instance.Options.PreviewsSettings.SynchronizeWithEditorColors;
				this.UpdateInfo();
				ResetColor();
			}
		}

		#region array mode
		/// <summary>
		/// Items that can page through array data. Size is the number of pages the item has, and
		/// CurrentIndex is the page it shows.
		/// </summary>
		protected interface IChartArrayItem
		{
			bool CanSwitchArrayMode { get; }
			bool InArrayMode { get; set; }
			int Size { get; }
			int CurrentIndex { get; set; }
		}

		/// <summary>
		/// Every array-capable item receives the new page, including those not in array mode.
		/// </summary>
		private void arrayHander_IndexChanged(object sender, System.EventArgs e)
		{
			foreach (var item in items.OfType<IChartArrayItem>())
			{
				item.CurrentIndex = this.arrayHandler.CurrentPage;
			}
			UpdateDomains();
			UpdateInfo();
			Invalidate();
		}

		/// <summary>
		/// The page selector is enabled exactly while it is visible. Entering array mode moves
		/// every array-capable item to the current page, and the legend is moved below or back
		/// above the selector.
		/// </summary>
		private void OnArrayModeChanged()
		{
			arrayHandler.Enabled = arrayHandler.Visible = arrayMode;
			if (arrayMode)
			{
				foreach (var item in items.OfType<IChartArrayItem>())
				{
					item.CurrentIndex = arrayHandler.CurrentPage;
				}
			}
			LayoutInfo();
		}
		#endregion     

		#region GetInfo
		/// <summary>
		/// Returns null when some item has data, so the chart is drawn. Otherwise it returns Nil
		/// when every item is Nil, which includes a chart with no items because All is true for an
		/// empty list. Empty array is returned when every item holds a list with zero elements, and
		/// No data in all other cases.
		/// </summary>
		protected virtual string GetInfo()
		{
			if (IsDataEmpty)
			{
				if (items.All(item => item.IsNil))
				{
					return Translator.Tr("Nil");
				}
				if (items.All(item =>
				{
					if (!item.IsEmpty || item.Data == null)
						return false;
					var list = item.Data.DropNil<Garmetra.List>();
					return list != null && list.Count == 0;
				}))
				{
					return Translator.Tr("Empty array");
				}
				return Translator.Tr("No data");
			}
			return null;
		}
		#endregion

		/// <summary>
		/// Scrolling fits the vertical domain to the series' current Y extents again.
		/// </summary>
		protected override void OnAutoScrollPositionChanged()
		{
			UpdateVDomain(true);
			base.OnAutoScrollPositionChanged();
		}

		#region Disposable pattern
		/// <summary>
		/// Besides the base cleanup, it disposes both axes and every item and removes the toolset
		/// and settings handlers, so the static settings object no longer holds on to the chart.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (disposing)
			{
				bottomAxis.Dispose();
				leftAxis.Dispose();
				foreach (var item in items)
				{
					item.Dispose();
				}
				UnsubscribeFromToolset();
				DRAMEVANSettings.Instance.Options.PreviewsSettings.SynchronizeWithEditorColorsChanged -= PreviewsSettings_SynchronizeWithEditorColorsChanged;
			}
		}
		#endregion

        #region toolset
        /// <summary>
        /// Follows tool switches and per-tool cursor changes so the chart's cursor matches the
        /// active tool; it does nothing when Toolset is null.
        /// </summary>
        protected void SubscribeToToolset()
        {
            if (this.Toolset != null)
            {
                Toolset.CurrentToolChanged += DataViewToolset_CurrentToolChanged;
                foreach (var tool in Toolset.Tools.OfType<IDataViewManualTool>())
                {
                    tool.CursorChanged += tool_CursorChanged;
                }
            }
        }

        protected void UnsubscribeFromToolset()
        {
            if (this.Toolset != null)
            {
                Toolset.CurrentToolChanged -= DataViewToolset_CurrentToolChanged;
                foreach (var tool in Toolset.Tools.OfType<IDataViewManualTool>())
                {
                    tool.CursorChanged -= tool_CursorChanged;
                }
            }
        }

        private void tool_CursorChanged(object sender, System.EventArgs e)
        {
            UpdateCursor();
        }

        private void DataViewToolset_CurrentToolChanged(object sender, System.EventArgs e)
        {
            UpdateCursor();
            Invalidate();
        }

        /// <summary>
        /// Non-manual tools, or no tool at all, leave the arrow cursor.
        /// </summary>
        private void UpdateCursor()
        {
            Cursor = CurrentManualTool != null ? CurrentManualTool.Cursor : Cursors.Arrow;
        }
        #endregion

		#region IChartItem and InstancedPortItem
		/// <summary>
		/// Common item contract: IsEmpty means no usable data, and IsNil means the port delivered
		/// an explicit nil.
		/// </summary>
		protected interface IChartItem : IDisposable
		{
			Garmetra.Data Data { get; set; }
			bool IsEmpty { get; }
			bool IsNil { get; }
			bool Visible { get; set; }
	        ChartItemAccessibleObject CreateAccessibleObject();
		}
		protected interface IPortItem : IChartItem, IDisposable
		{
			InstancedPort Port { get; }
		}
		/// <summary>
		/// The current X and Y extents feed the axis domains, and ChannelSize becomes the bottom
		/// axis unit.
		/// </summary>
		protected interface ISeriesItem : IChartItem, IDisposable
		{
			float CurrentYMaximum { get; }
			float CurrentYMinimum { get; }
			float CurrentXMaximum { get; }
			float CurrentXMinimum { get; }
			float ChannelSize { get; }
		}

	    /// <summary>
	    /// Leaf accessibility node for a chart item. Port returns an empty string for items that
	    /// are not bound to a port.
	    /// </summary>
	    protected abstract class ChartItemAccessibleObject : AccessibleObject
	    {
	        private Chart chart;
	        private IChartItem item;

	        public bool IsNil
	        {
	            get
	            {
	                return item.IsNil;
	            }
	        }

	        public bool IsEmpty
	        {
	            get
	            {
	                return item.IsEmpty;
	            }
	        }

	        public string Port
	        {
	            get 
	            {
	                if (!(item is IPortItem))
	                {
	                    return string.Empty;
	                }
	                return (item as IPortItem).Port.FullLocationDescription;
	            }
	        }

	        public Chart ParentChart { get { return chart; } }

	        protected IChartItem Item { get { return item; } }

	        public ChartItemAccessibleObject(Chart chart, IChartItem item)
	        {
	            this.chart = chart;
	            this.item = item;
	        }

	        public override int GetChildCount()
	        {
	            return 0;
	        }
	    }

	    protected class ValueRangeCollectionItemAccessibleObject : ChartItemAccessibleObject
	    {
	        public IEnumerable<Tuple<float, float>> ValueList
	        {
	            get
	            {
	                var item = Item as ValueRangeCollectionItem;
	                return item.Value;
	            }
	        }

	        public ValueRangeCollectionItemAccessibleObject(Chart chart, ValueRangeCollectionItem item)
	            :base(chart, item)
	        {
	        }
	    }

	    protected class IndexRangeCollectionItemAccessibleObject : ChartItemAccessibleObject
	    {
	        public IEnumerable<Tuple<float, float>> ValueList
	        {
	            get
	            {
	                var item = Item as IndexRangeCollectionItem;
	                return item.Value;
	            }
	        }

	        public bool IsAmbiguous
	        {
	            get
	            {
	                var item = Item as IndexRangeCollectionItem;
	                return item.IsAmbiguous;
	            }
	        }
	        

	        public IndexRangeCollectionItemAccessibleObject(Chart chart, IndexRangeCollectionItem item)
	            :base(chart, item)
	        {            
	        }
	    }

	    /// <summary>
	    /// Exposes the left axis as child 0, the bottom axis as child 1, and then the items in list
	    /// order, so child index i maps to items[i - 2]. There are no children while the data is
	    /// empty.
	    /// </summary>
	    internal class ChartAccessibleObject : Control.ControlAccessibleObject
	    {
	        protected Chart Chart
	        {
	            get { return Owner as Chart; }
	        }

	        public string Info
	        {
	            get { return this.Chart.GetInfo(); }
	        }

	        public ChartAccessibleObject(Chart chart)
	            : base(chart)
	        {
	        }

	        public override int GetChildCount()
	        {
	            if (this.Chart.IsDataEmpty)
	            {
	                return 0;
	            }
	            return 2 + this.Chart.items.Count;
	        }

	        public override AccessibleObject GetChild(int index)
	        {
	            switch (index)
	            {
	                case 0:
	                    return this.Chart.leftAxis.CreateAccessibleObject();
	                case 1:
	                    return this.Chart.bottomAxis.CreateAccessibleObject();
	                default:
	                    return this.Chart.items[index - 2].CreateAccessibleObject();
	            }
	        }
	    }

	    /// <summary>
	    /// Base for port-bound items. It stores normalised data and calls OnDataChanged after every
	    /// assignment, including null. Visible starts true.
	    /// </summary>
	    protected abstract class ChartPortItem : IChartItem, IPortItem
		{
			#region IChartItem
			private Chart chart;
			private Garmetra.Data data;
			private bool isNil = false;
			protected abstract void OnDataChanged();

			/// <summary>
			/// Raw NULL becomes null with IsNil false. Conditional and optional wrappers are
			/// unwrapped, and an empty unwrapped value becomes null with IsNil true. For example,
			/// an optional holding nothing gives IsEmpty and IsNil both true.
			/// </summary>
			public Garmetra.Data Data
			{
				get { return data; }
				set
				{
					data = value;
					isNil = false;
					if (data != null)
					{
						if (data.TypeKind == Garmetra.TypeKind.NULL)
						{
							data = null;
						}
						else
						{
							if (data.TypeKind == Garmetra.TypeKind.CONDITIONAL)
							{
								data = data.asConditional().Value;
							}
							else if (data.TypeKind == Garmetra.TypeKind.OPTIONAL)
							{
								data = data.asOptional().Value;
							}
							if (data == null || data.TypeKind == Garmetra.TypeKind.NULL)
							{
								data = null;
								this.isNil = true;
							}
						}
					}
					OnDataChanged();
				}
			}

			public Chart Chart
			{
				get { return chart; }
			}

			public virtual bool IsEmpty
			{
				get { return data == null; }
			}

			public bool IsNil
			{
				get { return isNil; }
			}

			public virtual void Dispose()
			{
	            
			}
			#endregion

			#region Port
			public bool Visible { get; set; }
			public InstancedPort Port { get; private set; }
	        public abstract ChartItemAccessibleObject CreateAccessibleObject();
			public ChartPortItem(Chart chart, InstancedPort port)
			{
				this.Port = port;
				this.chart = chart;
	            Visible = true;
			}
			#endregion
		}
		#endregion

		#region PointCollectionItem
		/// <summary>
		/// Value holds (start, end) pairs in bottom axis units, or null when the data type is not
		/// handled.
		/// </summary>
		protected abstract class RangeCollectionItem : ChartPortItem
		{
			#region PointValues
			public List<Tuple<float, float>> Value { get; protected set; }
			#endregion

			#region InstancedPortItem
			public RangeCollectionItem(Chart chart, InstancedPort port)
				: base(chart, port)
			{

			}
			#endregion
		}
		#endregion

		#region ValueRangeCollectionItem
		/// <summary>
		/// Single values become zero-width pairs such as (3,3). Intervals use Begin and End,
		/// sections and stripes use Point1 and Point2, and edges, ridges and extrema use Point. Nil
		/// list elements are dropped before conversion.
		/// </summary>
		protected class ValueRangeCollectionItem : RangeCollectionItem
		{
			#region RangeCollectionItem
			public ValueRangeCollectionItem(Chart chart, InstancedPort port) : base(chart, port)
			{
			}

			private Tuple<float, float> IntegerToTuple(Garmetra.Data data)
			{
				float value = data.asInt().Value;
				return Tuple.Create(value, value);
			}

			private Tuple<float, float> RealToTuple(Garmetra.Data data)
			{
				float value = data.asReal().Value;
				return Tuple.Create(value, value);
			}
			private Tuple<float, float> IntervalToTuple(Garmetra.Data data)
			{
				float minimum = data.asStruct()["Begin"].asFloat().Value;
				float maximum = data.asStruct()["End"].asFloat().Value;
				return Tuple.Create(minimum, maximum);
			}
			private Tuple<float, float> ProfileSectionStripeToTuple(Garmetra.Data data)
			{
				float minimum = data.asStruct()["Point1"].asFloat().Value;
				float maximum = data.asStruct()["Point2"].asFloat().Value;
				return Tuple.Create(minimum, maximum);
			}
			private Tuple<float, float> ProfileEdgeRidgeToTuple(Garmetra.Data data)
			{
				var value = data.asStruct()["Point"].asFloat().Value;
				return Tuple.Create(value, value);
			}

			protected override void OnDataChanged()
			{
				var data = Data;
				if (data == null)
				{
					Value = null;
					return;
				}
				if (data.TypeKind != TypeKind.LIST)
				{
					switch (data.Type.Name)
					{
						case "Integer":
							Value = new List<Tuple<float, float>> { IntegerToTuple(data) };
							break;
						case "Real":
							Value = new List<Tuple<float, float>> { RealToTuple(data) };
							break;
						case "Interval":
							Value = new List<Tuple<float, float>> { IntervalToTuple(data) };
							break;
						case "ProfileSection":
						case "ProfileStripe":
							Value = new List<Tuple<float, float>> { ProfileSectionStripeToTuple(data) };
							break;
						case "ProfileEdge":
						case "ProfileRidge":
						case "Extremum1D":
							Value = new List<Tuple<float, float>> { ProfileEdgeRidgeToTuple(data) };
							break;
						default:
							Value = null;
							break;
					}
					return;
				}

				var listData = data.asList();
				var items = listData.Select(i => i.OnlyDropNil()).Where(i => i != null);
				switch (listData.ItemType.GetNotNillableType().Name) //there is no dropnil needed since list itself is never nil
				{
					case "Integer":
						Value = items.Select(IntegerToTuple).ToList();
						break;
					case "Real":
						Value = items.Select(RealToTuple).ToList();
						break;
					case "Interval":
						Value = items.Select(IntervalToTuple).ToList();
						break;
					case "ProfileSection":
					case "ProfileStripe":
						Value = items.Select(ProfileSectionStripeToTuple).ToList();
						break;
					case "ProfileEdge":
					case "ProfileRidge":
					case "Extremum1D":
						Value = items.Select(ProfileEdgeRidgeToTuple).ToList();
						break;
					default:
						Value = null;
						break;
				}
			}
	        public override ChartItemAccessibleObject CreateAccessibleObject()
	        {
	            return new ValueRangeCollectionItemAccessibleObject(this.Chart, this);
	        }
			#endregion
		}
		#endregion

		#region IndexRangeCollectionItem
		/// <summary>
		/// A Range struct gives the index pair (Start, Start + Length), mapped to axis units as
		/// index * scale + offset. Profile series supply XScale and XOffset, histograms BinSize and
		/// DomainStart. Example: Start 4, Length 3, scale 0.5, offset 10 gives (4,7), which becomes
		/// (12, 13.5).
		/// </summary>
		protected class IndexRangeCollectionItem : RangeCollectionItem
		{
			#region RangeCollectionItem
	        public bool IsAmbiguous { get; set; }
			private Chart parentChart;

			public IndexRangeCollectionItem(Chart chart, InstancedPort port) : base(chart, port)
			{
				parentChart = chart;
			}

			private Tuple<float, float> RangeToTuple(Garmetra.Data data)
			{
				int start = data.asStruct()["Start"].asInt().Value;
				int end = start + data.asStruct()["Length"].asInt().Value;

				return Tuple.Create((float)start, (float)end);
			}

			private List<Tuple<float, float>> IndexesToValues(List<Tuple<float, float>> indexes)
			{
				// The mapping needs exactly one series that holds data. Otherwise, or for a series
				// type other than Profile or Histogram, the item is marked ambiguous and Value is
				// null.
				if (parentChart.Series.Count() != 1 || parentChart.Series.First().Data == null)
				{
					IsAmbiguous = true;
					return null;
				}
				var data = parentChart.Series.First().Data;
				float offset, scale;
				if (data.TypeName == "Profile")
				{
					offset = data.asStruct()["XOffset"].asFloat().Value;
					scale = data.asStruct()["XScale"].asFloat().Value;
				}
				else if (data.TypeName == "Histogram")
				{
					offset = data.asStruct()["DomainStart"].asFloat().Value;
					scale = data.asStruct()["BinSize"].asFloat().Value;
				}
				else
				{
					IsAmbiguous = true;
					return null;
				}

				return indexes.Select(i => Tuple.Create(i.Item1 * scale + offset, i.Item2 * scale + offset)).ToList();
			}

			protected override void OnDataChanged()
			{
				IsAmbiguous = false;
				var data = Data;
				if (data == null)
				{
					Value = null;
					return;
				}
				string t;
				if (data.TypeKind != TypeKind.LIST)
				{
					switch (t = data.Type.Name)
					{
						case "Range":
	                        Value = IndexesToValues(new List<Tuple<float, float>>() { RangeToTuple(data) });
							break;
						default:
							Value = null;
							break;
					}
					return;
				}

				var listData = data.asList();
				var items = listData.Select(i => i.OnlyDropNil()).Where(i => i != null);

				switch (t = listData.ItemType.GetNotNillableType().Name)
				{
					case "Range":
						Value = IndexesToValues(items.Select(RangeToTuple).ToList());
						break;
					default:
						Value = null;
						break;
				}
			}

			/// <summary>
			/// Converts the current data again without reassigning it, so the mapping follows
			/// changes to the series.
			/// </summary>
			public void Update()
			{
				OnDataChanged();
			}

	        public override ChartItemAccessibleObject CreateAccessibleObject()
	        {
	            return new IndexRangeCollectionItemAccessibleObject(this.Chart, this);
	        }
			#endregion
		}
		#endregion

	    #region Tools

	    #region WindowFitter
	    protected class WindowFitter : IDataViewCommandTool
	    {
	        /// <summary>
	        /// The ZoomMode setter acts only on a change, so choosing the mode that is already
	        /// active does nothing.
	        /// </summary>
	        public void Command(IDataView view)
	        {
	            if (view is Chart)
	            {
	                (view as Chart).ZoomMode = ChartSizeMode.FitToWindow;
	            }
	        }

	        public Image Icon
	        {
	            get { return Properties.Resources.view_adjust_to_window_22px; }
	        }

	        public virtual string Tip
	        {
	            get { return Translator.Tr("Fits the view to the window."); }
	        }
	    }
	    #endregion

	    #region OriginalViewFitter
	    protected class OriginalViewFitter : IDataViewCommandTool
	    {
	        /// <summary>
	        /// Returns the bottom axis to its default scale through the ZoomMode setter.
	        /// </summary>
	        public void Command(IDataView view)
	        {
	            if (view is Chart)
	            {
	                (view as Chart).ZoomMode = ChartSizeMode.Original;
	            }
	        }

	        public Image Icon
	        {
	            get { return Properties.Resources.view_adjust_to_original_22px; }
	        }

	        public virtual string Tip
	        {
	            get { return Translator.Tr("Fits the view to the original size."); }
	        }
	    }
	    #endregion

	    #region PanTool
	    /// <summary>
	    /// Dragging with the left or middle button scrolls horizontally by the mouse movement, and
	    /// only while the scroll bar is enabled. The stored location is updated on every move so
	    /// each step uses the movement since the last one; a drag from x 100 to 130 moves the
	    /// scroll position 30 lower. The wheel zooms in for a positive delta.
	    /// </summary>
	    internal class PanTool : DataViewToolBase
	    {
	        #region initialization
	        public PanTool()
	        {
	            Cursor = Cursors.Arrow;
	            Retranslate();
	        }

	        public void Retranslate()
	        {
	            this.Tip = Translator.Tr("Moves the current view");
	        }
	        #endregion

	        #region itool impl
	        public override Image Icon
	        {
	            get { return Properties.Resources.Pointer; }
	        }
	        #endregion

	        #region impl
	        private bool isMoving = false;
	        public bool IsMoving
	        {
	            get { return isMoving; }
	        }
	        public override string Tip { get; set; }
	        #endregion

	        #region events
	        public override void MouseDown(IDataView sender, MouseEventArgs e)
	        {
	            if (e.Button == System.Windows.Forms.MouseButtons.Left || e.Button == System.Windows.Forms.MouseButtons.Middle)
	            {
	                Cursor = TallaRo.Studio.Cursors.ClosedHand;
	                isMoving = true;
	                currentMouseLocation = e.Location;
	            }
	        }

	        public override void MouseMove(IDataView sender, MouseEventArgs e)
	        {
	            if (IsMoving)
	            {
	                if (e.Button == System.Windows.Forms.MouseButtons.Left || e.Button == System.Windows.Forms.MouseButtons.Middle)
	                {
	                    var chart = sender as Chart;
	                    if (chart != null)
	                    {
	                        if(chart.HorizontalScrollBar.Enabled)
	                        {
	                            chart.AutoScrollPosition = new System.Drawing.Point(
	                            chart.AutoScrollPosition.X - (e.Location.X - currentMouseLocation.X), // Scroll the bitmap
	                            chart.AutoScrollPosition.Y);                                                 // according to location
	                        }
	                    }
	                    currentMouseLocation = e.Location;
	                }
	            }
	        }

	        public override void MouseUp(IDataView sender, MouseEventArgs e)
	        {
	            if (isMoving)
	            {
	                // The release point is applied as a last move before panning stops.
	                MouseMove(sender, e);
	                isMoving = false;
	                Cursor = Cursors.Arrow;
	            }
	        }

	        public override void MouseLost(IDataView sender, System.EventArgs e)
	        {
	            if (isMoving)
	            {
	                isMoving = false;
	                Cursor = Cursors.Arrow;
	            }
	        }

	        public override void MouseWheel(IDataView sender, MouseEventArgs e)
	        {
	            var chart = sender as Chart;
	            if (chart != null)
	            {
	                chart.Zoom(e.Delta > 0 ? ZoomDirection.In : ZoomDirection.Out, e.Location);
	            }
	        }

	        private System.Drawing.Point currentMouseLocation;
	        #endregion

	    }
	    #endregion

	    #region ZoomTool
	    /// <summary>
	    /// A left-button release inside the chart zooms in, or out while only Ctrl is held. The
	    /// left press is not passed on, so it never starts panning, while other buttons pan as in
	    /// the base tool. Key presses switch the cursor between zoom in and zoom out unless a pan
	    /// is in progress.
	    /// </summary>
	    internal class ZoomTool : Chart.PanTool
	    {
	        #region initialization
	        public ZoomTool()
	        {
	            Cursor = TallaRo.Studio.Cursors.ZoomIn;
	        }
	        #endregion

	        #region impl

	        #region itool impl
	        public override Image Icon
	        {
	            get { return Properties.Resources.ZoomIcon; }
	        }

	        public override string Tip
	        {
	            get { return Translator.Tr("Zooms in and out the current view"); }
	        }
	        #endregion

	        public override void MouseDown(IDataView sender, MouseEventArgs e)
	        {
	            if (e.Button != System.Windows.Forms.MouseButtons.Left)
	            {
	                base.MouseDown(sender, e);
	            }
	        }

	        public override void MouseUp(IDataView sender, MouseEventArgs e)
	        {
	            if (e.Button == System.Windows.Forms.MouseButtons.Left)
	            {
	                var chart = sender as Chart;
	                if (chart == null) return;

	                if (chart.ClientRectangle.Contains(e.Location))
	                {
	                    chart.Zoom((Keys.Control == Control.ModifierKeys) ? ZoomDirection.Out : ZoomDirection.In, e.Location);
	                }
	            }
	            else
	            {
	                base.MouseUp(sender, e);
	                UpdateToolMode();
	            }
	        }

	        public override void KeyDown(IDataView sender, KeyEventArgs e)
	        {
	            UpdateToolMode();
	        }

	        public override void KeyUp(IDataView sender, KeyEventArgs e)
	        {
	            UpdateToolMode();
	        }

	        private void UpdateToolMode()
	        {
	            if (!IsMoving)
	            {
	                if (Keys.Control == Control.ModifierKeys)
	                {
	                    Cursor = TallaRo.Studio.Cursors.ZoomOut;
	                }
	                else
	                {
	                    Cursor = TallaRo.Studio.Cursors.ZoomIn;
	                }
	            }
	        }

	        #endregion

	    }
	    #endregion

	    #endregion
    }
	#endregion
}
