namespace WelreVio.Program.Problems
{
  /// <summary>
  /// Describes problem with invalid complex formula.
  /// </summary>
  public class InvalidFormulaProblem : PortProblem
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="InvalidFormulaProblem"/> class.
    /// </summary>
    /// <param name="port">Output port that contains formula.</param>
    /// <param name="description">Problem description.</param>
    public InvalidFormulaProblem(FilterInstanceOutput port, string description)
      : base(
        port, 
        true, 
        description, 
        ProgramProblemLevel.Error, 
        null)
    {
    }

    /// <summary>
    /// The cast throws InvalidCastException if the sibling is not a filter instance output.
    /// </summary>
    public override IProgramProblem FindSibling(ProgramModel clonedModel)
    {
      return new InvalidFormulaProblem((FilterInstanceOutput)this.Port.FindSibling(clonedModel), this.ProblemDescription);
    }
  }
}
