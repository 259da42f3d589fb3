/*
 * Holds a filter group's names, option texts, tip and default flag, all fixed at construction
 * except Order, which NativeFiltersRepository assigns while loading a library.
 */
namespace WelreVio.Repository
{
	public class RepoGroupDescription
	{
		public static RepoGroupDescription Empty = new RepoGroupDescription(null, null, false, null, null, null);

		private readonly string name;
		public string Name => name;

		private readonly string shortName;
		public string ShortName => shortName;

		private readonly string option;
		public string Option => option;

		private readonly string shortOption;
		public string ShortOption => shortOption;

		private readonly bool isDefault;
		public bool IsDefault => isDefault;
		public bool HasShortAlternative => !string.IsNullOrEmpty(shortName) && !string.IsNullOrEmpty(shortOption);

		public int Order { get; set; }

		private readonly string groupTip;
		public string GroupTip => groupTip;

		/// <summary>
		/// Compares by reference with Empty, since Equals is not overridden here, so a separately
		/// built all-null description still counts as assigned.
		/// </summary>
		public bool Assigned => !Equals(Empty);

		public RepoGroupDescription(string name, string option, bool isDefault, string groupTip, string shortName, string shortOption)
		{
			this.name = name;
			this.option = option;
			this.isDefault = isDefault;
			this.groupTip = groupTip;
			this.shortName = shortName;
			this.shortOption = shortOption;
		}
	}
}
