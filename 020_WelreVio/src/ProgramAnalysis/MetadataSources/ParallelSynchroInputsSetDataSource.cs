/*
 * Parallel metadata source whose flow condition is a synchronized inputs set condition. Two such
 * sources are equal when their conditions compare equal. The hash comes from the condition's
 * parent set, which equal conditions always share, since matching requires the same set object.
 */
using System.Linq;
using System.Text;
using WelreVio.ProgramAnalysis.FlowConditions;
using WelreVio.ProgramAnalysis.Repo;

namespace WelreVio.ProgramAnalysis.MetadataSources
{
	internal class ParallelSynchroInputsSetDataSource : ParallelMetadataSource
	{
		public ParallelSynchroInputsSetDataSource(MetadataSource originalSource, ParallelSynchroInputsSetCondition flowCondition) : base(originalSource, flowCondition)
		{
		}

		public override bool Equals(object obj)
		{
			ParallelSynchroInputsSetDataSource source = obj as ParallelSynchroInputsSetDataSource;
			return source != null &&
			       flowCondition.CompareWithOtherCondition(source.flowCondition);
		}

		public override int GetHashCode()
		{
			return ((ParallelSynchroInputsSetCondition)flowCondition).ParentSet.GetHashCode();
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder("PARALLEL INPUTS SET MERGING. ");
			sb.Append(base.ToString());
			return  sb.ToString();
		}

	}
}
