using System.Diagnostics;

namespace WelreVio.Program
{
    /// <summary>Execution statistics of a filter instance.</summary>
    [DebuggerDisplay("{Name}: {Count} - AVG: {Avg*1000}ms")]
    public class FilterInstanceExecutionStatistics
    {
        /// <summary>Gets the name of the filter.</summary>
        public string Name { get; }
        /// <summary>Gets the number of measurements. If zero then just a header was added and no measurements is available.</summary>
        public int Count { get; }
        /// <summary>Gets the first measured execution time [s].</summary>
        public float First { get; }
        /// <summary>Gets the last measured execution time [s].</summary>
        public float Last { get; }
        /// <summary>Gets the minimal execution time [s] or 0 if no measurement available.</summary>
        public float Min { get; }
        /// <summary>Gets the maximal execution time [s] or 0 if no measurement available.</summary>
        public float Max { get; }
        /// <summary>Gets the average execution time [s].</summary>
        public float Avg { get; }
        /// <summary>Gets the standard deviation of execution time [s].</summary>
        public float Std { get; }
        /// <summary>Gets a value indicating whether the filter is disabled.</summary>
        public bool Disabled { get; }

        /// <summary>Initializes a new instance of the <see cref="FilterInstanceExecutionStatistics"/> class.</summary>
        public FilterInstanceExecutionStatistics(Garmetra.Struct data)
        {
            Name = data["Name"].asString().Value;
            Count = data["Count"].asInt().Value;
            First = data["First"].asFloat().Value;
            Last = data["Last"].asFloat().Value;
            // With no measurements, Min and Max arrive as NaN, so they are stored as 0 instead.
            if (Count > 0)
            {
                Min = data["Min"].asFloat().Value;
                Max = data["Max"].asFloat().Value;
            }
            else  // don't read Min and Max -> Nans incoming
            {
                Min = 0;
                Max = 0;
            }
            // Avg and Std are read even when Count is 0, so NaN can reach them.
            Avg = data["Avg"].asFloat().Value;
            Std = data["Std"].asFloat().Value;
            Disabled = data["Disabled"].asBool().Value;
        }
    }
}
