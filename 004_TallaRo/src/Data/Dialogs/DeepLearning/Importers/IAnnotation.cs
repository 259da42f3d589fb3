/*
 * An annotation, held as a list of imported shape sets.
 */
using System.Collections.Generic;
using TallaRo.Data.Dialogs.DeepLearning.Importers.Zillin;

namespace TallaRo.Data.Dialogs.DeepLearning.Importers
{
	interface IAnnotation
	{
		IList<IShapesSet> ImportedShapesSets { get; }
	}
}
