/*
 * A named group of images read from the DataSets JSON array; Images returns a fresh list, upcast
 * to IImage, that holds the same image objects.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using System.Diagnostics;

namespace TallaRo.Data.Dialogs.DeepLearning.Importers.Zillin
{
	[DebuggerDisplay("{Name}")]
	internal class ZillinDataSet : IDataSet
	{
		[JsonProperty("DataSetName")]
		public string Name { get; set; }

		[JsonProperty("Images")]
		public List<ZillinImage> ZillinImages { get; set; } = new List<ZillinImage>();

		[JsonIgnore]
		public IList<IImage> Images => ZillinImages.ToList<IImage>();

		[JsonIgnore]
		public ZillinProject ParentProject { get; set; }
	}
}
