namespace WelreVio
{
    /// <summary>
    /// Quality of the data previews; the settings offer Fast, Balanced and High, the views also
    /// name them Low, Medium/Normal and High. Original shows the data unscaled.
    /// </summary>
    public enum PreviewQualityLevel
    {
        Fast,
        Balanced,
        High,
        Original,
        Low = Fast,
        Medium = Balanced,
        Normal = Balanced
    }
}
