namespace WelreVio.Program
{
    /// <summary>
    /// Common date for global parameters and parameter portal
    /// </summary>
    public interface IGlobalParameterConnector
    {
        /// <summary>
        /// Checks if given port can be connected to this IGlobalParameterConnector.
        /// </summary>
        /// <param name="errorMessage">Connection check error message</param>
        /// <returns>If connection is allowed returns true, otherwise false. </returns>
        bool CanConnectWith(Port port, out string errorMessage);

        /// <summary>
        /// Gets resulting connection data type.
        /// </summary>
        /// <param name="port">Port from see parameter.</param>
        PinDataType GetResultingDataType(Port port);

        /// <summary>
        /// Gets name of global parameter or parameter portal connector.
        /// </summary>
        string GetName();

        /// <summary>
        /// Creates connection between IGlobalParameterConnector and given port. 
        /// </summary>
        Connection ConnectWith(Port port);
    }
}
