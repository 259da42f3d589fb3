/*
 * Column list owned by a DetailedListView, which rebuilds its columns on every change to this
 * collection.
 */
namespace HMI.Controls
{
	public class DetailedListViewColumnsCollection : GenericListBase<DetailedListViewColumn>
	{
		DetailedListView parent;

		internal DetailedListViewColumnsCollection(DetailedListView parent)
		{
			this.parent = parent;
		}

		protected override void OnCollectionChanged()
		{
			parent.RefreshColumns();
			base.OnCollectionChanged();
		}
	}
}
