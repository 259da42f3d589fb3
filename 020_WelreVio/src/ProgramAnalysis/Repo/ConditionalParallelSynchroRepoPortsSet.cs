/*
 * Extends the parallel synchronization ports set with a required, non-empty list of condition
 * inputs. Only filter inputs whose names match a condition input take part in array-sync analysis.
 * The parallel flow condition is built from the instance inputs whose InputType is one of these
 * condition inputs, rather than from the whole filter.
 */
using System;
using System.Linq;
using WelreVio.ProgramAnalysis.FlowConditions;
using WelreVio.Program;
using WelreVio.Repository;

namespace WelreVio.ProgramAnalysis.Repo {
  public class ConditionalParallelSynchroRepoPortsSet: ParallelFiltersSynchroRepoPortsSet{
    public ConditionalParallelSynchroRepoPortsSet(System.Collections.Generic.IEnumerable<IRepoPort> ports, IRepoItem parentRepoItem, IRepoInput[] conditionInputs)
      :base(ports, parentRepoItem)
    {
      // Throws ArgumentException when the list is null or empty, so later code can assume it has
      // at least one entry.
      if (conditionInputs == null || conditionInputs.Length == 0) {
        throw new ArgumentException("Condition inputs collection cannot be null or empty.", nameof(conditionInputs));
      }

      ConditionInputs = conditionInputs;
    }

    public IRepoInput[] ConditionInputs { get; }

    public override string ToString () {
      return base.ToString() + @" Conditional: " + string.Join(@", ", ConditionInputs.Select(port => port.Name)) + @".";
    }

    public override bool IsPortUsedInArraySyncAnalysis(FilterInstanceInput filterInstanceInput) {
      // Inputs are matched by name only.
      return ConditionInputs.Any(inp => inp.Name == filterInstanceInput.Name);
    }

    internal override ParallelMetadataFlowCondition CreateParallelMetadataFlowCondition(FilterInstance filterInstance, FilterInstanceOutput filterOutput, IMetadataSourceLibrary metadataSourceLibrary) {
      // Matching here uses the repo input objects themselves, not their names.
      return new InputsParallelMetadataFlowCondition(filterInstance.Inputs.Where(inp => ConditionInputs.Contains(inp.InputType)), filterOutput);
    }
  }
}
