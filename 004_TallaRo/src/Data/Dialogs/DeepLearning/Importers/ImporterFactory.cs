/*
 * Creates the importer; it returns a new ZillinImporter whatever importer type is passed in.
 */
using TallaRo.Data.Dialogs.DeepLearning.Importers.Zillin;

namespace TallaRo.Data.Dialogs.DeepLearning.Importers
{
	internal static class ImporterFactory
	{
		public static IImporter Create(ImporterType type)
		{
			return new ZillinImporter();
		}
	}
}
