/*
 * Four host kinds, with Unknown as the zero default.
 */
namespace TallaRo.Controls
{
	public enum FilterProviderHostType
	{
		Unknown = 0,
		RepoItem = 1,
		ItemSet = 2,
		GrouppedItemSet = 3
	}
}
