/*
 * A project explorer panel: a toolbar of create, import, rename, remove, search and attachment
 * buttons sits above a ProjectExplorerTree, and most actions are forwarded to that tree. Selection
 * is kept in step both ways with the shared program selection service. Tree selections of global
 * parameters are pushed into the service inside a transaction, and single selections from the
 * service are mapped back to tree items. Button enablement is recomputed from the read-only flag,
 * the selected item's IEditable answers and module locks. Searching replaces the tree's items with
 * a flat, scored and sorted result list, and cancelling the search restores the top-level items.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WelreVio.Controls;
using WelreVio.Controls.ProgramEditor;
using WelreVio.Program;
using ZENLEVIO.Common;
using static ZENLEVIO.Controls.FiltersTree;
using ZENLEVIO.Controls;
using ZENLEVIO.Forms;
using Settings;
using ToolStripMenuItem = WelreVio.Controls.ToolStripMenuItem;

namespace WelreVio
{
	using System.ComponentModel;

	internal class ProjectExplorer : UserControl, ITranslatableControl
	{
		/// <summary>
		/// Subscriptions go straight to the tree's ItemDragEnd event, so handlers attached here are
		/// held by the tree, not by this control.
		/// </summary>
		public event EventHandler<DragEndEventArgs> DragEnd
		{
			add { projectExplorerTree.ItemDragEnd += value; }
			remove { projectExplorerTree.ItemDragEnd -= value; }
		}

		/// <summary>
		/// Hidden from the designer and not serialized. The setter acts only on a real change: it
		/// pushes the flag to the tree and then recomputes which toolbar buttons are enabled.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Readonly
		{
			get
			{
				return readOnly;
			}
			set
			{
				if (readOnly != value)
				{
					readOnly = value;
					projectExplorerTree.Readonly = readOnly;
					SetToolStripButtonsEnable();
				}
			}
		}
		/// <summary>
		/// Backing field for Readonly; SetToolStripButtonsEnable and the context menu read it
		/// directly.
		/// </summary>
		bool readOnly;

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ProgramPaused
		{
			get { return projectExplorerTree.ProgramPaused; }
			set { projectExplorerTree.ProgramPaused = value; }
		}

		/// <summary>
		/// Shared selection model, subscribed to in the constructor and unsubscribed from in
		/// Dispose.
		/// </summary>
		readonly IProgramSelectionService selectionService;
		FiltersTreeItem lastSelectedItem;

		IContainer components;
		ToolStripContainer toolStripContainer1;
		WelreVio.Controls.ToolStrip toolStrip1;
		ToolStripButton toolStripButtonCreateMacro;
		ToolStripButton toolStripButtonCreateGlobalParameter;
		ToolStripButton toolStripButtonCreateQueue;
		ToolStripButton toolStripButtonCreateNewModule;
		public ProjectExplorerTree projectExplorerTree;
		ToolStripButton toolStripButtonRemoveItem;
		ToolStripButton toolStripButtonRenameItem;
		ToolStripSeparator toolStripSeparator2;
		ToolStripButton toolStripButtonImportExistingModule;
		SearchBox searchBox;
		ToolStripButton toolStripButtonImportExistingUserFiltersLibrary;
		ToolStripButton toolStripButtonCreateNewUserFiltersLibrary;
		ToolStripButton toolStripButtonCreateNewUserType;
		ToolStripSeparator toolStripSeparator1;
		ToolStripButton toolStripButtonSearch;
		ToolStripSeparator toolStripSeparator3;
		ToolStripSeparator toolStripSeparator4;
		ToolStripButton toolStripButtonImportAttachment;

		public ProjectExplorer(IProgramSelectionService selectionService)
		{
			// Must run first, because every later line touches controls that it creates.
			InitializeComponent();

			toolStrip1.AutoSize = false;
			// Icons scale from 16 px by RelativeDPI and are truncated to whole pixels; for
			// example, a RelativeDPI of 1.5 gives 24 by 24.
			toolStrip1.ImageScalingSize = new Size((int)(TallaRo.Controls.HighDPIHelper.RelativeDPI * 16), (int)(TallaRo.Controls.HighDPIHelper.RelativeDPI * 16));
			toolStrip1.AutoSize = true;

			// The designer leaves the box disabled; it is enabled here but stays hidden until the
			// search button is checked.
			searchBox.Enabled = true;

			Translator.RegisterTranslation(this);
			// Button visibility follows the user level now and again on each later level change.
			AVSSettings.Instance.UserLevelChanged += (s, e) => RefreshButtonsVisiblity();
			RefreshButtonsVisiblity();

			this.selectionService = selectionService;
			this.selectionService.Changed += SelectionService_Changed;
		}

		/// <summary>
		/// Mirrors the service into the tree only when exactly one element is selected; no
		/// selection or several selected elements clears the tree selection instead. Macrofilter,
		/// macrofilter variant and global parameter hosts map to their model objects. Any other
		/// type adds nothing, so SelectItems then receives an empty list.
		/// </summary>
		void SelectionService_Changed(object sender, EventArgs e)
		{
			if (selectionService.Empty || selectionService.Size > 1)
			{
				DeselectAll();
				return;
			}
			List<object> toSelect = new List<object>();
			foreach (ModelElementHost host in selectionService.SelectedElements)
			{
				ProgramElementType type = host.Type;
				if (type == ProgramElementType.Macrofilter)
				{
					toSelect.Add(host.Macrofilter);
				}
				else if (type == ProgramElementType.MacrofilterVariant)
				{
					toSelect.Add(host.MacrofilterVariant);
				}
				else if (type == ProgramElementType.GlobalParameter)
				{
					toSelect.Add(host.GlobalParameter);
				}
			}
			SelectItems(toSelect);
		}

		#region Event handlers

		void ToolStripButtonRemoveClick(object sender, EventArgs e)
		{
			Remove();
		}

		void ToolStripButtonPropertiesClick(object sender, EventArgs e)
		{
			// Acts only when the selected item is IEditable; otherwise the click does nothing.
			IEditable editable = projectExplorerTree.SelectedItem as IEditable;
			if (editable != null)
			{
				editable.EditProperties();
			}
		}

		void ToolStripButtonAddTaskMacroClick(object sender, EventArgs e)
		{
			projectExplorerTree.CreateNewMacro(MacroStructure.Task);
		}

		void ToolStripButtonAddNewModuleClick(object sender, EventArgs e)
		{
			projectExplorerTree.CreateNewModule();
		}

		void ToolStripButtonAddExistingModuleClick(object sender, EventArgs e)
		{
			projectExplorerTree.ImportExistingModuleToProgram(null);
		}

		void ToolStripButtonAddGlobalParameterClick(object sender, EventArgs e)
		{
			projectExplorerTree.AddGlobalParameter();
		}

		void ToolStripButtonAddQueueClick(object sender, EventArgs e)
		{
			projectExplorerTree.AddQueue();
		}

		void toolStripButtonCreateNewUserFiltersLibrary_Click(object sender, EventArgs e)
		{
			bool cancelByUser = false;
			projectExplorerTree.CreateNewUserFiltersLibrary(ref cancelByUser);
		}

		void toolStripButtonImportExistingUserFiltersLibrary_Click(object sender, EventArgs e)
		{
			projectExplorerTree.ImportExistingUserFiltersLibraryToProgram(null);
		}

		void toolStripButtonCreateNewUserType_Click(object sender, EventArgs e)
		{
			projectExplorerTree.CreateNewUserType();
		}

		void ProjectExplorerTreeMouseDoubleClick(object sender, EventArgs e)
		{
			// Only attachments react to a double-click; other items are ignored here.
			ProjectExplorerAttachment attachmentItem = projectExplorerTree.SelectedItem as ProjectExplorerAttachment;
			if (attachmentItem != null)
			{
				attachmentItem.OpenAttachment();
			}
		}

		/// <summary>
		/// Only global parameters flow from the tree into the service. An external item selects its
		/// parameter, and any other item removes just the global-parameter elements, leaving other
		/// kinds selected. These calls run in a transaction opened with this control, and the
		/// buttons are refreshed after it closes.
		/// </summary>
		void ProjectExplorerTreeSelectionChanged(object sender, EventArgs e)
		{
			IEditable editable = projectExplorerTree.SelectedItem as IEditable;
			using (selectionService.BeginTransaction(this))
			{
				ProjectExplorerExternal external;
				if ((external = editable as ProjectExplorerExternal) != null)
				{
					selectionService.Select(ModelElementHost.CreateGlobalParameter(external.Item));
				}
				else
				{
					selectionService.Clear(element => element.IsAnyOf(ProgramElementType.GlobalParameter));
				}
				lastSelectedItem = projectExplorerTree.SelectedItem;
			}
			SetToolStripButtonsEnable();
		}

		/// <summary>
		/// When focus returns to the panel, a selected external is made the sole service selection
		/// again. This happens only if the service does not already hold it, so an unchanged
		/// selection is not cleared and reselected.
		/// </summary>
		protected override void OnEnter(EventArgs e)
		{
			ProjectExplorerExternal external;
			if ((external = projectExplorerTree.SelectedItem as ProjectExplorerExternal) != null)
			{
				ModelElementHost host = ModelElementHost.CreateGlobalParameter(external.Item);
				if (!selectionService.IsSelected(host))
				{
					selectionService.Clear();
					selectionService.Select(host);
				}
			}
			base.OnEnter(e);
		}

		void toolStripSearchButton_Click(object sender, EventArgs e)
		{
			// CheckOnClick has already flipped Checked before Click fires, so the box follows the
			// button's new state. Unchecking the button also cancels the search through
			// SearchBoxVisible.
			SearchBoxVisible = toolStripButtonSearch.Checked;
			searchBox.Focus();
		}

		void toolStripImportAttachmentButton_Click(object sender, EventArgs e)
		{
			projectExplorerTree.AddAttachment();
		}
		#endregion
		
		/// <summary>
		/// Above Basic, the library buttons and their separator are shown; at Basic, or any level
		/// that compares lower, they are hidden.
		/// </summary>
		private void RefreshButtonsVisiblity()
		{
			UserLevel level = AVSSettings.Instance.UserLevel;
			toolStripSeparator2.Visible = level > UserLevel.Basic;
			toolStripButtonCreateNewUserFiltersLibrary.Visible = level > UserLevel.Basic;
			toolStripButtonImportExistingUserFiltersLibrary.Visible = level > UserLevel.Basic;
		}

		/// <summary>
		/// Copying is allowed only when every selected item is a macro or an external. An empty
		/// selection passes the loop but fails the final count check.
		/// </summary>
		private bool CanCopy()
		{
			foreach (FiltersTreeItem selectedItem in projectExplorerTree.SelectedItems)
			{
				if (!(selectedItem is ProjectExplorerMacro) && !(selectedItem is ProjectExplorerExternal))
				{
					return false;
				}
			}
			return projectExplorerTree.SelectedItems.Count > 0;
		}

		/// <summary>
		/// Every selected item must be IEditable and allow removal. index counts the items without
		/// a parent, and the selection must be all top-level or all nested. For example, 3 selected
		/// items with 1 top-level item give index 1, which is neither 0 nor 3, so the result is
		/// false. An empty selection also returns false.
		/// </summary>
		bool CanRemove()
		{
			int index = 0;
			foreach (var item in projectExplorerTree.SelectedItems)
			{
				if (!item.HasParent)
				{
					index++;
				}
				IEditable editable = item as IEditable;
				if (editable == null || !editable.CanRemove())
				{
					return false;
				}
			}
			return projectExplorerTree.SelectedItems.Count > 0 && (index == 0 || index == projectExplorerTree.SelectedItems.Count);
		}

		/// <summary>
		/// Does nothing when CanRemove fails. Attachments, attachment modules and user filter
		/// libraries need a Yes answer first, with the message worded singular or plural by the
		/// selection count. Other items are removed without a prompt.
		/// </summary>
		private void Remove()
		{
			if (!CanRemove())
			{
				return;
			}
			if (projectExplorerTree.SelectedItems.Count > 0)
			{
				if (projectExplorerTree.SelectedItems.Any(item => item is ProjectExplorerAttachment || item is ProjectExplorerAttachmentsModuleItem || item is ProjectExplorerUserFiltersLibraryItem))
				{
					if (ZENLEVIO.Forms.MessageBox.Show(TopLevelControl, "", projectExplorerTree.SelectedItems.Count == 1 ? Translator.Tr("Do you want to remove selected item?") : Translator.Tr("Do you want to remove selected items?"), "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
					{
						return;
					}
				}
				projectExplorerTree.RemoveSelectedItems();
			}
		}

		private void SetToolStripButtonsEnable()
		{
			// With no editable selection, including an empty one, adding stays allowed while
			// rename stays disabled. Only a selected module item can set locked. A lock disables
			// the create macro, queue, parameter and type buttons, as well as remove and rename.
			// The module, library and attachment buttons depend on readOnly alone.
			IEditable editable = projectExplorerTree.SelectedItem as IEditable;
			bool canAddProgramElements = true;
			if (editable != null)
			{
				canAddProgramElements = editable.CanAddProgramElements();
			}
			bool canEdit = editable != null && editable.CanEdit();
			bool locked = false;
			ProjectExplorerModuleItem moduleItem = projectExplorerTree.SelectedItem as ProjectExplorerModuleItem;
			if (moduleItem != null)
			{
				locked = moduleItem.IsLocked;
			}
			toolStripButtonImportExistingModule.Enabled = !readOnly;
			toolStripButtonCreateQueue.Enabled = toolStripButtonCreateGlobalParameter.Enabled = toolStripButtonCreateNewUserType.Enabled = !readOnly && canAddProgramElements && !locked;
			toolStripButtonCreateMacro.Enabled = !readOnly && canAddProgramElements && !locked;
			toolStripButtonCreateNewModule.Enabled = !readOnly;
			toolStripButtonRemoveItem.Enabled = !readOnly && CanRemove() && !locked;
			toolStripButtonRenameItem.Enabled = !readOnly && canEdit && !locked;
			toolStripButtonCreateNewUserFiltersLibrary.Enabled = !readOnly;
			toolStripButtonImportAttachment.Enabled = !readOnly;
			toolStripButtonImportExistingUserFiltersLibrary.Enabled = !readOnly;
		}

		/// <summary>
		/// Only a port problem that carries a port selects anything; other problems leave the tree
		/// as it is.
		/// </summary>
		public void MarkProgramProblem(IProgramProblem problem)
		{
			var portProblem = problem as PortProblem;
			if (portProblem != null && portProblem.Port != null)
			{
				SelectItems(new[] { portProblem.Port });
			}
		}

		public bool ImportExistingUserFiltersLibraryToProject(UserFiltersLibraryDescription infoFromAvproj)
		{
			return projectExplorerTree.DoImportDllLibrary(infoFromAvproj);
		}

		/// <summary>
		/// Buttons are refreshed here too, so selections made from code leave the toolbar matching
		/// the new selection.
		/// </summary>
		public void SelectItems(IEnumerable items)
		{
			projectExplorerTree.SelectItems(items);
			SetToolStripButtonsEnable();
		}

		public void DeselectAll()
		{
			projectExplorerTree.DeselectAll();
		}

		/// <summary>
		/// Walks only two levels, the top-level items and their direct children, so deeper
		/// externals keep their selection.
		/// </summary>
		public void DeselectAllExternals()
		{
			foreach (FiltersTreeItem treeItem in projectExplorerTree.Items)
			{
				foreach (FiltersTreeItem subItem in treeItem.Items)
				{
					if (subItem.Selected && subItem is ProjectExplorerExternal)
					{
						subItem.Selected = false;
					}
				}
			}
		}

		/// <summary>
		/// Starts the flag as true, whereas the toolbar handler starts it as false.
		/// </summary>
		public void CreateNewUserFiltersLibrary()
		{
			bool cancelByUser = true;
			projectExplorerTree.CreateNewUserFiltersLibrary(ref cancelByUser);
		}

		/// <summary>
		/// Hiding the box first cancels any active search, so the tree goes back to its unfiltered
		/// items before the box disappears.
		/// </summary>
		[DefaultValue(false)]
		public bool SearchBoxVisible
		{
			get
			{
				return searchBox.Visible;
			}
			set
			{
				if (!value)
				{
					searchBox.CancelSearch();
				}
				searchBox.Visible = value;
			}
		}

		void SearchBoxKeyDown(object sender, KeyEventArgs e)
		{
			// Tab or Down leaves the box for the tree, and the key is suppressed so the box does
			// not also process it. If nothing is selected and the tree has items, the first
			// non-separator item is selected and scrolled into view.
			if (e.KeyCode == Keys.Tab || e.KeyCode == Keys.Down)
			{
				e.SuppressKeyPress = true;
				e.Handled = true;
				projectExplorerTree.Focus();
				if (projectExplorerTree.SelectedItem == null && projectExplorerTree.Items.Count > 0)
				{
					projectExplorerTree.SelectedItem = projectExplorerTree.Items.FirstNonSeparator();
					projectExplorerTree.SelectedItem.EnsureVisible(false);
				}
			}
		}

		/// <summary>
		/// Reruns an active search so the results reflect the tree's current content; it does
		/// nothing when no search is active.
		/// </summary>
		public void ResetSearchResults()
		{
			if (searchBox.IsSearchActive)
			{
				searchBox.DoSearch();
			}
		}

		/// <summary>
		/// Splits on spaces, tabs, commas, semicolons and periods, so "find, edges" becomes two
		/// words. Blank text cancels the search. Otherwise, Update repaints the emptied tree, then
		/// results gathered from TopLevelTreeItems fill it, are sorted, and the words are set as
		/// highlights.
		/// </summary>
		void SearchBoxSearch(object sender, SearchBox.SearchEventArgs e)
		{
			char[] delimiters = { ' ', '\t', ',', ';', '.' };
			string[] words = e.SearchText.Trim().Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
			{
				searchBox.CancelSearch();
				return;
			}
			projectExplorerTree.Items.Clear();
			Update();
			PerformsSearch(projectExplorerTree.TopLevelTreeItems, words, projectExplorerTree.Items);
			projectExplorerTree.Items.Sort(new ResultsCatalogItemComparer());
			projectExplorerTree.Highlights = words;
		}

		/// <summary>
		/// Orders results by descending Score, so 900 comes before 866. Equal scores, or items that
		/// are not IPeResultItem, fall back to natural order of their text.
		/// </summary>
		internal class ResultsCatalogItemComparer : IComparer<FiltersTreeItem>
		{
			public int Compare(FiltersTreeItem x, FiltersTreeItem y)
			{
				var resultsLeft = x as IPeResultItem;
				var resultsRight = y as IPeResultItem;
				if (resultsLeft != null && resultsRight != null)
				{
					if (resultsLeft.Score != resultsRight.Score)
					{
						if (resultsLeft.Score < resultsRight.Score)
						{
							return 1;
						}
						return -1;
					}
				}
				return new Controls.NaturalSortComparer(true).Compare(x.Text, y.Text);
			}
		}

		/// <summary>
		/// Flattens the tree into outList. Macros, externals, queues, user filters and user types
		/// are added only with a positive score and are not descended. Modules and libraries add
		/// themselves when matched and always recurse, so the children of an unmatched module are
		/// still found. Items of any other type are skipped along with their children.
		/// </summary>
		void PerformsSearch(IEnumerable<FiltersTreeItem> items, string[] words, IList<FiltersTreeItem> outList)
		{
			foreach (var element in items)
			{
				int score = MatchSearchItem(element.Text, null, words);
				switch (element)
				{
					case ProjectExplorerMacro m when score > 0: outList.Add(new ProjectExplorerResultMacro(m, score)); break;
					case ProjectExplorerExternal t when score > 0: outList.Add(new ProjectExplorerResultGlobalValue(t, score)); break;
					case ProjectExplorerQueue q when score > 0: outList.Add(new ProjectExplorerResultQueueValue(q, score)); break;
					case ProjectExplorerModuleItem module:
						{
							if (score > 0)
								outList.Add(new ProjectExplorerResultModule(module, score));
							PerformsSearch(element.Items, words, outList);
							break;
						}
					case ProjectExplorerUserFiltersLibraryItem dll:
						{
							if (score > 0)
								outList.Add(new ProjectExplorerResultUserFiltersLibrary(dll, score));
							PerformsSearch(element.Items, words, outList);
							break;
						}
					case ProjectExplorerUserFilter algo when score > 0: outList.Add(new ProjectExplorerResultUserFilter(algo, score)); break;
					case ProjectExplorerUserTypeItem userType when score > 0: outList.Add(new ProjectExplorerResultUserTypeItem(userType, score)); break;
				}
			}
		}

		/// <summary>
		/// Each case-insensitive occurrence of each word adds factor * word length / name length +
		/// factor, using integer division. The total is then scaled by the square of the share of
		/// words that matched. The tag bonus is added after that scaling.
		/// </summary>
		int MatchSearchItem(string name, string tags, string[] words)
		{
			int score = 0;
			int matched = 0;
			foreach (var word in words)
			{
				int index = -1;
				bool any = false;
				while ((index = name.IndexOf(word, index + 1, StringComparison.InvariantCultureIgnoreCase)) >= 0)
				{
					any = true;
					// A grammar word starts at the start of the name, after whitespace, at a
					// lower-to-upper case change, or at a lower-case letter followed by a digit.
					bool startsGrammarWord = (index == 0 || char.IsWhiteSpace(name, index - 1) || (char.IsUpper(name, index) && char.IsLower(name, index - 1)) || (char.IsDigit(name, index) && char.IsLower(name, index - 1)));
					// A grammar word ends at the end of the name, before whitespace, where a digit
					// follows a non-digit, or before an upper-case letter that is followed by a
					// lower-case one.
					bool endsGrammarWord = index + word.Length == name.Length || char.IsWhiteSpace(name, index + word.Length) || (char.IsDigit(name, index + word.Length) && !char.IsDigit(name, index + word.Length - 1)) || (name.Length > index + word.Length + 1 && char.IsUpper(name, index + word.Length) && char.IsLower(name, index + word.Length + 1));
					// True when the same text also matches with exact case at this index.
					bool caseSensitive = index == name.IndexOf(word, index, word.Length, StringComparison.InvariantCulture);
					int factor;
					// Whole words score 1000 at index 0 and 900 elsewhere, word starts score 700
					// and 600, and any other match scores 100.
					if (startsGrammarWord && endsGrammarWord)
					{
						if (index == 0)
							factor = 1000;
						else
							factor = 900;
					}
					else if (startsGrammarWord)
					{
						if (index == 0)
							factor = 700;
						else
							factor = 600;
					}
					else
						factor = 100;
					if (caseSensitive)
						factor += factor / 2;
					// For example, with "FindEdges" and "edge": the match is at index 4, after 'd'
					// and on 'E', so it starts a word. The following 's' does not end one, and the
					// case differs, so the factor is 600. The score becomes 600*4/9 + 600 = 266 +
					// 600 = 866.
					score += factor * word.Length / name.Length + factor;
				}
				if (any)
					matched++;
			}
			// Unmatched words are penalized quadratically. With 1 of 2 words matched, the score
			// becomes a quarter: 866 turns into 216.
			score = score * matched * matched / (words.Length * words.Length);
			// PerformsSearch passes null, so this bonus is skipped there. Each tag equal to a
			// search word adds 800 + 10 * length; for example, a four-letter word adds 840.
			if (!string.IsNullOrEmpty(tags))
			{
				char[] delimiters = { ' ', '\t', ',', ';', '.' };
				string[] tagWords = tags.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
				foreach (var tagWord in tagWords)
				{
					foreach (var word in words)
					{
						if (string.Equals(tagWord, word, StringComparison.InvariantCultureIgnoreCase))
						{
							score += 800 + 10 * word.Length;
						}
					}
				}
			}
			return score;
		}

		/// <summary>
		/// Restores the top-level items and clears the highlights; a null TopLevelTreeItems leaves
		/// the tree empty.
		/// </summary>
		void SearchBoxSearchCancel(object sender, EventArgs e)
		{
			projectExplorerTree.Items.Clear();
			projectExplorerTree.Highlights = null;
			if (projectExplorerTree.TopLevelTreeItems != null)
			{
				projectExplorerTree.Items.AddRange(projectExplorerTree.TopLevelTreeItems);
			}
		}

		void ProjectExplorerTreeKeyDown(object sender, KeyEventArgs e)
		{
			// Modifiers must equal Control exactly, so Ctrl+Shift+C is not handled. In read-only
			// mode, cut, copy and paste are all blocked.
			if (e.Modifiers == Keys.Control)
			{
				if (Readonly)
					return;
				if (e.KeyValue == 'C')
				{
					projectExplorerTree.CopySelectedItems();
				}
				if (e.KeyValue == 'V')
				{
					projectExplorerTree.PasteSelectedImtes();
				}
				if (e.KeyValue == 'X')
				{
					projectExplorerTree.CutSelectedItems();
				}
			}
			else if (e.KeyCode == Keys.Delete)
			{
				// Goes through Remove, so the CanRemove checks and confirmation still apply.
				Remove();
			}
			else if (e.KeyCode == Keys.Apps)
			{
				// The menu opens under the selected item, a third of the way across it. Without a
				// selection, the tree's own menu opens at a third of the width and a third of
				// Bottom.
				if (projectExplorerTree.SelectedItem != null)
				{
					projectExplorerTree.SelectedItem.EnsureVisible(false);
					Rectangle r = projectExplorerTree.SelectedItem.GetBoundingRectangle();
					PopupItemContextMenu(new Point(r.Left + r.Width / 3, r.Bottom), projectExplorerTree.SelectedItem as IMenuItems);
				}
				else
				{
					PopupItemContextMenu(new Point(projectExplorerTree.Width / 3, projectExplorerTree.Bottom / 3), projectExplorerTree);
				}
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.Escape && searchBox.IsSearchActive)
			{
				// Escape arrives here because PreviewKeyDown marks it as an input key.
				searchBox.CancelSearch();
				e.Handled = true;
				e.SuppressKeyPress = true;
			}
		}

		void ProjectExplorerTreeKeyPress(object sender, KeyPressEventArgs e)
		{
			// A printable, non-space key typed while the box is visible moves focus to the box and
			// replaces its text with that character.
			if (SearchBoxVisible)
			{
				if (!char.IsControl(e.KeyChar) && !char.IsWhiteSpace(e.KeyChar))
				{
					searchBox.Focus();
					searchBox.SearchText = e.KeyChar.ToString(System.Globalization.CultureInfo.InvariantCulture);
				}
			}
		}

		void ProjectExplorerTreePreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
			{
				// Marks Escape as an input key, so KeyDown receives it rather than having it
				// treated as a dialog key.
				e.IsInputKey = true;
			}
		}

		void ProjectExplorerTreeMouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				// Uses the item under the pointer when it supplies menu items; otherwise the tree
				// itself supplies them.
				PopupItemContextMenu(e.Location, projectExplorerTree.GetItemAt(e.Location) as IMenuItems ?? projectExplorerTree);
			}
		}

		void PopupItemContextMenu(Point location, IMenuItems item)
		{
			// A fresh menu is built on every call, so its entries always reflect the current
			// selection.
			WelreVio.Controls.ContextMenuStrip cms = new WelreVio.Controls.ContextMenuStrip();
			// Keeps the menu open when the clicked entry is a check-on-click item, so such entries
			// can be toggled without reopening the menu.
			cms.Closing += (sender, args) =>
			{
				if (args.CloseReason != ToolStripDropDownCloseReason.ItemClicked || !(sender is System.Windows.Forms.ContextMenuStrip))
					return;
				foreach (ToolStripMenuItem toolStripMenuItem in (sender as System.Windows.Forms.ContextMenuStrip).Items.OfType<ToolStripMenuItem>())
				{
					if (toolStripMenuItem.Selected && toolStripMenuItem.CheckOnClick)
					{
						args.Cancel = true;
						return;
					}
				}
			};
			// For several selected items outside a search, the menu offers Cut, Copy and Remove.
			// Cut needs both remove and copy to be allowed, any module item in the selection
			// disables cut and copy, and a selected main item blocks removal.
			if (!searchBox.IsSearchActive && projectExplorerTree.SelectedItems.Count > 1)
			{
				bool canRemove = !readOnly && !projectExplorerTree.IsMainItemSelected() && CanRemove();
				bool canCopy = !readOnly && CanCopy();
				bool canCut = canRemove && canCopy;
				foreach (var selectedItem in projectExplorerTree.SelectedItems)
				{
					if (selectedItem is ProjectExplorerModuleItem)
					{
						canCut = false;
						canCopy = false;
					}
				}

				var menuItem = new ToolStripMenuItem(Translator.Tr("Cut"), Properties.Resources.cut, MenuItemCutSelectedItems) { Enabled = canCut };
				cms.Items.Add(menuItem);
				menuItem = new ToolStripMenuItem(Translator.Tr("Copy"), Properties.Resources.copy, MenuItemCopySelectedItems) { Enabled = canCopy };
				cms.Items.Add(menuItem);
				menuItem = new ToolStripMenuItem(Translator.Tr("Remove"), Properties.Resources.delete, MenuItemRemoveSelectedItems) { Enabled = canRemove };
				cms.Items.Add(menuItem);
			}
			else if (projectExplorerTree.SelectedItems.Count == 1)
			{
				if (item != null)
				{
					// Search results get a jump back to their place in the normal tree.
					if (item is IPeResultItem)
					{
						cms.Items.Add(Translator.Tr("Go to Category"), null, MenuItemGoToCategoryClick);
					}
					if (projectExplorerTree.SelectedItems.Count == 1)
					{
						if (cms.Items.Count > 0)
						{
							cms.Items.Add(new ToolStripSeparator());
						}
						foreach (ToolStripItem toolStripItem in item.GetMenuItems())
						{
							cms.Items.Add(toolStripItem);
						}
					}
					// When the tree itself supplies the menu and a module lies under the pointer,
					// that module's paste entry is appended.
					if (item is ProjectExplorerTree)
					{
						var itemAtPoint = projectExplorerTree.GetItemAtPoint(location);
						if (itemAtPoint is ProjectExplorerModuleItem)
						{
							if (cms.Items.Count > 0)
							{
								cms.Items.Add(new ToolStripSeparator());
							}
							cms.Items.Add((itemAtPoint as ProjectExplorerModuleItem).PasteItem());
						}
					}
				}
				// Every menu except one for a search result ends with Close All Groups.
				if (!(item is IPeResultItem))
				{
					if (cms.Items.Count > 0)
					{
						cms.Items.Add(new ToolStripSeparator());
					}
					cms.Items.Add(Translator.Tr("Close All Groups"), null, MenuItemCloseAllGroupsClick);
				}
			}
			cms.Show(projectExplorerTree, location);
		}

		void MenuItemGoToCategoryClick(object sender, EventArgs eventArgs)
		{
			ShowItemInCategory(projectExplorerTree.SelectedItem);
		}

		void MenuItemCloseAllGroupsClick(object sender, EventArgs eventArgs)
		{
			projectExplorerTree.ColapseAll();
		}

		void MenuItemCutSelectedItems(object sender, EventArgs eventArgs)
		{
			projectExplorerTree.CutSelectedItems();
		}

		void MenuItemCopySelectedItems(object sender, EventArgs eventArgs)
		{
			projectExplorerTree.CopySelectedItems();
		}

		void MenuItemRemoveSelectedItems(object sender, EventArgs eventArgs)
		{
			Remove();
		}

		/// <summary>
		/// The target is the BaseItem of the currently selected result; a selection that is not a
		/// result returns without change. The search is cancelled first, so the tree holds its
		/// original items again before the base item is selected. A browsable item is expanded and
		/// shown; for any other item, its parent is revealed first and then the item itself.
		/// </summary>
		void ShowItemInCategory(FiltersTreeItem item)
		{
			if (item == null)
			{
				return;
			}
			FiltersTreeItem selectedItem = projectExplorerTree.SelectedItem;
			FiltersTreeItem baseItem = null;
			if (selectedItem is IPeResultItem)
			{
				baseItem = (selectedItem as IPeResultItem).BaseItem;
			}
			if (baseItem == null)
				return;
			searchBox.CancelSearch();
			projectExplorerTree.SelectedItem = baseItem;
			baseItem.EnsureExpanded();
			if (baseItem.IsBrowsable)
			{
				baseItem.IsExpanded = true;
				baseItem.EnsureVisible(true);
			}
			else
			{
				if (baseItem.ParentItem != null)
				{
					baseItem.ParentItem.EnsureVisible(true);
				}
				baseItem.EnsureVisible(false);
			}
		}

		#region ITranslatableControl Members

		/// <summary>
		/// Runs through the registration made in the constructor. The attachment button gets its
		/// Text here rather than its ToolTipText.
		/// </summary>
		public void Retranslate()
		{
			toolStripButtonRemoveItem.ToolTipText = Translator.Tr("Remove from Project");
			toolStripButtonRenameItem.ToolTipText = Translator.Tr("Rename / Edit Properties...");
			toolStripButtonCreateMacro.ToolTipText = Translator.Tr("Create New Macrofilter...");
			toolStripButtonCreateNewModule.ToolTipText = Translator.Tr("Create New Module...");
			toolStripButtonCreateGlobalParameter.ToolTipText = Translator.Tr("Create New Global Parameter...");
			toolStripButtonCreateQueue.ToolTipText = Translator.Tr("Create New Queue...");
			toolStripButtonImportExistingModule.ToolTipText = Translator.Tr("Import Existing Module...");
			toolStripButtonCreateNewUserFiltersLibrary.ToolTipText = Translator.Tr("Create New Local User Filter Library...");
			toolStripButtonImportExistingUserFiltersLibrary.ToolTipText = Translator.Tr("Import Existing Local User Filter Library...");
			toolStripButtonCreateNewUserType.ToolTipText = Translator.Tr("Create New User Type...");
			toolStripButtonSearch.ToolTipText = Translator.Tr("Search");
			toolStripButtonImportAttachment.Text = Translator.Tr("Add Attachment...");
		}

		#endregion

		#region Component Designer generated code

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			// Unsubscribing removes the service's reference to this control through the handler.
			if (disposing && selectionService != null)
			{
				selectionService.Changed -= SelectionService_Changed;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Docks the search box above the tree; the box starts hidden and disabled. Enables
		/// multi-select and drop on the tree, and wires the tree's handlers. Rename and remove
		/// start disabled until SetToolStripButtonsEnable runs.
		/// </summary>
		void InitializeComponent()
		{
			toolStripContainer1 = new ToolStripContainer();
			projectExplorerTree = new ProjectExplorerTree();
			searchBox = new SearchBox();
			toolStrip1 = new WelreVio.Controls.ToolStrip();
			toolStripButtonImportExistingModule = new ToolStripButton();
			toolStripButtonCreateNewModule = new ToolStripButton();
			toolStripButtonCreateMacro = new ToolStripButton();
			toolStripButtonCreateGlobalParameter = new ToolStripButton();
			toolStripButtonCreateQueue = new ToolStripButton();
			toolStripSeparator2 = new ToolStripSeparator();
			toolStripButtonImportExistingUserFiltersLibrary = new ToolStripButton();
			toolStripButtonCreateNewUserFiltersLibrary = new ToolStripButton();
			toolStripButtonCreateNewUserType = new ToolStripButton();
			toolStripSeparator1 = new ToolStripSeparator();
			toolStripButtonRenameItem = new ToolStripButton();
			toolStripButtonRemoveItem = new ToolStripButton();
			toolStripSeparator3 = new ToolStripSeparator();
			toolStripButtonSearch = new ToolStripButton();
			toolStripSeparator4 = new ToolStripSeparator();
			toolStripButtonImportAttachment = new ToolStripButton();
			toolStripContainer1.ContentPanel.SuspendLayout();
			toolStripContainer1.TopToolStripPanel.SuspendLayout();
			toolStripContainer1.SuspendLayout();
			toolStrip1.SuspendLayout();
			SuspendLayout();
			// 
			// toolStripContainer1
			// 
			toolStripContainer1.BottomToolStripPanelVisible = false;
			toolStripContainer1.ContentPanel.Controls.Add(projectExplorerTree);
			toolStripContainer1.ContentPanel.Controls.Add(searchBox);
			toolStripContainer1.ContentPanel.Size = new Size(281, 431);
			toolStripContainer1.Dock = DockStyle.Fill;
			toolStripContainer1.LeftToolStripPanelVisible = false;
			toolStripContainer1.Location = new Point(0, 0);
			toolStripContainer1.Name = "toolStripContainer1";
			toolStripContainer1.RightToolStripPanelVisible = false;
			toolStripContainer1.Size = new Size(281, 456);
			toolStripContainer1.TabIndex = 1;
			toolStripContainer1.Text = "toolStripContainer1";
			toolStripContainer1.TopToolStripPanel.BackColor = SystemColors.Control;
			toolStripContainer1.TopToolStripPanel.Controls.Add(toolStrip1);
			// 
			// projectExplorerTree
			// 
			projectExplorerTree.AllowDrop = true;
			projectExplorerTree.Dock = DockStyle.Fill;
			projectExplorerTree.Highlights = null;
			projectExplorerTree.ImagesProvider = null;
			projectExplorerTree.Location = new Point(0, 23);
			projectExplorerTree.MultiSelect = true;
			projectExplorerTree.Name = "projectExplorerTree";
			projectExplorerTree.ProgramFilePathProvider = null;
			projectExplorerTree.Size = new Size(281, 408);
			projectExplorerTree.TabIndex = 0;
			projectExplorerTree.SelectionChanged += ProjectExplorerTreeSelectionChanged;
			projectExplorerTree.MouseDoubleClick += ProjectExplorerTreeMouseDoubleClick;
			projectExplorerTree.KeyDown += ProjectExplorerTreeKeyDown;
			projectExplorerTree.KeyPress += ProjectExplorerTreeKeyPress;
			projectExplorerTree.MouseClick += ProjectExplorerTreeMouseClick;
			projectExplorerTree.PreviewKeyDown += ProjectExplorerTreePreviewKeyDown;
			// 
			// searchBox
			// 
			searchBox.BackColor = SystemColors.Control;
			searchBox.Dock = DockStyle.Top;
			searchBox.Enabled = false;
			searchBox.Location = new Point(0, 0);
			searchBox.Name = "searchBox";
			searchBox.Padding = new Padding(0, 1, 16, 0);
			searchBox.SearchText = "";
			searchBox.Size = new Size(281, 23);
			searchBox.TabIndex = 2;
			searchBox.Visible = false;
			searchBox.Search += SearchBoxSearch;
			searchBox.SearchCancel += SearchBoxSearchCancel;
			searchBox.KeyDown += SearchBoxKeyDown;
			// 
			// toolStrip1
			// 
			toolStrip1.BackColor = Color.Transparent;
			toolStrip1.Dock = DockStyle.None;
			toolStrip1.GripStyle = ToolStripGripStyle.Hidden;
			toolStrip1.Items.AddRange(new ToolStripItem[] {
				toolStripButtonImportExistingModule,
				toolStripButtonCreateNewModule,
				toolStripButtonCreateMacro,
				toolStripButtonCreateGlobalParameter,
				toolStripButtonCreateQueue,
				toolStripButtonCreateNewUserType,
				toolStripSeparator2,
				toolStripButtonImportExistingUserFiltersLibrary,
				toolStripButtonCreateNewUserFiltersLibrary,
				toolStripSeparator1,
				toolStripButtonRenameItem,
				toolStripButtonRemoveItem,
				toolStripSeparator3,
				toolStripButtonSearch,
				toolStripSeparator4,
				toolStripButtonImportAttachment});
			toolStrip1.Location = new Point(3, 0);
			toolStrip1.Name = "toolStrip1";
			toolStrip1.Size = new Size(278, 25);
			toolStrip1.TabIndex = 0;
			// 
			// toolStripButtonImportExistingModule
			// 
			toolStripButtonImportExistingModule.DisplayStyle = ToolStripItemDisplayStyle.Image;
			toolStripButtonImportExistingModule.Image = Properties.Resources.add_existingmodule;
			toolStripButtonImportExistingModule.ImageTransparentColor = Color.Magenta;
			toolStripButtonImportExistingModule.Name = "toolStripButtonImportExistingModule";
			toolStripButtonImportExistingModule.Size = new Size(23, 22);
			toolStripButtonImportExistingModule.Text = "Import existing module...";
			toolStripButtonImportExistingModule.Click += ToolStripButtonAddExistingModuleClick;
			// 
			// toolStripButtonCreateNewModule
			// 
			toolStripButtonCreateNewModule.DisplayStyle = ToolStripItemDisplayStyle.Image;
			toolStripButtonCreateNewModule.Image = Properties.Resources.add_module;
			toolStripButtonCreateNewModule.ImageTransparentColor = Color.Magenta;
			toolStripButtonCreateNewModule.Name = "toolStripButtonCreateNewModule";
			toolStripButtonCreateNewModule.Size = new Size(23, 22);
			toolStripButtonCreateNewModule.Text = "Create new module...";
			toolStripButtonCreateNewModule.ToolTipText = "Create new module";
			toolStripButtonCreateNewModule.Click += ToolStripButtonAddNewModuleClick;
			// 
			// toolStripButtonCreateMacro
			// 
			toolStripButtonCreateMacro.DisplayStyle = ToolStripItemDisplayStyle.Image;
			toolStripButtonCreateMacro.Image = Properties.Resources.add_macrofilter;
			toolStripButtonCreateMacro.ImageTransparentColor = Color.Magenta;
			toolStripButtonCreateMacro.Name = "toolStripButtonCreateMacro";
			toolStripButtonCreateMacro.Size = new Size(23, 22);
			toolStripButtonCreateMacro.Text = "Create New Macrofilter";
			toolStripButtonCreateMacro.ToolTipText = "Create New Macrofilter";
			toolStripButtonCreateMacro.Click += ToolStripButtonAddTaskMacroClick;
			// 
			// toolStripButtonCreateGlobalParameter
			// 
			toolStripButtonCreateGlobalParameter.DisplayStyle = ToolStripItemDisplayStyle.Image;
			toolStripButtonCreateGlobalParameter.Image = Properties.Resources.add_globalparameter;
			toolStripButtonCreateGlobalParameter.ImageTransparentColor = Color.Magenta;
			toolStripButtonCreateGlobalParameter.Name = "toolStripButtonCreateGlobalParameter";
			toolStripButtonCreateGlobalParameter.Size = new Size(23, 22);
			toolStripButtonCreateGlobalParameter.Text = "Create new global value...";
			toolStripButtonCreateGlobalParameter.ToolTipText = "Create new global value";
			toolStripButtonCreateGlobalParameter.Click += ToolStripButtonAddGlobalParameterClick;
			// 
			// toolStripButtonCreateQueue
			// 
			toolStripButtonCreateQueue.DisplayStyle = ToolStripItemDisplayStyle.Image;
			toolStripButtonCreateQueue.Image = Properties.Resources.queue_add_16px;
			toolStripButtonCreateQueue.ImageTransparentColor = Color.Magenta;
			toolStripButtonCreateQueue.Name = "toolStripButtonCreateQueue";
			toolStripButtonCreateQueue.Size = new Size(23, 22);
			toolStripButtonCreateQueue.Text = "Create new queue...";
			toolStripButtonCreateQueue.ToolTipText = "Create new queue";
			toolStripButtonCreateQueue.Click += ToolStripButtonAddQueueClick;
			// 
			// toolStripSeparator2
			// 
			toolStripSeparator2.Name = "toolStripSeparator2";
			toolStripSeparator2.Size = new Size(6, 25);
			// 
			// toolStripButtonImportExistingUserFiltersLibrary
			// 
			toolStripButtonImportExistingUserFiltersLibrary.DisplayStyle = ToolStripItemDisplayStyle.Image;
			toolStripButtonImportExistingUserFiltersLibrary.Image = Properties.Resources.add_existinguserfilters;
			toolStripButtonImportExistingUserFiltersLibrary.ImageTransparentColor = Color.Magenta;
			toolStripButtonImportExistingUserFiltersLibrary.Name = "toolStripButtonImportExistingUserFiltersLibrary";
			toolStripButtonImportExistingUserFiltersLibrary.Size = new Size(23, 22);
			toolStripButtonImportExistingUserFiltersLibrary.Text = "Import Existing User Filter Library";
			toolStripButtonImportExistingUserFiltersLibrary.Click += toolStripButtonImportExistingUserFiltersLibrary_Click;
			// 
			// toolStripButtonCreateNewUserFiltersLibrary
			// 
			toolStripButtonCreateNewUserFiltersLibrary.DisplayStyle = ToolStripItemDisplayStyle.Image;
			toolStripButtonCreateNewUserFiltersLibrary.Image = Properties.Resources.add_userfilters;
			toolStripButtonCreateNewUserFiltersLibrary.ImageTransparentColor = Color.Magenta;
			toolStripButtonCreateNewUserFiltersLibrary.Name = "toolStripButtonCreateNewUserFiltersLibrary";
			toolStripButtonCreateNewUserFiltersLibrary.Size = new Size(23, 22);
			toolStripButtonCreateNewUserFiltersLibrary.Text = "Create New User Filter Library";
			toolStripButtonCreateNewUserFiltersLibrary.Click += toolStripButtonCreateNewUserFiltersLibrary_Click;
			// 
			// toolStripSeparator1
			// 
			toolStripSeparator1.Name = "toolStripSeparator1";
			toolStripSeparator1.Size = new Size(6, 25);
			// 
			// toolStripButtonCreateNewUserType
			// 
			toolStripButtonCreateNewUserType.DisplayStyle = ToolStripItemDisplayStyle.Image;
			toolStripButtonCreateNewUserType.Image = Properties.Resources.add_user_type;
			toolStripButtonCreateNewUserType.ImageTransparentColor = Color.Magenta;
			toolStripButtonCreateNewUserType.Name = "toolStripButtonCreateNewUserType";
			toolStripButtonCreateNewUserType.Size = new Size(23, 22);
			toolStripButtonCreateNewUserType.Text = "Create New User Type";
			toolStripButtonCreateNewUserType.Click += toolStripButtonCreateNewUserType_Click;
			// 
			// toolStripButtonRenameItem
			// 
			toolStripButtonRenameItem.DisplayStyle = ToolStripItemDisplayStyle.Image;
			toolStripButtonRenameItem.Enabled = false;
			toolStripButtonRenameItem.Image = Properties.Resources.rename;
			toolStripButtonRenameItem.ImageTransparentColor = Color.Magenta;
			toolStripButtonRenameItem.Name = "toolStripButtonRenameItem";
			toolStripButtonRenameItem.Size = new Size(23, 22);
			toolStripButtonRenameItem.Text = "Rename / Edit Properties...";
			toolStripButtonRenameItem.ToolTipText = "Rename / Edit Properties...";
			toolStripButtonRenameItem.Click += ToolStripButtonPropertiesClick;
			// 
			// toolStripButtonRemoveItem
			// 
			toolStripButtonRemoveItem.DisplayStyle = ToolStripItemDisplayStyle.Image;
			toolStripButtonRemoveItem.Enabled = false;
			toolStripButtonRemoveItem.Image = Properties.Resources.delete;
			toolStripButtonRemoveItem.ImageTransparentColor = Color.Magenta;
			toolStripButtonRemoveItem.Name = "toolStripButtonRemoveItem";
			toolStripButtonRemoveItem.Size = new Size(23, 22);
			toolStripButtonRemoveItem.Text = "Remove";
			toolStripButtonRemoveItem.Click += ToolStripButtonRemoveClick;
			// 
			// toolStripSeparator3
			// 
			toolStripSeparator3.Name = "toolStripSeparator3";
			toolStripSeparator3.Size = new Size(6, 25);
			// 
			// toolStripButtonSearch
			// 
			toolStripButtonSearch.CheckOnClick = true;
			toolStripButtonSearch.DisplayStyle = ToolStripItemDisplayStyle.Image;
			toolStripButtonSearch.Image = Resources.MacrofiltersNavigator.find_instance;
			toolStripButtonSearch.ImageTransparentColor = Color.Magenta;
			toolStripButtonSearch.Name = "toolStripButtonSearch";
			toolStripButtonSearch.Size = new Size(23, 22);
			toolStripButtonSearch.Text = "Search";
			toolStripButtonSearch.Click += toolStripSearchButton_Click;
			// 
			// toolStripSeparator4
			// 
			toolStripSeparator4.Name = "toolStripSeparator4";
			toolStripSeparator4.Size = new Size(6, 25);
			// 
			// toolStripButtonImportAttachment
			// 
			toolStripButtonImportAttachment.DisplayStyle = ToolStripItemDisplayStyle.Image;
			toolStripButtonImportAttachment.Image = Properties.Resources.create_new_attachment;
			toolStripButtonImportAttachment.ImageTransparentColor = Color.Magenta;
			toolStripButtonImportAttachment.Name = "toolStripButtonImportAttachment";
			toolStripButtonImportAttachment.Size = new Size(23, 22);
			toolStripButtonImportAttachment.Text = "Add Attachment...";
			toolStripButtonImportAttachment.Click += toolStripImportAttachmentButton_Click;
			// 
			// ProjectExplorer
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(toolStripContainer1);
			Name = "ProjectExplorer";
			Size = new Size(281, 456);
			toolStripContainer1.ContentPanel.ResumeLayout(false);
			toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
			toolStripContainer1.TopToolStripPanel.PerformLayout();
			toolStripContainer1.ResumeLayout(false);
			toolStripContainer1.PerformLayout();
			toolStrip1.ResumeLayout(false);
			toolStrip1.PerformLayout();
			ResumeLayout(false);
		}

		#endregion
	}

}
