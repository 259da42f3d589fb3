/*
 * Error-level problem for a data source whose label name is invalid, using the message the caller
 * supplies. Location, program and variant come from the data source's outputs, and each is null
 * when no output fits.
 */
using System.Linq;
using ZENLEVIO.Common;

namespace WelreVio.Program.Problems
{
  public class InvalidDataSourceLabelNameProblem : ProgramProblem
  {
    public InvalidDataSourceLabelNameProblem(ILabelablePort dataSource, string message)
      : base(
        ProgramProblemLevel.Error,
        message,
        DataSourceHelper.GetOutputs(dataSource).FirstOrDefault()?.FullLocationDescription,
        true,
        FinParentProgram(dataSource),
        FindParentVariant(dataSource),
        null,
        false)
    {
      this.DataSource = dataSource ?? throw new System.ArgumentNullException(nameof(dataSource));
    }

    private static ProgramModel FinParentProgram(ILabelablePort port)
    {
      return DataSourceHelper.GetOutputs(port).Select(p => p.ParentProgram).FirstOrDefault();
    }

    private static MacrofilterVariant FindParentVariant(ILabelablePort port)
    {
      // Takes the first output whose parent variant applies. This can be a different output from
      // the one that gave the location.
      return DataSourceHelper.GetOutputs(port).Where(p => p.IsParentVariantApplicable()).Select(p => p.ParentMacroVariant).FirstOrDefault();
    }

    public ILabelablePort DataSource { get; }

    public override IProgramProblem FindSibling(ProgramModel clonedModel)
    {
      // No sibling is built in a cloned model, so callers receive null.
      return null;
    }
  }
}
