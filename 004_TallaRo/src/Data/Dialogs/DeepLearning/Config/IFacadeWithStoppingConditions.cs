/*
 * Declares four nullable stopping limits for training: iterations, stagnant iterations, minutes
 * and target score.
 */
namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    public interface IFacadeWithStoppingConditions
	{
		int? MaximumIterationCount { get;set;}
		int? MaximumIterationsWithoutImprovement { get;set;}
		int? MaximumTimeInMinutes { get;set;}
		float? TargetValidationScore { get;set;}
    }
}
