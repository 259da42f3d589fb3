using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WelreVio.Program;
using ZENLEVIO.Common;

namespace WelreVio.SearchEngine
{
	/// <summary>
	/// The search window: a phrase and the search options; searching the program model reports
	/// the results through <see cref="NewSearchResults"/>.
	/// </summary>
	internal class SearchForm : Form
	{
		private readonly ISearchTool searchTool = new SearchTool();
		private readonly TextBox phraseTextBox = new TextBox();
		private readonly CheckBox matchCaseCheckBox = new CheckBox();
		private readonly CheckBox matchWholeNamesCheckBox = new CheckBox();
		private readonly CheckBox useRegexCheckBox = new CheckBox();
		private readonly Button searchButton = new Button();

		public event Action NewSearchResults;

		public SearchForm()
		{
			Text = Translator.Tr("Find");
			FormBorderStyle = FormBorderStyle.SizableToolWindow;
			ShowInTaskbar = false;
			ClientSize = new Size(360, 110);

			phraseTextBox.SetBounds(8, 8, 260, 22);
			searchButton.SetBounds(276, 7, 76, 24);
			searchButton.Text = Translator.Tr("Find");
			matchCaseCheckBox.SetBounds(8, 38, 340, 20);
			matchCaseCheckBox.Text = Translator.Tr("Match case");
			matchWholeNamesCheckBox.SetBounds(8, 60, 340, 20);
			matchWholeNamesCheckBox.Text = Translator.Tr("Match whole names");
			useRegexCheckBox.SetBounds(8, 82, 340, 20);
			useRegexCheckBox.Text = Translator.Tr("Use regular expressions");
			Controls.AddRange(new Control[] { phraseTextBox, searchButton, matchCaseCheckBox, matchWholeNamesCheckBox, useRegexCheckBox });

			AcceptButton = searchButton;
			searchButton.Click += (s, e) => Search(phraseTextBox.Text);
		}

		public ProgramModel ProgramModel { get; set; }

		public IList<ModelElementHost> Results { get; private set; } = new List<ModelElementHost>();

		public IList<string> MatchedKeys { get; private set; } = new List<string>();

		public SearchParameters SearchParamters { get; private set; } = new SearchParameters();

		/// <summary>Searches the uses of a name, e.g. of a global parameter.</summary>
		public void FindUsages(string phrase)
		{
			phraseTextBox.Text = phrase;
			matchWholeNamesCheckBox.Checked = true;
			useRegexCheckBox.Checked = false;
			Search(phrase);
		}

		private void Search(string phrase)
		{
			if (ProgramModel == null)
				return;
			SearchParamters = new SearchParameters
			{
				MatchCase = matchCaseCheckBox.Checked,
				MatchWholeNames = matchWholeNamesCheckBox.Checked,
				UseRegex = useRegexCheckBox.Checked
			};
			searchTool.Search(phrase, SearchParamters, ProgramModel);
			Results = searchTool.SearchResults.ToList();
			MatchedKeys = searchTool.MatchedKeys.ToList();
			NewSearchResults?.Invoke();
		}
	}
}
