using System.Collections.ObjectModel;

namespace HMI.Controls
{
	/// <summary>
	/// List of a control's property that tells its owner of each change: one call for the changed
	/// item (added, replaced, removed, or the whole list cleared), then OnCollectionChanged.
	/// </summary>
	public class GenericListBase<T> : Collection<T>
	{
		protected override void InsertItem(int index, T item)
		{
			base.InsertItem(index, item);
			OnItemAdded(index, item);
			OnCollectionChanged();
		}

		protected override void SetItem(int index, T item)
		{
			T prevItem = this[index];
			base.SetItem(index, item);
			OnItemReplaced(index, prevItem, item);
			OnCollectionChanged();
		}

		protected override void RemoveItem(int index)
		{
			T item = this[index];
			base.RemoveItem(index);
			OnItemRemoved(index, item);
			OnCollectionChanged();
		}

		protected override void ClearItems()
		{
			base.ClearItems();
			OnCleared();
			OnCollectionChanged();
		}

		protected virtual void OnItemAdded(int index, T item)
		{
		}

		protected virtual void OnItemReplaced(int index, T prevItem, T newItem)
		{
		}

		protected virtual void OnItemRemoved(int index, T item)
		{
		}

		protected virtual void OnCleared()
		{
		}

		protected virtual void OnCollectionChanged()
		{
		}
	}
}
