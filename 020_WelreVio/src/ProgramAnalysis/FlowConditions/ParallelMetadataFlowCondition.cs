/*
 * Base for conditions under which parallel metadata flows out of a filter output. Two conditions
 * are equal when their outputs have the same port type, or sibling types from one synchronized
 * arrays set of a native filter, and the subclass's IsConditionTheSame also agrees.
 */
using System.Linq;
using System.Diagnostics;
using WelreVio.ProgramAnalysis.Repo;
using WelreVio.Repository;
using WelreVio.Program;
using WelreVio.ProgramAnalysis.MetadataSources;

namespace WelreVio.ProgramAnalysis.FlowConditions
{
	[DebuggerDisplay("{ToString()} ({GetType().Name, nq})")]
	internal abstract class ParallelMetadataFlowCondition
	{
		public bool CompareWithOtherCondition(ParallelMetadataFlowCondition otherFlow)
		{
			bool typesExactlyTheSame = object.ReferenceEquals(output.OutputType, otherFlow.output.OutputType);
			// Example: two outputs of one native filter type with different port types still count
			// as the same type when some synchronized arrays port set lists both output names.
			if ((!typesExactlyTheSame) && (object.ReferenceEquals(output.ParentFilter.FilterType, otherFlow.output.ParentFilter.FilterType)) &&
			                             (otherFlow.output.ParentFilter.FilterType.FilterKind == WelreVio.Repository.FilterKind.NativeFilter) &&
			                             ((NativeFilterRepoItem)output.ParentFilter.FilterType).SynchonizedArraysPortSets.Any(portsSet => portsSet.Ports.
			                             Any(port => port.Name == output.Name) && portsSet.Ports.Any(port => port.Name == otherFlow.output.Name)))
			{
				typesExactlyTheSame = true;
			}
			return typesExactlyTheSame && IsConditionTheSame(otherFlow);
		}

		public override bool Equals(object obj)
		{
			ParallelMetadataFlowCondition otherFlow = obj as ParallelMetadataFlowCondition;
			return !object.ReferenceEquals(otherFlow, null) && CompareWithOtherCondition(otherFlow);
		}

		public override int GetHashCode()
		{
			// A constant hash stays consistent with Equals, which can treat outputs of different
			// port types as equal. As a result, hashed collections put every condition in one
			// bucket.
			return 0;
		}

		public abstract override string ToString();

		protected abstract bool IsConditionTheSame(ParallelMetadataFlowCondition otherFlow);

		protected ParallelMetadataFlowCondition(FilterInstanceOutput output)
		{
			this.output = output;
		}

		protected readonly FilterInstanceOutput output;
	}
}
