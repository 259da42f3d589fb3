/*
 * Search options: eight boolean switches named after element categories, each true by default,
 * plus a Phrase string that starts empty.
 */
namespace WelreVio.SearchEngine
{
	internal class FiltersParameters
	{
		public bool Filters { get; set; } = true;


		public bool Macros { get; set; } = true;


		public bool GlobalParameters { get; set; } = true;


		public bool QueueParameters { get; set; } = true;


		public bool Ports { get; set; } = true;


		public bool UserTypes { get; set; } = true;


		public bool Registers { get; set; } = true;


		public bool Labeledobjs { get; set; } = true;


		public string Phrase { get; set; } = string.Empty;

	}
}
