/*
 * Draws an ellipse inside a rotatable rectangle whose X and Y are its top-left corner, optionally
 * filled with a brush given at construction. Import and Export translate between that corner and
 * the centre that Ellipse2D uses, rotating the half-size offset by the shape's angle. X and Y are
 * hidden from the property grid but otherwise behave as in the base rectangle.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Garmetra;
using BravaRex;
using BravaRex.Garmetra;
using TallaRo.Studio;
using TallaRo.Data;
using WelreVio.Data;

namespace TallaRo.Shapes
{
	public class Ellipse : Rectangle
	{
		/// <summary>
		/// Null unless passed to the two-argument constructor; when set it fills the ellipse after
		/// the outline is drawn.
		/// </summary>
		private readonly Brush fillBrush;

		[Browsable(false)]
		public override float X
		{
			get
			{
				return base.X;
			}
			set
			{
				base.X = value;
			}
		}

		[Browsable(false)]
		public override float Y
		{
			get
			{
				return base.Y;
			}
			set
			{
				base.Y = value;
			}
		}

		public Ellipse(IDisplay display) : base(display)
  {
  }

  public Ellipse(IDisplay display, Brush brush)
			: base(display)
		{
			fillBrush = brush;
		}

		public override string Name
		{
			get
			{
				return "Ellipse";
			}
		}

		public override void Paint(PaintEventArgs e, Pen pen, CoordinateSystemResource system)
		{
			if (Hidden)
			{
				return;
			}
			BeginPaint(e);
			System.Drawing.Point point = Display.ShapeSpaceToView(new PointF(X, Y), system);
			float width = Width * Display.Scale * Display.CoordinateSystem.Scale;
			float height = Height * Display.Scale * Display.CoordinateSystem.Scale;
			e.Graphics.TranslateTransform(point.X, point.Y);
			// Rotates around the projected corner by the coordinate system angle plus the shape's
			// own angle, so the ellipse turns about its corner.
			e.Graphics.RotateTransform(Display.CoordinateSystem.Angle + Angle);
			e.Graphics.TranslateTransform(-point.X, -point.Y);
			e.Graphics.DrawEllipse(pen, point.X, point.Y, width, height);
			if (fillBrush != null)
			{
				e.Graphics.FillEllipse(fillBrush, point.X, point.Y, width, height);
			}
			EndPaint(e);
		}

		public override void Import(Garmetra.Data data)
		{
			Import(BravaRex.Garmetra.Convert.ToEllipse2D(data, false));
		}

		public void Import(Ellipse2D data)
		{
			double num = data.Angle / 180f * 3.1415926535897931;
			// The corner equals the centre minus the half-size rotated by the angle, e.g. angle 0,
			// centre (10, 10), width 4, height 2 gives corner (8, 9); it is computed from data
			// before Angle, Width and Height are set.
			X = (float)((double)data.X - Math.Cos(num) * (double)data.Width / 2.0 + Math.Sin(num) * (double)data.Height / 2.0);
			Y = (float)((double)data.Y - Math.Sin(num) * (double)data.Width / 2.0 - Math.Cos(num) * (double)data.Height / 2.0);
			Angle = data.Angle;
			Width = data.Width;
			Height = data.Height;
		}

		public override Garmetra.Data Export()
		{
			double num = Angle / 180f * 3.1415926535897931;
			// The inverse of Import: the rotated half-size is added back to the corner to get the
			// centre.
			float x = (float)((double)X + Math.Cos(num) * (double)Width / 2.0 - Math.Sin(num) * (double)Height / 2.0);
			float y = (float)((double)Y + Math.Sin(num) * (double)Width / 2.0 + Math.Cos(num) * (double)Height / 2.0);
			return BravaRex.Garmetra.Convert.ToGarmetra(new Ellipse2D(x, y, Angle, Width, Height), false);
		}
	}
}
