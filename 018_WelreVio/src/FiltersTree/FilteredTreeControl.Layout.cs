/*
 * Rebuilds the tree without resetting the search text.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using WelreVio.Repository;

namespace FiltersTree {
	public partial class FilteredTreeControl {
		public void RefreshNotClearFilter() {
			MethodInvoker actionToPerform = null;
			// Decorator lists of the root and all groups are cleared, the library dictionary is
			// refilled, and the filter is reapplied when a type is selected or text is entered.
			treeView.BeginUpdate();
			if (dragAndDropTreeData.Token != null)
				dragAndDropTreeData.Token.Invalidate();
			if (FiltersGroupDecoratorsDictionary.TryGetValue(FilterRepository.RootGroup, out List<NodeDecorator<IFiltersLibraryItem>> l))
				l.Clear();

			foreach (var gr in FilterRepository.AllGroups)
				if (FiltersGroupDecoratorsDictionary.TryGetValue(gr, out List<NodeDecorator<IFiltersLibraryItem>> l1))
					l1.Clear();

			FillLibraryDictionary();
			if (comboBoxType.SelectedIndex > 0)
				FileterNodes(filterTextBox.Text);
			if (filterTextBox.Text != "")
				FileterNodes(filterTextBox.Text);
			
			actionToPerform = delegate {
				UpdateAllNodesFonts();
				isRefreshPending = false;
				OnNodeSelectionChanged();
			};
			// The pending flag lets only one deferred font and selection update be queued at a
			// time; the delegate clears the flag when it runs.
			if (!isRefreshPending) {
				BeginInvoke(actionToPerform);
				isRefreshPending = true;
			}
			treeView.EndUpdate();
		}
	}
}
