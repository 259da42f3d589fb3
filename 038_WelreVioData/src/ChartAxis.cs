/*
 * Computes the value range and tick spacing for one side of a chart (a left vertical axis or a
 * bottom horizontal one), converts between data values and pixel offsets, and paints labels, tick
 * marks and dashed grid lines. Most setters call PerformLayout, which recomputes Minimum, Maximum,
 * the unit width, the drawn tick step, the label format and BoundingRect. While SuspendLayout is
 * in effect, layout requests are only recorded, and ResumeLayout(true) replays them. The bottom
 * axis also zooms through Rescale, whose setter calls re-enter PerformLayout. Layout reads
 * Font.Height, so Font has to be assigned before any other layout-triggering setter runs.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace WelreVio.Data
{
	public class ChartAxis : IDisposable
	{
		#region Private fields

		private Point location;
		private float dataMaximum;
		private float dataMinimum;
		private Font font;
		private int length;
		private int captionHeight;
		private Chart parentChart;
		private bool visible;
		private string labelsFormat;
		private ChartAxisOptions options;
		private Pen linesPen;
		private bool disposed = false;
		/// <summary>
		/// Nesting depth of SuspendLayout calls; layout runs only while this is zero or below.
		/// </summary>
		private int layoutSuspender = 0;
		private bool layoutRequested = false;

		/// <summary>
		/// Pixels drawn for one group of ValueCountPerUnit units along the axis.
		/// </summary>
		private double unitWidth = 2.0;
		private int valueCountPerUnit = 1;
		private int maxValueCountPerUnit = Int32.MaxValue;
		private double unit = 1.0;
		private float minimalUnitWidth = 2.0f;
		/// <summary>
		/// Starts as Fit, so a bottom axis refits to its data on every layout until Rescale records
		/// another kind of change.
		/// </summary>
		private ChartAxisScaleChangeType lastScaleChange = ChartAxisScaleChangeType.Fit;

		#endregion

		#region Internal methods

		internal ChartAxisAccessibleObject CreateAccessibleObject()
		{
			return new ChartAxisAccessibleObject(parentChart, this);
		}

		#endregion

		#region Public [Dis]Constructor

		public ChartAxis(ChartAxisType type, Chart parentChart)
		{
			linesPen = new Pen(Color.Gray);
			linesPen.Width = 1.0f;
			linesPen.DashStyle = DashStyle.Dash;

			Type = type;
			this.parentChart = parentChart;
		}

		#endregion

		#region Event Property

		/// <summary>
		/// Lower bound in pixels that Rescale uses when zooming out and when fitting with
		/// KeepDrawnUnit.
		/// </summary>
		public float MinimalUnitWidth
		{
			get { return minimalUnitWidth; }
			set
			{
				if (minimalUnitWidth == value)
					return;
				minimalUnitWidth = value;
				PerformLayout();
			}
		}
		public ChartAxisOptions Options
		{
			get { return options; }
			set
			{
				if (options == value)
					return;
				options = value;
				PerformLayout();
			}
		}
		public int Length
		{
			get { return length; }
			set
			{
				if (length == value)
					return;
				length = value;
				PerformLayout();
			}
		}
		public Font Font
		{
			get { return font; }
			set
			{
				if (font == value)
					return;
				font = value;
				PerformLayout();
			}
		}

		#endregion

		#region Public event

		public event EventHandler ValueCountPerUnitChanged;

		#endregion

		#region Public properties

		public double Minimum
		{
			get;
			private set;
		}
		public double Maximum
		{
			get;
			private set;
		}
		/// <summary>
		/// The private setter silently ignores values outside 1..MaxValueCountPerUnit, so Rescale's
		/// requests can be dropped without error.
		/// </summary>
		public int ValueCountPerUnit
		{
			get
			{
				return valueCountPerUnit;
			}

			private set
			{
				if (valueCountPerUnit != value && value >= 1 && value <= MaxValueCountPerUnit)
				{
					valueCountPerUnit = value;
					OnValueCountPerUnitChanged();
				}
			}
		}
		/// <summary>
		/// Lowering the maximum also clamps the current count down to it.
		/// </summary>
		public int MaxValueCountPerUnit
		{
			get
			{
				return maxValueCountPerUnit;
			}

			set
			{
				if (maxValueCountPerUnit != value)
				{
					if (value < 1)
						throw new ArgumentException("Maximal value count per unit cannot be less than 1.");

					maxValueCountPerUnit = value;
					ValueCountPerUnit = Math.Min(ValueCountPerUnit, maxValueCountPerUnit);
				}
			}
		}
		public float DataMinimum
		{
			get
			{
				return dataMinimum;
			}

			set
			{
				if (dataMinimum != value)
				{
					dataMinimum = value;
					PerformLayout();
				}
			}
		}
		public float DataMaximum
		{
			get
			{
				return dataMaximum;
			}

			set
			{
				if (dataMaximum != value)
				{
					dataMaximum = value;
					PerformLayout();
				}
			}
		}
		/// <summary>
		/// Does nothing while AdjustUnit is set; with AutoUnit, PerformLayout overwrites the stored
		/// unit anyway.
		/// </summary>
		public double Unit
		{
			get
			{
				return unit;
			}
			set
			{
				if (((options & ChartAxisOptions.AdjustUnit) == 0) && (unit != value))
				{
					if (value == 0.0 || Double.IsNaN(value) || Double.IsInfinity(value))
						throw new ArgumentException(String.Format("Invalid Unit value {0}", value));
					
					unit = value;
					PerformLayout();
				}
			}
		}
		/// <summary>
		/// On a left axis PerformLayout recomputes this from Length, so a value set here does not
		/// persist there.
		/// </summary>
		public double UnitWidth
		{
			get
			{
				return unitWidth;
			}
			set
			{
				if (unitWidth != value)
				{
					if (Double.IsInfinity(value) || Double.IsNaN(value))
						throw new ArgumentException(String.Format("Invalid UnitWidth value {0}", value));

					unitWidth = value;
					OnUnitWidthChanged();
				}
			}
		}
		internal double DrawnUnit
		{
			get;
			private set;
		}
		internal double DrawnUnitWidth
		{
			get;
			private set;
		}
		/// <summary>
		/// Pixels per data value, e.g. UnitWidth 4, Unit 1 and ValueCountPerUnit 2 give 2.
		/// </summary>
		public double ResultingScale
		{
			get { return (double)UnitWidth / (Unit * ValueCountPerUnit); }
		}
		public Rectangle BoundingRect
		{
			get;
			private set;
		}
		public ChartAxisType Type
		{
			get;
			private set;
		}
		/// <summary>
		/// A left axis is anchored at its right edge, so its rectangle extends leftward from X; a
		/// bottom axis extends rightward from Location.
		/// </summary>
		public Point Location
		{
			get { return location; }
			set
			{
				if (location == value)
					return;
				location = value;
				if (Type == ChartAxisType.Bottom)
					BoundingRect = new Rectangle(value, BoundingRect.Size);
				else
					BoundingRect = new Rectangle(value.X - BoundingRect.Width, value.Y, BoundingRect.Width, BoundingRect.Height);
			}
		}
		public bool Visible
		{
			get { return visible; }
			set
			{
				if (visible == value)
					return;
				visible = value;
				parentChart.Invalidate();
			}
		}
		/// <summary>
		/// Pixel extent of the laid-out range, e.g. unitWidth 2, Minimum 0, Maximum 100, unit 1 and
		/// count 1 give 200.
		/// </summary>
		public int PlottedDataSize
		{
			get { return (int)Math.Floor(unitWidth * (Maximum - Minimum) / unit / valueCountPerUnit); }
		}
		private bool CanLayout
		{
			get { return (layoutSuspender <= 0); }
		}

		#endregion

		#region Public methods
		
		public void SuspendLayout()
		{
			layoutSuspender++;
		}
		/// <summary>
		/// Returns whether a layout actually ran. The counter is clamped at zero, and a pending
		/// request is discarded when handlePendingRequests is false.
		/// </summary>
		public bool ResumeLayout(bool handlePendingRequests)
		{
			bool requestCalled = false;

			if (--layoutSuspender <= 0)
			{
				layoutSuspender = 0;
				if (layoutRequested && (handlePendingRequests == true))
				{
					PerformLayout(true);
					requestCalled = true;
				}
				layoutRequested = false;
			}

			return requestCalled;
		}
		public void PerformLayout()
		{
			PerformLayout(false);
		}
		/// <summary>
		/// Picks a label format from the tick step, e.g. 20 gives "0" and 0.5 gives "0.000".
		/// </summary>
		public static String GetFormatForYAxis(double unit)
		{
			if (unit >= 10.0)
				return "0";
			else if (unit > 0.001)
				return "0.000";
			else if (unit > 0.0001)
				return "0.00000";
			else
				return "#.##E+00";
		}
		public static String GetFormatForXAxis(double unit)
		{
			if (unit <= 10.0)
				return "0.000";
			else
				return "0";
		}
		/// <summary>
		/// The left axis measures pixels from the top, hence the inversion. For example,
		/// dataMinimum 0, length 200, unitWidth 20, unit 1 and count 1 map pixel 50 to (200-50)/20
		/// = 7.5.
		/// </summary>
		public double ScreenToAxis(int value)
		{
			if (Type == ChartAxisType.Left)
				return dataMinimum + (length - value) * unit * valueCountPerUnit / unitWidth;
			else
				return dataMinimum + value * unit * valueCountPerUnit / unitWidth;
		}
		/// <summary>
		/// Inverse of ScreenToAxis; with the same numbers 7.5 maps to 200 - 7.5*20 = 50. Offsets
		/// are relative to dataMinimum, not the snapped Minimum.
		/// </summary>
		public double AxisToScreen(double value)
		{
			if (Type == ChartAxisType.Left)
				return length - (value - dataMinimum) * UnitWidth / (Unit * ValueCountPerUnit);
			else
				return (value - dataMinimum) * UnitWidth / (Unit * ValueCountPerUnit);
		}
		/// <summary>
		/// Needs a completed layout. Without it DrawnUnit stays zero and nothing is drawn.
		/// </summary>
		public void Paint(PaintEventArgs e)
		{
			if (!visible || length < 0)
				return;

			if (DrawnUnit == 0.0)
				return;
			if (Type == ChartAxisType.Left)
			{
				double start;

				// When the range spans zero, ticks start on a multiple of DrawnUnit so zero itself
				// gets a line, e.g. Minimum -3.2 with step 1 starts at -4. Otherwise the start is
				// rounded to a power of ten near the step.
				if (Minimum <= 0.0 && Maximum >= 0.0)
					start = Math.Floor(Minimum / DrawnUnit) * DrawnUnit;
				else if (DrawnUnit < 1.0 && DrawnUnit >= 0.0)
				{
					double exp = Math.Pow(10.0, Math.Floor(Math.Log10(DrawnUnit)));
					start = Math.Round(Minimum / exp) * exp;
				}
				else
				{
					double exp = Math.Pow(10.0, Math.Ceiling(Math.Log10(DrawnUnit)));
					start = Math.Round(Minimum / exp) * exp;
				}
				
				int i = 0;
				double cur;
				double y = BoundingRect.Bottom;
				// Walks upward from start. Ticks below the rectangle are skipped without drawing,
				// and the loop stops at the first tick above the top or at a non-finite position.
				while (true) 
				{
					cur = start + DrawnUnit * i;
					y = BoundingRect.Top + AxisToScreen(cur);
					if (y > BoundingRect.Bottom)
					{
						i++;
						continue;
					}
					if (y < BoundingRect.Top || Double.IsNaN(y) || Double.IsInfinity(y))
						break;
                    
                    TextRenderer.DrawText(e.Graphics, (start + DrawnUnit * i).ToString(labelsFormat), Font,
						new Rectangle(location.X - BoundingRect.Width, (int)(y - captionHeight / 2), BoundingRect.Width, captionHeight), Color.White, Color.Transparent,
                        TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform);

					e.Graphics.DrawLine(Pens.White, location.X - 3, (int)y, location.X, (int)y);

					// The zero line is drawn solid silver so it stands out from the dashed grid
					// lines.
					if (Math.Abs(cur) < 0.001f)
						e.Graphics.DrawLine(Pens.Silver, parentChart.ChartRect.Left, (int)y, parentChart.ChartRect.Right, (int)y);
					else
						e.Graphics.DrawLine(linesPen, parentChart.ChartRect.Left, (int)y, parentChart.ChartRect.Right, (int)y);

					i++;

					// Guards against an endless loop
					if (i > 100)
						break;
				}
			}
			else
			{
				// OffsetX is the scroll translation; converting the visible left edge to a data
				// value gives the index of the first tick worth drawing. Ticks sit on integer
				// multiples of DrawnUnit.
				int first = (int)Math.Ceiling(ScreenToAxis(-(int)e.Graphics.Transform.OffsetX) / DrawnUnit);
				
				for (int i = first; true; i++)
				{
					int x = BoundingRect.Left + (int)AxisToScreen(DrawnUnit * i);
					if (x > BoundingRect.Right - e.Graphics.Transform.OffsetX || i - first > 100)
						break;
					String str = (DrawnUnit * i).ToString(labelsFormat);
					Size size = TextRenderer.MeasureText(e.Graphics, str, Font, Size.Empty, TextFormatFlags.NoPrefix);
					Rectangle rect = new Rectangle(x - size.Width / 2, location.Y, size.Width, size.Height);
					// Shifts a label left so it never crosses the visible right edge.
					if (rect.Right > BoundingRect.Right - e.Graphics.Transform.OffsetX)
						rect.X = (int)(BoundingRect.Right - e.Graphics.Transform.OffsetX - rect.Width);
					TextRenderer.DrawText(e.Graphics, str, Font, rect, Color.White, Color.Transparent,
						TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform);
					e.Graphics.DrawLine(Pens.White, x, location.Y, x, location.Y + 3);
					e.Graphics.DrawLine(linesPen, x, parentChart.ChartRect.Top, x, parentChart.ChartRect.Bottom);
				}
			}
		}
		
		#endregion

		#region Private methods

		private void OnUnitWidthChanged()
		{
			PerformLayout();
		}
		private void OnValueCountPerUnitChanged()
		{
			PerformLayout();

			if (ValueCountPerUnitChanged != null)
				ValueCountPerUnitChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// forceLayout lets ResumeLayout run the pending layout even though the counter check comes
		/// first.
		/// </summary>
		private void PerformLayout(bool forceLayout)
		{
			if (!CanLayout && !forceLayout)
			{
				layoutRequested = true;
				return;
			}

			captionHeight = (int)(1.5f * Font.Height);

			float diff = dataMaximum - dataMinimum;
			// AutoUnit takes the largest power of ten not above the range, e.g. a diff of 350
			// gives log 2.54, floor 2, unit 100. An empty or inverted range keeps 1.
			if ((int)(options & ChartAxisOptions.AutoUnit) > 0)
			{
				unit = 1.0;
				if (diff > 0)
				{
					double a = Math.Log10(diff);
					unit = (float)Math.Pow(10.0, Math.Floor(a));
				}
			}

			// AdjustUnit snaps the bounds outward to unit multiples, e.g. data 3..347 with unit
			// 100 becomes 0..400.
			if ((int)(options & ChartAxisOptions.AdjustUnit) > 0)
			{
				Maximum = (float)Math.Ceiling(dataMaximum / Unit) * Unit;
				Minimum = (float)Math.Floor(dataMinimum / Unit) * Unit;
			}
			else
			{
				Maximum = DataMaximum;
				Minimum = DataMinimum;
			}
			
			// A left axis always spans its full length, e.g. length 200, unit 100 and data 3..347
			// give 200*100/344 ≈ 58.1 pixels per unit. A near-empty snapped range lets one unit
			// fill the length.
			if (Type == ChartAxisType.Left)
			{
				if (Math.Abs(Maximum - Minimum) < 0.001f)
					unitWidth = length;
				else
					unitWidth = length * (Unit / (DataMaximum - DataMinimum));
			}
			else if (lastScaleChange == ChartAxisScaleChangeType.Fit)
			{
				Rescale(lastScaleChange);
			}

			if (unitWidth > 0 && Unit > 0 && length > 0)
			{
				if ((int)(options & ChartAxisOptions.AutoUnit) > 0)
				{
					DrawnUnit = Unit;
					DrawnUnitWidth = unitWidth;
				}
				else
				{
					// Takes a tenth of the visible range and rounds it up to a power of ten, e.g.
					// a visible span of 350 gives 35, then 100. A step of exactly 1 may shrink
					// further by tenths, and any other step may be halved once when ticks would
					// crowd.
					DrawnUnit = Math.Abs(ScreenToAxis(Length) - ScreenToAxis(0)) / 10;
					DrawnUnit = (float)Math.Pow(10.0, Math.Ceiling(Math.Log10(DrawnUnit)));
					if (Math.Abs(DrawnUnit - 1.0) < 0.00001f)
					{
						while (2 * (AxisToScreen(2 * DrawnUnit) - AxisToScreen(DrawnUnit)) > Length && DrawnUnit >= 0.01f)
							DrawnUnit /= 10;
					}
					else
					{
						if ((6 * (AxisToScreen(2 * DrawnUnit) - AxisToScreen(DrawnUnit)) > Length) && DrawnUnit >= 0.002f)
							DrawnUnit /= 2;
					}
					DrawnUnitWidth = Math.Abs(AxisToScreen(2 * DrawnUnit) - AxisToScreen(DrawnUnit));
				}

				// A step wider than a quarter of the axis is split by five, then doubled until
				// ticks are at least two parent-font heights apart.
				if (DrawnUnitWidth > length * 0.25f && DrawnUnit >= 0.005f)
				{
					DrawnUnitWidth /= 5;
					DrawnUnit /= 5;
				}
				while (DrawnUnitWidth < parentChart.Font.Height * 2)
				{
					DrawnUnitWidth *= 2;
					DrawnUnit *= 2;
				}

				// KeepDrawnUnit replaces a sub-1 step on the left axis with the power of ten
				// nearest DataMaximum/10, e.g. DataMaximum 0.5 gives 0.05, rounded log -1, step
				// 0.1.
				if (Type == ChartAxisType.Left && DrawnUnit < 1 && (int)(options & ChartAxisOptions.KeepDrawnUnit) > 0)
				{
					float x = DataMaximum / 10.0f;
					DrawnUnit = Math.Pow(10.0, Math.Round(Math.Log10(x)));
					DrawnUnitWidth = Math.Abs(AxisToScreen(2 * DrawnUnit) - AxisToScreen(DrawnUnit));
				}

				// Returning here leaves labelsFormat and BoundingRect from the previous layout
				// untouched.
				if (DrawnUnitWidth < 0.001f)
					return;

				// to not allow axis X to decimal fractions
				if (Type == ChartAxisType.Bottom && DrawnUnit < 1.0)
				{
					// The pixel width becomes the offset of value 1 from dataMinimum.
					DrawnUnit = 1.0;
					DrawnUnitWidth = AxisToScreen(1.0);
				}
			}

			if (Type == ChartAxisType.Left)
			{
				labelsFormat = GetFormatForYAxis(DrawnUnit);
				
				// Sizes the label column for whichever bound has the larger magnitude; a hidden
				// axis gets zero width.
				int width = visible ? TextRenderer.MeasureText(Math.Abs(Maximum) > Math.Abs(Minimum) ? Maximum.ToString(labelsFormat) : Minimum.ToString(labelsFormat),
					Font, Size.Empty, TextFormatFlags.NoPrefix).Width : 0;
				BoundingRect = new Rectangle(location.X - width, location.Y, width, length);
			}
			else
			{
				labelsFormat = "0";
				int height = captionHeight;
				
				BoundingRect = new Rectangle(location.X, location.Y, length, height);
			}
		}
		
		#endregion

		#region Rescale

		/// <summary>
		/// Only the bottom axis zooms. Setting UnitWidth or ValueCountPerUnit re-enters
		/// PerformLayout, which for Fit calls back here. The equality checks in those setters stop
		/// the re-entry once a pass yields unchanged values.
		/// </summary>
		internal void Rescale(ChartAxisScaleChangeType scaleChange)
		{
			if (Type == ChartAxisType.Left)
				return;
			if (length <= 0)
				return;

			lastScaleChange = scaleChange;
			double newUnitWidth = 2.0;
			switch (scaleChange) 
			{
				case ChartAxisScaleChangeType.RelativeDown:
					// Zooming out shrinks the width by 20%. Below the minimum width it packs more
					// values per unit instead, e.g. a count of 2 becomes ceil(3.0) = 3.
					newUnitWidth = UnitWidth * 0.8;
					if (newUnitWidth < minimalUnitWidth)
						ValueCountPerUnit = (int)Math.Ceiling(ValueCountPerUnit * 1.5f);
					else
						UnitWidth = newUnitWidth;
					return;
				case ChartAxisScaleChangeType.RelativeUp:
					// Zooming in first unpacks values, e.g. 3 becomes floor(2.0) = 2. At a count
					// of 1 it widens by 25%, capped at 75 pixels.
					if (ValueCountPerUnit > 1)
						ValueCountPerUnit = (int)Math.Floor(ValueCountPerUnit / 1.5f);
					else
						UnitWidth = Math.Min(75, UnitWidth * 1.25);
					return;
				case ChartAxisScaleChangeType.Default:
					if ((options & ChartAxisOptions.DisableTinyScales) == ChartAxisOptions.DisableTinyScales)
					{
						if ((4.0 * (Maximum - Minimum) / unit / valueCountPerUnit) < length)
						{ // We have enough space, fit it.
							Rescale(ChartAxisScaleChangeType.Fit);
							return;
						}
					}
					UnitWidth = 4;
					return;
				case ChartAxisScaleChangeType.Fit:
					// d counts the units in the data range and t is the pixels available per unit.
					// For example, length 500 and a range of 1000 with unit 1 give t 0.5, count
					// ceil(4) = 4 and UnitWidth 500/(1000/4) = 2.
					int d = (int)(Math.Ceiling((DataMaximum - DataMinimum) / unit));
					if (d > 0)
					{
						float t = length / (float)d;
						if (t >= 2.0f)
						{ // Unity or more
							ValueCountPerUnit = 1;
							UnitWidth = length / ((DataMaximum - DataMinimum) / unit);
						}
						else
						{ // Less than unity
							if ((int)(options & ChartAxisOptions.KeepDrawnUnit) > 0)
							{
								ValueCountPerUnit = 1;
								UnitWidth = minimalUnitWidth;
							}
							else
							{
								ValueCountPerUnit = Math.Min(Math.Max((int)Math.Ceiling(2.0f / t), 1), MaxValueCountPerUnit);
								UnitWidth = length / ((DataMaximum - DataMinimum) / (unit * ValueCountPerUnit));
							}
						}
					}
					return;
				default:
					return;
			}
		}
        
		#endregion

		#region Dispose

		/// <summary>
		/// Only the grid pen is released; the finalizer path skips it, as managed objects may
		/// already be gone then.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		private void Dispose(bool disposing)
		{
			if (!this.disposed)
			{
				if (disposing)
				{
					linesPen.Dispose();
				}

				disposed = true;
			}
		}
		~ChartAxis()
		{
			Dispose(false);
		}
		#endregion

		#region Accessibility

		/// <summary>
		/// Exposes the axis read-only for accessibility clients, with the chart's object as parent
		/// and no children. Its Unit reports the drawn tick step, not the data unit.
		/// </summary>
		internal class ChartAxisAccessibleObject : Control.ControlAccessibleObject
		{
			public bool Visible
			{
				get { return axis.Visible; }
			}

			public override Rectangle Bounds
			{
				get { return axis.BoundingRect; }
			}

			public double Minimum
			{
				get { return axis.Minimum; }
			}

			public double Maximum
			{
				get { return axis.Maximum; }
			}

			public double Unit
			{
				get { return axis.DrawnUnit; }
			}

			public int PlottedDataSize
			{
				get { return axis.PlottedDataSize; }
			}

			public override AccessibleObject Parent
			{
				get { return Owner.AccessibilityObject; }
			}

			private ChartAxis axis;

			public ChartAxisAccessibleObject(Chart chart, ChartAxis axis) : base(chart)
			{
				this.axis = axis;
			}

			public override int GetChildCount()
			{
				return 0;
			}
		}
		#endregion
    } // class ChartAxis
}
