using ZENLEVIO.Common;

namespace WelreVio.Program.Problems
{
  /// <summary>
  /// Description of problem associated with program connections .
  /// </summary>
  public class ConstantConnectionDescription : ConnectionProblem
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ConstantConnectionDescription"/> class.
    /// </summary>
    /// <param name="connection">The connection.</param>
    public ConstantConnectionDescription(Connection connection)
      : base(
          connection,
          ProgramProblemLevel.Warning,
          Translator.Tr("Connection always transfers the same value"),
          Translator.TrContext("Constant connection", "Tooltip for icon"))
    { }

    /// <summary>
    /// When implemented by a derived class - creates new instance of problem for sibling instance of its suspected object.
    /// </summary>
    /// <param name="clonedModel">Program model containing cloned sibling of problematic object.</param>
    /// <returns>Problem object for sibling in other program.</returns>
    public override IProgramProblem FindSibling(ProgramModel clonedModel)
    {
      // A missing sibling is raised here instead of producing a problem with no connection.
      var sibling = this.Connection.FindSibling(clonedModel);
      if (sibling == null)
      {
        throw new System.NullReferenceException("Sibling not found");
      }

      return new ConstantConnectionDescription(sibling);
    }
  }
}
