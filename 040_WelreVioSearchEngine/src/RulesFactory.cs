/*
 * Yields a new instance of each of the four search rules, created again on every enumeration.
 */
using System.Collections.Generic;

namespace WelreVio.SearchEngine
{
	internal static class RulesFactory
	{
		public static IEnumerable<BaseRule> CreateRules()
		{
			yield return new ParentRule();
			yield return new FilterTypeRule();
			yield return new InputTypeRule();
			yield return new OutputRule();
		}
	}
}
