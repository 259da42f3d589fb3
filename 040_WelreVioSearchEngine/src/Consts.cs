/*
 * Shared constants: the two filter names whose ports get the global parameter icon in GetIcon, and
 * a HelpLink path string.
 */
namespace WelreVio.SearchEngine
{
	internal static class Consts
	{
		public static readonly string[] SpecialFilters = new string[2] { "WriteParameter", "ReadParameter" };

		public const string HelpLink = "user_interface/FindingFilters.html#searchWindow";
	}
}
