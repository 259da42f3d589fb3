/*
 * Tests an imported shape's compatibility flags: a shape matches when its flags share at least one
 * bit with the requested flags.
 */
using System;

namespace TallaRo.Data.Dialogs.DeepLearning.Importers
{
	internal static class IImportedShapeExtensions
	{
		public static bool IsCompatible(this IImportedShape shape, ShapeCompatibility compatibility)
		{
			return (shape.ShapeCompatibility & compatibility) != 0;
		}

		public static bool IsBoolCompatible(this IImportedShape shape)
		{
			return shape.IsCompatible(ShapeCompatibility.Boolean);
		}
	}
}
