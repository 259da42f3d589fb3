/*
 * Shape with a measurable axis, where points are placed by distance along it, projected onto it,
 * or measured against it.
 */
using System.Collections.Generic;
using System.Drawing;

namespace TallaRo.Shapes
{
	internal interface IAxisShape
	{
		float Length { get; }
		IEnumerable<PointF> TangentPoints { get; }
		IEnumerable<AxisSegment> Segments { get; }

		float PointToAxisDistance(PointF point);
		float GetPerpendicularLineAngleAtPoint(PointF point);

		PointF GetPointAt(float distance);

		PointF GetPointOnAxisProjection(PointF projectingPoint);        
	}
}
