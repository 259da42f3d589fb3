namespace WelreVio
{
    /// <summary>
    /// How previews are refreshed while a program runs.
    /// </summary>
    public enum ProgramVisualizationMode
    {
        UpdateAfterEachFilter = 0,
        UpdateOnceAnIteration = 1,
        DisableVisualization = 2
    }
}
