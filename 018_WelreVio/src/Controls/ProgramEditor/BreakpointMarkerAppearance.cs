/*
 * Marker appearances numbered 0, 1, 2 and 4, with no member valued 3.
 */
namespace WelreVio.Controls.ProgramEditor
{
	public enum BreakpointMarkerAppearance
	{
		None = 0,
		Active = 1,
		Preview = 2,
		DiagnosticView = 4
	}
}
