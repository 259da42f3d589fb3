/*
 * Base for problems tied to one connection. The constructor takes the location, program and owning
 * variant from the connection, and passes true as the fourth base argument only at Error level.
 * Subclasses supply the level and texts.
 */
using System;

namespace WelreVio.Program.Problems
{
  /// <summary>
  /// Base declaration of problems associated with program connections.
  /// </summary>
  public abstract class ConnectionProblem : ProgramProblem
  {
    /// <summary>
    /// Gets the connection that is subject of the problem.
    /// </summary>
    public Connection Connection { get; }

    /// <summary>
    /// The base arguments are evaluated first, so FindParentVariant rejects a null connection
    /// before the body runs.
    /// </summary>
    protected ConnectionProblem(Connection connection, ProgramProblemLevel level, string description, string tooltip)
      : base(
        level,
        description,
        connection?.FullLocationDescription,
        level == ProgramProblemLevel.Error,
        connection?.ParentProgram,
        FindParentVariant(connection),
        tooltip,
        false)
    {
      this.Connection = connection ?? throw new ArgumentNullException(nameof(connection));
    }

    /// <summary>
    /// Checks run in a fixed order: a variant start port as source, then the source's section, then
    /// the destination's section, then a variant end port as destination.
    /// </summary>
    private static MacrofilterVariant FindParentVariant(Connection connection)
    {
      if (connection == null)
      {
        throw new ArgumentNullException(nameof(connection));
      }

      if (connection.SourcePort is VariantStartPort)
      {
        return connection.DestinationPort.ParentMacroVariant;
      }

      if (connection.SourcePort.ParentMacroSection != null && connection.SourcePort.ParentMacroSection.HasParentVariant)
      {
        return connection.SourcePort.ParentMacroSection.ParentVariant;
      }

      if (connection.DestinationPort.ParentMacroSection != null && connection.DestinationPort.ParentMacroSection.HasParentVariant)
      {
        return connection.DestinationPort.ParentMacroSection.ParentVariant;
      }
      
      if (connection.DestinationPort is VariantEndPort)
      {
        return connection.DestinationPort.ParentMacroVariant;
      }

      // The connection matched none of these cases, so the problem gets no variant.
      return null;
    }
  }
}
