using System;
using System.Collections.Generic;
using TallaRo.Statistics;

namespace TallaRo.Results
{
    /// <summary>
    /// Something shown in the results grid: an object whose properties are addressed by paths.
    /// </summary>
    public interface IObserver
    {
        IObserver Parent { get; }
        bool IsHidden { get; }
        bool IsValid { get; }

        /// <summary>
        /// Display name of the property at <paramref name="path"/> (the observer's own name for
        /// the empty path).
        /// </summary>
        string GetName(PropertyPath path);

        /// <summary>
        /// Value of the property at <paramref name="path"/> as text.
        /// </summary>
        string GetValue(PropertyPath path);

        /// <summary>
        /// Forgets cached values of <paramref name="paths"/>, so they are read again.
        /// </summary>
        void InvalidateCache(IEnumerable<PropertyPath> paths);
    }

    /// <summary>
    /// An observer whose values can be checked against a limit.
    /// </summary>
    public interface IValidable
    {
        bool IsValidated { get; set; }
        StatusStats? StatusStats { get; }

        event EventHandler IsValidatedChanged;

        /// <summary>
        /// Whether the value at <paramref name="path"/> passed; null when unknown.
        /// </summary>
        bool? GetIsAccepted(PropertyPath path);
    }

    /// <summary>
    /// An observer whose values are gathered into statistics.
    /// </summary>
    public interface IMonitorable
    {
        bool IsMonitored { get; set; }
        ValueStatistics? Statistics { get; }

        event EventHandler IsMonitoredChanged;
    }

    public enum StatisticMeasurement
    {
        Minimum,
        Maximum,
        Average,
        Median,
        StandardDeviation,
        Skewness
    }
}
