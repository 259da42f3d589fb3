/*
 * Writes a project to a stream and reports success as a bool.
 */
using System.IO;

namespace TallaRo.Data.Dialogs.DeepLearning.Importers
{
	interface IExporter
	{
		bool ExportProject(StreamWriter stream, IProject project);
	}
}
