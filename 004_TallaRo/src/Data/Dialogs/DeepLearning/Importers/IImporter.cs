/*
 * Loads a project from a path; Zillin is the only importer type.
 */
namespace TallaRo.Data.Dialogs.DeepLearning.Importers
{
	internal enum ImporterType
	{
		Zillin
	}

	interface IImporter
	{
		IProject ImportProject(string path);
	}
}
