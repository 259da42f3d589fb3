/*
 * Models one image entry of the export: its identifiers, split set, URL, pixel size and
 * annotations. The JSON names ImageName and Annotations map onto Name and ZillinAnnotations;
 * Annotations returns a fresh upcast list, and the importer fills in ParentDataSet.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using System.Diagnostics;

namespace TallaRo.Data.Dialogs.DeepLearning.Importers.Zillin
{
	public class ZillinImageSize
	{
		public int Width { get; set; }
		public int Height { get; set; }
	}

	[DebuggerDisplay("{Name} - {ImageId}")]
	internal class ZillinImage : IImage
	{
		public string ImageId { get; set; }
		[JsonProperty("ImageName")]
		public string Name { get; set; }

		public string Set { get; set; }
		public string ImageURL { get; set; }
		public ZillinImageSize ImageSize { get; set; }

		[JsonProperty("Annotations")]
		public List<ZillinAnnotation> ZillinAnnotations { get; set; } = new List<ZillinAnnotation>();
		[JsonIgnore]
		public IList<IAnnotation> Annotations => ZillinAnnotations.ToList<IAnnotation>();
		[JsonIgnore]
		public ZillinDataSet ParentDataSet { get; set; }
	}
}
