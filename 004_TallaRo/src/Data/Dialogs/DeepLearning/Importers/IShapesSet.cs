/*
 * Groups the imported shapes that belong to one class name.
 */
using System.Collections.Generic;
using TallaRo.Data.Dialogs.DeepLearning.Importers.Zillin;

namespace TallaRo.Data.Dialogs.DeepLearning.Importers
{
	interface IShapesSet
	{
		string ClassName { get; }
		List<IImportedShape> Shapes { get; }
	}
}
