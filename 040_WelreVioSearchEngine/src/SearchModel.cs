/*
 * Holds the search results as a settable list of ModelElementHost.
 */
using System.Collections.Generic;
using WelreVio.Program;

namespace WelreVio.SearchEngine
{
	internal class SearchModel : ISearchModel
	{
		public IList<ModelElementHost> SearchResults { get; set; }
	}
}
