/*
 * Flow condition defined by a set of inputs on one filter instance. It matches another condition
 * by pairing the two conditions' inputs in name order. Each pair must be fed the same way: either
 * by the very same source port or, when unconnected, by equal default data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WelreVio.ProgramAnalysis.MetadataSources;
using WelreVio.Program;

namespace WelreVio.ProgramAnalysis.FlowConditions
{
	internal class InputsParallelMetadataFlowCondition : ParallelMetadataFlowCondition
	{
		private readonly FilterInstance _filterInstance;
		private readonly List<FilterInstanceInput> _inputsSorted;

		public InputsParallelMetadataFlowCondition(IEnumerable<FilterInstanceInput> inputsEnumeration,
			FilterInstanceOutput output)
			: base(output)
		{
			if (object.ReferenceEquals(inputsEnumeration, null))
			{
				throw new MetadataAnalysisException(new ArgumentNullException("inputsEnumeration"));
			}

			List<FilterInstanceInput> inputs = inputsEnumeration.ToList();
			if (inputs.Count == 0)
			{
				throw new MetadataAnalysisException(new ArgumentException("Inputs list can't be empty.", "inputsEnumeration"));
			}

			// Sorting by name lets IsConditionTheSame pair the i-th inputs of two conditions. The
			// filter instance is taken from the first input, so all inputs are expected to share
			// one parent filter.
			_inputsSorted = inputs.OrderBy(inp => inp.Name).ToList();
			_filterInstance = inputs[0].ParentFilter;
		}

		protected override bool IsConditionTheSame(ParallelMetadataFlowCondition otherFlow)
		{
			InputsParallelMetadataFlowCondition inputsFlow = otherFlow as InputsParallelMetadataFlowCondition;
			if (!object.ReferenceEquals(inputsFlow, null))
			{
				// Different filter types never match. Same-type filters then reach the count
				// check, where unequal input counts are thrown as an analysis failure rather than
				// returned as a mismatch.
				if (!object.ReferenceEquals(_filterInstance.FilterType, inputsFlow._filterInstance.FilterType))
				{
					return false;
				}
				if (_inputsSorted.Count != inputsFlow._inputsSorted.Count)
				{
					throw new MetadataAnalysisException(new ApplicationException("Different count of inputs in InputsMetadataModification."));
				}
				for (int i = 0; i < _inputsSorted.Count; i++)
				{
					FilterInstanceInput inp1Connected = _inputsSorted[i];
					FilterInstanceInput inp2Connected = inputsFlow._inputsSorted[i];
					// Example: both inputs connected to one output port match. One connected and
					// one not makes the conditions differ. When neither is connected, their
					// default data must be Equal.
					if (inp1Connected.IsConnected && inp2Connected.IsConnected)
					{
						if (!object.ReferenceEquals(inp1Connected.Connection.SourcePort, inp2Connected.Connection.SourcePort))
						{
							return false;
						}
					}
					else
					{
						if (inp1Connected.IsConnected || inp2Connected.IsConnected)
						{
							return false;
						}
						Garmetra.Data thisDefaultData = inp1Connected.DefaultData;
						Garmetra.Data otherDefaultData = inp2Connected.DefaultData;
						if (!thisDefaultData.Equals(otherDefaultData))
						{
							return false;
						}						
					}					
				}
				return true;
			}
			return false;
		}

		public override string ToString()
		{
			StringBuilder result = new StringBuilder();
			result.Append("InputsMetadataModification.");
			for (int i = 0; i < _inputsSorted.Count; i++)
			{
				FilterInstanceInput inp = _inputsSorted[i];
				// Gives e.g. "InputsMetadataModification." followed by each input's location
				// joined by "+", with no trailing separator.
				result.Append(inp.FullLocationDescription);
				if (i < _inputsSorted.Count - 1)
				{
					result.Append("+");
				}
			}
			return result.ToString();
		}

	}
}
