using System.Linq;
using WelreVio.Program;
using static ZENLEVIO.Common.Translator;

namespace WelreVio.Problems
{
	/// <summary>
	/// Port value of variantable end-port was reset, because values of variants of the filter were not equal.
	/// </summary>
	public class VariantableEndPortValueResetDescription : ProgramProblem
	{
		public VariantableEndPort EndPort { get; private set; }
		/// <summary>
		/// This warning points to the parent macro variant of the port's first variant.
		/// </summary>
		public VariantableEndPortValueResetDescription(VariantableEndPort port) : base(
			ProgramProblemLevel.Warning,
			TrContext("Macrofilter port default value reset warning", "Tooltip for icon"),
			port.ItemType + " " + port.FullLocationDescription,
			true, port.ParentProgram,
			port.Variants.FirstOrDefault().ParentMacroVariant,
			TrContext("Macrofilter port default value reset warning", "Tooltip for icon"), false)
		{
			EndPort = port;
		}

		public override IProgramProblem FindSibling(ProgramModel clonedModel)
		{
			return new VariantableEndPortValueResetDescription(EndPort.FindSibling(clonedModel));
		}
	}
}
