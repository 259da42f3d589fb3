/*
 * Detects and applies an upgrade that moves the leading instances of each macro's first variant
 * into its initialization section and, for task macros, its acquisition section. It can also hide
 * every macro's sections and mark expression outputs as explicit when their stored type no longer
 * matches the type their formula infers. The check method runs the same upgrade on a deep copy, so
 * the caller's program is left unchanged. Edits to the model are wrapped in a change-service
 * transaction, and console warnings point at each affected macro or output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelreVio.Expressions;
using WelreVio.Program;
using WelreVio.Repository;
using ZENLEVIO.Common;

namespace WelreVio.ProgramAnalysis {
  /// <summary>
  /// Helper class for performing more demanding modifications on and in regard to filters programs.
  /// </summary>
  public class ProgramHelpers {
    #region Methods

    /// <summary>
    /// Performs deep copy of Program model in order not to affect other things in program and verifies whether there is any change that can be performed by using <see cref="UpgradeProgramToSections"/>.
    /// </summary>
    /// <param name="model">Too be checked program.</param>
    /// <returns>True if at least one macro would be upgraded to sections, false otherwise.</returns>
    public static bool CheckIfUpgradeToSectionsIsNecessary(ProgramModel model) {
      // The upgrade runs on a deep copy and its result is discarded, so only the answer is kept;
      // any exception thrown during the trial run counts as "no upgrade needed".
      try {
        return UpgradeProgramToSections(model.CreateModelDeepCopy(), false);
      } catch {
        return false;
      }
    }

    public static bool UpgradeProgramToSections(ProgramModel model, bool writeOnConsole) {
      bool atLeastOneMacroUpgraded = false;
      // All macro moves share one transaction. The finally block ends it even when a move throws.
      model.ChangeService.BeginTransaction();

      try {
        foreach (Macrofilter macro in model.AllMacrofilters) {
          bool entered;
          UpgradeMacroToSections(macro, out entered);
          // The result stays true once any macro reports a change.
          atLeastOneMacroUpgraded |= entered;

          if (entered) {
            if (writeOnConsole) {
              // The warning selects the first variant, which is the one whose instances were
              // moved.
              ConsoleSelectionObject consoleSelectionObject = new ConsoleSelectionObject(macro.Variants[0], SelectionType.Normal, false);
              Log.Instance.WriteMessage(TallaRo.LogLevel.Warning, "Macro " + macro.Name + " was upgraded. " +
                "Please review the changes.", consoleSelectionObject);
            }
          }
        }
      } finally {
        model.ChangeService.EndTransaction();
      }

      // The log is refreshed only after the transaction has closed, so the warnings written inside
      // it appear together.
      Log.Instance.Update();
      return atLeastOneMacroUpgraded;
    }

    private static bool IsConnectedToGlobalParameterOrInput(FilterInstanceInput input) {
      if (!input.IsConnected) {
        return false;
      }

      Connection connection = input.Connection;
      // Global parameters, register variant start ports, and variant start ports of non-task
      // macros all count as external inputs. A variant start port inside a task macro does not
      // count.
      if (connection.SourcePort is GlobalParameterBase) return true;
      if (connection.SourcePort is RegisterVariantStartPort) return true;
      if (connection.SourcePort.ParentMacro != null && connection.SourcePort.ParentMacro.Structure != MacroStructure.Task &&
        connection.SourcePort is VariantStartPort) return true;
      return false;
    }

    private static bool IsPureAndNotConnectedToInputs(FilterInstance instance) {
      IRepoItem fType = instance.FilterType;
      // One externally fed input disqualifies the instance, whatever its filter kind.
      if (instance.Inputs.Any(IsConnectedToGlobalParameterOrInput)) {
        return false;
      }

      if (fType.FilterKind == FilterKind.ExpressionsFilter && fType.FilterType == FilterType.PureFunction) {
        return true;
      }

      // Comment blocks count as pure so that they can travel with the filters around them.
      if (fType.FilterKind == FilterKind.CommentBlock) return true; 
      return fType.FilterKind == FilterKind.NativeFilter && fType.FilterType == FilterType.PureFunction;
    }

    private static bool IsLoopGeneratorOrLoadImage(FilterInstance f) {
      IRepoItem filterType = f.FilterType;

      if (filterType.Name == "LoadImage") {
        return true;
      }

      if (filterType.FilterType != FilterType.IOLoopGenerator && filterType.FilterType != FilterType.LoopGenerator) {
        return false;
      }

      return true;
    }

    public static void UpgradeMacroToSections(Macrofilter macro, out bool affected) {
      affected = false;
      // Variant-step macros are never upgraded.
      if (macro.Structure == MacroStructure.VariantStep) return;
      List<FilterInstance> instances = macro.Variants[0].Instances.ToList();
      if (!instances.Any()) return;
      MacrofilterVariant dstVariant = macro.Variants[0];

      // Move Initialization
      MacrofilterVariantSection section = macro.SectionInitialization;

      // Gives the index of the first instance that cannot go into initialization. For example,
      // [pure, pure, impure, pure] gives 2, so the first two instances are candidates.
      int destination = instances.Select(IsPureAndNotConnectedToInputs).ToList().IndexOf(false);
      // destination = -1 (pure instances only), destination = 0 (proper filter follows just after Start), destination > 0 (sth that is not pure filter)
      if (destination == -1 || destination > 0) {
        List<FilterInstance> sectionFilters;
        if (destination != -1) {
          sectionFilters = instances.Take(destination).ToList();
        } else {
          sectionFilters = instances.ToList();
        }

        // A block made up only of comment blocks is not moved.
        if (sectionFilters.Any(op => op.FilterType.FilterKind != FilterKind.CommentBlock)) {
          string reason;
          // The move and the visibility change happen only if the section accepts the whole block
          // at position 0.
          if (section.CanMoveInstancesBlock(sectionFilters, dstVariant, 0, out reason)) {
            dstVariant.MoveInstancesBlock(sectionFilters, dstVariant, section, 0);
            affected = true;

            // show the section
            macro.SectionsVisibility = SectionsVisibility.Visible;
          }
        }
      }

      // Only task macros also get an acquisition section.
      if (macro.Structure != MacroStructure.Task) {
        return;
      }

      // Move Acquisition
      section = dstVariant.SectionAcquisition;
      // The list is read again because the initialization move may have taken instances out of the
      // variant.
      instances = macro.Variants[0].Instances.ToList();
      if (!instances.Any()) return;
      List<bool> sectionLoopStepCandidates = instances.Select(IsLoopGeneratorOrLoadImage).ToList();
      if (sectionLoopStepCandidates.All(p => p)) {
        // When every instance is a candidate, the index is set past the end, and Take then simply
        // moves them all.
        destination = sectionLoopStepCandidates.Count;
      } else {
        // Picks the last loop generator or LoadImage; anything between the first instance and it
        // moves too. For [LoadImage, A, Gen, B], the index is 2, so the first three instances
        // move. With no candidate the index is -1 and nothing moves.
        destination = sectionLoopStepCandidates.FindLastIndex(p => p);
      }

      int exitIndex = instances.FindIndex(f => f.Name == "Exit");
      if (exitIndex != -1) {
        // The acquisition block stops before an instance named "Exit". With Exit at index 1 and a
        // last generator at 2, the index becomes min(2, 0) = 0, so only the first instance moves.
        destination = Math.Min(destination, exitIndex - 1);
      }

      if (destination >= 0) {
        List<FilterInstance> sectionFilters = instances.Take(destination + 1).ToList();
        string reason;
        if (section.CanMoveInstancesBlock(sectionFilters, dstVariant, 0, out reason)) {
          dstVariant.MoveInstancesBlock(sectionFilters, dstVariant, section, 0);
          affected = true;
        }
      }
    }

    /// <summary>
    /// Forbids showing sections of all macros.
    /// </summary>
    /// <param name="programModel">Program whose macros should not show their sections.</param>
    public static void HideAllSections(ProgramModel programModel) {
      programModel.ChangeService.BeginTransaction();
      try {
        foreach (Macrofilter macro in programModel.AllMacrofilters) {
          macro.SectionsVisibility = SectionsVisibility.Disabled;
        }
      } finally {
        programModel.ChangeService.EndTransaction();
      }
    }

    public static bool UpdateExplicitExpression(ProgramModel program) {
      bool updated = false;
      // Expression items are gathered from every initialization section and every variant, then
      // copied to an array before any output is changed.
      foreach (ExpressionRepoItem repoItem in program.AllMacrofilters
        .SelectMany(macro => macro.SectionInitialization.Instances.Concat(macro.Variants.SelectMany(variant => variant.Instances)))
        .Where(instance => instance.FilterType.FilterKind == FilterKind.ExpressionsFilter)
        .Select(instance => instance.FilterType)
        .OfType<ExpressionRepoItem>().ToArray()
        ) {
        // Automatic interface updates are suspended while outputs are edited and resumed in the
        // finally block.
        repoItem?.SuspendInterfaceAutomation();
        try {
          foreach (ExpressionOutput output in repoItem.Outputs) {
            // Outputs that are already explicit, or whose current type is invalid, are skipped.
            if (output.HasExplicitType) continue;
            if (!output.Type.IsValid) continue;

            using (VerificationContext context = repoItem.CreateFormulaVerificationContext(output)) {
              var result = context.VerifyFormula(output.Formula);
              string inferredType = result.ResultType;

              // The output is marked explicit only when its stored type name differs from the type
              // the formula now infers.
              if (output.Type.GetTypeName() != inferredType) {
                output.HasExplicitType = true;
                updated = true;
                ConsoleSelectionObject selectableObject = new ConsoleSelectionObject(repoItem.Instance.FindOutput(output), SelectionType.Normal, false);
                Log.Instance.WriteMessage(TallaRo.LogLevel.Warning, Translator.Tr("The {0}.{1} output type was marked explicit.", repoItem.Instance.FullLocationDescription, output.Name), selectableObject);
              }
            }

          }
        } finally {
          repoItem?.ResumeInterfaceAutomation(false);
        }
      }

      return updated;
    }
    #endregion
  }
}
