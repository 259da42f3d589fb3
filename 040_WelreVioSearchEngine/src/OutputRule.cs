/*
 * Rule named "out" that matches a filter instance or macrofilter when any output's data type name
 * or output name contains the value, ignoring case by lowercasing both sides.
 */
using System.Collections.Generic;
using System.Linq;
using WelreVio.Program;

namespace WelreVio.SearchEngine
{
	internal class OutputRule : BaseRule
	{
		public override string Name => "out";

		public override IEnumerable<ProgramElementType> RefersToList()
		{
			yield return ProgramElementType.FilterInstance;
			yield return ProgramElementType.Macrofilter;
		}

		public override bool Check(ModelElementHost reference, string value, ProgramModel programModel)
		{
			if (reference.Type == ProgramElementType.FilterInstance)
			{
				// Filter instance outputs can also match on their data source label, which is
				// skipped when null; macrofilter outputs are not checked against a label.
				return reference.FilterInstance.Outputs.Any((FilterInstanceOutput output) => output.DataType.GetTypeName().ToLower().Contains(value.ToLower()) || output.Name.ToLower().Contains(value.ToLower()) || (output.DataSourceLabel != null && output.DataSourceLabel.ToLower().Contains(value.ToLower())));
			}
			if (reference.Type == ProgramElementType.Macrofilter)
			{
				return reference.Macrofilter.Outputs.Any((MacrofilterOutput output) => output.DataType.GetTypeName().ToLower().Contains(value.ToLower()) || output.Name.ToLower().Contains(value.ToLower()));
			}
			// Any other element type never matches.
			return false;
		}
	}
}
