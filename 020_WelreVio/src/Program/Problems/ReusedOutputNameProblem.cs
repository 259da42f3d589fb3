using ZENLEVIO.Common;

namespace WelreVio.Program.Problems
{
  /// <summary>
  /// Describes problem with output name that is already used by another output or variant section's port.
  /// </summary>
  public class ReusedOutputNameProblem : PortProblem
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ReusedOutputNameProblem"/> class.
    /// </summary>
    /// <param name="port">The port that use duplicated name.</param>
    public ReusedOutputNameProblem(FilterInstanceOutput port) 
      : base(
           port,
           true,
           Translator.Tr("Output name '{0}' is already in use.", port.Name),
           ProgramProblemLevel.Error,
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
      // The sibling becomes null if the port found in the clone is not a filter instance output.
      var sibling = this.Port.FindSibling(clonedModel);

      // The constructor reads port.Name, so a null sibling throws here.
      return new ReusedOutputNameProblem(sibling as FilterInstanceOutput);
    }
  }
}
