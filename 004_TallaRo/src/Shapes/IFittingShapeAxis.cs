/*
 * Axis shape that can report a maximum fitting width, or null.
 */
namespace TallaRo.Shapes
{
	internal interface IFittingShapeAxis : IShape
	{
		float? GetMaxFittingWidth();
	}
}
