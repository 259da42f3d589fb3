/*
 * Result values returned by ProgramUpdater.TestProjectVersion when it classifies a project.
 */
namespace WelreVio.BackwardCompatibility
{
	public enum ProjectCondition
	{
		Incompatible,
		Updatable,
		UpToDate,
		Unknown,
		FromFuture,
		OutdatedDataFiles
	}
}
