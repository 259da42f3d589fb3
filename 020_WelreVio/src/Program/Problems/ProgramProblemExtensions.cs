/*
 * Treats unused expression outputs and unused property outputs as ignorable unused-port problems.
 */
namespace WelreVio.Program.Problems
{
    public static class ProgramProblemExtensions
    {
        public static bool IsIgnorableUnusedPortProblem(this IProgramProblem problem) =>
            problem is ExpressionOutputNotUsed || problem is PropertyOutputNotUsed;
    }
}
