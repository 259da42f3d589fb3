/*
 * Lists the kinds of imported shape. Each shape converts to a region, bool, path, point or
 * rectangle, and ShapeCompatibility flags which forms it supports.
 */
using BravaRex;

namespace TallaRo.Data.Dialogs.DeepLearning.Importers
{
	enum ShapeType
	{
		None,
		Box,
		Polygon,
		Point,
		Question,
		Line,
		Rectangle,
		MultiPolygon,

		Unknown
	}

	interface IImportedShape
	{
		ShapeCompatibility ShapeCompatibility { get; }

		Region GetRegion(int width, int height);
		bool GetBool();
		Path GetPath();
		Point2D GetPoint();
		Rectangle2D GetRectangle();
	}
}
