/*
 * Delegate signature for program change events, carrying ProgramChangeEventArgs.
 */
namespace WelreVio.Program
{
	public delegate void ProgramChangeEventHandler(object sender, ProgramChangeEventArgs e);
}
