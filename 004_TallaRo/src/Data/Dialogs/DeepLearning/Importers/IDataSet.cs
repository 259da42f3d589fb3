/*
 * A named dataset that holds the list of images to import.
 */
using System.Collections.Generic;
using TallaRo.Data.Dialogs.DeepLearning.Importers.Zillin;

namespace TallaRo.Data.Dialogs.DeepLearning.Importers
{
	internal interface IDataSet
	{
		string Name { get; }
		IList<IImage> Images { get; }
	}
}
