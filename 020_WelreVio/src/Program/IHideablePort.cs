namespace WelreVio.Program
{
	/// <summary>
	/// Describes port with IsInternalProperty.
	/// </summary>
	public interface IHideablePort
    {
        /// <summary>
        /// If the port has set IsInternal true then it's hidden in parent.
        /// Defines default port visibility in executor. 
        /// </summary>
        bool IsInternal { get; set; }

        /// <summary>
        /// Gets/Sets true if port is hidden by HIDEME attribute. Setting to false allows port to be shown.
        /// </summary>
        bool IsHidden { get; set; }

        /// <summary>
        /// Is port is connected
        /// </summary>
        bool IsConnected { get; }
    }
}
