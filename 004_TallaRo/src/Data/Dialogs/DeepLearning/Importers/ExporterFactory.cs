/*
 * Creates the exporter; it returns a new ZillinExporter whatever importer type is passed in.
 */
using TallaRo.Data.Dialogs.DeepLearning.Importers.Zillin;

namespace TallaRo.Data.Dialogs.DeepLearning.Importers
{
	internal static class ExporterFactory
	{
		public static IExporter Create(ImporterType type)
		{
			return new ZillinExporter();
		}
	}
}
