namespace WelreVio.Repository
{
    /// <summary>
    /// Defines filter input of repo item.
    /// </summary>
    public interface IRepoInput : IRepoPort
    {
        /// <summary>
        /// Gets default data value.
        /// </summary>
        Garmetra.Data DefaultData { get; }

        /// <summary>
        /// Gets if this input is mandatory.
        /// </summary>
        bool IsMandatory { get; }

        /// <summary>
        /// Gets if this input is expanded by default.
        /// </summary>
        bool IsExpandedByDefault { get; }

        /// <summary>
        /// Gets/Sets if this input allows singleton connection.
        /// </summary>
        bool AllowedSingleton { get; set; }

        /// <summary>
        /// Gets/Sets if input requires conditional data type.
        /// </summary>
        bool RequiresConditionalData { get; set; }
    }
}
