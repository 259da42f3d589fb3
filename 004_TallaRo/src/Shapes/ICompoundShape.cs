/*
 * Shape made of other shapes, exposed for enumeration.
 */
using System.Collections.Generic;

namespace TallaRo.Shapes
{
	internal interface ICompoundShape
	{
		IEnumerable<IShape> InnerShapes { get; }
	}
}
