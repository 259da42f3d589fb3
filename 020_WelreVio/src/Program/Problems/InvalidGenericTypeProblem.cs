using ZENLEVIO.Common;

namespace WelreVio.Program.Problems
{
  /// <summary>
  /// Represents a problem of generic filter with invalid concretized type.
  /// </summary>
  public class InvalidGenericTypeProblem : FilterProblem
  {
    /// <summary>
    /// Protected so subclasses can supply their own description while keeping the same tooltip.
    /// </summary>
    protected InvalidGenericTypeProblem(FilterInstance filter, string description)
      : base(
        filter,
        true,
        description,
        ProgramProblemLevel.Error,
        Translator.TrContext(@"Invalid type for generic filter.", "Tooltip for icon"))
    {
    }

    public InvalidGenericTypeProblem(FilterInstance filter)
      : this(
          filter,
          Translator.Tr(@"Filter '{0}' is instantiated with an invalid type.", filter.Name))
    {
    }

    /// <summary>
    /// When implemented by a derived class - creates new instance of problem for sibling instance of its suspected object.
    /// </summary>
    /// <param name="clonedModel">Program model containing cloned sibling of problematic object.</param>
    /// <returns>Problem object for sibling in other program.</returns>
    public override IProgramProblem FindSibling(ProgramModel clonedModel)
    {
      // Always rebuilt as the base type, so a UninstantiatedGenericFilterProblem gets the base
      // description in the cloned program.
      return new InvalidGenericTypeProblem(this.Filter.FindSibling(clonedModel));
    }
  }
}
