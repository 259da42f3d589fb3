/*
 * Holds one integer point as a shape, drawn as a small cross, and exposes it as a one-joint
 * IJointsContainer so generic joint editing can place or move it. Float input from Unmap, SetJoint
 * and MoveJoint is rounded to whole units. Import and Export convert the point to and from a
 * Garmetra struct with integer X and Y fields, and to and from BravaRex.Location. The X and Y
 * setters raise OnChanged only when the value differs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Controls;
using TallaRo.Data;
using WelreVio.Data;
using Garmetra;

namespace TallaRo.Shapes
{
	[Browsable(true)]
	internal class Location : Shape, IJointsContainer
	{
		System.Drawing.Point point;

		public override string Name
		{
			get { return "Location"; }
		}

		[Browsable(false)]
		public override bool CanSnapToAngle
		{
			get { return false; }
		}

		[Browsable(false)]
		public override bool IsEmpty
		{
			// The origin counts as empty, so a location placed exactly at (0,0) reports IsEmpty.
			get { return point.X == 0 && point.Y == 0; }
		}

		[Browsable(true)]
		public int X
		{
			get { return point.X; }
			set
			{
				if (X != value)
				{
					point.X = value;
					OnChanged();
				}
			}
		}

		[Browsable(true)]
		public int Y
		{
			get { return point.Y; }
			set
			{
				if (Y != value)
				{
					point.Y = value;
					OnChanged();
				}
			}
		}

		public Location(IDisplay display) : base(display)
		{
		}

		public override RectangleF GetBoundingBox()
		{
			// A square reaching PointNeighbourhood in each direction: neighbourhood 5 at (10,10)
			// gives (5,5,10,10).
			return new RectangleF(point.X - Display.PointNeighbourhood, point.Y - Display.PointNeighbourhood, 
				Display.PointNeighbourhood + Display.PointNeighbourhood, Display.PointNeighbourhood + Display.PointNeighbourhood);
		}

		public override bool IsInRect(RectangleF viewRect)
		{
			// The point is converted to view space first, so viewRect must be in view coordinates.
			return viewRect.Contains(Display.ShapeSpaceToView(point));
		}

		public override float GetPointDistance(PointF location)
		{
			return Geometry.PointToPointDistance(point, location);
		}

		public override void Paint(PaintEventArgs e, CoordinateSystemResource system)
		{
			// The shadow is drawn first so the shape pen lies on top.
			Paint(e, Display.ShadowPen, system);
			Paint(e, Display.ShapePen, system);
		}

		public override void Paint(PaintEventArgs e, Pen pen, CoordinateSystemResource system)
		{
			if (Hidden)
				return;

			BeginPaint(e);
			var point = Display.ShapeSpaceToView(this.point, system);
			// View points beyond ±1e9 are not drawn, but BeginPaint and EndPaint still stay
			// paired.
			if (-1.0e9f <= point.X && point.X <= 1.0e9f && -1.0e9f <= point.Y && point.Y <= 1.0e9f)
			{
				// Each cross arm is 6 pixels, scaled for DPI.
				var p = 6 * HighDPIHelper.RelativeDPI;
				e.Graphics.DrawLine(pen, point.X - p, point.Y, point.X + p, point.Y);
				e.Graphics.DrawLine(pen, point.X, point.Y - p, point.X, point.Y + p);
			}
			EndPaint(e);
		}

		public override void Unmap(ICollection<PointF> points)
		{
			SuspendChangeEvents();
			// Only the first point is used, and First throws on an empty collection. Math.Round
			// rounds halves to even: 2.5 becomes 2 and 3.5 becomes 4.
			X = (int)Math.Round(points.First().X);
			Y = (int)Math.Round(points.First().Y);
			ResumeChangeEvents(true);
		}

		public override void Import(Garmetra.Data data)
		{
			var node = data.asStruct();
			SuspendChangeEvents();
			// Both setters run between SuspendChangeEvents and ResumeChangeEvents, grouping their
			// change notifications.
			X = node["X"].asInt().Value;
			Y = node["Y"].asInt().Value;
			ResumeChangeEvents(true);
		}

		public void Import(BravaRex.Location location)
		{
			SuspendChangeEvents();
			X = location.X;
			Y = location.Y;
			ResumeChangeEvents(true);
		}

		public override Garmetra.Data Export()
		{
			var data = Garmetra.Type.Env.NewData("Location");
			var node = data.asStruct();
			node["X"].asInt().Value = X;
			node["Y"].asInt().Value = Y;
			// Returns the struct view of data, not data itself.
			return node;
		}

		public BravaRex.Location ExportAsLocation()
		{
			return new BravaRex.Location(X, Y);
		}

		int IJointsContainer.MinimumJointCount
		{
			get { return 1; }
		}

		int IJointsContainer.JointCount
		{
			get { return 1; }
		}
		bool IJointsContainer.IsCyclic
		{
			get { return false; }
		}

		IList<PointF> IJointsContainer.Joints
		{
			// A new list on each call, so editing it does not move the point.
			get { return new List<PointF> { point }; }
		}

		bool IJointsContainer.IsExpandable
		{
			get { return false; }
		}

		void IJointsContainer.InsertJoint(PointF value)
		{
			throw new InvalidOperationException("Cannot insert a joint to a non-expandable joint container.");
		}

		void IJointsContainer.RemoveJoint(PointF value)
		{
			throw new InvalidOperationException("Cannot remove a joint in a non-expandable joint container.");
		}

		void IJointsContainer.SetJoint(int index, PointF value)
		{
			// The stored integer point is compared with the unrounded value, so stored (3,4) and
			// value (3.2,4) count as different and OnChanged runs even though rounding gives (3,4)
			// again.
			if (point != value)
			{
				point = System.Drawing.Point.Round(value);
				OnChanged();
			}
		}

		PointF IJointsContainer.MoveJoint(int index, PointF delta)
		{
			// Each component is rounded to the nearest integer: (0.4, -1.6) becomes (0, -2). The
			// rounded delta is returned so the caller knows how far the point actually moved.
			var floorDelta = new PointF((float)Math.Round(delta.X), (float)Math.Round(delta.Y));
			if (!floorDelta.IsEmpty)
			{
				point.X += (int)floorDelta.X;
				point.Y += (int)floorDelta.Y;
				OnChanged();
			}
			return floorDelta;
		}

		PointF IJointsContainer.GetJoint(int index)
		{
			return point;
		}

		public override string ToString()
		{
			return string.Format("Location(X={0}, Y={1})", X, Y);
		}
	}
}
