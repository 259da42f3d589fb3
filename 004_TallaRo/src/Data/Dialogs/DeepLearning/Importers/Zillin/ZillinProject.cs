/*
 * Models the export's project header, with its tool definitions, question definitions and data
 * sets, and turns those definitions into ClassDefinition entries. Tools map to shape classes by
 * their type string and questions map to Question classes. Each question definition resolves its
 * answer type text into a ZillinQuestionType the first time it is read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Newtonsoft.Json;
using System.Diagnostics;
using TallaRo.Colors;

namespace TallaRo.Data.Dialogs.DeepLearning.Importers.Zillin
{
	[DebuggerDisplay("{ProjectName} DataSets: {ZillinDataSets.Count}")]
	internal class ZillinProject : IProject
	{
		public string ExportFileSchemeVersion { get; internal set; }
		public string ProjectName { get; set; }
		public DateTime ExportDate { get; set; }
		public string DataFilterType { get; set; }
		public List<ZillinToolDefinition> Tools { get; set; } = new List<ZillinToolDefinition>();
		public List<ZillinQuestionDefinition> Questions { get; set; } = new List<ZillinQuestionDefinition>();
		[JsonProperty("DataSets")]
		public List<ZillinDataSet> ZillinDataSets { get; set; } = new List<ZillinDataSet>();

		[JsonIgnore]
		public IList<IDataSet> DataSets => ZillinDataSets.ToList<IDataSet>();
		/// <summary>
		/// Rebuilt on each read, with tools before questions, so a FirstOrDefault name lookup finds
		/// a tool before a question that has the same name.
		/// </summary>
		[JsonIgnore]
		public IList<ClassDefinition> Schema => Tools.Select(t => t.ToClass()).Concat(Questions.Select(q => q.ToClass())).ToList();

	}

	[DebuggerDisplay("Question {Text}")]
	internal class ZillinQuestionDefinition
	{
		public string Text { get; set; }
		public string AnswerType { get; set; }

		private ZillinQuestionType? type = null;

		public ZillinQuestionType Type
		{
			// Parses AnswerType case-sensitively on first read and caches the result, including
			// None for null or unknown text, so later changes to AnswerType are not seen. For
			// example "TrueFalse" gives TrueFalse, while "truefalse" gives None.
			get
			{
				if (type != null)
					return type.Value;

				if (Enum.TryParse<ZillinQuestionType>(AnswerType, false, out var answer))
				{
					type = answer;
					return answer;
				}

				type = ZillinQuestionType.None;

				return ZillinQuestionType.None;
			}
		}

		public bool IsRequired { get; set; }
		public bool IsUsed { get; set; }
		public List<string> PossibleAnswers { get; set; } = new List<string>();
		public List<string> Scopes { get; set; }
		public int Order { get; set; }

		internal ClassDefinition ToClass()
		{
			return new ClassDefinition()
			{
				Name = this.Text,
				Type = ShapeType.Question,
			};
		}
	}

	[DebuggerDisplay("Tool {Name} {Type}")]
	internal class ZillinToolDefinition
	{
		public string Name { get; set; }
		public string Color { get; set; }
		public string Type { get; set; }
		public bool IsUsed { get; set; }
		[JsonIgnore]
		public System.Drawing.Color RGBColors { get; private set; }

		internal ClassDefinition ToClass()
		{
			var toret = new ClassDefinition();

			toret.Name = this.Name;
			toret.Color = RGBColor.FromHTML(Color);

			// Case-sensitive match: Rectangle becomes Box, RotatedRectangle becomes Rectangle,
			// Line and Polyline both become Line, Brush becomes MultiPolygon, and anything else
			// becomes Unknown.
			switch (Type)
			{
				case "Rectangle":
					toret.Type = ShapeType.Box;
					break;

				case "Polygon":
					toret.Type = ShapeType.Polygon;
					break;

				case "Point":
					toret.Type = ShapeType.Point;
					break;

				case "Line":
				case "Polyline":
					toret.Type = ShapeType.Line;
					break;

				case "RotatedRectangle":
					toret.Type = ShapeType.Rectangle;
					break;

				case "Brush":
					toret.Type = ShapeType.MultiPolygon;
					break;

				default:
					toret.Type = ShapeType.Unknown;
					break;
			}

			return toret;
		}
	}
}
