/*
 * Info-level port problem for a labelled data source whose label is never used. It is attached to
 * the data source's first output.
 */
using ZENLEVIO.Common;
using System.Linq;

namespace WelreVio.Program.Problems
{
  /// <summary>
  /// Represents a problem with unused data source label.
  /// </summary>
  public class DataSourceLabelNotUsed : PortProblem
  {
    public DataSourceLabelNotUsed(ILabelablePort labelable)
      : base(
       GetPort(labelable),
       false,
       Translator.Tr("Data source {0} is labelled but the label is not used", GetPort(labelable).Name),
       ProgramProblemLevel.Info,
       null)
    {
    }

    /// <summary>
    /// First throws if the data source has no outputs.
    /// </summary>
    private static Port GetPort(ILabelablePort labelable)
    {
      return DataSourceHelper.GetOutputs(labelable).First();
    }

    public override IProgramProblem FindSibling(ProgramModel clonedModel)
    {
      // Maps the cloned port back to its label source before rebuilding the problem.
      return new DataSourceLabelNotUsed(
        DataSourceHelper.GetLabelSource(this.Port.FindSibling(clonedModel)));
    }
  }
}
