/*
 * Two comparison modes: the model alone, or the model together with alignment.
 */
namespace WelreVio.Controls.ProgramEditor
{
	public enum FilterInsertionSlotComparison
	{
		ModelOnly = 0,
		ModelAndAlignment = 1
	}
}
