using ZENLEVIO.Common;

namespace WelreVio.Program.Problems
{
  /// <summary>
  /// Describes problem with using deprecated filter.
  /// </summary>
  public class DeprecatedFilterProblem : FilterProblem
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="DeprecatedFilterProblem"/> class.
    /// </summary>
    /// <param name="filter">Filter instance that suspected to be unused deprecated filter.</param>
    public DeprecatedFilterProblem(FilterInstance filter)
      : base(filter, false,
        Translator.Tr("{0} is deprecated (its use is discouraged). Please refer to the documentation.", filter.Name),
        ProgramProblemLevel.Info,
        null)
    {
    }


    /// <summary>
    /// When implemented by a derived class - creates new instance of problem for sibling instance of its suspected object.
    /// </summary>
    /// <param name="clonedModel">Program model containing cloned sibling of problematic object.</param>
    /// <returns>Problem object for sibling in other program.</returns>
    public override IProgramProblem FindSibling(ProgramModel clonedModel)
    {
      // The constructor reads filter.Name, so a sibling that cannot be found makes this throw.
      return new DeprecatedFilterProblem(this.Filter.FindSibling(clonedModel));
    }
  }
}
