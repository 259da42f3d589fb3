/*
 * String item list for a DetailedListView. It forwards each add, replace and remove to the owning
 * view by index before running the base handling.
 */
namespace HMI.Controls
{
	public class DetailedListViewItemsCollection : GenericListBase<string>
	{
		DetailedListView parent;

		internal DetailedListViewItemsCollection(DetailedListView parent)
		{
			this.parent = parent;
		}

		protected override void OnItemAdded(int index, string item)
		{
			parent.ItemAdded(index);
			base.OnItemAdded(index, item);
		}

		protected override void OnItemReplaced(int index, string prevItem, string newItem)
		{
			parent.ItemChanged(index);
			base.OnItemReplaced(index, prevItem, newItem);
		}

		protected override void OnItemRemoved(int index, string item)
		{
			parent.ItemRemoved(index);
			base.OnItemRemoved(index, item);
		}

		protected override void OnCleared()
		{
			// A clear reaches the view as a single call, not as one removal per item.
			parent.ItemColumnCleaned();
			base.OnCleared();
		}
	}
}
