/*
 * Implements a find dialog over a program's filter instances. It walks the macrofilter tree from
 * the start macrofilter, collects instances whose names (and optionally filter variant names)
 * match the text, and steps through the matches, raising NextInstanceFound for each. Any edit to
 * the text or options only sets a pending flag. The next Next or Previous press, or InitSearch,
 * rebuilds the match list, rotated so it begins at the first selected instance. The counter label
 * shows position over total, with 0 meaning no current match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using TallaRo;
using ZENLEVIO.Common;
using ZENLEVIO.Forms;

namespace WelreVio.Controls.ProgramEditor
{
    public partial class FindFilterInstanceForm : Form, ITranslatableControl
    {
        /// <summary>
        /// Total matches in the last rebuilt list; it stays fixed until the next rebuild.
        /// </summary>
        private int numberOfInstances;
        /// <summary>
        /// Zero-based position in foundInstances of the match last reported, or -1 when none is
        /// current; FindInstance steps it and moves it to -1 when passing either end.
        /// </summary>
        private int currentFoundValue;
        /// <summary>
        /// Set by any change to the text or options; SearchClick rebuilds the list only while it is
        /// true, then clears it.
        /// </summary>
        private bool startNewSearch;
        /// <summary>
        /// Matches in depth-first order, rotated after a rebuild so the selected instance, or the
        /// first match after it, comes first.
        /// </summary>
        private readonly List<SearchResult> foundInstances = new List<SearchResult>();

        private readonly Program.ProgramModel programModel;
        /// <summary>
        /// Only the first item is used, as the point where the rotated match order begins.
        /// </summary>
        private readonly IEnumerable<Program.FilterInstance> selectedInstances;

        public FindFilterInstanceForm(Program.ProgramModel programModel, IEnumerable<Program.FilterInstance> selectedInstances)
        {
            this.programModel = programModel;
            this.selectedInstances = selectedInstances;
            InitializeComponent();
            Retranslate();
            Translator.RegisterTranslation(this);
        }

        public void Retranslate()
        {
            // The & marks keyboard mnemonics, so Alt+P and Alt+N press the buttons.
            previousButton.Text = Translator.Tr("<< &Previous");
            nextButton.Text = Translator.Tr("&Next >>");
            captionLabel.Text = Translator.Tr("Enter name of filter");
            this.Text = Translator.Tr("Find Filter Instance");
            checkBoxMatchCase.Text = Translator.Tr("Match case");
            checkBoxMatchWholeNames.Text = Translator.Tr("Match whole names");
            checkBoxSearchInFilterVariantName.Text = Translator.Tr("Search also in filter variants' names");
            checkBoxUseRegex.Text = Translator.Tr("Use regular expression");
            groupBox1.Text = Translator.Tr("Find options");
        }

        protected override void Dispose(bool disposing)
        {
            Translator.UnregisterTranslation(this);
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Properties
        /// <summary>
        /// Each setter writes to its control, so a changed value raises that control's change
        /// handler and marks the search for a rebuild.
        /// </summary>
        public string SearchText
        {
            get
            {
                return filterNameTextBox.Text;
            }
            set
            {
                filterNameTextBox.Text = value;
            }
        }

        public bool MatchWholeNames
        {
            get
            {
                return checkBoxMatchWholeNames.Checked;
            }
            set
            {
                checkBoxMatchWholeNames.Checked = value;
            }
        }

        public bool MatchCase
        {
            get
            {
                return checkBoxMatchCase.Checked;
            }
            set
            {
                checkBoxMatchCase.Checked = value;
            }
        }

        public bool SearchInFilterVariantName
        {
            get
            {
                return checkBoxSearchInFilterVariantName.Checked;
            }
            set
            {
                checkBoxSearchInFilterVariantName.Checked = value;
            }
        }

        public bool UseRegex
        {
            get
            {
                return checkBoxUseRegex.Checked;
            }
            set
            {
                checkBoxUseRegex.Checked = value;
            }
        }
        #endregion

        #region Events

        internal event NextInstanceFindingEventHandler NextInstanceFound;

        #endregion

        /// <summary>
        /// Performs a forward step as the Next button does; it rebuilds the list only if a change
        /// has set startNewSearch since the last rebuild.
        /// </summary>
        public void InitSearch()
        {
            SearchClick(false);
        }

        #region Methods

        private void OnNextInstanceFound(NextInstanceFoundEventArgs e)
        {
            if (NextInstanceFound != null)
            {
                NextInstanceFound(this, e);
            }
        }

        /// <summary>
        /// Recursively walks the instances of one macro variant and adds each match to
        /// foundInstances together with the macrofilter instance it sits in. currentIndex receives
        /// the index of the last match found before selectedInstance, or stays unchanged if that
        /// instance is never met; the selected instance is tested after this, so if it matches it
        /// lands at currentIndex + 1.
        /// </summary>
        private void countInstances(Program.Macrofilter macro, Program.VariantLabel label, Program.MacrofilterInstance macrofilterInstance, ref int currentIndex, Program.FilterInstance selectedInstance)
        {
            int j = 0;
            // The pattern is compiled again in every recursive call; an invalid pattern shows an
            // error and stops this call without adding anything, so at the top level the list
            // stays empty.
            Regex regEx = null;
            try
            {
                if (UseRegex)
                {
                    regEx = MatchCase ? new Regex(this.SearchText, RegexOptions.CultureInvariant) : new Regex(this.SearchText, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
                }
            }
            catch (Exception ex)
            {
                ZENLEVIO.Forms.MessageBox.Show(Translator.Tr("Error in regular expression"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            foreach (Program.FilterInstance instance in macro.FindVariant(label).Instances)
            {
                // Reference identity, so only the very instance object chosen in the editor marks
                // the start point. Example: matches A and B found before reaching it give
                // currentIndex 1.
                if (ReferenceEquals(selectedInstance, instance))
                {
                    currentIndex = this.foundInstances.Count - 1;
                }

                var instanceName = instance.Name;
				var filterVariantName = instance.FilterType.Group.Option;

                StringComparison stringComparison = this.MatchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
                // The conditions are joined by OR, so with regex enabled a plain equality or
                // substring match on the text still counts; variant names are checked only when
                // that option is on and the name is not null.
                if ((MatchWholeNames && this.SearchText.Equals(instanceName, stringComparison))
					|| (!MatchWholeNames && instanceName.Contains(this.SearchText, stringComparison))
	                || (SearchInFilterVariantName && MatchWholeNames && filterVariantName!=null && this.SearchText.Equals(filterVariantName, stringComparison))
	                || (SearchInFilterVariantName && !MatchWholeNames && filterVariantName!=null && filterVariantName.Contains(this.SearchText, stringComparison))
	                || (UseRegex && regEx.IsMatch(instanceName))
	                || (UseRegex && SearchInFilterVariantName && filterVariantName!=null && regEx.IsMatch(filterVariantName)))
				{
                    foundInstances.Add(new SearchResult(instance, macrofilterInstance));
                }

                // j indexes the parent's per-label instance list in step with the loop, so item j
                // is the instance of this same filter inside macrofilterInstance. Nested
                // macrofilters are searched only when that item is a MacrofilterInstance and the
                // module is not locked, and their matches follow the macrofilter's own entry.
                var macrofilter = instance.FilterType as Program.Macrofilter;
                var newMacrofilterInstance = macrofilterInstance.Variants[label][j] as Program.MacrofilterInstance;
                if (macrofilter != null && newMacrofilterInstance != null && !macrofilter.ParentModule.IsLocked)
                {
                    foreach (Program.MacrofilterVariant variant in macrofilter.Variants)
                    {
                        this.countInstances(macrofilter, variant.Label, newMacrofilterInstance, ref currentIndex, selectedInstance);
                    }
                }

                j++;
            }
        }

        /// <summary>
        /// Moves one step and reports the match there. Past either end it reports no match once, by
        /// raising the event with nulls and returning 0, and the next step wraps round. Example
        /// with 3 matches going forward from -1: positions 0, 1, 2 show 1, 2 and 3 of 3, the fourth
        /// press shows 0 of 3, the fifth 1 of 3.
        /// </summary>
        private int FindInstance(bool back)
        {
            if (back)
            {
                currentFoundValue--;
            }
            else
            {
                currentFoundValue++;
            }

            if (currentFoundValue == numberOfInstances || currentFoundValue == -1 || numberOfInstances == 0)
            {
                currentFoundValue = -1;
                OnNextInstanceFound(new NextInstanceFoundEventArgs(null, null));
                return 0;
            }

            // Reached only at -2, a backward step from -1; it jumps to the last match, so Previous
            // from the start shows the match just before the selected instance.
            if (currentFoundValue < 0)
            {
                if (back)
                {
                    currentFoundValue = (numberOfInstances - 1);
                }
                else
                {
                    currentFoundValue = 0;
                }
            }

            OnNextInstanceFound(new NextInstanceFoundEventArgs(foundInstances[currentFoundValue].FilterInstance, foundInstances[currentFoundValue].ParentMacrofilterInstance));
            // One-based position for the counter label.
            return currentFoundValue + 1;
        }

        private void SearchClick(bool backward)
        {
            if (startNewSearch)
            {
                Int32 currentIndex = -1;
                currentFoundValue = -1;
                foundInstances.Clear();
                // The walk starts at the first variant of the start macrofilter, with its starting
                // instance as parent.
                countInstances(programModel.StartMacrofilter, programModel.StartMacrofilter.Variants[0].Label, programModel.StartMacrofilter.StartingInstance, ref currentIndex, selectedInstances.Any() ? selectedInstances.First() : null);
                // Rotates the list: the currentIndex + 1 matches found before the selected
                // instance move to the end. Example: A, B, S, C with S selected gives currentIndex
                // 1 and the order S, C, A, B; with no selection currentIndex stays -1 and nothing
                // moves.
                foundInstances.AddRange(foundInstances.GetRange(0, currentIndex + 1));
                foundInstances.RemoveRange(0, currentIndex + 1);
                numberOfInstances = foundInstances.Count;
                startNewSearch = false;
            }
            counterLabel.Text = FindInstance(backward) + " / " + numberOfInstances;
        }

        #endregion

        #region Form events
        private void filterNameTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter with non-empty text acts as Next; Handled keeps the text box from processing
            // the key itself.
            if (e.KeyChar == '\r' && filterNameTextBox.Text != string.Empty)
            {
                nextButton.PerformClick();
                e.Handled = true;
            }
        }

        private void filterNameTextBox_TextChanged(object sender, EventArgs e)
        {
            // The buttons are disabled for empty text, so clicks never search for an empty string.
            if (filterNameTextBox.Text == string.Empty)
            {
                nextButton.Enabled = previousButton.Enabled = false;
            }
            else
            {
                nextButton.Enabled = previousButton.Enabled = true;
            }
            StartNewSearch();
        }

        private void checkBoxMatchWholeNames_CheckedChanged(object sender, EventArgs e)
        {
            StartNewSearch();
        }

        private void checkBoxMatchCase_CheckedChanged(object sender, EventArgs e)
        {
            StartNewSearch();
        }

        private void checkBoxSearchInFilterVariantNames_CheckedChanged(object sender, EventArgs e)
        {
            StartNewSearch();
        }

        private void checkBoxUseRegex_CheckedChanged(object sender, EventArgs e)
        {
            StartNewSearch();
        }

        private void StartNewSearch()
        {
            // Marks the list stale and forgets the position; the rebuild waits for the next Next,
            // Previous or InitSearch.
            if (!startNewSearch)
            {
                startNewSearch = true;
                currentFoundValue = -1;
            }
        }

        private void nextButton_Click(object sender, EventArgs e)
        {
            SearchClick(false);
        }

        private void previousButton_Click(object sender, EventArgs e)
        {
            SearchClick(true);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Escape closes the dialog; the key is still passed to the base handler.
            if (keyData == Keys.Escape)
            {
                Close();
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        #endregion

        #region Search Result Class
        /// <summary>
        /// Pairs a match with the macrofilter instance it was found under, the two values the event
        /// passes on.
        /// </summary>
        private class SearchResult
        {
            public readonly Program.FilterInstance FilterInstance;
            public readonly Program.MacrofilterInstance ParentMacrofilterInstance;

            public SearchResult(Program.FilterInstance filterInstance, Program.MacrofilterInstance parentMacrofilterInstance)
            {
                FilterInstance = filterInstance;
                ParentMacrofilterInstance = parentMacrofilterInstance;
            }
        }
        #endregion
    }
}
