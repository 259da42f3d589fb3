/*
 * Writes a project as indented JSON using its runtime type, returning false when serialization
 * throws and true otherwise.
 */
using Newtonsoft.Json;
using System.IO;

namespace TallaRo.Data.Dialogs.DeepLearning.Importers.Zillin
{
	internal class ZillinExporter : IExporter
	{
		public bool ExportProject(StreamWriter stream, IProject project)
		{
			try
			{
				using (var jw = new JsonTextWriter(stream))
				{
					var jsonSerializer = new JsonSerializer()
					{ Formatting = Formatting.Indented };

					jsonSerializer.Serialize(jw, project);
				}
			}
			catch
			{
				return false;
			}
			return true;
		}
	}
}
