/*
 * Rule named "parent" that matches a filter instance when its parent macrofilter's name equals the
 * value exactly, ignoring case under invariant culture rules.
 */
using System.Collections.Generic;
using WelreVio.Program;

namespace WelreVio.SearchEngine
{
	internal class ParentRule : BaseRule
	{
		public override string Name => "parent";

		public override IEnumerable<ProgramElementType> RefersToList()
		{
			yield return ProgramElementType.FilterInstance;
		}

		public override bool Check(ModelElementHost reference, string value, ProgramModel programModel)
		{
			return string.Equals(reference.FilterInstance.ParentMacro.Name, value, System.StringComparison.InvariantCultureIgnoreCase);
		}
	}
}
