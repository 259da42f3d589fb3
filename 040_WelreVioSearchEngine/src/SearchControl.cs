/*
 * Hosts search results in a user control and drives a separate modeless search form. One presenter
 * is created here and shared by the results list and the results menu. Results from the form are
 * pushed into the presenter, the menu filter is cleared and reapplied, and NewSearchResults is
 * raised. A link label stands in for the results list when there are no results, and the two are
 * swapped on new results and when the form closes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Controls;
using WelreVio.Program;
using ZENLEVIO.Common;

namespace WelreVio.SearchEngine
{
  public partial class SearchControl : UserControl, ITranslatableControl
  {
    private readonly ISearchPresenter presenter;
    private Form parent;
    public event Action<bool> NewSearchResults;
    public event Action SelectionChanged;

    public SearchControl()
    {
      DoubleBuffered = true;
      presenter = new SearchPresenter();
      // Presenter selection changes are forwarded unchanged as this control's SelectionChanged.
      presenter.SelectionChanged += () => SelectionChanged?.Invoke();
      InitializeComponent(presenter);

      // The form is created here, and again wherever it has been disposed, since closing a
      // modeless form disposes it.
      InitSearchForm();
      
      IsSearchControlOpened = false;
      openSearchLinkLabel.Visible = true;
      resultsPanel.Visible = false;

      Translator.RegisterTranslation(this);
    }

    private void InitSearchForm()
    {
      searchForm = new SearchForm();
      searchForm.FormClosing += SearchForm_Closing;
      searchForm.NewSearchResults += SearchForm_NewSearchResults;
    }

    private void OpenSearchLinkLabel_Click(object sender, EventArgs e)
    {
      if (searchForm!=null && searchForm.ProgramModel != null)
      {
        SetProgramModel(searchForm.ProgramModel);
        OpenSearchForm();
      }
    }

    private void SearchForm_Closing(object sender, FormClosingEventArgs e)
    {
      IsSearchControlOpened = false;
      // The link label shows only when there are no results; otherwise the results list stays
      // visible.
      openSearchLinkLabel.Visible = presenter.Items == null || !presenter.Items.Any();
      resultsPanel.Visible = presenter.Items != null && presenter.Items.Any();
    }


    private void SearchForm_NewSearchResults()
    {
      SetResults(searchForm.Results, searchForm.MatchedKeys, searchForm.SearchParamters);
      openSearchLinkLabel.Visible = false;
      resultsPanel.Visible = true;
    }

    private void SetResults(IList<ModelElementHost> items, IList<string> matchedKeys, SearchParameters parameters, bool openWindow=true)
    {
      presenter.SetResults(items, matchedKeys, parameters);
      // The menu's filter text and phrase are cleared before filtering, so new results start
      // unfiltered.
      resultsMenu.ResetSearchText();
      resultsMenu.FiltersParameters.Phrase = string.Empty;
      presenter.FilterResults(resultsMenu.FiltersParameters);
      NewSearchResults?.Invoke(openWindow);
    }


    private Point CalculateProperFormPosition()
    {
      // Places the form at 13/25 of the parent's width and a quarter of its height from the
      // parent's top-left corner: a 1000 by 800 parent at (100, 50) gives (620, 250).
      var x = parent.Location.X + parent.Width * 13 / 25;
      var y = parent.Location.Y + parent.Height / 4;
      return new Point(x, y);
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
      // Handled keys return true so child controls never receive them. Up moves the selection
      // back, Down and Enter move it forward, and Escape closes the form.
      switch (keyData)
      {
        case Keys.Up:
          presenter.ChangeSelection(false);
          return true;
        case Keys.Down:
        case Keys.Enter:
          presenter.ChangeSelection(true);
          return true;
        case Keys.Escape:
          CloseSearchForm();
          return true;
      }
      return base.ProcessCmdKey(ref msg, keyData);
    }

    protected override void OnHelpRequested(HelpEventArgs helpEvent)
    {
      TallaRoHelp.Show("user_interface/FindingFilters.html#searchWindow");
      helpEvent.Handled = true;
      base.OnHelpRequested(helpEvent);
    }

    public bool IsSearchControlOpened { get; private set; }
    public ModelElementHost SelectedItem => presenter.SelectedItem;
    public string FirstMatchedKey => presenter.MatchedKeys != null && presenter.MatchedKeys.Any() ? presenter.MatchedKeys?.First() : string.Empty;
    public void FindUsages(string phrase)
    {
      if(searchForm ==null||searchForm.IsDisposed)
        InitSearchForm();
      searchForm.FindUsages(phrase);
    }

    public void SetProgramModel(ProgramModel programModel)
    {
      if (searchForm == null || searchForm.IsDisposed)
        InitSearchForm();
      searchForm.ProgramModel = programModel;
    }

    public void SetParentForm(Form parent)
    {
      this.parent = parent;
    }

    public void OpenSearchForm()
    {
      if (searchForm == null||searchForm.IsDisposed)
        InitSearchForm();

      if (parent == null)
      {
        searchForm.StartPosition = FormStartPosition.CenterScreen;
      }
      else
      {
        searchForm.StartPosition = FormStartPosition.Manual;
        searchForm.Location = CalculateProperFormPosition();
      }

      // Show is called only while the form is closed, so calling this again while it is open only
      // sets the position.
      if (!IsSearchControlOpened)
        searchForm.Show(parent ?? (IWin32Window) this);
      IsSearchControlOpened = true;
    }
    
    public void CloseSearchForm()
    {
      if (searchForm == null||!IsSearchControlOpened)
        return;
      // The result handler is detached before closing, and the FormClosing handler then resets
      // IsSearchControlOpened.
      searchForm.NewSearchResults -= SearchForm_NewSearchResults;
      searchForm.Close();
    }

    public void ClearItems()
    {
      // Empty results are applied with openWindow false, which is passed on to NewSearchResults.
      SetResults(new List<ModelElementHost>(), new List<string>(), new SearchParameters(), false);
    }

    public void Retranslate()
    {
      openSearchLinkLabel.Text = Translator.Tr("Open Search window...");
    }
  }
}
