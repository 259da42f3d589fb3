namespace TallaRo.Data.Dialogs.DeepLearning
{
    public class StoppingConditions
    {
        /// <summary>
        /// A fixed large iteration count available to callers that need a very high limit.
        /// </summary>
        public static readonly int LARGE_NUMBER_OF_ITERATIONS = 1000000;
        
        /// <summary>
        /// The maximum number of iterations.
        /// </summary>
        public int? MaximumIterationCount { get; set; }

        /// <summary>
        /// The number of iterations without improvement of validation set score which triggers early learning stopping.
        /// </summary>
        public int? MaximumIterationsWithoutImprovement { get; set; }

        /// <summary>
        /// The maximum learning time in minutes.
        /// </summary>
        public int? MaximumTimeInMinutes { get; set; }

        /// <summary>
        /// The desired score on the validation set.
        /// </summary>
        public float? TargetValidationScore { get; set; }
    }
}
