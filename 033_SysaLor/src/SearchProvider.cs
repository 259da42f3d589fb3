using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace SysaLor
{
	/// <summary>
	/// Full-text search over the HTML pages of the help archive; every page is unwrapped once when
	/// the provider is built. A search finds the pages holding all words of the query, in the title
	/// or the body; a word in the title weighs more than one in the body.
	/// </summary>
	class SearchProvider
	{
		const string PageTemplateFileName = "page-template.html";
		/// <summary>
		/// Optional list of categories: &lt;categories&gt;&lt;category path="folder/" name="Name" /&gt;&lt;/categories&gt;;
		/// a page whose path starts with a category path is shown with that category name.
		/// </summary>
		const string CategoriesFileName = "categories-def.xml";
		const int TitleWordScore = 10;

		public class Document
		{
			public string Title;
			public string LowercaseTitle;
			public string Body;
			public string Brief;
			public string Path;
			public string CategoryName;
		}

		public class Result
		{
			public int Score;
			public Document Doc;
		}

		readonly List<Document> documents = new List<Document>();

		public IList<Document> AllDocuments { get { return documents; } }

		public SearchProvider(ZipFile zipFile)
		{
			var categories = LoadCategories(zipFile);
			for (int i = 0; i < zipFile.FilesCount; ++i)
			{
				string name = zipFile.GetFileName(i);
				string ext = System.IO.Path.GetExtension(name).ToLowerInvariant();
				if ((ext != ".htm" && ext != ".html") || string.Equals(name, PageTemplateFileName, StringComparison.InvariantCultureIgnoreCase))
					continue;
				var content = HTMLUnwrapper.Unwrap(Encoding.UTF8.GetString(zipFile.LoadFile(i)));
				var doc = new Document();
				doc.Path = name.Replace(System.IO.Path.DirectorySeparatorChar, '/');
				doc.Title = content.H1.Trim();
				if (doc.Title.Length == 0)
					doc.Title = System.IO.Path.GetFileNameWithoutExtension(name);
				doc.LowercaseTitle = doc.Title.ToLower();
				doc.Body = content.Body;
				doc.Brief = content.Brief == null ? null : content.Brief.Trim();
				foreach (var category in categories)
				{
					if (doc.Path.StartsWith(category.Key, StringComparison.InvariantCultureIgnoreCase))
					{
						doc.CategoryName = category.Value;
						break;
					}
				}
				documents.Add(doc);
			}
		}

		static List<KeyValuePair<string, string>> LoadCategories(ZipFile zipFile)
		{
			var categories = new List<KeyValuePair<string, string>>();
			int index = zipFile.FindFile(CategoriesFileName);
			if (index < 0)
				return categories;
			var xml = new XmlDocument();
			using (var stream = new MemoryStream(zipFile.LoadFile(index)))
			{
				xml.Load(stream);
			}
			foreach (XmlElement category in xml.GetElementsByTagName("category"))
			{
				categories.Add(new KeyValuePair<string, string>(category.GetAttribute("path"), category.GetAttribute("name")));
			}
			return categories;
		}

		static int CountOccurrences(string text, string word)
		{
			int count = 0;
			for (int i = text.IndexOf(word, StringComparison.Ordinal); i >= 0; i = text.IndexOf(word, i + word.Length, StringComparison.Ordinal))
				++count;
			return count;
		}

		public IList<Result> PerformSearch(string query)
		{
			var words = query.ToLower().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			var results = new List<Result>();
			if (words.Length == 0)
				return results;
			foreach (var doc in documents)
			{
				int score = 0;
				foreach (var word in words)
				{
					int wordScore = CountOccurrences(doc.Body, word);
					if (doc.LowercaseTitle.Contains(word))
						wordScore += TitleWordScore;
					if (wordScore == 0)
					{
						score = 0;
						break;
					}
					score += wordScore;
				}
				if (score > 0)
					results.Add(new Result { Score = score, Doc = doc });
			}
			return results.OrderByDescending(r => r.Score).ThenBy(r => r.Doc.LowercaseTitle).ToList();
		}
	}
}
