/*
 * Lets the user rotate or shift a Line shape around a pivot point that follows the mouse. While no
 * button is held, MouseMove projects the pointer onto the line to set the pivot, and shows a pivot
 * marker when the pointer lies in the band that GetControllerIndexAtLocation reports as controller
 * 1. Dragging that controller makes SetCurrentController rebuild the line's A, B and C so the line
 * passes through the pivot. Move shifts the line by changing only C.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TallaRo.Controls;
using TallaRo.Studio;
using BravaRex;

namespace TallaRo.Shapes
{
	internal class LineModifier : ShapeModifier
	{
		PointF[] controllers = new PointF[0];

		bool paintPivot;
		PointF pivot;

		/// <summary>
		/// The setter repaints only on a real change, so repeated hover updates with the same value
		/// cost nothing.
		/// </summary>
		bool PaintPivot
		{
			get { return paintPivot; }
			set
			{
				if (paintPivot != value)
				{
					paintPivot = value;
					Display.Invalidate();
				}
			}
		}

		/// <summary>
		/// A new pivot needs a repaint only while its marker is shown.
		/// </summary>
		PointF Pivot
		{
			get { return pivot; }
			set
			{
				if (pivot != value)
				{
					pivot = value;
					if (PaintPivot)
						Display.Invalidate();
				}
			}
		}

		public override bool SupportsShape(IShape shape)
		{
			return shape == null || shape is Line;
		}

		public override PointF[] Controllers
		{
			get { return controllers; }
		}

		public LineModifier(Data.IDisplay display, ShapesManager shapesManager) : base(display, shapesManager)
		{

		}

		public override bool ContainsPoint(PointF location)
		{
			if (Line == null)
				return false;

			// Hits a band around the line: with PointNeighbourhood 4, |d − 12| < 8 means 4 < d <
			// 20, so points right on the line do not count.
			return Math.Abs(Line.GetPointDistance(location) - Display.PointNeighbourhood * 3) < Display.PointNeighbourhood * 2;
		}

		public override int GetControllerIndexAtLocation(PointF location)
		{
			// Line is used without a null check; GetCursorAt and MouseMove test it before calling.
			if (Math.Abs(Line.GetPointDistance(location) - Display.PointNeighbourhood * 3) < Display.PointNeighbourhood * 2)
				return 1;

			return -1;
		}

		public override ControllerState GetControllerState(int index)
		{
			return ControllerState.Default;
		}

		public override Cursor GetCursorAt(PointF location)
		{
			if (Line != null && GetControllerIndexAtLocation(location) == 1)
				return Studio.Cursors.Rotate;
			return System.Windows.Forms.Cursors.Arrow;
		}

		public override void SetCurrentController(PointF value)
		{
			if (Line == null)
				return;
			if (CurrentControllerIndex != 1)
				return;
			
			Line.SuspendChangeEvents();

			// Radians to degrees; pivot is the value last set by MouseMove.
			var angle = (float)(Geometry.FindAndSnapAngle(pivot, value) / Math.PI * 180);
			// The new line is perpendicular to the pivot-to-pointer direction: a horizontal drag
			// (0 or 180 degrees) gives A = -1, B = 0, a vertical line.
			if (Math.Abs(angle % 360) < 0.001f || Math.Abs(angle - 180) < 0.001f)
			{
				Line.A = -1;
				Line.B = 0;
			}
			else if (Math.Abs(angle - 90) < 0.001f || Math.Abs(angle - 270) < 0.001f)
			{
				Line.A = 0;
				Line.B = 1f;
			}
			else
			{
				Line.B = 1;
				// Example: 45 degrees gives A = -tan(135°) = 1, so the line slopes at -1,
				// perpendicular to the drag.
				Line.A = (float)-Math.Tan(angle / 180 * Math.PI + Math.PI / 2);
			}
			// C makes the pivot satisfy A·x + B·y + C = 0.
			Line.C = -Line.A * pivot.X - Line.B * pivot.Y;
			Line.ResumeChangeEvents(true);
		}

		public override PointF Move(PointF offset)
		{
			return Move(Shape, offset);
		}

		public override PointF Move(IShape shape, PointF offset)
		{
			var line = shape as Line;
			if (line == null)
				return PointF.Empty;

			line.SuspendChangeEvents();
			if (Math.Abs(line.A) < 0.001f)
				line.C -= offset.Y;
			else
				if (Math.Abs(line.B) < 0.001f)
					line.C += offset.X;
				else
				{
					// Takes the line's point at x = 100, shifts it by offset and solves C so the
					// line passes through it; A and B are kept, so the direction is unchanged.
					var y1 = -line.A / line.B * 100 - line.C / line.B;
					var y2 = -line.A * (100 + offset.X) - line.B * (y1 + offset.Y);
					line.C = y2;
				}
			line.ResumeChangeEvents(true);

			return offset;
		}

		Line Line
		{
			get { return Shape as Line; }
		}

		public override void MouseMove(MouseEventArgs e)
		{
			// Only hovering moves the pivot, so it stays fixed while a drag rotates the line.
			if(e.Button==MouseButtons.None){
				if (Line == null || !Line.HasValidDirectionParameters)
					return;
				var loc = Display.ViewToShapeSpace(e.Location);
				Pivot = Geometry.PointProjectionOntoLine(new Geometry.Line(Line.Line2D.CoefficientA,Line.Line2D.CoefficientB,Line.Line2D.CoefficientC), loc);
				PaintPivot = GetControllerIndexAtLocation(loc) == 1;
			}
		}

		protected override void PaintControllers(PaintEventArgs e)
		{

		}

		public override void Paint(PaintEventArgs e)
		{
			if (Line != null)
			{
				Line.Paint(e);

				if (PaintPivot)
				{
					BeginPaint(e);
					e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
					var p = (PointF)Display.ShapeSpaceToView(pivot);
					// A 10-pixel ring, scaled for DPI, centred on the pivot in view space.
					e.Graphics.DrawEllipse(Pens.AliceBlue, p.X - 5 * HighDPIHelper.RelativeDPI, p.Y - 5 * HighDPIHelper.RelativeDPI, 10 * HighDPIHelper.RelativeDPI, 10 * HighDPIHelper.RelativeDPI);
					EndPaint(e);
				}
			}
			base.Paint(e);
		}
	}
}
