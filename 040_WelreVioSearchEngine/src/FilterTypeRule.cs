/*
 * Rule named "filterType" that matches a filter instance when its type's FilterType value, as
 * text, equals the given value exactly, ignoring case with ordinal comparison.
 */
using System;
using System.Collections.Generic;
using WelreVio.Program;

namespace WelreVio.SearchEngine
{
	internal class FilterTypeRule : BaseRule
	{
		public override string Name => "filterType";

		public override IEnumerable<ProgramElementType> RefersToList()
		{
			yield return ProgramElementType.FilterInstance;
		}

		public override bool Check(ModelElementHost reference, string value, ProgramModel programModel)
		{
			// Assumes reference is a filter instance, the only type RefersToList yields.
			return string.Equals(reference.FilterInstance.FilterType.FilterType.ToString(), value, StringComparison.OrdinalIgnoreCase);
		}
	}
}
