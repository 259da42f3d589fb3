using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace HMI.Controls
{
	/// <summary>
	/// Needle gauge showing a value between Minimum and Maximum on a 270 degree arc.
	/// </summary>
	[HMITranslatedDescription("Shows a value on a needle gauge.")]
	public class AnalogIndicator : Control
	{
		private double value, minimum, maximum = 100.0;

		public AnalogIndicator()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
			Size = new Size(120, 120);
		}

		[Browsable(true), HMIBrowsable(true), Category("Data"), DefaultValue(0.0)]
		[HMIPortProperty(HMIPortDirection.Input)]
		[HMITranslatedDescription("Value shown by the needle.")]
		public double Value
		{
			get { return value; }
			set { this.value = value; Invalidate(); }
		}

		[Browsable(true), HMIBrowsable(true), Category("Behavior"), DefaultValue(0.0)]
		public double Minimum
		{
			get { return minimum; }
			set { minimum = value; Invalidate(); }
		}

		[Browsable(true), HMIBrowsable(true), Category("Behavior"), DefaultValue(100.0)]
		public double Maximum
		{
			get { return maximum; }
			set { maximum = value; Invalidate(); }
		}

		/// <summary>
		/// Angle in degrees (GDI, clockwise from the x axis) of a value; values outside the range
		/// stop at its ends.
		/// </summary>
		protected float ValueToAngle(double v)
		{
			double range = maximum - minimum;
			double ratio = range > 0 ? (v - minimum) / range : 0.0;
			ratio = Math.Max(0.0, Math.Min(1.0, ratio));
			return (float)(135.0 + 270.0 * ratio);
		}

		protected Rectangle DialRectangle
		{
			get
			{
				int size = Math.Max(1, Math.Min(ClientSize.Width, ClientSize.Height) - 8);
				return new Rectangle((ClientSize.Width - size) / 2, (ClientSize.Height - size) / 2, size, size);
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
			Rectangle dial = DialRectangle;
			using (var pen = new Pen(ForeColor, 2))
				e.Graphics.DrawArc(pen, dial, 135, 270);
			PaintScale(e.Graphics, dial);
			PointF center = new PointF(dial.X + dial.Width / 2f, dial.Y + dial.Height / 2f);
			double angle = ValueToAngle(value) * Math.PI / 180.0;
			float length = dial.Width * 0.45f;
			using (var needle = new Pen(Color.Red, 3))
				e.Graphics.DrawLine(needle, center, new PointF(center.X + (float)(Math.Cos(angle) * length), center.Y + (float)(Math.Sin(angle) * length)));
		}

		protected virtual void PaintScale(Graphics graphics, Rectangle dial)
		{
		}
	}

	/// <summary>
	/// Needle gauge with a scale of ticks and values.
	/// </summary>
	[HMITranslatedDescription("Shows a value on a needle gauge with a scale.")]
	public class AnalogIndicatorWithScales : AnalogIndicator
	{
		private int scaleDivisions = 10;

		[Browsable(true), HMIBrowsable(true), Category("Appearance"), DefaultValue(10)]
		[HMITranslatedDescription("Number of divisions of the scale.")]
		public int ScaleDivisions
		{
			get { return scaleDivisions; }
			set { scaleDivisions = Math.Max(1, value); Invalidate(); }
		}

		protected override void PaintScale(Graphics graphics, Rectangle dial)
		{
			PointF center = new PointF(dial.X + dial.Width / 2f, dial.Y + dial.Height / 2f);
			float outer = dial.Width / 2f, inner = outer * 0.85f, text = outer * 0.65f;
			using (var pen = new Pen(ForeColor))
			using (var brush = new SolidBrush(ForeColor))
			using (var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
			{
				for (int i = 0; i <= scaleDivisions; i++)
				{
					double v = Minimum + (Maximum - Minimum) * i / scaleDivisions;
					double angle = ValueToAngle(v) * Math.PI / 180.0;
					float cos = (float)Math.Cos(angle), sin = (float)Math.Sin(angle);
					graphics.DrawLine(pen, center.X + cos * inner, center.Y + sin * inner, center.X + cos * outer, center.Y + sin * outer);
					graphics.DrawString(v.ToString("0.##"), Font, brush, center.X + cos * text, center.Y + sin * text, format);
				}
			}
		}
	}

	/// <summary>
	/// Lamp lit while its value is true.
	/// </summary>
	[HMITranslatedDescription("Lamp lit while the value is true.")]
	public class ActivityIndicator : Control
	{
		private bool value;
		private Color activeColor = Color.Lime;
		private Color inactiveColor = Color.DarkGreen;

		public ActivityIndicator()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
			Size = new Size(24, 24);
		}

		[Browsable(true), HMIBrowsable(true), Category("Data"), DefaultValue(false)]
		[HMIPortProperty(HMIPortDirection.Input)]
		[HMITranslatedDescription("Lights the lamp when true.")]
		public bool Value
		{
			get { return value; }
			set { this.value = value; Invalidate(); }
		}

		[Browsable(true), HMIBrowsable(true), Category("Appearance"), DefaultValue(typeof(Color), "Lime")]
		public Color ActiveColor
		{
			get { return activeColor; }
			set { activeColor = value; Invalidate(); }
		}

		[Browsable(true), HMIBrowsable(true), Category("Appearance"), DefaultValue(typeof(Color), "DarkGreen")]
		public Color InactiveColor
		{
			get { return inactiveColor; }
			set { inactiveColor = value; Invalidate(); }
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
			var r = new Rectangle(1, 1, Math.Max(1, ClientSize.Width - 3), Math.Max(1, ClientSize.Height - 3));
			using (var brush = new SolidBrush(value ? activeColor : inactiveColor))
				e.Graphics.FillEllipse(brush, r);
			using (var pen = new Pen(ForeColor))
				e.Graphics.DrawEllipse(pen, r);
		}
	}

	/// <summary>
	/// Shows a pass (true), fail (false) or unknown (nil) result.
	/// </summary>
	[HMITranslatedDescription("Shows a pass, fail or unknown result.")]
	public class PassFailIndicator : Control
	{
		private bool? value;
		private Color passColor = Color.FromArgb(10, 255, 10);
		private Color failColor = Color.Red;
		private Color unknownColor = Color.Gray;

		public PassFailIndicator()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
			Size = new Size(80, 30);
		}

		[Browsable(false), HMIBrowsable(true), Category("Data"), DefaultValue(null)]
		[HMIPortProperty(HMIPortDirection.Input)]
		[GarmetraType("Bool", IsNillable = true)]
		[HMITranslatedDescription("Result shown: true for pass, false for fail, nil for unknown.")]
		public bool? Value
		{
			get { return value; }
			set { this.value = value; Invalidate(); }
		}

		[Browsable(true), HMIBrowsable(true), Category("Appearance"), DefaultValue(typeof(Color), "#0AFF0A")]
		public Color PassColor { get { return passColor; } set { passColor = value; Invalidate(); } }

		[Browsable(true), HMIBrowsable(true), Category("Appearance"), DefaultValue(typeof(Color), "Red")]
		public Color FailColor { get { return failColor; } set { failColor = value; Invalidate(); } }

		[Browsable(true), HMIBrowsable(true), Category("Appearance"), DefaultValue(typeof(Color), "Gray")]
		public Color UnknownColor { get { return unknownColor; } set { unknownColor = value; Invalidate(); } }

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Color color = value == null ? unknownColor : value.Value ? passColor : failColor;
			string text = value == null ? "?" : value.Value ? "PASS" : "FAIL";
			using (var brush = new SolidBrush(color))
				e.Graphics.FillRectangle(brush, ClientRectangle);
			TextRenderer.DrawText(e.Graphics, text, Font, ClientRectangle, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
		}
	}
}
