using ZENLEVIO.Common;

namespace WelreVio.Program.Problems
{
  /// <summary>
  /// Represents problem with instantiated generic filter that is not concretized.
  /// </summary>
  /// <seealso cref="WelreVio.Program.Problems.InvalidGenericTypeProblem" />
  public class UninstantiatedGenericFilterProblem : InvalidGenericTypeProblem
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="UninstantiatedGenericFilterProblem"/> class.
    /// </summary>
    /// <param name="filter">Filter with problem.</param>
    public UninstantiatedGenericFilterProblem(FilterInstance filter)
      : base(
        filter,
        Translator.Tr("Generic filter '{0}' is not concretized (isn't instantiated with any valid type).", filter.Name))
    {
    }
  }
}
