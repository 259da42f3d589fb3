/*
 * One labelled region in an annotation, holding its class name and a selection string that is
 * turned into imported shapes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using System.Diagnostics;
using TallaRo.Data.Dialogs.DeepLearning.Importers.Shapes;

namespace TallaRo.Data.Dialogs.DeepLearning.Importers.Zillin
{
	[DebuggerDisplay("Annotation {ClassName} - {Selections}")]
	internal class ZillinSegmentation
	{
		public List<ZillinQuestion> Questions { get; set; } = new List<ZillinQuestion>();
		[JsonIgnore]
		public ZillinAnnotation ParentAnnotation { get; set; }

		public string ClassName { get; set; }
		public string Selections { get; set; }
		public string Selection { get; set; }

		internal IShapesSet ToShapeSet(ZillinProject project)
		{
			// The schema entry with the same class name sets the shape type passed to the factory;
			// when no entry matches, the factory gets null.
			ShapeType? treatAs = null;
			var schema = project.Schema.FirstOrDefault(cs => cs.Name == ClassName);
			if (schema != null)
				treatAs = schema.Type;

			var shapes = new List<IImportedShape>();

			// Selections is preferred; Selection is used only when Selections is null or empty,
			// and when both are empty the set has no shapes.
			if (!String.IsNullOrEmpty(Selections))
				shapes = ShapesFactory.FromString(Selections, treatAs);
			else if(!String.IsNullOrEmpty(Selection))
				shapes = ShapesFactory.FromString(Selection, treatAs);


			return new ZillinShapesSet() { ParentAnnotation = this.ParentAnnotation, ClassName = this.ClassName, Shapes = shapes };
		}
	}
}
