/*
 * Operation states from NotStarted, the zero default, through Started to Completed or Canceled.
 */
namespace WelreVio.Controls.ProgramEditor
{
	internal enum DelayedOperationStatus
	{
		NotStarted = 0,
		Started = 1,
		Completed = 2,
		Canceled = 3
	}
}
