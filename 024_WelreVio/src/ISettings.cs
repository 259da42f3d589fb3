namespace WelreVio
{
    /// <summary>
    /// Interface for DRAMEVAN Studio settings (including plugins' settings).
    /// </summary>
    public interface ISettings
    {
        /// <summary>
        /// Surround all property update actions with this property to ensure the controls listening to PropertyChanged events are being synchronized.
        /// </summary>
        bool ForceChangeEvents { get; set; }
    }
}
