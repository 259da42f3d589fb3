/*
 * A result item with an integer score, a source name and a FiltersTreeItem.
 */
namespace WelreVio
{
	internal interface IPeResultItem
	{
		int Score { get; }
		string ResultSourceName { get; }
		ZENLEVIO.Controls.FiltersTreeItem BaseItem { get; }
	}
}
