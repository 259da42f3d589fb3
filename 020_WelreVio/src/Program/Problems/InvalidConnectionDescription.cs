using ZENLEVIO.Common;

namespace WelreVio.Program.Problems
{
  /// <summary>
  /// Describes problem with invalid connection.
  /// </summary>
  public class InvalidConnectionDescription : ConnectionProblem
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="InvalidConnectionDescription"/> class.
    /// </summary>
    /// <param name="connection">Connection that is invalid.</param>
    public InvalidConnectionDescription(Connection connection) 
      : base(
           connection, 
           ProgramProblemLevel.Error, 
           Translator.Tr("Invalid connection.{0}", string.IsNullOrEmpty(connection.BrokenReason) ? string.Empty : " " + connection.BrokenReason),
           Translator.TrContext("Invalid connection error", "Tooltip for icon"))
    {}


    /// <summary>
    /// When implemented by a derived class - creates new instance of problem for sibling instance of its suspected object.
    /// </summary>
    /// <param name="clonedModel">Program model containing cloned sibling of problematic object.</param>
    /// <returns>Problem object for sibling in other program.</returns>
    public override IProgramProblem FindSibling(ProgramModel clonedModel)
    {
      // Unlike the port problems, a missing sibling is reported with an explicit exception.
      var sibling = this.Connection.FindSibling(clonedModel);

      if (sibling == null)
      {
        throw new System.NullReferenceException("Sibling not found");
      }

      return new InvalidConnectionDescription(sibling);
    }
  }
}
