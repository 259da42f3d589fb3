/*
 * A box is a polygon whose compatibility adds the Box flag to every flag the polygon reports.
 */
using System.Diagnostics;
using BravaRex;

namespace TallaRo.Data.Dialogs.DeepLearning.Importers.Shapes
{
	[DebuggerDisplay("Box points: {points.Count}")]
	internal class Box : Polygon
	{
		public override ShapeCompatibility ShapeCompatibility => base.ShapeCompatibility | ShapeCompatibility.Box;
	}
}
