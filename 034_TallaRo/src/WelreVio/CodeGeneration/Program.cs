/*
 * Choices for the target platform and for the version part used by a restriction.
 */
namespace WelreVio.CodeGeneration
{
	public enum PlatformTarget
	{
		x64,
		x86
	}

	public enum VersionRestriction
	{
		Revision,
		Minor,
		Build,
		Major
	}
}
