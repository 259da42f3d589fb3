/*
 * Flow condition for an output whose metadata comes from a repository-defined set of synchronized
 * inputs. Two conditions match when they share the same set object and their filters' inputs in
 * that set draw metadata from the same sources. These sources are looked up through the library
 * passed in.
 */
using System.Linq;
using WelreVio.ProgramAnalysis.Repo;
using WelreVio.Program;
using WelreVio.Repository;
using WelreVio.ProgramAnalysis.MetadataSources;

namespace WelreVio.ProgramAnalysis.FlowConditions
{
	internal class ParallelSynchroInputsSetCondition : ParallelMetadataFlowCondition
	{
		private readonly IMetadataSourceLibrary metadataSourceLibrary;

		public ParallelSynchroInputsSetCondition(ParallelSynchroInputsSet parentSet, FilterInstanceOutput output, IMetadataSourceLibrary metadataSourceLibrary) : base(output)
		{
			this.metadataSourceLibrary = metadataSourceLibrary;
			ParentSet = parentSet;
		}

		public ParallelSynchroInputsSet ParentSet { get; private set; }

		public override string ToString()
		{
			return "ParentSet: " + ParentSet.ParentRepoItem.Name + ". Output: " + output.FullLocationDescription + ".";
		}

		protected override bool IsConditionTheSame(ParallelMetadataFlowCondition otherFlowCondition)
		{
			ParallelSynchroInputsSetCondition parallelSyncFlowCondition = otherFlowCondition as ParallelSynchroInputsSetCondition;
			if (!object.ReferenceEquals(parallelSyncFlowCondition, null))
			{
				if (!object.ReferenceEquals(this.ParentSet, parallelSyncFlowCondition.ParentSet))
				{
					return false;
				}
				FilterInstance thisInstance = this.output.ParentFilter;
				FilterInstance otherInstance = parallelSyncFlowCondition.output.ParentFilter;
				// For each repository input in the set, finds the matching input on each filter
				// instance and resolves its metadata source. Both lists are built with this
				// condition's library.
				var metadataSourcesForInputsSet1 = this.ParentSet.InputsSet.Select(repoInp => thisInstance.FindInput(repoInp))
																				.Select(i => metadataSourceLibrary.GetMetadataSource(i)).ToList();
				var metadataSourcesForInputsSet2 = this.ParentSet.InputsSet.Select(repoInp => otherInstance.FindInput(repoInp))
																				.Select(i => metadataSourceLibrary.GetMetadataSource(i)).ToList();
				// Set equality in both directions, using the sources' Equals and GetHashCode.
				// Order and duplicates are ignored, so [A, B] and [B, A, A] match, while [A] and
				// [A, B] do not.
				return (!metadataSourcesForInputsSet1.Except(metadataSourcesForInputsSet2).Any() && !metadataSourcesForInputsSet2.Except(metadataSourcesForInputsSet1).Any());
			}

			return false;
		}
	}
}
