/*
 * Flow condition tied to a filter's repository item. Two such conditions match only when both are
 * of this class and point at the same repository item object, so any instances of one filter type
 * compare equal. ToString shows the item's name for debugging.
 */
using WelreVio.ProgramAnalysis.MetadataSources;
using WelreVio.Program;
using WelreVio.Repository;

namespace WelreVio.ProgramAnalysis.FlowConditions
{
	internal class FilterParallelMetadataFlowCondition : ParallelMetadataFlowCondition
	{
		public FilterParallelMetadataFlowCondition(IRepoItem filterRepoItem, FilterInstanceOutput output) : base(output)
		{
			_filterRepoItem = filterRepoItem;
		}

		public override string ToString()
		{
			return "FilterMetadataModification." + _filterRepoItem.Name;
		}

		protected override bool IsConditionTheSame(ParallelMetadataFlowCondition otherFlow)
		{
			FilterParallelMetadataFlowCondition parallelFlow1;
			parallelFlow1 = otherFlow as FilterParallelMetadataFlowCondition;
			return (((
			object.ReferenceEquals(parallelFlow1, null))
			? false
			: object.ReferenceEquals(_filterRepoItem, parallelFlow1._filterRepoItem)
			));
		}

		private readonly IRepoItem _filterRepoItem;
	}
}
