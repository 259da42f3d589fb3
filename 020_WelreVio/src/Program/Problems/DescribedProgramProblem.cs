using System.Linq;
using System.Reflection;
using ZENLEVIO.Common;

namespace WelreVio.Program.Problems
{
  /// <summary>
  /// Represents a generic program problem attched to <see cref="IDescribedItem"/> described object.
  /// </summary>
  public class DescribedProgramProblem : ProgramProblem
  {
    /// <summary>
    /// Creates a problem with no suspected object, so location is empty and the parent program and
    /// variant are null.
    /// </summary>
    public DescribedProgramProblem(string description, ProgramProblemLevel level)
      : this(description, level, null)
    {}

    /// <summary>
    /// Initializes a new instance of the <see cref="DescribedProgramProblem"/> class.
    /// </summary>
    /// <param name="description">Problem description <see cref="ProgramProblem.ProblemDescription"/>.</param>
    /// <param name="level">Problem level <see cref="ProgramProblem.Level"/>.</param>
    /// <param name="selectionObject">Suspected object <see cref="ProgramProblem.SelectionObject"/>.</param>
    public DescribedProgramProblem(string description, ProgramProblemLevel level, ConsoleSelectionObject selectionObject)
      : base(
        level,
        description,
        (selectionObject?.SelectionObject as IDescribedItem)?.FullLocationDescription ?? string.Empty,
        true,
        FindParentProgram(selectionObject?.SelectionObject),
        FindParentMacrofilterVariant(selectionObject?.SelectionObject),
        null,
        false)
    {
      // Stored after the base call, which already read the location and parents from the same
      // object.
      this.SelectionObject = selectionObject;
    }

    /// <summary>
    /// Finds the parent program.
    /// </summary>
    /// <param name="selectionObject">The selection object.</param>
    /// <returns>Parent program model.</returns>
    private static ProgramModel FindParentProgram(object selectionObject)
    {
      // Only model element types are recognised; any other object gives a problem without a parent
      // program.
      switch (selectionObject)
      {
        case Macrofilter macrofilter:
          return macrofilter.ParentProgram;
        case MacrofilterVariant macrofilterVariant:
          return macrofilterVariant.ParentProgram;
        case MacrofilterVariantSection section:
          return section.ParentProgram;
        case FilterInstance instance:
          return instance.ParentProgram;
        case Port port:
          return port.ParentProgram;
        default:
          return null;
      }
    }

    /// <summary>
    /// Finds the parent macrofilter variant.
    /// </summary>
    /// <param name="selectionObject">The selection object.</param>
    /// <returns>Parent program model.</returns>
    private static MacrofilterVariant FindParentMacrofilterVariant(object selectionObject)
    {
      switch (selectionObject)
      {
        case Macrofilter macrofilter:
          // A bare macrofilter has no single variant, so its first variant is used, or null if it
          // has none.
          return macrofilter.Variants.FirstOrDefault();
        case MacrofilterVariant macrofilterVariant:
          return macrofilterVariant;
        case MacrofilterVariantSection section:
          return section.ParentVariant ?? section.ParentMacro.Variants.FirstOrDefault();
        case FilterInstance instance:
          return instance.ParentVariant ?? instance.ParentMacro.Variants.FirstOrDefault();
        case Port port:
          // Ports whose parent variant does not apply fall back to the first variant of their
          // macro.
          return port.IsParentVariantApplicable() ? port.ParentMacroVariant : port.ParentMacro?.Variants.FirstOrDefault();
        default:
          return null;
      }
    }

    /// <summary>
    /// Gets the object that this problem is describing.
    /// </summary>
    public ConsoleSelectionObject SelectionObject { get; }

    /// <summary>
    /// Gets the described item.
    /// </summary>
    public IDescribedItem DescribedItem => SelectionObject?.SelectionObject as IDescribedItem;


    /// <summary>
    /// When implemented by a derived class - creates new instance of problem for sibling instance of its suspected object.
    /// </summary>
    /// <param name="clonedModel">Program model containing cloned sibling of problematic object.</param>
    /// <returns>Problem object for sibling in other program.</returns>
    public override IProgramProblem FindSibling(ProgramModel clonedModel)
    {
      object sibling = null;
      var type = this.DescribedItem?.GetType();
      if (type != null)
      {
        // FindSibling is invoked by reflection because the sibling type depends on the generic
        // argument of ISiblingFinder.
        if (type.GetInterfaces().Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(ISiblingFinder<>)).Any())
        {
          // The lookup uses the public instance FindSibling taking a ProgramModel; when none
          // exists the sibling stays null.
          sibling = type.GetMethod("FindSibling", BindingFlags.Instance | BindingFlags.Public, null, new[] { typeof(ProgramModel) }, null)?.Invoke(this.DescribedItem, new object[] { clonedModel });
        }
      }

      // If no sibling is found, the problem is kept without a suspected object instead of being
      // dropped.
      if (sibling != null)
      {
        return new DescribedProgramProblem(
             this.ProblemDescription,
             this.Level,
             new ConsoleSelectionObject(sibling, this.SelectionObject.SelectionType, this.SelectionObject.IsErrorMessage));
      }
      else
      {
        return new DescribedProgramProblem(
          this.ProblemDescription,
          this.Level);
      }

    }
  }
}
