/*
 * Finds the start port properties of a macrofilter that belong to a given register's start port or
 * to a given macrofilter input, by filtering the parent macrofilter's StartPortProperties on
 * BasePort with ==.
 */
using System.Collections.Generic;
using System.Linq;
using WelreVio.Program;

namespace WelreVio.SearchEngine
{
	internal static class MacrofilterInputsHelper
	{
		public static IEnumerable<MacrofilterStartPortProperty> PortProperties(MacrofilterRegister register)
		{
			foreach (MacrofilterStartPortProperty port in register.ParentMacro.StartPortProperties.Where((MacrofilterStartPortProperty property) => property.BasePort == register.StartPort))
			{
				yield return port;
			}
		}

		public static IEnumerable<MacrofilterStartPortProperty> PortProperties(MacrofilterInput input)
		{
			// The input is cast to VariantableStartPort to reach its ParentMacro; matching
			// properties are yielded lazily as the caller enumerates.
			foreach (MacrofilterStartPortProperty port in ((VariantableStartPort)input).ParentMacro.StartPortProperties.Where((MacrofilterStartPortProperty property) => property.BasePort == input))
			{
				yield return port;
			}
		}
	}
}
