/*
 * An imported project made of its datasets plus a schema of class definitions.
 */
using System.Collections.Generic;
using TallaRo.Data.Dialogs.DeepLearning.Importers.Zillin;

namespace TallaRo.Data.Dialogs.DeepLearning.Importers
{
	internal interface IProject
	{
		IList<IDataSet> DataSets { get; }
		IList<ClassDefinition> Schema { get; }
	}
}
