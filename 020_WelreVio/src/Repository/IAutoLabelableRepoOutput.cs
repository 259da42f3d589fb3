namespace WelreVio.Repository
{
	/// <summary>
	/// Common interface for repo items and maybe something else.
	/// </summary>
	public interface IAutoLabelableRepoOutput
    {
        /// <summary>
        /// If true adds autolabel by default.
        /// </summary>
        bool LabeledByDefault { get; }
    }
}
