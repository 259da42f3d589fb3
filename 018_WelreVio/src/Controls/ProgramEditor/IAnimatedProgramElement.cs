/*
 * Animated element with an IsAlive flag, a change event and a bool-returning frame step.
 */
namespace WelreVio.Controls.ProgramEditor
{
	interface IAnimatedProgramElement
	{
		event IsAliveChangedEventHandler IsAliveChanged;
		bool IsAlive { get; set; }
		bool NextFrame();
	}
}
