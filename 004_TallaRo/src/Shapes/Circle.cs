/*
 * Holds a circle shape as an immutable Circle2D value, which each Center or Radius change replaces
 * before raising a change notification. Bulk updates such as Unmap, Import and fitting into a box
 * suspend change events around several property writes and resume them at the end. Besides
 * painting and hit testing, the shape can be fitted into a square box and walked as an axis, with
 * distance along the perimeter measured from angle zero. It round-trips through a Garmetra struct
 * with Center and Radius fields.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using BravaRex;
using Garmetra;
using TallaRo.Studio;
using BravaRex.Garmetra;
using TallaRo.Data;
using WelreVio.Data;

namespace TallaRo.Shapes
{
	[Browsable(true)]
	internal class Circle : Shape, IBoxBoundable, IAxisShape, IFittingShapeAxis, IShape
	{
		/// <summary>
		/// Replaced, never mutated, on every change.
		/// </summary>
		private BravaRex.Circle2D circle;

		[Browsable(false)]
		public override string Name
		{
			get
			{
				return "Circle";
			}
		}

		[Browsable(false)]
		public override bool CanSnapToAngle
		{
			get
			{
				return false;
			}
		}

		[Browsable(false)]
		public override bool IsEmpty
		{
			get
			{
				return Radius == 0f;
			}
		}

		[Browsable(true)]
		[TypeConverter(typeof(PointFConverter))]
		public PointF Center
		{
			get
			{
				return new PointF(circle.Center.X, circle.Center.Y);
			}
			set
			{
				// Equal values leave the circle and its listeners untouched.
				if (value.X != circle.Center.X || value.Y != circle.Center.Y)
				{
					circle = new BravaRex.Circle2D(value.X, value.Y, circle.Radius);
					OnChanged();
				}
			}
		}

		[Browsable(true)]
		[TypeConverter(typeof(FloatConverter))]
		public float Radius
		{
			get
			{
				return circle.Radius;
			}
			set
			{
				if (Radius != value)
				{
					// The previous value is kept so that a Garmetra.Error thrown during the change
					// notification restores the old radius before the error propagates.
					BravaRex.Circle2D circle = this.circle;
					this.circle = new BravaRex.Circle2D(this.circle.X, this.circle.Y, value);
					try
					{
						OnChanged();
					}
					catch (Garmetra.Error)
					{
						this.circle = circle;
						throw;
					}
				}
			}
		}

		public Circle(IDisplay display) : base(display)
  {
  }

  public override bool IsInRect(RectangleF viewRect)
		{
			// True only when all four corners of the padded bounding box, mapped to view space,
			// lie inside viewRect.
			RectangleF boundingBox = GetBoundingBox();
			PointF[] array = new PointF[]
			{
				boundingBox.Location,
				new PointF(boundingBox.Right, boundingBox.Top),
				new PointF(boundingBox.Right, boundingBox.Bottom),
				new PointF(boundingBox.Left, boundingBox.Bottom)
			};
			array = Display.ShapeSpaceToView(array);
			for (int i = 0; i < array.Length; i++)
			{
				if (!viewRect.Contains(array[i]))
				{
					return false;
				}
			}
			return true;
		}

	 public override RectangleF GetBoundingBox()
		{
			// A square around the centre padded by PointNeighbourhood on every side, e.g. centre
			// (10, 10), radius 5, padding 2 gives (3, 3, 14, 14).
			return new RectangleF(circle.Center.X - circle.Radius - Display.PointNeighbourhood, circle.Center.Y - circle.Radius - Display.PointNeighbourhood, 2f * (circle.Radius + Display.PointNeighbourhood), 2f * (circle.Radius + Display.PointNeighbourhood));
		}

		public override float GetPointDistance(PointF location)
		{
			// Distance to the perimeter, zero on the circle and equal to the radius at the centre,
			// e.g. centre (0, 0), radius 5, point (3, 4) gives 0.
			return Math.Abs(Geometry.PointToPointDistance(Center, location) - Radius);
		}

		public override void Paint(PaintEventArgs e, CoordinateSystemResource system)
		{
			// The shadow pass goes first so the shape stroke draws over it.
			Paint(e, Display.ShadowPen, system);
			Paint(e, Display.ShapePen, system);
		}

		public override void Paint(PaintEventArgs e, Pen pen, CoordinateSystemResource system)
		{
			if (Hidden)
			{
				return;
			}
			BeginPaint(e);
			System.Drawing.Point location = Display.ShapeSpaceToView(Center, system);
			// Radius converted to view units; the coordinate system scale is applied on top when
			// building the square that bounds the drawn circle.
			float num = Radius * Display.Scale / Display.AdditionalAverageScale;
			System.Drawing.Rectangle rect = System.Drawing.Rectangle.FromLTRB((int)(location.X - num * system.Scale), (int)(location.Y - num * system.Scale), (int)(location.X + num * system.Scale), (int)(location.Y + num * system.Scale));
			e.Graphics.DrawEllipse(pen, rect);
			EndPaint(e);
		}

	 public override void Unmap(ICollection<PointF> points)
		{
			SuspendChangeEvents();
			try
			{
				// Fewer than two points yields an empty circle with radius 0; otherwise the first
				// point is the centre and the second lies on the perimeter.
				if (points.Count < 2)
				{
					Center = PointF.Empty;
					Radius = 0f;
				}
				else
				{
					Center = points.First<PointF>();
					Radius = Geometry.PointToPointDistance(Center, points.ElementAt(1));
				}
			}
			finally
			{
				ResumeChangeEvents(true);
			}
		}

	 public override void Import(Garmetra.Data data)
		{
			Garmetra.Struct @struct = data.asStruct();
			SuspendChangeEvents();
			// Reads the same Center.X, Center.Y and Radius fields that Export writes.
			Center = new PointF(@struct["Center"].asStruct()["X"].asReal().Value, @struct["Center"].asStruct()["Y"].asReal().Value);
			Radius = @struct["Radius"].asReal().Value;
			ResumeChangeEvents(true);
		}

		public void Import(BravaRex.Circle2D data)
		{
			SuspendChangeEvents();
			Center = new PointF(data.X, data.Y);
			Radius = data.Radius;
			ResumeChangeEvents(true);
		}

		public override Garmetra.Data Export()
		{
			Garmetra.Data data = Garmetra.Type.Env.NewData("Circle2D");
			Garmetra.Struct @struct = data.asStruct();
			@struct["Center"].asStruct()["X"].asReal().Value = Center.X;
			@struct["Center"].asStruct()["Y"].asReal().Value = Center.Y;
			@struct["Radius"].asReal().Value = Radius;
			return @struct;
		}

		#region IBoundable

		float IBoxBoundable.Ratio
		{
			get
			{
				return 1f;
			}
		}

		bool IBoxBoundable.CanRotate
		{
			get
			{
				return false;
			}
		}

		RatioConstraint IBoxBoundable.RatioRelation
		{
			get
			{
				return RatioConstraint.Required;
			}
		}

		[Browsable(false)]
		public bool CanBeCropped
		{
			get
			{
				return false;
			}
		}

		Rectangle2D IBoxBoundable.BoundingRectangle
		{
			get
			{
				// A square of side twice the radius with angle 0, consistent with Ratio 1 and
				// CanRotate false.
				return new Rectangle2D(Center.X - Radius, Center.Y - Radius, 0f, Radius * 2f, Radius * 2f);
			}
			set
			{
				SuspendChangeEvents();
				// Centres the circle in the box and uses half the shorter side, e.g. a 10 by 6 box
				// at (0, 0) gives centre (5, 3) and radius 3.
				Center = new PointF(value.Origin.X + value.Width / 2f, value.Origin.Y + value.Height / 2f);
				Radius = Math.Min(value.Width, value.Height) / 2f;
				ResumeChangeEvents(true);
			}
		}

		void IBoxBoundable.Move(PointF delta)
		{
			Center = new PointF(Center.X + delta.X, Center.Y + delta.Y);
		}

		#endregion

		#region IAxisShape

	 float IAxisShape.Length
		{
			get
			{
				// Circumference, the range of distances passed to GetPointAt.
				return (float)(2.0 * Math.PI * (double)Radius);
			}
		}

		IEnumerable<PointF> IAxisShape.TangentPoints
		{
			get
			{
				IAxisShape axis = this;
				float length = axis.Length;
				// A zero-radius circle yields no points.
				if (length == 0f)
				{
					yield break;
				}
				for (int i = 0; i < 4; i++)
				{
					// Quarter steps of the circumference land at 0, 90, 180 and 270 degrees.
					yield return axis.GetPointAt(i * length / 4f);
				}
			}
		}

		IEnumerable<AxisSegment> IAxisShape.Segments
		{
			get
			{
				int i = 0;
				while (i < 4)
				{
					// Four segments start at the quarter points, each passed one eighth of the
					// circumference as its third argument.
					float start = ((IAxisShape)this).Length * i / 4f;
					yield return new AxisSegment(((IAxisShape)this).GetPointAt(start), start, ((IAxisShape)this).Length / 8f);
					i = i + 1;
				}
			}
		}

		float IAxisShape.PointToAxisDistance(PointF point)
		{
			return GetPointDistance(point);
		}

		float IAxisShape.GetPerpendicularLineAngleAtPoint(PointF point)
		{
			// The radial direction from the centre, the same radian angle used for projection
			// below.
			return (float)Geometry.FindAngle(Center, point);
		}

		PointF IAxisShape.GetPointAt(float distance)
		{
			// Arc length divided by radius gives the angle in radians, e.g. radius 2 and distance
			// pi give pi/2 and the point (Center.X, Center.Y + 2).
			float num = (float)((double)distance / (double)Radius);
			return new PointF((float)((double)Center.X + (double)Radius * Math.Cos(num)), (float)((double)Center.Y + (double)Radius * Math.Sin(num)));
		}

		PointF IAxisShape.GetPointOnAxisProjection(PointF projectingPoint)
		{
		 // Within 0.01 of the centre the direction is undefined, so a fixed point is returned
		 // instead.
		 if ((double)Geometry.PointToPointDistanceM(projectingPoint, Center) < 0.010000001192092896)
			{
				return new PointF(Center.X + Radius, Center.Y + Radius);
			}
			// Otherwise the point is projected radially onto the perimeter.
			double num = Geometry.FindAngle(Center, projectingPoint);
			return new PointF((float)((double)Center.X + (double)Radius * Math.Cos(num)), (float)((double)Center.Y + (double)Radius * Math.Sin(num)));
		}

		public float? GetMaxFittingWidth()
		{
			// 95 percent of the diameter, e.g. radius 10 gives 19.
			return new float?(Radius * 1.9f);
		}
		#endregion

		public override string ToString()
		{
			return circle.ToString();
		}
	}
}
