/*
 * Shape defined by a width around an axis shape.
 */
using System.Drawing;

namespace TallaRo.Shapes
{
	internal interface IFittingShape
	{
		float Width { get; set; }
		IShape Axis { get; set; }
		float PointToAxisDistance(PointF point);
	}
}
