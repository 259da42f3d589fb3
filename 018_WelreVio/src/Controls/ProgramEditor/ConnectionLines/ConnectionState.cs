namespace WelreVio.Controls.ProgramEditor.ConnectionLines
{
    /// <summary>
    /// Reprezentuje stan połączenia.
    /// </summary>
    internal enum ConnectionState
    {
        /// <summary>
        /// Połączenie jest w statycznym stanie i nie jest podatne na żadne zmiany.
        /// </summary>
        Static,
        /// <summary>
        /// Połączenie jest w trakcie przestawiania wyjścia.
        /// </summary>
        ReconnectingOutput,
        /// <summary>
        /// Połączenie jest w trakcie przestawiania wejścia.
        /// </summary>
        ReconnectingInput,
        /// <summary>
        /// Połączenie jest w trakcie "wydłużania" się.
        /// </summary>
        Prolonging,
    }
}
