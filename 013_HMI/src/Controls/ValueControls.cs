using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace HMI.Controls
{
	/// <summary>
	/// Button that stays pressed (on) or released (off); its value goes both ways.
	/// </summary>
	[HMITranslatedDescription("Button switched on and off by clicks.")]
	public class OnOffButton : System.Windows.Forms.CheckBox
	{
		public OnOffButton()
		{
			Appearance = Appearance.Button;
			TextAlign = ContentAlignment.MiddleCenter;
		}

		[Browsable(true), HMIBrowsable(true), Category("Data"), DefaultValue(false)]
		[HMIPortProperty(HMIPortDirection.InOut)]
		[HMIStatePort]
		[HMITranslatedDescription("True while the button is on.")]
		public bool Value
		{
			get { return Checked; }
			set { Checked = value; }
		}
	}

	/// <summary>
	/// Number field with up and down buttons; its value goes both ways.
	/// </summary>
	[HMITranslatedDescription("Number field with up and down buttons.")]
	public class NumericUpDown : System.Windows.Forms.NumericUpDown
	{
		[Browsable(true), HMIBrowsable(true), Category("Data"), DefaultValue(typeof(decimal), "0")]
		[HMIPortProperty(HMIPortDirection.InOut)]
		[HMIStatePort]
		[HMITranslatedDescription("Number shown in the field.")]
		public new decimal Value
		{
			get { return base.Value; }
			set { base.Value = Math.Max(Minimum, Math.Min(Maximum, value)); }
		}
	}

	/// <summary>
	/// Rotary knob setting an integer between Minimum and Maximum on a 270 degree turn, by mouse
	/// drag or wheel.
	/// </summary>
	[HMITranslatedDescription("Rotary knob setting a value.")]
	public class Knob : Control
	{
		private int value, minimum, maximum = 100;

		public event EventHandler ValueChanged;

		public Knob()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.Selectable, true);
			Size = new Size(80, 80);
		}

		[Browsable(true), HMIBrowsable(true), Category("Data"), DefaultValue(0)]
		[HMIPortProperty(HMIPortDirection.InOut)]
		[HMIStatePort]
		[HMITranslatedDescription("Value set by the knob.")]
		public int Value
		{
			get { return value; }
			set
			{
				int v = Math.Max(minimum, Math.Min(maximum, value));
				if (v == this.value) return;
				this.value = v;
				Invalidate();
				ValueChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		[Browsable(true), HMIBrowsable(true), Category("Behavior"), DefaultValue(0)]
		public int Minimum { get { return minimum; } set { minimum = value; Value = this.value; Invalidate(); } }

		[Browsable(true), HMIBrowsable(true), Category("Behavior"), DefaultValue(100)]
		public int Maximum { get { return maximum; } set { maximum = value; Value = this.value; Invalidate(); } }

		private PointF Center { get { return new PointF(ClientSize.Width / 2f, ClientSize.Height / 2f); } }

		private void SetFromPoint(Point p)
		{
			double degrees = Math.Atan2(p.Y - Center.Y, p.X - Center.X) * 180.0 / Math.PI;
			double fromStart = (degrees - 135.0 + 720.0) % 360.0;
			if (fromStart > 270.0)
				fromStart = fromStart > 315.0 ? 0.0 : 270.0;
			Value = minimum + (int)Math.Round((maximum - minimum) * fromStart / 270.0);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			Focus();
			if (e.Button == MouseButtons.Left) SetFromPoint(e.Location);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (e.Button == MouseButtons.Left) SetFromPoint(e.Location);
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			Value += Math.Sign(e.Delta);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
			int size = Math.Max(1, Math.Min(ClientSize.Width, ClientSize.Height) - 4);
			var r = new RectangleF(Center.X - size / 2f, Center.Y - size / 2f, size, size);
			using (var brush = new SolidBrush(SystemColors.ControlLight))
				e.Graphics.FillEllipse(brush, r);
			using (var pen = new Pen(ForeColor, 2))
			{
				e.Graphics.DrawEllipse(pen, r);
				double ratio = maximum > minimum ? (double)(value - minimum) / (maximum - minimum) : 0.0;
				double angle = (135.0 + 270.0 * ratio) * Math.PI / 180.0;
				e.Graphics.DrawLine(pen, Center, new PointF(Center.X + (float)Math.Cos(angle) * size * 0.4f, Center.Y + (float)Math.Sin(angle) * size * 0.4f));
			}
		}
	}

	/// <summary>
	/// Track bar choosing a range (LowValue to HighValue) between Minimum and Maximum with two
	/// thumbs; the thumb nearer the mouse moves.
	/// </summary>
	[HMITranslatedDescription("Track bar choosing a range of values.")]
	public class RangeTrackbar : Control
	{
		private const int TrackMargin = 8;
		private int minimum, maximum = 100, lowValue, highValue = 100;
		private bool draggingHigh;

		public event EventHandler ValueChanged;

		public RangeTrackbar()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
			Size = new Size(150, 30);
		}

		[Browsable(true), HMIBrowsable(true), Category("Data"), DefaultValue(0)]
		[HMIPortProperty(HMIPortDirection.InOut)]
		[HMIStatePort]
		[HMITranslatedDescription("Lower end of the range.")]
		public int LowValue
		{
			get { return lowValue; }
			set { SetRange(value, Math.Max(value, highValue)); }
		}

		[Browsable(true), HMIBrowsable(true), Category("Data"), DefaultValue(100)]
		[HMIPortProperty(HMIPortDirection.InOut)]
		[HMIStatePort]
		[HMITranslatedDescription("Upper end of the range.")]
		public int HighValue
		{
			get { return highValue; }
			set { SetRange(Math.Min(value, lowValue), value); }
		}

		[Browsable(true), HMIBrowsable(true), Category("Behavior"), DefaultValue(0)]
		public int Minimum { get { return minimum; } set { minimum = value; SetRange(lowValue, highValue); } }

		[Browsable(true), HMIBrowsable(true), Category("Behavior"), DefaultValue(100)]
		public int Maximum { get { return maximum; } set { maximum = value; SetRange(lowValue, highValue); } }

		private void SetRange(int low, int high)
		{
			low = Math.Max(minimum, Math.Min(maximum, low));
			high = Math.Max(low, Math.Min(maximum, high));
			if (low == lowValue && high == highValue) { Invalidate(); return; }
			lowValue = low;
			highValue = high;
			Invalidate();
			ValueChanged?.Invoke(this, EventArgs.Empty);
		}

		private float ValueToX(int v)
		{
			int width = Math.Max(1, ClientSize.Width - 2 * TrackMargin);
			return maximum > minimum ? TrackMargin + (float)(v - minimum) * width / (maximum - minimum) : TrackMargin;
		}

		private int XToValue(int x)
		{
			int width = Math.Max(1, ClientSize.Width - 2 * TrackMargin);
			return minimum + (int)Math.Round((double)(x - TrackMargin) * (maximum - minimum) / width);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			draggingHigh = Math.Abs(e.X - ValueToX(highValue)) < Math.Abs(e.X - ValueToX(lowValue));
			OnMouseMove(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (e.Button != MouseButtons.Left) return;
			if (draggingHigh) HighValue = Math.Max(lowValue, XToValue(e.X));
			else LowValue = Math.Min(highValue, XToValue(e.X));
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			float y = ClientSize.Height / 2f;
			using (var pen = new Pen(SystemColors.ControlDark, 4))
				e.Graphics.DrawLine(pen, TrackMargin, y, ClientSize.Width - TrackMargin, y);
			using (var pen = new Pen(SystemColors.Highlight, 4))
				e.Graphics.DrawLine(pen, ValueToX(lowValue), y, ValueToX(highValue), y);
			using (var brush = new SolidBrush(ForeColor))
			{
				e.Graphics.FillRectangle(brush, ValueToX(lowValue) - 3, y - 8, 6, 16);
				e.Graphics.FillRectangle(brush, ValueToX(highValue) - 3, y - 8, 6, 16);
			}
		}
	}
}
