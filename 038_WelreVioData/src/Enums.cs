namespace WelreVio.Data
{
    /// <summary>
    /// Opcje wyświetlania osi wykresów.
    /// </summary>
    /// <remarks>
    /// Enum zaprojektowany jako bit-mask.
    /// </remarks>
    public enum ChartAxisOptions
    {
        /// <summary>
        /// The values are separate bits, so options combine with |. None, zero, means no option is
        /// set.
        /// </summary>
        None = 0,
        AdjustUnit = 1,
        AddDataPadding = 2,
        DisableTinyScales = 4,
        AutoUnit = 8,
        ColumnSeries = 16,
        ExpandToFit = 32,
        KeepDrawnUnit = 64,
        CrossAsUnit = 128,
        UnitVisible = 256,
        LabelVisible = 512,
        AutomaticLabelMinimum = 1024,
        AutomaticLabelMaximum = 2048,
    }

    /// <summary>
    /// Metoda obliczania wielkości parametru skalowania osi współrzędnych.
    /// </summary>
    public enum ChartAxisSizeMode
    {
        FixedScale,
        /// <summary>
        /// Obliczenia oparte na podanej długości osi współrzędnych.
        /// </summary>
        FixedLength
    }

    public enum ChartAxisType
    {
        Left, 
        Bottom
    }

    /// <summary>
    /// Powiadomienia o jakim efekcie ma być zmiana skali.
    /// </summary>
    internal enum ChartAxisScaleChangeType 
    { 
        /// <summary>
        /// Explicit values pin each notification to a fixed number.
        /// </summary>
        RelativeUp = 0,
        RelativeDown = 1,
        Default = 2,
        Fit = 3
    }

    internal enum ChartSizeMode
    {
        Original,
        FitToWindow,
        Manual
    }

    internal enum ZoomDirection
    {
        In,
        Out
    }
}
