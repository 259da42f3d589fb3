/*
 * Four block states, with Active as zero and therefore the default.
 */
namespace WelreVio.Controls.ProgramEditor
{
	public enum BlockState
	{
		Active = 0,
		Inactive = 1,
		InactiveReadonly = 2,
		Ghost = 3
	}
}
