/*
 * Carries the shapes imported for one class name, together with the annotation they came from;
 * Shapes starts as an empty list.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Diagnostics;

namespace TallaRo.Data.Dialogs.DeepLearning.Importers.Zillin
{
    [DebuggerDisplay("{ClassName}: {Shapes.Count}")]
	internal class ZillinShapesSet : IShapesSet
	{
		public ZillinAnnotation ParentAnnotation { get; set; }

		public string ClassName { get; set; }
		public List<IImportedShape> Shapes { get; set; } = new List<IImportedShape>();
	}
}
