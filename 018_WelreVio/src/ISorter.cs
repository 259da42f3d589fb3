/*
 * Exposes a single integer SortValue read from implementing objects.
 */
namespace WelreVio
{
	internal interface ISorter
	{
		int SortValue { get; }
	}
}
