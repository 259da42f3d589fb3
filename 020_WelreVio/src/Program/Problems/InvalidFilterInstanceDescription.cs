using System;
using ZENLEVIO.Common;

namespace WelreVio.Program.Problems
{
  /// <summary>
  /// Describes filter instance with broken parameters (execution mode).
  /// </summary>
  public class InvalidFilterInstanceDescription : FilterProblem
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="InvalidFilterInstanceDescription"/> class.
    /// </summary>
    /// <param name="filter">Invalid instance.</param>
    public InvalidFilterInstanceDescription(FilterInstance filter)
      : this(
        filter,
        !filter.InstanceMode.IsValid
        ? Translator.Tr(@"Invalid filter mode")
        : Translator.Tr(@"Invalid filter"),
        !filter.InstanceMode.IsValid
        ? Translator.Tr("This filter instance is in invalid execution mode caused by combined modes of its input connections.\r\nRemove connections with conflicting modes.")
        : Translator.Tr("Invalid filter"))
    {}

    /// <summary>
    /// Only invalid instances are accepted; the text depends on whether the instance mode is valid.
    /// </summary>
    private InvalidFilterInstanceDescription(FilterInstance filter, string description, string tooltip) 
      : base(filter, true,
            description,
            ProgramProblemLevel.Error,
            tooltip)
    {
      if (filter.IsValid)
      {
        throw new ArgumentException("Valid filter instance not allowed", "filterInstance");
      }
    }


    /// <summary>
    /// When implemented by a derived class - creates new instance of problem for sibling instance of its suspected object.
    /// </summary>
    /// <param name="clonedModel">Program model containing cloned sibling of problematic object.</param>
    /// <returns>Problem object for sibling in other program.</returns>
    public override IProgramProblem FindSibling(ProgramModel clonedModel)
    {
      // Reuses the stored texts, so the clone keeps them even if the sibling's mode now differs.
      return new InvalidFilterInstanceDescription(this.Filter.FindSibling(clonedModel), this.ProblemDescription, this.ToolTip);
    }
  }
}
