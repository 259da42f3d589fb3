/*
 * Holds one annotator's work on an image, read from JSON, with review metadata, questions and
 * segmentations. The parent links are JsonIgnore and are filled in by the importer after
 * deserialization, so ParentProject and ImportedShapesSets work only once that linking has run.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Diagnostics;

namespace TallaRo.Data.Dialogs.DeepLearning.Importers.Zillin
{
	[DebuggerDisplay("Annotation {Segmentation.Count} - {AnnotationsAuthor}")]
	internal class ZillinAnnotation : IAnnotation
	{
		public string AnnotationsAuthor { get; set; }
		public TimeSpan AnnotationDuration { get; set; }
		public DateTime AnnotationDate { get; set; }

		public string ReviewStatus { get; set; }
		public string Reviewer { get; set; }
		public DateTime? ReviewDate { get; set; }
		public TimeSpan ReviewDuration { get; set; }

		public List<ZillinQuestion> Questions { get; set; } = new List<ZillinQuestion>();
		public List<ZillinSegmentation> Segmentation { get; set; } = new List<ZillinSegmentation>();

		public TimeSpan CorrectionDuration { get; set; }

		public bool WasImageCorrected { get; set; }

		[JsonIgnore]
		public ZillinProject ParentProject => ParentImage.ParentDataSet.ParentProject;

		[JsonIgnore]
		public ZillinImage ParentImage { get; set; }

		[JsonIgnore]
		public IList<IShapesSet> ImportedShapesSets
		{
			// Builds a new list on every read: one set per segmentation first, then one per
			// question, except train/test split questions, which are left out.
			get
			{
				var toReturn = new List<IShapesSet>();
				foreach (var segmentation in Segmentation)
				{
					toReturn.Add(segmentation.ToShapeSet(ParentProject));
				}
                foreach (var question in Questions)
                {
                    if(question.Definition.Type != ZillinQuestionType.SetTrainTest)
					    toReturn.Add(question.ToShapeSet());
                }
				return toReturn;
			}
		}
	}
}
