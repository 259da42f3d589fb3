/*
 * Item exposing a validity flag and an IProgramProblem describing its problem.
 */
namespace WelreVio.Program
{
    public interface IValidatableItem
    {
        bool IsValid { get; }

        IProgramProblem GetProblemDescription();
    }
}
