/*
 * Metadata source for an output whose array size is cumulative: the size is a count taken over the
 * filter's inputs that belong to the same cumulative ports set. Synchronization is decided by
 * comparing this count with another cumulative source or a fixed-size source. When the other side
 * is a merging source, the decision is handed to that source. For any other kind of source the
 * result is Unknown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using WelreVio.ProgramAnalysis.Repo;
using WelreVio.Program;
using WelreVio.Repository;

namespace WelreVio.ProgramAnalysis.MetadataSources
{
	[DebuggerDisplay("{ToString()} ({GetType().Name, nq})")]
	internal class CumulativeMetadataSource : MetadataSource
	{
		private readonly FilterInstanceOutput output;
		private readonly CumulativeSingleFilterSynchroRepoPortsSet cumulativePortsSet;

		public CumulativeMetadataSource(FilterInstanceOutput output, CumulativeSingleFilterSynchroRepoPortsSet cumulativePortsSet)
		{
			if (object.ReferenceEquals(output, null))
			{
				throw new ArgumentNullException("output");
			}
			if (object.ReferenceEquals(cumulativePortsSet, null))
			{
				throw new ArgumentNullException("cumulativePortsSet");
			}
			// The output's repository port must belong to the set, because GetArraySize counts the
			// inputs of that same set on the output's filter.
			if (!cumulativePortsSet.Ports.Contains(output.OutputType))
			{
				throw new ArgumentException("Output does not belong to given cumulative ports set.");
			}
			this.output = output;
			this.cumulativePortsSet = cumulativePortsSet;
		}

		/// <summary>
		/// Never ambiguous: its one port, the output itself, is also the only entry of AllPorts.
		/// </summary>
		internal override bool IsAmbiguous
		{
		get { return false; }
		}

		internal override Port Port
		{
			get { return output; }
		}

		internal override IEnumerable<Port> AllPorts
		{
			get
			{
				return new Port[] {output};
			}
		}

		internal override bool HasSourceInMacrofilterVariantInput(Macrofilter macrofilter)
		{
			return false;
		}

		public override string ToString()
		{
			return "CUMULATIVE. Output: " + output.FullLocationDescription + ".";
		}

		public override bool Equals(object obj)
		{
			CumulativeMetadataSource other = obj as CumulativeMetadataSource;
			if (other != null)
			{
				if (object.ReferenceEquals(this, other))
				{
					return true;
				}
				// Two instances are equal when they wrap the same output port object; the
				// reference check above only shortcuts the same-instance case.
				return object.ReferenceEquals(other.Port, this.Port);
			}
			return false;
		}

		public override int GetHashCode()
		{
			return this.cumulativePortsSet.GetHashCode();
		}

		/// <summary>
		/// Dispatches on the other source's runtime type. Any type other than the three handled
		/// gives Unknown.
		/// </summary>
		internal override ArraysSynchronization FindSynchronizationWithOtherSource(MetadataSourceContext sourceContext, MetadataSourceWithContext otherMetadataSourceWithContext,
			ISynchronizationFinder synchroFinder, bool searchinOutsideVariantAllowed, bool nilSourcesSynchronizedWithEverything)
		{
			MetadataSource source = otherMetadataSourceWithContext.Source;
			if (source is CumulativeMetadataSource)
			{
				return FindSynchronizationWithOtherSource(sourceContext, source as CumulativeMetadataSource, otherMetadataSourceWithContext.Context, synchroFinder, searchinOutsideVariantAllowed);
			}
			else if (source is FixedSizeArrayMetadataSource)
			{
				return FindSynchronizationWithOtherSource(sourceContext, source as FixedSizeArrayMetadataSource, otherMetadataSourceWithContext.Context, synchroFinder, searchinOutsideVariantAllowed);
			}
			else if (source is MergingMetadataSource)
			{
				return FindSynchronizationWithOtherSource(sourceContext, source as MergingMetadataSource, otherMetadataSourceWithContext.Context, synchroFinder, searchinOutsideVariantAllowed, nilSourcesSynchronizedWithEverything);
			}
			return ArraysSynchronization.Unknown;
		}

		public int? GetArraySize(ISynchronizationFinder synchroFinder)
		{
			// Sums a per-input count over the inputs of this output's filter whose repository type
			// is in the cumulative set. Example: two connected inputs and one unconnected input
			// with nil default data give 1 + 1 + 0 = 2. A filter with no such inputs gives 0.
			var arraysSizes = this.output.ParentFilter.Inputs.Where(inp => cumulativePortsSet.Ports.Contains(inp.InputType)).Select(inp => GetArraySizeOnInput(inp, synchroFinder)).ToArray();
			//arraysSizes contains nulls if size is unknown
			if (arraysSizes.Any(arrs => !arrs.HasValue))
			{
				return null;
			}
			return arraysSizes.Select(arrs => arrs.Value).Sum();
		}

		/// <summary>
		/// A connected input counts as one element, and an unconnected one counts as one unless its
		/// default data is nil. synchroFinder is not consulted, so the result is never null.
		/// </summary>
		private static int? GetArraySizeOnInput(FilterInstanceInput input,ISynchronizationFinder synchroFinder)
		{
			if (input.IsConnected)
			{
				return 1;
			}

			return input.DefaultData.IsNil ? 0 : 1;
		}

		private ArraysSynchronization FindSynchronizationWithOtherSource(MetadataSourceContext sourceContext, CumulativeMetadataSource otherMetadataSource,
			MetadataSourceContext otherMetadataSourceContext, ISynchronizationFinder synchroFinder, bool searchinOutsideVariantAllowed)
		{
			// Both counts must be known and equal. For example, 2 and 2 give Synchronized, while 2
			// and 3 give Desynchronized. An unknown count here gives Unknown; an unknown count on
			// the other side gives Desynchronized.
			int? arraySize = this.GetArraySize(synchroFinder);
			if (!arraySize.HasValue)
			{
				return ArraysSynchronization.Unknown;
			}
			int? otherArraySize = otherMetadataSource.GetArraySize(synchroFinder);
			if (!otherArraySize.HasValue || arraySize.Value != otherArraySize.Value)
			{
				return ArraysSynchronization.Desynchronized;
			}
			return ArraysSynchronization.Synchronized;
		}

		private ArraysSynchronization FindSynchronizationWithOtherSource(MetadataSourceContext sourceContext, FixedSizeArrayMetadataSource otherMetadataSource,
			MetadataSourceContext otherMetadataSourceContext, ISynchronizationFinder synchroFinder, bool searchinOutsideVariantAllowed)
		{
			int? arraySize = this.GetArraySize(synchroFinder);
			// A fixed-size source built from an output port reports size -1. No non-negative count
			// reaches that, so comparing with it gives Desynchronized.
			int otherArraySize = otherMetadataSource.ArraySize;
			if (!arraySize.HasValue || arraySize.Value != otherArraySize)
			{
				return ArraysSynchronization.Desynchronized;
			}
			return ArraysSynchronization.Synchronized;
		}

		/// <summary>
		/// Swaps roles: the merging source becomes the caller, and this source, paired with its own
		/// context, becomes the other side. The merging logic then compares each of its components
		/// against this source.
		/// </summary>
		private ArraysSynchronization FindSynchronizationWithOtherSource(MetadataSourceContext sourceContext, MergingMetadataSource otherMetadataSource,
			MetadataSourceContext otherMetadataSourceContext, ISynchronizationFinder synchroFinder, bool searchinOutsideVariantAllowed, bool nilSourcesSynchronizedWithEverything)
		{
			//call the same function from MergingMetadataSource class
			return otherMetadataSource.FindSynchronizationWithOtherSource(otherMetadataSourceContext, new MetadataSourceWithContext(this, sourceContext), synchroFinder, searchinOutsideVariantAllowed, nilSourcesSynchronizedWithEverything);
		}
	}
}
