/*
 * Rule named "in" that matches a filter instance or macrofilter when any input's data type name or
 * input name contains the value, ignoring case by lowercasing both sides.
 */
using System.Collections.Generic;
using System.Linq;
using WelreVio.Program;

namespace WelreVio.SearchEngine
{
	internal class InputTypeRule : BaseRule
	{
		public override string Name => "in";

		public override IEnumerable<ProgramElementType> RefersToList()
		{
			yield return ProgramElementType.FilterInstance;
			yield return ProgramElementType.Macrofilter;
		}

		public override bool Check(ModelElementHost reference, string value, ProgramModel programModel)
		{
			if (reference.Type == ProgramElementType.FilterInstance)
			{
				// Substring match: a value of "int" matches a type name such as "Integer", because
				// both sides are lowercased before Contains.
				return reference.FilterInstance.Inputs.Any((FilterInstanceInput input) => input.DataType.GetTypeName().ToLower().Contains(value.ToLower()) || input.Name.ToLower().Contains(value.ToLower()));
			}
			if (reference.Type == ProgramElementType.Macrofilter)
			{
				return reference.Macrofilter.Inputs.Any((MacrofilterInput input) => input.DataType.GetTypeName().ToLower().Contains(value.ToLower()) || input.Name.ToLower().Contains(value.ToLower()));
			}
			// Any other element type never matches.
			return false;
		}
	}
}
