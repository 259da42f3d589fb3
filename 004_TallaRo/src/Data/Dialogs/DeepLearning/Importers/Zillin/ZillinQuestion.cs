/*
 * One answered question on an annotation, converted into a shape set named after the question
 * text. The importer attaches Definition, and its type decides what the conversion produces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using System.Diagnostics;
using TallaRo.Data.Dialogs.DeepLearning.Importers.Shapes;

namespace TallaRo.Data.Dialogs.DeepLearning.Importers.Zillin
{
	[DebuggerDisplay("{Question}")]
	internal class ZillinQuestion
	{
		public string Question { get; set; }

		[Obsolete]
		public string Answer { get; set; }
		public List<string> Answers { get; set; } = new List<string>();

		[JsonIgnore]
		public ZillinAnnotation ParentAnnotation { get; set; }

		[JsonIgnore]
		public ZillinQuestionDefinition Definition { get; set; }

		internal IShapesSet ToShapeSet()
		{
			var shapeSet = new ZillinShapesSet();
			shapeSet.ParentAnnotation = ParentAnnotation;

			// Only StatusPassFail and TrueFalse produce a shape; other types keep the set's
			// default empty list. The value is true only when Answers is exactly one matching
			// entry: ["Pass"] gives true, but ["Pass","Fail"] gives false.
			if(Definition.Type == ZillinQuestionType.StatusPassFail)
            {
                var passQuesion = new ZillinBoolQuestion(Answers.SequenceEqual(new List<string>() { "Pass"}));
                passQuesion.Priority = 100;
                shapeSet.Shapes = new List<IImportedShape>() { passQuesion };

            }

			if (Definition.Type == ZillinQuestionType.TrueFalse)
			{
				var boolQ = new ZillinBoolQuestion(Answers.SequenceEqual(new List<string>() { "Yes" }));
				shapeSet.Shapes = new List<IImportedShape>() { boolQ };
			}

			shapeSet.ClassName = Question;
			return shapeSet;
		}
	}
}
