using System;
using System.Collections.Generic;
using WelreVio.Program;

namespace WelreVio.SearchEngine
{
	/// <summary>Holds the results of a search, the selected one and the filtering of the results list.</summary>
	internal interface ISearchPresenter
	{
		event Action SelectionChanged;

		event Action ItemsChanged;

		SearchParameters SearchParameters { get; }

		IList<string> MatchedKeys { get; }

		ModelElementHost SelectedItem { get; }

		IList<ModelElementHost> Items { get; }

		int SelectedIndex { get; }

		void SetResults(IList<ModelElementHost> items, IList<string> searchingKeys, SearchParameters paramters);

		void ChangeSelection(bool ifNext);

		void ChangeSelection(int index);

		void FilterResults(FiltersParameters parameters);
	}

	/// <summary>The results a search found.</summary>
	internal interface ISearchModel
	{
		IList<ModelElementHost> SearchResults { get; set; }
	}

	/// <summary>Finds the elements of a program matching a search phrase.</summary>
	internal interface ISearchTool
	{
		IList<string> MatchedKeys { get; }

		List<ModelElementHost> SearchResults { get; }

		void Search(string phraseLine, SearchParameters searchParameters, ProgramModel programModel);
	}
}
