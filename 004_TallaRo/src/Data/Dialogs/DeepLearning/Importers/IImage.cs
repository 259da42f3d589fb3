/*
 * An imported image with its name, its set and its annotations.
 */
using System.Collections.Generic;
using TallaRo.Data.Dialogs.DeepLearning.Importers.Zillin;

namespace TallaRo.Data.Dialogs.DeepLearning.Importers
{
	interface IImage
	{
		string Name { get; set; }
		string Set { get; set; }
		IList<IAnnotation> Annotations { get; }
	}
}
