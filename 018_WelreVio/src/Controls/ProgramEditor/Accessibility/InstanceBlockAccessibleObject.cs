/*
 * Extends the block accessible object with details of the filter instance behind an instance
 * block. These are its section, its executor position, its mode flags, its comment and, in array
 * mode, its array execution count.
 */
using System.Windows.Forms;

namespace WelreVio.Controls.ProgramEditor.Accessibility
{
  internal class InstanceBlockAccessibleObject : BlockAccessibleObject
  {
    public int SectionIndex => InstanceBlock.FilterInstance.FindSectionScopeIndex();

    public int ExecutorIndex => InstanceBlock.FilterInstance.FindExecutorInstanceIndex();

    /// <summary>
    /// Both mode flags are false whenever the instance mode is not valid.
    /// </summary>
    public bool IsInConditionalMode =>
      InstanceBlock.FilterInstance.InstanceMode.IsValid && InstanceBlock.FilterInstance.InstanceMode.IsConditionalOrOptional;

    public bool IsInArrayMode => InstanceBlock.FilterInstance.InstanceMode.IsValid && InstanceBlock.FilterInstance.InstanceMode.IsAnyArray;

    /// <summary>
    /// Returns -1 when the instance is not in array mode or the block presents no execution
    /// results.
    /// </summary>
    public int ArrayExecutionCount => IsInArrayMode && ExecutionResultsPresenter != null
      ? ExecutionResultsPresenter.GetExecutionResults().ArrayExecutionCount
      : -1;

    public Program.MacrofilterVariantSectionType Section => InstanceBlock.FilterInstance.ParentSection.SectionType;

    public string Comment => InstanceBlock.FilterInstance.Comment;

    protected InstanceBlock InstanceBlock => Block as InstanceBlock;

    public InstanceBlockAccessibleObject(InstanceBlock block, Control ownerControl) : base(block, ownerControl)
    {
    }
  }
}
