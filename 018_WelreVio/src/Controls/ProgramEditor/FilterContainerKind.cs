/*
 * Container kinds Macrofilter and Variant, with Invalid as the zero default.
 */
namespace WelreVio.Controls.ProgramEditor
{
	public enum FilterContainerKind
	{
		Invalid = 0,
		Macrofilter = 1,
		Variant = 2
	}
}
