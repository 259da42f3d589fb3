/*
 * Reads a JSON export from disk into a ZillinProject. It then walks the data sets, images,
 * annotations, questions and segmentations to set their parent links and to attach each question's
 * definition.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using System.IO;

namespace TallaRo.Data.Dialogs.DeepLearning.Importers.Zillin
{
	internal class ZillinImporter : IImporter
	{
		public IProject ImportProject(string path)
		{
			string text;
			// File read errors reach the caller; only parsing failures and a null result turn into
			// a null return.
			text = File.ReadAllText(path);
			ZillinProject project;
			try
			{
				project = JsonConvert.DeserializeObject<ZillinProject>(text);
				if (project == null)
					return null;
			}
			catch (Exception)
			{
				return null;
			}

			foreach (var ds in project.DataSets.OfType<ZillinDataSet>())
			{
				ds.ParentProject = project;

				foreach (var image in ds.Images.OfType<ZillinImage>())
				{
					image.ParentDataSet = ds;

					foreach (var annotation in image.Annotations.OfType<ZillinAnnotation>())
					{
						annotation.ParentImage = image;
						foreach (var question in annotation.Questions)
						{
							question.ParentAnnotation = annotation;

							// Matches by exact, case-sensitive text; the first matching definition
							// wins, and an unmatched question gets null.
							question.Definition = project.Questions.FirstOrDefault(q => q.Text == question.Question);
						}

						foreach (var segmentation in annotation.Segmentation)
						{
							segmentation.ParentAnnotation = annotation;
						}
					}
				}
			}

			return project;
		}
	}
}
