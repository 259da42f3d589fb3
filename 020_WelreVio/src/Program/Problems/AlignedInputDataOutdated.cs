using ZENLEVIO.Common;

namespace WelreVio.Program.Problems
{
  /// <summary>
  /// Describes problems with outdated input value due to change of the displayed coordinate system (no agreement between
  /// input value and expected instance placement in the program).
  /// </summary>
  public class AlignedInputDataOutdated : PortProblem
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="AlignedInputDataOutdated"/> class.
    /// </summary>
    /// <param name="port">The input port that refers to outdated data.</param>
    public AlignedInputDataOutdated(FilterInstanceInput port)
      : base(port, false, 
        Translator.Tr(@"Value of input {0} of filter {1} is outdated due to change of the coordinate system that is bound to this input. Try reediting in current coordinate system.", port.Name, port.ParentFilter.Name),
        ProgramProblemLevel.Warning,
        Translator.Tr(@"Execution of filter requires value reedition due to bound coordinate system change."),
        true,
        false)
    { }


    /// <summary>
    /// When implemented by a derived class - creates new instance of problem for sibling instance of its suspected object.
    /// </summary>
    /// <param name="clonedModel">Program model containing cloned sibling of problematic object.</param>
    /// <returns>Problem object for sibling in other program.</returns>
    public override IProgramProblem FindSibling(ProgramModel clonedModel)
    {
      // The sibling becomes null if the port found in the clone is not a filter instance input.
      var sibling = this.Port.FindSibling(clonedModel);

      // The constructor reads port.Name, so a null sibling throws here.
      return new AlignedInputDataOutdated(sibling as FilterInstanceInput);
    }
  }
}
