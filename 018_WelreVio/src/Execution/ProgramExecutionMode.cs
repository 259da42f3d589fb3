namespace WelreVio.Execution
{
    /// <summary>
    /// Release is the first member, so it is the default mode.
    /// </summary>
    public enum ProgramExecutionMode
    {
        /// <summary>
        /// Normalny tryb działania programu pod Visionem, minimalny zakres diagnostyki.
        /// </summary>
        Release,
        /// <summary>
        /// Pełny zakres działania programu dla trybu działania i podglądu Vision Studio, zawierający lokalizowanie wykonywanych filtrów oraz możliwość podejrzenia wartości nieużywanych wyjść.
        /// </summary>
        Diagnostics,
    }
}
