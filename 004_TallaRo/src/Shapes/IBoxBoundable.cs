/*
 * Shape edited through its bounding rectangle, with rotation, cropping and aspect-ratio
 * capabilities.
 */
using BravaRex;
using System.Drawing;

namespace TallaRo.Shapes
{
	public interface IBoxBoundable
	{
		float Ratio { get; }
		bool CanRotate { get; }
		bool CanBeCropped { get; }
		RatioConstraint RatioRelation { get; }
		Rectangle2D BoundingRectangle { get; set; }
		void Move(PointF delta);
	}
}
