using ZENLEVIO.Common;

namespace WelreVio.Program.Problems
{
  /// <summary>
  /// Describes problem with unused complex formula output.
  /// </summary>
  public class ExpressionOutputNotUsed : PortProblem
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ExpressionOutputNotUsed"/> class.
    /// </summary>
    /// <param name="port">Output port that is not used in any complex formula.</param>
    public ExpressionOutputNotUsed(Port port) 
      : base(
           port, 
           false,
           Translator.Tr("Formula output {0} is neither used in any output formula nor connected to any input port.", port.Name),
           ProgramProblemLevel.Info,
           null,
           true,
           true)
    {
    }


    /// <summary>
    /// When implemented by a derived class - creates new instance of problem for sibling instance of its suspected object.
    /// </summary>
    /// <param name="clonedModel">Program model containing cloned sibling of problematic object.</param>
    /// <returns>Problem object for sibling in other program.</returns>
    public override IProgramProblem FindSibling(ProgramModel clonedModel)
    {
      // The constructor reads port.Name, so a sibling that cannot be found makes this throw.
      return new ExpressionOutputNotUsed(this.Port.FindSibling(clonedModel));
    }
  }
}
