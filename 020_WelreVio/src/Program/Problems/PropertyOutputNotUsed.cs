using System;
using ZENLEVIO.Common;

namespace WelreVio.Program.Problems
{
  /// <summary>
  /// Describes problem with port of type that is not used in any formula nor connected.
  /// </summary>
  public class PropertyOutputNotUsed : PortProblem
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="PropertyOutputNotUsed"/> class.
    /// </summary>
    /// <param name="propertyPort">Property port that is unused.</param>
    public PropertyOutputNotUsed(Port propertyPort) 
      : base(
           propertyPort,
           false, 
           Translator.Tr("Property output {0} is not connected to any input port and can be removed.", propertyPort.Name),
           ProgramProblemLevel.Info,
           null,
           true,
           true)
    {
      // Only ports with a non-empty property name are accepted.
      if (propertyPort.Property.IsEmpty)
      {
        throw new ArgumentException("Cannot create PropertyOutputNotUsed issue for port that is not a property.", nameof(propertyPort));
      }
    }


    /// <summary>
    /// When implemented by a derived class - creates new instance of problem for sibling instance of its suspected object.
    /// </summary>
    /// <param name="clonedModel">Program model containing cloned sibling of problematic object.</param>
    /// <returns>Problem object for sibling in other program.</returns>
    public override IProgramProblem FindSibling(ProgramModel clonedModel)
    {
      // A sibling without a property name makes the constructor throw ArgumentException.
      return new PropertyOutputNotUsed(this.Port.FindSibling(clonedModel));
    }
  }
}
