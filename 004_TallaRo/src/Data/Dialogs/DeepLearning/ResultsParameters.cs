/*
 * Groups the mutable values used while handling training results: the latest progress args, the
 * score list, the best-iteration and lowest-error counters, and the iteration and error offsets.
 */
using System.Collections.Generic;
using TallaRo.Data.Dialogs.DeepLearning.Communication;
using TallaRo.Data.Dialogs.DeepLearning.Config;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    class ResultsParameters
    {
        internal ProgressReceivedEventArgs ProgressReceivedEventArgs;
        internal int CurrentMetricsBestIterationCount;
        internal int LowestGlobalError;
        internal int ErrorOffset;
        internal List<float> Results;
        internal int CurrentIteration;
        internal int IterationOffset;
    }
}
