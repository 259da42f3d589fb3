/*
 * Mutable struct that pairs a search word with its number of occurrences.
 */
namespace WelreVio
{
	internal struct FiltersSearchWord
	{
		public string word;
		public int numOccurrences;
	}
}
