/*
 * A polyline shape, open or closed, stored as float points in shape space. OnChanged clears the
 * cached length and segment list and recomputes the bounding box; the IAxisShape members then
 * rebuild these caches when next used. The IJointsContainer members insert, remove, set and move
 * points, and Unmap replaces them all. Export writes the points as a float blob plus a Closed
 * flag, and the Garmetra Import reads them back. In every segment loop a closed path adds one more
 * segment, from the last point back to the first, through index wrapping.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Controls;
using TallaRo.Data;
using TallaRo.Data.Dialogs;
using WelreVio.Data;
using BravaRex;
using Garmetra;

namespace TallaRo.Shapes
{
	[Browsable(true)]
	internal class Path : Shape, IJointsContainer, IAxisShape, IFittingShapeAxis, IShape
	{
		protected List<PointF> points;
		protected bool closed;
		/// <summary>
		/// Shape-space box, refreshed by UpdateBoundingBox from OnChanged, Unmap and the BravaRex
		/// import.
		/// </summary>
		RectangleF boundingBox;

		/// <summary>
		/// Lazy caches: null and NaN mean the value must be recomputed.
		/// </summary>
		List<AxisSegment> segmentCenters;
		float length = float.NaN;

		[Browsable(false)]
		public override string Name
		{
			get { return "Path"; }
		}

		[Browsable(false)]
		public override bool CanSnapToAngle
		{
			get { return true; }
		}

		[Browsable(false)]
		public override bool IsEmpty
		{
			// A path with all points equal, such as [(1,1),(1,1)], has no extent and counts as
			// empty.
			get { return points.Count < 2 || points.All(p => p == points[0]); }
		}

		[Browsable(false)]
		public bool Closed
		{
			get { return closed; }
			set
			{
				if (closed != value)
				{
					closed = value;
					OnChanged();
				}
			}
		}

		[Browsable(false)]
		public int Size
		{
			get { return points.Count; }
		}

		public Path(IDisplay display, bool closed) : base(display)
		{
			this.points = new List<PointF>();
			this.closed = closed;
		}

		/// <summary>
		/// A single point gets a box twice PointNeighbourhood wide with the point as its top-left
		/// corner. Two or more points give their min/max extents: (0,0) and (4,2) give (0,0,4,2).
		/// </summary>
		protected void UpdateBoundingBox()
		{
			switch (points.Count)
			{
				case 0:
					boundingBox = RectangleF.Empty;
					break;
				case 1:
					boundingBox = new RectangleF(points[0], new SizeF(Display.PointNeighbourhood * 2, Display.PointNeighbourhood * 2));
					break;
				default:
					boundingBox = RectangleF.FromLTRB(
						points.Min(p => p.X), points.Min(p => p.Y),
						points.Max(p => p.X), points.Max(p => p.Y));
					break;
			}
		}

		public override RectangleF GetBoundingBox()
		{
			return boundingBox;
		}

		public override bool IsInRect(RectangleF viewRect)
		{
			// Every point must lie inside the view rectangle; an empty path returns true.
			var matchingShapePoints = points.ToArray();
			matchingShapePoints = Display.ShapeSpaceToView(matchingShapePoints);
			for (int i = 0; i < matchingShapePoints.Length; ++i)
				if (!viewRect.Contains(matchingShapePoints[i]))
					return false;
			return true;
		}

		public override float GetPointDistance(PointF location)
		{
			float result = float.PositiveInfinity;
			// An open path has Count-1 segments, a closed one Count. The point loop below still
			// gives a finite result for a single point; an empty path returns +∞.
			for (int i = 0; i < points.Count - (closed ? 0 : 1); ++i)
				result = Math.Min(result, Geometry.PointToSegmentDistance(points[i], points[(i + 1) % points.Count], location));
			for (int i = 0; i < points.Count; ++i)
				result = Math.Min(result, Geometry.PointToPointDistance(points[i], location));
			return result;
		}

		/// <summary>
		/// Returns -1 with infinite distance when there is no segment, as for an empty path or an
		/// open one with one point.
		/// </summary>
		int GetNearestSegment(PointF location, out float distance)
		{
			distance = float.PositiveInfinity;
			int nearestSegment = -1;
			for (int i = 0; i < points.Count - (closed ? 0 : 1); ++i)
			{
				float d = Geometry.PointToSegmentDistance(points[i], points[(i + 1) % points.Count], location);
				if (d < distance)
				{
					nearestSegment = i;
					distance = d;
				}
			}
			return nearestSegment;
		}

		int GetNearestPointIndex(PointF location, out float distance)
		{	
			distance = float.PositiveInfinity;
			int nearestPoint = -1;
			// Every point, the last point of an open path included, can be returned as the
			// nearest point.
			for (int i = 0; i < points.Count; ++i)
			{
				float d = Geometry.PointToPointDistance(points[i], location);
				if (d < distance)
				{
					nearestPoint = i;
					distance = d;
				}
			}
			return nearestPoint;
		}

		public override void Paint(PaintEventArgs e, CoordinateSystemResource system)
		{
			if (Hidden)
				return;

			// The shadow is drawn first, then the coloured pen, each with its own arrow cap; both
			// pens are disposed after use.
			using (var shadowPen = new Pen(Display.ShadowPen.Color, Display.ShadowPen.Width))
			{
				shadowPen.EndCap = LineCap.Custom;
				shadowPen.CustomEndCap = Display.TinyShadowArrowCap;
				Paint(e, shadowPen, system);
			}
			using (var tinyArrowPen = new Pen(CurrentColor, Display.ShapePen.Width))
			{
				tinyArrowPen.EndCap = LineCap.Custom;
				tinyArrowPen.CustomEndCap = Display.TinyArrowCap;
				Paint(e, tinyArrowPen, system);
			}
		}

		public override void Paint(PaintEventArgs e, Pen pen, CoordinateSystemResource system)
		{
			if (Hidden)
				return;

			if (points.Count <= 1)
				return;

			BeginPaint(e);
			var matchingShapePoints = points.ToArray();
			matchingShapePoints = Display.ShapeSpaceToView(matchingShapePoints, system);
			// Flat or no-anchor caps draw the whole outline in one call. Other caps draw each
			// segment separately, so each segment gets its own end cap, plus a start square.
			if (pen.EndCap == LineCap.Flat || pen.EndCap == LineCap.NoAnchor)
			{
				if (closed)
					e.Graphics.DrawPolygon(pen, matchingShapePoints);
				else
					e.Graphics.DrawLines(pen, matchingShapePoints);
			}
			else
			{
				// A square of side 2 × pen width centred on the first point, filled first with the
				// shadow brush and then with the pen brush.
				RectangleF r = new RectangleF(matchingShapePoints[0].X - pen.Width, matchingShapePoints[0].Y - pen.Width, pen.Width * 2, pen.Width * 2);
				e.Graphics.FillRectangle(Display.ShadowPen.Brush, r.X, r.Y, r.Width, r.Height);
				e.Graphics.FillRectangle(pen.Brush, r);
				for (int i = 0; i < matchingShapePoints.Length - (closed ? 0 : 1); ++i)
					e.Graphics.DrawLine(pen, matchingShapePoints[i], matchingShapePoints[(i + 1) % matchingShapePoints.Length]);
			}
			EndPaint(e);
		}

		public override void Unmap(ICollection<PointF> points)
		{
			SuspendChangeEvents();
			this.points.Clear();
			// Copies the input into the existing list, so later changes to the caller's collection
			// do not affect the path.
			this.points.AddRange(points);
			OnChanged();
			ResumeChangeEvents(true);
			UpdateBoundingBox();
		}

		public void Import(BravaRex.Path data)
		{
			// The fields are written directly with no OnChanged, so no change event is raised;
			// the cached length and segments are cleared here.
			length = float.NaN;
			segmentCenters = null;
			points.Clear();
			points.AddRange(data.ToArray().Select(p => p.ToPointF()));
			closed = data.Closed;
			UpdateBoundingBox();
		}

		/// <summary>
		/// The inverse of Export: the Points blob holds X then Y of each point as 32-bit floats.
		/// </summary>
		public override unsafe void Import(Garmetra.Data data)
		{
			var node = data.asStruct();
			byte[] bytes = node["Points"].asBlob().Data ?? new byte[0];
			SuspendChangeEvents();
			points.Clear();
			fixed (byte* stream = bytes)
			{
				// Fixing an empty array gives a null pointer, so a missing or empty blob yields no
				// points.
				if (stream != null)
				{
					var reader = new Reader(stream, bytes.Length);
					// Each point takes 8 bytes; for a 20-byte blob, 20 / 8 = 2 points are read and
					// the last 4 bytes are ignored.
					for (int i = 0; i < bytes.Length / 8; ++i)
						points.Add(new PointF(reader.ReadF32(), reader.ReadF32()));
				}
			}
			closed = node["Closed"].asBool().Value;
			OnChanged();
			ResumeChangeEvents(true);
		}

		public override Garmetra.Data Export()
		{
			var data = Garmetra.Type.Env.NewData("Path");
			var node = data.asStruct();
			var pointsNode = node["Points"].asBlob();
			var closedNode = node["Closed"].asBool();
			// Capacity is 8 bytes per point: two 4-byte floats.
			var writer = new Writer(points.Count * 4 * 2);
			for (int i = 0; i < points.Count; ++i)
			{
				writer.WriteF32(points[i].X);
				writer.WriteF32(points[i].Y);
			}
			pointsNode.Data = writer.ExportData();
			closedNode.Value = closed;
			return node;
		}

		protected override void OnChanged()
		{
			// The caches are cleared before base.OnChanged, so listeners that read Length or
			// Segments during the event get fresh values.
			length = float.NaN;
			segmentCenters = null;
			UpdateBoundingBox();
			base.OnChanged();
		}

		public override string ToString()
		{
			return string.Format("Path(Size={0}, Closed={1})", points.Count, Closed);
		}

		public override bool ContainsPoint(PointF location)
		{
			// Tries the base hit test first. After that only closed paths with at least 3 points
			// count as filled areas; a cheap bounding-box check comes before building the
			// GraphicsPath.
			if (base.ContainsPoint(location))
				return true;
			if (!closed || points.Count < 3)
				return false;
			if (!GetBoundingBox().Contains(location))
				return false;
			using (var p = new GraphicsPath())
			{
				p.AddPolygon(points.ToArray());
				return p.IsVisible(location);
			}
		}

		PointF GetRectangleCenter(Rectangle2D rect)
		{
			// The half-size vector is rotated by rect.Angle (Matrix.Rotate takes degrees) and then
			// moved by the origin, giving the centre of a rotated rectangle.
			var p = new[] { new PointF(rect.Width / 2, rect.Height / 2) };
			using (var transform = new System.Drawing.Drawing2D.Matrix())
			{
				transform.Translate(rect.Origin.X, rect.Origin.Y);
				transform.Rotate(rect.Angle);
				transform.TransformPoints(p);
			}
			return p[0];
		}


		int IJointsContainer.MinimumJointCount
		{
			get { return 2; }
		}

		int IJointsContainer.JointCount
		{
			get { return points.Count; }
		}

		bool IJointsContainer.IsCyclic
		{
			// A closed two-point path is one segment drawn back and forth, so it is not reported
			// as cyclic.
			get { return closed && points.Count > 2; }
		}

		IList<PointF> IJointsContainer.Joints
		{
			// A read-only view; changes go through the joint methods so OnChanged runs.
			get { return points.AsReadOnly(); }
		}

		bool IJointsContainer.IsExpandable
		{
			get { return true; }
		}

		void IJointsContainer.InsertJoint(PointF value)
		{
			// Inserts into the first segment, in list order, that lies within PointNeighbourhood,
			// with the point projected onto that segment's line. For a closed path's closing
			// segment, (i + 1) % Count is 0, so the new point goes at index 0, between the last
			// and first points in the cycle. If no segment is near, nothing changes.
			for (int i = 0; i < points.Count - (closed ? 0 : 1); ++i)
				if (Geometry.PointToSegmentDistance(points[i], points[(i + 1) % points.Count], value) < Display.PointNeighbourhood)
				{
					value = Geometry.PointProjectionOntoLine(points[i], points[(i + 1) % points.Count], value);
					points.Insert((i + 1) % points.Count, value);
					OnChanged();
					return;
				}
		}

		void IJointsContainer.RemoveJoint(PointF value)
		{
			// Removes the first point in list order within PointNeighbourhood, not the nearest
			// one; MinimumJointCount is not checked here.
			var idx = points.FindIndex(p => Geometry.PointToPointDistance(p, value) < Display.PointNeighbourhood);
			if (idx != -1)
			{
				points.RemoveAt(idx);
				OnChanged();
			}
		}

		void IJointsContainer.SetJoint(int index, PointF value)
		{
			if (points[index] != value)
			{
				points[index] = value;
				OnChanged();
			}
		}

		PointF IJointsContainer.MoveJoint(int index, PointF delta)
		{
			// An empty delta raises no change event.
			if (!delta.IsEmpty)
			{
				points[index] = new PointF(points[index].X + delta.X, points[index].Y + delta.Y);
				OnChanged();
			}
			return delta;
		}

		PointF IJointsContainer.GetJoint(int index)
		{
			return points[index];
		}

		float IAxisShape.Length
		{
			get
			{
				// Computed once and then kept until OnChanged resets it to NaN.
				if (float.IsNaN(length))
				{
					length = 0;
					for (int i = 0; i < points.Count - (closed ? 0 : 1); ++i)
						length += Geometry.PointToPointDistance(points[i], points[(i + 1) % points.Count]);
				}
				return length;
			}
		}

		IEnumerable<PointF> IAxisShape.TangentPoints
		{
			get
			{
				return points;
			}
		}

		IEnumerable<AxisSegment> IAxisShape.Segments
		{
			get 
			{
				if (segmentCenters == null)
				{
					segmentCenters = new List<AxisSegment>();
					float distance = 0;
					// Each AxisSegment holds the segment midpoint, the path distance to that
					// midpoint and the segment length. For (0,0),(4,0),(4,3) the segments are:
					// midpoint (2,0) at distance 2 with length 4, then midpoint (4,1.5) at
					// distance 5.5 with length 3.
					for (int i = 0; i < points.Count - (closed ? 0 : 1); ++i)
					{
						float length = Geometry.PointToPointDistance(points[i], points[(i + 1) % Size]);
						segmentCenters.Add(new AxisSegment(new PointF((points[i].X + points[(i + 1) % Size].X) / 2, (points[i].Y + points[(i + 1) % Size].Y) / 2), distance + length / 2, length));
						distance += length;
					}
				}
				return segmentCenters;
			}
		}

		float IAxisShape.PointToAxisDistance(PointF point)
		{
			// Note: this only works until one does not get closer to the ends of the path than to its middle part.
			// Beyond that point the ends would be detected as the axis and the axis would extend to infinity in
			// both directions when calculating the distance to the axis.
			float pathDistanceMax = GetPointDistance(point);
			// Open paths only; the code reads points[1] and points[Count-2], so at least two
			// points are needed.
			if (!closed)
			{
				if (Geometry.PointToPointDistance(point, points[0]) < Geometry.PointToPointDistance(point, points[points.Count - 1]))
				{
					if (Geometry.PointToPointDistance(point, points[0]) < (Geometry.PointToPointDistance(point, points[1])))
					{
						return Math.Min(pathDistanceMax, Geometry.PointToLineDistance(points[0], points[1], point));
					}
				}
				else 
				{
					if (Geometry.PointToPointDistance(point, points[points.Count - 1]) < (Geometry.PointToPointDistance(point, points[points.Count - 2])))
					{
						return Math.Min(pathDistanceMax, Geometry.PointToLineDistance(points[points.Count - 1], points[points.Count - 2], point));
					}
				}
			}
            return pathDistanceMax;
        }


		float IAxisShape.GetPerpendicularLineAngleAtPoint(PointF point)
		{
			var PerpendicularLineAngle = float.NaN;

			// Vertex check: interior vertices for an open path, every vertex for a closed one. For
			// index 0, (0 - 1) % Count is -1, which the next lines wrap to the last point. The
			// result is the mean of the angles from the two neighbours.
			for (var i = 1 - (closed ? 1 : 0); i < points.Count - (closed ? 0 : 1); ++i)
			{
				if (Geometry.PointToPointDistance(points[i % points.Count], point) < 1e-3)
				{
					var nextPoint = (i + 1) % points.Count;
					var prevPoint = (i - 1) % points.Count;
					if (prevPoint < 0) 
						prevPoint = points.Count - 1;

					return (float)((Geometry.FindAngle(points[prevPoint], points[i % points.Count]) + Geometry.FindAngle(points[nextPoint], points[i % points.Count])) / 2);
				}
			}

			// A point on a segment, within 1e-3, gets the segment direction plus 90 degrees.
			for (int i = 0; i < points.Count - (closed ? 0 : 1); ++i)
				if (Geometry.PointToSegmentDistance(points[i % points.Count], points[(i + 1) % points.Count], point) <= 1e-3)
				{
					return (float)(Geometry.FindAngle(points[i % points.Count], points[(i + 1) % points.Count]) + 0.5 * Math.PI);
				}

			if (Geometry.PointToPointDistance(points[points.Count - 1], point) <= 1e-3)
			{
				return (float)(Geometry.FindAngle(points[points.Count - 2], points[points.Count - 1]) + 0.5 * Math.PI);
			}

			if (Geometry.PointToPointDistance(points[0], point) <= 1e-3)
			{
				return (float)(Geometry.FindAngle(points[0], points[1]) + 0.5 * Math.PI);
			}

			// NaN when the point lies on no vertex or segment within the tolerance.
			return PerpendicularLineAngle;
		}

		PointF IAxisShape.GetPointAt(float distance)
		{
			float length = 0;
			for (int i = 0; i < points.Count - (closed ? 0 : 1); ++i)
			{
				float d = Geometry.PointToPointDistance(points[i], points[(i + 1) % points.Count]);
				// Accumulates segment lengths until distance falls inside a segment, then moves
				// along that segment by the remainder. With (0,0),(4,0),(4,3), distance 5 falls 1
				// unit into the second segment. A distance past the end gives a NaN point.
				if (distance <= length + d)
				{
					float angle = (float)Geometry.FindAngle(points[i], points[(i + 1) % points.Count]);
					float dx = (float)((distance - length) * Math.Cos(angle));
					float dy = (float)((distance - length) * Math.Sin(angle));
					return new PointF(points[i].X + dx, points[i].Y + dy);
				}
				length += d;
			}
			return new PointF(float.NaN, float.NaN);
		}

		PointF IAxisShape.GetPointOnAxisProjection(PointF projectingPoint)
		{
			float segmentDistance;
			int nearestSegment = GetNearestSegment(projectingPoint, out segmentDistance);
			float pointDitance;
			int nearestPoint = GetNearestPointIndex(projectingPoint, out pointDitance);
			// The segment projection wins only when it is strictly closer than the nearest vertex;
			// ties go to the vertex. An empty path gives PointF.Empty.
			if (segmentDistance < pointDitance && nearestSegment != -1)
			{
				return Geometry.PointProjectionOntoLine(points[nearestSegment], points[(nearestSegment + 1) % Size], projectingPoint);
			}
			else if (nearestPoint != -1)
			{
				return points[nearestPoint];
			}
			return PointF.Empty;
		}

		public float? GetMaxFittingWidth()
		{
			return null;
		}
	}
}
