/*
 * Carries the case, whole-name and regex options of one search.
 */
namespace WelreVio.SearchEngine
{
    internal class SearchParameters
    {
        public bool MatchCase { get; set; }

        public bool MatchWholeNames { get; set; }

        public bool UseRegex { get; set; }

    }
}
