using ZENLEVIO.Common;

namespace WelreVio.Program.Problems
{
  /// <summary>
  /// Describes problem with unused complex formula input.
  /// </summary>
  public class ExpressionInputNotUsed : PortProblem
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ExpressionInputNotUsed"/> class.
    /// </summary>
    /// <param name="port">Input port hat is not used in any complex formula.</param>
    public ExpressionInputNotUsed(FilterInstanceInput port) 
      : base(
           port,
           false, 
           Translator.Tr("Formula input {0} is not used in any output formula.", port.Name),
           ProgramProblemLevel.Info,
           null)
    {
      // Keeps the filter that owns the port alongside the port.
      this.ParentFilter = port.ParentFilter;
    }

    /// <summary>
    /// Gets the parent filter.
    /// </summary>
    public FilterInstance ParentFilter { get; }

    /// <summary>
    /// When implemented by a derived class - creates new instance of problem for sibling instance of its suspected object.
    /// </summary>
    /// <param name="clonedModel">Program model containing cloned sibling of problematic object.</param>
    /// <returns>Problem object for sibling in other program.</returns>
    public override IProgramProblem FindSibling(ProgramModel clonedModel)
    {
      // A sibling that is not a filter instance input becomes null, and the constructor then
      // throws.
      return new ExpressionInputNotUsed(this.Port.FindSibling(clonedModel) as FilterInstanceInput);
    }
  }
}
